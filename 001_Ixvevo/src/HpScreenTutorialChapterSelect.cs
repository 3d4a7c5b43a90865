/*
 * Plays the tutorial steps for the chapter select screen, picked by tutorial state. For
 * OPENING_STORY it queues an explanation, a description, a drag hint and a wait for the unit list
 * to scroll, then unlocks the three chapter buttons. For MYPAGE it unlocks only the chapter button
 * and points at its target. A static flag marks the long intro as played, so later entries skip
 * straight to the unlock step.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenTutorialChapterSelect : HpScreenTutorialBase
{
    private const int c_FIRST_IDOL_SELECT_TUTORIAL_EXPLANATION_SET_ID = 1;
    private const int c_FIRST_IDOL_SELECT_TUTORIAL_DESCRIPTION_EVENT_ID = 1;

    public HpButtonEX selectNextChapterButton;
    public HpButtonEX selectPrevChapterButton;
    public HpButtonEX selectChapterButton;
    public GameObject selectNextChapterPointerTarget;

    public ScrollRect unitScorllRect;
    /// <summary>
    /// The drag hint runs from (-400, 100) to (-400, -100), which is 200 units straight down. Both
    /// points are passed to ShowDragDropAnimation.
    /// </summary>
    readonly Vector3 c_DRAG_POINTER_FROM = new Vector3(-400f, 100f, 0f);
    readonly Vector3 c_DRAG_POINTER_TO = new Vector3(-400f, -100f, 0f);
    public float waitTimeForDragAnimationStart = 0.7f;
    public float waitTimeForDragAnimationEnd = 1f;

    /// <summary>
    /// Because the flag is static, every instance shares it and it outlives this component. It is
    /// set only in the completion callback given to PlayTutorial.
    /// </summary>
    static bool s_IS_IDOL_GROUP_SELECT_TUTORIAL_PLAYED = false;

    void Start()
    {
    }

    public void TutorialCheck()
    {
        if (!HpTutorialManager.IsInTutorial())
        {
            return;
        }

        var state = HpTutorialManager.I.GetTutorialState();

        if (state == HpTutorialManager.eTUTORIAL.OPENING_STORY)
        {
            PlaySelectFirstIdolTutorial();
        }
        else if (state == HpTutorialManager.eTUTORIAL.MYPAGE)
        {
            SelectChapterTutorial();
        }
    }

    void PlaySelectFirstIdolTutorial()
    {
        tutorialActionQueue.Clear();

        if (!s_IS_IDOL_GROUP_SELECT_TUTORIAL_PLAYED)
        {
            tutorialActionQueue.Enqueue((action) =>
            {
                ShowTutorialExplanation(c_FIRST_IDOL_SELECT_TUTORIAL_EXPLANATION_SET_ID, action);
            });

            tutorialActionQueue.Enqueue((action) =>
            {
                ShowDescription(c_FIRST_IDOL_SELECT_TUTORIAL_DESCRIPTION_EVENT_ID, action);
            });

            tutorialActionQueue.Enqueue((action) =>
            {
                HpWait.WaitSeconds(waitTimeForDragAnimationStart, action);
            });

            tutorialActionQueue.Enqueue((action) =>
            {
                // The animation is started without waiting for it to finish. action is called at
                // once, and the next step's wait (1 s by default) gives the animation time to
                // play.
                ShowDragDropAnimation(c_DRAG_POINTER_FROM, c_DRAG_POINTER_TO);
                action();
            });

            tutorialActionQueue.Enqueue((action) =>
            {
                HpWait.WaitSeconds(waitTimeForDragAnimationEnd, action);
            });

            tutorialActionQueue.Enqueue((action) =>
            {
                // Any change to the scroll position completes this step. The listener calls action
                // and then removes all code-added listeners, so a second change event cannot call
                // action again.
                unitScorllRect.onValueChanged.AddListener((_) =>
                    {
                        action();
                        unitScorllRect.onValueChanged.RemoveAllListeners();
                    });
            });
        }

        // This step is queued whether or not the intro ran, so on a repeat entry it is the only
        // step played.
        tutorialActionQueue.Enqueue((action) =>
            {
                HideFingerPointer();

                selectNextChapterButton.enabled = true;
                selectPrevChapterButton.enabled = true;
                selectChapterButton.enabled = true;
                action();

            });

        PlayTutorial(() =>
            {
                s_IS_IDOL_GROUP_SELECT_TUTORIAL_PLAYED = true;
            });
    }

    void SelectChapterTutorial()
    {
        tutorialActionQueue.Clear();

        tutorialActionQueue.Enqueue((action) =>
            {
                selectChapterButton.enabled = true;
                selectChapterButton.OnClickUp(() =>
                    {
                        HideFingerPointer();
                    });
                
                // action is called right away, so the sequence does not wait for the tap. The
                // click-up handler only hides the pointer.
                ShowFocusingPointer(selectNextChapterPointerTarget, Vector3.up);
                action();
            });

        PlayTutorial();
    }
}
