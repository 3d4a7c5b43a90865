/// <summary>
/// Gives the awards screen its cycle-event behaviour: the constructor hands the response's cycle
/// award data to the shared base, asset paths use the B event folder, SaveLocalData marks the event
/// id as viewed in the cycle store, and ReqScreen passes the id to the cycle event screen before
/// requesting its top screen.
/// </summary>
public class HpScreenCycleAwardParams : HpScreenEventAwardParams
{
    private const string c_TITLE_LOGO_PATH_FORMAT = "01_Event/B/{0}/event_logo.png";
    private const string c_BACKGROUND_PATH_FORMAT = "01_Event/B/{0}/event_ep_bg.png";

    public HpScreenCycleAwardParams(
        HpResponseCycleAwards pReseponAwards,
        int sMarathonId,
        int sTotalPoint,
        int sUserRank) : base(
            pReseponAwards.cycle,
            sMarathonId,
            sTotalPoint,
            sUserRank)
    {
    }

    public override void SaveLocalData()
    {
        HpCycleAwardsEffectDataStore.SaveEffectSetIdToLocal(mbrEventId);
    }

    public override void ReqScreen()
    {
        HpScreenCycleEvent.SetInputParam(mbrEventId);

        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.CYCLE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    protected override string GetTitleLogoPathFormat()
    {
        return c_TITLE_LOGO_PATH_FORMAT;
    }

    protected override string GetBackgroundPathFormat()
    {
        return c_BACKGROUND_PATH_FORMAT;
    }
}
