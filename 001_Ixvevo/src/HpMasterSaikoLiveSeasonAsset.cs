/// <summary>
/// Live最高シーズンロビーのステージ情報
/// </summary>
public class HpMasterSaikoLiveSeasonAsset : HpMasterData
{
    /// <summary>
    /// Plain path text; this class does not load it.
    /// </summary>
    public string assetPath = string.Empty;

    public HpMasterSaikoLiveSeasonAsset ()
    {
        // 処理無し
    }

    /// <summary>
    /// Prints only assetPath, with no trailing separator.
    /// </summary>
    public override string ToString()
    {
        string sMessage = "[HpMasterSaikoLiveSeasonAsset] ";

        sMessage += "assetPath=" + this.assetPath;

        return(sMessage);
    }
}
