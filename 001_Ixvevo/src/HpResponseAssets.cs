/*
 * Holds an asset download response: one base URL with a list of asset names, and a separate base
 * URL with a list of audio asset names. ToString turns both into a multi-line text dump.
 */
using System.Collections.Generic;

/// <summary>
/// アセット取得 API レスポンス情報構造体
/// </summary>
public class HpResponseAssets {
    public string baseUrl = string.Empty; // アセットDLの基準URL
    public List<string> assets = new List<string>(); // アセットのリスト
    public string baseUrlAudio = string.Empty; // アセットオーディオ用DLの基準URL
    public List<string> assetsAudio = new List<string>(); // アセットオーディオのリスト

    /// <summary>
    /// 文字列返却関数
    /// </summary>
    /// <returns>文字列</returns>
    public override string ToString() {
        string wStr = string.Empty;

        wStr += "baseUrl : " + this.baseUrl + "\n";
        wStr += "assets : \n";
        // Each entry is written on its own tab-indented line. An empty list leaves only the
        // "assets :" header before the divider line.
        for (int i = 0; i < this.assets.Count; ++i) {
            wStr += "\t" + this.assets[i] + "\n";
        }
        wStr += "---------------------------------------------------\n";
        wStr += "baseUrlAudio : " + this.baseUrlAudio + "\n";
        wStr += "assetsAudio : \n";
        for (int i = 0; i < this.assetsAudio.Count; ++i) {
            wStr += "\t" + this.assetsAudio[i] + "\n";
        }

        return wStr;
    }
}
