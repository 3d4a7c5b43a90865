/// <summary>
/// Abstract row that holds a text string for a focus card id and a word type; the id defaults to -1
/// and the text to empty.
/// </summary>
public abstract class HpMasterEventFocusCardWords : HpMasterData
  {
    public int wordType;
    public int focusCardId = -1;
    public string words = string.Empty;

    public override string ToString()
    {
      string str = "[HpMasterEventFocusCardWords]";
      return ((str + "focusCardId=" + (object) this.focusCardId + ",") + "wordType=" + (object) this.wordType + ",") + "words=" + this.words;
    }
  }
