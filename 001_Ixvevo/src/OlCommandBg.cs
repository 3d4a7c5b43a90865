/*
 * Handles the bgColor command, which sets the live camera's background color. The parse handler
 * stores the color in a field and the exec handler copies it to the camera, so for a given command
 * the parse must run before the exec.
 */
using UnityEngine;
using System.Collections.Generic;

public class OlCommandBg : OlCommandBase {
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
	//==============================================================
	//保持インスタンス
	//==============================================================
	private Color m_BgColor = Color.white;

	//==============================================================
	//公開メソッド
	//==============================================================
	/// <summary>avcallや標準コマンド登録用</summary>
	public override void RegisterCommandToManager() {
		// Registers the parse and exec handlers under the name bgColor; this runs from the base
		// Awake.
		OlCommandManager.RegisterCommand("bgColor", ParseArgs, Exec);
	}

	/// <summary>コマンドパラメータ群リセット</summary>
	public void Reset() {
		// Reset uses black, not the field's initial white, so a bgColor command without a color
		// field turns the background black.
		m_BgColor		= Color.black;
	}

	/// <summary>可変長パラメータリスト評価</summary>
	/// <param name="pArgs">可変長パラメータリスト</param>
	public void ParseArgs( List<OlCommandParameter> pArgs ) {
		// Reset first so a color from an earlier command does not carry over.
		Reset();
		for( int i=0; i<pArgs.Count; i++ ) {
			if( pArgs[i].pField == "color" ) {
				// Only the color field is read and other fields are ignored; if color appears
				// twice, the later value wins.
				m_BgColor = OlDef.HexStringToColor(pArgs[i].pValue);
			}
		}
	}

	/// <summary>データを受け取った後にコール
	/// command_bgが呼ばれた時の本体の振る舞いを実装
	/// </summary>
	public void Exec( float fElapsedTime ) {
		Camera cam = OmniLiveManager.GetLiveCamera();
		cam.backgroundColor = m_BgColor;
	}

	//==============================================================
	//保護メソッド
	//==============================================================
	//==============================================================
	//非公開メソッド
	//==============================================================
	//==============================================================
	//プロパティ
	//==============================================================
}
