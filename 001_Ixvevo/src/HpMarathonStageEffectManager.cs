/*
 * Plays the stage result sequence. Init requests the background sprite, and its callback builds
 * the main stage effect, an optional last-performance pair and a result animation, then calls
 * pCbSuccess. Play then starts a state machine that Update advances once per frame: each action
 * state starts one animation and moves to its WAIT state, which polls IsPlaying until the
 * animation stops. Skip cuts short the animation being waited on, and SkipAll jumps ahead to the
 * total voltage part. Callers create the object with Create, call Init, and call Play after
 * pCbSuccess.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using System;
using UnityEngine;

public class HpMarathonStageEffectManager : MonoBehaviour
{
    public GameObject stageEffectPrefab;
    public GameObject lastPerformanceStartPrefab;
    public GameObject lastSoloPerformancePrefab;
    public GameObject lastSpPerformancePrefab;

    public GameObject stageSuccessPrefab;
    public GameObject stageContinuePrefab;
    public GameObject stageEncoreSuccessPrefab;

    public GameObject eventStageResultPrefab;

    /// <summary>
    /// Created in InitializeEffect; used at the start, again for the performing character and for
    /// total voltage.
    /// </summary>
    private HpMarathonStageEffect mbrStageEffect;
    /// <summary>
    /// Null when the scores contain no challenge performance; Update and SkipAll use this null to
    /// leave out the whole last-performance branch.
    /// </summary>
    private HpMarathonStageLastPerformanceStart mbrLastPerformanceStart;
    private HpMarathonStageLastPerformance mbrLastPerformance;

    private HpAnimSkipController mbrResultAnim;

    /// <summary>
    /// Update returns at once while this is false; Play sets it, and the END state clears it.
    /// </summary>
    private bool mbrIsPlaying;

    private eANIM_STATE mbrAnimState;
    private Sprite mbrBackGround;

    /// <summary>
    /// The order of states is the playback order, and each action state is followed by its WAIT
    /// state.
    /// </summary>
    private enum eANIM_STATE
    {
        EFFECT_MAIN = 0,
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

        END,
    }

    /// <summary>
    /// Stays -1 until InitializeEffect finds a challenge performance score.
    /// </summary>
    private int mbrPerformanceIndex = -1;
    private HpResponseEventStageScore mbrPerformanceScore;

    private HpButtonEX mbrSkipButton = null;

    private HpDef.eEVENT_STAGE_TYPE mbrStageType;
    
    private static string s_PREFAB_PATH = "Prefab/MarathonStageEffect";

    private static string s_CHALLENGE_EFFECT_ANIM_NAME = "event_stage_effect_challenge";
    private static string s_TOTAL_VOLTAGE_ANIM_NAME = "total_voltage";
    private static string s_PERFORMANCE_CHARA_ANIM_NAME = "performance_character";

    private void Update()
    {
        if (!mbrIsPlaying)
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
            if(!mbrStageEffect.IsPlaying())
            {
                // With no challenge performance, the sequence goes straight from the main effect
                // to total voltage.
                if(mbrLastPerformanceStart == null)
                {
                    mbrAnimState = eANIM_STATE.TOTAL_VOLTAGE;
                }
                else
                {
                    mbrAnimState = eANIM_STATE.START_LAST_PERFORMANCE;
                }
            }
        }
        else if(mbrAnimState == eANIM_STATE.START_LAST_PERFORMANCE)
        {
            mbrLastPerformanceStart.gameObject.SetActive(true);
            mbrLastPerformanceStart.Play();

            mbrAnimState = eANIM_STATE.WAIT_START_LAST_PERFORMANCE;
        }
        else if(mbrAnimState == eANIM_STATE.WAIT_START_LAST_PERFORMANCE)
        {
            if(!mbrLastPerformanceStart.IsPlaying())
            {
                mbrAnimState = eANIM_STATE.LAST_PERFORMANCE;
            }
        }
        else if(mbrAnimState == eANIM_STATE.LAST_PERFORMANCE)
        {
            // Hides the intro overlay before the performance itself is shown in the same place.
            mbrLastPerformanceStart.gameObject.SetActive(false);
            mbrLastPerformance.gameObject.SetActive(true);
            mbrLastPerformance.Play();

            mbrAnimState = eANIM_STATE.WAIT_LAST_PERFORMANCE;
        }
        else if (mbrAnimState == eANIM_STATE.WAIT_LAST_PERFORMANCE)
        {
            if(!mbrLastPerformance.IsPlaying())
            {
                mbrAnimState = eANIM_STATE.PERFORMANCE_CHARA;
            }
        }
        else if (mbrAnimState == eANIM_STATE.PERFORMANCE_CHARA)
        {
            mbrLastPerformance.gameObject.SetActive(false);

            mbrStageEffect.gameObject.SetActive(true);
            // Writes the challenge performance score into the matching character slot before its
            // animation plays.
            mbrStageEffect.UpdatePerformanceScore(mbrPerformanceIndex, mbrPerformanceScore.GetPerformanceScore());
            mbrStageEffect.Play(s_PERFORMANCE_CHARA_ANIM_NAME);

            mbrAnimState = eANIM_STATE.WAIT_PERFORMANCE_CHARA;
        }
        else if (mbrAnimState == eANIM_STATE.WAIT_PERFORMANCE_CHARA)
        {
            if (!mbrStageEffect.IsPlaying())
            {
                mbrAnimState = eANIM_STATE.TOTAL_VOLTAGE;
            }
        }
        else if(mbrAnimState == eANIM_STATE.TOTAL_VOLTAGE)
        {
            // This state is reached both with and without a last performance, so the object may be
            // null.
            if(mbrLastPerformance != null)
            {
                mbrLastPerformance.gameObject.SetActive(false);
            }

            mbrStageEffect.gameObject.SetActive(true);
            mbrStageEffect.Play(s_TOTAL_VOLTAGE_ANIM_NAME);

            mbrAnimState = eANIM_STATE.WAIT_TOTAL_VOLTAGE;

            // From total voltage on, the skip button is hidden, so SkipAll can no longer be
            // pressed.
            if(mbrSkipButton != null)
            {
                mbrSkipButton.gameObject.SetActive(false);
            }
        }
        else if(mbrAnimState == eANIM_STATE.WAIT_TOTAL_VOLTAGE)
        {
            if(!mbrStageEffect.IsPlaying())
            {
                mbrAnimState = eANIM_STATE.EFFECT_RESULT;
            }
        }
        else if (mbrAnimState == eANIM_STATE.EFFECT_RESULT)
        {
            mbrResultAnim.gameObject.SetActive(true);
            mbrResultAnim.Play();

            mbrAnimState = eANIM_STATE.WAIT_EFFECT_RESULT;
        }
        else if (mbrAnimState == eANIM_STATE.WAIT_EFFECT_RESULT)
        {
            if (!mbrResultAnim.IsPlaying())
            {
                mbrAnimState = eANIM_STATE.END;
            }
        }
        else if(mbrAnimState == eANIM_STATE.END)
        {
            // Runs once: clearing mbrIsPlaying makes later frames return early.
            mbrStageEffect.ActiveTouchObject();
            mbrIsPlaying = false;
        }
    }

    /// <summary>
    /// The sprite request completes later, so mbrStageEffect and the other effect objects exist
    /// only once pCbSuccess has run. Play must not be called before that, because EFFECT_MAIN uses
    /// mbrStageEffect.
    /// </summary>
    public void Init(HpResponseChallengeStageResult pStageResult, Dictionary<long, HpMotivation> pMotivationDic, HpDef.eEVENT_STAGE_TYPE eStageType, Action pCbSuccess, HpButtonEX pSkipButton = null)
    {
        mbrStageType = eStageType;

        HpSpriteManager.RequestSprites(
                             new List<string>() { GetBgImagePath() },
                             (List<Sprite> pSpriteList) => {
                                 // Only one path was requested, so only the first sprite is used.
                                 mbrBackGround = pSpriteList[0];

                                 InitializeEffect(pStageResult, pMotivationDic);

                                 pCbSuccess();
                             },
                             gameObject.name
                            );

        if (pSkipButton != null)
        {
            mbrSkipButton = pSkipButton;
            // The skip button runs SkipAll (jump ahead), not Skip (end the current animation).
            mbrSkipButton.OnClickUp(this.SkipAll);
        }
    }

    /// <summary>
    /// Returns the position of the card with the same userCardId, e.g. ids [11, 22, 33] with
    /// performance id 22 gives 1. If no card matches, it returns 0.
    /// </summary>
    private int FindPreformanceIndex(List<HpResponseEventStageScore> pCardScores, HpResponseEventStageScore pPerformance)
    {
        for (int loopNum = 0; loopNum < pCardScores.Count; ++loopNum)
        {
            if(pCardScores[loopNum].userCardId == pPerformance.userCardId)
            {
                return loopNum;
            }
        }

        return 0;
    }

    /// <summary>
    /// Picks the SP performance id or the solo performance id of the card master and returns that
    /// performance's name.
    /// </summary>
    private string GetPerformanceName(HpUserCard pUserCard, bool bIsSpPerformance)
    {
        HpMasterCard cardMaster = pUserCard.GetMasterCard();

        HpMasterPerformance masterPerformance = null;

        if(bIsSpPerformance)
        {
            masterPerformance = HpDef.SearchPerformance(cardMaster.spPerformanceId);
        }
        else
        {
            masterPerformance = HpDef.SearchPerformance(cardMaster.soloPerformanceId);
        }

        return masterPerformance.name;
    }

    public void Play()
    {
        mbrIsPlaying = true;
    }

    /// <summary>
    /// Acts only in WAIT states; in action states and END it does nothing.
    /// </summary>
    public void Skip()
    {
        if (mbrAnimState == eANIM_STATE.WAIT_EFFECT_MAIN)
        {
            mbrStageEffect.Skip();
        }
        else if (mbrAnimState == eANIM_STATE.WAIT_START_LAST_PERFORMANCE)
        {
            mbrLastPerformanceStart.Skip();
        }
        else if (mbrAnimState == eANIM_STATE.WAIT_LAST_PERFORMANCE)
        {
            mbrLastPerformance.Skip();
        }
        else if (mbrAnimState == eANIM_STATE.WAIT_PERFORMANCE_CHARA)
        {
            mbrStageEffect.Skip();
        }
        else if (mbrAnimState == eANIM_STATE.WAIT_TOTAL_VOLTAGE)
        {
            mbrStageEffect.Skip();
        }
        else if(mbrAnimState == eANIM_STATE.WAIT_EFFECT_RESULT)
        {
            mbrResultAnim.Skip();
        }
    }

    /// <summary>
    /// Leaves the main effect visible and puts it into its skip state. It also hides the
    /// last-performance objects and moves to a WAIT state whose next step is TOTAL_VOLTAGE.
    /// </summary>
    public void SkipAll()
    {
        if(mbrStageEffect.IsPlaying())
        {
            mbrStageEffect.SetActiveSkipAnimation();
        }

        mbrStageEffect.SkipAll();

        mbrStageEffect.gameObject.SetActive(true);

        if(mbrLastPerformanceStart != null)
        {
            mbrLastPerformanceStart.gameObject.SetActive(false);
            mbrLastPerformance.gameObject.SetActive(false);

            // In WAIT_PERFORMANCE_CHARA the score was already applied in PERFORMANCE_CHARA, so it
            // is not written twice.
            if (mbrAnimState != eANIM_STATE.WAIT_PERFORMANCE_CHARA)
            {
                mbrStageEffect.UpdatePerformanceScore(mbrPerformanceIndex, mbrPerformanceScore.GetPerformanceScore());
            }

            mbrAnimState = eANIM_STATE.WAIT_PERFORMANCE_CHARA;
        }
        else
        {
            // Without a last performance, WAIT_EFFECT_MAIN moves on to TOTAL_VOLTAGE once the main
            // effect stops.
            mbrAnimState = eANIM_STATE.WAIT_EFFECT_MAIN;
        }

        mbrSkipButton.gameObject.SetActive(false);
    }

    public bool IsPlaying()
    {
        return mbrIsPlaying;
    }
    /// <summary>
    /// Loads the prefab from resources and instantiates it under pParent without keeping its world
    /// position. Returns its manager component; Init must still be called.
    /// </summary>
    public static HpMarathonStageEffectManager Create(Transform pParent)
    {
        GameObject effectPrefab = HpResourceManager.LoadResource<GameObject>(s_PREFAB_PATH);
        GameObject effectObject = GameObject.Instantiate(effectPrefab);

        effectObject.SetActive(true);
        effectObject.transform.SetParent(pParent, false);

        return effectObject.GetComponent<HpMarathonStageEffectManager>();
    }

    /// <summary>
    /// 報酬獲得画面
    /// </summary>
    private void CreateResult(HpResponseChallengeStageResult pStageResult)
    {
        GameObject prefab = null;

        // Event stages always use the event result. Other stages with basePoint above zero use the
        // success result for their stage type, and any basePoint of zero or less uses the continue
        // result. For example, a challenge stage with basePoint 0 gets stageContinuePrefab.
        if (mbrStageType == HpDef.eEVENT_STAGE_TYPE.EVENT_STAGE)
        {
            prefab = eventStageResultPrefab;
        }
        else
        {
            if (pStageResult.result.basePoint > 0)
            {
                if (mbrStageType == HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE)
                {
                    prefab = stageSuccessPrefab;
                }
                else if (mbrStageType == HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE)
                {
                    prefab = stageEncoreSuccessPrefab;
                }
            }
            else
            {
                prefab = stageContinuePrefab;
            }
        }

        mbrResultAnim = HpDef.Create<HpAnimSkipController>(prefab, transform, false);
    }

    /// <summary>
    /// Splits the scores: every challenge performance entry is left out of the per-card list given
    /// to the main effect. The first such entry becomes mbrPerformanceScore, and its index in that
    /// list selects the light, the character slot and the score slot.
    /// </summary>
    private void InitializeEffect(HpResponseChallengeStageResult pStageResult, Dictionary<long, HpMotivation> pMotivationDic)
    {
        var marathonLevel = pStageResult.user.marathon.marathonId;

        List<HpResponseEventStageScore> cardScores =
            pStageResult.result.scores.Where(pData => { return !pData.IsChallengePerformance(); }).ToList();
         
        mbrStageEffect = HpDef.Create<HpMarathonStageEffect>(stageEffectPrefab, transform, false);
        mbrStageEffect.Init(marathonLevel, mbrStageType, pMotivationDic, cardScores, pStageResult.result.totalScore, mbrBackGround);

        // FirstOrDefault returns null when no score is a challenge performance, and then none of
        // the last-performance objects are created.
        mbrPerformanceScore = pStageResult.result.scores.FirstOrDefault(pData => { return pData.IsChallengePerformance(); });

        if(mbrPerformanceScore != null)
        {
            mbrPerformanceIndex = FindPreformanceIndex(cardScores, mbrPerformanceScore);

            mbrLastPerformanceStart = HpDef.Create<HpMarathonStageLastPerformanceStart>(lastPerformanceStartPrefab, transform, false);
            mbrLastPerformanceStart.Init(mbrPerformanceIndex);

            HpUserCard userCard = HpUserData.FindUserCardByID((ulong)mbrPerformanceScore.userCardId);
            // A released SP performance selects both the SP prefab and the SP performance name;
            // otherwise the solo ones are used.
            bool bIsSpPerformance = userCard.IsReleasedSpPerformane();
            string performanceName = GetPerformanceName(userCard, bIsSpPerformance);

            var performancePrefab = lastSoloPerformancePrefab;

            if(bIsSpPerformance)
            {
                performancePrefab = lastSpPerformancePrefab;
            }

            mbrLastPerformance = HpDef.Create<HpMarathonStageLastPerformance>(performancePrefab, transform, false);
            mbrLastPerformance.Init(mbrPerformanceScore, performanceName, mbrBackGround);

            mbrStageEffect.SetPerformanceCharacter(mbrPerformanceIndex);
        }

        // The result animation is built in every case, so EFFECT_RESULT always has an object to
        // play.
        CreateResult(pStageResult);
    }

    
    /// <summary>
    /// Challenge and encore have their own images; every other stage type uses the event image.
    /// </summary>
    private string GetBgImagePath()
    {
        if(mbrStageType == HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE)
        {
            return HpScreenMarathonEvent.GetMarathonDetail().marathon.challengeImagePath;
        }
        else if(mbrStageType == HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE)
        {
            return HpScreenMarathonEvent.GetMarathonDetail().marathon.encoreImagePath;
        }
        else
        {
            return HpScreenMarathonEvent.GetMarathonDetail().marathon.eventImagePath;
        }
    }

    private string GetMainEffectName()
    {
        if(mbrStageType == HpDef.eEVENT_STAGE_TYPE.EVENT_STAGE)
        {
            return s_CHALLENGE_EFFECT_ANIM_NAME;
        }
        else
        {
            return s_CHALLENGE_EFFECT_ANIM_NAME;
        }
    }

    private void ErrorCheck()
    {

    }
}
