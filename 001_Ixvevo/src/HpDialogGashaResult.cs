/*
 * Shows the gasha result list and, once gotSSR is set from outside, opens the review dialog after
 * popupReviewDelay seconds.
 */
using UnityEngine;
using UnityEngine.UI;


// ガシャ結果画面
public class HpDialogGashaResult : MonoBehaviour {
	//-------------------------------
	// インスペクター設定項目
	public HpDialog thisDialog = null;
	public HpButtonEX buttonClose = null;
	public HpScrollList idolList = null;
	public float popupReviewDelay;
	public bool gotSSR = false;

	private float mbrDelayCount;

	//-------------------------------
	// 初期化
	public void Start() {
		// インスペクターで設定された公開オブジェクトが正しく設定されているかチェック
		ErrorCheckPublicObject();

		// OKボタン
		buttonClose.OnClickUp(() => {
			thisDialog.CloseDialog();
		});
	}

	public void Update() {
		// 遅延終わって、確認ダイヤログを開く
		if (gotSSR) {
			mbrDelayCount += Time.deltaTime;
			if (mbrDelayCount >= popupReviewDelay) {
				// Clearing the flag here means the review dialog is requested once for each time
				// gotSSR is set.
				gotSSR = false;
				HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.GASHA_REVIEW, null, true);
			}
		}
	}

	//-----------------------------------
	// エディタで設定された公開オブジェクトが正しく設定されているかチェックする。
	private void ErrorCheckPublicObject() {

	}
}
