using System;
using System.Collections.Generic;

#region イベント共通

/// <summary>
/// イベント共通部分
/// </summary>
[Serializable]
public abstract class HpResponseEvent
{
    /// <summary>
    /// Shared by every event type. The four times below split the event lifecycle, and GetStatus
    /// relies on their order.
    /// </summary>
    public int id;                              // イベントID
    public long startAt;                        // イベント開始時間／ユーザー向けのイベント開始日時
    /// <summary>
    /// From this time on, joining midway is no longer allowed.
    /// </summary>
    public long endAt;                          // イベント終了時間／以降、途中参加が不可能になる日時
    /// <summary>
    /// From this time on, every menu is closed.
    /// </summary>
    public long collectingEndAt;                // 集計終了時間／以降、全メニューが不可能になる日時
    /// <summary>
    /// After this time, the state returns to the same as before the event.
    /// </summary>
    public long openCloseEndAt;                 // 開閉式終了日時／古い結果データ等を閲覧可能な状態から、開催前と同じ状態になる日時
    public string title = string.Empty;                         // イベントタイトル
    public string storyPath = string.Empty;     // イベント概要説明
    public string episodeImagePath = string.Empty;  // 上部画像のサーバーパス
    public string topImagePath = string.Empty;      // エピソードページのイベントサムネイル画像のサーバーパス
    /// <summary>
    /// No default is set; this may be null when the event has no banner.
    /// </summary>
    public HpResponseEventBanner banner;                // バナー情報
    /// <summary>
    /// Shows a link to the missions while the event is in progress.
    /// </summary>
    public bool hasLinkToMission;                                 // 進行中イベントとして、ミッションリンクを表示するか
}

// ----------

/// <summary>
/// イベントバナー
/// </summary>
[Serializable]
public class HpResponseEventBanner
{
    public string imagePath = string.Empty;        // 画像パス
    /// <summary>
    /// Link target opened from the banner.
    /// </summary>
    public string linkTo = string.Empty;           // Webリンク
}

#endregion

#region アピールタイム

/// <summary>
/// アピールタイム情報
/// </summary>
/// <remarks>
/// 全イベント共通
/// </remarks>
[Serializable]
public class HpResponseEventAppealTime
{
    public bool isExtended;                     // 延長フラグ
    /// <summary>
    /// Total percent added to earned points; for example, 30 means ×1.3.
    /// </summary>
    public int totalAdditionalPercent;          // ユーザーの獲得ポイントに加算される倍率（単位：%）
    public long endAt;                          // アピールタイムの終了日時
    /// <summary>
    /// The increase for this appeal time, separate from the total above.
    /// </summary>
    public int additionalPercent;               // 増加率
    /// <summary>
    /// Length of the effect in seconds.
    /// </summary>
    public int durationSeconds;                 // アピールタイム増加効果の継続時間（単位: 秒）
}

#endregion

#region 共通
/// <summary>
/// 処理継続可能な猶予時間内のAPL回数
/// </summary>
/// <remarks>
/// パートライブ専用
/// </remarks>
[Serializable]
public class HpResponseEventLimitedAppealTime : HpResponseEventAppealTime
{
    /// <summary>
    /// Lives left within the grace window, with the base count in liveCount.
    /// </summary>
    public int remainLiveCount;  //猶予時間内の残りAPL可能回数
    public int liveCount;        //基本APL可能回数
}

/// <summary>
/// イベントユーザー情報の基底クラス
/// </summary>
public abstract class HpResponseEventUserDataDetail
{
    /// <summary>
    /// Base for per-event user data; each subclass names its own event id field.
    /// </summary>
    public uint userId;
    /// <summary>
    /// A flag with no default; false when absent.
    /// </summary>
    public bool isRuleExplanation;  // ［進行中ステージ有] ルール能力アップ効果を含めて終了
    /// <summary>
    /// Lets shared code read the event id without knowing the subclass.
    /// </summary>
    abstract public int GetEventId();
}
#endregion

#region Cycle

