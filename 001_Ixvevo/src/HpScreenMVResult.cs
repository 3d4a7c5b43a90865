/*
 * When the loading process registered in Awake runs, it waits c_LOADING_FRAME_MAX (30) frames and
 * then requests the live top screen with the short screen load type.
 */
using UnityEngine;

public class HpScreenMVResult : MonoBehaviour {
    //画面遷移前に待つフレーム数
    const int c_LOADING_FRAME_MAX = 30;

	//=============================================================================
	//MonoBehavior
	//=============================================================================


	/// <summary>
	/// ローディング最後にシーンを読み込む
	/// </summary>
	void Awake() {
		// 指定フレーム待ってから遷移
		HpLoadingManager.SetLoadingProcessOnAwake(
			() => {
				HpWait.WaitFrame(c_LOADING_FRAME_MAX, () => {
					// ライブトップ画面に飛ばす
					HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.SAIKO_LIVE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
				});
			},
			true
		);
	}
}
