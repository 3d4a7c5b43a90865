/*
 * Shows a yes/no confirmation for a colleague action taken from another producer's page. A caller
 * fills a HpDialogProducerRequestConfirmationParam and passes it to SetParameter before the dialog
 * opens. Start then reads that shared static to fill the title, detail text, user name, level and
 * character image, and to hook up the buttons. OK and cancel each run their optional callback and
 * then close the dialog, and the close callback is handed to the dialog to run when its pop-down
 * ends.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Values the caller sets for one opening; the display type picks the title and detail text, and
/// the OK and cancel callbacks may be left null.
/// </summary>
public class HpDialogProducerRequestConfirmationParam {
	public bool mbrIsTapCloseDialog;
	public Sprite mbrCharaSprite;
	public System.Action cbOkEvent;
	public System.Action cbCancelEvent;
	public System.Action cbCloseEvent;
	public HpScreenProducer.eDISPLAY_TYPE mbrDisplayType = HpScreenProducer.eDISPLAY_TYPE.TYPE_FRIEND;
	public string mbrUserName = string.Empty;
	public string mbrProducerLevel = string.Empty;
}

public class HpDialogProducerRequestConfirmation : MonoBehaviour {
	public HpDialog selfDialog;
	public HpButtonEX fullScreenBtn;
	public HpButtonEX okButton;
	public Text V_OK_TEXT;
	public HpButtonEX cancelButton;
	public Text V_CANCEL_TEXT;
	public Text V_DIALOG_NAME;
	public Text V_DETAIL;

	public Image charaImage;
	public Text V_USER_NAME;
	public Text V_PLEVEL;

	public Image titleImage;
	public Image userRank;

	/// <summary>
	/// Shared by every instance and kept after the dialog closes, so an opening that skips
	/// SetParameter reuses the previous values; the initial default instance keeps Start from
	/// reading null unless SetParameter is given null.
	/// </summary>
	static HpDialogProducerRequestConfirmationParam s_PARAM = new HpDialogProducerRequestConfirmationParam();

	// Use this for initialization
	void Start () {
		ErrorCheck();

		SetDialogName();
		SetCommentDetail();

		V_USER_NAME.text = s_PARAM.mbrUserName;
		V_PLEVEL.text = s_PARAM.mbrProducerLevel;
		charaImage.sprite = s_PARAM.mbrCharaSprite;

		// A tap on the full-screen button closes the dialog only when the caller set
		// mbrIsTapCloseDialog; otherwise the tap does nothing.
		fullScreenBtn.OnClickUp(() => {
			if (s_PARAM.mbrIsTapCloseDialog == true)
			{
				selfDialog.CloseDialog();
			}
		});

		// The OK callback runs first and the dialog closes afterwards, whether or not a callback
		// was given.
		okButton.OnClickUp(() => {
			if (s_PARAM.cbOkEvent != null)
			{
				s_PARAM.cbOkEvent();
			}
			selfDialog.CloseDialog();
		});

		cancelButton.OnClickUp(() => {
			if (s_PARAM.cbCancelEvent != null)
			{
				s_PARAM.cbCancelEvent();
			}
			selfDialog.CloseDialog();
		});

		selfDialog.SetOnPopDownEnd(s_PARAM.cbCloseEvent);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public static void SetParameter(HpDialogProducerRequestConfirmationParam pParam)
	{
		s_PARAM = pParam;
	}

	void ErrorCheck()
	{
	}

	/// <summary>
	/// ダイアログ名セット
	/// </summary>
	void SetDialogName()
	{
		// TYPE_SELF matches no branch, so for it the title keeps whatever text the prefab holds.
		if (s_PARAM.mbrDisplayType == HpScreenProducer.eDISPLAY_TYPE.TYPE_FRIEND) { 
			V_DIALOG_NAME.text = "同僚解除";
		}
		else if (s_PARAM.mbrDisplayType == HpScreenProducer.eDISPLAY_TYPE.TYPE_OTHERS_REQUEST) { 
			V_DIALOG_NAME.text = "同僚申請";
		}
		else if (s_PARAM.mbrDisplayType == HpScreenProducer.eDISPLAY_TYPE.TYPE_OTHER) {
			V_DIALOG_NAME.text = "同僚申請取り消し";
		}
		else if (s_PARAM.mbrDisplayType == HpScreenProducer.eDISPLAY_TYPE.TYPE_OTHERS_APPROVAL) {
			V_DIALOG_NAME.text = "同僚承認待ち";
		}
	}

	/// <summary>
	/// 説明コメントセット
	/// </summary>
	void SetCommentDetail()
	{
		if (s_PARAM.mbrDisplayType == HpScreenProducer.eDISPLAY_TYPE.TYPE_FRIEND) { 
			V_DETAIL.text = "同僚を解除しますか？";
		}
		else if (s_PARAM.mbrDisplayType == HpScreenProducer.eDISPLAY_TYPE.TYPE_OTHERS_REQUEST) { 
			V_DETAIL.text = "同僚申請を送りますか？";
		}
		else if (s_PARAM.mbrDisplayType == HpScreenProducer.eDISPLAY_TYPE.TYPE_OTHER) {
			V_DETAIL.text = "同僚申請を取り消しますか？";
		}
		else if (s_PARAM.mbrDisplayType == HpScreenProducer.eDISPLAY_TYPE.TYPE_OTHERS_APPROVAL) {
			// Only the approval case also relabels the OK and cancel buttons; every other type
			// keeps the prefab's button texts.
			V_DETAIL.text = "同僚申請がきています";
			V_OK_TEXT.text = "承認";
			V_CANCEL_TEXT.text = "拒否";
		}
	}

}
