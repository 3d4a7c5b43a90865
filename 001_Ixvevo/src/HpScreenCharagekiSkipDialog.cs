/*
 * Asks whether to skip the charageki. OK sets the skip flag, ends the current charageki and closes
 * the dialog, while the close button only closes it.
 */
using UnityEngine;

public class HpScreenCharagekiSkipDialog : HpDialogCharagekiWithAnim 
{
	public HpButtonEX btnOK;
	public HpButtonEX btnClose;
	public GameObject goSubText;

	/// <summary>
	/// One-shot option set through SetInputParam before the dialog starts. InternalStart consumes
	/// it and resets it to false, so the next dialog shows the sub text unless the option is set
	/// again.
	/// </summary>
	private static bool s_HideSubText = false;

	public static void SetInputParam(bool bHideSubText)
	{
		s_HideSubText = bHideSubText;
	}

	// オーバーライド
	protected override void InternalStart()
	{
		btnOK.OnClickUp ( () => cbOK() );
		btnClose.OnClickUp ( () => cbCancel() );

		btnOK.enabled = false;
		btnClose.enabled = false;

		if (s_HideSubText)
		{
			goSubText.SetActive(false);
			s_HideSubText = false;
		}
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
		btnOK.enabled = false;
		btnClose.enabled = false;
	}

	// PRIVATE:
	private void cbOK()
	{
		// MEMO:スキップ用：ビデオが終了したとき
		HpScreenCharageki.SetCharagekiSkipFlag ( true );

		// 現在個別演出中の場合中断して次の演出へ
		Ixvevo.CharagekiManager.EndCharageki();

		CloseDialog();
	}
	private void cbCancel()
	{
		CloseDialog();
	}
}
