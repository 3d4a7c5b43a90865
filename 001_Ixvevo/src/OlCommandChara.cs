/*
 * Handles the chara command, which either tweens a character's color or sets its visibility, for
 * one character by index or for all of them. ParseArgs fills the fields after a Reset, and Exec,
 * run afterwards, applies the chosen action to the model controllers from OmniLiveManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class OlCommandChara : OlCommandBase {
	//==============================================================
	//Integer
	//==============================================================
	//==============================================================
	//Float
	//==============================================================
	//==============================================================
	//Bool
	//==============================================================
	//==============================================================
	//構造体
	//==============================================================
	//==============================================================
	//定数
	//==============================================================
	public enum eTYPE {
		NONE = 0,
		TWEEN_COLOR,
		SHOW_VISIBLE,
	}

	//==============================================================
	//保持インスタンス
	//==============================================================
	private eTYPE	m_eType;
	/// <summary>
	/// -1 means no character was chosen; Exec then returns early unless all was given.
	/// </summary>
	private int		m_sIndex = -1;
	private bool	m_bAllCharas = false;
	private Color	m_Color = Color.white;
	private float	m_fDuration = 0f;
	private bool	m_bEaseIn = false;
	private float	m_fEaseVal = 1f;
	private bool	m_bShow = true;

	//==============================================================
	//公開メソッド
	//==============================================================
	/// <summary>avcallや標準コマンド登録用</summary>
	public override void RegisterCommandToManager() {
		OlCommandManager.RegisterCommand("chara", ParseArgs, Exec);
	}

	/// <summary>コマンドパラメータ群リセット</summary>
	public void Reset() {
		m_eType			= eTYPE.NONE;
		m_sIndex		= -1;
		m_bAllCharas	= false;
		m_Color			= Color.white;
		m_fDuration		= 0f;
		m_bEaseIn		= false;
		m_fEaseVal		= 1f;
		m_bShow			= true;
	}

	/// <summary>可変長パラメータリスト評価</summary>
	/// <param name="pArgs">可変長パラメータリスト</param>
	public void ParseArgs( List<OlCommandParameter> pArgs ) {
		Reset();
		for( int i=0; i<pArgs.Count; i++ ) {
			if( pArgs[i].pField == "id" ) {
				// id=all, in any case, targets every character and leaves m_sIndex at -1; any
				// other value must parse as an int.
				if (pArgs[i].pValue.ToLower() == "all") {
					m_bAllCharas = true;
				}
				else
				{
					m_sIndex	= int.Parse( pArgs[i].pValue );
				}
			} else if( pArgs[i].pField == "color" ) {
				m_Color = OlDef.HexStringToColor( pArgs[i].pValue );
				// color and show both set m_eType, so whichever comes later in the list decides
				// the action; e.g. color=FF0000 show=false only hides the character.
				m_eType = eTYPE.TWEEN_COLOR;
			} else if( pArgs[i].pField == "duration" ) {
				m_fDuration	= float.Parse( pArgs[i].pValue );
			} else if( pArgs[i].pField == "easeInOut" ) {
				m_bEaseIn	= bool.Parse( pArgs[i].pValue );
			} else if ( pArgs[i].pField == "easeVal" ) {
				m_fEaseVal	= float.Parse( pArgs[i].pValue );
			} else if (pArgs[i].pField == "show") {
				m_bShow = bool.Parse(pArgs[i].pValue.ToLower());
				m_eType = eTYPE.SHOW_VISIBLE;
			}
		}
	}
	public void Exec( float fElapsedTime ) {
		// Nothing is done when neither color nor show was parsed, or when no target was given.
		if( m_eType == eTYPE.NONE ) {
			return;
		}
		if( !m_bAllCharas && m_sIndex <= -1 ) {
			return;
		}

		// True when fElapsedTime is above 0.025 seconds; it is passed with the elapsed time to
		// every color tween.
		bool bOverrideTweenTime = _IsOverrideTweenTime(fElapsedTime);

		List<OlModelController> charaAry = OmniLiveManager.I.InternalGetModelControllers();
		if (m_bAllCharas)
		{
			for (int i = 0; i < charaAry.Count; i++)
			{
				// Null entries in the character list are skipped.
				if (charaAry[i] != null)
				{
					if (m_eType == eTYPE.TWEEN_COLOR)
					{
						charaAry[i].TweenColor(m_Color, m_fDuration, m_bEaseIn, m_fEaseVal, bOverrideTweenTime, fElapsedTime);
					}
					else if (m_eType == eTYPE.SHOW_VISIBLE)
					{
						charaAry[i].SetVisibility(m_bShow);
					}
				}
				else
				{
				}
			}
		}
		else
		{
			// The index goes through OlDef.GetCorrectCharaIdForCommand and replaces m_sIndex
			// before it is compared with the list count; an index at or past the count does
			// nothing.
			m_sIndex = OlDef.GetCorrectCharaIdForCommand(m_sIndex);
			if (m_sIndex < charaAry.Count)
			{
				if (charaAry[m_sIndex] != null)
				{
					if (m_eType == eTYPE.TWEEN_COLOR)
					{
						charaAry[m_sIndex].TweenColor(m_Color, m_fDuration, m_bEaseIn, m_fEaseVal, bOverrideTweenTime, fElapsedTime);
					}
					else if (m_eType == eTYPE.SHOW_VISIBLE)
					{
						charaAry[m_sIndex].SetVisibility(m_bShow);
					}
				}
				else
				{
				}
			}
			else
			{
			}
		}
	}
}
