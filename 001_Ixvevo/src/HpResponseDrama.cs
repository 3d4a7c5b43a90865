/*
 * Carries separate base URLs and file lists for general assets and audio assets of a drama.
 */
using System.Collections.Generic;

public class HpResponseDrama {
    public string baseUrl = string.Empty; // アセットDLの基準URL
    public List<string> assets = new List<string>(); // アセットのリスト
    public string baseUrlAudio = string.Empty; // アセットオーディオ用DLの基準URL
    public List<string> assetsAudio = new List<string>(); // アセットオーディオのリスト
}
