/*
 * Runs one of three special lesson tutorial sequences on the special lesson screen, chosen by the
 * tutorial manager's current state. CheckTutorial first caches the target vocal lesson button,
 * which all three sequences use. It then queues timed waits, explanation sets and button prompts
 * into the shared tutorialActionQueue and starts them with PlayTutorial. Each queued step receives
 * an action callback and calls it once its wait, explanation or tap is done. The last sequence
 * ends by requesting My Page instead of waiting for input.
 */
using UnityEngine;

public class HpScreenSpecialLessonTutorial : HpScreenTutorialBase
{
    //強調エフェクトの説明
    private const int c_FIRST_SPECIAL_LESSON_SET_ID = 19;
    //スキップボタンの説明
    private const int c_SECOND_SPECIAL_LESSON_SET_ID = 20;
    //爽快デュエットのゲームの説明
    private const int c_LAST_SPECIAL_LESSON_SET_ID = 21;
    /// <summary>
    /// Event id passed to ShowDescription in the last sequence, right after its explanation set.
    /// </summary>
    private const int c_SP_LESSON_TUTORIAL_DESCRIPTION_EVENT_ID = 4;

    public HpButtonEX lessonSkipButton;
    /// <summary>
    /// Enabled only in the second sequence, inside the callback that runs after the stamp press.
    /// </summary>
    public HpButtonEX changeEffectSkipButton;

    //ボーカルレッスンポタン   
    private HpButtonEX mbrVocalLessonButton;

    void Start()
    {
    }

    public void CheckTutorial()
    {
        if (!HpTutorialManager.IsInTutorial())
        {
            return;
        }

        // Fetched before the state is checked because every sequence below enables, disables or
        // points at this button. If the state matches none of the three branches, nothing is
        // queued or played.
        mbrVocalLessonButton = HpScreenSpecialLesson.I.GetTutorialTargetLessonButton();

        var state = HpTutorialManager.I.GetTutorialState();

        if (state == HpTutorialManager.eTUTORIAL.IDOL_STORY)
        {
            PlayFirstSpecialLesson();
        }
        else if (state == HpTutorialManager.eTUTORIAL.SP_LESSON)
        {
            PlaySecondSpecialLesson();
        }
        else if( state == HpTutorialManager.eTUTORIAL.SP_LESSON_SECOND )
        {
            PlayLastSpecialLesson();
        }
    }

    void PlayFirstSpecialLesson()
    {
        // Clearing discards steps left from an earlier run on this component, so only the steps
        // queued here are played.
        tutorialActionQueue.Clear();

        tutorialActionQueue.Enqueue((action) =>
        {
            HpWait.WaitSeconds(0.3f, action);
        });
        // 説明を入れる。
        tutorialActionQueue.Enqueue((action) =>
            {
                ShowTutorialExplanation(c_FIRST_SPECIAL_LESSON_SET_ID, action);
            });

        // ボタンを指し示して、タップ可能
        tutorialActionQueue.Enqueue((action) =>
            {
                mbrVocalLessonButton.enabled = true;
                ShowFocusingPointer(mbrVocalLessonButton.gameObject, Vector3.up);

                // This step calls action only from the click-up handler, so the sequence waits
                // here until the player releases the highlighted button.
                mbrVocalLessonButton.OnClickUp(() =>
                {
                    action();
                });

                //アクティブオンしてオフして、Awake処理を呼んでいる
                this.lessonSkipButton.gameObject.SetActive(true);
                this.lessonSkipButton.gameObject.SetActive(false);
                this.lessonSkipButton.enabled = true;
            });

        PlayTutorial();
    }

    void PlaySecondSpecialLesson()
    {
        tutorialActionQueue.Clear();

        tutorialActionQueue.Enqueue((action) =>
        {
            //ボタン無効化
            this.mbrVocalLessonButton.enabled = false;
            // The button is locked so it cannot be tapped during the 0.3 s pause and the
            // explanation that follows. The final step of this sequence enables it again.
            HpWait.WaitSeconds(0.3f, action);
        });

        tutorialActionQueue.Enqueue((action) =>
        {
            // 説明を入れる。
            ShowTutorialExplanation(c_SECOND_SPECIAL_LESSON_SET_ID, action);
        });

        //強調の入力
        tutorialActionQueue.Enqueue((action) =>
        {
            // Inside the callback given to TutorialPressStamped, the 0.3 s wait starts before the
            // skip buttons are enabled. The buttons therefore become usable at once, while action
            // runs only after the wait.
            HpScreenSpecialLesson.I.TutorialPressStamped(() =>
            {
                HpWait.WaitSeconds(0.3f, action);

                this.changeEffectSkipButton.enabled = true;

                //アクティブオンしてオフして、Awake処理を呼んでいる
                this.lessonSkipButton.gameObject.SetActive(true);
                this.lessonSkipButton.gameObject.SetActive(false);
                this.lessonSkipButton.enabled = true;
            });
        });

        //ライブスタートできる
        tutorialActionQueue.Enqueue((action) =>
        {
            this.mbrVocalLessonButton.enabled = true;
            ShowFocusingPointer(this.mbrVocalLessonButton.gameObject, Vector3.up);

            mbrVocalLessonButton.OnClickUp(() =>
                {
                    action();
                });
        });

        PlayTutorial();
    }

    void PlayLastSpecialLesson()
    {
        tutorialActionQueue.Clear();

        tutorialActionQueue.Enqueue( (action) =>
            {
                // This is the same lock as in the second sequence. It is never lifted here because
                // the sequence ends with a screen change.
                this.mbrVocalLessonButton.enabled = false;
                HpWait.WaitSeconds( 0.3f, action );
            } );

        tutorialActionQueue.Enqueue((action) =>
            {
                // 説明を入れる。
                ShowTutorialExplanation(c_LAST_SPECIAL_LESSON_SET_ID, action);
            });

        tutorialActionQueue.Enqueue((action) =>
            {
                ShowDescription( c_SP_LESSON_TUTORIAL_DESCRIPTION_EVENT_ID, action );
            });

        tutorialActionQueue.Enqueue((action) =>
            {
                HpWait.WaitSeconds(2f, action);
            });

        tutorialActionQueue.Enqueue((action) =>
            {
                // This final step never calls action. It deletes the local work group data and
                // requests My Page, so the screen change ends the sequence.
                HpScreenWorkGroup.DeleteOnlyOnLocal();
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            });

        PlayTutorial();
    }

}
