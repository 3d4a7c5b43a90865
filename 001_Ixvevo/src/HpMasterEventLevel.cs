/// <summary>
/// Abstract level row that reports its set id as the level type to HpMasterLevelBase.
/// </summary>
public abstract class HpMasterEventLevel : HpMasterLevelBase
  {
    /// <summary>
    /// Defaults to -1, so GetLevelType returns -1 for a row that never set it.
    /// </summary>
    public int setId = -1;

    public override int GetLevelType()
    {
      return this.setId;
    }

    public override string ToString()
    {
      string str = "[HpMasterMarathonLevel]";
      return ((str + "setId" + (object) this.setId + ",") + "level" + (object) this.level + ",") + "exp" + (object) this.exp;
    }
  }
