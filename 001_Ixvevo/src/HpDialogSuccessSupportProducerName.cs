/*
 * Shows a producer name set through SetParam; confirm, close and back all close the dialog and
 * request the item list screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogSuccessSupportProducerName : MonoBehaviour
{
	public static	string		producerName	= string.Empty;

	public	HpDialog			dialogSelf;
	public	Text				producerNameText;
	public	HpButtonEX			confirmButton;
	public	HpButtonEX			closeButton;

	private void Start()
	{
		producerNameText.text	= producerName;
		confirmButton.OnClickUp(CbCloseDialog);
		closeButton.OnClickUp(CbCloseDialog);
		dialogSelf.OnBackKeyPressed(CbCloseDialog);
	}

	public static void SetParam(string pName)
	{
		producerName = pName;
	}

	/// <summary>
	/// Every exit path both closes the dialog and requests the item list screen.
	/// </summary>
	private void CbCloseDialog()
	{
		dialogSelf.CloseDialog();
		HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.ITEM_LIST, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}
}
