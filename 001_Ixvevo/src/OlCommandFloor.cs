/*
 * Handles the floorCircle script command, which tweens the color or size of floor circle
 * controllers. A tween targets either the controller chosen by id or all of them. ParseArgs resets
 * and fills the fields for one line and Exec then reads them, with duration and easing shared by
 * both kinds of tween.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------------------------------
/// 床用命令
//--------------------------------------------------------
public class OlCommandFloor : OlCommandBase
{
	public enum eTWEENTYPE
	{
		NONE = 0,
		COLOR,
		SIZE,
	}

	/// <summary>
	/// Runs at the start of every parse; an index of -1 with m_bAll false makes Exec return early
	/// when no id is given.
	/// </summary>
	public void Reset()
	{
		m_sIndex		= -1;
		m_bAll			= false;
		m_Color			= Color.white;
		m_fSize			= OlDef.s_FLOORCIRCLE_INITSIZE;

		m_fDuration		= 0f;
		m_bEaseIn		= false;
		m_fEaseVal		= 1f;

		m_eType			= eTWEENTYPE.NONE;				// 変更値のコマンドタイプ
	}

	private int 					m_sIndex	= -1;
	private bool					m_bAll		= false;
	private Color					m_Color		= Color.white;
	private float					m_fSize		= OlDef.s_FLOORCIRCLE_INITSIZE;

	private float					m_fDuration	= 0f;
	private bool						m_bEaseIn	= false;
	private float					m_fEaseVal	= 1f;

	private eTWEENTYPE				m_eType		= eTWEENTYPE.NONE;

	//--------------------------------------------------------
	/// 命令登録
	/// @note OlCommandBaseのVirtual関数override
	//--------------------------------------------------------
	public override void RegisterCommandToManager()
	{
		OlCommandManager.RegisterCommand("floorCircle",
										new System.Action<List<OlCommandParameter>>(ParseArgs),
										new System.Action<float>(Exec));
	}

	//--------------------------------------------------------
	/// パース処理
	///
	/// @note 種類一覧
	///		  id		
	///		  color		
	///		  size		
	///		  easeVal	
	/// 	  easeInout	
	/// 	  duration	
	//--------------------------------------------------------
	public void ParseArgs(List<OlCommandParameter> pArgs)
	{
		Reset();

		int iLoop = 0;
		for(iLoop=0; iLoop<pArgs.Count; iLoop++)
		{
			// 再生対象
			if(pArgs[iLoop].pField == "id")
			{
				if(pArgs[iLoop].pValue.ToLower() == "all")
				{
					m_bAll		= true;
				}
				else
				{
					// The match for all ignores case, so id=ALL also targets every circle; any
					// other non-numeric id makes int.Parse throw.
					m_sIndex	= int.Parse(pArgs[iLoop].pValue);
				}
			}

			// 床丸の色
			else if(pArgs[iLoop].pField == "color")
			{
				// Hex(string)をColor形式に変換
				m_Color		= OlDef.HexStringToColor( pArgs[iLoop].pValue );
				// Unlike fallingFX, the last of color and size wins, e.g. color=#fff, size=2
				// tweens only the size.
				m_eType		= eTWEENTYPE.COLOR;
			}

			// 床丸の大きさ
			else if(pArgs[iLoop].pField == "size")
			{
				m_fSize		= float.Parse(pArgs[iLoop].pValue);
				m_eType		= eTWEENTYPE.SIZE;
			}

			// 時間
			else if(pArgs[iLoop].pField == "duration")
			{
				m_fDuration	= float.Parse(pArgs[iLoop].pValue);
			}

			// イージング
			else if(pArgs[iLoop].pField == "easeInOut")
			{
				m_bEaseIn	= bool.Parse(pArgs[iLoop].pValue);
			}

			// イージング係数
			else if(pArgs[iLoop].pField == "easeVal")
			{
				m_fEaseVal	= float.Parse(pArgs[iLoop].pValue);
			}
		}
	}

	//--------------------------------------------------------
	/// 倍率変更
	//--------------------------------------------------------
	public void Exec(float fElapsedTime)
	{
		if(!m_bAll && m_sIndex <= -1)
		{
			return;
		}
		bool	bOverWrite	= _IsOverrideTweenTime(fElapsedTime);

		List<OlFloorControllerCircle>	pCtrlList	= OmniLiveManager.I.InternalGetFloorControllerCircle();

		// 全員
		if(m_bAll)
		{
			int iLoop;
			for(iLoop=0; iLoop<pCtrlList.Count; iLoop++)
			{
				// With type NONE, e.g. only id and duration given, the loop touches no controller.
				if(m_eType == eTWEENTYPE.COLOR)
				{
					pCtrlList[iLoop].TweenColor (m_Color, m_fDuration, m_bEaseIn, m_fEaseVal, bOverWrite, fElapsedTime);
				}
				else if(m_eType == eTWEENTYPE.SIZE)
				{
					pCtrlList[iLoop].TweenSize (m_fSize, m_fDuration, m_bEaseIn, m_fEaseVal, bOverWrite, fElapsedTime);
				}
			}
		}
		// キャラID別
		else
		{
			// id->iswap変換
			m_sIndex	= OlDef.GetCorrectCharaIdForCommand(m_sIndex);

			// The id is mapped through OlDef before use and the result overwrites m_sIndex, which
			// the next parse resets. Mapped ids at or beyond the controller count are ignored.
			if(m_sIndex < pCtrlList.Count)
			{
				if(m_eType == eTWEENTYPE.COLOR)
				{
					pCtrlList[m_sIndex].TweenColor (m_Color, m_fDuration, m_bEaseIn, m_fEaseVal, bOverWrite, fElapsedTime);
				}
				else if(m_eType == eTWEENTYPE.SIZE)
				{
					pCtrlList[m_sIndex].TweenSize (m_fSize, m_fDuration, m_bEaseIn, m_fEaseVal, bOverWrite, fElapsedTime);
				}
			}
		}
	}
}