/// <summary>
/// サイクル イベント・チャレンジステージ開始の結果
/// （サイクル allwork 用）
/// </summary>
[Serializable]
public class HpResponseCycleChallengeStagePost
{
    /// <summary>
    /// Pre-built user data, so cycle fields are always present.
    /// </summary>
    public HpResponseCycleUserData user = new HpResponseCycleUserData();
}

/// <summary>
/// サイクル イベント・チャレンジステージ終了の結果
/// </summary>
[Serializable]
public class HpResponseCycleChallengeStageResult
{
    /// <summary>
    /// The result and the user data are both pre-built.
    /// </summary>
    public HpResponseEventStageResultInfo result = new HpResponseEventStageResultInfo();
    public HpResponseCycleUserData user = new HpResponseCycleUserData();
}

#endregion

#region サイクル詳細

/// <summary>
/// サイクル 詳細レスポンス (/cycles/{id}/cycleDetails) 
/// </summary>
[Serializable]
//SAPI-606対応 PartyLiveMySelect異常対応 パートライブ演出
public class HpResponseCycleDetail
{
    /// <summary>
    /// Event master data and user progress come in one reply.
    /// </summary>
    public HpResponseCycleData cycle = new HpResponseCycleData();
    public HpResponseCycleUserData user = new HpResponseCycleUserData();
}

#endregion

#region ユーザー情報

/// <summary>
/// サイクル イベントユーザー情報（サイクルの情報は cycle の部分）
/// </summary>
[Serializable]
public class HpResponseCycleUserData : HpResponseStatusPoints
{
    /// <summary>
    /// Inherits the status point fields, which keep their -1 defaults, and adds the cycle detail.
    /// </summary>
    public HpResponseCycleUserDataDetail cycle = new HpResponseCycleUserDataDetail();
}
//SAPI-639 チャレンジ
/// <summary>
/// チャレンジ機能 [有SAPI-639]
/// </summary>
[Serializable]
public class HpResponseCycleUserDataDetail : HpResponseEventUserDataDetail
{
    /// <summary>
    /// Returned by GetEventId.
    /// </summary>
    public int cycleId;                          // イベント ID
    public int totalPoint;                       // 累計 LIVE ポイント
    public int exp;                              // イベント経験値
    public int level;                            // イベントレベル
    /// <summary>
    /// The ranking is provisional during the event.
    /// </summary>
    public int ranking;                          // 暫定ランキング順位
    /// <summary>
    /// Empty, not null, when no quest has been cleared.
    /// </summary>
    public List<int> clearedQuestIds = new List<int>();       // クリア済みクエスト ID 配列
    public List<HpResponseEventPointReward> pointRewards = new List<HpResponseEventPointReward>(); // 配布済みイベント LIVE ポイント報酬情報

    /// <summary>
    /// Reward info for point rewards that repeat.
    /// </summary>
    public List<HpResponseEventIteratingPointReward> iteratingPointRewards = new List<HpResponseEventIteratingPointReward>(); // 繰り返しポイント報酬情報

    public HpResponseEventLimitedAppealTime appealTime = new HpResponseEventLimitedAppealTime();             // アピールタイム
    /// <summary>
    /// The challenge and encore stages are allocated, so IsChallenging can call into both safely.
    /// </summary>
    public HpResponseEventStageInfo challenge = new HpResponseEventStageInfo();         // チャレンジステージ 開催情報 
    public HpResponseEventStageInfo encore = new HpResponseEventStageInfo();            // アンコールステージ 開催情報

    /// <summary>
    /// The marathon live type is reused here for the cycle live part.
    /// </summary>
    public HpResponseMarathonEventLive eventLive = new HpResponseMarathonEventLive(); // イベントLIVEパート情報

    /// <summary>
    /// Reads cycleId; the id field is not part of this class.
    /// </summary>
    public override int GetEventId() { return this.cycleId; }

    ///挑戦中か
    public bool IsChallenging()
    {
        // True when either stage is being played.
        return this.challenge.IsChallenging() || this.encore.IsChallenging();
    }

    ///アンコールステージ挑戦中か
    public bool IsChallengingEncoreStage()
    {
        // True only for encore without a challenge; when both are active, this reports false.
        return !this.challenge.IsChallenging() && this.encore.IsChallenging();
    }
}
#endregion
