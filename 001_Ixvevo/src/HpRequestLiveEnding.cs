/*
 * Request bodies sent when a live ends. The base request holds the user, a status and a result
 * tree of judgement counts, max combo, total score and per-performance card lists. The event and
 * cycle variants are built from a finished base request and add a marathon or cycle ID. Every
 * nested object and list starts non-null, so a fresh request carries zeroed counts and empty
 * lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

	/// <summary>
	/// ライブ終了リクエスト.
	/// </summary>
	[System.Serializable]
	public class HpRequestLiveEnding
	{
		public uint user_id;
		public int status;
        public HpRequestLiveEndingResult liveResult=new HpRequestLiveEndingResult();
	}

    [System.Serializable]
    public class HpRequestEventLiveEnding:HpRequestLiveEnding
    {
        public int marathonId;
        
        /// <summary>
        /// Takes the user and result from pLiveEnding; the result is the same object, not a copy,
        /// so changes made through either request show in both.
        /// </summary>
        public HpRequestEventLiveEnding(HpRequestLiveEnding pLiveEnding, int sMarathonId)
        {
            user_id = pLiveEnding.user_id;
            liveResult = pLiveEnding.liveResult;
            marathonId = sMarathonId;
        }
    }

    [System.Serializable]
    public class HpRequestCycleLiveEnding : HpRequestLiveEnding
    {
        public int cycleId;
        /// <summary>
        /// Copies from pLiveEnding the same way as the event variant, with a cycle ID in place of
        /// the marathon ID.
        /// </summary>
        public HpRequestCycleLiveEnding(HpRequestLiveEnding pLiveEnding, int sCycleId)
        {
            user_id = pLiveEnding.user_id;
            liveResult = pLiveEnding.liveResult;
            cycleId = sCycleId;
        }
    }

/// <summary>
/// Groups judgement counts, max combo, total score and performance entries; each starts as a fresh
/// empty instance.
/// </summary>
[System.Serializable]
public class HpRequestLiveEndingResult
{
	/// <summary>
	/// ライブの判定までの情報.
	/// </summary>
	public HpRequestLiveEndingJudgement judgment = new HpRequestLiveEndingJudgement();
    /// <summary>
    /// 最高コンボ数.
    /// </summary>
    public HpRequestLiveEndingCombo combo = new HpRequestLiveEndingCombo();
	/// <summary>
	/// スコア.
	/// </summary>
	public HpRequestLiveEndingScore score = new HpRequestLiveEndingScore();
    /// <summary>
    /// 要求パフォーマンスID。le_scores
    /// 　要素数とカードIDを送信
    /// </summary>
    public List<HpRequestLiveEndingPerformances> performances=new List<HpRequestLiveEndingPerformances>();
}
[System.Serializable]
public class HpRequestLiveEndingJudgement
{
	/// <summary>
	/// パーフェクト数.
	/// </summary>
	public int perfect;
	/// <summary>
	/// グレート数.
	/// </summary>
	public int great;
	/// <summary>
	/// グッド数.
	/// </summary>
	public int good;
	/// <summary>
    /// ミス数.
	/// </summary>
	public int miss;
    /// <summary>
    /// ロスト数.
    /// </summary>
    public int lost;
}
[System.Serializable]
public class HpRequestLiveEndingCombo
{
    /// <summary>
    /// コンボ.
    /// </summary>
    public int max;
}
[System.Serializable]
public class HpRequestLiveEndingScore
{
    /// <summary>
    /// スコア.
    /// </summary>
    public int total;
}
/// <summary>
/// One performance entry: a QTE value with the card IDs that took part.
/// </summary>
[System.Serializable]
public class HpRequestLiveEndingPerformances{
    public int qte;
    public List<int> cardIds=new List<int>();
    /// <summary>
    /// Keeps the passed list itself, replacing the initializer's empty list; a null pCardIds leaves
    /// cardIds null.
    /// </summary>
    public HpRequestLiveEndingPerformances(List<int> pCardIds,int pQTE){
        cardIds = pCardIds;
        qte = pQTE;
    }
}
