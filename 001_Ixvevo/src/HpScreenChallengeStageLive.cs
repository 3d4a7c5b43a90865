/*
 * Plays the stage performance effect for a challenge stage, then sends the player on to the result
 * screen. The preparation screen must call the static SetInputParam before this screen loads,
 * because the stage data set, chosen boost and performance index are read from static fields.
 * While loading, cbOnLoading works as a small state machine: it asks the data set for the stage
 * patch, receives the effect parameters in cbCreateEffect, and ends loading once the effect's Init
 * callback has set END and the UI manager is idle. The next button skips the effect while it is
 * playing and otherwise opens the result screen.
 */
using UnityEngine;

public class HpScreenChallengeStageLive : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is only non-null while this screen exists.
    /// </summary>
    public static HpScreenChallengeStageLive I;
    enum eLOADING_PROCESS
    {
        REQ_STAGE_DATA,
        WAIT_STAGE_DATA,
        END
    }

    /// <summary>
    /// These three statics are filled by SetInputParam before the screen is created and are read
    /// during loading.
    /// </summary>
    static HpChallengeStageDataSet s_STAGE_DATA_SET = null;
    static HpMasterEventBoosts s_BOOST_DATA = null;
    static int s_PERFOTMANCE_INDEX = -1;

    public HpScreen thisScreen = null;

    public HpButton buttonNext;
    public Transform effectParent;
    public HpButtonEX skipButton = null;

    HpScreenChallengeStageLive.eLOADING_PROCESS mbrLoadingProcess = HpScreenChallengeStageLive.eLOADING_PROCESS.REQ_STAGE_DATA;
    HpEventStageEffectManager mbrStageEffect = null;

    public void Awake()
    {
        I = this;

        // cbOnLoading is registered as the loading step, so it keeps being called until EndLoading
        // runs.
        HpLoadingManager.SetLoadingProcessOnAwake(cbOnLoading, false);
        HpLoadingManager.ShowProgress(false);
    }

    public void OnDestroy()
    {
        // Only the data set and the instance are cleared; the boost and performance index stay
        // until the next SetInputParam call overwrites them.
        s_STAGE_DATA_SET = null;
        I = null;
    }

    void Start()
    {
        buttonNext.OnClickUp(() =>
        {
            // The first press while the effect plays only skips it; a later press, once it has
            // stopped, goes on to the results.
            if (!this.mbrStageEffect.IsPlaying())
            {
                HpUIAudioPlayer.StopSe();
                HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001);
                ReqScreen();
            }
            else
            {
                this.mbrStageEffect.Skip();
            }
        });

        thisScreen.OnBackKeyPressed(() =>
        {
            //　 何も処理しない
        });

        // Expects mbrStageEffect to have been created by cbCreateEffect during loading before
        // Start runs.
        this.mbrStageEffect.Play();
        HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.EVENT, name, HpAcbManager.eBGM_CUE_ID.BGM0027_EVENTLIVE, true);
    }

    public static void SetInputParam(HpChallengeStageDataSet pStageDataSet, HpMasterEventBoosts pBoostData, int sPerformanceIndex)
    {
        s_STAGE_DATA_SET = pStageDataSet;
        s_BOOST_DATA = pBoostData;
        s_PERFOTMANCE_INDEX = sPerformanceIndex;
    }

    void cbOnLoading()
    {
        if (this.mbrLoadingProcess == HpScreenChallengeStageLive.eLOADING_PROCESS.REQ_STAGE_DATA)
        {
            this.mbrLoadingProcess = HpScreenChallengeStageLive.eLOADING_PROCESS.WAIT_STAGE_DATA;

            ReqStagePatch();
        }
        else if (this.mbrLoadingProcess == HpScreenChallengeStageLive.eLOADING_PROCESS.END)
        {
            // If the UI manager is busy, nothing happens and the check repeats on the next loading
            // call.
            if (HpUIManager.I.InternalIsIdle())
            {
                HpLoadingManager.SetProgress(1.0f, 1.0f);

                HpLoadingManager.EndLoading();
            }
        }
    }

    void ReqStagePatch()
    {
        s_STAGE_DATA_SET.ReqStagePatch(cbCreateEffect, s_BOOST_DATA, s_PERFOTMANCE_INDEX);
    }

    void cbCreateEffect(HpEventStageEffectParam pParam)
    {
        this.mbrStageEffect = HpEventStageEffectManager.Create(this.effectParent);
        // The callback handed to Init moves the state to END, which lets cbOnLoading finish the
        // loading.
        this.mbrStageEffect.Init(pParam, () =>
        {
            this.mbrLoadingProcess = HpScreenChallengeStageLive.eLOADING_PROCESS.END;
        }
        , skipButton);
    }

    void ReqScreen()
    {
        // The result screen gets the same data set this screen was given.
        HpScreenChallengeStageResultGroup.SetInputParam(s_STAGE_DATA_SET);

        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EVENT_CHALLENGE_STAGE_RESULT);
    }
}
