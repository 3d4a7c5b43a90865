/// <summary>
/// Holds two reward entries for one main-quest condition mission, a song reward and an item reward.
/// </summary>
public class HpMainQuestMissionRewardSet
{
    #region Public

    public HpMasterMainQuestConditionMissionRewardItem	rewardSong;
    public HpMasterMainQuestConditionMissionRewardItem 	rewardItem;

    #endregion
}
