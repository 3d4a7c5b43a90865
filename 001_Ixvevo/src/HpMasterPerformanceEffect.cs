/*
 * Holds a performance effect row whose target column is text, and decodes that text on demand into
 * HpMasterPerformanceEffectTarget, a pair of id lists for characters and attributes.
 */
using System.Collections.Generic;

/// <summary>
/// パフォーマンス効果関係のデータテーブル
/// </summary>
public class HpMasterPerformanceEffect : HpMasterData
{
    public string type = string.Empty;
    public int value;
    public string target = string.Empty;
    public string description = string.Empty;


    public HpMasterPerformanceEffect ()
    {
        // 処理無し
    }

    /// <summary>
    /// ＨＰパフォーマンス効果の適用先のID情報を返却します。
    /// </summary>
    public HpMasterPerformanceEffectTarget GetEffectTarget()
    {
        HpMasterPerformanceEffectTarget rInfo = new HpMasterPerformanceEffectTarget();

        // Decoding runs on every call into a fresh object whose lists start empty, so results are
        // never shared between callers.
        HpJson.Decode(this.target, rInfo);

        return(rInfo);
    }

    /// <summary>
    /// 文字列化します
    /// </summary>
    public override string ToString()
    {
        string sMessage = "[HpMasterPerformanceEffect] ";

        sMessage += "type=" + this.type + ", ";
        sMessage += "value=" + this.value + ", ";
        // ToString leaves the target text out of its output.
        sMessage += "description=" + this.description;

        return(sMessage);
    }
}

/// <summary>
/// パフォーマンス効果の適用対象のID情報を保持します。
/// </summary>
public class HpMasterPerformanceEffectTarget
{
    public List<int> characters = new List<int>();   //  キャラクターIDリスト
    public List<int> attributes = new List<int>();   //属性IDリスト


    public HpMasterPerformanceEffectTarget ()
    {
        // 処理無し
    }
}
