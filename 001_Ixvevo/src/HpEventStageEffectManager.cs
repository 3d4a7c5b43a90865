/*
 * Plays the result presentation after an event or challenge stage as a per-frame state machine.
 * Create instantiates the manager prefab under a parent. Init loads the background sprite, and
 * once it arrives it builds the child effects and then calls the success callback. The children
 * are the main stage effect, the last-performance intro and performance effects (built only when a
 * score is flagged as a challenge performance), and a result animation chosen by stage type and
 * base points. Play only raises a flag, and Update then moves mbrAnimState one step at a time,
 * starting each animation and waiting until it stops. Play should follow Init's callback, because
 * Update uses the children it creates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


public class HpEventStageEffectManager : MonoBehaviour
{
	[SerializeField] public GameObject stageEffectPrefab;
	[SerializeField] public GameObject lastPerformanceStartPrefab;	
	[SerializeField] public GameObject lastSoloPerformancePrefab;
	[SerializeField] public GameObject lastSpPerformancePrefab;
	[SerializeField] public GameObject stageSuccessPrefab;
	[SerializeField] public GameObject stageContinuePrefab;
	[SerializeField] public GameObject stageEncoreSuccessPrefab;
	[SerializeField] public GameObject eventStageResultPrefab;
	
	private HpEventStageEffectParam		mbrStageParam		= null;
	private HpEventStageEffect			mbrStageEffect		= null;
	private HpEventStageLastPerformanceStart mbrLastPerformanceStart	= null;
	private HpEventStageLastPerformance mbrLastPerformance	= null;
	private HpAnimSkipController		mbrResultAnim		= null;
	/// <summary>
	/// Stays -1 when no challenge performance score exists; otherwise it is the performer's slot in
	/// the filtered card score list.
	/// </summary>
	private int							mbrPerformanceIndex	= -1;
	private bool						mbrIsPlaying		= false;
	
	/// <summary>
	/// States come in pairs: a plain state activates and starts one animation, and the matching
	/// WAIT_ state polls IsPlaying until it finishes.
	/// </summary>
	private enum eANIM_STATE
	{
		EFFECT_MAIN,
		WAIT_EFFECT_MAIN,
		START_LAST_PERFORMANCE,
		WAIT_START_LAST_PERFORMANCE,
		LAST_PERFORMANCE,
		WAIT_LAST_PERFORMANCE,
		PERFORMANCE_CHARA,
		WAIT_PERFORMANCE_CHARA,
		TOTAL_VOLTAGE,
		WAIT_TOTAL_VOLTAGE,
		EFFECT_RESULT,
		WAIT_EFFECT_RESULT,
		END
	};
	private eANIM_STATE					mbrAnimState		= eANIM_STATE.EFFECT_MAIN;
	private Sprite						mbrBackGround		= null;
	private HpResponseEventStageScore	mbrPerformanceScore	= null;
	private HpButtonEX					mbrSkipButton		= null;
	
	private static string s_PREFAB_PATH = "Prefab/EventStageEffect";
	
	
	private static string s_CHALLENGE_EFFECT_ANIM_NAME = "event_stage_effect_challenge";
	private static string s_TOTAL_VOLTAGE_ANIM_NAME    = "total_voltage";
	private static string s_PERFORMANCE_CHARA_ANIM_NAME    = "performance_character";
	
	private void Update()
	{
		// Nothing runs before Play is called, or after the END state clears the flag.
		if ( !mbrIsPlaying )
		{
			return;
		}
		
		if (mbrAnimState == eANIM_STATE.EFFECT_MAIN)
		{
			mbrStageEffect.gameObject.SetActive(true);
			mbrStageEffect.Play(GetMainEffectName());
			mbrAnimState = eANIM_STATE.WAIT_EFFECT_MAIN;
		}
		else if (mbrAnimState == eANIM_STATE.WAIT_EFFECT_MAIN)
		{
			if ( !mbrStageEffect.IsPlaying() )
			{
				// Without a challenge performance the intro object is never created, so the
				// sequence jumps straight to the total voltage stage.
				if ( mbrLastPerformanceStart == null )
				{
					mbrAnimState = eANIM_STATE.TOTAL_VOLTAGE;
				}
				else
				{
					mbrAnimState = eANIM_STATE.START_LAST_PERFORMANCE;
				}
			}
		}
		else if (mbrAnimState == eANIM_STATE.START_LAST_PERFORMANCE)
		{
			mbrLastPerformanceStart.gameObject.SetActive(true);
			mbrLastPerformanceStart.Play(null);
			mbrAnimState = eANIM_STATE.WAIT_START_LAST_PERFORMANCE;
		}
		else if (mbrAnimState == eANIM_STATE.WAIT_START_LAST_PERFORMANCE)
		{
			if ( !mbrLastPerformanceStart.IsPlaying() )
			{
				mbrAnimState = eANIM_STATE.LAST_PERFORMANCE;
			}
		}
		else if (mbrAnimState == eANIM_STATE.LAST_PERFORMANCE)
		{
			mbrLastPerformanceStart.gameObject.SetActive(false);
			mbrLastPerformance.gameObject.SetActive(true);
			mbrLastPerformance.Play(null);
			mbrAnimState = eANIM_STATE.WAIT_LAST_PERFORMANCE;
		}
		else if (mbrAnimState == eANIM_STATE.WAIT_LAST_PERFORMANCE)
		{
			if ( !mbrLastPerformance.IsPlaying() )
			{
				mbrAnimState = eANIM_STATE.PERFORMANCE_CHARA;
			}
		}
		else if (mbrAnimState == eANIM_STATE.PERFORMANCE_CHARA)
		{
			mbrLastPerformance.gameObject.SetActive(false);
			mbrStageEffect.gameObject.SetActive(true);
			// The challenge performance score is written into the main effect's slot at
			// mbrPerformanceIndex before the performance character animation replays that effect.
			mbrStageEffect.UpdatePerformanceScore(mbrPerformanceIndex, mbrPerformanceScore.GetPerformanceScore());
			mbrStageEffect.Play(s_PERFORMANCE_CHARA_ANIM_NAME);
			mbrAnimState = eANIM_STATE.WAIT_PERFORMANCE_CHARA;
		}
		else if (mbrAnimState == eANIM_STATE.WAIT_PERFORMANCE_CHARA)
		{
			if ( !mbrStageEffect.IsPlaying() )
			{
				mbrAnimState = eANIM_STATE.TOTAL_VOLTAGE;
			}
		}
		else if (mbrAnimState == eANIM_STATE.TOTAL_VOLTAGE)
		{
			// The null check is needed because the path without a challenge performance reaches
			// this state without ever creating this object.
			if (mbrLastPerformance != null)
			{
				mbrLastPerformance.gameObject.SetActive(false);
			}
			mbrStageEffect.gameObject.SetActive(true);
			mbrStageEffect.Play(s_TOTAL_VOLTAGE_ANIM_NAME);
			mbrAnimState = eANIM_STATE.WAIT_TOTAL_VOLTAGE;
			// The skip button is hidden here, so SkipAll can no longer be pressed once the total
			// voltage animation starts.
			if (mbrSkipButton != null) 
			{
				mbrSkipButton.gameObject.SetActive(false);
                        }
		}
		else if (mbrAnimState == eANIM_STATE.WAIT_TOTAL_VOLTAGE)
		{
			if ( !mbrStageEffect.IsPlaying() )
			{
				mbrAnimState = eANIM_STATE.EFFECT_RESULT;
			}
		}
		else if (mbrAnimState == eANIM_STATE.EFFECT_RESULT)
		{
			mbrResultAnim.gameObject.SetActive(true);
			mbrResultAnim.Play(null);
			mbrAnimState = mbrAnimState = eANIM_STATE.WAIT_EFFECT_RESULT;
		}
		else if (mbrAnimState == eANIM_STATE.WAIT_EFFECT_RESULT)
		{
			if ( !mbrResultAnim.IsPlaying() )
			{
				mbrAnimState = eANIM_STATE.END;
			}
		}
		else if (mbrAnimState == eANIM_STATE.END)
		{
			// This runs once, because clearing the flag makes the guard at the top of Update
			// return from the next frame on; IsPlaying then reports false.
			mbrStageEffect.ActiveTouchObject();
			mbrIsPlaying	= false;
		}	
	}
	
	public void Init(HpEventStageEffectParam pStageParam, Action pCbSuccess,HpButtonEX pSkipButton = null)
	{
		mbrStageParam = pStageParam;
		
		// Only one path is requested, so index 0 is the background. The effects are built inside
		// the callback because they need this sprite.
		HpSpriteManager.RequestSprites(new List<string>() { mbrStageParam.GetBgImagePath() }, (List<Sprite> pSpriteList) =>
		{
			mbrBackGround = pSpriteList[0];
			this.InitializeEffect(mbrStageParam);
			pCbSuccess();
		}, name);

		// When no skip button is passed, SkipAll is not wired to any button here.
		if ( pSkipButton != null )
		{
			mbrSkipButton = pSkipButton;
			mbrSkipButton.OnClickUp(SkipAll);
		}
	}
	
	/// <summary>
	/// Matches by userCardId against the list that excludes the challenge performance score. When
	/// no match is found it returns 0, so the first slot is used.
	/// </summary>
	private int FindPreformanceIndex(List<HpResponseEventStageScore> pCardScores, HpResponseEventStageScore pPerformance)
	{
		for(int i = 0;i < pCardScores.Count;i++)
		{
			if (pCardScores[i].userCardId ==  pPerformance.userCardId)
			{
				return i;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Uses the card's SP performance id when the flag is set and its solo performance id
	/// otherwise, and returns that master performance's name.
	/// </summary>
	private string GetPerformanceName(HpUserCard pUserCard,bool bIsSpPerformance)
	{
		HpMasterCard		masterCard = pUserCard.GetMasterCard();
		HpMasterPerformance performance = null;
		if ( bIsSpPerformance)
		{
			performance = HpDef.SearchPerformance(masterCard.spPerformanceId);
		}
		else
		{
			performance = HpDef.SearchPerformance(masterCard.soloPerformanceId);
		}
		return performance.name;
	}

	public void Play()
	{
		mbrIsPlaying = true;
	}
	
	/// <summary>
	/// Skip only acts in WAIT_ states, forwarding to whichever animation is running. In any other
	/// state it does nothing.
	/// </summary>
	public void Skip()
	{
		if ( mbrAnimState == eANIM_STATE.WAIT_EFFECT_MAIN )
		{
			mbrStageEffect.Skip();
		}
		else if ( mbrAnimState == eANIM_STATE.WAIT_START_LAST_PERFORMANCE )
		{
			mbrLastPerformanceStart.Skip();
		}
		else if ( mbrAnimState == eANIM_STATE.WAIT_LAST_PERFORMANCE )
		{
			mbrLastPerformance.Skip();
		}
		else if ( mbrAnimState == eANIM_STATE.WAIT_PERFORMANCE_CHARA )
		{
			mbrStageEffect.Skip();
		}
		else if ( mbrAnimState == eANIM_STATE.WAIT_TOTAL_VOLTAGE )
		{
			mbrStageEffect.Skip();
		}
		else if ( mbrAnimState == eANIM_STATE.WAIT_EFFECT_RESULT )
		{
			mbrResultAnim.Skip();
		}
	}
	
	/// <summary>
	/// Forces the main effect to its end and makes it visible. With a challenge performance, both
	/// performance objects are hidden and the state is set to WAIT_PERFORMANCE_CHARA, so the next
	/// frames continue into TOTAL_VOLTAGE. Without one, the state is set to WAIT_EFFECT_MAIN, which
	/// leads there directly.
	/// </summary>
	public void SkipAll()
	{
        if (mbrStageEffect.IsPlaying())
        {
            mbrStageEffect.SetActiveSkipAnimation();
        }
        mbrStageEffect.SkipAll();
        mbrStageEffect.gameObject.SetActive(true);
		
        if ( mbrLastPerformanceStart != null )
        {
            mbrLastPerformanceStart.gameObject.SetActive(false);
            mbrLastPerformance.gameObject.SetActive(false);

            // In WAIT_PERFORMANCE_CHARA the PERFORMANCE_CHARA state has already written this
            // score, so it is not written again.
            if (mbrAnimState != eANIM_STATE.WAIT_PERFORMANCE_CHARA)
            {
                mbrStageEffect.UpdatePerformanceScore(mbrPerformanceIndex, mbrPerformanceScore.GetPerformanceScore());
            }
            mbrAnimState = eANIM_STATE.WAIT_PERFORMANCE_CHARA;
        }
        else
        {
            mbrAnimState = eANIM_STATE.WAIT_EFFECT_MAIN;
        }
        mbrSkipButton.gameObject.SetActive(false);
	}

	
	public bool IsPlaying()
	{
		return mbrIsPlaying;
	}
	
	/// <summary>
	/// Loads the prefab from s_PREFAB_PATH, instantiates and activates it, and parents it with
	/// worldPositionStays set to false so it keeps its local layout.
	/// </summary>
	public static HpEventStageEffectManager Create(Transform pParent)
	{
		GameObject	prefab = HpResourceManager.LoadResource<GameObject>(s_PREFAB_PATH);
		GameObject	obj    = (GameObject)Instantiate(prefab);
		obj.SetActive(true);
		obj.transform.SetParent(pParent, false);
		return obj.GetComponent<HpEventStageEffectManager>();
	}
	
	/// <summary>
	/// EVENT_STAGE always uses the event result prefab. For other types, a positive basePoint picks
	/// the success prefab for a normal stage or the encore success prefab for an encore stage, and
	/// a basePoint of zero or less picks the continue prefab.
	/// </summary>
	private void CreateResult(HpResponseEventStageResultInfo pStageResult)
	{
		GameObject	prefab = null;
		if ( mbrStageParam.stageType == HpDef.eEVENT_STAGE_TYPE.EVENT_STAGE )
		{
			prefab = eventStageResultPrefab;
		}
		else if ( pStageResult.basePoint > 0 )
		{
			if ( mbrStageParam.stageType == HpDef.eEVENT_STAGE_TYPE.NORMAL_STAGE )
			{
				prefab = stageSuccessPrefab;
			}
			else if ( mbrStageParam.stageType == HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE )
			{
				prefab = stageEncoreSuccessPrefab;
			}
		}
		else
		{
			prefab = stageContinuePrefab;
		}
		
		mbrResultAnim = HpDef.Create<HpAnimSkipController>(prefab, transform, false);
	}
	
	private void InitializeEffect(HpEventStageEffectParam pStageParam)
	{
		// Challenge performance scores are filtered out here, so the main effect and
		// mbrPerformanceIndex both refer to this reduced list.
		List<HpResponseEventStageScore> cardScores = new List<HpResponseEventStageScore>(pStageParam.resultInfo.scores.Where(pData => !pData.IsChallengePerformance()));
		
		//---------------------------------------
		// インスタンスの作成
		//---------------------------------------
		mbrStageEffect = HpDef.Create<HpEventStageEffect>(stageEffectPrefab, transform, false);
		mbrStageEffect.Init(pStageParam, cardScores,pStageParam.resultInfo.totalScore,mbrBackGround);
		
		// チャレンジ時限定アピールをしているカードを調べる
		mbrPerformanceScore = pStageParam.resultInfo.scores.FirstOrDefault(pData => pData.IsChallengePerformance());
		
		if ( mbrPerformanceScore != null )
		{
			mbrPerformanceIndex = FindPreformanceIndex(cardScores, mbrPerformanceScore);
			
			mbrLastPerformanceStart = HpDef.Create<HpEventStageLastPerformanceStart>(lastPerformanceStartPrefab, transform, false);
			mbrLastPerformanceStart.Init(mbrPerformanceIndex);
			
			HpUserCard	performanceUserCard = HpUserData.FindUserCardByID((ulong)mbrPerformanceScore.userCardId);
			bool		bIsSpPerformance    = performanceUserCard.IsReleasedSpPerformane();
			string		performanceName     = GetPerformanceName(performanceUserCard, bIsSpPerformance);

			// The solo prefab is the default, and it is replaced by the SP prefab when the card
			// has its SP performance released.
			GameObject	prefab				= lastSoloPerformancePrefab;
			if ( bIsSpPerformance )
			{
				prefab = lastSpPerformancePrefab;
			}
				
			mbrLastPerformance = HpDef.Create<HpEventStageLastPerformance>(prefab, transform, false);
			mbrLastPerformance.Init(mbrPerformanceScore, performanceName, mbrBackGround);
			
			mbrStageEffect.SetPerformanceCharacter(mbrPerformanceIndex);
		}
		
		// The result animation is built last, for every stage type.
		CreateResult(pStageParam.resultInfo);
	}
	
	
	private string GetMainEffectName()
	{
		if ( mbrStageParam.stageType == HpDef.eEVENT_STAGE_TYPE.EVENT_STAGE )
		{
			return s_CHALLENGE_EFFECT_ANIM_NAME;
		}
		return s_CHALLENGE_EFFECT_ANIM_NAME;
	}
	
	private void ErrorCheck()
	{
	}
}
