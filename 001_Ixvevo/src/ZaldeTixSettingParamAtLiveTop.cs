/*
 * Live settings parameters opened from the live top screen. Each override arranges a return to
 * live top after rhythm trim, after a trim-check test live or after a practice live. It also sets
 * what live top opens when it starts.
 */
using UnityEngine;

/// <summary>
/// ライブトップから呼ぶライブ設定パラメータ.
/// </summary>
public class ZaldeTixSettingParamAtLiveTop : HpDialogLiveSettingParamStandard
{
    // -- const define-- //
    /// <summary>ベース画面パス</summary>
    private const HpDef.eSCREENPATHTYPE c_BASE_SCREEN_PATH = HpDef.eSCREENPATHTYPE.LIVE_TOP;

    /// <summary>
    /// リズムトリムへのコールバック.
    /// </summary>
    public override void cbOnReqRhythmTrim()
    {
        base.cbOnReqRhythmTrim();

        // Registered before leaving, so live top opens the timing dialog on its next start.
        HpScreenLiveTop.SetCallbackOnStart(ReqSetTimingDialog);
        HpScreenRhythmTrim.SetPrevScreen(HpDef.eSCREENPATHTYPE.LIVE_TOP);
    }

    protected override void cbOnReqTestLive(HpLocalDataLiveSetting liveSetting)
    {
        base.cbOnReqTestLive(liveSetting);
        // The completion callback returns to live top with the same timing-dialog callback
        // registered.
        HpScreenTrimCheckLive.SetInputParam(liveSetting, () =>
        {
            HpScreenLiveTop.SetCallbackOnStart(ReqSetTimingDialog);
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.LIVE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        });
    }

    /// <summary>
    /// プラクティスLIVE終了後のコールバック.
    /// </summary>
    protected override void cbOnPracticeLiveEnd()
    {
        // The base method is not called here; after a practice live, live top reopens the live
        // option dialog.
        HpScreenLiveTop.SetCallbackOnStart(() =>
        {
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.LIVE_OPTION, null, true);
        });
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.LIVE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }
}
