/// <summary>
/// サーバー切り替えリクエスト情報
/// </summary>
[System.Serializable]
public class HpResponseChangeServer : HpResponseBase {
    public string host = string.Empty; // 接続先 URL
    /// <summary>
    /// サーバー取得
    /// </summary>
    /// <returns>サーバー情報</returns>
    public string GetServer() {
        // Adds a slash only when missing. "a.b" becomes "a.b/", while "a.b/" is returned
        // unchanged.
        if (this.host.EndsWith("/")) {
            return this.host;
        } else {
            return this.host + "/";
        }
    }
}
