/// <summary>
/// Row that maps a set id and a rank to the minimum score for that rank, and prints all three
/// values.
/// </summary>
public class HpMasterCyclePartyLiveScoreRank : HpMasterData
  {
    public int setId;
    public int rank;
    public int minScore;

    public override string ToString()
    {
      string str = "[HpMasterCyclePartyLiveScoreRank] ";
      return (str + "set_id = " + this.setId.ToString() + ", ") + "rank = " + this.rank.ToString() + ", " + "minScore = " + this.minScore.ToString();
    }
  }
