/// <summary>
/// Base boost row that holds a set id, a target type, an integer ap value and a float coefficient
/// that defaults to 1; the cycle boost row derives from it.
/// </summary>
public class HpMasterEventBoosts : HpMasterData
  {
    public int setId;
    public int targetType;
    public int ap;
    public float coefficient = 1f;

    public override string ToString()
    {
      string str = "[HpMasterEventBoosts]";
      return (((str + "setId=" + (object) this.setId + ",") + "additionalAp=" + (object) this.targetType + ",") + "additionalPercent" + (object) this.ap + ",") + "coefficient=" + (object) this.coefficient;
    }
  }
