/// <summary>
/// Gives the awards screen its marathon behaviour: the constructor passes the response's marathon
/// award data to the shared base, asset paths use the A event folder, SaveLocalData records the
/// event id in the marathon viewed store, and ReqScreen gives the id to the marathon event screen
/// before requesting its top screen.
/// </summary>
public class HpScreenMarathonAwardParams : HpScreenEventAwardParams
{
    private const string c_TITLE_LOGO_PATH_FORMAT = "01_Event/A/{0}/event_logo.png";
    private const string c_BACKGROUND_PATH_FORMAT = "01_Event/A/{0}/event_ep_bg.png";

    public HpScreenMarathonAwardParams(
        HpResponseMarathonAwards pReseponAwards,
        int sMarathonId,
        int sTotalPoint,
        int sUserRank) : base(
            pReseponAwards.marathon, 
            sMarathonId, 
            sTotalPoint, 
            sUserRank)
    {
    }

    public override void SaveLocalData()
    {
        HpMarathonAwardsEffectDataStore.SaveEffectSetIdToLocal(mbrEventId);
    }

    public override void ReqScreen()
    {
        HpScreenMarathonEvent.SetInputParam(mbrEventId);

        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MARATHON_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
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
