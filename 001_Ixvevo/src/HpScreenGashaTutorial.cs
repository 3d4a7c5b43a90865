/*
 * Runs the gacha part of the tutorial across two visits to the screen. On the first visit,
 * TutorialCheck queues an explanation and a tutorial-gacha API request. The response sets the
 * static end flag, hands the result to HpScreenGashaDrawing and switches to the drawing screen.
 * When this screen is shown again, the flag makes TutorialCheck queue the closing steps instead: a
 * short wait, a pointer on the back button, then a return to MY_PAGE. Both sequences run through
 * the base class step queue.
 */
using UnityEngine;

public class HpScreenGashaTutorial : HpScreenTutorialBase
{

    private const int c_GASHA_TUTORIAL_EXPLANATION_SET_ID = 2;



    public HpButtonEX backButtotn;


    /// <summary>
    /// This field is static, so it outlives the screen being destroyed and reloaded; this class
    /// sets it to true and never back to false.
    /// </summary>
    public static bool s_IS_END_TUTORIAL_GASHA = false;



    /// <summary>
    /// 最初のアイドル選択のチュートリアルを進める.
    /// </summary>
    public void TutorialCheck()
    {
        if (!HpTutorialManager.IsInTutorial())
        {
            return;
        }

        if (s_IS_END_TUTORIAL_GASHA)
        {
            PlayGashaEndTutorial();
        }
        else
        {
            PlayGashaStartTutorial();
        }
    }

    private void PlayGashaStartTutorial()
    {
        tutorialActionQueue.Clear();

        tutorialActionQueue.Enqueue((action) =>
        {
            ShowTutorialExplanation(c_GASHA_TUTORIAL_EXPLANATION_SET_ID, action);
        });

        // This step never calls action, so the queue stops here and the screen change ends the
        // sequence.
        tutorialActionQueue.Enqueue((action) =>
        {
            // チュートリアルガシャの抽選
            HpRequestTutorialUpdate req = new HpRequestTutorialUpdate();
            req.status = (int)HpTutorialManager.eTUTORIAL.OTHER_IDOL_SCOUT;

            HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);

            HpAPIManager.ReqAPI<HpResponseSelectFirstIdol>(HpAPIDef.eAPITYPE.TUTORIAL_GASHA,
                (res) =>
                {
                    HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
                    s_IS_END_TUTORIAL_GASHA = true;
                    HpScreenGashaDrawing.s_tutorialScoutResult = res;
                    HpUIManager.I.InternalSetEnableBackkey(false);
                    HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.GASHA_DRAWING, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
                },
                req);
        });




        PlayTutorial();
    }

    private void PlayGashaEndTutorial()
    {
        tutorialActionQueue.Clear();

        tutorialActionQueue.Enqueue(action =>
        {
            HpWait.WaitSeconds(2.0f, action);
        });

        tutorialActionQueue.Enqueue((action) =>
        {
            // 戻るボタンを押させてメニューに戻す
            backButtotn.enabled = true;
            ShowFocusingPointer(backButtotn.gameObject, Vector3.up);

            // Clicking the back button invokes action, which advances to the step that hides the
            // pointer and leaves the screen.
            backButtotn.OnClickUp(action);
            
        });

        tutorialActionQueue.Enqueue((action) =>
        {
            HideFingerPointer();
            // メニューに戻す遷移
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        });
        
        PlayTutorial();
    }


}
