/*
 * Binds one recycled scroll row of the present box to a present entry, showing its thumbnail, name
 * with count, reason, date and any receive limit, and offers a single claim. On start, and each
 * time the scroll list reassigns its index, the row asks HpDialogPresentBox.I for the entry at
 * that index, so the box must exist before rows start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HpDialogPresentBoxItem : MonoBehaviour
{
	private const int c_HOURS_TO_MINNUTES = 60;

	private const int c_RECEIVED_WARNNING_DAY = 3;

	private const int c_MAX_REASON_TEXT_LENGTH = 30;

	private const string c_DATE_TIME_FORMAT = "MM/dd HH:mm";

	public HpScrollItemFast scrollItemComponent;

	public Transform itemIconParent;

	public Text presentedReasonText;

	public HpTicker reasonTextTicker;

	public Text itemNameText;

	public Text presentedDateTimeTitleText;

	public Text presentedDateTimeText;

	public GameObject receiveLimitedTextParent;

	public Text receiveLimitedText;

	public HpButtonEX receiveButton;

	private HpResponsePresent mbrPresentData;

	private HpItemThumbnail mbrItemThumbnail;

	public void Start()
	{
		ErrorCheckObject();
		HpDialogPresentBox.I.SetScrollItemData(scrollItemComponent.itemIndex, this);
		receiveButton.OnClickUp(CbPressReceiveButton);
		scrollItemComponent.cb_OnItemIndexChanged += CbItemIndexChanged;
	}

	/// <summary>
	/// Unsubscribing stops the scroll list from rebinding a destroyed row.
	/// </summary>
	private void OnDestroy()
	{
		scrollItemComponent.cb_OnItemIndexChanged -= CbItemIndexChanged;
	}

	public void SetPresentItemData(HpResponsePresent pPresentData, HpDialogPresentBox.eDIALOG_TYPE eDialogType)
	{
		mbrPresentData = pPresentData;
		// The thumbnail is created once per row and then updated, because rows are reused for
		// other entries.
		if (mbrItemThumbnail == null)
		{
			mbrItemThumbnail = HpItemThumbnail.Load(itemIconParent, pPresentData.itemId, pPresentData.itemType);
		}
		else
		{
			mbrItemThumbnail.UpdateItem(pPresentData.itemId, pPresentData.itemType);
		}
		string itemName = HpDef.GetItemName(pPresentData.itemId, pPresentData.itemType, bReturnOneLine: true);
		string arg = string.Format(HpLocalizeManager.GetMessage("common/count").message, pPresentData.quantity);
		itemNameText.text = itemName + arg;
		presentedReasonText.text = pPresentData.message;
		// The reason text goes back to its origin so a ticker left scrolling by the previous entry
		// starts over. Texts over 30 characters scroll, and shorter ones stay still.
		presentedReasonText.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		bool flag = presentedReasonText.text.Length > 30;
		HpTicker.eTickerMode mode = HpTicker.eTickerMode.Still;
		if (flag)
		{
			mode = HpTicker.eTickerMode.Moving;
		}
		reasonTextTicker.SetTickerMode(mode);
		receiveButton.gameObject.SetActive(eDialogType == HpDialogPresentBox.eDIALOG_TYPE.PRESENT_LIST);
		switch (eDialogType)
		{
		case HpDialogPresentBox.eDIALOG_TYPE.PRESENT_LIST:
			presentedDateTimeTitleText.text = HpLocalizeManager.GetMessage("presentbox/acquisition_date_time").message;
			presentedDateTimeText.text = HpDef.ConvertUnixTimeToString(pPresentData.createdAt, "MM/dd HH:mm");
			receiveLimitedTextParent.SetActive(pPresentData.limitedAt > 0);
			if (pPresentData.limitedAt > 0)
			{
				SetReceiveLimitedText(pPresentData.limitedAt);
			}
			break;
		case HpDialogPresentBox.eDIALOG_TYPE.RECEIVED_HISTORY:
			receiveLimitedTextParent.SetActive(value: false);
			presentedDateTimeTitleText.text = HpLocalizeManager.GetMessage("presentbox/received_date_time").message;
			presentedDateTimeText.text = HpDef.ConvertUnixTimeToString(pPresentData.receivedAt, "MM/dd HH:mm");
			break;
		}
	}

	private void ErrorCheckObject()
	{
	}

	/// <summary>
	/// Shows the largest whole unit of time left. TimeSpan.Days truncates, so 2 hours 30 minutes
	/// left gives 0 days and falls through: 150 minutes is at least 60, so it shows 2 hours, while
	/// 45 minutes left shows 45 minutes. Five days left shows 5 days. Three or fewer whole days,
	/// including the hour and minute cases, turns the text red instead of grey.
	/// </summary>
	private void SetReceiveLimitedText(long lLimitedAt)
	{
		DateTime dateTime = HpDef.ConvertUnixTimeToUTC(HpAPIManager.GetServerTime());
		DateTime dateTime2 = HpDef.ConvertUnixTimeToUTC(lLimitedAt);
		int num = (dateTime2 - dateTime).Days;
		int num2 = num;
		string message = HpLocalizeManager.GetMessage("presentbox/received_limit_day").message;
		if (num <= 0)
		{
			double totalMinutes = (dateTime2 - dateTime).TotalMinutes;
			if (60.0 > totalMinutes)
			{
				num2 = (int)totalMinutes;
				message = HpLocalizeManager.GetMessage("presentbox/received_limit_minutes").message;
			}
			else
			{
				num2 = (int)(dateTime2 - dateTime).TotalHours;
				message = HpLocalizeManager.GetMessage("presentbox/received_limit_hour").message;
			}
		}
		receiveLimitedText.text = string.Format(message, num2);
		string htmlString = "#333333";
		if (3 >= num)
		{
			htmlString = "#eb3d58";
		}
		receiveLimitedText.color = HpDef.CreateColorFromHtmlString(htmlString);
	}

	private void CbPressReceiveButton()
	{
		if (mbrPresentData != null)
		{
			System.Collections.Generic.List<HpResponsePresent> list = new System.Collections.Generic.List<HpResponsePresent>();
			list.Add(mbrPresentData);
			HpDialogPresentBox.I.PrepareReceivedRequest(list);
			// Clearing the stored entry makes further presses do nothing until the row is bound to
			// data again.
			mbrPresentData = null;
		}
	}

	public void CbItemIndexChanged(int itemIndex)
	{
		HpDialogPresentBox.I.SetScrollItemData(itemIndex, this);
	}
}
