// クエスト開放条件マスタ
public class HpMasterMainQuestReleaseCondition : HpMasterData
{
    public int questId;             // クエストID
    public int requiringQuestId;    // 開放条件クエストID

    /// <summary>
    /// ダンプ
    /// </summary>
    public override string ToString()
    {
        string outstr = "[HpMasterMainQuestReleaseCondition] ";
        // Dump keys use snake_case, unlike the camelCase field names, so search logs for quest_id
        // and requiring_quest_id.
        outstr += "quest_id=" + this.questId + ", ";
        outstr += "requiring_quest_id=" + this.requiringQuestId;
        return outstr;
    }
}
