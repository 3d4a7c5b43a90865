/// <summary>
/// Adds a cycle id, which defaults to 0, to the inherited level and song id pair.
/// </summary>
public class HpMasterCycleRequiringSongs : HpMasterEventRequiringSongs
  {
    public int cycleId;

    public override string ToString()
    {
      string str = "[HpMasterCycleRequiringSongs] ";
      return ((str + "cycleId=" + (object) this.cycleId + ", ") + "level=" + (object) this.level + ", ") + "songId=" + (object) this.songId + ", ";
    }
  }
