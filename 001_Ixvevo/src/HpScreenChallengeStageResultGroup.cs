/*
 * Shows the result screen after a challenge stage and picks the follow-up sub-screen from its
 * outcome. Caller code must store the stage data with SetInputParam before this object wakes,
 * since every step reads that static field. Awake hands cbLoading to the loading manager. On its
 * first run, cbLoading starts three asynchronous loads: the performance idol sprite, the focus
 * idol sprite and the background. Each completion calls UpdateProcess. Once all three have
 * reported and the UI is idle, cbLoading passes the sprites and data to the matching sub-screen,
 * switches to it and ends loading.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class HpScreenChallengeStageResultGroup : MonoBehaviour
{
	private enum eLOADING_PROCESS
	{
		LOAD_PERFORMANCE_CARD,
		WAIT_PERFORMANCE_CARD,
		END
	}
	
	/// <summary>
	/// Each value is cast to int and passed to switchList.SetIndex: CONTINUATION is 0,
	/// COMPLETION_SCORE is 1 and COMPLETION_EXP is 2.
	/// </summary>
	public enum eSCREEN_INDEX
	{
		CONTINUATION,
		COMPLETION_SCORE,
		COMPLETION_EXP,
	}
	
	
	/// <summary>
	/// Static so it can be filled before the screen exists. It is cleared in OnDestroy, so each
	/// visit needs a fresh SetInputParam call.
	/// </summary>
	public static HpChallengeStageDataSet s_STAGE_DATA_SET = null;

	public HpScreen thisScreen;
	public HpSwitchList switchList;
	public GameObject bgGrayoutImage;
	public Image headerImage;
	public Text V_TITLE;
	public GameObject ConfettiEffect;
	public Sprite continuationHeader;
	public Sprite completionHeader;

	/// <summary>
	/// Number of async callbacks to wait for: two idol sprites and one background.
	/// </summary>
	private int mbrMaxLoadCount = 3;
	private int mbrCurrentLoadCount = 0;
	private Sprite mbrFocusIdolSprite;
	private Sprite mbrPerformanceIdolSprite;
	private int mbrPerformanceCardIndex;
	private eLOADING_PROCESS mbrLoadingProcess = eLOADING_PROCESS.LOAD_PERFORMANCE_CARD;
	private HpUserDeck mbrDeck;

	private static System.Action cbo = null;


	public static HpScreenChallengeStageResultGroup I = null;

	// *====================================================================*
	private void Awake()
	{
		I = this;
		HpLoadingManager.SetLoadingProcessOnAwake(cbLoading, false);
	}
	// *====================================================================*
	private void OnDestroy()
	{
		HpCommonBgManager.I.HideImageBackground();		
		// Clears the static data so a later result screen cannot read stale data from this one.
		s_STAGE_DATA_SET = null;
		I = null;
	}
	// *====================================================================*
	private void Start()
	{
		HpUIAudioPlayer.UnloadAllVoice();
		// The grayout and confetti are mutually exclusive: a cleared stage gets confetti, any
		// other result gets the grayout.
		bgGrayoutImage.SetActive(!IsClearStage());
		ConfettiEffect.SetActive(IsClearStage());
		if (IsClearStage())
		{
			headerImage.sprite = completionHeader;
			string title = HpLocalizeManager.GetMessage("marathon/challenge_stage_completion").message;
			V_TITLE.text = title;
		}
		else
		{
			headerImage.sprite = continuationHeader;
			string title = HpLocalizeManager.GetMessage("marathon/challenge_stage_continuation").message;
			V_TITLE.text = title;
		}
		thisScreen.OnBackKeyPressed(() => { });
	}
	// *====================================================================*
	private void Update()
	{
	}

	// *====================================================================*
	public static void SetInputParam(HpChallengeStageDataSet pStageDataSet)
	{
		s_STAGE_DATA_SET = pStageDataSet;
	}
	
	public HpUserCharacter GetPerformanceCharacter()
	{
		return mbrDeck.GetCard(mbrPerformanceCardIndex).GetUserCharacter();
	}
	
	// *====================================================================*
	private bool IsClearStage()
	{
		// A stage counts as cleared only when basePoint is positive, so a basePoint of 0 leads to
		// the continuation path.
		return s_STAGE_DATA_SET.resultData.resultInfo.basePoint > 0;
	}
	
	// *====================================================================*
	private int FindPerformanceCardIndex(HpResponseEventStageInfo pStageData)
	{
		HpUserCard[] userCardList = mbrDeck.GetCards();
		for (int i = 0; i < userCardList.Length; ++i)
		{
			if (pStageData.performanceUserCardId == userCardList[i].id)
			{
				return i;
			}
		}
		return 2;
	}
	
	// *====================================================================*
	// コールバック
	// *====================================================================*
	private void cbLoading()
	{
		if (mbrLoadingProcess == eLOADING_PROCESS.LOAD_PERFORMANCE_CARD)
		{
			HpResponseEventStageInfo stageData = s_STAGE_DATA_SET.resultData.stageData;
			string bgPath = s_STAGE_DATA_SET.bgPath;
			
			mbrDeck = HpUserData.GetUserDecks().marathonDecks[s_STAGE_DATA_SET.deckIndex];
			// The state moves past LOAD before the requests are issued. If cbLoading is called
			// again while the loads are in flight, neither branch matches and no duplicate
			// requests are made.
			mbrLoadingProcess = eLOADING_PROCESS.WAIT_PERFORMANCE_CARD;
			mbrPerformanceCardIndex = FindPerformanceCardIndex(stageData);
		
			HpUserCard performanceCard = mbrDeck.GetCard(mbrPerformanceCardIndex);
			HpDef.GetCardCostumeFromUserCard(performanceCard).GetSpriteStanding(CbPerformanceIdolSprite);
			HpMasterCardCostume focusCardCostume = s_STAGE_DATA_SET.GetFocusCardCostume();
			focusCardCostume.GetSpriteStanding(CbFocusIdolSprite);
			
			HpSpriteManager.RequestSprites
			(
				new List<string>(){ bgPath },
				delegate (List<Sprite> pSpriteList)
				{
					HpCommonBgManager.I.ShowImageBackground(pSpriteList[0]);
					UpdateProcess();
				}
				, gameObject.name
			);
		}
		else if (mbrLoadingProcess == eLOADING_PROCESS.END
		&& HpUIManager.I.InternalIsIdle())
		{
			if (IsClearStage())
			{
				HpScreenChallengeStageCompletionScore.SetInputParam(s_STAGE_DATA_SET, mbrFocusIdolSprite);
				HpScreenChallengeStageCompletionExp.SetInputParam(s_STAGE_DATA_SET, mbrPerformanceIdolSprite, mbrPerformanceCardIndex);
				switchList.SetIndex((int)eSCREEN_INDEX.COMPLETION_SCORE);
			}
			else
			{
				HpScreenChallengeStageContinuation.SetInputParam(s_STAGE_DATA_SET, mbrFocusIdolSprite);
				switchList.SetIndex((int)eSCREEN_INDEX.CONTINUATION);
			}
		    
			HpLoadingManager.SetProgress(1, 1);	
			HpLoadingManager.EndLoading();
		}
	}

	private void CbPerformanceIdolSprite(Sprite pSprite)
	{
		mbrPerformanceIdolSprite = pSprite;
		UpdateProcess();
	}
	
	private void CbFocusIdolSprite(Sprite pSprite)
	{
		mbrFocusIdolSprite = pSprite;
		UpdateProcess();
	}
	
	/// <summary>
	/// Counts finished loads in any order. For example, the background, the focus sprite and then
	/// the performance sprite each add one. On the third call the count reaches 3, which is at
	/// least mbrMaxLoadCount, so the state becomes END.
	/// </summary>
	private void UpdateProcess()
	{
		mbrCurrentLoadCount++;
		
		if (mbrCurrentLoadCount >= mbrMaxLoadCount)
		{
			HpLoadingManager.SetProgress(mbrCurrentLoadCount, mbrMaxLoadCount);
			mbrLoadingProcess = eLOADING_PROCESS.END;
		}
	}
}
