/// <summary>
/// Holds a base URL and asset paths as public fields, with no logic.
/// </summary>
public class HpOmniLive2DAssetPathPack
{
    public string baseUrl;
    public string dataAssetPath;
    public string stageAssetPath;
    public string kizunaImagePath;
    public string[] characterAssetPath;
}
