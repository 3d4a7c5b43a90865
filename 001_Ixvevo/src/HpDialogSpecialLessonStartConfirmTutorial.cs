/*
 * While a tutorial is running, enables the target lesson button on the special lesson start
 * confirmation dialog and hides the finger pointer when that button is released.
 */
using UnityEngine;

public class HpDialogSpecialLessonStartConfirmTutorial : HpScreenTutorialBase
{
    public void CheckTutorial()
    {
        if (!HpTutorialManager.IsInTutorial())
        {
            return;
        }

        PlayTutorial();
    }

    void PlayTutorial()
    {

        var lesson = HpDialogSpecialLessonStartConfirm.I.GetTutorialTargetLessonButton();
        lesson.enabled = true;
        lesson.OnClickUp(() =>
            {
                HideFingerPointer();
            });
    }
}
