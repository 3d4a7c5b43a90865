/*
 * Point counters, maxima and rest-second timers all start at -1, so each Validate method reports
 * whether a non-negative value replaced the default: ap left at -1 fails ValidateAp, while 0
 * passes.
 */
using System;

/// <summary>
/// パートナー（一触）クラス（他人（Uncle　一触））アイテム取得APIのクラス
/// </summary>
/// 

[Serializable]
public class HpResponseStatusPoints
{
    //パートナー
    public int ap = -1;
    public int apMax = -1;
    public double apRestSec = -1;
    public int lp = -1;             //Live点（課金石）
    public int lpMax = -1;          //最大Live点（課金石）
    public double lpRestSec = -1;   //Live点回復時間
                                    // nullチェック
    public bool ValidateAp() { return (0 <= ap); }
    public bool ValidateApMax() { return (0 <= apMax); }
    public bool ValidateApRestSec() { return (0 <= apRestSec); }
    public bool ValidateLp() { return (0 <= lp); }
    public bool ValidateLpMax() { return (0 <= lpMax); }
    public bool ValidateLpRestSec() { return (0 <= lpRestSec); }
}
