/*
 * Registers the printf command. Its parse step keeps one message string taken from the line's
 * arguments, and its process step is called with the elapsed time after each parse.
 */
using UnityEngine;
using System.Collections.Generic;

public class OlCommandPrintf : OlCommandBase
{
	private string		m_pMessage	= string.Empty;

	//--------------------------------------------------------
	/// 命令登録
	/// @note OlCommandBaseのVirtual関数override
	//--------------------------------------------------------
	public override void RegisterCommandToManager()
	{
		OlCommandManager.RegisterCommand ("printf", new System.Action<List<OlCommandParameter>>(ParseArgs), new System.Action<float>(Exec));
	}

	//--------------------------------------------------------
	/// 初期化
	//--------------------------------------------------------
	public void Reset()
	{
		m_pMessage	= string.Empty;
	}

	//--------------------------------------------------------
	/// パース処理
	//--------------------------------------------------------
	public void ParseArgs(List<OlCommandParameter> pParams)
	{
		Reset();

		int	iLoop	= 0;

		for(iLoop = 0; iLoop < pParams.Count; iLoop++)
		{
			// A bare argument and a text field both set the message, and the last one wins, e.g.
			// printf hello, text=bye keeps bye; with neither, the message stays empty from Reset.
			if(pParams[iLoop].pField == string.Empty)
			{
				m_pMessage	= pParams[iLoop].pValue;
			}

			if(pParams[iLoop].pField == "text")
			{
				m_pMessage	= pParams[iLoop].pValue;
			}
		}
	}

	//--------------------------------------------------------
	// 処理
	//--------------------------------------------------------
	public void Exec(float fElapsedTime)
	{
	}
}
