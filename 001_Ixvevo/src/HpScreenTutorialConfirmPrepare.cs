/*
 * In the MYPAGE tutorial state, shows an explanation set while pointing at the AP display in the
 * produce select header, then points at and unlocks the start button.
 */
using UnityEngine;

public class HpScreenTutorialConfirmPrepare : HpScreenTutorialBase
{
    private const int c_CONFIRM_PREPARE_TUTORIAL_SET_ID = 7;

    public HpButtonEX startProduceButton;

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
            ShowConfirmPrepareTutorial();
        }
    }

    void ShowConfirmPrepareTutorial()
    {
        tutorialActionQueue.Clear();

        tutorialActionQueue.Enqueue((action) =>
        {
            // Any pointer already on screen is hidden before the new one is placed over the AP
            // display.
            HideFingerPointer();

            ShowFocusingPointer(HpScreenProduceSelectGroup.I.GetScreenHeader().GetApComponentsContainer(), Vector3.down);
            ShowTutorialExplanation(c_CONFIRM_PREPARE_TUTORIAL_SET_ID, action);
        });

        tutorialActionQueue.Enqueue((action) =>
        {
            startProduceButton.enabled = true;
            startProduceButton.OnClickUp(() =>
                {
                    HideFingerPointer();
                });

            // This last step never calls action, so the sequence ends here. The click-up handler
            // only hides the pointer.
            ShowFocusingPointer(startProduceButton.gameObject, Vector3.up);
        });

        PlayTutorial();
    }
}
