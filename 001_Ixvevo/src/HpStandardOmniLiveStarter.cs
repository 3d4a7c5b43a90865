/// <summary>
/// スタンダードライブ専用の初期化と開始を司るクラス
/// </summary>
using System;

/// <summary>
/// Starts a standard live through LIVE_STARTING, or TUTORIAL_LIVE_STARTING while in the tutorial,
/// and on a force quit clears the work group and returns to MY_PAGE.
/// </summary>
public class HpStandardOmniLiveStarter : HpOmniLiveStarter
{
    public HpStandardOmniLiveStarter(HpScreenOmniLiveParam pInputParam) : base(pInputParam)
    {
    }

    //ひな型のたたくべきAPIをたたく関数を実装する必要がある
    protected override void InternalReqAPI(Action<HpResponseLiveStarting> pCallbackOnSuccess)
    {
        HpRequestLiveStarting pRequest = new HpRequestLiveStarting();
        pRequest.songDifficultyId = FindSongDifficultyId();
        // The tutorial request carries a fixed status value, and the reply's status becomes the
        // new tutorial state before the base callback runs.
        if (HpTutorialManager.IsInTutorial())
        {
            
            pRequest.status = 16;
            
            HpAPIManager.ReqAPI<HpResponseLiveStarting>(
                HpAPIDef.eAPITYPE.TUTORIAL_LIVE_STARTING,
                (HpResponseLiveStarting pResp) =>
                {
                    HpTutorialManager.I.SetTutorialState((HpTutorialManager.eTUTORIAL)pResp.status);
                    pCallbackOnSuccess.Invoke(pResp);
                },
                pRequest);
        }
        else
        {
            
            // Outside the tutorial the base callback goes to the API directly, with no extra step.
            HpAPIManager.ReqAPI<HpResponseLiveStarting>(
                HpAPIDef.eAPITYPE.LIVE_STARTING,
                pCallbackOnSuccess,
                pRequest);
        }
    }

    //ひな型の強制終了処理を実装する必要がある
    protected override void ProcessLiveForceQuit()
    {
        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.SCREEN);
        // The loading indicator covers HpScreenWorkGroup.Delete, and MY_PAGE is requested only
        // from its callback.
        HpScreenWorkGroup.Delete(() =>
        {
            HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.SCREEN);
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        });
    }
}
