/// <summary>
/// 進行中のライブ情報
/// </summary>
public class HpResponseCurrentLive {
    /// <summary>
    /// Starts at -1. ToString ignores it and always returns an empty string.
    /// </summary>
    public int sDummy = -1;
    /// <summary>
    /// 文字参照返却関数
    /// </summary>
    /// <returns>文字列</returns>
    public override string ToString() {
        string wStr = string.Empty;
        return wStr;
    }
}
