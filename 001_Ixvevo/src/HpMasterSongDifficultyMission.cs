/// <summary>
/// 楽曲難易度ごとのミッションのデータテーブル
/// </summary>
public class HpMasterSongDifficultyMission : HpMasterData
{
    public int id;
    public int song_difficulty_id;
    public string type = string.Empty;
    public string title = string.Empty;
    public string description = string.Empty;
    /// <summary>
    /// A plain int with no range check here.
    /// </summary>
    public int num;
    /// <summary>
    /// Kept as raw text; this class does not parse it.
    /// </summary>
    public string conditions = string.Empty;
    /// <summary>
    /// item_id, item_type, level and quantity describe an item entry as plain values, and no item
    /// lookup is done here.
    /// </summary>
    public int item_id;
    public string item_type = string.Empty;
    public int level;
    public int quantity;

    public HpMasterSongDifficultyMission ()
    {
        // 処理無し
    }

    /// <summary>
    /// Prints all eleven fields, with type placed before song_difficulty_id.
    /// </summary>
    public override string ToString()
    {
        string sMessage = "[HpMasterMainQuestRequiringSongs] ";

        sMessage += "id = " + this.id.ToString() + ",";
        sMessage += "type = " + this.type + ",";
        sMessage += "song_difficulty_id = " + this.song_difficulty_id.ToString() + ",";
        sMessage += "title = " + this.title + ",";
        sMessage += "description = " + this.description + ",";
        sMessage += "num = " + this.num.ToString() + ",";
        sMessage += "conditions = " + this.conditions + ",";
        sMessage += "item_id = " + this.item_id.ToString() + ",";
        sMessage += "item_type = " + this.item_type + ",";
        sMessage += "level = " + this.level.ToString() + ",";
        sMessage += "quantity = " + this.quantity.ToString();

        return(sMessage);
    }
}
