/// <summary>
/// Holds a receivable reward count whose default is -1 before assignment.
/// </summary>
public class HpResponseBeginnerMissionCurrent {
    public int receivableRewardsCount = -1; //受け取り可能報酬データ数
}
