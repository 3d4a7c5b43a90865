/// <summary>
/// 彩虹ライブ専用の初期化と開始を司るクラス
/// </summary>
using System;

/// <summary>
/// Starts a saiko live by sending the saiko id, difficulty, guest and deck to SAIKO_LIVE_START and
/// updating status points from the reply; a force quit calls SAIKO_LIVE_DELETE before returning to
/// SAIKO_LIVE_TOP.
/// </summary>
public class HpSaikoOmniLiveStarter : HpOmniLiveStarter
{
    private int mbrSaikoLiveId;
    private uint mbrGuestUserId = 0;
    private ulong mbrGuestCenterCardId = 0;

    public HpSaikoOmniLiveStarter(HpScreenOmniLiveParam pInputParam, int saikoLiveId, uint sGuestUserId, ulong sGuestCenterCardId) : base(pInputParam)
    {
        this.mbrSaikoLiveId = saikoLiveId;
        this.mbrGuestUserId = sGuestUserId;
        this.mbrGuestCenterCardId = sGuestCenterCardId;
    }

    //ひな型のたたくべきAPIをたたく関数を実装する必要がある
    protected override void InternalReqAPI(Action<HpResponseLiveStarting> pCallbackOnSuccess)
    {
        HpRequestSaikoLiveStarting pRequest = new HpRequestSaikoLiveStarting();
        pRequest.saikoLiveId = mbrSaikoLiveId;
        pRequest.songDifficultyId = FindSongDifficultyId();
        pRequest.guest.id = mbrGuestUserId;
        pRequest.guest.cardId = mbrGuestCenterCardId;
        // Read before the response swaps in the returned deck, so this is the deck the caller
        // passed in.
        pRequest.deckId = GetOmniLiveParam().pUserDeck.id;

        HpAPIManager.ReqAPI<HpResponseLiveStarting>(
            HpAPIDef.eAPITYPE.SAIKO_LIVE_START,
            (HpResponseLiveStarting pResp) =>
            {
                // Status points are updated before the base class processes the response.
                HpUserData.GetUserDataCommon().SetStatusPoints(pResp.user);
                pCallbackOnSuccess.Invoke(pResp);
            },
            pRequest);
    }

    //ひな型の強制終了処理を実装する必要がある
    protected override void ProcessLiveForceQuit()
    {
        // Loading stays shown until the delete call answers; only then is the saiko top screen
        // requested.
        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.SCREEN);
        HpAPIManager.ReqAPI<HpResponseNull>(
            HpAPIDef.eAPITYPE.SAIKO_LIVE_DELETE,
            (HpResponseNull pResp) =>
            {
                HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.SCREEN);
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.SAIKO_LIVE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            });
    }
}
