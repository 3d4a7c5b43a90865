/// <summary>
/// Abstract row that describes, for a set id, a target type and a focus-card number, a level range
/// from startLevel to endLevel.
/// </summary>
public abstract class HpMasterEventFocusCardLevel : HpMasterData
  {
    public int setId;
    public int targetType;
    public int focusCardNumber;
    /// <summary>
    /// Both levels start at 1, so a row that never sets them covers only level 1.
    /// </summary>
    public int startLevel = 1;
    public int endLevel = 1;

    public override string ToString()
    {
      string str = "[HpMasterEventFocusCardLevel]";
      return ((((str + "setId=" + (object) this.setId + ",") + "targetType=" + (object) this.targetType + ",") + "startLevel=" + (object) this.startLevel + ",") + "endLevel=" + (object) this.endLevel + ",") + "focusCardNumber=" + (object) this.focusCardNumber;
    }
  }
