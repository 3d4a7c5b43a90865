/*
 * Shows a dialog listing the kizuna sets that have just reached one chosen level, with a localized
 * description naming that level. The level lives in a static field, so SetKizunaLevel has to be
 * called before this dialog's Start runs; otherwise the last value set, or 1, is used. Until the
 * dialog reports the end of its pop-up, Update resets the list's scroll position every frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HpDialogWorkGroupKizunaLevelUp : MonoBehaviour {
	/// <summary>
	/// 絆レベルアップ時に見せる問答絆レベルを指定
	/// </summary>
	private static int s_LEVEL = 1;

	[SerializeField]
	private GameObject	gameObjectKizunaListParent;
	[SerializeField]
	private Text		textsDescription;
	[SerializeField]
	private HpDialog	dialogThis;
	[SerializeField]
	private HpButtonEX	buttonCloaseDialog;

	private HpKizunaList	mbrKizunaList;

	// ポップアップ終了時フラグ
	private bool			mbrIsPopUpEnd;

	public static void			SetKizunaLevel( int sKizunaLevel ) { s_LEVEL = sKizunaLevel; }

	private void				Start() {
		buttonCloaseDialog.OnClickUp( () => {
			dialogThis.CloseDialog();
		} );
		dialogThis.SetOnPopUpEnd( () => {
			mbrIsPopUpEnd = true;
		} );


		// HpKizunaSets の 生成
		List<HpKizunaSet>				fKizunaSets;
		// Keeps only models whose user kizuna is at s_LEVEL and that are flagged as levelled up.
		// With s_LEVEL 3, a model at level 3 that is not flagged is dropped.
		fKizunaSets = (
			from fKizunaModel in HpScreenWorkGroup.LoadKizunaModelsByLocal().GetKizunas()		// ・role="入力" : 絆PU付き絆パックの全ての絆モデル
			where ( fKizunaModel.GetUserKizuna().GetLevel() == s_LEVEL )						// ・role="条件" : 指定の絆レベルのみ
			where ( fKizunaModel.GetIsLevelUpped() )											// ・role="条件" : レベル確定後の絆のみ
			select ( fKizunaModel.GetKizunaSet() )												// ・role="出力" : 上の結果からなるリスト
		).ToList();
		// HpKizunaList の 生成
		mbrKizunaList = HpKizunaList.InstantiateS(
			gameObjectKizunaListParent.transform,
			fKizunaSets
		);

		// 説明テキストをセット
		string	fProduceMsg = HpLocalizeManager.GetMessage( "work/release_kizuna_performance_desc" ).message;
		// The message format takes the level as {0} and a colour code as {1}.
		textsDescription.text = string.Format( fProduceMsg , s_LEVEL , "#0066ff" );
	}

	private void				Update() {
		if ( !mbrIsPopUpEnd ) {
			// リストの座標バグ治す
			mbrKizunaList.ResetScrollPosition();
		}
	}
}
