/// <summary>
/// Starts a marathon-event live with the marathon id, chosen difficulty and deck. On force quit it
/// asks the server to delete that marathon live, and once the call answers it returns to the
/// marathon top screen.
/// </summary>
public class HpMarathonEventOmniLiveStarter : HpOmniLiveStarter
{
  private int mbrMarathonId;

  public HpMarathonEventOmniLiveStarter(HpScreenOmniLiveParam pInputParam, int sMarathonId)
    : base(pInputParam)
  {
    this.mbrMarathonId = sMarathonId;
  }

  protected override void InternalReqAPI(System.Action<HpResponseLiveStarting> pCallbackOnSuccess)
  {
    HpRequestMarathonEventLiveStarting pData = new HpRequestMarathonEventLiveStarting();
    pData.marathonId = this.mbrMarathonId;
    pData.songDifficultyId = this.FindSongDifficultyId();
    pData.deckId = this.GetOmniLiveParam().pUserDeck.id;
    HpAPIManager.ReqAPI<HpResponseLiveStarting>(HpAPIDef.eAPITYPE.MARATHON_EVENT_LIVE_STARTING, pCallbackOnSuccess, pData);
  }

  protected override void ProcessLiveForceQuit()
  {
    // The loading screen stays up for the whole delete request; it is hidden only inside the
    // success callback.
    HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.SCREEN);
    HpRequestMarathonEventLiveDelete pData = new HpRequestMarathonEventLiveDelete();
    pData.marathonId = this.mbrMarathonId;
    HpAPIManager.ReqAPI<HpResponseNull>(HpAPIDef.eAPITYPE.MARATHON_LIVE_DELETE, (System.Action<HpResponseNull>) (pResp =>
    {
      HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.SCREEN);
      HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MARATHON_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }), pData);
  }
}
