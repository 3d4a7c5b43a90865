using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using static HpDef;

public class HpScreenProducer : MonoBehaviour
{
	/// <summary>
	/// Which profile field an edit dialog changes.
	/// </summary>
	public enum eUPDATE_INFO_TYPE
	{
		NAME,
		COMMENT
	}

	/// <summary>
	/// Relation of the shown producer to the user; chosen in cbReceivedResponse and changed by the
	/// colleague request callbacks.
	/// </summary>
	public enum eDISPLAY_TYPE 
	{
		TYPE_SELF = 0,
		TYPE_FRIEND,
		TYPE_OTHERS_REQUEST,
		TYPE_OTHER,
		TYPE_OTHERS_APPROVAL,

	}
	/// <summary>
	/// Which deck is shown; its int value (MYDESK 0, SAIKO_LIVE 1) indexes the frame color and
	/// sprite lists.
	/// </summary>
	public enum eDECK_TYPE
	{
		MYDESK,
		SAIKO_LIVE,
	}

	static bool s_paramInit;
	static uint s_displayUserId;
	/// <summary>
	/// When set, Awake fills the screen from these details and skips the server lookup by ID.
	/// </summary>
	static HpResponseFriendDetail s_friendInfo;
	static eSCREENPATHTYPE s_screenToBack;

	public Text txtUserId;
	public Text txtUserName;
	public Text txtProducerLv;
	public Text txtComment;
	public Text txtDeckName;
	public Text txtDeckSwitch;
	public Image imgFrame;
	public Image imgFrameTab;
	public Image imgFrameTabInner;
	public Image imgFrameIcon;
	public HpButtonEX btnUserNameEdit;
	public HpButtonEX btnCommentEdit;
	public HpButtonEX btnIdCopy;
	public HpButtonEX btnDeckSwitch;

	public HpButtonEX btnRequest;
	public HpButtonEX btnCancelRequest;
	public HpButtonEX btnApprovalOK;
	public HpButtonEX btnApprovalCancel;
	public HpButtonEX btnCancelFriend;

	public HpCenteredList listUserDeck;
	public GameObject objUserId;
	public GameObject objOtherRoot;
	public GameObject objFriendRoot;
	public GameObject objRequestRoot;
	public GameObject objApprovalRoot;

	/// <summary>
	/// Indexed by (int)mbrDeckType, so each of these lists needs at least two entries.
	/// </summary>
	public List<Color> frameColorList = new List<Color>();
	public List<Sprite> frameTabSpriteList = new List<Sprite>();
	public List<Sprite> frameIconSpriteList = new List<Sprite>();

	/// <summary>
	/// Start walks as many medal slots as the shorter of these two lists has, and medalRank needs
	/// an entry for each walked slot.
	/// </summary>
	public List<HpButtonEX> medalButtonList = new List<HpButtonEX>();
	public List<HpButtonEX> emptyButtonList = new List<HpButtonEX>();

	public HpMedalRank[] medalRank;

	private eDISPLAY_TYPE mbrDisplayType;
	private eDECK_TYPE mbrDeckType;

	private HpResponseFriendDetail mbrProducerInfo = new HpResponseFriendDetail();
	private HpUserDeck mbrDeck;
	private HpUserDeck mbrFriendDeck;

	/// <summary>
	/// Master medals whose sprites were requested; OnDestroy unloads each one's sprite.
	/// </summary>
	private List<HpMasterMedals> mbrMstMedalCaches = new List<HpMasterMedals>();

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null while no producer screen exists.
	/// </summary>
	public static HpScreenProducer I = null;

	public void Awake()
	{
		I = this;

		s_paramInit = false;

		// With details already supplied, the profile is filled synchronously here, before Start
		// reads it; otherwise cbLoading is registered with the loading manager to fetch it by ID.
		if (s_friendInfo != null)
		{
			cbReceivedResponse(s_friendInfo);
		}
		else
		{
			HpLoadingManager.SetLoadingProcessOnAwake(cbLoading, true);
		}
	}

	public void OnDestroy()
	{
		I = null;

		s_paramInit = false;

		// Resetting the statics means the next opening needs a fresh SetInputParam, and the back
		// target falls back to MY_PAGE.
		s_displayUserId = 0;

		s_friendInfo = null;

		s_screenToBack = eSCREENPATHTYPE.MY_PAGE;

		if (mbrMstMedalCaches != null)
		{
			foreach (var medal in mbrMstMedalCaches)
			{
				medal.UnloadSprite();
			}
		}
	}

