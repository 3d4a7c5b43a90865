/*
 * Drives the live top tutorial as a small state machine whose current state is kept in a static
 * field. The state persists when this screen is loaded again, as it is when the trim check
 * callback requests LIVE_TOP. TutorialCheck resumes from s_STATE, and PlayNext stores the new
 * state, clears the queue, enqueues that state's steps and plays them. Each state's final step
 * calls PlayNext for the next state instead of calling action. The chain runs FIRST, then
 * SET_TIMING if confirmed, then SECOND, SET_OPE_TYPE and START_LIVE.
 */
using UnityEngine;
using System;

public class HpScreenTutorialLiveTop : HpScreenTutorialBase
{
    public enum eSTATE
    {
        FIRST, // チュート前半
        SET_TIMING, // タイミング設定
        SECOND, // チュート後半
        SET_OPE_TYPE, // 遊び方設定
        START_LIVE, // ライブ開始
    };

    private const int c_MESSAGE_SET_ID_AT_FIRST = 17;
    private const int c_MESSAGE_SET_ID_AT_SECOND = 27;
    private const int c_MESSAGE_SET_ID_SELECT_SONG = 18;

    [SerializeField]
    private HpButtonEX btnStartLive;

    private HpLocalDataLiveSetting mbrLiveSetting = null;
    private static eSTATE s_STATE = eSTATE.FIRST;

    /// <summary>
    /// Only stores the state where the next TutorialCheck resumes; nothing is played.
    /// </summary>
    public static void SetNextState(eSTATE eState)
    {
        s_STATE = eState;
    }

    public void TutorialCheck()
    {
        if (HpTutorialManager.IsInTutorial() == false)
        {
            return;
        }

        PlayNext(s_STATE);
    }

    void EnqueueFromFirst()
    {
        tutorialActionQueue.Enqueue((pAction) =>
        {
            ShowTutorialExplanation(c_MESSAGE_SET_ID_AT_FIRST, pAction);
        });
        tutorialActionQueue.Enqueue((pAction) =>
        {
            // OK on the confirmation dialog leads to SET_TIMING, and cancel skips to SECOND.
            // pAction is never called because PlayNext replaces the queue.
            ConfirmToSetLiveSettings
            (
                () => { PlayNext(eSTATE.SET_TIMING); },
                () => { PlayNext(eSTATE.SECOND); }
            );
        });
    }

    void EnqueueFromSetTiming()
    {
        tutorialActionQueue.Enqueue((pAction) =>
        {
            SetTiming(pAction);
        });
        tutorialActionQueue.Enqueue((pAction) =>
        {
            PlayNext(eSTATE.SECOND);
        });
    }

    void EnqueueFromSecond()
    {
        tutorialActionQueue.Enqueue((pAction) =>
        {
            ShowTutorialExplanation(c_MESSAGE_SET_ID_AT_SECOND, pAction);
        });
        tutorialActionQueue.Enqueue((pAction) =>
        {
            PlayNext(eSTATE.SET_OPE_TYPE);
        });
    }

    void EnqueueFromSetOpeType()
    {
        tutorialActionQueue.Enqueue((pAction) =>
        {
            SetOperationType(pAction);
        });
        tutorialActionQueue.Enqueue((pAction) =>
        {
            PlayNext(eSTATE.START_LIVE);
        });
    }

    void EnqueueFromStartLive()
    {
        tutorialActionQueue.Enqueue((pAction) =>
        {
            ShowTutorialExplanation(c_MESSAGE_SET_ID_SELECT_SONG, pAction);
        });
        tutorialActionQueue.Enqueue((pAction) =>
        {
            // START_LIVE is the last state, so no PlayNext follows and pAction is not called. The
            // click-up handler only hides the pointer.
            ShowFocusingPointer(btnStartLive.gameObject, Vector3.up);
            btnStartLive.enabled = true;
            btnStartLive.OnClickUp(() => { HideFingerPointer(); });
        });
    }

