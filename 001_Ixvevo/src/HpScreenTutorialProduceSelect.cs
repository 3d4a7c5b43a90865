/*
 * In the MYPAGE tutorial state, shows one explanation set, then unlocks and points at the produce
 * button.
 */
using UnityEngine;

public class HpScreenTutorialProduceSelect : HpScreenTutorialBase
{
    private const int c_PRODUCE_SELECT_TUTORIAL_SET_ID = 6;

    public HpButtonEX produceButton;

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

        if (state == HpTutorialManager.eTUTORIAL.MYPAGE)
        {
            PlayProduceSelectTutorial();
        }
    }

    void PlayProduceSelectTutorial()
    {
        tutorialActionQueue.Clear();

        tutorialActionQueue.Enqueue((action) =>
        {
            ShowTutorialExplanation(c_PRODUCE_SELECT_TUTORIAL_SET_ID, action);
        });

        tutorialActionQueue.Enqueue((action) =>
            {
                produceButton.enabled = true;
                ShowFocusingPointer(produceButton.gameObject, Vector3.up);

                produceButton.OnClickUp(() =>
                    {
                        HideFingerPointer();
                    });

                // action is called at once rather than on tap, so the sequence ends without
                // waiting for the player. The click-up handler only hides the pointer.
                action();
            });

        PlayTutorial();
    }
}
