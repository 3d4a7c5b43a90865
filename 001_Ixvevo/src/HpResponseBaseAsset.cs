/// <summary>
/// アセットベース情報
/// </summary>
[System.Serializable]
public class HpResponseBaseAsset {
    /// <summary>
    /// No initializer, so a new instance holds null rather than an empty string.
    /// </summary>
    public string baseUrl; // アセットDLの基準URL
}
