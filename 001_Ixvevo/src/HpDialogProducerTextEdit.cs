/*
 * Lets the user edit their producer name or comment in a dialog and sends the change to the
 * server. The opener stores the edit type, starting text and a completion callback through
 * SetParamter before this dialog's Start reads them. OK builds the update request through
 * HpScreenProducer.I, so that screen must be alive while the dialog is open. A success closes the
 * dialog, shows a result message and passes the response to the stored callback, while two known
 * error codes keep the dialog open with the server's message.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HpDialogProducerTextEdit : MonoBehaviour
{
	public HpDialog selfDialog;

	public HpInputText inputField;

	public HpButtonEX okBtn;
	public HpButtonEX closeBtn;
	/// <summary>
	/// Set as the field's textMaxLength and formatted into the annotation text.
	/// </summary>
	public int inputLimitNum = 10;
	public Text txtMaxLength;
	public Text txtInput;

	public Text txtError;

	/// <summary>
	/// Starting text, and also the baseline Update compares against to decide whether anything
	/// changed.
	/// </summary>
	static string s_InputText = string.Empty;
	static bool s_paramInit;
	static HpScreenProducer.eUPDATE_INFO_TYPE s_UpdateUserInfoType;
	static Action<HpResponseUpdateUserInfo> s_cbPressOkEvent;

	// Use this for initialization
	void Start()
	{
		s_paramInit = false;

		inputField.SetText(s_InputText);

		inputField.textMaxLength = inputLimitNum;

		txtMaxLength.text = string.Format(HpLocalizeManager.GetMessage("producernote/input_annotation").message, inputLimitNum);

		okBtn.OnClickUp(cbPressOkButton);

		closeBtn.OnClickUp(selfDialog.CloseDialog);
	}

	// Update is called once per frame
	void Update()
	{
		// OK is enabled only for non-empty text that differs from the starting text: starting from
		// "Taro", an empty field or "Taro" disables it, while "Taro2" enables it.
		if (inputField.GetText().Length <= 0 || inputField.GetText().Equals(s_InputText)) 
		{
			okBtn.SwitchToggle(false);
			okBtn.enabled = false;
		}
		else
		{
			okBtn.SwitchToggle(true);
			okBtn.enabled = true;
		}
	}

	void cbPressOkButton()
	{
		// The loading overlay stays up until cbReceivedResponse or the error callback hides it.
		HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);

		HpRequestUpdateUserInfo data = HpScreenProducer.I.CreateUpdateInfoRequestData(s_UpdateUserInfoType, inputField.GetText());

		HpScreenProducer.RequestUpdateProducerInfo(data, cbReceivedResponse, cbErrorUpdateProducerInfoAPI);
	}

	void cbReceivedResponse(HpResponseUpdateUserInfo pRes)
	{
		HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
		selfDialog.CloseDialog();

		var userData = HpUserData.GetUserDataCommon();

		// The cached user data takes the name from the response on both name and comment updates.
		userData.UpdateName(pRes.name);

		string strMessage = string.Empty;
		string strMessageTitle = string.Empty;

		if (s_UpdateUserInfoType == HpScreenProducer.eUPDATE_INFO_TYPE.NAME)
		{
			strMessageTitle = "producernote/change_producer_name";
			strMessage = "producernote/producer_name_changed";
		}
		else 
		{
			strMessageTitle = "producernote/change_producer_comment";
			strMessage = "producernote/producer_comment_changed";
		}

		HpDialogMessageWindow.SetTexts(HpLocalizeManager.GetMessage(strMessageTitle).message, HpLocalizeManager.GetMessage(strMessage).message);

		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);

		if (s_cbPressOkEvent != null)
		{
			s_cbPressOkEvent(pRes);
		}
	}

	bool cbErrorUpdateProducerInfoAPI(HpAPIError pError)
	{
		HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);

		// For these two codes the server's message is shown inside the dialog, which stays open
		// for another try, and true is returned; every other code returns false.
		if (pError.errorCode == 211201 || pError.errorCode == 211202) 
		{
			SetErrorText(true, pError.message);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Must be called before the dialog is requested, since Start and Update read these statics.
	/// </summary>
	public static void SetParamter(HpScreenProducer.eUPDATE_INFO_TYPE eUpdateType, string pText, Action<HpResponseUpdateUserInfo> cbPressOkEvent)
	{
		s_paramInit = true;
		s_UpdateUserInfoType = eUpdateType;
		s_InputText = pText;
		s_cbPressOkEvent = cbPressOkEvent;
	}

	void SetErrorText(bool bActive, string pErrorText)
	{
		txtError.text = pErrorText;
		txtError.gameObject.SetActive(bActive);
	}
}
