/*
 * Live-setting parameters for lives started from the menu. Each override queues a callback to run
 * when the menu screen starts. After rhythm trim, trim-and-play or a practice live, the menu comes
 * back and then opens the timing dialog or live option dialog. Rhythm trim also records the menu
 * as its previous screen.
 */
using UnityEngine;

/// <summary>
/// セットリスト入力画面からライブを開始する場合のパラメータを設定するクラス
/// </summary>
public class ZaldeTixSettingParamAtMenu : HpDialogLiveSettingParamStandard
{
	private const HpDef.eSCREENPATHTYPE c_BASE_SCREEN_PATH = HpDef.eSCREENPATHTYPE.MENU;

	/// <summary>
	/// ライブ開始前に行なうリズムトリムの実行時処理
	/// </summary>
	public override void cbOnReqRhythmTrim()
	{
		base.cbOnReqRhythmTrim();

		// Queues the timing dialog to open when the menu screen next starts.
		HpScreenMenu.AddStartCallback(ReqSetTimingDialog);
		HpScreenRhythmTrim.SetPrevScreen(HpDef.eSCREENPATHTYPE.MENU);
	}

	/// <summary>
	/// リズムトリム中に行なう「トリムしてプレイ」の実行時処理
	/// </summary>
	protected override void cbOnReqTestLive(HpLocalDataLiveSetting liveSetting)
	{
		base.cbOnReqTestLive(liveSetting);

		HpScreenTrimCheckLive.SetInputParam(liveSetting,
			() =>
			{
                HpScreenMenu.AddStartCallback(ReqSetTimingDialog);
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MENU);
			});
	}

	/// <summary>
	/// ライブ終了後の処理
	/// </summary>
	protected override void cbOnPracticeLiveEnd()
	{
        // Queued before the screen request, so the live option dialog opens once the menu starts.
        HpScreenMenu.AddStartCallback(() =>
        {
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.LIVE_OPTION);
        });
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MENU);
	}
}
