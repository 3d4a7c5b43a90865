/*
 * Error dialog in the charageki flow: both buttons close it, and the charageki is ended
 * immediately once the close animation finishes.
 */
using UnityEngine;

public class HpScreenCharagekiErrorDialog : HpDialogCharagekiWithAnim 
{
	public HpButtonEX btnOK;
	public HpButtonEX btnClose;

	protected override void InternalStart()
	{
		btnOK.OnClickUp ( () => cbOK() );
		btnClose.OnClickUp ( () => cbOK() );

		// The buttons are enabled only between the end of the pop-up animation and the start of
		// closing.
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
		Ixvevo.CharagekiManager.EndCharagekiImmediately();
	}
	protected override void InternalCbOnClosingDialog()
	{
		btnOK.enabled = false;
		btnClose.enabled = false;
	}

	// PRIVATE:
	private void cbOK()
	{
		CloseDialog();
	}
}
