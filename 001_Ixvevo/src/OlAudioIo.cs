/*
 * Stores and replays a timeline of audio cues. OlAudioIo turns two file paths and a cue list into
 * newline-separated text and reads that text back. OlAudioPlayer plays the OlAudioKey entries in
 * its own list against an elapsed-time counter. Init must run first: it stores the ACB data,
 * records whether any BGM or VOICE keys exist and sets the end time. Play then zeroes the counter,
 * and each MainUpdate fires, once and through HpAudioManager, every not-yet-done key whose start
 * time has been reached.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;

public class OlAudioIo
{
	public static string s_pFILE_EXT = ".txt";

	public string pPathAcbFile = string.Empty;
	public string pPathAwbFile = string.Empty;
	public List<OlAudioKey> pKeyList = new List<OlAudioKey>();

	//-------------------------------------------
	//	export
	//-------------------------------------------
	public static void Export(string pDstPath, OlAudioIo pDataToXport)
	{
		// The layout is one value per line: ACB path, AWB path, key count, then three lines per
		// key (type as an integer, start time, cue name). Every value, including the last, ends in
		// \n.
		string pOutputString = string.Empty;

		//PathAcbFile
		pOutputString += pDataToXport.pPathAcbFile;
		pOutputString += "\n";

		//PathAwbFile
		pOutputString += pDataToXport.pPathAwbFile;
		pOutputString += "\n";

		//KeyList Count
		pOutputString += pDataToXport.pKeyList.Count.ToString();
		pOutputString += "\n";

		//KeyList Data
		for (int i = 0; i < pDataToXport.pKeyList.Count; i++)
		{
			// eType
			pOutputString += ((int)pDataToXport.pKeyList[i].eType).ToString();
			pOutputString += "\n";

			// fStartTime
			pOutputString += pDataToXport.pKeyList[i].fStartTime.ToString();
			pOutputString += "\n";

			// pCueName
			pOutputString += pDataToXport.pKeyList[i].pCueName.ToString();
			pOutputString += "\n";
		}

		// Keeps the directory and base name of pDstPath and swaps the extension, so
		// "Assets/data/song.bytes" becomes "Assets/data/song.txt"; WriteAllText overwrites an
		// existing file.
		string pPath_Output = Path.GetDirectoryName(pDstPath) + "/" + Path.GetFileNameWithoutExtension(pDstPath) + s_pFILE_EXT;
		File.WriteAllText(pPath_Output, pOutputString);
	}

	//-------------------------------------------
	//	import
	//-------------------------------------------
	public static OlAudioIo Import(byte[] pTxtBytes)
	{
		OlAudioIo pResult = new OlAudioIo();

		//===============================
		string strSplit = System.Text.Encoding.UTF8.GetString(pTxtBytes);
		// Because Export ends every value with \n, the split yields a trailing empty string. An
		// input with no \n gives a single element, so reading index 1 below throws
		// IndexOutOfRangeException.
		string[] subStr = strSplit.Split(new string[] { "\n" }, StringSplitOptions.None);

		//-------------------------
		int count = 0;

		// 2014. 12.08 pPathAcbFile
		pResult.pPathAcbFile = subStr[count];
		count++;


		// 2014. 12.08 pPathAwbFile
		pResult.pPathAwbFile = subStr[count];
		count++;

		// 2014. 12.08 KeyList
		pResult.pKeyList = new List<OlAudioKey>();
		// Index 2 holds the key count, which is skipped; keys are read in triples from index 3,
		// and an incomplete tail is ignored. With two keys, Export writes 9 lines plus the
		// trailing empty string, so Length is 10: i=3 and i=6 are read, and i=9 stops because 11 <
		// 10 fails.
		for (int i = 3; i + 2 < subStr.Length; i += 3)
		{
			OlAudioKey pKey = new OlAudioKey();

			// int.Parse and float.Parse throw FormatException on a non-numeric line, which aborts
			// the whole import.
			pKey.eType = (OlAudioPlayer.eAUDIOTYPE)int.Parse(subStr[i]);
			pKey.fStartTime = float.Parse(subStr[i + 1]);
			pKey.pCueName = subStr[i + 2];

			pResult.pKeyList.Add(pKey);
		}

		//===============================				
		return pResult;
	}
}

/// <summary>
/// One cue on the timeline: its type, its start time in seconds after Play, and its cue name. The
/// done flag marks that it has already been fired.
/// </summary>
[System.Serializable]
public class OlAudioKey
{
	public OlAudioPlayer.eAUDIOTYPE eType = OlAudioPlayer.eAUDIOTYPE.SE;
	public float fStartTime;
	public string pCueName = string.Empty;
	/// <summary>
	/// Private and not marked for serialization, so Unity does not save it. Within OlAudioPlayer,
	/// _Reset clears it and MainUpdate sets it.
	/// </summary>
	bool m_bDone;

	public OlAudioKey()
	{
		this.eType = OlAudioPlayer.eAUDIOTYPE.SE;
		this.fStartTime = 0f;
		this.pCueName = string.Empty;
		m_bDone = false;
	}

	public void SetDoneFlag(bool bON)
	{
		m_bDone = bON;
	}

	public bool IsDone()
	{
		return m_bDone;
	}
}

public class OlAudioPlayer : MonoBehaviour
{
	public enum eAUDIOTYPE
	{
		BGM,
		VOICE,
		SE,
	}

	/// <summary>
	/// Added to the latest start time so the counter keeps running one second past the last key.
	/// </summary>
	public const float s_fTIMEMAX_OFFSET = 1f;

	public List<OlAudioKey> audioKeyList = new List<OlAudioKey>();

	/// <summary>
	/// When true, Update skips MainUpdate and the owner must call MainUpdate itself; auto-pause
	/// still runs from Update.
	/// </summary>
	public bool useMainUpdateInstead = false;

	public bool autoPauseByTimeScale = false;

	/// <summary>
	/// ACB DATA
	/// </summary>
	HpAudioAcb m_pTheAcb;

	/// <summary>
	/// 再生中の SE オーディオソース
	/// </summary>
	List<HpAudioSource> m_pSeSources = new List<HpAudioSource>();	//テンポラリのリストを作成すると、都度メモリが確保されるので、具象化しておく。

	/// <summary>
	/// 秒数カウント
	/// </summary>
	float m_fTimeCount;

	/// <summary>
	/// 秒数最大値
	/// </summary>
	float m_fTimeMax;

	/// <summary>
	/// ポーズ中かのフラグ
	/// </summary>
	bool m_bPaused = false;

	bool m_bBgmExist;
	bool m_bVoiceExist;

	/// <summary>
	/// Starts at 0. With autoPauseByTimeScale on and a nonzero time scale, the first Update
	/// therefore sees a change and calls PauseResumeAll(false).
	/// </summary>
	float m_fTimeScalePrev;

	//---------------------------------------
	//	mono
	//---------------------------------------
	public void Start()
	{

	}

	public void Update()
	{
		if (autoPauseByTimeScale)
		{
			_ProcessAutoPause();
		}

		if (!useMainUpdateInstead)
		{
			MainUpdate();
		}
	}

	/// <summary>
	/// 2014. 12.08
	/// </summary>
	public void MainUpdate()
	{
		if (m_bPaused || m_pTheAcb == null)
		{
			return;
		}

		// The counter stops advancing once it reaches m_fTimeMax. _Reset parks it there, so
		// nothing fires between Init or Stop and the next Play.
		if (m_fTimeCount < m_fTimeMax)
		{
			//count UP
			m_fTimeCount += Time.deltaTime;

			for (int i = 0; i < audioKeyList.Count; i++)
			{
				//end フラグが立っていたら何もしない
				if (audioKeyList[i].IsDone())
				{
					continue;
				}

				//end フラグが立っていなくて、かつ、再生開始時オーバーしていたら、再生する。
				if (audioKeyList[i].fStartTime <= m_fTimeCount)
				{
					_PlayAudio(audioKeyList[i].eType, audioKeyList[i].pCueName);

					//ここで、再生終了フラグを立てる
					audioKeyList[i].SetDoneFlag(true);
				}
			}
		}

		//実際に再生しているソースを探して、終了していたら、SE リストから取り除く。
		_CleanUpSeSources();
	}

	/// <summary>
	/// Pauses every type when Time.timeScale drops to 0 or below and resumes when it rises above 0,
	/// acting only on frames where the scale changed.
	/// </summary>
	void _ProcessAutoPause()
	{
		if(m_fTimeScalePrev != Time.timeScale)
		{
			if (Time.timeScale <= 0f)
			{
				PauseResumeAll(true);
			}
			else
			{
				PauseResumeAll(false);
			}
		}

		m_fTimeScalePrev = Time.timeScale;

	}

	void _Reset()
	{
		// Parking the counter at the end time stops playback; Play sets it back to 0 after this
		// runs.
		m_fTimeCount = m_fTimeMax;
		m_bPaused = false;

		for (int i = 0; i < audioKeyList.Count; i++)
		{
			audioKeyList[i].SetDoneFlag(false);
		}
	}

	void _PlayAudio(eAUDIOTYPE eType, string pCueName)
	{
		if(m_pTheAcb == null)
		{
			return;
		}

		if (eType == eAUDIOTYPE.BGM)
		{
			HpAudioManager.PlayBgm(m_pTheAcb, pCueName);

		}
		else if (eType == eAUDIOTYPE.VOICE)
		{
			HpAudioManager.PlayVoice(m_pTheAcb, pCueName);

		}
		else if (eType == eAUDIOTYPE.SE)
		{
			// Only SE calls return a source, which is kept so it can later be stopped or paused.
			// BGM and VOICE are controlled globally through HpAudioManager.
			m_pSeSources.Add(HpAudioManager.PlaySe(m_pTheAcb, pCueName));
		}
	}

	void _StopAudio(eAUDIOTYPE eType)
	{
		// BGM and VOICE are stopped only if the key list held that type at Init, so a player with
		// no BGM keys leaves BGM started elsewhere alone.
		if (eType == eAUDIOTYPE.BGM)
		{
			//bgm exist が許可されていなかったら何もしない
			if (m_bBgmExist == false)
			{
				return;
			}

			HpAudioManager.StopBgm();

		}
		else if (eType == eAUDIOTYPE.VOICE)
		{
			//voice exist が許可されていなかったら何もしない
			if (m_bVoiceExist == false)
			{
				return;
			}

			HpAudioManager.StopVoice();

		}
		else if (eType == eAUDIOTYPE.SE)
		{
			// Stopped sources stay in the list; _CleanUpSeSources drops them only once they
			// compare equal to null.
			for (int i = 0; i < m_pSeSources.Count; i++)
			{
				if(m_pSeSources[i] != null)
				{
					HpAudioManager.StopSe(m_pSeSources[i]);
				}
			}
		}
	}

	void _PauseResumeAudio(eAUDIOTYPE eType, bool bPause)
	{
		if (eType == eAUDIOTYPE.BGM)
		{
			//bgm exist が許可されていなかったら何もしない
			if (m_bBgmExist == false)
			{
				return;
			}

			HpAudioManager.PauseResumeBgm(bPause);
		}
		else if (eType == eAUDIOTYPE.VOICE)
		{
			//voice exist が許可されていなかったら何もしない
			if (m_bVoiceExist == false)
			{
				return;
			}

			HpAudioManager.PauseResumeVoice(bPause);
		}
		else if (eType == eAUDIOTYPE.SE)
		{
			for (int i = 0; i < m_pSeSources.Count; i++)
			{
				if(m_pSeSources[i] != null)
				{
					HpAudioManager.PauseResumeSe(m_pSeSources[i], bPause);
				}
			}
		}
	}

	/// <summary>
	///		bgm と voice のフラグチェック
	///	</summary>
	void _CheckBgmVoiceFlag()
	{
		//まずフラグをクリア
		m_bBgmExist = false;
		m_bVoiceExist = false;

		// Computed only during Init, so changes to audioKeyList afterwards do not update these
		// flags or m_fTimeMax.
		for (int i = 0; i < audioKeyList.Count; i++)
		{
			//bgm 発見
			if (audioKeyList[i].eType == eAUDIOTYPE.BGM)
			{
				m_bBgmExist = true;
			}

			//voice 発見
			if (audioKeyList[i].eType == eAUDIOTYPE.VOICE)
			{
				m_bVoiceExist = true;
			}

			//bgm と voice が発見できていたら、呼び元でのチェックは終了する。
			if (m_bBgmExist && m_bVoiceExist)
			{
				break;
			}
		}
	}

	void _CleanUpSeSources()
	{
		List<HpAudioSource> pSourceRemoveList = new List<HpAudioSource>();
		for (int i = 0; i < m_pSeSources.Count; i++)
		{
			// このソースはもう再生されていないためリストから除くように。
			if (m_pSeSources[i] == null)
			{
				pSourceRemoveList.Add(m_pSeSources[i]);
			}
		}

		for (int i = 0; i < pSourceRemoveList.Count; i++)
		{
			m_pSeSources.Remove(pSourceRemoveList[i]);
		}

		pSourceRemoveList.Clear();
	}


	//---------------------------------------------
	//	public
	//---------------------------------------------
	public void Init(HpAudioAcb pAcbData)
	{
		m_pTheAcb = pAcbData;

		//Bgm と Voice の存在フラグチェック
		_CheckBgmVoiceFlag();

		//先に時間をセット
		m_fTimeMax = 0f;
		// m_fTimeMax starts at 0, so an empty list or all-negative start times still give an end
		// time of 1 second.
		for (int i = 0; i < audioKeyList.Count; i++)
		{
			if (audioKeyList[i].fStartTime > m_fTimeMax)
			{
				m_fTimeMax = audioKeyList[i].fStartTime;
			}
		}

		m_fTimeMax += s_fTIMEMAX_OFFSET;

		// Leaves the player stopped with every key not done; playback starts only with Play.
		_Reset();
	}

	public void Play()
	{
		//ここは、念のため、まだ鳴っていたかもしれないので切っておく。
		StopAll();

		m_fTimeCount = 0f;
	}

	public void Stop(eAUDIOTYPE eType)
	{
		_StopAudio(eType);
		// Stopping one type still resets the whole timeline, so keys of other types stop firing
		// too.
		_Reset();
	}

	public void StopAll()
	{
		_StopAudio(eAUDIOTYPE.BGM);
		_StopAudio(eAUDIOTYPE.VOICE);
		_StopAudio(eAUDIOTYPE.SE);

		_Reset();
	}

	public void PauseResume(eAUDIOTYPE eType, bool bPause)
	{
		//処理が走らなくする
		m_bPaused = bPause;

		_PauseResumeAudio(eType, bPause);
	}

	public void PauseResumeAll(bool bPause)
	{
		//処理が走らなくする
		m_bPaused = bPause;

		_PauseResumeAudio(eAUDIOTYPE.BGM, bPause);
		_PauseResumeAudio(eAUDIOTYPE.VOICE, bPause);
		_PauseResumeAudio(eAUDIOTYPE.SE, bPause);
	}

}
