/*
 * Holds a performance master row that names up to two effects by id, and resolves them into
 * HpMasterPerformanceEffect rows. FindPerformanceEffects looks up effect1Id and then effect2Id
 * through HpDef and returns a new list of the ones found, so the result has zero, one or two
 * entries in that order.
 */
using System.Collections.Generic;
using UnityEngine;

//パフォーマンス効果マスターデータクラス
public class HpMasterPerformance : HpMasterData
{
    public int effect1Id = -1;
    public int effect2Id = -1;
    public string name = string.Empty;
    public string description = string.Empty;

	public HpMasterPerformance ()
    {
        // 処理無し
    }

    /// <summary>
    /// 現在掛かっている効果のリストを取得します。
    /// </summary>
    public List<HpMasterPerformanceEffect> FindPerformanceEffects()
    {
        List<HpMasterPerformanceEffect> rPerformanceEffects = new List<HpMasterPerformanceEffect>();

        HpMasterPerformanceEffect performanceEffect = null;

        // 一つ目の効果を取得します。
        performanceEffect = HpDef.FindPerformanceEffect(this.effect1Id);
        // A lookup that returns null is skipped rather than added, so a missing effect shortens
        // the list instead of leaving a gap.
        if ( performanceEffect != null ) {
            rPerformanceEffects.Add(performanceEffect);
        }

        // 二つ目の効果を取得します。
        performanceEffect = HpDef.FindPerformanceEffect(this.effect2Id);
        if ( performanceEffect != null ) {
            rPerformanceEffects.Add(performanceEffect);
        }

        return(rPerformanceEffects);
    }

    /// <summary>
    /// 文字列化します。
    /// </summary>
    public override string ToString()
    {
        string sMessage = "[HpMasterPerformance] ";

        sMessage += "effect1Id=" + this.effect1Id + ", ";
        sMessage += "effect2Id=" + this.effect2Id + ", ";
        sMessage += "name=" + this.name + ", ";
        sMessage += "description=" + this.description + ", ";

        return(sMessage);
    }
}
