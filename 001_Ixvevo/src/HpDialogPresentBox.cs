/*
 * Runs the present box dialog, which shows either the unclaimed presents or the received history
 * from one static cache and lets the user claim presents singly or in bulk. A claim goes through
 * PrepareReceivedRequest, which closes the box, checks possession limits and sends the receive
 * request. Its response moves the claimed entries into the history, writes the new user totals and
 * opens a single or multi result dialog. Scroll rows reach the live dialog through the static
 * field that Awake sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HpDialogPresentBox : MonoBehaviour
{
	public enum eDIALOG_TYPE
	{
		PRESENT_LIST,
		RECEIVED_HISTORY
	}

	public enum eRECEIVE_TYPE
	{
		SINGLE_RECEIVE,
		MULTI_RECEIVE
	}

	private const int c_MAX_RECEIVED_NUM = 100;

	private const int c_MAX_DISPLAY_ITEM_NUM = 500;

	[Header("Common UI")]
	public HpDialog thisDialogComponent;

	public HpScrollList presentScrollList;

	public RectTransform scrollListBg;

	public Text titleText;

	public HpButtonEX closeButton;

	[Header("PresentList UI")]
	public HpButtonEX receiveCollectButton;

	public HpButtonEX historyButton;

	public Text notingText;

	[Header("HistoryList UI")]
	public HpButtonEX notReceivedButton;

	public GameObject historyDescriptionText;

	private eDIALOG_TYPE mbrCurrentDialogType;

	/// <summary>
	/// Set to false when a receive starts, so closing the box for a claim does not run the end
	/// callback here.
	/// </summary>
	private bool mbrIsEndReceiveAction = true;

	public static HpDialogPresentBox I = null;

	private static bool s_UsePresentListApi = false;

	/// <summary>
	/// Run once when the box closes without starting a receive; otherwise it is handed to the
	/// result dialog.
	/// </summary>
	private static Action s_OnEndReceive = null;

	/// <summary>
	/// Shared by every instance and read by GetPresentDataList without a null check, so it must
	/// hold a response before Start runs.
	/// </summary>
	private static HpResponsePresentList s_CachePresentList = null;

	/// <summary>
	/// The history layout sits 22 units higher and is 44 units shorter than the present list
	/// layout.
	/// </summary>
	private static readonly Vector2 c_PRESENT_SCROLL_LIST_POS = new Vector2(0f, 20f);

	private static readonly Vector2 c_HISTORY_SCROLL_LIST_POS = new Vector2(0f, 42f);

	private static readonly Vector2 c_PRESENT_SCROLL_LIST_BG_HEIGHT = new Vector2(1060f, 460f);

	private static readonly Vector2 c_HISTORY_SCROLL_LIST_BG_HEIGHT = new Vector2(1060f, 416f);

	private void Awake()
	{
		if (s_UsePresentListApi)
		{
			HpLoadingManager.SetLoadingProcessOnAwake(RequestPresentList);
		}
		I = this;
	}

	public void OnDestroy()
	{
		// Resetting the flag means the next opening refetches only if SetUsePresentListApi(true)
		// is called again.
		s_UsePresentListApi = false;
		I = null;
	}

	public void Start()
	{
		thisDialogComponent = base.transform.GetComponent<HpDialog>();
		ErrorCheckObject();
		thisDialogComponent.SetOnPopDownEnd(CbOnPopDownEndDialog);
		SetButtonCallback();
		UpdateDialogUi(eDIALOG_TYPE.PRESENT_LIST);
		if (HpScreenMyPage.I != null)
		{
			HpScreenMyPage.I.UpdatePresentNewIcon(GetPresentDataList(eDIALOG_TYPE.PRESENT_LIST).Count);
		}
	}

	public void SetScrollItemData(int sItemIndex, HpDialogPresentBoxItem pScrollItem)
	{
		// A negative index leaves the row untouched; otherwise the row gets the entry at that
		// index in the current mode's list.
		if (sItemIndex < 0)
		{
			return;
		}
		List<HpResponsePresent> presentDataList = GetPresentDataList(mbrCurrentDialogType);
		pScrollItem.SetPresentItemData(presentDataList[sItemIndex], mbrCurrentDialogType);
	}

	/// <summary>
	/// The loading overlay goes up and the box closes first. If no present passes the
	/// possession-limit check, a message is shown that reopens the box; otherwise the end callback
	/// goes to the result dialog and the request is sent.
	/// </summary>
	public void PrepareReceivedRequest(List<HpResponsePresent> pReqPresentList)
	{
		HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
		mbrIsEndReceiveAction = false;
		thisDialogComponent.CloseDialog();
		List<HpResponsePresent> list = FilterCanReceiveItem(pReqPresentList);
		if (list.Count <= 0)
		{
			DisplayCanNotReceiveDialog();
			return;
		}
		HpDialogPresentBoxReceivedBase.SetReceiveAllPresentCallback(s_OnEndReceive);
		List<ulong> list2 = new List<ulong>();
		List<ulong> list3 = new List<ulong>();
		// Presents with limitedAt > 0 go into the limited ID list and the rest into the unlimited
		// list, and the unlimited list is the first argument to RequestPresentReceive.
		for (int i = 0; i < pReqPresentList.Count; i++)
		{
			if (pReqPresentList[i].limitedAt > 0)
			{
				list3.Add(pReqPresentList[i].id);
			}
			else
			{
				list2.Add(pReqPresentList[i].id);
			}
		}
		RequestPresentReceive(list2, list3);
	}

	public static void SetUsePresentListApi(bool bUseApi)
	{
		s_UsePresentListApi = bUseApi;
	}

	public static void SetOnEndReceiveCallback(Action pOnEndReceive)
	{
		s_OnEndReceive = pOnEndReceive;
	}

	private void ErrorCheckObject()
	{
	}

	private void UpdatePresentScrollList(eDIALOG_TYPE eDialogType, List<HpResponsePresent> pPresentList, bool bExistPresent)
	{
		if (bExistPresent)
		{
			scrollListBg.GetComponent<CanvasGroup>().alpha = 1f;
		}
		else
		{
			scrollListBg.GetComponent<CanvasGroup>().alpha = 0f;
		}
		// The list is rebuilt with one item per present and scrolled to the top, which is a
		// normalized position of 1.
		presentScrollList.itemNumPerGroup = pPresentList.Count;
		presentScrollList.Create(0);
		presentScrollList.theScrollRect.verticalNormalizedPosition = 1f;
	}

	/// <summary>
	/// Stores the mode so later rows bind to the right list, then switches buttons, texts and
	/// layout to that mode and rebuilds the scroll list.
	/// </summary>
	private void UpdateDialogUi(eDIALOG_TYPE eDialogType)
	{
		mbrCurrentDialogType = eDialogType;
		List<HpResponsePresent> presentDataList = GetPresentDataList(eDialogType);
		bool flag = presentDataList.Count > 0;
		bool active = eDialogType == eDIALOG_TYPE.PRESENT_LIST;
		receiveCollectButton.gameObject.SetActive(active);
		historyButton.gameObject.SetActive(active);
		notReceivedButton.gameObject.SetActive(!active);
		notingText.gameObject.SetActive(!flag);
		switch (eDialogType)
		{
		case eDIALOG_TYPE.PRESENT_LIST:
			scrollListBg.transform.localPosition = c_PRESENT_SCROLL_LIST_POS;
			scrollListBg.sizeDelta = c_PRESENT_SCROLL_LIST_BG_HEIGHT;
			receiveCollectButton.SwitchToggle(flag);
			historyDescriptionText.SetActive(value: false);
			titleText.text = HpLocalizeManager.GetMessage("presentbox/presentlist_title").message;
			notingText.text = HpLocalizeManager.GetMessage("presentbox/non_present").message;
			break;
		case eDIALOG_TYPE.RECEIVED_HISTORY:
			scrollListBg.transform.localPosition = c_HISTORY_SCROLL_LIST_POS;
			scrollListBg.sizeDelta = c_HISTORY_SCROLL_LIST_BG_HEIGHT;
			historyDescriptionText.SetActive(flag);
			titleText.text = HpLocalizeManager.GetMessage("presentbox/receive_history").message;
			notingText.text = HpLocalizeManager.GetMessage("presentbox/non_received_present").message;
			break;
		}
		UpdatePresentScrollList(eDialogType, presentDataList, flag);
	}

	/// <summary>
	/// Keeps the presents that pass IsCanReceiveItem, in their original order.
	/// </summary>
	private List<HpResponsePresent> FilterCanReceiveItem(List<HpResponsePresent> pReqPresentList)
	{
		List<HpResponsePresent> list = new List<HpResponsePresent>();
		for (int i = 0; i < pReqPresentList.Count; i++)
		{
			HpDef.eMAJOR_ITEM eMajorItemType = HpDef.SearchItemMajorTypeEnum(pReqPresentList[i].itemType);
			bool flag = IsCanReceiveItem(pReqPresentList[i], eMajorItemType);
			if (flag)
			{
				list.Add(pReqPresentList[i]);
			}
		}
		return list;
	}

	/// <summary>
	/// For items and points, the amount held plus the present's quantity must not exceed the master
	/// limit. For example, holding 95 and receiving 10 against a limit of 99 gives 105 &gt; 99, so
	/// the result is false. Medals compare 0 with 1 and other types compare 0 with 0, so both pass.
	/// </summary>
	private bool IsCanReceiveItem(HpResponsePresent pReceived, HpDef.eMAJOR_ITEM eMajorItemType)
	{
		int num = 0;
		int num2 = 0;
		if (eMajorItemType == HpDef.eMAJOR_ITEM.ITEM)
		{
			Dictionary<int, HpMasterItems> masterData = HpMasterManager.GetMasterData<HpMasterItems>();
			num = HpUserData.GetUserItems().GetItemQuantity(pReceived.itemId) + pReceived.quantity;
			num2 = masterData[(int)pReceived.itemId].possessionLimit;
		}
		else if (eMajorItemType == HpDef.eMAJOR_ITEM.POINT)
		{
			Dictionary<int, HpMasterPoints> masterData2 = HpMasterManager.GetMasterData<HpMasterPoints>();
			HpUserDataCommon userDataCommon = HpUserData.GetUserDataCommon();
			int num3 = 0;
			// The item ID is read as the point type, and an ID that matches no case counts as
			// holding 0.
			switch ((HpDef.ePOINT_TYPE)pReceived.itemId)
			{
			case HpDef.ePOINT_TYPE.STONE_FREE:
				num3 = userDataCommon.freeStone;
				break;
			case HpDef.ePOINT_TYPE.STONE_PAID:
				num3 = userDataCommon.paidStone;
				break;
			case HpDef.ePOINT_TYPE.MONEY:
				num3 = userDataCommon.money;
				break;
			case HpDef.ePOINT_TYPE.PRODUCE_POINT:
				num3 = userDataCommon.producePoint;
				break;
			}
			num = num3 + pReceived.quantity;
			num2 = masterData2[(int)pReceived.itemId].possessionLimit;
		}
		else if (eMajorItemType == HpDef.eMAJOR_ITEM.MEDAL)
		{
			num2 = 1;
		}
		return num <= num2;
	}

	private void SetButtonCallback()
	{
		closeButton.OnClickUp(CbPressCloseButton);
		receiveCollectButton.OnClickUp(CbPressReceiveCollectButton);
		historyButton.OnClickUp(CbPressHistoryButton);
		notReceivedButton.OnClickUp(CbPressNotReceivedButton);
	}

	/// <summary>
	/// Returns the cached list itself rather than a copy, so callers see later changes from
	/// UpdateCachePresentList; an unknown mode gives an empty list.
	/// </summary>
	private List<HpResponsePresent> GetPresentDataList(eDIALOG_TYPE eScreenType)
	{
		List<HpResponsePresent> result = new List<HpResponsePresent>();
		switch (eScreenType)
		{
		case eDIALOG_TYPE.PRESENT_LIST:
			result = s_CachePresentList.presents;
			break;
		case eDIALOG_TYPE.RECEIVED_HISTORY:
			result = s_CachePresentList.receivedPresents;
			break;
		}
		return result;
	}

	private void DisplayCanNotReceiveDialog()
	{
		HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
		// The box was already closed by PrepareReceivedRequest, so it is requested again when the
		// message window closes.
		HpDialogCommonWindowBase.SetOnPopDownEnd(delegate
		{
			HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.PRESENT_BOX);
		});
		HpDialogMessageWindow.SetCodes("presentbox/confirm_received", "presentbox/can_not_receive_dialog");
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
	}

	/// <summary>
	/// Applies the server's state after the receive: items pass through Update, the four currency
	/// totals are overwritten, and a card is added only if no held card has its card ID.
	/// </summary>
	private void UpdateUserDatas(HpResponseReceivePresentUserData pReceived)
	{
		List<HpUserItem> list = new List<HpUserItem>();
		for (int i = 0; i < pReceived.items.Count; i++)
		{
			list.Add(new HpUserItem(pReceived.items[i].id, pReceived.items[i].itemId, pReceived.items[i].quantity, pReceived.items[i].endAt));
		}
		HpUserData.GetUserItems().Update(list);
		HpUserDataCommon userDataCommon = HpUserData.GetUserDataCommon();
		userDataCommon.freeStone = pReceived.stoneFree;
		userDataCommon.paidStone = pReceived.stonePaid;
		userDataCommon.money = pReceived.money;
		userDataCommon.producePoint = pReceived.producePoint;
		HpUserCards userCards = HpUserData.GetUserCards();
		for (int j = 0; j < pReceived.cards.Count; j++)
		{
			HpUserCard hpUserCard = userCards.SearchCardFromCardId(pReceived.cards[j].cardId);
			if (hpUserCard == null)
			{
				userCards.cards.Add(new HpUserCard(pReceived.cards[j], null));
			}
		}
	}

	private void RequestPresentList()
	{
		HpRequestGeneric hpRequestGeneric = new HpRequestGeneric();
		hpRequestGeneric.user_id = HpDef.GetUserID();
		// The cache is replaced and loading ends; the box is requested only when no instance
		// exists, so an open box only gets a refreshed cache.
		HpAPIManager.ReqAPI(HpAPIDef.eAPITYPE.PRESENT_LIST, delegate(HpResponsePresentList pRes)
		{
			s_CachePresentList = pRes;
			HpLoadingManager.EndLoading();
			if (I == null)
			{
				HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.PRESENT_BOX);
			}
		}, hpRequestGeneric, null);
	}

	private void RequestPresentReceive(List<ulong> pUnLimitPresentIdList, List<ulong> pPresentIdList)
	{
		HpRequestReceivePresent hpRequestReceivePresent = new HpRequestReceivePresent();
		hpRequestReceivePresent.userId = HpDef.GetUserID();
		hpRequestReceivePresent.presentIds = pPresentIdList;
		hpRequestReceivePresent.presentUnlimitIds = pUnLimitPresentIdList;
		// The cache is updated first so the remaining present count passed to the result dialog
		// already leaves out the claimed presents.
		HpAPIManager.ReqAPI(HpAPIDef.eAPITYPE.PRESENT_RECEIVE, delegate(HpResponseReceivePresent pRes)
		{
			UpdateCachePresentList(pRes.notReceivedPresents, pUnLimitPresentIdList, pPresentIdList);
			CbResponseRecievePresnet(pRes);
		}, hpRequestReceivePresent, null);
	}

	/// <summary>
	/// A working copy of the present list, with the server's undelivered presents taken out,
	/// decides which requested presents count as received. Each of those is stamped with the server
	/// time, appended to the history and removed from the cache.
	/// </summary>
	private void UpdateCachePresentList(HpResponseNotReceivedPresent pResponseNotReceivedPresent, List<ulong> pUnLimitPresentIdList, List<ulong> pPresentIdList)
	{
		List<HpResponsePresent> pPresentsList = new List<HpResponsePresent>(s_CachePresentList.presents);
		List<HpResponsePresent> receivedPresents = s_CachePresentList.receivedPresents;
		RemoveNotReceivedPresentFromPresentList(pResponseNotReceivedPresent, pPresentsList);
		for (int i = 0; i < pPresentsList.Count; i++)
		{
			if (!pPresentIdList.Exists((ulong pPresentId) => pPresentId == pPresentsList[i].id) && !pUnLimitPresentIdList.Exists((ulong pUnLimitPresentId) => pUnLimitPresentId == pPresentsList[i].id))
			{
				continue;
			}
			int num = s_CachePresentList.presents.FindIndex((HpResponsePresent pPresent) => pPresent.id == pPresentsList[i].id);
			if (num != -1)
			{
				s_CachePresentList.presents[num].receivedAt = HpAPIManager.GetServerTime();
				receivedPresents.Add(s_CachePresentList.presents[num]);
				s_CachePresentList.presents.RemoveAt(num);
			}
		}
		// History is ordered newest received first, and presents received at the same time are
		// ordered newest created first.
		receivedPresents.Sort(delegate(HpResponsePresent a, HpResponsePresent b)
		{
			int num3 = (int)(b.receivedAt - a.receivedAt);
			return (num3 != 0) ? num3 : ((int)(b.createdAt - a.createdAt));
		});
		// The history is cut to its first 500 entries after sorting, so the oldest entries are
		// dropped.
		if (receivedPresents.Count > 500)
		{
			int num2 = receivedPresents.Count - 500;
			receivedPresents.RemoveRange(receivedPresents.Count - num2, num2);
		}
	}

	/// <summary>
	/// An undelivered limited present is dropped from the cache only when its limit is already past
	/// server time. Every undelivered present is taken out of the working copy, so it is not moved
	/// to the history.
	/// </summary>
	private void RemoveNotReceivedPresentFromPresentList(HpResponseNotReceivedPresent pResponseNotReceivedPresent, List<HpResponsePresent> pPresentsList)
	{
		for (int i = 0; i < pResponseNotReceivedPresent.presentIds.Length; i++)
		{
			int num = pPresentsList.FindIndex((HpResponsePresent pPresent) => pPresent.id == pResponseNotReceivedPresent.presentIds[i]);
			if (pPresentsList[num].limitedAt < HpAPIManager.GetServerTime())
			{
				s_CachePresentList.presents.Remove(pPresentsList[num]);
			}
			pPresentsList.RemoveAt(num);
		}
		for (int j = 0; j < pResponseNotReceivedPresent.presentUnlimitIds.Length; j++)
		{
			int num2 = pPresentsList.FindIndex((HpResponsePresent pPresent) => pPresent.id == pResponseNotReceivedPresent.presentUnlimitIds[j]);
			pPresentsList.RemoveAt(num2);
		}
	}

	private List<int> CreateNewCardIdList(List<HpResponseCard> pReceivedCardList)
	{
		List<int> list = new List<int>();
		for (int i = 0; i < pReceivedCardList.Count; i++)
		{
			bool flag = HpUserData.GetUserCards().cards.Any((HpUserCard pCard) => pCard.cardId == pReceivedCardList[i].cardId);
			if (flag)
			{
				list.Add(pReceivedCardList[i].cardId);
			}
		}
		return list;
	}

	private void CbResponseRecievePresnet(HpResponseReceivePresent pRes)
	{
		// Must run before UpdateUserDatas, because it reads the held card list that
		// UpdateUserDatas then extends.
		List<int> pNewCardIdList = CreateNewCardIdList(pRes.user.cards);
		UpdateUserDatas(pRes.user);
		// The medal flag is set and saved once, on the first medal found.
		for (int i = 0; i < pRes.receivedItems.Count; i++)
		{
			if (HpDef.SearchItemMajorTypeEnum(pRes.receivedItems[i].itemType) == HpDef.eMAJOR_ITEM.MEDAL)
			{
				HpLocalDataManager.Set("NEW_MEDAL_ACHIEVED", true, "MYPAGE_NEW_BATCH_FLAGS");
				HpLocalDataManager.Save("MYPAGE_NEW_BATCH_FLAGS");
				break;
			}
		}
		// Exactly one received item opens the single result dialog; zero or several open the multi
		// result dialog.
		if (pRes.receivedItems.Count == 1)
		{
			HpDialogPresentBoxReceivedBase.SetReceivedPresentList(pRes, pNewCardIdList);
			HpDialogPresentBoxReceivedBase.SetPresentCount(s_CachePresentList.presents.Count);
			HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.PRESENT_BOX_RECEIVED_SINGLE);
		}
		else
		{
			HpDialogPresentBoxReceivedBase.SetReceivedPresentList(pRes, pNewCardIdList);
			HpDialogPresentBoxReceivedBase.SetPresentCount(s_CachePresentList.presents.Count);
			HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.PRESENT_BOX_RECEIVED_MULTI);
		}
		HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
	}

	private void CbOnPopDownEndDialog()
	{
		if (mbrIsEndReceiveAction && s_OnEndReceive != null)
		{
			s_OnEndReceive();
			s_OnEndReceive = null;
		}
	}

	private void CbPressCloseButton()
	{
		thisDialogComponent.CloseDialog();
	}

	private void CbPressReceiveCollectButton()
	{
		List<HpResponsePresent> list = new List<HpResponsePresent>();
		List<HpResponsePresent> presentDataList = GetPresentDataList(eDIALOG_TYPE.PRESENT_LIST);
		if (presentDataList.Count > 0)
		{
			// A bulk claim takes at most the first 100 presents in list order, so with 250 waiting
			// only entries 0 to 99 are requested.
			int num = Mathf.Min(presentDataList.Count, 100);
			for (int i = 0; i < num; i++)
			{
				list.Add(presentDataList[i]);
			}
			PrepareReceivedRequest(list);
		}
	}

	private void CbPressHistoryButton()
	{
		UpdateDialogUi(eDIALOG_TYPE.RECEIVED_HISTORY);
	}

	private void CbPressNotReceivedButton()
	{
		UpdateDialogUi(eDIALOG_TYPE.PRESENT_LIST);
	}
}
