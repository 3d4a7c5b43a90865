/// <summary>
/// Cycle form of the focus-card words row: it adds no fields and changes only the log tag.
/// </summary>
public class HpMasterCycleFocusCardWords : HpMasterEventFocusCardWords
  {
    public override string ToString()
    {
      string str = "[HpMasterCycleFocusCardWords]";
      return ((str + "focusCardId=" + (object) this.focusCardId + ",") + "wordType=" + (object) this.wordType + ",") + "words=" + this.words;
    }
  }
