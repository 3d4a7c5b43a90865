/// <summary>
/// 楽曲難易度ごとのデータテーブル
/// </summary>
public class HpMasterSongDifficulty : HpMasterData
{
    public int id;
    public int songId;
    /// <summary>
    /// difficulty and level are separate ints; this class does not derive one from the other.
    /// </summary>
    public int difficulty;
    public int level;
    /// <summary>
    /// The four rank thresholds are minimum scores from rank B up to SS; they are stored as given
    /// and not checked for order here.
    /// </summary>
    public int rankBMinScore;
    public int rankAMinScore;
    public int rankSMinScore;
    public int rankSsMinScore;
    /// <summary>
    /// traceLineLength is the only float among the settings that are not fever points.
    /// </summary>
    public float traceLineLength;
    /// <summary>
    /// judgeOk through judgeMultTap are five int settings named after judgement grades; this class
    /// only stores them.
    /// </summary>
    public int judgeOk;
    public int judgeGood;
    public int judgeGreat;
    public int judgePerfect;
    public int judgeMultTap;
    /// <summary>
    /// The fever point values come in three sets over the same five grades (Lost, Ok, Good, Great,
    /// Perfect): one named InFever, one OutFever and one with neither suffix. Nothing in this class
    /// chooses among them.
    /// </summary>
    public float feverPointLostInFever;
    public float feverPointOkInFever;
    public float feverPointGoodInFever;
    public float feverPointGreatInFever;
    public float feverPointPerfectInFever;
    public float feverPointLostOutFever;
    public float feverPointOkOutFever;
    public float feverPointGoodOutFever;
    public float feverPointGreatOutFever;
    public float feverPointPerfectOutFever;
    public float feverPointLost;
    public float feverPointOk;
    public float feverPointGood;
    public float feverPointGreat;
    public float feverPointPerfect;
    /// <summary>
    /// The acquire fields are plain ints; this class does no computation with them.
    /// </summary>
    public int acquireUserExp;
    public int acquireCardExp;
    public int acquireFansCount;
    public int acquireProducePoint;
    /// <summary>
    /// Kept as given; this class does not count notes.
    /// </summary>
    public int notesCount;
	
    public HpMasterSongDifficulty ()
    {
        // 処理無し
    }

    /// <summary>
    /// Each value goes through its own ToString(), which uses the current culture, so float fields
    /// may print with a decimal comma under some locales.
    /// </summary>
    public override string ToString()
    {
        string sMessage = "[HpMasterMainQuestRequiringSongs] ";

        sMessage += "id = " + this.id.ToString() + ",";
        sMessage += "songId = " + this.songId.ToString() + ",";
        sMessage += "difficulty = " + this.difficulty.ToString() + ",";
        sMessage += "level = " + this.level.ToString();
        sMessage += "rankBMinScore = " + this.rankBMinScore.ToString();
        sMessage += "rankAMinScore = " + this.rankAMinScore.ToString();
        sMessage += "rankSMinScore = " + this.rankSMinScore.ToString();
        sMessage += "rankSsMinScore = " + this.rankSsMinScore.ToString();
        sMessage += "traceLineLength = " + this.traceLineLength.ToString();
        sMessage += "judgeOk = " + this.judgeOk.ToString();
        sMessage += "judgeGood = " + this.judgeGood.ToString();
        sMessage += "judgeGreat = " + this.judgeGreat.ToString();
        sMessage += "judgePerfect = " + this.judgePerfect.ToString();
        sMessage += "judgeMultTap = " + this.judgeMultTap.ToString();
        sMessage += "feverPointLostInFever = " + this.feverPointLostInFever.ToString();
        sMessage += "feverPointOkInFever = " + this.feverPointOkInFever.ToString();
        sMessage += "feverPointGoodInFever = " + this.feverPointGoodInFever.ToString();
        sMessage += "feverPointGreatInFever = " + this.feverPointGreatInFever.ToString();
        sMessage += "feverPointPerfectInFever = " + this.feverPointPerfectInFever.ToString();
        sMessage += "feverPointLostOutFever = " + this.feverPointLostOutFever.ToString();
        sMessage += "feverPointOkOutFever = " + this.feverPointOkOutFever.ToString();
        sMessage += "feverPointGoodOutFever = " + this.feverPointGoodOutFever.ToString();
        sMessage += "feverPointGreatOutFever = " + this.feverPointGreatOutFever.ToString();
        sMessage += "feverPointPerfectOutFever = " + this.feverPointPerfectOutFever.ToString();
        sMessage += "feverPointLost = " + this.feverPointLost.ToString();
        sMessage += "feverPointOk = " + this.feverPointOk.ToString();
        sMessage += "feverPointGood = " + this.feverPointGood.ToString();
        sMessage += "feverPointGreat = " + this.feverPointGreat.ToString();
        sMessage += "feverPointPerfect = " + this.feverPointPerfect.ToString();
        sMessage += "acquireCardExp = " + this.acquireCardExp.ToString();
        sMessage += "acquireFansCount = " + this.acquireFansCount.ToString();
        sMessage += "acquireProducePoint = " + this.acquireProducePoint.ToString();
        sMessage += "notesCount = " + this.notesCount.ToString();
	
        return(sMessage);
    }
}
