using UnityEngine;

/// <summary>
/// ガシャ詳細(お知らせ)ダイアログ.
/// Shows the gasha's announcement page in a web view once the dialog has popped up, and offers the
/// list of featured idols when the gasha has any. InputParam must be called before ReqDialog.
/// </summary>
public class HpDialogIdolScoutAnnouncements : MonoBehaviour
{
	private const string c_ANNOUNCEMENT_URL = "announcements/";

	private HpDialog		selfDialog;
	public HpWebViewObject	detailAnnouncement;
	public HpButtonEX		closeBtn;
	public HpButtonEX		availableIdolBtn;

	private static HpScreenGashaInputParam s_INPUT_PARAM = null;

	private HpScreenGashaInputParam mbrParam;

	private void Awake()
	{
		selfDialog = GetComponent<HpDialog>();
		mbrParam = s_INPUT_PARAM;
		s_INPUT_PARAM = null;
	}

	private void Start()
	{
		closeBtn.OnClickUp(selfDialog.CloseDialog);

		availableIdolBtn.gameObject.SetActive(mbrParam.hasFeatureItem);
		availableIdolBtn.OnClickUp(() =>
		{
			HpDialogGashaAvailableIdolFast.SetInputParam(mbrParam.gashaId);
			HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.GASHA_AVAILABLE_IDOL);
		});

		// The web view is drawn above the UI, so it closes as soon as the dialog starts to close.
		selfDialog.SetOnPopDownEnter(detailAnnouncement.Close);

		detailAnnouncement.Init(CbOnClickLink);
		selfDialog.SetOnPopUpEnd(() =>
		{
			if (mbrParam.hasAnnouncementId)
			{
				HpAPIDef.AddCustomHeader(detailAnnouncement);
				detailAnnouncement.Open(GetAnnouncementUrl(mbrParam.announcementId));
			}
		});
	}

	/// <summary>
	/// 表示するガシャの情報を設定.
	/// </summary>
	public static void InputParam(HpScreenGashaInputParam pParam)
	{
		s_INPUT_PARAM = pParam;
	}

	/// <summary>
	/// e.g. id 42 gives the server base followed by "announcements/42".
	/// </summary>
	private static string GetAnnouncementUrl(int sAnnouncementId)
	{
		return HpAPIDef.s_SERVER[(int)HpAPIManager.GetServerType()] + c_ANNOUNCEMENT_URL + sAnnouncementId.ToString();
	}

	/// <summary>
	/// ページ内リンク. A link leading to a dialog closes this one first.
	/// </summary>
	private void CbOnClickLink(string pLink)
	{
		HpBannerLinkBase lLink = HpBannerLinkFactory.Create(pLink);
		if (lLink.callbackType == HpBannerLinkBase.eCALLBACK_TYPE.OPEN_ANNOUNCE_DETAIL)
		{
			HpAPIDef.AddCustomHeader(detailAnnouncement);
			detailAnnouncement.Load(HpAPIDef.s_SERVER[(int)HpAPIManager.GetServerType()] + lLink.linkUrl);
			return;
		}
		if (lLink.callbackType == HpBannerLinkBase.eCALLBACK_TYPE.REQ_DIALOG)
		{
			selfDialog.CloseDialog();
		}
		lLink.MakeTransition();
	}
}
