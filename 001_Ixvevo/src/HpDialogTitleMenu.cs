/*
 * Wires the buttons of a title menu dialog to their actions. Close shuts the dialog. FAQ shows a
 * message whose OK button opens a localized link. Contact, terms of service and data takeover each
 * request their own dialog, and clear cache asks for confirmation first. A message window is
 * prepared through static calls that set its title and body codes and add its buttons, and only
 * then is the dialog requested, so that order must be kept.
 */
using UnityEngine;

public class HpDialogTitleMenu : MonoBehaviour
{
	private const string c_LOCAL_DATA_FOLDER = "LocalData";					// ローカルデータフォルダ名

	public HpDialog						thisDialog						= null;
	public HpButtonEX					closeButton						= null;
	public HpButtonEX					faqButton						= null;
	public HpButtonEX					contactButton					= null;
	public HpButtonEX					clearCacheButton				= null;
	public HpButtonEX					tosButton						= null;
	public HpButtonEX					takeoverDataButton				= null;

	void Start()
	{
		ErrorCheckPublicObject();

		// -------------------------------------
		closeButton.OnClickUp(thisDialog.CloseDialog);
		faqButton.OnClickUp(CbFaqButton);
		contactButton.OnClickUp(CbContactButton);
		clearCacheButton.OnClickUp(CbClearCacheButton);
		tosButton.OnClickUp(CbTosButton);
		takeoverDataButton.OnClickUp(CbTakeoverDataButton);
	}

	private void CbFaqButton()
	{
		HpDialogMessageWindow.SetCodes("title/faq", "support/frequently_question_detail");
		// The OK handler looks up the link text in the localized messages, opens it, and then
		// closes the common window itself.
		HpDialogCommonWindowBase.AddButton(true, "common/ok_button", delegate ()
		{
			string url = HpLocalizeManager.GetMessage("support/frequently_question_link_google_play").message;
			Application.OpenURL(url);
			HpDialogCommonWindowBase.Close();
		});
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
	}

	private void CbContactButton()
	{
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.QUESTION);
	}

	private void CbClearCacheButton()
	{
		HpDialogMessageWindow.SetCodes("common/cache_clear", "common/cache_clear_detail");
		// On OK the local cache is cleared and the confirmation window is closed. A second message
		// window with the success text is then set up and requested, using the same setup order.
		HpDialogCommonWindowBase.AddButton(true, "common/ok_button", delegate()
		{
			HpDef.ClearLocalCache();
			HpDialogCommonWindowBase.Close();
			HpDialogMessageWindow.SetCodes("common/cache_clear", "common/cache_clear_success");
			HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
		});
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
		// The menu closes as soon as the confirmation is requested, so only the confirmation's OK
		// handler is left to do the clearing.
		thisDialog.CloseDialog();
	}
	
	private void CbTosButton()
	{
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.TERMS_OF_SERVICE);
	}

	private void CbTakeoverDataButton()
	{
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.TRANSFER);
		// The menu closes right after the transfer dialog is requested, so the transfer dialog is
		// the only one left open.
		thisDialog.CloseDialog();
	}
		
	private void ErrorCheckPublicObject()
	{
	}
}
