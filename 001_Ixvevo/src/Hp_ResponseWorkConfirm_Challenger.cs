/*
 * Work confirmation responses for three quest kinds. The abstract base keeps the quest ID and deck
 * and answers IsInProgress itself, while each subclass reports whether a challenge is running and
 * returns its challenge and encore stage info. Cycle and marathon read these from their own event
 * user data; normal daily answers false and null.
 */
using System;

/// <summary>
/// レスポンスワークチャレンジ
/// </summary>
[Serializable]
public abstract class HpResponseWorkConfirm : HpResponseBase
{
    //_override
    public int questId = -1;     //クエストid
    /// <summary>
    /// Deck used for the quest; 0 unless assigned.
    /// </summary>
    public ulong deckId;
    public bool isJustStarting;  // 返り読み状態かどうか
    
    //_AddRemoveMethod
    /// <summary>
    /// 挑戦中か（通常デイリー以外）
    /// </summary>
    /// <returns></returns>
    public bool IsInProgress()
    {
        // questId starts at -1, so an unfilled response or a quest ID of 0 is not in progress.
        return (this.questId > 0);
    }

    //─────────────────────────

    /// <summary>
    /// 挑戦中か？
    /// </summary>
    abstract public bool IsChallenging();
    /// <summary>
    /// 挑戦中の場合の開催情報（通常の場合 null）
    /// </summary>
    abstract public HpResponseEventStageInfo GetStageInfoChallenge();
    /// <summary>
    /// 挑戦中の場合の開催情報（通常の場合 null）
    /// </summary>
    abstract public HpResponseEventStageInfo GetStageInfoEncore();
}

/// <summary> サイクル </summary>
//SAPI-606対応 PartyLiveMySelect異常対応 パートライブ演出
[Serializable]
public class HpResponseWorkConfirmCycle : HpResponseWorkConfirm
{
    public HpResponseCycleUserData user = new HpResponseCycleUserData();

    //_override
    public override bool IsChallenging()
    {
        // Challenging if either the challenge or the encore stage is.
        return this.user.cycle.IsChallenging();
    }
    //_override
    public override HpResponseEventStageInfo GetStageInfoChallenge()
    {
        return this.user.cycle.challenge;
    }
    //_override
    public override HpResponseEventStageInfo GetStageInfoEncore()
    {
        return this.user.cycle.encore;
    }
}

/// <summary> マラソン </summary>
[Serializable]
public class HpResponseWorkConfirmMarathon : HpResponseWorkConfirm
{
    public HpResponseMarathonUserData user = new HpResponseMarathonUserData();

    //_override
    public override bool IsChallenging()
    {
        // Same rule as the cycle version, read from marathon data.
        return this.user.marathon.IsChallenging();
    }
    //_override
    public override HpResponseEventStageInfo GetStageInfoChallenge()
    {
        return this.user.marathon.challenge;
    }
    //_override
    public override HpResponseEventStageInfo GetStageInfoEncore()
    {
        return this.user.marathon.encore;
    }
}

/// <summary> 通常デイリー </summary>
[Serializable]
public class HpResponseWorkConfirmNormal : HpResponseWorkConfirm
{
    //_override
    public override bool IsChallenging()
    {
        // Daily quests have no stage, so this is always false and both getters return null;
        // callers must null-check.
        return false;
    }
    //_override
    public override HpResponseEventStageInfo GetStageInfoChallenge()
    {
        return null;
    }
    //_override
    public override HpResponseEventStageInfo GetStageInfoEncore()
    {
        return null;
    }
}
