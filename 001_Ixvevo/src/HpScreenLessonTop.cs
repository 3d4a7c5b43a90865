/*
 * Lets the player choose how many levels to add to one card, shows the resulting stats and
 * produce-point cost, and then runs the lesson. Awake registers CbOnLoading, which reads the card
 * stored by SetInputParam and starts three asynchronous loads. UpdateLoadingProgress ends loading
 * once all three have reported back. Start builds the level table for the card's rarity and wires
 * the buttons. Level changes go through UpdateStatusText, which clamps the chosen amount to what
 * the player can afford and what the card allows. Starting a lesson drives LessonStartProcess, a
 * state machine in which every animation or API callback sets the next state and calls the method
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenLessonTop : MonoBehaviour
{
	/// <summary>
	/// Delay before a press counts as a hold; it is also the starting value of the hold timer, so
	/// the hold is counted from the press itself.
	/// </summary>
	private const float c_HOLD_START_SECOND = 0.2f;

	/// <summary>
	/// Once a hold has lasted longer than this many seconds in total, repeats switch to the boost
	/// interval.
	/// </summary>
	private const float c_HOLD_BOOST_SECOND = 1f;

	private const float c_HOLD_EVENT_INTERVAL_DEFAULT = 0.1f;

	/// <summary>
	/// At most one step fires per frame, so at low frame rates the boosted rate is limited by the
	/// frame rate.
	/// </summary>
	private const float c_HOLD_EVENT_INTERVAL_BOOST = 0.02f;

	private const string c_LOG_HEADER = "[HpScreenLessonTop] ";

	private const string c_SCREEN_NAME = "Lesson";

	private const int c_LEVEL_LOWER_BOUND = 0;

	private const int c_PROGRESS_MAX = 3;

	private const string c_pANIMATION_KEY_UI_TOP_IN = "ui_top_in";

	private const string c_pANIMATION_KEY_UI_TOP_OUT = "ui_top_out";

	private const string c_pANIMATION_KEY_UI_BOTTOM_IN = "ui_bottom_in";

	private const string c_pANIMATION_KEY_UI_BOTTOM_OUT = "ui_bottom_out";

	private const string c_pANIMATION_KEY_LESSON_CARD = "lesson_card_01";

	private const string c_pANIMATION_KEY_LESSON_CARD_02 = "lesson_card_02";

	private const string c_pANIMATION_KEY_LEVEL_MAX_01 = "lesson_card_max_01";

	private const string c_pANIMATION_KEY_LEVEL_MAX_02 = "lesson_card_max_02";

	private const string c_pANIMATION_KEY_LEVEL_MAX_03 = "lesson_card_max_03";

	[SerializeField]
	private Image imageIdol;

	[SerializeField]
	private Image imageCardRarity;

	[SerializeField]
	private List<Sprite> imageRarityIcons = new List<Sprite>();

	[SerializeField]
	private List<Sprite> imageRarityPlusIcons = new List<Sprite>();

	[SerializeField]
	private Text textCardName;

	[SerializeField]
	private Text textCurrentVocal;

	[SerializeField]
	private Text textUpVocal;

	[SerializeField]
	private Text textCurrentDance;

	[SerializeField]
	private Text textUpDance;

	[SerializeField]
	private Text textCurrentVisual;

	[SerializeField]
	private Text textUpVisual;

	[SerializeField]
	private Text textCurrentProducePoint;

	[SerializeField]
	private Text textUseProducePoint;

	[SerializeField]
	private HpButtonEX buttonLevelUp;

	[SerializeField]
	private HpButtonEX buttonLevelDown;

	[SerializeField]
	private HpButtonEX buttonLessonStart;

	[SerializeField]
	private Text textMaxLevel;

	[SerializeField]
	private Text textUpLevel;

	/// <summary>
	/// Serialized, but InitGUI overwrites it from user data and the lesson response replaces it
	/// again.
	/// </summary>
	[SerializeField]
	private int currentProducePoint;

	[SerializeField]
	private GameObject particleLevelUp;

	[SerializeField]
	private Transform headerParent;

	[SerializeField]
	private HpButtonEX buttonAnimationSkip;

	[SerializeField]
	private HpUnityAnimation animUIHeader;

	[SerializeField]
	private HpUnityAnimation animUIPanel;

	[SerializeField]
	private HpUnityAnimation[] animStartEffect;

	[SerializeField]
	private HpUnityAnimation animLessonCompText;

	[SerializeField]
	private Image background;

	/// <summary>
	/// Levels the player has chosen to add on top of the card's current level; UpdateStatusText
	/// keeps it clamped to the upper bound.
	/// </summary>
	private int mbrAddLevelNum;

	private HpUserCard mbrThisCard;

	private HpMasterCard mbrThisCardMaster;

	/// <summary>
	/// Maps level number to its master entry, for the card's rarity only; CalcLevelUpperBound
	/// expects keys 1 through Count.
	/// </summary>
	private Dictionary<int, HpMasterCardLevel> mbrMasterCardLevel = new Dictionary<int, HpMasterCardLevel>();

	/// <summary>
	/// Cost of the currently selected level-up; it is sent as-is in the lesson request.
	/// </summary>
	private int mbrUseProducePoint;

	private HpScreenLessonTop.PROCESS_LESSON_STATE mbrLessonState;

	private bool mbrIsLevelButtonHold;

	/// <summary>
	/// Either CbLevelUp or CbLevelDown, depending on which button started the hold; CheckButtonHold
	/// repeats it.
	/// </summary>
	private Action mbrCbButtonHold;

	private float mbrHoldTimerTotal;

	private float mbrHoldEventInterval = HpScreenLessonTop.c_HOLD_EVENT_INTERVAL_DEFAULT;

	private float mbrHoldEventTimer;

	private int mbrProducePointAfter;

	private int mbrAfterVocal;

	private int mbrAfterDance;

	private int mbrAfterVisual;

	private bool mbrIsInAnimation;

	private bool mbrSkip;

	/// <summary>
	/// Animation states that CbAnimationSkip fast-forwards; each animated lesson state refills this
	/// list.
	/// </summary>
	private List<AnimationState> mbrPlayingAnimationStates = new List<AnimationState>();

	/// <summary>
	/// Most levels the player can add right now, limited both by the card's max level and by the
	/// produce points available.
	/// </summary>
	private int mbrLevelUpperBound;

	private int mbrCardMaxLevel;

	/// <summary>
	/// Counts finished loads from CbOnLoading; loading ends when it reaches 3.
	/// </summary>
	private int mbrFinishAPICount;

	private List<HpDescriptionSet> mbrDescriptionSetList;

	private GameObject mbrGlobalMenuOjbect;

	private HpResponseClearedMissions mbrResClearedMission;

	/// <summary>
	/// Static so that the caller can hand over the card before this screen object exists.
	/// </summary>
	private static HpUserCard s_UserCard = null;

	private void Awake()
	{
		HpLoadingManager.SetLoadingProcessOnAwake(new Action(this.CbOnLoading), true);
	}

	private void Start()
	{
		this.Init();
	}

	private void Update()
	{
		this.CheckButtonHold();
	}

	private void Init()
	{
		this.CheckInitObjects();
		// Needs mbrThisCard, which is assigned in CbOnLoading.
		int sRarity = this.mbrThisCard.GetMasterCard().rarity;
		Dictionary<int, HpMasterCardLevel> masterData = HpMasterManager.GetMasterData<HpMasterCardLevel>();
		// ToDictionary throws if the rarity has two entries for the same level.
		this.mbrMasterCardLevel = (from pLevel in masterData.Values
		where pLevel.rarity == sRarity
		select pLevel).ToDictionary((HpMasterCardLevel pLevel) => pLevel.level, (HpMasterCardLevel pLevel) => pLevel);
		this.InitGUI();
		HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.BGM, base.gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0008_TRAININGMENU, true, 0L, 0.3f);
		if (!HpTutorialManager.IsInTutorial())
		{
			HpCheckWhetherFirstVisit.ShowRuleIfFirstVisit(HpScreenLessonTop.c_SCREEN_NAME, this.mbrDescriptionSetList);
		}
	}

	private void CheckInitObjects()
	{
	}

	private void InitGUI()
	{
		HpUIScreenTitle.Load(this.headerParent, HpLocalizeManager.GetMessage("lesson/header_title").message, new Action(this.CbBack), HpDef.eSCREEN_TITLE_TYPE.STANDARD);
		HpUIScreenHeader.Load(this.headerParent, HpDef.eHEADER_TYPE.SHOP, null);
		this.mbrGlobalMenuOjbect = HpGlobalMenu.Load(base.transform, null).gameObject;
		this.currentProducePoint = HpUserData.GetUserDataCommon().producePoint;
		// The bound has to be known before UpdateStatusText, which clamps against it.
		this.CalcLevelUpperBound();
		this.UpdateStatusText();
		this.mbrAfterVocal = this.mbrThisCard.CalculateVocal(this.mbrThisCard.level);
		this.mbrAfterDance = this.mbrThisCard.CalculateDance(this.mbrThisCard.level);
		this.mbrAfterVisual = this.mbrThisCard.CalculateVisual(this.mbrThisCard.level);
		this.mbrCardMaxLevel = this.mbrThisCard.CalculateMaxLevel();
		this.textMaxLevel.text = this.mbrCardMaxLevel.ToString();
		this.textUpLevel.text = (this.mbrThisCard.level + this.mbrAddLevelNum).ToString();
		this.textCurrentVocal.text = this.mbrAfterVocal.ToString();
		this.textCurrentDance.text = this.mbrAfterDance.ToString();
		this.textCurrentVisual.text = this.mbrAfterVisual.ToString();
		this.imageCardRarity.sprite = this.GetRarityImage();
		this.imageCardRarity.SetNativeSize();
		// Sets the layout's minimum width to the icon's native width so the layout keeps room for
		// it.
		LayoutElement component = this.imageCardRarity.GetComponent<LayoutElement>();
		component.minWidth = this.imageCardRarity.sprite.rect.width;
		this.textCardName.text = this.mbrThisCardMaster.GetFormattedOneLinedName(this.mbrThisCard.isChanged);
		this.textCurrentProducePoint.text = this.currentProducePoint.ToString();
		// Starts disabled because no levels have been added yet.
		this.SetButtonEnabled(this.buttonLevelDown, false);
		this.buttonLevelUp.OnClickDown(new Action(this.CbLevelUp));
		// Holding past the start delay switches on the repeat handled in CheckButtonHold.
		this.buttonLevelUp.OnHold((double)HpScreenLessonTop.c_HOLD_START_SECOND, new Action(this.CbLevelUpButtonHold));
		this.buttonLevelDown.OnClickDown(new Action(this.CbLevelDown));
		this.buttonLevelDown.OnHold((double)HpScreenLessonTop.c_HOLD_START_SECOND, new Action(this.CbLevelDownButtonHold));
		this.buttonLessonStart.OnClickUp(new Action(this.CbLessonStart));
		this.buttonAnimationSkip.gameObject.SetActive(false);
		this.buttonAnimationSkip.OnClickUp(new Action(this.CbAnimationSkip));
	}

	private void SetButtonEnabled(HpButtonEX pButton, bool bEnabled)
	{
		pButton.enabled = bEnabled;
		pButton.SwitchToggle(bEnabled);
	}

	private void UpdateStatusText()
	{
		// Clamping here lets CbLevelUp and CbLevelDown step past a bound without breaking
		// anything; for example, with a bound of 5, a value of 6 becomes 5.
		this.mbrAddLevelNum = Mathf.Clamp(this.mbrAddLevelNum, 0, this.mbrLevelUpperBound);
		int num = this.mbrThisCard.level + this.mbrAddLevelNum;
		this.mbrAfterVocal = this.mbrThisCard.CalculateVocal(num);
		this.mbrAfterDance = this.mbrThisCard.CalculateDance(num);
		this.mbrAfterVisual = this.mbrThisCard.CalculateVisual(num);
		this.textUpLevel.text = num.ToString();
		this.textUpVocal.text = this.mbrAfterVocal.ToString();
		this.textUpDance.text = this.mbrAfterDance.ToString();
		this.textUpVisual.text = this.mbrAfterVisual.ToString();
		if (this.mbrThisCard.level < num)
		{
			// Treats the table's exp as the total needed to reach a level. For example, if level
			// 15 needs 1200 and the card holds 900, the cost is 300. A missing level throws.
			this.mbrUseProducePoint = this.mbrMasterCardLevel[num].exp;
			this.mbrUseProducePoint -= this.mbrThisCard.exp;
		}
		else
		{
			this.mbrUseProducePoint = 0;
		}
		this.textUseProducePoint.text = this.mbrUseProducePoint.ToString();
		bool bAtUpperBound = this.mbrAddLevelNum >= this.mbrLevelUpperBound;
		bool bEnabled = this.IsLowerBound();
		bool bOverUpperBound = this.mbrAddLevelNum > this.mbrLevelUpperBound;
		this.SetButtonEnabled(this.buttonLevelUp, !bAtUpperBound);
		this.SetButtonEnabled(this.buttonLevelDown, !bEnabled);
		// Lesson start is enabled only when at least one level has been added.
		this.SetButtonEnabled(this.buttonLessonStart, !bEnabled && !bOverUpperBound);
	}

	/// <summary>
	/// Runs every frame and only does anything while a hold is active. It accumulates the time
	/// since the last step and the total time held.
	/// </summary>
	private void CheckButtonHold()
	{
		if (!this.mbrIsLevelButtonHold)
		{
			return;
		}
		this.mbrHoldEventTimer += Time.deltaTime;
		this.mbrHoldTimerTotal += Time.deltaTime;
		if (Input.GetMouseButton(0))
		{
			// Once the boost applies, it stays on until release, because only the release branch
			// resets the interval.
			if (this.mbrHoldTimerTotal > HpScreenLessonTop.c_HOLD_BOOST_SECOND)
			{
				this.mbrHoldEventInterval = HpScreenLessonTop.c_HOLD_EVENT_INTERVAL_BOOST;
			}
			if (this.mbrHoldEventTimer > this.mbrHoldEventInterval)
			{
				this.mbrHoldEventTimer = 0f;
				this.mbrCbButtonHold.Invoke();
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			// The hold ends on the frame the mouse button is released. The total time is not reset
			// here, because the next hold callback sets it again.
			this.mbrIsLevelButtonHold = false;
			this.mbrHoldEventTimer = 0f;
			this.mbrHoldEventInterval = HpScreenLessonTop.c_HOLD_EVENT_INTERVAL_DEFAULT;
		}
	}

	private bool IsLowerBound()
	{
		return this.mbrAddLevelNum <= 0;
	}

	private bool IsUpperBound()
	{
		return this.mbrAddLevelNum >= this.mbrLevelUpperBound;
	}

	private void CbOnLoading()
	{
		// Assumes SetInputParam has stored a card; it is dereferenced straight away.
		this.mbrThisCard = HpScreenLessonTop.s_UserCard;
		this.mbrThisCardMaster = HpMasterManager.GetMasterDataCard()[this.mbrThisCard.cardId];
		HpMasterCardCostume cardCostumeFromUserCard = HpDef.GetCardCostumeFromUserCard(HpScreenLessonTop.s_UserCard);
		// These three requests are counted by UpdateLoadingProgress, and each callback reports
		// exactly once.
		cardCostumeFromUserCard.GetSpriteFullScreen(delegate(Sprite sprite)
		{
			this.imageIdol.sprite = sprite;
			this.imageIdol.SetNativeSize();
			this.UpdateLoadingProgress();
		});
		HpDescriptionSet.CreateList(HpDescriptionSet.eDESCRIPTION_TYPE.LESSON, delegate(List<HpDescriptionSet> pDescriptionList)
		{
			this.mbrDescriptionSetList = pDescriptionList;
			this.UpdateLoadingProgress();
		});
		HpDef.GetMypageSprite(delegate(Sprite pSprite)
		{
			this.background.sprite = pSprite;
			this.background.SetNativeSize();
			this.UpdateLoadingProgress();
		});
	}

	private void UpdateLoadingProgress()
	{
		this.mbrFinishAPICount++;
		// Progress goes 1/3, 2/3 and then 3/3, and the third call also ends loading.
		HpLoadingManager.SetProgress((float)this.mbrFinishAPICount, 3f);
		if (this.mbrFinishAPICount >= 3)
		{
			HpLoadingManager.EndLoading();
		}
	}

	private void CbLevelUpButtonHold()
	{
		// Starts the total at the hold delay that has already passed, so the boost begins about 1
		// s after the press.
		this.mbrHoldTimerTotal = HpScreenLessonTop.c_HOLD_START_SECOND;
		this.mbrIsLevelButtonHold = true;
		this.mbrCbButtonHold = new Action(this.CbLevelUp);
	}

	private void CbLevelDownButtonHold()
	{
		this.mbrHoldTimerTotal = HpScreenLessonTop.c_HOLD_START_SECOND;
		this.mbrIsLevelButtonHold = true;
		this.mbrCbButtonHold = new Action(this.CbLevelDown);
	}

	private void CbLevelDown()
	{
		// The sound plays only when a step is actually possible; the decrement below still runs
		// and is clamped back.
		if (!this.IsLowerBound())
		{
			HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_005, false, false, 0f, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f);
		}
		this.mbrAddLevelNum--;
		this.UpdateStatusText();
	}

	private void CbLevelUp()
	{
		if (!this.IsUpperBound())
		{
			HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_005, false, false, 0f, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f);
		}
		this.mbrAddLevelNum++;
		this.UpdateStatusText();
	}

	private void CbLessonStart()
	{
		// Locks level selection so that mbrUseProducePoint cannot change while the request is in
		// flight.
		this.SetButtonEnabled(this.buttonLevelUp, false);
		this.SetButtonEnabled(this.buttonLevelDown, false);
		this.SetButtonEnabled(this.buttonLessonStart, false);
		this.mbrLessonState = HpScreenLessonTop.PROCESS_LESSON_STATE.ANIMATION_UI_OUT;
		this.LessonStartProcess();
	}

	/// <summary>
	/// Skipping is ignored in the last three animated states. Otherwise it jumps each tracked
	/// animation to its end, and ANIMATION_EFFECT reads mbrSkip. During UI_OUT or the API states
	/// the list is empty, so only the flag is set.
	/// </summary>
	private void CbAnimationSkip()
	{
		if (this.mbrLessonState == HpScreenLessonTop.PROCESS_LESSON_STATE.ANIMATION_UI_IN)
		{
			return;
		}
		if (this.mbrLessonState == HpScreenLessonTop.PROCESS_LESSON_STATE.ANIMATION_LESSON_COMPLETE)
		{
			return;
		}
		if (this.mbrLessonState == HpScreenLessonTop.PROCESS_LESSON_STATE.ANIMATION_LEVEL_MAX)
		{
			return;
		}
		for (int i = 0; i < this.mbrPlayingAnimationStates.Count; i++)
		{
			this.mbrPlayingAnimationStates[i].time = this.mbrPlayingAnimationStates[i].length;
		}
		this.mbrSkip = true;
	}

	private void CbBack()
	{
		// Leaving is blocked from UI_OUT until UI_IN clears the flag.
		if (this.mbrIsInAnimation)
		{
			return;
		}
		HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.CARD_DETAIL, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}

	private void LessonStartProcess()
	{
		// The normal order is UI_OUT, REQUEST_LESSON_API, REQUEST_MISSION_API, ANIMATION_EFFECT,
		// LESSON_COMPLETE, then LEVEL_MAX only if the card reached its max level, then UI_IN,
		// ending in NONE.
		switch (this.mbrLessonState)
		{
		case HpScreenLessonTop.PROCESS_LESSON_STATE.ANIMATION_UI_OUT:
		{
			this.buttonAnimationSkip.gameObject.SetActive(true);
			this.mbrIsInAnimation = true;
			this.animUIHeader.Reset();
			// The header animation has no callback; only the panel animation's completion moves
			// the sequence on.
			this.animUIHeader.Play(null, "ui_top_out");
			this.animUIPanel.Reset();
			this.animUIPanel.Play(delegate
			{
				this.mbrLessonState = HpScreenLessonTop.PROCESS_LESSON_STATE.REQUEST_LESSON_API;
				this.LessonStartProcess();
			}, "ui_bottom_out");
			this.mbrGlobalMenuOjbect.SetActive(false);
			return;
		}
		case HpScreenLessonTop.PROCESS_LESSON_STATE.REQUEST_LESSON_API:
		{
			HpRequestDoLesson hpRequestDoLesson = new HpRequestDoLesson
			{
				user_id = HpDef.GetUserID(),
				userCardId = this.mbrThisCard.id,
				producePoint = this.mbrUseProducePoint
			};
			// This dialog stays up across both requests and is hidden in the mission callback.
			HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
			HpAPIManager.ReqAPI<HpResponseDoLesson>(HpAPIDef.eAPITYPE.DO_LESSON, delegate(HpResponseDoLesson pRes)
			{
				// The server's point total and card level and exp replace the local values. The
				// shared user data is updated as well.
				this.mbrProducePointAfter = pRes.user.point.quantity;
				this.currentProducePoint = this.mbrProducePointAfter;
				HpUserData.GetUserDataCommon().producePoint = this.currentProducePoint;
				this.textCurrentProducePoint.text = this.currentProducePoint.ToString();
				this.mbrThisCard.level = pRes.user.card.level;
				this.mbrThisCard.exp = pRes.user.card.exp;
				this.textCurrentVocal.text = this.mbrThisCard.CalculateVocal(this.mbrThisCard.level).ToString();
				this.textCurrentDance.text = this.mbrThisCard.CalculateDance(this.mbrThisCard.level).ToString();
				this.textCurrentVisual.text = this.mbrThisCard.CalculateVisual(this.mbrThisCard.level).ToString();
				this.mbrLessonState = HpScreenLessonTop.PROCESS_LESSON_STATE.REQUEST_MISSION_API;
				this.LessonStartProcess();
			}, hpRequestDoLesson, null, null);
			return;
		}
		case HpScreenLessonTop.PROCESS_LESSON_STATE.REQUEST_MISSION_API:
		{
			HpAPIManager.ReqAPI<HpResponseClearedMissions>(HpAPIDef.eAPITYPE.MISSIONS_REWARDS, delegate(HpResponseClearedMissions pRes)
			{
				this.mbrResClearedMission = pRes;
				HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
				this.mbrLessonState = HpScreenLessonTop.PROCESS_LESSON_STATE.ANIMATION_EFFECT;
				this.LessonStartProcess();
			}, null, null, null);
			return;
		}
		case HpScreenLessonTop.PROCESS_LESSON_STATE.ANIMATION_EFFECT:
		{
			// Set by CbAnimationSkip during earlier states; it skips the effect entirely.
			if (this.mbrSkip)
			{
				this.mbrLessonState = HpScreenLessonTop.PROCESS_LESSON_STATE.ANIMATION_LESSON_COMPLETE;
				this.LessonStartProcess();
				return;
			}
			string uniqueKey = string.Empty;
			// Compares the level returned by the server with the max level worked out in InitGUI,
			// to pick the max-level variant.
			if (this.mbrThisCard.level >= this.mbrCardMaxLevel)
			{
				uniqueKey = "lesson_card_max_01";
			}
			else
			{
				uniqueKey = "lesson_card_01";
			}
			this.animLessonCompText.Reset();
			this.animLessonCompText.Play(delegate
			{
				this.mbrLessonState = HpScreenLessonTop.PROCESS_LESSON_STATE.ANIMATION_LESSON_COMPLETE;
				this.LessonStartProcess();
			}, uniqueKey);
			this.mbrPlayingAnimationStates.Clear();
			this.mbrPlayingAnimationStates.Add(this.animLessonCompText.objAnim[uniqueKey]);
			int i = 0;
			int num = this.animStartEffect.Length;
			while (i < num)
			{
				HpUnityAnimation hpUnityAnimation = this.animStartEffect[i];
				hpUnityAnimation.Reset();
				// The start effects have no callback, so only the completion text decides when the
				// state advances.
				hpUnityAnimation.Play(null, null);
				this.mbrPlayingAnimationStates.Add(hpUnityAnimation.objAnim[hpUnityAnimation.objAnim.clip.name]);
				i++;
			}
			return;
		}
		case HpScreenLessonTop.PROCESS_LESSON_STATE.ANIMATION_LESSON_COMPLETE:
		{
			this.animLessonCompText.Reset();
			string uniqueKey2 = string.Empty;
			// Captured by the callback below, which is why the next state is chosen before Play.
			HpScreenLessonTop.PROCESS_LESSON_STATE next = HpScreenLessonTop.PROCESS_LESSON_STATE.NONE;
			if (this.mbrThisCard.level >= this.mbrCardMaxLevel)
			{
				uniqueKey2 = "lesson_card_max_02";
				next = HpScreenLessonTop.PROCESS_LESSON_STATE.ANIMATION_LEVEL_MAX;
			}
			else
			{
				uniqueKey2 = "lesson_card_02";
				next = HpScreenLessonTop.PROCESS_LESSON_STATE.ANIMATION_UI_IN;
			}
			this.animLessonCompText.Play(delegate
			{
				this.mbrLessonState = next;
				this.LessonStartProcess();
			}, uniqueKey2);
			this.mbrPlayingAnimationStates.Clear();
			this.mbrPlayingAnimationStates.Add(this.animLessonCompText.objAnim[uniqueKey2]);
			return;
		}
		// Reached only when the card has hit its max level. It plays one more text animation
		// before returning the UI.
		case HpScreenLessonTop.PROCESS_LESSON_STATE.ANIMATION_LEVEL_MAX:
			this.animLessonCompText.Reset();
			this.animLessonCompText.Play(delegate
			{
				this.mbrLessonState = HpScreenLessonTop.PROCESS_LESSON_STATE.ANIMATION_UI_IN;
				this.LessonStartProcess();
			}, "lesson_card_max_03");
			this.mbrPlayingAnimationStates.Clear();
			this.mbrPlayingAnimationStates.Add(this.animLessonCompText.objAnim["lesson_card_max_03"]);
			return;
		case HpScreenLessonTop.PROCESS_LESSON_STATE.ANIMATION_UI_IN:
			this.mbrPlayingAnimationStates.Clear();
			this.animUIHeader.Reset();
			this.animUIHeader.Play(null, "ui_top_in");
			this.animUIPanel.Reset();
			this.animUIPanel.Play(null, "ui_bottom_in");
			// Resets the selection. The bound is then recalculated from the new level and
			// remaining points.
			this.mbrAddLevelNum = 0;
			this.mbrUseProducePoint = 0;
			this.textUseProducePoint.text = this.mbrUseProducePoint.ToString();
			this.CalcLevelUpperBound();
			this.mbrLessonState = HpScreenLessonTop.PROCESS_LESSON_STATE.NONE;
			// Level down stays disabled from CbLessonStart, which matches an added amount of 0.
			this.SetButtonEnabled(this.buttonLevelUp, !this.IsUpperBound());
			this.SetButtonEnabled(this.buttonLessonStart, false);
			this.mbrIsInAnimation = false;
			this.buttonAnimationSkip.gameObject.SetActive(false);
			this.mbrGlobalMenuOjbect.SetActive(true);
			this.mbrSkip = false;
			// Uses the response stored in REQUEST_MISSION_API, which always runs before this
			// state.
			this.mbrResClearedMission.ReqMissionAchieveDialog();
			return;
		default:
			return;
		}
	}

	private void CalcLevelUpperBound()
	{
		// Starts from the max-level cap, then lowers it to the first level the player cannot
		// afford.
		this.mbrLevelUpperBound = this.mbrThisCard.CalculateMaxLevel() - this.mbrThisCard.level;
		for (int i = 0; i < this.mbrMasterCardLevel.Count; i++)
		{
			int num = i + 1;
			// Affordability counts produce points plus the card's current exp. Example: level 10
			// with exp 900 and 500 points gives 1400. If level 13 is the first that needs more
			// than that, the bound is 13 - 10 - 1 = 2.
			if (this.mbrMasterCardLevel[num].exp > this.currentProducePoint + this.mbrThisCard.exp)
			{
				this.mbrLevelUpperBound = this.mbrMasterCardLevel[num].level - this.mbrThisCard.level - 1;
				break;
			}
			// Stops at the cap, so levels above the max level are never checked.
			if (this.mbrMasterCardLevel[num].level >= this.mbrLevelUpperBound + this.mbrThisCard.level)
			{
				break;
			}
		}
	}

	private Sprite GetRarityImage()
	{
		int rarity = this.mbrThisCardMaster.rarity;
		// Rarity indexes the sprite lists directly, so each list needs an entry at every rarity
		// value used.
		if (this.mbrThisCard.isChanged)
		{
			return this.imageRarityPlusIcons[rarity];
		}
		return this.imageRarityIcons[rarity];
	}

	public static void SetInputParam(HpUserCard pUserCard)
	{
		// Has to be called before this screen loads; CbOnLoading reads it.
		HpScreenLessonTop.s_UserCard = pUserCard;
	}

	/// <summary>
	/// States of the lesson sequence in LessonStartProcess; NONE means idle.
	/// </summary>
	private enum PROCESS_LESSON_STATE
	{
		NONE,
		ANIMATION_UI_OUT,
		REQUEST_LESSON_API,
		REQUEST_MISSION_API,
		ANIMATION_EFFECT,
		ANIMATION_LESSON_COMPLETE,
		ANIMATION_LEVEL_MAX,
		ANIMATION_UI_IN
	}
}
