/*
 * Bundles a base URL, an asset path list that starts empty, formation input data, and an image URL
 * defaulting to empty.
 */
using System.Collections.Generic;

/// <summary>
/// Omniliveに必要な3Dアセットパスをまとめたデータクラス
/// </summary>
public class HpOmniLive3DAssetPathPack
{
    public string baseUrl;
    public List<string> assets = new List<string>();
    public OlManualInputData formationAssetPaths;
    public string kizunaTextImageUrl = string.Empty;
}
