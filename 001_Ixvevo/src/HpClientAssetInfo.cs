/// <summary>
/// ClientAssetInfo
/// </summary>
public class HpClientAssetInfo : HpMasterData
{
    /// <summary>
    /// HpMasterBin.Decode fills these fields in the download manager, which matches name against
    /// requested paths and appends hash to form hashed paths.
    /// </summary>
    public int id = 0;
    public string name = string.Empty;
    public string hash = string.Empty;
    public int filesize = 0;


    /// <summary>
    /// Builds a one-line debug text of all four fields.
    /// </summary>
    public override string ToString()
    {
        string text = "[HpClientAssetInfo]" +
                " id=" + id.ToString() +
                ", name=" + name.ToString() +
                ", hash=" + hash.ToString() +
                ", filesize=" + filesize;
        return text;
    }
}
