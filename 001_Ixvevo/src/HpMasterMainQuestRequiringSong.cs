// メインクエスト必要楽曲マスター
public class HpMasterMainQuestRequiringSong : HpMasterData
{
    public int id;
    public int questId;             // クエストID
    public int songId;              // ライブ指定楽曲ID

    #region serialize

    /// <summary>
    /// 덤프
    /// </summary>
    public override string ToString()
    {
        // The tag ends in Songs, unlike the class name, and fields are joined by "," with no
        // space, so search logs by this exact tag.
        string outstr = "[HpMasterMainQuestRequiringSongs] ";
        outstr += "id = " + this.id.ToString() + ",";
        outstr += "questId = " + this.questId.ToString() + ",";
        outstr += "songId = " + this.songId.ToString();
        return outstr;
    }
    #endregion
}
