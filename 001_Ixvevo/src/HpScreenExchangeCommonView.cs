/*
 * Sets up the chrome shared by the exchange screen: a standard title bar wired to the caller's
 * back action, the exchange header, looping background music and the global menu. It also shows
 * and hides the dialog-style loading indicator while a connection is in progress.
 */
using UnityEngine;

public class HpScreenExchangeCommonView : MonoBehaviour
{
	public HpScreenExchangeCommonView()
	{
	}

	public void Initialize(System.Action pBackAction)
	{
		// タイトル
		string title = HpLocalizeManager.GetMessage("menu/exchange").message;
		HpUIScreenTitle.Load(this.transform, title, pBackAction, HpDef.eSCREEN_TITLE_TYPE.STANDARD);

		// ヘッダー
		HpUIScreenHeader.Load(this.transform, HpDef.eHEADER_TYPE.EXCHANGE, null);


		// BGM
		HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.BGM, this.gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0005_MYDESK_01, true, 0, 0.3f);


		// グローバルメニュー読み込み
		HpGlobalMenu.Load(this.transform);
	}

	public void ShowConnectionUI()
	{
		// Show and hide both use the DIALOG load type, so each show is matched by the hide below.
		HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
	}

	public void HideConnectionUI()
	{
		HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
	}
}
