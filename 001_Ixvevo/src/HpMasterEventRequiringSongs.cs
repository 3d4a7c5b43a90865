/// <summary>
/// Abstract row that pairs a level with a song id; both default to 0.
/// </summary>
public abstract class HpMasterEventRequiringSongs : HpMasterData
  {
    public int level;
    public int songId;

    public override string ToString()
    {
      string str = "[HpMasterEventRequiringSongs] ";
      return (str + "level=" + (object) this.level + ", ") + "songId=" + (object) this.songId + ", ";
    }
  }
