/// <summary>
/// Focus-card row tied to a cycle; it reports its own cycle id as the event id.
/// </summary>
public class HpMasterCycleFocusCard : HpMasterEventFocusCard
  {
    /// <summary>
    /// Starts at -1, and GetEventId returns it unchanged, so a row that never set it reports -1.
    /// </summary>
    public int cycleId = -1;

    public override int GetEventId()
    {
      return this.cycleId;
    }

    public override string ToString()
    {
      string str = "[HpMasterCycleFocusCard]";
      return (((str + "cycleId=" + (object) this.cycleId + ",") + "cardId=" + (object) this.cardId + ",") + "isChanged=" + (object) this.isChanged + ",") + "number=" + (object) this.number;
    }
  }
