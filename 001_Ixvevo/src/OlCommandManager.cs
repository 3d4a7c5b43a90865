using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;

/**
 * ライブ演出用コマンドの管理
 *
 * Timeline.Xmlから取得してきたスクリプト文字列を解析。
 * 演出色んな演出を行うため各Commandのコンポーネントを持つ。
 *
 * コンポーネント拡張は、追加して RegisterCommandToManager で登録する
 *
 * @brief ライブスクリプト要コマンド
 */
public class OlCommandManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; RegisterCommand dereferences it without a null check,
	/// while the other static methods check it first.
	/// </summary>
	public static OlCommandManager	I					= null;

	public const float				c_fMIN_ELAPSEDTIME		= 0.025f;

	private Dictionary<string, OlCommandAction>	m_pDictCommand												= new Dictionary<string, OlCommandAction>();

	// トリガータイム順に並んだスクリプト文字列
	private	List<OlCommandItem>					m_pCommandItems_Sorted										= new List<OlCommandItem>();

	// 実行済みのスクリプト文字列
	private	List<OlCommandItem>					m_pCommandItems_Trash										= new List<OlCommandItem>();

	public static Regex	s_RegexArgs		= new Regex(@"\G(\s*[^,]+),?\s*");

	//--------------------------------------------------------
	/// 初期化
	//--------------------------------------------------------
	public void Awake()
	{
		// Set before AddComponent, because RegisterCommand reads I.
		I			= this;

		// 各種コマンドをコンポーネントに追加
		// ちなみに機能を拡張したときは下記を変更しないといけない(´・ω・`)
		this.gameObject.AddComponent<OlCommandBase>();
		this.gameObject.AddComponent<OlCommandPrintf>();
		this.gameObject.AddComponent<OlCommandCamera>();
		this.gameObject.AddComponent<OlCommandBg>();
		this.gameObject.AddComponent<OlCommandChara>();
		this.gameObject.AddComponent<OlCommandStage>();
		this.gameObject.AddComponent<OlCommandFloor>();
		this.gameObject.AddComponent<OlCommandCirclingFX>();
		this.gameObject.AddComponent<OlCommandFallingFX>();
	}

	public void OnDestroy()
	{
		m_pCommandItems_Trash.Clear();

		I	= null;
	}

	//--------------------------------------------------------
	/// 初期化(2)
	//--------------------------------------------------------
	public void Start()
	{
	}

	//--------------------------------------------------------
	/// OlCommandItemに対して処理処理を行う
	//--------------------------------------------------------
	void _ExecCommandItem(OlCommandItem pCommandItem)
	{
		if(pCommandItem == null)
		{
			return;
		}

		// デバッグ表示
		_DebugCommandItem(pCommandItem);

		// The dictionary indexer would throw on an unknown name, but the single-line converter
		// only queues registered names. Parse runs before process, so the component's fields hold
		// this item's arguments when process runs.
		string pCommand	= pCommandItem.pCommand;

		// 各コマンドの処理
		if( m_pDictCommand[pCommand].cbFuncParse != null )
		{
			m_pDictCommand[pCommand].cbFuncParse(pCommandItem.pParams);
		}
		if( m_pDictCommand[pCommand].cbFuncProcess != null )
		{
			m_pDictCommand[pCommand].cbFuncProcess( pCommandItem.GetElapsedTime() );
		}
	}

	//--------------------------------------------------------
	/// 毎フレーム処理
	//--------------------------------------------------------
	public void MainUpdate()
	{
		// 演出開始後の秒数
		float	fLiveTimeNow			= OmniLiveManager.GetLiveTime();

		// 演出でいつ起こすのか？
		List<OlCommandItem>	pExecItems	= new List<OlCommandItem>();
		int iLoop;
		// Scans the whole list instead of stopping at the first future item. Due items run in list
		// order, which after sorting is ascending trigger time, e.g. items at 1, 2 and 8 with live
		// time 3 fire 1 then 2.
		for(iLoop=0; iLoop<m_pCommandItems_Sorted.Count; iLoop++)
		{
			// 時間になったら外す
			if(m_pCommandItems_Sorted[iLoop].fTriggerTime <= fLiveTimeNow)
			{
				// 演出開始から何秒たっているのかを記録
				m_pCommandItems_Sorted[iLoop].ComputeElapsedTime( fLiveTimeNow );

				// 処理
				pExecItems.Add (m_pCommandItems_Sorted[iLoop]);
			}
		}

		// 各種処理
		for(iLoop=0; iLoop<pExecItems.Count; iLoop++)
		{
			_ExecCommandItem( pExecItems[iLoop] );
		}

		// 演出済みの項目はゴミ箱へ
		for(iLoop=0; iLoop<pExecItems.Count; iLoop++)
		{
			// Items move only after all due items have run, so neither list changes while it is
			// being indexed. The trash keeps ascending trigger order as a result, and
			// _RestoreCommandsInTrashBin relies on this when it reads the last entry.
			m_pCommandItems_Sorted.Remove( pExecItems[iLoop] );
			m_pCommandItems_Trash.Add( pExecItems[iLoop] );
		}
		pExecItems.Clear();
	}

	//--------------------------------------------------------
	/// デバック表示
	//--------------------------------------------------------
	void _DebugCommandItem(OlCommandItem pItem)
	{
		if(OlDebug.s_IsDebug == OlDebug.eDEBUGTYPE.OFF)
		{
			return;
		}

		// Builds text such as second: 10 followed by fallingFX speed=2, play, where bare values
		// appear without a field name.
		string		pDebug	= "second: " + pItem.fTriggerTime + "\n";
		pDebug	+= pItem.pCommand + " ";
		int iLoop;
		for(iLoop=0; iLoop<pItem.pParams.Count; iLoop++)
		{
			if(pItem.pParams[iLoop].pField != string.Empty)
			{
				pDebug	+= pItem.pParams[iLoop].pField + "=" + pItem.pParams[iLoop].pValue + ", ";
			}
			else
			{
				pDebug	+= pItem.pParams[iLoop].pValue + ", ";
			}
		}
	}

	//--------------------------------------------------------
	/// スクリプトから残りのコマンドを初期化
	//--------------------------------------------------------
	void _ConvertScriptToCommandItem(string pScript, float fTime)
	{
		// "改行"区切り
		string[]	pEachLine		= pScript.Split(new string[] {"\n"}, System.StringSplitOptions.RemoveEmptyEntries);

		// Every line of a keyframe gets that keyframe's time, and RemoveEmptyEntries has already
		// dropped blank lines.
		int iLoop;
		for(iLoop=0; iLoop<pEachLine.Length; iLoop++)
		{
			_ConvertScriptToCommandItem_SingleLine(pEachLine[iLoop], fTime);
		}

		pEachLine	= null;
	}

	//--------------------------------------------------------
	/// スクリプトから残りのコマンドを初期化
	//--------------------------------------------------------
	void _ConvertScriptToCommandItem_SingleLine(string pSingleLine, float fTime)
	{
		// コメント
		if (pSingleLine.Length >= 2 && pSingleLine[0]=='/' && pSingleLine[1]=='/')
		{
			// Only // at the very start of a line counts as a comment; an indented // becomes an
			// unregistered command name and is dropped later.
			return;
		}

		OlCommandItem	pCommand	= new OlCommandItem();

		// 1フレーム（1/60秒）位は、誤差で切り捨てる
		if(fTime <= 0.01666667f)
		{
			// Times up to one frame at 60 fps round down to 0, e.g. 0.01 becomes 0 while 0.02
			// stays.
			fTime	= 0f;
		}

		pCommand.fTriggerTime	= fTime;

		// Timelineコマンドを分解
		string[]	pSplittedCommand	= pSingleLine.Split(new string[]{" "}, 2, System.StringSplitOptions.RemoveEmptyEntries);
		// Only the first space splits the line, so the rest stays intact for the argument regex; a
		// line that is blank or only spaces is skipped here.
		if ( pSplittedCommand.Length == 0 )
		{
			return;
		}
		pCommand.pCommand	= pSplittedCommand[0];

		if ( !m_pDictCommand.ContainsKey(pCommand.pCommand) )
		{
			// Unregistered names are discarded without notice, so a misspelled command name loses
			// the whole line.
			return;
		}

		// Timelineコマンドの引数をOlCommandParameterにして突っ込む
		if ( pSplittedCommand.Length > 1 )
		{
			// \G anchors each match at the end of the previous one, so arguments are read left to
			// right until the first spot that does not fit, such as an empty argument between two
			// commas. Spaces before a comma stay in the capture, e.g. a = b gives field a plus a
			// space and value b with a leading space.
			MatchCollection	pFields		= s_RegexArgs.Matches( pSplittedCommand[1] );

			// Built only when arguments follow the name; a line without any keeps OlCommandItem's
			// empty list, so parse callbacks never receive null.
			pCommand.pParams	= new List<OlCommandParameter>();
			for (int i = 0; i < pFields.Count; ++i)
			{
				// 検索に成功している場合
				if ( pFields[i].Success )
				{
					// 見つかった文字列をそのまま出力
					string	pArgs	= pFields[i].Groups[1].Value;

					// なんか値を持ってる場合は、Key-Value型にパースする
					if( pArgs.IndexOf("=") >= 0 )
					{
						// Splits at the first = only and removes empty pieces: a=b=c gives field a
						// and value b=c. =play and speed= each leave a single piece, which becomes
						// the bare value play or speed.
						string[]	pValueSplittedCommand	= pArgs.Split(new string[]{"="}, 2, System.StringSplitOptions.RemoveEmptyEntries);
						OlCommandParameter	pParam			= new OlCommandParameter();

						if( pValueSplittedCommand.Length > 1 )
						{
							pParam.pField	= pValueSplittedCommand[0];
							pParam.pValue	= pValueSplittedCommand[1];
						}
						else if( pValueSplittedCommand.Length > 0 )
						{
							pParam.pField	= string.Empty;
							pParam.pValue	= pValueSplittedCommand[0];
						}

						pCommand.pParams.Add(pParam);
					}
					// KeyValueになっていないものは値に突っ込む
					else
					{
						OlCommandParameter	pParam	= new OlCommandParameter();
						pParam.pField	= string.Empty;
						pParam.pValue	= pArgs;
						pCommand.pParams.Add(pParam);
					}
				}
			}
		}

		// 残りのコマンドに追加
		m_pCommandItems_Sorted.Add(pCommand);
	}

	//--------------------------------------------------------
	/// トリガー時間で昇順にソートする
	//--------------------------------------------------------
	void _SortCommandItemsByTriggerTime()
	{
		// Exchange sort, quadratic in the item count and not stable: equal times can swap, e.g.
		// 5a, 5b, 1 ends as 1, 5b, 5a, so same-time commands from different keyframes can run in a
		// different order from the script.
		int i;
		int j;

		// ソート処理
		for (i = 0; i < m_pCommandItems_Sorted.Count - 1; i++)
		{
			for (j = i + 1; j < m_pCommandItems_Sorted.Count; j++)
			{
				if (m_pCommandItems_Sorted[i].fTriggerTime > m_pCommandItems_Sorted[j].fTriggerTime) {
					OlCommandItem temp = m_pCommandItems_Sorted[i];
					m_pCommandItems_Sorted[i] = m_pCommandItems_Sorted[j];
					m_pCommandItems_Sorted[j] = temp;
				}
			}
		}
	}


	//--------------------------------------------------------
	/// [前処理] Trashに残ったコマンドをListに戻す
	//--------------------------------------------------------
	bool _RestoreCommandsInTrashBin()
	{
		float fLiveTimeNow	= OmniLiveManager.GetLiveTime();
		float fLiveTimeRecv	= 0.0f;

		// The reference point is the last fired trigger time, or the next pending one when nothing
		// has fired; with both lists empty it is 0, and no rewind is detected.
		if (m_pCommandItems_Trash.Count > 0) {
			fLiveTimeRecv	= m_pCommandItems_Trash[m_pCommandItems_Trash.Count-1].fTriggerTime;
		}
		else if (m_pCommandItems_Sorted.Count > 0) {
			fLiveTimeRecv	= m_pCommandItems_Sorted[0].fTriggerTime;
		}

		// 時間を戻したら
		if( fLiveTimeNow < fLiveTimeRecv )
		{
			// Trash entries return to the front in their original order, e.g. trash 1, 2, 5 with
			// pending 8 and live time 3 gives 1, 2, 5, 8, and the next MainUpdate refires 1 and 2.
			// With an empty trash and live time before the first pending item, nothing moves but
			// true is still returned.
			int			iLoop	= m_pCommandItems_Trash.Count - 1;
			for(; iLoop>=0; iLoop--)
			{
				m_pCommandItems_Sorted.Insert(0, m_pCommandItems_Trash[iLoop]);
			}

			// Trashは綺麗にする
			m_pCommandItems_Trash.Clear();

			return true;
		}

		return false;
	}

	//--------------------------------------------------------
	/// 関数登録
	//--------------------------------------------------------
	public static void RegisterCommand(string pCommand,
		System.Action<List<OlCommandParameter>> cbFuncParse, System.Action<float> cbFuncProcess)
	{
		// Duplicate names are ignored, so the first component to register a name keeps it.
		if ( !I.m_pDictCommand.ContainsKey(pCommand) )
		{
			OlCommandAction	pCommandAction	= new OlCommandAction();
			pCommandAction.cbFuncParse			= cbFuncParse;
			pCommandAction.cbFuncProcess		= cbFuncProcess;

			I.m_pDictCommand[pCommand]			= pCommandAction;
		}
	}

	//--------------------------------------------------------
	/// コマンドのスクリプト解析
	//--------------------------------------------------------
	public static void InitAndParseTimelineScript(OlTimelineScript pTimelineScript)
	{
		// Without a manager instance the script is ignored. Otherwise both lists are cleared
		// first, so commands that have already fired are forgotten rather than restored.
		if(I != null)
		{
			I.m_pCommandItems_Sorted.Clear ();
			I.m_pCommandItems_Trash.Clear ();

			// スクリプト解析
			int iLoop = 0;
			for(iLoop=0; iLoop < pTimelineScript.pKeyframes.Count; iLoop++)
			{
				I._ConvertScriptToCommandItem(pTimelineScript.pKeyframes[iLoop].pCommandText, pTimelineScript.pKeyframes[iLoop].fSecond);
			}

			// スクリプト処理しやすいようにソートしておく
			I._SortCommandItemsByTriggerTime();
		}
	}

	//--------------------------------------------------------
	/// [外部公開] Trashに残ったコマンドをListに戻す
	//--------------------------------------------------------
	public static bool RestoreExecutedCommands()
	{
		// Returns false when no manager exists, the same result as when no rewind was found.
		if(I != null)
		{
			return I._RestoreCommandsInTrashBin();
		}
		return false;
	}
}
