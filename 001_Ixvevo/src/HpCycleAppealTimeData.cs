/*
 * Supplies the cycle-event version of the limited appeal-time data. It picks the background image
 * for the current stage type from the event's cycle data, and draws a random focus card belonging
 * to this cycle. It also asks the server to reset the appeal time. The reset is asynchronous:
 * RequestResetAppealTime shows a dialog loading indicator and sends the request. The callback
 * writes the returned appeal time back into the shared event data. It then moves to nextScreen at
 * once, or, if the appeal time has ended, shows a message and moves only after that dialog closes.
 */
using System;
using System.Collections.Generic;

/// <summary> サイクルイベントデータ </summary>
public class HpCycleAppealTimeData : HpEventLimitedAppealTimeData
{
    /// <summary>
    /// Event data supplying the id and cycle data; the reset callback also writes the new appeal
    /// time back into it.
    /// </summary>
    private HpCycleEventData mbrEventData;

    public HpCycleAppealTimeData(HpCycleEventData pEventData, HpResponseEventLimitedAppealTime pBeforeAppealTime, HpResponseEventLimitedAppealTime pAfterAppealTime, HpDef.eSCREENPATHTYPE eNextScreen, HpDef.eEVENT_STAGE_TYPE eStageType)
        : base(pBeforeAppealTime, pAfterAppealTime, eNextScreen, eStageType)
    {
        this.mbrEventData = pEventData;
    }

    public override string GetBgImagePath()
    {
        var cycleData = this.mbrEventData.GetCycleData();

        // Challenge and encore stages have their own images; every other stage type falls back to
        // the party live image.
        switch (stageType)
        {
            case HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE:
                return cycleData.challengeImagePath;
            case HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE:
                return cycleData.encoreImagePath;
            default:
                return cycleData.partyLiveImagePath;
        }
    }

    public override HpMasterEventFocusCard GetRandomFocusCard()
    {
        // Copies every master cycle focus card into a list and keeps those whose cycleId equals
        // this event's id and whose IsChanged returns true.
        var focusCardList = new List<HpMasterCycleFocusCard>(HpMasterManager.GetMasterData<HpMasterCycleFocusCard>().Values).FindAll((pFocusCard) => {
            return pFocusCard.cycleId == this.mbrEventData.GetId() && pFocusCard.IsChanged();
        });

        // The int overload of Range excludes the upper bound, so three matching cards give an
        // index of 0, 1 or 2.
        int rIndex = UnityEngine.Random.Range(0, focusCardList.Count);
        return focusCardList[rIndex];
    }

    public override void RequestResetAppealTime()
    {
        // The indicator shown here is hidden at the end of CbResponseResetAppealTime.
        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
        var req = new HpRequestCycleGeneric();
        req.user_id = HpDef.GetUserID();
        req.cycleId = this.mbrEventData.GetId();
        HpAPIManager.ReqAPI<HpResponseCycleDetail>(HpAPIDef.eAPITYPE.CYCLE_APPEAL_TIME_RESET, CbResponseResetAppealTime, req);
    }

    private void CbResponseResetAppealTime(HpResponseCycleDetail pRes)
    {
        // Stored before the branch, so the event data holds the server's value on both the ended
        // and the ongoing path.
        this.mbrEventData.SetAppealTime(pRes.user.cycle.appealTime);

        // A missing appeal time or an endAt of zero or less counts as ended.
        if (pRes.user.cycle.appealTime == null || pRes.user.cycle.appealTime.endAt <= 0L)
        {
            // ポップアップが閉じた時に処理する
            HpDialogCommonWindowBase.SetOnPopDownEnd(delegate() {
                HpUIAudioPlayer.StopSe(0, HpAnimPlayer.eEASETYPE.EASE_IN, 1.0f);

                // 終了した場合はフォーカスカード画面に遷移する
                HpUIManager.ReqScreen(this.nextScreen, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            });

            // ポップアップを出す(ポップアップ段差あり)
            var message = HpLocalizeManager.GetMessage("marathon/end_appealtime_dialog").message;
            // The title is left empty; only the localized end message is shown.
            HpDialogMessageWindow.SetTexts(string.Empty, message);
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
        }
        else
        {
            // Ongoing appeal time: the sound effect is stopped and the screen change is requested
            // immediately, with no dialog.
            HpUIAudioPlayer.StopSe(0, HpAnimPlayer.eEASETYPE.EASE_IN, 1.0f);
            HpUIManager.ReqScreen(this.nextScreen, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        }

        // Runs in both branches right after the screen or dialog request; in the ended case the
        // stop and the transition still wait for the popup to close.
        HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001, false, false, 0, HpAnimPlayer.eEASETYPE.EASE_OUT, 1.0f);
        HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
    }
}