    void PlayNext(eSTATE eNext)
    {
        // The state is stored before enqueuing. If the screen reloads partway through,
        // TutorialCheck restarts this state from its first step.
        s_STATE = eNext;
        tutorialActionQueue.Clear();

        if (s_STATE == eSTATE.FIRST)
        {
            EnqueueFromFirst();
        }
        else if (s_STATE == eSTATE.SET_TIMING)
        {
            EnqueueFromSetTiming();
        }
        else if (s_STATE == eSTATE.SECOND)
        {
            EnqueueFromSecond();
        }
        else if (s_STATE == eSTATE.SET_OPE_TYPE)
        {
            EnqueueFromSetOpeType();
        }
        else if (s_STATE == eSTATE.START_LIVE)
        {
            EnqueueFromStartLive();
        }

        PlayTutorial();
    }

    void ConfirmToSetLiveSettings(Action pOnOK, Action pOnCancel)
    {
        HpDialogConfirmToLiveSetting.SetCallbackActions(pOnOK, pOnCancel);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.CONFIRM_TO_LIVE_SETTING);
    }

    void SetTiming(Action pCallback)
    {
        // The setting is loaded on first use and reused for every later timing callback on this
        // component.
        if (mbrLiveSetting == null)
        {
            mbrLiveSetting = HpLocalDataLiveSetting.LoadLiveSetting();
        }

        // The first handler saves the confirmed latency. pCallback is passed second. The third
        // keeps a trial latency in memory without saving it, seeds the dialog with that value and
        // sets up the trim check screen to return to LIVE_TOP. The fourth makes the rhythm trim
        // screen feed its result back to the dialog and return to LIVE_TOP.
        HpDialogSetTiming.SetCallback((sNoteLatency) =>
        {
            mbrLiveSetting.noteLatency = sNoteLatency; // 確定
            HpLocalDataLiveSetting.SaveLiveSetting(mbrLiveSetting);
        },
        pCallback,
        (sNoteLatency) =>
        {
            mbrLiveSetting.noteLatency = sNoteLatency; // リズム調整用
            HpDialogSetTiming.SetInitialNoteLatency(sNoteLatency);
            HpScreenTrimCheckLive.SetInputParam(mbrLiveSetting, () =>
            {
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.LIVE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            });
        },
        () =>
        {
            HpScreenRhythmTrim.SetCallback((sNoteLatency) =>
            {
                HpDialogSetTiming.SetInitialNoteLatency(sNoteLatency);
            });
            HpScreenRhythmTrim.SetPrevScreen(HpDef.eSCREENPATHTYPE.LIVE_TOP);
        }
        );

        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.SET_TIMING); // 楽曲に関わらない緑ダイアログ
    }

    void SetOperationType(Action pCallback)
    {
        var mbrLiveSettingDefault = HpLocalDataLiveSetting.LoadDefaultLiveSetting();
        // When the default operation type is LIGHTWEIGHT_2D, a caution message is shown first. The
        // operation type dialog opens only after that message closes, and in both branches the
        // same dialog receives pCallback.
        if (mbrLiveSettingDefault.liveOperationType != HpScreenOmniLive.eLIVE_OPERATION_TYPE.LIGHTWEIGHT_2D)
        {
            HpDialogSetOperationType.SetCallbackOnEnd(pCallback);
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.SET_OPERATION_TYPE);
        }
        else
        {
            HpDialogMessageWindow.SetCodes("common/null", "common/operation_environment_caution");
            HpDialogCommonWindowBase.AddButton(true, "common/ok_button",
                HpDialogCommonWindowBase.Close
            );
            HpDialogCommonWindowBase.SetOnPopUpEnd(() =>
            {
                HpTutorialManager.ActivateTopDialogButtons();
            });
            HpDialogCommonWindowBase.SetOnPopDownEnd(() => 
            {
                HpDialogSetOperationType.SetCallbackOnEnd(pCallback);
                HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.SET_OPERATION_TYPE);
            });
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SM);
        }
    }
}
