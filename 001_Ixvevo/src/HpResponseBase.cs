/// <summary>
/// レスポンス情報
/// </summary>
[System.Serializable]
public class HpResponseBase {
    /// <summary>
    /// Server clock at reply time, shared by every reply type that derives from this class.
    /// </summary>
    public long serverTime; // レスポンス時点のサーバーが認識している時刻
}