	// Use this for initialization
	public void Start()
	{

		HpUIScreenTitle.Load(transform, HpLocalizeManager.GetMessage("producernote/title").message, cbBack);
		HpUIScreenHeader.Load(transform, HpDef.eHEADER_TYPE.EVENT);

		HpGlobalMenu.Load(transform);

		HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.BGM, gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0005_MYDESK_01);

		//表示データ
		txtUserId.text = mbrProducerInfo.id.ToString();
		// These lines read mbrProducerInfo, and the calls below read the decks and mbrDisplayType,
		// so cbReceivedResponse must have run before Start.
		txtUserName.text = mbrProducerInfo.name;
		txtProducerLv.text = mbrProducerInfo.level.ToString();
		txtComment.text = mbrProducerInfo.comment;

		SetEditButtonState();

		SetUnitData();

		//メダル情報
        for (int i = 0; i < medalButtonList.Count && i < emptyButtonList.Count; i++)
        {
            var image = medalButtonList[i].GetComponent<Image>();

            // A slot shows a medal only when a configured medal exists at that index with a
            // nonzero id and a master entry; with three slots and configured ids [5, 0], slot 0
            // shows medal 5 while slots 1 and 2 fall through to the empty-slot handling below.
            if (i < mbrProducerInfo.configuredMedals.Count() && mbrProducerInfo.configuredMedals[i].id != 0)
            {
                var masterMedal =
                    HpMasterManager.GetMasterData<HpMasterMedals>().Values
                    .FirstOrDefault(medal => medal.keyId == mbrProducerInfo.configuredMedals[i].id);

                if (masterMedal != null)
                {
                    // The sprite arrives asynchronously; setting the material to null lets the
                    // image draw it with Unity's default UI material.
                    masterMedal.GetSpriteAsync((Sprite pSprite) =>
                    {
                        image.sprite = pSprite;
                        image.material = null;
                    });

                    mbrMstMedalCaches.Add(masterMedal);

                    medalButtonList[i].gameObject.SetActive(true);

                    medalRank[i].Enable(masterMedal.IsNumbered(), mbrProducerInfo.configuredMedals[i].num);

                    if (mbrDisplayType == HpScreenProducer.eDISPLAY_TYPE.TYPE_SELF)
                    {
                        medalButtonList[i].OnClickUp(cbMedalClick);
                    }
                    else
                    {
                        // On another producer's page the medal is made unclickable by removing its
                        // button and shadow components.
                        var medal = medalButtonList[i].gameObject;

                        Destroy(medal.GetComponent<HpButtonEX>());
                        Destroy(medal.GetComponent<UnityEngine.UI.Shadow>());
                    }

                    // A filled slot skips the empty-slot handling below.
                    continue;
                }
            }

            // Empty slots appear only on the user's own page, where tapping one opens medal
            // settings; elsewhere they stay as the prefab left them.
            if (mbrDisplayType == HpScreenProducer.eDISPLAY_TYPE.TYPE_SELF)
            {
                emptyButtonList[i].gameObject.SetActive(true);
                emptyButtonList[i].OnClickUp(cbMedalClick);
            }
        }

		//イベント
		btnUserNameEdit.OnClickUp(() =>
		{
			cbNameEditClick();
		});

		btnCommentEdit.OnClickUp(() =>
		{
			cbCommentEditClick();
		});

		btnIdCopy.OnClickUp(() =>
		{
			cbCopyClick();
		});

		btnDeckSwitch.OnClickUp(() =>
		{
			cbDeckSwitchClick();
		});

		btnRequest.OnClickUp(() =>
		{
			cbRequestClick();
		});

		btnCancelRequest.OnClickUp(() =>
		{
			cbRequestCancelClick();
		});

		btnApprovalOK.OnClickUp(() =>
		{
			cbApprovalOKClick();
		});

		btnApprovalCancel.OnClickUp(() =>
		{
			cbApprovalCancelClick();
		});

