/*
 * Runs the work-group tutorial for choosing a job: in weeks 1 and 2 an explanation (sets 9 and 12)
 * is followed by a drag animation, in weeks 3 and 4 only the animation is shown. The animation
 * runs from mbrTraFrom's local position to the work sheet slot of the selected idol's desired job
 * plus diffTo. The center idol button, the start transform and the slot positions must all be set
 * through the setters before TutorialCheck.
 */
using UnityEngine;

using System;

public class HpScreenTutorialSelectWork : HpScreenTutorialWorkGroupBase
{
    private const int c_MESSAGE_SET_ID_1st  = 9;
    private const int c_MESSAGE_SET_ID_2nd  = 12;

    private HpButtonEX mbrBtnCenterIdol      = null;
    /// <summary>
    /// Offset added to the found slot position to give the animation's end point.
    /// </summary>
    [SerializeField]    private Vector3 diffTo            = Vector3.zero;
    /// <summary>
    /// Computed in the week handlers, before the queued step runs, so it reflects the selection at
    /// that moment.
    /// </summary>
    private             Vector3 mbrPosTo                    = Vector3.zero;

    private Transform   mbrTraFrom                      = null;
    /// <summary>
    /// Indexed by the work model's GetIndex value, so it needs an entry for every index that can be
    /// returned.
    /// </summary>
    private Vector3[]   mbrPositionsWorkSheet           = null;

    public void SetCenterIdolButton(HpButtonEX pBtnCenterIdol)
    {
        this.mbrBtnCenterIdol = pBtnCenterIdol;
    }

    public void SetWorkSheetPositions(Vector3[] pPositionsWorkSheet)
    {
        this.mbrPositionsWorkSheet = pPositionsWorkSheet;
    }

    public void SetTraFrom(Transform pTra)
    {
        this.mbrTraFrom = pTra;
    }

    protected override void Process1stWeek()
    {
        // The button stays disabled until the queued step enables it and shows the animation.
        this.mbrBtnCenterIdol.enabled = false;
        this.SetPosTo();
        this.PlayExplanationAndFocusing( c_MESSAGE_SET_ID_1st );
    }

    protected override void Process2ndWeek()
    {
        this.mbrBtnCenterIdol.enabled = false;
        this.SetPosTo();
        this.PlayExplanationAndFocusing( c_MESSAGE_SET_ID_2nd );
    }

    protected override void Process3rdWeek()
    {
        this.mbrBtnCenterIdol.enabled = false;
        this.SetPosTo();
        this.PlayFocusing();
    }

    protected override void Process4thWeek()
    {
        this.mbrBtnCenterIdol.enabled = false;
        this.SetPosTo();
        this.PlayFocusing();
    }

    /// <summary>
    /// Unlike PlayExplanationAndFocusing this does not clear the queue, so the animation step is
    /// appended after anything already queued.
    /// </summary>
    public void PlayFocusing()
    {
        this.tutorialActionQueue.Enqueue( (System.Action pAction) => {
            this.mbrBtnCenterIdol.enabled = true;

            this.mbrBtnCenterIdol.OnClickDown( () => {
                this.HideFingerPointer();
            } );

            this.ShowDragDropAnimation( this.mbrTraFrom.localPosition, this.mbrPosTo );

            if( pAction != null )
            {
                pAction();
            }
        } );

        this.PlayTutorial( null );
    }

    private void SetPosTo()
    {
        this.mbrPosTo = this.FindPosTo() + this.diffTo;
    }
    
    private Vector3 FindPosTo()
    {
        // Only the first selected idol counts; e.g. if idol 1 is selected and wants job index 2,
        // the target is mbrPositionsWorkSheet[2].
        HpWorkPartIdolModel[] models    = HpScreenWorkGroup.I.GetIdolModels();

        for( int idx = 0; idx < models.Length; idx++ )
        {
            bool bSelected  = models[idx].GetIsSelected();
            if( bSelected == false )
            {
                continue;
            }

            HpWorkPartWorkModel workModel   = models[idx].GetDesiredWorkModel();
            int index   = workModel.GetIndex();

            return this.mbrPositionsWorkSheet[index];
        }

        // With no selected idol the target equals the start, so any movement in the animation
        // comes from diffTo alone.
        return this.mbrTraFrom.localPosition;
    }

    private void PlayExplanationAndFocusing( int sMessageSetId )
    {
        this.tutorialActionQueue.Clear();

        this.tutorialActionQueue.Enqueue( (System.Action pAction) => {
            this.ShowTutorialExplanation( sMessageSetId, pAction );
        } );
        this.tutorialActionQueue.Enqueue( (System.Action pAction) => {
            this.mbrBtnCenterIdol.enabled = true;

            this.mbrBtnCenterIdol.OnClickDown( () => {
                this.HideFingerPointer();
            } );

            this.ShowDragDropAnimation( this.mbrTraFrom.localPosition, this.mbrPosTo );

            if( pAction != null )
            {
                pAction();
            }
        } );

        this.PlayTutorial( null );
    }
}
