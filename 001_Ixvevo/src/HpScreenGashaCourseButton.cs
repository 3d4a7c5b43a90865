/*
 * Sets up one course button on a gasha card and opens the draw confirmation when it is clicked.
 * SetButtonData fills the texts, color, currency icon and enabled state from a course and the
 * owned quantities that HpScreenGasha.I reports. ShowConfirm collects the currency name, type,
 * sprite and quantity from the same instance and hands them to HpDialogGashaConfirm.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pairs a button sprite with a description text color; Apply writes both through SetButtonColor.
/// </summary>
[Serializable]
public class HpScreenGashaCourseButtonColor
{
	public Sprite spriteBtn = null;
	public Color colorText = Color.white;

	public void Apply(HpScreenGashaCourseButton button)
	{
		button.SetButtonColor(spriteBtn, colorText);
	}
}

public class HpScreenGashaCourseButton : MonoBehaviour
{
	public HpButtonEX thisButton;
	public Text descText;
	public Text restText;
	public Text numText;
	public Text paidOnlyText;
	public Text balloonText;
	public Text scoutedText;
	public Text ticketText;
	public Image buttonImage;
	public Image currencyImage;
	public Image grayOut;

	public HpScreenGashaGashaListItem owner;
	[HeaderAttribute("Gasha Course Button Settings")]
	public HpScreenGashaCourseButtonColor[] courseButtonColors;

	public enum eSIZE
	{
		S
		,M
	}
	private HpResponseGashaListCourse mbrCourse;

	// Use this for initialization
	void Start ()
	{
		thisButton.OnClickUp(cbButtonClicked);
	}

	private void cbButtonClicked()
	{
		ShowConfirm();
	}

	public void SetButtonData(HpResponseGashaListCourse course,int index)
	{
		mbrCourse = course;
		HpScreenGashaCurrencyData.eCURRENCY_TYPE sCurrencyType = course.GetCurrencyType();
		int sCurrencyId = course.currencyId;
		bool sGemIsPaidOnly = course.IsGem(true);
		bool sIsTicket = course.IsTicket();
		// buttonColorPattern indexes courseButtonColors directly, so it must be within the array's
		// range.
		int sColorPattern = course.step.buttonColorPattern;

		paidOnlyText.gameObject.SetActive(sGemIsPaidOnly);
		ticketText.gameObject.SetActive(sIsTicket);

		//説明文
		descText.text = mbrCourse.step.text;
		
		//色
		HpScreenGashaCourseButtonColor sColorSetting = GetCourseButtonColorSetting(sColorPattern);
		sColorSetting.Apply(this);
		currencyImage.gameObject.SetActive(!sIsTicket);
		currencyImage.sprite = (HpScreenGasha.I.GetItemSprite(sCurrencyType, sCurrencyId));
		currencyImage.SetNativeSize();
		
		// numText.text serves as its own format string, with {0} replaced by the price, so the
		// placeholder is gone after the first call.
		numText.text = string.Format(numText.text, course.step.price);
		
		var restParent = restText.transform.parent.gameObject;
		// The remaining-count row appears only for limited courses, although its text is always
		// set.
		restParent.SetActive(mbrCourse.IsLimit());
		restText.text = string.Format(HpLocalizeManager.GetMessage("common/rest_count").message, mbrCourse.remainDrawableCount);
		
		scoutedText.gameObject.SetActive(!mbrCourse.drawable);

		//ボタンの有効化、無効化
		int sPossessionNum = HpScreenGasha.I.GetOwnedCurrencyQuantity(sCurrencyType, sCurrencyId);
		// Only producer-point and item courses are checked against holdings; gem and ticket
		// courses are not disabled for a shortfall here. Example: an item price of 10 with 7 owned
		// disables the button.
		bool sProducerPointNotEnough = course.IsProducerPoint() && sPossessionNum < course.step.price;
		bool sItemNotEnough = course.IsItem() && sPossessionNum < course.step.price;
		// A limited course is disabled when it has zero remaining draws.
		bool sLimited = mbrCourse.IsLimit() && !(mbrCourse.remainDrawableCount > 0);
		if(!mbrCourse.drawable || sProducerPointNotEnough || sItemNotEnough || sLimited){
			thisButton.enabled = false;
			grayOut.enabled = true;
			// シーズンレア以下は挑戦可能回数がないときにボタンを無効化したいので、ボタンを消さない
		}
		else{
			thisButton.enabled = true;
			grayOut.enabled = false;
		}

		// The balloon is shown only for non-empty text and is never hidden here, so otherwise it
		// keeps its previous state.
		if(mbrCourse.step.buttonBalloonText != string.Empty){
			balloonText.text = mbrCourse.step.buttonBalloonText;
			balloonText.transform.parent.gameObject.SetActive(true);
		}
	}

	public void SetButtonColor(Sprite spriteThisButton, Color colorDescText)
	{
		buttonImage.sprite = spriteThisButton;
		descText.color = colorDescText;
	}

	/// <summary>
	/// 確認画面を開く
	/// </summary>
	void ShowConfirm()
	{
		// Uses the screen's current gasha, not this button's owner, together with this button's
		// course.
		HpScreenGasha sGasha = HpScreenGasha.I;
		HpResponseGashaListItem sGashaData = sGasha.gashaData[sGasha.currentIndex];
		HpScreenGashaCurrencyData.eCURRENCY_TYPE sCurrencyType = mbrCourse.GetCurrencyType();
		int sQuantity = sGasha.GetOwnedCurrencyQuantity(sCurrencyType, mbrCourse.currencyId);
		string sName = sGasha.GetItemName(mbrCourse);
		string sTypeName = sGasha.GetItemTypeName(mbrCourse);
		Sprite sSprite = sGasha.GetItemSprite(sCurrencyType, mbrCourse.currencyId);
		ShowConfirm(sGashaData, sName, sTypeName, sSprite, sQuantity);
	}

	/// <summary>
	/// 確認画面を開く
	/// </summary>
	void ShowConfirm(HpResponseGashaListItem gashaData, string currencyName, string currencyTypeName, Sprite currencySprite, int possessionNum)
	{
		HpDialogGashaConfirm.SetInputParam(gashaData, mbrCourse, currencyName, currencyTypeName, currencySprite, possessionNum);
		HpDialogGashaConfirm.OpenSuitableDialog();
	}

	HpScreenGashaCourseButtonColor GetCourseButtonColorSetting(int settingId)
	{
		return courseButtonColors[settingId];
	}
}
