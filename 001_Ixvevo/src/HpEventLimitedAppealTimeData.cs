/// <summary> イベント限定アピールタイムデータ </summary>
public abstract class HpEventLimitedAppealTimeData
{
    /// <summary>
    /// Server appeal-time values before and after the change; afterAppealTime feeds
    /// GetAddAppealTime.
    /// </summary>
    public HpResponseEventLimitedAppealTime beforeAppealTime;
    public HpResponseEventLimitedAppealTime afterAppealTime;
    public HpDef.eEVENT_STAGE_TYPE stageType;

    /// <summary>
    /// The WORK default is always overwritten, because the only constructor assigns nextScreen.
    /// </summary>
    public HpDef.eSCREENPATHTYPE nextScreen = HpDef.eSCREENPATHTYPE.WORK;

    public HpEventLimitedAppealTimeData(HpResponseEventLimitedAppealTime pBeforeAppealTime, HpResponseEventLimitedAppealTime pAfterAppealTime, HpDef.eSCREENPATHTYPE eNextScreen, HpDef.eEVENT_STAGE_TYPE eStageType)
    {
        this.beforeAppealTime = pBeforeAppealTime;
        this.afterAppealTime = pAfterAppealTime;
        this.nextScreen = eNextScreen;
        this.stageType = eStageType;
    }

    public string GetAddAppealTime()
    {
        var message = HpLocalizeManager.GetMessage("event/additional_limited_count_appeal_time").message;
        // The live count and the duration divided by 60 fill the localized message's format slots
        // in that order.
        return string.Format(message, this.afterAppealTime.liveCount, (this.afterAppealTime.durationSeconds / 60));
    }

    /// <summary>
    /// Subclasses supply the stage image, the focus card pick and the reset request for their event
    /// type.
    /// </summary>
    public abstract string GetBgImagePath();
    public abstract HpMasterEventFocusCard GetRandomFocusCard();
    public abstract void RequestResetAppealTime();
}
