/*
 * Holds one row that links a song and a character to a position and to the names of a dance motion
 * asset and a facial asset; ToString assembles those five values with a StringBuilder.
 */
using System.Text;

/// <summary>
/// 楽曲に含まれるような情報
/// </summary>
public class HpMasterSongCharacterMotion : HpMasterData
{
    public int songId;
    public int characterId;
    public int position;
    /// <summary>
    /// Unlike most string fields in these tables, the two asset names have no initializer and stay
    /// null until set; StringBuilder.Append adds nothing for a null string.
    /// </summary>
    public string danceMotionAssetName;
    public string facialAssetName;

    public HpMasterSongCharacterMotion ()
    {
        // 処理無し
    }

    public override string ToString()
    {
        StringBuilder rMessage = new StringBuilder();
        rMessage.Append("[HpMasterSongCharacterMotion] ");
        rMessage.Append("songId = ");
        rMessage.Append(this.songId);
        rMessage.Append("characterId = ");
        rMessage.Append(this.characterId);
        rMessage.Append("position = ");
        rMessage.Append(this.position);
        rMessage.Append("danceMotionAssetName = ");
        rMessage.Append(this.danceMotionAssetName);
        rMessage.Append("facialAssetName = ");
        rMessage.Append(this.facialAssetName);

        return(rMessage.ToString());
    }
}
