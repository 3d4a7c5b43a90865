/// <summary>
/// Starts a cycle-event live by sending the cycle id, the LP boost flag, the chosen song difficulty
/// and the deck id to the cycle live-starting API. On force quit it tears down the screen work
/// group and then returns to the cycle top screen.
/// </summary>
public class HpCycleEventOmniLiveStarter : HpOmniLiveStarter
{
  private int mbrCycleId;
  private bool mbrIsLpBoost;

  public HpCycleEventOmniLiveStarter(HpScreenOmniLiveParam pInputParam, int sCycleId, bool bIsLpBoost)
    : base(pInputParam)
  {
    this.mbrCycleId = sCycleId;
    this.mbrIsLpBoost = bIsLpBoost;
  }

  protected override void InternalReqAPI(System.Action<HpResponseLiveStarting> pCallbackOnSuccess)
  {
    HpRequestCycleEventLiveStarting pData = new HpRequestCycleEventLiveStarting();
    pData.cycleId = this.mbrCycleId;
    pData.isLpBoost = this.mbrIsLpBoost;
    pData.songDifficultyId = this.FindSongDifficultyId();
    pData.deckId = this.GetOmniLiveParam().pUserDeck.id;
    HpAPIManager.ReqAPI<HpResponseLiveStarting>(HpAPIDef.eAPITYPE.CYCLE_EVENT_LIVE_STARTING, (System.Action<HpResponseLiveStarting>) (pResponse =>
    {
      // The cached cycle top data is cleared and saved before the success callback runs. Status
      // points are updated from pResponse.user only after that callback returns.
      HpLocalDataManager.DeleteAll("CYCLE_LIVE_TOP");
      HpLocalDataManager.Save("CYCLE_LIVE_TOP");
      pCallbackOnSuccess(pResponse);
      HpUserData.GetUserDataCommon().SetStatusPoints(pResponse.user);
    }), pData);
  }

  protected override void ProcessLiveForceQuit()
  {
    HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.SCREEN);
    HpScreenWorkGroup.Delete((System.Action) (() =>
    {
      HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.SCREEN);
      HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.CYCLE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }));
  }
}
