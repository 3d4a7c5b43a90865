/*
 * A variant of the stamina/LP recovery dialog with a custom title and shortage text. SetInputParam
 * stores the recovery type in the base class's static field and the texts in this class. Start
 * formats them into localized templates. OnDestroy clears this class's cached values, while the
 * recovery type is left as it was.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogCustomStaminaLpRecovery : HpDialogStaminaLpRecovery
{
	static string s_TitleText = null;
	static string s_InsufficientText ;
	static int    s_InsufficientNum;

	//============================================================
	#region 終了関連

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// 引数のキャッシュを破棄
		s_TitleText         = null;
		s_InsufficientText  = null;
		s_InsufficientNum   = 0;
	}
	#endregion
	//============================================================
	#region 開始時に呼ばれるメソッド

	protected override void Start()
	{
		// This override replaces the base Start and does not call it.
		this.ErrorCheck();
		this.SetButtonCallback();

		string recoveryTarget = HpDef.GetRecoveryTargetString( s_RecoveryType );

		// ダイアログに表示するタイトルテキストの設定
		string TpDialogTitle = HpLocalizeManager.GetMessage( "common/customize_confirm" ).message;
		titleText.text = string.Format( TpDialogTitle, s_TitleText );

		// ダイアログに表示する不足テキストの設定
		string TpInsufficientText = HpLocalizeManager.GetMessage( "common/customize_insufficient" ).message;
		// The template arguments are, in order, the recovery target's name, the shortage count and
		// the shortage text.
		insufficientText.text = string.Format( TpInsufficientText, recoveryTarget, s_InsufficientNum, s_InsufficientText );

		// ダイアログに表示する説明テキストの設定
		string TpDescriptionText = HpLocalizeManager.GetMessage( "common/confirm_recovery_description" ).message;
		descriptionText.text = string.Format( TpDescriptionText, recoveryTarget );
	}
	#endregion
	//============================================================
	#region セッター

	public static void SetInputParam( HpDef.eRECOVERY_TYPE eType, string pTitle, string pInsufficientText, int sInsufficientNum )
	{
		HpDialogStaminaLpRecovery.s_RecoveryType = eType;

		s_TitleText         = pTitle;
		s_InsufficientText  = pInsufficientText;
		s_InsufficientNum   = sInsufficientNum;
	}
	#endregion
}
