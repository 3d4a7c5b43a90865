/// <summary>
/// Exchange category row with a title, a label, a priority and a selectable flag stored as an int.
/// </summary>
public class HpMasterExchangeCategories : HpMasterData
  {
    public string title;
    public int priority;
    public int isListSelectable;
    public string label;

    /// <summary>
    /// Only exactly 1 counts as selectable; 0, 2 and -1 all return false.
    /// </summary>
    public bool IsListSelectable()
    {
      return this.isListSelectable == 1;
    }

    public override string ToString()
    {
      string str = "[HpMasterExchangeCategories] ";
      return (((str + "title=" + this.title + ", ") + "priority=" + (object) this.priority + ", ") + "isListSelectable=" + (object) this.isListSelectable + ", ") + "label=" + this.label;
    }
  }
