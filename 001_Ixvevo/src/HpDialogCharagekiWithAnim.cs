/*
 * Base class for staged-scene dialogs that open and close with animations. Start hooks the end
 * callbacks, runs the subclass setup and plays the pop-up. Closing plays the pop-down, and when it
 * ends the scene's VM is unpaused if present and the dialog is destroyed.
 */
using UnityEngine;
using System;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Ixvevo;



public abstract class HpDialogCharagekiWithAnim : HpScreenCharagekiDialogBase
{

    private bool        mbrCanvasOverridden     = false;

    [SerializeField]
    private HpAnimPlayer    animPopUp = null;
    [SerializeField]
    private HpAnimPlayer    animPopDown = null;

    abstract protected void InternalStart();
    abstract protected void OverrideCanvas(Canvas canvas);
    abstract protected void InternalCbOnPopUpEnd();
    abstract protected void InternalCbOnPopDownEnd();
    abstract protected void InternalCbOnClosingDialog();


    void Start()
    {
        animPopUp.SetOnEndAll( ()=>{ cbPopUpEnd(); } );
        animPopDown.SetOnEndAll( ()=>{ cbPopDownEnd(); } );

        InternalStart();
        animPopUp.PlayAll();
    }


    void Update()
    {
        if (!mbrCanvasOverridden)
        {
            // The override runs on the first Update and again on the Update after the pop-up ends,
            // because cbPopUpEnd resets this flag.
            mbrCanvasOverridden = true;
            Canvas canvas = HpDef.CharagekiGetCanvasObject(Ixvevo.CommonDef.eBASEID.SECOND).GetComponent<Canvas>();
            OverrideCanvas(canvas);
        }
    }

    /// <summary>
    /// Ups the anim done.
    /// </summary>
    private void cbPopUpEnd()
    {
        mbrCanvasOverridden = false; // 次回の Update で Canvas を上書きにいくように
        InternalCbOnPopUpEnd();
    }

    private void cbPopDownEnd()
    {
        InternalCbOnPopDownEnd();
        // The null checks let the dialog close even when no manager or VM state exists.
        if (CharagekiManager.I != null && CharagekiManager.I.GetVMState() != null)
        {
            CharagekiManager.I.GetVMState().Pause = false;
        }
        UnityEngine.Object.Destroy(this.gameObject);
    }
    /// <summary>
    /// Closes the dialog.
    /// </summary>
    public override void CloseDialog()
    {
        // Closing goes ahead only when animPopDown.IsEnd() is true; otherwise the call does
        // nothing.
        if (animPopDown.IsEnd())
        {
            InternalCbOnClosingDialog();
            animPopDown.PlayAll();
        }
    }

}
