using System.Collections.Generic;
using System;

/// <summary>
/// ミッション一覧の情報。
/// </summary>
/// <remarks>
/// ミッション一覧取得APIのレスポンスクラス。
/// </remarks>
//SAPI-86 ミッションUI
[Serializable]
public class HpResponseUserMissions
{
    /// <summary>
    /// デイリーミッション情報。
    /// </summary>
    public List<HpResponseUserMission> dailyMissions;
    /// <summary>
    /// ウィークリーミッション情報。
    /// </summary>
    public List<HpResponseUserMission> weeklyMissions;
    /// <summary>
    /// レギュラーミッション情報。
    /// </summary>
    public List<HpResponseUserMission> regularMissions;
    /// <summary>
    /// イベントミッション情報。
    /// </summary>
    public List<HpResponseUserMission> eventMissions;
}

/// <summary>
/// ミッション情報。
/// </summary>
[Serializable]
public class HpResponseUserMission
{
    /// <summary>
    /// Only this displayType marks a song mission; the match is exact and case-sensitive.
    /// </summary>
    private const string c_TYPE_SONG = "song";

    /// <summary>
    /// The lists above have no defaults, so each may be null when the reply omits it.
    /// </summary>
    public int id;                  // ミッションID。
    public bool isCleared;          // クリアフラグ。
    public long startAt;            // ミッション開始日時。
    public long endAt;              // ミッション終了日時。
    /// <summary>
    /// Progress toward maxCount; long avoids overflow on large counts.
    /// </summary>
    public long currentCount;       // ミッションの現在進捗値。
    public long maxCount;           // ミッションの設定値（最大値）。
    public string displayType = string.Empty;       // ミッションボタンに表示するアイコン名。
    /// <summary>
    /// No default is set; this may be null when the mission is not a song mission.
    /// </summary>
    public HpResponseMissionDetails details;        // ミッション詳細。

    public bool IsSongMission()
    {
        // Ordinal string equality, so "Song" would not match.
        return this.displayType == c_TYPE_SONG;
    }
}

/// <summary>
/// ミッション詳細。
/// </summary>
[Serializable]
public class HpResponseMissionDetails
{
    /// <summary>
    /// Read for song missions; IsSongMission decides when it applies.
    /// </summary>
    public int songId;
}
