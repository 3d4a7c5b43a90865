/*
 * Party live version of the live setting dialog: each override arranges for the cycle live top
 * screen to act when it next starts. Before going there, it registers a start callback with the
 * top group and calls EnableSwitchScreen(true, 1), so the top screen can reopen the timing dialog
 * or the live option dialog.
 */
using UnityEngine;

public class ZaldeTixSettingParamAtPartyLive : HpDialogLiveSettingParamStandard
{
    const HpDef.eSCREENPATHTYPE	c_BASE_SCREEN_PATH	= HpDef.eSCREENPATHTYPE.PARTY_LIVE_TOP;

    public override void cbOnReqRhythmTrim()
    {
        base.cbOnReqRhythmTrim();

        //タイミング調整画面への遷移前にコールバックを設定しておく
        HpScreenCycleLiveTopGroup.SetCallbackOnStart(ReqSetTimingDialog);
        HpScreenCycleLiveTopGroup.EnableSwitchScreen(true, 1);

        // Rhythm trim returns to the party live top screen.
        HpScreenRhythmTrim.SetPrevScreen(HpDef.eSCREENPATHTYPE.PARTY_LIVE_TOP);
    }

    protected override void cbOnReqTestLive(HpLocalDataLiveSetting liveSetting)
    {
        //ライブスタートダイアログでチェックライブを選択されたら呼ばれる
        base.cbOnReqTestLive(liveSetting);
        // The check live's end callback registers the same start callback and then requests the
        // party live top screen.
        HpScreenTrimCheckLive.SetInputParam(liveSetting, () =>
        {
            HpScreenCycleLiveTopGroup.SetCallbackOnStart(ReqSetTimingDialog);
            HpScreenCycleLiveTopGroup.EnableSwitchScreen(true, 1);
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.PARTY_LIVE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        });
    }

    protected override void cbOnPracticeLiveEnd()
    {
        //リザルト画面での再挑戦時に呼ばれる
        //ユーザ入力に対してモードレスダイアログが次画面の動作をすると開かないので
        //コールバックで設定する
        HpScreenCycleLiveTopGroup.SetCallbackOnStart(() =>
        {
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.LIVE_OPTION);
        });
        // Registered before the screen request below, so it is in place when the top screen
        // starts.
        HpScreenCycleLiveTopGroup.EnableSwitchScreen(true, 1);

        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.PARTY_LIVE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }
}
