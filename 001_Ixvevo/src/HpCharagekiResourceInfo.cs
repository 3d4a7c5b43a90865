/*
 * Groups an asset name with lists of resource names by kind (sprite, CSV, font, prefab, binary,
 * audio), and each list starts empty rather than null.
 */
using System.Collections.Generic;

/// <summary>
/// 資源管理関連情報を保持するクラス
/// </summary>
public class HpCharagekiResourceInfo
{
    public string assetName = string.Empty;
    public List<string> listSprite = new List<string>();
    public List<string> listCsv = new List<string>();
    public List<string> listFont = new List<string>();
    public List<string> listPrefab = new List<string>();
    public List<string> listBinary = new List<string>();
    public List<string> listAudio = new List<string>();
}
