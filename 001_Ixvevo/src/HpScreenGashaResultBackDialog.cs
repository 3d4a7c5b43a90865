/*
 * Confirmation dialog: OK requests the gasha screen with a short loading screen, and Cancel closes
 * only this dialog, leaving the current screen in place.
 */
using UnityEngine;

public class HpScreenGashaResultBackDialog : MonoBehaviour
{

	/// <summary>このダイアログ</summary>
	public HpDialog thisDialog;

	/// <summary>OKボタン</summary>
	public HpButton buttonOK;
	/// <summary>キャンセルボタン</summary>
	public HpButton buttonCancel;

	void Start ()
	{
		buttonOK.OnClickUp(() => {
			HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.GASHA , HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
		});
		buttonCancel.OnClickUp(() => {
			thisDialog.CloseDialog();
		});
	}
}
