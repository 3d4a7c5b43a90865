/*
 * Animates the event-point part of a rhythm-game result screen. It first counts producer
 * experience from the user's stored exp up to the exp in the live-ending response, then counts the
 * event points earned in this live. Point counting runs in segments that each end at the next
 * reward threshold. When a threshold is reached, counting pauses while the reward is shown as a
 * song-release dialog, an idol scout effect or a single-reward dialog, and resumes when that
 * presentation's close callback fires. Both Process methods share mbrCountState, which also lets
 * the caller poll for completion through IsCountEnd.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenRhythmResultGetEventPoint : MonoBehaviour
{
    // ----- define -----
    const float c_COUNTER_DURATION = 2.0f;

    // ----- variable -----
    [Header( "Producer Level" )]
    public HpUIGauge    producerLevelExpGauge;
    public Text         producerLevelText;
    public Text         producerLevelExpText;
    public Animation    levelUpIcon;

    [Header( "Event Point" )]
    public Text         getPointText;
    public Text         totalPointText;

    [Header( "Next Reward" )]
    public Transform    nextRewardImageParent;
    public Image        iteratingRewardImage;
    public Text         nextRewardPointText;
    public RectTransform scoutEffectParent;

    private HpCountUpLvAndExp<HpMasterLevel>    mbrLevelCounter;
    private HpFromToValue                       mbrValueCounter = new HpFromToValue();

    private HpEventNextRewardSet                mbrNextRewardSet;
    /// <summary>
    /// Marathon total before this live. It is the baseline for the total-point display and for
    /// looking up the next reward.
    /// </summary>
    private int                                 mbrLiveBeforeTotalPoint;
    /// <summary>
    /// Sum of the requiringPoint of rewards already reached during counting. The value counter
    /// restarts from 0 for each segment, so the gain shown on screen is sNow plus this amount.
    /// </summary>
    private int                                 mbrCountedPoint;

    private HpItemThumbnail                     mbrCurrentRewardThumb;

    private HpResponseLiveEnding                mbrLiveResult = new HpResponseLiveEnding();

    /// <summary>
    /// Starts as COUNTING, the enum's first value.
    /// </summary>
    private eCOUNT_STATE                        mbrCountState;

    public enum eCOUNT_STATE
    {
        COUNTING,
        STOP_COUNT,
        END_COUNT,
    }

    void Start()
    {
        ErrorCheckObject();

        Init();
    }

    /// <summary>
    /// One Process call right after the skip updates the UI and end state in the same frame.
    /// </summary>
    public void SkipCountExpProcess()
    {
        mbrLevelCounter.Skip();

        ProcessCountExp();
    }

    /// <summary>
    /// Jumping to the tail can land exactly on a reward threshold, which then opens the reward
    /// presentation.
    /// </summary>
    public void SkipCountRewardProcess()
    {
        mbrValueCounter.GotoTail();

        ProcessCountReward();
    }

    public bool IsCountEnd()
    {
        return mbrCountState == eCOUNT_STATE.END_COUNT;
    }

    public void InitExpCounter()
    {
        mbrCountState = eCOUNT_STATE.COUNTING;
    }

    public void ProcessCountExp()
    {
        // A reward presentation is open, so nothing advances until CbCloseRewardSingleDialog
        // resets the state.
        if (mbrCountState == eCOUNT_STATE.STOP_COUNT)
        {
            return;
        }

        var countingLvAndExp = mbrLevelCounter.GetLvAndExp();
        // Read before Progress, so the level-up icon is not shown when the level was already at
        // max before this step.
        bool isMaxLevel = countingLvAndExp.IsMaxLevel();

        var isLevelUp = mbrLevelCounter.Progress();
        if ( isLevelUp && !isMaxLevel)
        {
            levelUpIcon.gameObject.SetActive(true);
            levelUpIcon.Play();
        }

        if (mbrLevelCounter.IsEnd())
        {
            mbrCountState = eCOUNT_STATE.END_COUNT;
        }

        UpdateProducerLevelUi();
    }

    public void InitRewardCounter()
    {
        var toValue = CalcRewardValueCounterToValue();
        InitValueCounter(0, toValue);

        mbrCountState = eCOUNT_STATE.COUNTING;
    }

    public void ProcessCountReward()
    {
        if (mbrCountState == eCOUNT_STATE.STOP_COUNT)
        {
            return;
        }

        mbrValueCounter.Progress();

        var count = mbrValueCounter.sNow + mbrCountedPoint;
        // Example: the live earned 250 points and requiringPoint is 100. The first segment counts
        // 0..100, pointRest reaches 0, the reward opens and mbrCountedPoint becomes 100. With the
        // next requiringPoint at 300, the next segment counts to min(300, 150) = 150, ends with
        // pointRest 150 and sets END_COUNT.
        var pointRest = mbrNextRewardSet.requiringPoint - mbrValueCounter.sNow;

        getPointText.text = count.ToString();
        totalPointText.text = (mbrLiveBeforeTotalPoint + count).ToString();
        nextRewardPointText.text = pointRest.ToString();

        var bIsEnd = mbrValueCounter.IsEnd();

        if (!bIsEnd)
        {
            return;
        }

        // A segment that ends with no points left to the threshold means the reward was reached.
        if (pointRest <= 0)
        {
            mbrCountState = eCOUNT_STATE.STOP_COUNT;

            mbrCountedPoint += mbrNextRewardSet.requiringPoint;

            // For iterating rewards this consumes an entry from the response list, so it must run
            // once per reached reward.
            var reward = CreateRewardForDialogData( mbrNextRewardSet );
            var majorItemType = HpDef.SearchItemMajorTypeEnum( reward.itemType );
            if ( majorItemType == HpDef.eMAJOR_ITEM.SONG )
            {
                HpDialogReleaseSong.SetInputParam( reward.itemId, CbCloseRewardSingleDialog );
                HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.RELEASE_SONG );
            }
            else if ( majorItemType == HpDef.eMAJOR_ITEM.CARD )
            {
                HpRewardIdolScout.Load( scoutEffectParent, reward.itemId, CbCloseRewardSingleDialog );
            }
            else
            {
                HpDialogRewardSingle.SetInputParam( reward.itemId, reward.itemType, reward.quantity, CbCloseRewardSingleDialog );
                HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.REWARD_SINGLE );
            }

            // The next reward is looked up from the new total, which moves the threshold past the
            // reward just granted.
            SetNextRewardUi( mbrLiveBeforeTotalPoint + mbrCountedPoint );

            var toValue = CalcRewardValueCounterToValue();
            InitValueCounter(0, toValue);
        }
        else
        {
            // The earned points ran out before the threshold, so counting is finished.
            mbrCountState = eCOUNT_STATE.END_COUNT;
        }
    }

    private void ErrorCheckObject()
    {
    }

    private void Init()
    {
        mbrLiveResult = HpScreenRhythmResultGroup.I.GetResponseLiveEnding();

        var userCommon = HpUserData.GetUserDataCommon();
        var producerLvBef = userCommon.exp;
        var producerLvAfter = mbrLiveResult.user.exp;

        // The level counter interpolates total exp from the stored user value to the server's
        // post-live value.
        mbrLevelCounter = new HpCountUpLvAndExp<HpMasterLevel>(
            producerLvBef, producerLvAfter, c_COUNTER_DURATION );
        
        var marathonDetail = HpScreenMarathonEvent.GetMarathonDetail();
        mbrLiveBeforeTotalPoint = marathonDetail.user.marathon.totalPoint;

        getPointText.text = 0.ToString();
        totalPointText.text = mbrLiveBeforeTotalPoint.ToString();

        SetNextRewardUi(mbrLiveBeforeTotalPoint);

        UpdateProducerLevelUi();
    }

    private void InitValueCounter( int sFrom, int sTo )
    {
        mbrValueCounter.sFrom = sFrom;
        mbrValueCounter.sTo = sTo;
        mbrValueCounter.fDuration = c_COUNTER_DURATION;
        mbrValueCounter.Reset();
    }

    private void UpdateProducerLevelUi()
    {
        var lvAndExp = mbrLevelCounter.GetLvAndExp();

        var exp = lvAndExp.CalcExpFromCurrentLevel();
        var maxExp = lvAndExp.CalcExpFromCurrentLevelToNextLevel();

        producerLevelText.text = lvAndExp.GetLevel().ToString();
        producerLevelExpText.text = exp.ToString() + "/" + maxExp.ToString();
        // At max level the gauge is forced full instead of using the exp ratio.
        producerLevelExpGauge.UpdateGauge( lvAndExp.IsMaxLevel() ? 1.0f : ((float)exp / (float)maxExp) );
    }

    private void SetNextRewardUi( int sCurrentTotalPoint )
    {
        mbrNextRewardSet = HpScreenMarathonEvent.FindNextReward(
            HpScreenMarathonEvent.GetMarathonsId(), sCurrentTotalPoint );

        nextRewardPointText.text = mbrNextRewardSet.requiringPoint.ToString();

        // Iterating rewards show the fixed image; other rewards load an item thumbnail under the
        // parent.
        var bIsNormalRewardUi = mbrNextRewardSet.rewardType != HpDef.eREWARD_TYPE.ITERATING_REWARD;

        nextRewardImageParent.gameObject.SetActive( bIsNormalRewardUi );
        iteratingRewardImage.gameObject.SetActive( !bIsNormalRewardUi );

        if (bIsNormalRewardUi)
        {
            // The previous thumbnail is destroyed so only one stays under the parent.
            if (mbrCurrentRewardThumb != null)
            {
                Destroy(mbrCurrentRewardThumb.gameObject);
            }

            mbrCurrentRewardThumb = HpItemThumbnail.Load(
                nextRewardImageParent, mbrNextRewardSet.itemId,  mbrNextRewardSet.itemType ) ;
        }
    }

    private int CalcRewardValueCounterToValue()
    {
        // Points earned in this live are the difference between the response's total and the
        // pre-live total.
        var liveGetPoint = mbrLiveResult.user.marathon.totalPoint - mbrLiveBeforeTotalPoint;

        // The segment stops at whichever comes first: the next threshold or the remaining earned
        // points.
        return Mathf.Min( mbrNextRewardSet.requiringPoint, liveGetPoint - mbrCountedPoint );
    }

    private HpEventNextRewardSet CreateRewardForDialogData( HpEventNextRewardSet pRewardSet )
    {
        // Iterating rewards are resolved from the first pending entry of the response list.
        // Removing that entry makes the next iterating reward use the following entry. The list
        // must hold at least one entry here.
        if ( pRewardSet.rewardType == HpDef.eREWARD_TYPE.ITERATING_REWARD )
        {
            var list = mbrLiveResult.user.marathon.iteratingPointRewards;

            var copyPointReward = HpScreenMarathonEvent.FindIteratingPointReward(
	            list[0].pointId,
	            list[0].rewardId );

            list.RemoveAt(0);

            return copyPointReward;
        }

        return pRewardSet;
    }

    private void CbCloseRewardSingleDialog()
    {
        mbrCountState = eCOUNT_STATE.COUNTING;
    }
}
