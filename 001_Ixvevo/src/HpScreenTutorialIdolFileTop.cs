/*
 * During the OPENING_STORY tutorial state, shows the idol file explanation, enables the configured
 * buttons and reports success through the caller's callback. A static flag is set when the buttons
 * are enabled, so later entries skip the explanation. TutorialExplanationFinished reads the same
 * flag, which lets callers check whether this point has been passed.
 */
using UnityEngine;
using System;

public class HpScreenTutorialIdolFileTop : HpScreenTutorialBase
{
    private const int c_IDOL_FILE_TUTORIAL_EXPLANATION_SET_ID = 24;

    private static bool s_SHOW_TUTORIAL_EXPLANATION_FLAG = false;

    public HpButtonEX[] activateButtons;

    public void TutorialCheck( Action cbTutorialSuccess )
    {
        if( !HpTutorialManager.IsInTutorial() )
        {
            return;
        }

        var state = HpTutorialManager.I.GetTutorialState();

        if( state == HpTutorialManager.eTUTORIAL.OPENING_STORY )
        {
            PlayIdolSelectTutorial( cbTutorialSuccess );
        }
    }

    public bool TutorialExplanationFinished()
    {
        // Returns true when no tutorial is running, or once the button-enabling step has run.
        return !HpTutorialManager.IsInTutorial() || s_SHOW_TUTORIAL_EXPLANATION_FLAG;
    }

    void PlayIdolSelectTutorial( Action cbTutorialSuccess )
    {
        tutorialActionQueue.Clear();

        tutorialActionQueue.Enqueue( (action) =>
        {
            // On later entries the flag is already set, so the explanation is skipped and the
            // enabling step follows straight away.
            if( !s_SHOW_TUTORIAL_EXPLANATION_FLAG )
            {
                ShowTutorialExplanation( c_IDOL_FILE_TUTORIAL_EXPLANATION_SET_ID, action );
            }
            else
            {
                action();
            }
        } );

        tutorialActionQueue.Enqueue( (action) =>
        {
            s_SHOW_TUTORIAL_EXPLANATION_FLAG = true;

            for( int cnt = 0; cnt < activateButtons.Length; ++cnt )
            {
                // Null entries in the button array are skipped.
                if( activateButtons[cnt] != null )
                {
                    activateButtons[cnt].enabled = true;
                }
            }

            cbTutorialSuccess();
        } );

        PlayTutorial();
    }
}
