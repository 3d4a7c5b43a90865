using UnityEngine;
using UnityEngine.UI;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class HpScreenRewarsListRewardInfo : MonoBehaviour
{
    const int c_CHANGE_FONT_BORDER_RANK = 10;
    const int c_FONT_SIZE_FOR_SINGLE_RANK = 50;
    const int c_FONT_SIZE_FOR_RANGED_RANK = 40;

    public Text rewardConditionText;
    public Text rewardConditionTextSub;

    void Awake()
    {
    }

    public void SetRewardInfo( HpScreenEventRewardListScrollData rewardInfo )
    {
        switch( rewardInfo.itemType )
        {
        case HpEventRewardDataManager.eREWARDTYPE.POINT:
        case HpEventRewardDataManager.eREWARDTYPE.ITERATINGPOINT:
        case HpEventRewardDataManager.eREWARDTYPE.POINTRECEIVED:
            SetPointRewardInfo( rewardInfo );
            break;

        case HpEventRewardDataManager.eREWARDTYPE.RANKING:
            SetRankingRewardInfo( rewardInfo );
            break;

        default:
            break;
        }
    }

    void SetRankingRewardInfo( HpScreenEventRewardListScrollData rewardInfo )
    {
        int rangeStart = rewardInfo.rankingStartValue;
        int rangeEnd = rewardInfo.rankingEndValue;

        // 同じ順位報酬なら
        if ( rangeStart == rangeEnd )
        {
            var message = HpLocalizeManager.GetMessage("marathon/rank_text").message;
            rewardConditionText.text = string.Format( message, rangeStart );

            if ( rangeEnd <= c_CHANGE_FONT_BORDER_RANK ) {
                rewardConditionText.fontSize = c_FONT_SIZE_FOR_SINGLE_RANK;
            }
        }
        else
        {
            var messageMulti = HpLocalizeManager.GetMessage("marathon/ranking_range_condition").message;
            var messageSingle = HpLocalizeManager.GetMessage("marathon/ranking_range_condition_single").message;

            rewardConditionText.text = string.Format( messageMulti, rangeStart, rangeEnd );

            if ( rangeEnd <= c_CHANGE_FONT_BORDER_RANK ) {
                rewardConditionText.text = string.Format( messageSingle, rangeStart, rangeEnd );
                rewardConditionText.fontSize = c_FONT_SIZE_FOR_RANGED_RANK;
            }
        }
    }

    void SetPointRewardInfo( HpScreenEventRewardListScrollData rewardInfo )
    {
        rewardConditionTextSub.enabled = false;

        var messagePoint = HpLocalizeManager.GetMessage("marathon/point_text").message;

        if ( rewardInfo.itemType == HpEventRewardDataManager.eREWARDTYPE.ITERATINGPOINT )
        {
            var messageMoreThan = HpLocalizeManager.GetMessage("common/more_than").message;
            int highestRewardPoint = HpScreenEventRankingAndReward.I.GetHighestRewardPoint();
            rewardConditionText.text = string.Format( messagePoint, highestRewardPoint ) + messageMoreThan;

            // 1回個別報酬なら
            bool isSingleReward = ( rewardInfo.rewards.Count == 1 );
            // [Number]pt交換ごとに
            string messageKey = isSingleReward ? "marathon/each_point" : "marathon/iterating_point_reward_condition";
            var messageEachPoint = HpLocalizeManager.GetMessage( messageKey ).message;
            rewardConditionTextSub.text = string.Format( messageEachPoint, rewardInfo.iteratingPoint );

            rewardConditionTextSub.enabled = true;
        }
        else
        {
            // [Number]pt交換で
            rewardConditionText.text = string.Format( messagePoint, rewardInfo.requiringPoint );
        }
    }
}
