/// <summary>
/// Cycle form of the focus-card level row, which holds a set id, a target type, start and end
/// levels and a focus-card number; it adds only its own log tag.
/// </summary>
public class HpMasterCycleFocusCardLevel : HpMasterEventFocusCardLevel
  {
    public override string ToString()
    {
      string str = "[HpMasterCycleFocusCardLevel]";
      return ((((str + "setId=" + (object) this.setId + ",") + "targetType=" + (object) this.targetType + ",") + "startLevel=" + (object) this.startLevel + ",") + "endLevel=" + (object) this.endLevel + ",") + "focusCardNumber=" + (object) this.focusCardNumber;
    }
  }
