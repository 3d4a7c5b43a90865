/// <summary>
/// Master-data row for one beginner mission cell: the mission and reward set ids, a count, and text
/// fields for type, condition, title, description, hint, category and link target.
/// </summary>
public class HpMasterBeginnerMissionCells : HpMasterData
  {
    public int beginnerMissionId;
    public int rewardSetId;
    public int num;
    public string type;
    public string condition;
    public string title;
    public string description;
    public string hint;
    public string category;
    public string linkTo;

    public override string ToString()
    {
      string str = "[HpMasterBeginnerMissionCells] ";
      // A null string field shows as nothing after its '=', because C# string concatenation treats
      // null as an empty string.
      return ((((((((str + "beginnerMissionId=" + (object) this.beginnerMissionId + ", ") + "rewardSetId=" + (object) this.rewardSetId + ", ") + "num=" + (object) this.num + ", ") + "type=" + this.type + ", ") + "condition=" + this.condition + ", ") + "title=" + this.title + ", ") + "description=" + this.description + ", ") + "hint=" + this.hint + ", ") + "linkTo=" + this.linkTo;
    }
  }
