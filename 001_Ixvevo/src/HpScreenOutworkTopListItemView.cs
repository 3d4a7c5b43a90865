/*
 * One outwork entry on the top screen. On Start it asks HpScreenOutworkTop.I to fill it for its
 * scroll index. Its setters cover the image, title, condition ticker, time labels, reward and idol
 * lists, and the three state buttons. The outwork state decides what is visible: preparation shows
 * the condition, needed time, reward list and prepare button. Other states show the countdown and
 * the selected idols, with the complete or shortening button matching the state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenOutworkTopListItemView : MonoBehaviour
{
	private void Start()
	{
		this.ErrorCheck();
		HpScreenOutworkTop.I.SetOutWorkItem(this, this.thisItem.itemIndex);
	}

	public void SetOutworkImage(Sprite pOutworkSprite)
	{
		this.outworkImage.sprite = pOutworkSprite;
	}

	public void SetTitle(string pTitle)
	{
		this.title.text = pTitle;
	}

	public void SetCondition(string pCondition)
	{
		this.condition.text = pCondition;
		// The label is widened to its preferred width so the ticker holds the full text.
		this.condition.rectTransform.sizeDelta = new Vector2(this.condition.preferredWidth, this.condition.rectTransform.sizeDelta.y);
		// Text longer than 30 characters scrolls; 30 or fewer stays still.
		bool flag = this.condition.text.Length > 30;
		HpTicker.eTickerMode mode = HpTicker.eTickerMode.Still;
		if (flag)
		{
			mode = HpTicker.eTickerMode.Moving;
		}
		this.conditionTicker.SetTickerMode(mode, false);
	}

	public void SetCompletionTime(string pTitle, string pCompletionTime, bool bIsPrepare)
	{
		this.completionTimeTitle.text = pTitle;
		this.necessaryTime.gameObject.SetActive(bIsPrepare);
		this.timeToCompletion.gameObject.SetActive(!bIsPrepare);
		// Only the label that is visible receives the time text.
		if (bIsPrepare)
		{
			this.necessaryTime.text = pCompletionTime;
		}
		else
		{
			this.timeToCompletion.text = pCompletionTime;
		}
	}

	public HpSimpleList CreateRewardList(int sCount)
	{
		this.rewardList.itemNum = sCount;
		this.rewardList.Create();
		return this.rewardList;
	}

	public HpSimpleList CreateSelectCardList(int sCount)
	{
		this.selectCardList.itemNum = sCount;
		this.selectCardList.Create();
		return this.selectCardList;
	}

	public void SetPreparationButtonCallback(Action cbPreparation)
	{
		this.prepareBtn.OnClickUp(cbPreparation);
	}

	public void SetCompleteButtonCallback(Action cbComplete)
	{
		this.completeBtn.OnClickUp(cbComplete);
	}

	public void SetShorteningButtonCallback(Action cbShortening)
	{
		this.shorteningBtn.OnClickUp(cbShortening);
	}

	public void ToggleButtonState(HpScreenOutworkDomain.eOutworkState eState)
	{
		// At most one button shows; a state other than these three hides all of them.
		this.prepareBtn.gameObject.SetActive(eState == HpScreenOutworkDomain.eOutworkState.PREPARATION);
		this.completeBtn.gameObject.SetActive(eState == HpScreenOutworkDomain.eOutworkState.COMPLETE);
		this.shorteningBtn.gameObject.SetActive(eState == HpScreenOutworkDomain.eOutworkState.SHORTENING);
	}

	public void ToggleDisplayList(HpScreenOutworkDomain.eOutworkState eState)
	{
		// The reward list is toggled through its parent, so its surrounding frame hides with it.
		GameObject gameObject = this.rewardList.transform.parent.gameObject;
		gameObject.SetActive(eState == HpScreenOutworkDomain.eOutworkState.PREPARATION);
		this.selectCardList.gameObject.SetActive(eState != HpScreenOutworkDomain.eOutworkState.PREPARATION);
	}

	public void SetActiveCondition(bool bIsActive)
	{
		this.conditionTicker.transform.parent.gameObject.SetActive(bIsActive);
	}

	private void ErrorCheck()
	{
	}

	private const int c_MAX_REASON_TEXT_LENGTH = 30;

	public HpScrollItem thisItem;

	public Image outworkImage;

	public Text title;

	public Text condition;

	public HpTicker conditionTicker;

	public Text completionTimeTitle;

	public Text necessaryTime;

	public Text timeToCompletion;

	public HpSimpleList rewardList;

	public HpSimpleList selectCardList;

	public HpButtonEX prepareBtn;

	public HpButtonEX completeBtn;

	public HpButtonEX shorteningBtn;
}
