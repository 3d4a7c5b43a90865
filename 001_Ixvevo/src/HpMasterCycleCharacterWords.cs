/// <summary>
/// Concrete cycle form of the abstract character-words row: it adds no fields and prints the
/// inherited ones under its own tag.
/// </summary>
public class HpMasterCycleCharacterWords : HpMasterEventCharacterWords
  {
    public override string ToString()
    {
      string str = "[HpMasterCycleCharacterWords]";
      return (((str + "setId=" + (object) this.setId + ",") + "characterId=" + (object) this.characterId + ",") + "wordType=" + (object) this.wordType + ",") + "words=" + this.words + ",";
    }
  }
