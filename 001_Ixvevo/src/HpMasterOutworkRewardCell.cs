/*
 * Links an outwork to one reward with a priority: HpMasterOutwork.GetExpectedRewardList selects
 * the cells whose outworkId matches its key, sorts them by priority from highest, and resolves
 * each outworkRewardId in the reward table.
 */
using UnityEngine;

/// <summary>
/// 外部仕事報酬テーブルデータ
/// </summary>
public class HpMasterOutworkRewardCell : HpMasterData
{
    public int outworkId;
    public int outworkRewardId;
    public int priority;


    //--------------------------------------------------------------
    //  コンストラクタ
    //--------------------------------------------------------------
    public HpMasterOutworkRewardCell()
    {
        // 処理無し
    }


    /// <summary>
    /// 文字列化します
    /// </summary>
    public override string ToString()
    {
        string sMessage = "[HpMasterOutworkRewardCell]";
        sMessage += "outworkId=" + outworkId + ", ";
        sMessage += "outworkRewardId=" + outworkRewardId + ", ";
        sMessage += "priority=" + priority + ", ";
        return sMessage;
    }
}
