/// <summary>
/// Master-data row that holds a reward set id and a count, with a ToString that prints both for
/// debugging.
/// </summary>
public class HpMasterBeginnerMission : HpMasterData
  {
    public int rewardSetId;
    public int num;

    public override string ToString()
    {
      string str = "[HpMasterBeginnerMission] ";
      return (str + "rewardSetId=" + (object) this.rewardSetId + ", ") + "num=" + (object) this.num;
    }
  }
