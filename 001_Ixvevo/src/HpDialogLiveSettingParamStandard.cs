/*
 * Base param for the live settings dialog; it loads one HpLocalDataLiveSetting on first use,
 * caches it, and passes it to the rhythm trim, practice live and timing dialogs. A temporary
 * latency holds the value being tuned. It is seeded from the settings on a trim request, updated
 * by the trim screen callback or a test live, and used to seed the timing dialog. Only
 * cbOnSetTimingOK writes a latency back into the cached settings, and subclasses decide what
 * happens when practice live ends.
 */
using UnityEngine;


public abstract class HpDialogLiveSettingParamStandard : HpDialogLiveSettingParam
{
    private HpLocalDataLiveSetting mbrLiveSetting = null;
    private int mbrTemporaryNoteLatency = 0;


    protected abstract void cbOnPracticeLiveEnd();

    public HpLocalDataLiveSetting GetLiveSetting()
    {
        // Loaded once and cached, so the dialog and this param edit the same instance.
        if (this.mbrLiveSetting == null)
        {
            this.mbrLiveSetting = HpLocalDataLiveSetting.LoadLiveSetting();
        }
        return this.mbrLiveSetting;
    }

    public virtual void cbOnReqRhythmTrim()
    {
        this.mbrTemporaryNoteLatency = this.GetLiveSetting().noteLatency;
        HpDialogSetTiming.SetInitialNoteLatency(this.mbrTemporaryNoteLatency);
        // The trim screen's result updates only the temporary latency, not the cached settings.
        HpScreenRhythmTrim.SetCallback((noteLatency) => { this.mbrTemporaryNoteLatency = noteLatency; });
    }

    public virtual void cbOnReqPracticeLive()
    {
        HpScreenPracticeLive.SetLiveSetting(this.GetLiveSetting());
        HpScreenPracticeLive.SetCustomCallbackOnLiveEnd(this.cbOnPracticeLiveEnd);
        // The same handler is used both when the live ends and when it is exited.
        HpScreenPracticeLive.SetCallBackOnLiveExit(this.cbOnPracticeLiveEnd);
    }


    protected virtual void cbOnReqTestLive(HpLocalDataLiveSetting liveSetting)
    {
        this.mbrTemporaryNoteLatency = liveSetting.noteLatency;
    }

    protected void ReqSetTimingDialog()
    {
        HpDialogSetTiming.SetInitialNoteLatency(mbrTemporaryNoteLatency);
        HpDialogSetTiming.SetCallback(
            cbOnSetTimingOK,
            cbOnSetTimingClosed,
            cbOnReqTestLiveBySetTiming,
            this.cbOnReqRhythmTrim
            );
        // The timing dialog's handlers are set just before it opens, and one of them can start the
        // trim flow again.
        HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.SET_TIMING );
    }

    private void cbOnSetTimingOK(int noteLatency)
    {
        var liveSetting = GetLiveSetting();
        liveSetting.noteLatency = noteLatency;
    }

    private void cbOnSetTimingClosed()
    {
        // Reopens the live option dialog when the timing dialog closes.
        HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.LIVE_OPTION );
    }

    private void cbOnReqTestLiveBySetTiming(int noteLatency)
    {
        // Works on a copy so the test latency does not change the cached settings.
        var liveSetting = this.GetLiveSetting().Copy();
        liveSetting.noteLatency = noteLatency;
        cbOnReqTestLive( liveSetting );
    }
}
