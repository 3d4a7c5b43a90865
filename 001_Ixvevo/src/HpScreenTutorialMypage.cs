/*
 * Runs the My Page tutorial for two states. After UNIT_EDIT, it explains the page, plays a
 * character voice that a tap can cut short, and prompts the produce button, whose release reports
 * a new tutorial status to the server. After SP_LESSON_SECOND, it asks for producer registration
 * and shows a closing explanation before ending the tutorial and reloading My Page. TutorialCheck
 * first disables this object's HpButtonEX components, so only buttons that a step enables can be
 * used.
 */
using UnityEngine;
using System;

public class HpScreenTutorialMypage : HpScreenTutorialBase
{
    private const int c_MYPAGE_TUTORIAL_EXPLANATION_SET_ID = 5;
    private const int c_MYPAGE_MOVE_SCREEN_EXPLANATION_SET_ID = 26;
    private const int c_MYPAGE_REGISTER_USER_DATA_SET_ID = 22;
    private const int c_MYPAGE_FINISH_TUTORIAL_SET_ID = 23;

    public HpButtonEX produceButton;

    /// <summary>
    /// One-shot tap handler shared with Update, which runs it on the next press and then clears it.
    /// While it is null, taps are ignored.
    /// </summary>
    private Action mbrTapDisplayAction = null;

    void Start()
    {
    }

    void Update()
    {

        if (!HpTutorialManager.IsInTutorial())
        {
            return;
        }

        // GetMouseButtonDown(0) is true only in the frame a press begins, so holding the press
        // runs the handler once.
        if (this.mbrTapDisplayAction != null && Input.GetMouseButtonDown(0))
        {
            this.mbrTapDisplayAction();
            this.mbrTapDisplayAction = null;
        }
    }

    public void TutorialCheck()
    {
        if (!HpTutorialManager.IsInTutorial())
        {
            return;
        }

        // Buttons are locked before any step runs. Each step re-enables only the button it points
        // at.
        HpDef.SetComponentsEnabled<HpButtonEX>(this.gameObject, false);

        tutorialActionQueue.Clear();

        var state = HpTutorialManager.I.GetTutorialState();

        if (state == HpTutorialManager.eTUTORIAL.UNIT_EDIT)
        {
            ShowMypageTutorial();
        }
        else if (state == HpTutorialManager.eTUTORIAL.SP_LESSON_SECOND)
        {
            ShowRegisterUserInfoTutorial();
        }
    }

    void ShowMypageTutorial()
    {

        tutorialActionQueue.Enqueue((action) =>
        {
            HpWait.WaitSeconds(0.3f, action);
        });

        tutorialActionQueue.Enqueue((action) =>
        {
            ShowTutorialExplanation(c_MYPAGE_TUTORIAL_EXPLANATION_SET_ID, action);

        });
        tutorialActionQueue.Enqueue((action) =>
        {

            // 一瞬ボイスが鳴るのでカットインしない状態に変更
            HpScreenMyPage.I.GetItem().SetCutInProcess(HpScreenMyPageCharaItem.eCUTIN_PROCESS.PROCESS_PLAY_VOICE);
            HpScreenMyPage.I.GetItem().SetOnPlayingVoiceFinished(() =>
                {
                    mbrTapDisplayAction = null;
                    action();
                });

            // Both paths call action; the voice path clears the tap action so it cannot advance
            // the queue again.
            mbrTapDisplayAction = () =>
                {
                    // ボイスの停止
                    HpUIAudioPlayer.StopVoice();
                    action();
                };

        });
        tutorialActionQueue.Enqueue((action) =>
        {
            ShowTutorialExplanation(c_MYPAGE_MOVE_SCREEN_EXPLANATION_SET_ID, action);

        });
        tutorialActionQueue.Enqueue((action) =>
        {
            ShowFocusingPointer(produceButton.gameObject, Vector3.up);
            produceButton.enabled = true;
            produceButton.OnClickUp(() =>
                {
                    var data = new HpRequestTutorialUpdate();
                    // The status is sent when the produce button is released. The reply updates
                    // the local tutorial status, and only then is the pointer hidden. This step
                    // never calls action.
                    data.status = 7; //変わるタイミングで送る
                    HpAPIManager.ReqAPI<HpResponseTutorial>(HpAPIDef.eAPITYPE.TUTORIAL_PUT,
                        ( HpResponseTutorial res ) =>
                        {
                            HpTutorialManager.I.UpdateTutorialStatus( res );

                            HideFingerPointer();
                        }
                        ,data
                        );
            });
        });

        PlayTutorial();
    }

    void ShowRegisterUserInfoTutorial()
    {
        tutorialActionQueue.Enqueue((action) =>
        {
            HpWait.WaitSeconds(0.3f, action);
        });

        tutorialActionQueue.Enqueue((action) =>
        {
            ShowTutorialExplanation(c_MYPAGE_REGISTER_USER_DATA_SET_ID, action);
        });

        tutorialActionQueue.Enqueue((action) =>
        {
            // ユーザー情報設定ダイアログ
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.PRODUCER_REGIST);
            // action is passed as the success callback, so the sequence waits here until producer
            // registration succeeds.
            HpDialogProducerRegist.SetProducerRegistrationSucceededCallback(action);
        });

        tutorialActionQueue.Enqueue((action) =>
        {
            // Clears any leftover tap handler so that a tap during the remaining steps does
            // nothing.
            mbrTapDisplayAction = null;
            HpWait.WaitSeconds(0.28f, action);
        });

        tutorialActionQueue.Enqueue((action) =>
        {
            ShowTutorialExplanation(c_MYPAGE_FINISH_TUTORIAL_SET_ID, action);
        });

        // Runs after the closing explanation. It sends the finish event, resets parameters the
        // tutorial changed and reloads My Page.
        PlayTutorial(() =>
            {
                HpAdjustManager.SendTutorialFinishEvent();
                HpTutorialManager.ResetChangedParameters();

                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            });
    }
}
