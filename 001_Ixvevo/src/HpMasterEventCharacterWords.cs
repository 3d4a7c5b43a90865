/// <summary>
/// Abstract row that ties a text string to a set id, a word type and a character id, with -1 and
/// empty defaults for unassigned values; cycle rows derive from it.
/// </summary>
public abstract class HpMasterEventCharacterWords : HpMasterData
  {
    public int setId;
    public int wordType;
    public int characterId = -1;
    public string words = string.Empty;

    public override string ToString()
    {
      string str = "[HpMasterEventCharacterWords]";
      return (((str + "setId=" + (object) this.setId + ",") + "characterId=" + (object) this.characterId + ",") + "wordType=" + (object) this.wordType + ",") + "words=" + this.words + ",";
    }
  }
