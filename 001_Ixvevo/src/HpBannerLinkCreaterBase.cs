/*
 * Base for the creators that turn a banner link string into a link object. It provides helpers
 * that split a "key=value" fragment on '='.
 */
using System;


/// <summary>
/// バナー遷移先を生成するクリエータークラス
/// </summary>
public abstract class HpBannerLinkCreaterBase
{
    protected const char c_ID_ASSIGNMENT_DELIMITER = '?';       // ID変数指定文字（分類）
    protected const char c_SPLIT_CHAR = ':';                    // 文字列分解文字
    protected const char c_ID_EXTRACTION_DELIMITER = '=';       // キー区分文字

    /// <summary>
    /// 遷移先を生成
    /// </summary>
    /// <param name="pLinkTo">遷移先文字列</param>
    /// <returns>HpBannerLinkBaseクラスを継承した派生クラスのインスタンス</returns>
    public abstract HpBannerLinkBase Create(string pLinkTo);

    /// <summary>
    /// IDの文字列からIDを抽出し、数値として返却する
    /// </summary>
    /// <param name="pIdString">IDの文字列</param>
    /// <returns>抽出したID</returns>
    protected int ExtractionIdByIdString(string pIdString)
    {
        // Example: "id=12" returns 12. A non-numeric value returns 0, because TryParse overwrites
        // the -1 with zero on failure, and text without '=' throws.
        string[] sSplitPath = pIdString.Split(c_ID_EXTRACTION_DELIMITER);
        int id = -1;
        bool success = int.TryParse(sSplitPath[1], out id);
        return id;
    }

    /// <summary>
    /// IDの文字列から値を抽出し、文字列として返却する
    /// </summary>
    /// <param name="pIdString">IDの文字列</param>
    /// <returns>抽出した値</returns>
    protected string ExtractionStringByIdString(string pIdString)
    {
        string[] sSplitPath = pIdString.Split(c_ID_EXTRACTION_DELIMITER);
        return sSplitPath[1];
    }

    protected string ExtractionKey(string pString)
    {
        // Returns the text before the first '=', or the whole string when there is none; for
        // example, "gasha_id=7" gives "gasha_id".
        string[] sSplitPath = pString.Split(c_ID_EXTRACTION_DELIMITER);
        return sSplitPath[0];
    }
}
