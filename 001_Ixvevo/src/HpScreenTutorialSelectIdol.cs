/*
 * Runs the work-group tutorial for choosing an idol, with one explanation per quest week (message
 * sets 8, 11, 13 and 14) followed by a pointer on the center idol button, offset by posTarget.
 * SetCenterIdolButton must be called before the week handlers run, since every path uses the
 * button.
 */
using UnityEngine;

public class HpScreenTutorialSelectIdol : HpScreenTutorialWorkGroupBase
{
    private const int c_MESSAGE_SET_ID_1st  = 8;
    private const int c_MESSAGE_SET_ID_2nd  = 11;
    private const int c_MESSAGE_SET_ID_3rd  = 13;
    private const int c_MESSAGE_SET_ID_4th  = 14;

    private HpButtonEX mbrBtnCenterIdol   = null;
    /// <summary>
    /// World-space offset added to the button's position to place the pointer; e.g. a button at (1,
    /// 2, 0) with offset (0, 0.5, 0) points at (1, 2.5, 0).
    /// </summary>
    [SerializeField]
    private Vector3 posTarget = Vector3.zero;

    public void SetCenterIdolButton(HpButtonEX pBtnCenterIdol)
    {
        this.mbrBtnCenterIdol = pBtnCenterIdol;
    }

    protected override void Process1stWeek()
    {
        this.PlayExplanationAndFocusing( c_MESSAGE_SET_ID_1st );
    }

    protected override void Process2ndWeek()
    {
        // From week 2 on the button is disabled until the explanation finishes; in week 1 its
        // state is left as it is.
        this.mbrBtnCenterIdol.enabled = false;
        this.PlayExplanationAndFocusing( c_MESSAGE_SET_ID_2nd );
    }

    protected override void Process3rdWeek()
    {
        this.mbrBtnCenterIdol.enabled = false;
        this.PlayExplanationAndFocusing( c_MESSAGE_SET_ID_3rd );
    }

    protected override void Process4thWeek()
    {
        this.mbrBtnCenterIdol.enabled = false;
        this.PlayExplanationAndFocusing( c_MESSAGE_SET_ID_4th );
    }

    private void PlayExplanationAndFocusing( int sMessageSetId )
    {
        this.tutorialActionQueue.Clear();

        this.tutorialActionQueue.Enqueue( (System.Action pAction) => {
            this.ShowTutorialExplanation( sMessageSetId, pAction );
        } );
        this.tutorialActionQueue.Enqueue( (System.Action pAction) => {
            this.mbrBtnCenterIdol.enabled = true;

            // The click-down handler only hides the pointer; the step continues immediately after
            // the pointer is shown.
            this.mbrBtnCenterIdol.OnClickDown( () => {
                this.HideFingerPointer();
            } );

            Vector3 posWorld = this.mbrBtnCenterIdol.transform.position + this.posTarget;
            this.ShowFocusingPointer( posWorld, Vector3.up );

            if( pAction != null )
            {
                pAction();
            }
        } );

        this.PlayTutorial( null );
    }
}
