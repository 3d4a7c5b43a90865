/*
 * Runs the deck type selection tutorial: an explanation, then a pointer on the normal deck edit
 * button. Tapping that button hides the pointer and sets the shared unit-edit state to
 * SELECT_CENTER_IDOL_POSITION, which the deck edit screen's tutorial reads.
 */
using UnityEngine;

public class HpScreenDeckTypeSelectTutorial : HpScreenTutorialBase
{
    private const int c_EXPLANATION_SET_ID  = 3;

    [SerializeField]
    private HpButtonEX editNormalDeckButton;

    public void CheckTutorial()
    {
        if( HpTutorialManager.IsInTutorial() == false )
        {
            return;
        }

        this.ShowTutorial();
    }

    private void ShowTutorial()
    {
        this.tutorialActionQueue.Clear();

        this.tutorialActionQueue.Enqueue( (System.Action callback) => {
            this.ShowTutorialExplanation( c_EXPLANATION_SET_ID, callback );
        } );
        this.tutorialActionQueue.Enqueue( (System.Action callback) => {
            this.ShowSelectDeckEditPointer( callback );
        } );

        this.PlayTutorial( null );
    }

    private void ShowSelectDeckEditPointer( System.Action onFinish )
    {
        this.editNormalDeckButton.enabled = true;
        this.ShowFocusingPointer( this.editNormalDeckButton.gameObject, Vector3.up );
        this.editNormalDeckButton.OnClickUp( () => {
            this.HideFingerPointer();
            HpUnitEditTutorial.I.SetCurrentState(HpUnitEditTutorial.eUNIT_EDIT_TUTORIAL.SELECT_CENTER_IDOL_POSITION);
        } );

        // The continuation is called at once, not on tap, so the queue finishes while the button
        // is still waiting for its tap.
        onFinish();
    }
}
