/*
 * Shows the player's paid stones, free stones and their total in a dialog. The close button is
 * wired to close the dialog. The values are read once from the common user data in Start and are
 * not refreshed while the dialog stays open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HpDialogConfirmPossessionStar : MonoBehaviour
{
	//============================================================

	#region Public
	//=============================
	// ■public メンバ
	public HpDialog		thisDialog;	//	このダイアログ

	public HpButtonEX   closeButton;	// 閉じるボタン

	public Text		    V_PAID_STONE_NUM;	//	有償石の数値のテキスト

	//	無償石の数値のテキスト
	public Text		    V_FREE_STOEN_NUM;
	public Text		    V_SUM_STONE_NUM;
	#endregion
	//============================================================


	#region Unity 標準メソッド
	//============================================================
	//============================================================
	//============================================================

	void Start()
	{
		this.ErrorCheck();

		closeButton.OnClickUp( new Action( thisDialog.CloseDialog));

		HpUserDataCommon hpUserDataCommon = HpUserData.GetUserDataCommon();

		V_PAID_STONE_NUM.text = hpUserDataCommon.paidStone.ToString();
		V_FREE_STOEN_NUM.text = hpUserDataCommon.freeStone.ToString();
		// The total is computed here as paid plus free rather than read from user data.
		V_SUM_STONE_NUM.text = ( hpUserDataCommon.paidStone + hpUserDataCommon.freeStone ).ToString();
	}
	#endregion

	#region -  開発支援用デバッグメソッド
	//============================================================
	//============================================================
	//============================================================

	private void ErrorCheck()
	{
	}
    #endregion

}
