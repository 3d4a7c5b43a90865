/*
 * On ending, disables the music select button, shows explanation set 15 and then description event
 * 2, and calls the given callback after both. These steps are queued without checking tutorial
 * mode or the week.
 */
using UnityEngine;

public class HpScreenTutorialWorkResult : HpScreenTutorialWorkGroupBase
{
    private const int c_MESSAGE_SET_ID  = 15;
    private const int c_EVENT_ID        = 2;

    [SerializeField]
    private HpButtonEX musicSelectButton;

    public override void ProcessEnd( System.Action pCallback )
    {
        this.tutorialActionQueue.Clear();

        this.tutorialActionQueue.Enqueue( ( System.Action pAction ) => {
            this.musicSelectButton.enabled = false;

            this.ShowTutorialExplanation( c_MESSAGE_SET_ID, pAction );
        } );
        this.tutorialActionQueue.Enqueue( ( System.Action pAction ) => {
            HpScreenTutorialBase.ShowDescription( c_EVENT_ID, pAction );
        } );

        this.PlayTutorial( pCallback );
    }
}
