/*
 * Confirmation dialog shown when quitting during a staged scene: OK calls Application.Quit, and
 * cancel closes the dialog through the base class's pop-down animation.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Ixvevo;



//
// 演出中にアプリケーションを終了しにいった時に出すダイアログ
//
public class HpDialogCharagekiQuitGame : HpDialogCharagekiWithAnim
{
    public HpButtonEX   btnOK;      // 終了する
    public HpButtonEX   btnClose;   // 終了しない


    protected override void InternalStart()
    {
        btnOK.OnClickUp( ()=>{ cbOK(); } );
        btnClose.OnClickUp( ()=>{ cbCancel(); } );

        // Both buttons stay disabled until the pop-up animation ends, so they cannot be pressed
        // while it plays.
        btnOK.enabled = false;
        btnClose.enabled = false;
    }

    protected override void OverrideCanvas(Canvas canvas)
    {
        btnOK.OverrideCanvasBruteForce(canvas);
        btnClose.OverrideCanvasBruteForce(canvas);
    }

    protected override void InternalCbOnPopUpEnd()
    {
        btnOK.enabled = true;
        btnClose.enabled = true;
    }

    protected override void InternalCbOnPopDownEnd()
    {
    }

    protected override void InternalCbOnClosingDialog()
    {
        // The buttons are disabled again as soon as closing starts, so cancel is not pressed a
        // second time during the pop-down.
        btnOK.enabled = false;
        btnClose.enabled = false;
    }

    /// <summary>
    /// Ons the positive button.
    /// </summary>
    private void cbOK()
    {
        // 終了する
        Application.Quit();
    }

    /// <summary>
    /// Ons the negative button.
    /// </summary>
    private void cbCancel()
    {
        CloseDialog();
    }



}
