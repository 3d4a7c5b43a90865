/// <summary>
/// Holds one master-data row that pairs a card id with a long start value, and prints both for
/// logging.
/// </summary>
public class HpMasterAlbumCards : HpMasterData
  {
    public int cardId;
    public long startAt;

    public override string ToString()
    {
      string str = "[HpMasterAlbumCards] ";
      return (str + "cardId=" + (object) this.cardId + ", ") + "startAt=" + (object) this.startAt;
    }
  }
