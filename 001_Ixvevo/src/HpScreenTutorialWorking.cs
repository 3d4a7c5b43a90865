/*
 * On ending, shows explanation set 10 before calling the callback, but only in tutorial mode
 * during week 2; otherwise the callback runs at once.
 */
using UnityEngine;

public class HpScreenTutorialWorking : HpScreenTutorialWorkGroupBase
{
    private const int c_MESSAGE_SET_ID_1st  = 10;

    public override void ProcessEnd( System.Action pCallback )
    {
        // これらの処理中はチュートリアルにならないので処理終了。
        if( HpTutorialManager.IsInTutorial() == false || this.IsWeekNumber( 2 ) == false )
        {
            if( pCallback != null ){ pCallback(); }
            return;
        }

        this.tutorialActionQueue.Clear();

        this.tutorialActionQueue.Enqueue( (System.Action pAction) => {
            this.ShowTutorialExplanation( c_MESSAGE_SET_ID_1st, pAction );
        } );

        this.PlayTutorial( pCallback );
    }
}