		btnCancelFriend.OnClickUp(() =>
		{
			cbCancelFriendClick();
		});
	}

	/// <summary>
	/// プロデューサー情報更新
	/// </summary>
	public HpRequestUpdateUserInfo CreateUpdateInfoRequestData(eUPDATE_INFO_TYPE eUpdateType, string pUpdateText)
	{
		// Both current name and comment are copied from the screen and only the chosen field is
		// replaced, so the request carries both: with name "A", comment "B" and a COMMENT update
		// of "C", it sends name "A" and comment "C".
		var request = new HpRequestUpdateUserInfo();

		request.userId = HpDef.GetUserID();
		request.name = txtUserName.text;
		request.comment = txtComment.text;

		switch (eUpdateType) 
		{
		case eUPDATE_INFO_TYPE.NAME:
			request.name = pUpdateText;
			break;
		case eUPDATE_INFO_TYPE.COMMENT:
			request.comment = pUpdateText;
			break;
		default:
			break;
		}

		return request;
	}

	/*
	================================
	=         イベント             =
	================================
	*/
	void cbNameEditClick()
	{
		// Parameters are stored before the dialog is requested so the dialog's Start can read
		// them; on success cbNameEditFinish writes the new name back to the screen.
		HpDialogProducerTextEdit.SetParamter(eUPDATE_INFO_TYPE.NAME, txtUserName.text, cbNameEditFinish);
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.PRODUCER_USER_NAME_EDIT);

	}

	void cbTitleEditClick()
	{
	}

	void cbCommentEditClick()
	{
		HpDialogProducerTextEdit.SetParamter(eUPDATE_INFO_TYPE.COMMENT, txtComment.text, cbCommentEditFinish);
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.PRODUCER_USER_COMMENT_EDIT);
	}

	void cbCopyClick()
	{
		// Copies the displayed ID text, which Start filled from mbrProducerInfo.id.
		HpClipboard.SetClipboard(txtUserId.text);
		ShowMessageDialog(HpLocalizeManager.GetMessage("producernote/dialog_id_copy_title").message, HpLocalizeManager.GetMessage("producernote/dialog_id_copy_body").message);
	}

	void cbUnitEditClick()
	{
		SetInputParam(mbrProducerInfo.id, s_screenToBack);
		HpScreenDeckEdit.SetInputParam(HpScreenDeckEdit.eSCREEN_MODE.SAIKO_LIVE, eSCREENPATHTYPE.PRODUCER);
		HpUIManager.ReqScreen(eSCREENPATHTYPE.DECK_EDIT);
	}

	void cbDeckSwitchClick()
	{
		// Toggles between the two deck types, then redraws the deck frame and list for the new
		// one.
		mbrDeckType = (eDECK_TYPE.SAIKO_LIVE == mbrDeckType) ? eDECK_TYPE.MYDESK : eDECK_TYPE.SAIKO_LIVE;

		SetUnitData();
	}

	void cbMedalClick()
	{
		HpScreenMedalSetting.SetPrevScreen(eSCREENPATHTYPE.PRODUCER);
		HpUIManager.ReqScreen(eSCREENPATHTYPE.MEDAL_SETTING);
	}

	void cbRequestClick()
	{
		// Each colleague action follows the same pattern: the success callback sets the display
		// type the action leads to, here TYPE_OTHERS_REQUEST, and closing the result dialog calls
		// SetEditButtonState so the visible buttons follow that type.
		HpDialogFriendRequest.SetRequestParam(HpDialogFriendRequest.eREQUEST_TYPE.REQUEST, mbrProducerInfo);
		HpDialogFriendRequest.SetOnCloseResultDialog(()=>{
			SetEditButtonState();
		});
		HpDialogFriendRequest.SetOnSuccessRequest(()=>
		{
			mbrDisplayType = eDISPLAY_TYPE.TYPE_OTHERS_REQUEST;
		});

		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.FRIEND_REQUEST);
	}

	void cbRequestCancelClick()
	{
		HpDialogFriendRequest.SetRequestParam(HpDialogFriendRequest.eREQUEST_TYPE.CANCEL, mbrProducerInfo);
		HpDialogFriendRequest.SetOnCloseResultDialog(()=>{
			SetEditButtonState();
		});
		HpDialogFriendRequest.SetOnSuccessRequest(()=>{
			// Cancelling a sent request, rejecting a received one and removing a colleague all
			// lead back to TYPE_OTHER.
			mbrDisplayType = eDISPLAY_TYPE.TYPE_OTHER;
		});

		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.FRIEND_REQUEST);
	}

	void cbApprovalOKClick()
	{
		HpDialogFriendRequest.SetRequestParam(HpDialogFriendRequest.eREQUEST_TYPE.APPROVE, mbrProducerInfo);
		HpDialogFriendRequest.SetOnCloseResultDialog(()=>{
			SetEditButtonState();
		});
		HpDialogFriendRequest.SetOnSuccessRequest(()=>{
			// Approving a received request makes the producer a colleague.
			mbrDisplayType = eDISPLAY_TYPE.TYPE_FRIEND;
		});

		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.FRIEND_REQUEST);
	}

	void cbApprovalCancelClick()
	{
		HpDialogFriendRequest.SetRequestParam(HpDialogFriendRequest.eREQUEST_TYPE.REJECT, mbrProducerInfo);
		HpDialogFriendRequest.SetOnCloseResultDialog(()=>{
			SetEditButtonState();
		});
		HpDialogFriendRequest.SetOnSuccessRequest(()=>{
			mbrDisplayType = eDISPLAY_TYPE.TYPE_OTHER;
		});

		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.FRIEND_REQUEST);
	}

	void cbCancelFriendClick()
	{
		HpDialogFriendRequest.SetRequestParam(HpDialogFriendRequest.eREQUEST_TYPE.DELETE, mbrProducerInfo);
		HpDialogFriendRequest.SetOnCloseResultDialog(()=>{
			SetEditButtonState();
		});
		HpDialogFriendRequest.SetOnSuccessRequest(()=>{
			mbrDisplayType = eDISPLAY_TYPE.TYPE_OTHER;
		});

		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.FRIEND_REQUEST);
	}

	void cbLoading()
	{
		var reqData = new HpRequestFriendSearch();
		// Looks the producer up by the ID stored through SetInputParam; the response goes to
		// cbReceivedResponse.
		reqData.id = s_displayUserId;

		HpAPIManager.ReqAPI<HpResponseFriendDetail>(HpAPIDef.eAPITYPE.USER_SEARCH, cbReceivedResponse, reqData, null, null);
	}

	void cbReceivedResponse(HpResponseFriendDetail resp)
	{
		mbrProducerInfo = resp;

		mbrDeck = new HpUserDeck(resp.deckMyDesk);
		mbrFriendDeck = new HpUserDeck(resp.deckFriend);

		// Stores the loaded profile's ID so GetDisplayedUserId reports it even when the screen was
		// opened with friend details rather than an ID.
		s_displayUserId = resp.id;

		//表示形式選出
		if (resp.id == HpDef.GetUserID())
		{
			//自分
			mbrDisplayType = eDISPLAY_TYPE.TYPE_SELF;
		}
		else if (resp.isFriend)
		{
			//同僚
			mbrDisplayType = eDISPLAY_TYPE.TYPE_FRIEND;
		}
		else if (resp.friendship.isRequesting)
		{
			//自分が相手にリクエストを送っている（申請中）
			mbrDisplayType = eDISPLAY_TYPE.TYPE_OTHERS_REQUEST;
		}
		else if (resp.friendship.isRequested)
		{
			//相手から自分にリクエストが来ている（承認待ち）
			mbrDisplayType = eDISPLAY_TYPE.TYPE_OTHERS_APPROVAL;
		}
		else
		{
			//上の条件以外はその他扱い
			mbrDisplayType = eDISPLAY_TYPE.TYPE_OTHER;
		}

		if (HpLoadingManager.IsProcessingLoading(HpLoadingManager.eLOADTYPE.SCREEN))
		{
			//ローディングを消す
			HpLoadingManager.EndLoading();
		}
	}

	void cbNameEditFinish(HpResponseUpdateUserInfo pRes)
	{
		txtUserName.text = pRes.name;
	}

	void cbCommentEditFinish(HpResponseUpdateUserInfo pRes)
	{
		txtComment.text = pRes.comment;
	}

	void cbBack()
	{
		HpDef.SetEnabledAllHpButtons(false);
		HpUIManager.ReqScreen(s_screenToBack);

	}

	/// <summary>
	/// Opens by ID, so Awake fetches the profile through cbLoading.
	/// </summary>
	public static void SetInputParam(uint userId, HpDef.eSCREENPATHTYPE screenPathToBack)
	{
		s_paramInit = true;
		s_displayUserId = userId;
		s_screenToBack = screenPathToBack;
	}

	/// <summary>
	/// With non-null details, Awake fills the screen from them without a request; with null, it
	/// falls back to fetching by the stored ID.
	/// </summary>
	public static void SetInputParam(HpResponseFriendDetail friendDetail, eSCREENPATHTYPE screenPathToBack)
	{
		s_paramInit = true;
		s_friendInfo = friendDetail;
		s_screenToBack = screenPathToBack;
	}

	public static uint GetDisplayedUserId()
	{
		return s_displayUserId;
	}

	//スクロールテーブル用メソッド
	public bool CheckDisplayTypeSelf()
	{
		return (mbrDisplayType == HpScreenProducer.eDISPLAY_TYPE.TYPE_SELF);
	}

	public bool IsDeckTypeSaikoLive()
	{
		return (HpScreenProducer.eDECK_TYPE.SAIKO_LIVE == mbrDeckType);
	}

	/// <summary>
	/// Called by each deck list item with its index, and picks the card from whichever deck is
	/// currently shown.
	/// </summary>
	public HpUserCard GetDeckCard(int itemIndex)
	{
		if (eDECK_TYPE.MYDESK == mbrDeckType)
		{
			return mbrDeck.GetCard(itemIndex);
		}
		else
		{
			return mbrFriendDeck.GetCard(itemIndex);
		}
	}

	public void UpdateFriendInfo(HpResponseFriendDetail friendInfo)
	{
		mbrProducerInfo = friendInfo;
	}

	/// <summary>
	/// Static helper used by the text-edit dialog; the error callback's bool result goes to the API
	/// manager together with the request.
	/// </summary>
	public static void RequestUpdateProducerInfo(HpRequestUpdateUserInfo pRequestData, System.Action<HpResponseUpdateUserInfo> pSuccessCallback, System.Func<HpAPIError, bool> pErrorCallback)
	{
		HpAPIManager.ReqAPI<HpResponseUpdateUserInfo>(HpAPIDef.eAPITYPE.UPDATE_PRODUCER_INFO, pSuccessCallback, pRequestData, pErrorCallback, null);
	}
		
	void SetEditButtonState()
	{
		// The own profile shows the edit buttons and the user ID; for each of the other four types
		// exactly one action root is active, and for TYPE_SELF none of them is.
		bool bIsSelf = (mbrDisplayType == HpScreenProducer.eDISPLAY_TYPE.TYPE_SELF);

		//名前かコメントの編集ボタンの表示状態
		btnUserNameEdit.gameObject.SetActive(bIsSelf);
		btnCommentEdit.gameObject.SetActive(bIsSelf);
		//ユーザーIDの表示状態
		objUserId.gameObject.SetActive(bIsSelf);

		objFriendRoot.SetActive(mbrDisplayType == HpScreenProducer.eDISPLAY_TYPE.TYPE_FRIEND);
		objRequestRoot.SetActive(mbrDisplayType == HpScreenProducer.eDISPLAY_TYPE.TYPE_OTHERS_REQUEST);
		objOtherRoot.SetActive(mbrDisplayType == HpScreenProducer.eDISPLAY_TYPE.TYPE_OTHER);
		objApprovalRoot.SetActive(mbrDisplayType == HpScreenProducer.eDISPLAY_TYPE.TYPE_OTHERS_APPROVAL);
	}

	void SetUnitData()
	{
		HpUserDeck userDeck;
		if (eDECK_TYPE.MYDESK == mbrDeckType)
		{
			userDeck = mbrDeck;
			// The switch button's label uses the key of the deck type that is not currently shown.
			txtDeckSwitch.text = HpLocalizeManager.GetMessage("producernote/saiko_live_deck").message;
		}
		else
		{
			userDeck = mbrFriendDeck;
			txtDeckSwitch.text = HpLocalizeManager.GetMessage("producernote/mydesk_deck").message;
		}

		// Needs mbrDeck and mbrFriendDeck, which cbReceivedResponse sets.
		txtDeckName.text = userDeck.name;

		// With MYDESK (0) the first entry of each list is used, and with SAIKO_LIVE (1) the
		// second.
		imgFrame.color = frameColorList[(int)mbrDeckType];
		imgFrameTab.color = frameColorList[(int)mbrDeckType];
		imgFrameTabInner.sprite = frameTabSpriteList[(int)mbrDeckType];
		imgFrameIcon.sprite = frameIconSpriteList[(int)mbrDeckType];
		imgFrameIcon.SetNativeSize();//画像サイズを強制的に変更しているので描画画像を元に戻す

		if (listUserDeck.itemNum > 0)
		{
			listUserDeck.Create();//ユニット数が少ない場合リストが表示しないので描画し直して出現させる
		}
	}

	void ShowMessageDialog(string title, string content)
	{
		HpDialogMessageWindow.SetTexts(title, content);
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
	}
}
