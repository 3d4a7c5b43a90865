using System;

/*
 * アピールタイム API(/quests/appealTime)返却部
 */
[Serializable]
public class HpResponseQuestsAppealTime
{
    /// <summary>
    /// A value of 0 here, or in endAt, makes IsUpdate report no update.
    /// </summary>
    public int additionalPercent;   // 増加率
    public long endAt;              // アピールタイムの終了日時
    public bool isExtended;         // 延長フラグ
    public int durationSeconds;     // アピールタイム増加効果の継続時間（単位: 秒）

    //_API_->_override
    /// <summary>
    /// データ更新フラグ
    /// 増加率
    /// 終了日時
    /// </summary>
    public bool IsUpdate()
    {
        // Both fields must be non-zero. For example, additionalPercent 20 with endAt 0 is not an
        // update.
        return additionalPercent != 0 && endAt != 0;
    }

    //_API_->_override
    /// <summary>
    /// 継続時間を分に変換して返す
    /// </summary>
    public int GetDurationMinutes()
    {
        // Integer division truncates toward zero, so 150 seconds gives 2 minutes and 59 seconds
        // gives 0.
        return (int)(durationSeconds / 60);
    }
}
