/*
 * Screen for choosing what to produce, with a main-story button and up to two event buttons. Start
 * asks HpScreenProduceSelectGroup whether a quest is in progress and marks it as main or event.
 * That flag decides the progress badges and whether the AP campaign balloon shows. It also decides
 * whether pressing main first asks to cancel running event work. Event buttons come from the
 * accessible events in start order. Which term is shown depends on comparing client time with each
 * event's end, collecting-end and open/close-end times. Update rebuilds the balloon whenever the
 * quest coefficient cache reports a change outside the tutorial.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class HpScreenProduceSelect : MonoBehaviour
{
	public HpSwitchListItem switchListItem;

	[Header("Main Story Button")]
	public HpButtonEX mainStoryButton;
	public UnityEngine.UI.Image mainProgressImage;
	public UnityEngine.UI.Text mainAPTermText;
	public UnityEngine.UI.Text mainAPLabelText;

	[Header("Event Story Button")]
	public HpButtonEX eventStoryButton;
	public UnityEngine.UI.Image buttonImage;
	public UnityEngine.UI.Text termLabelText;
	public UnityEngine.UI.Text termText;
	public UnityEngine.UI.Image eventProgressImage;

	[Header("Sub Event Story Button")]
	public HpButtonEX subEventStoryButton;
	public UnityEngine.UI.Image bannerImage;
	public UnityEngine.UI.Image collectingTextImage;
	public UnityEngine.UI.Image resultTextImage;

	[Header("Tutorial Manager")]
	public HpScreenTutorialProduceSelect produceSelectTutorialManager;

	private bool mbrIsProduceMain = false;
	private bool mbrIsProduceEvent = false;
	/// <summary>
	/// Stays invalid until Start reads the quest in progress; it is used later for the cancel
	/// dialog.
	/// </summary>
	private HpWorkPartQuestInfo mbrQuestInfo = HpWorkPartQuestInfo.c_pInvalid;

	void Start()
	{
		this.switchListItem.OnSwitchInStart = this.cbOnSwitchInStart;

		// プロデュースメイン
		this.mainStoryButton.OnClickUp(this.cbOnClickMainStoryButton);

		// プロデュースイベント
		bool bWorking = HpScreenProduceSelectGroup.I.CheckIsWorkInProgress();
		this.mbrQuestInfo = HpScreenProduceSelectGroup.I.GetQuestInfoInProgress();
		// Both flags stay false when no work is in progress, or when the quest is neither normal
		// nor event.
		if(bWorking && this.mbrQuestInfo.GetQuestType().IsNormal())
		{
			this.mbrIsProduceMain = true;
		}
		else if(bWorking && this.mbrQuestInfo.GetQuestType().IsEvent())
		{
			this.mbrIsProduceEvent = true;
		}
		// The main progress badge is set here; the event badge is shown only inside the first
		// event's running-term branch.
		this.mainProgressImage.gameObject.SetActive(this.mbrIsProduceMain);

		//	各期間の表示制御

		this.SetAPCampaignBalloon();

		// One time snapshot is used for every term comparison below.
		long sCurrentTime = HpDef.GetCurrentClientTime();

		List<HpEventData> events = HpEventContainer.I.GetAccessibleEventByStartOrder();
		
		//	マラソンイベントかサイクルイベントは現在アナウンス可能。
		if(events.Count >= 1)
		{
			// The first event uses eventSprites[0] and the second uses eventSprites[1], so the
			// sprite array must match the event count shown.
			const int		c_EVENT_INDEX	= 0;
			HpResponseEvent	sData			= events[c_EVENT_INDEX].GetData();

			// The handler takes the list element at click time, not a copy.
			this.eventStoryButton.OnClickUp(() => { this.GoToEvent(events[c_EVENT_INDEX]); });
			this.buttonImage.sprite = HpScreenProduceSelectGroup.I.eventSprites[c_EVENT_INDEX];
			this.buttonImage.material = null;
			
			this.termLabelText.gameObject.SetActive(true);
			this.termText.gameObject.SetActive(true);
			
			// Example: if the current time is past endAt but before collectingEndAt, the
			// collecting label is shown with endAt〜collectingEndAt. Once openCloseEndAt has
			// passed, the term objects stay active but no branch sets their text.
			if(sCurrentTime < sData.endAt)
			{
				this.termLabelText.text = HpLocalizeManager.GetMessage("produce/event_term").message;
				this.SetTermText(sData.startAt, sData.endAt);
				
				this.eventProgressImage.gameObject.SetActive(this.mbrIsProduceEvent);
			}
			else if(sCurrentTime < sData.collectingEndAt)
			{
				this.termLabelText.text = HpLocalizeManager.GetMessage("produce/collecting_term").message;
				this.SetTermText(sData.endAt, sData.collectingEndAt);
			}
			else if(sCurrentTime < sData.openCloseEndAt)
			{
				this.termLabelText.text = HpLocalizeManager.GetMessage("produce/result_term").message;
				this.SetTermText(sData.collectingEndAt, sData.openCloseEndAt);
			}
		}

		//	連続開催対応版

		if(events.Count >= 2)
		{
			const int		c_EVENT_INDEX	= 1;
			HpResponseEvent	sData			= events[c_EVENT_INDEX].GetData();

			this.subEventStoryButton.OnClickUp(() => { this.GoToEvent(events[c_EVENT_INDEX]); });
			// The sub button is turned on only when a second event exists.
			this.subEventStoryButton.gameObject.SetActive(true);
			this.bannerImage.sprite = HpScreenProduceSelectGroup.I.eventSprites[c_EVENT_INDEX];

			//	開催中は何も表示しない
			if(sCurrentTime >= sData.endAt)
			{
				if(sCurrentTime < sData.collectingEndAt)
				{
					this.collectingTextImage.gameObject.SetActive(true);
				}
				else if(sCurrentTime < sData.openCloseEndAt)
				{
					this.resultTextImage.gameObject.SetActive(true);
				}
			}
		}

		HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.PRODUCE, this.gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0015_STORY, true);

		this.produceSelectTutorialManager.TutorialCheck();
	}

	void Update()
	{
		// Polled every frame; ResetData is called before the balloon is rebuilt.
		if(!HpTutorialManager.IsInTutorial()
		&&  HpAPICacheData.GetQuestCoefficientsCache().CheckUpdate())
		{
			HpAPICacheData.GetQuestCoefficientsCache().ResetData();
			this.SetAPCampaignBalloon();
		}
	}

	private void cbOnSwitchInStart()
	{
		this.SetAPCampaignBalloon();
	}

	private void cbOnClickBackButton()
	{
		HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}

	/// <summary>
	/// When event work is in progress, main is reached only after the user confirms and the work is
	/// deleted; otherwise GoToMain runs at once.
	/// </summary>
	private void cbOnClickMainStoryButton()
	{
		// イベントのプロデュース中なら中断を確認する
		if(this.mbrIsProduceEvent )
		{
			HpWorkPartCancelPack sCancelPack = this.mbrQuestInfo.GetQuestType().GetWorkCancelPack(HpDef.eCANCEL_WORK_SCENE.PRODUCE_SELECT);

			//	メッセージ文字置き換える

			HpResponseEvent	sResponseEventForTitle = this.mbrQuestInfo.FindResponseEvent();

			// The localized message is formatted with the event title as its first argument.
			HpDialogMessageWindow.SetTexts(string.Empty, string.Format(HpLocalizeManager.GetMessage(sCancelPack.pMessageCode).message, sResponseEventForTitle.title));

			HpDialogCommonWindowBase.AddButton(true, "common/button_yes", () =>
			{
				HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
				HpScreenWorkGroup.Delete(
					() =>
					{
						// Clears the event flag and badge before GoToMain, closes the dialog, and
						// hides the loading overlay last.
						this.mbrIsProduceEvent = false;
						this.eventProgressImage.gameObject.SetActive(false);

						HpDialogCommonWindowBase.Close();
						this.GoToMain();
						HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
					});
			});

			HpUIManager.ReqDialog(sCancelPack.eDialog);
		}
		else
		{
			// プロデュースメイン
			this.GoToMain();
		}
	}

	/// <summary>
	/// Hidden during the tutorial, while main work is in progress, or when no coefficient is
	/// active; hiding acts on the parent of the term text.
	/// </summary>
	private void SetAPCampaignBalloon()
	{
		//	スタミナ消費キャンペーン中なら表示

		if(!HpTutorialManager.IsInTutorial()
		&& !this.mbrIsProduceMain
		&&  HpAPICacheData.GetQuestCoefficientsCache().IsCoefficientCurrentlyAvailable())
		{
			this.mainAPTermText.transform.parent.gameObject.SetActive(true);
			this.mainAPTermText.text = string.Format(
				HpLocalizeManager.GetMessage("common/expiration_date_format").message,
				HpAPICacheData.GetQuestCoefficientsCache().GetCurrentEndAtString());
			this.mainAPLabelText.text = HpLocalizeManager.GetMessage("common/stamina_cost").message + " " + HpAPICacheData.GetQuestCoefficientsCache().GetCurrentFractionString();
		}
		else
		{
			//	何もないときは非表示
			this.mainAPTermText.transform.parent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Unix times become local dates as MM/dd joined by 〜, for example 04/01〜04/15.
	/// </summary>
	private void SetTermText(long lStartAt, long lEndAt)
	{
		DateTime	sStartDateTime	= HpDef.ConvertUnixTimeToLocalTime(lStartAt);
		DateTime	sEndDateTime	= HpDef.ConvertUnixTimeToLocalTime(lEndAt);

		string	sStartDate	= HpDef.FormatDateToString(sStartDateTime, "MM/dd");
		string	sEndDate	= HpDef.FormatDateToString(sEndDateTime, "MM/dd");

		this.termText.text = sStartDate + "〜"  + sEndDate;
	}

	private void GoToMain()
	{
		// A main quest in progress goes straight to the WORK screen; otherwise the switch list
		// moves by -1.
		if(this.mbrIsProduceMain)
		{
			HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.WORK, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
		}
		else
		{
			this.switchListItem.SwitchScreen(-1);
		}
	}

	private void GoToEvent(HpEventData eventData)
	{
		// Only marathon and cycle events navigate; any other type leaves the click with no effect.
		if(eventData.GetEventType() == eEVENT_TYPE.MARATHON)
		{
			HpScreenMarathonEvent.SetInputParam(eventData.GetData().id);
			HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MARATHON_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
		}
		else if(eventData.GetEventType() == eEVENT_TYPE.CYCLE)
		{
			HpScreenCycleEvent.SetInputParam(eventData.GetData().id);
			HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.CYCLE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
		}
	}
}
