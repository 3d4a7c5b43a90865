/// <summary>
/// Master-data row that carries a title and an image path; only the title appears in ToString.
/// </summary>
public class HpMasterBeginnerMissionRewardSets : HpMasterData
  {
    public string title;
    public string imagePath;

    public override string ToString()
    {
      string str = "[HpMasterBeginnerMissionRewardSets] ";
      return str + "title=" + this.title;
    }
  }
