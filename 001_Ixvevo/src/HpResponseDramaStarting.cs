/*
 * Holds a drama start response: a first-play flag plus base URLs and file lists for general and
 * audio assets. ToString produces a readable dump of all of these.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class HpResponseDramaStarting {
    public bool isNew = false; // 初めてプレイしたドラマか否か
    public string baseUrl = string.Empty; // アセットDLの基準URL
    public string baseUrlAudio = string.Empty; // アセットオーディオDLの基準URL
    public List<string> assets = new List<string>(); // アセットDL
    public List<string> assetsAudio = new List<string>(); // アセットオーディオDL

    /// <summary>
    /// 文字列返却関数
    /// </summary>
    /// <returns>文字列</returns>
    public override string ToString() {
        string wStr = string.Empty;
        // The layout matches the asset response dump, except that it opens with the isNew line and
        // closes with a second divider.
        wStr += "isNew : " + this.isNew + "\n";
        wStr += "baseUrl : " + this.baseUrl + "\n";
        wStr += "assets : \n";
        for (int i = 0; i < this.assets.Count; ++i) {
            wStr += "\t" + this.assets[i] + "\n";
        }
        wStr += "---------------------------------------------------\n";
        wStr += "baseUrlAudio : " + this.baseUrlAudio + "\n";
        wStr += "assetsAudio : \n";
        for (int i = 0; i < this.assetsAudio.Count; ++i) {
            wStr += "\t" + this.assetsAudio[i] + "\n";
        }
        wStr += "---------------------------------------------------\n";

        return wStr;
    }
}
