/*
 * Holds a quest screen response: the quest with its rewards, works, previous result, break time,
 * required songs, appeal time and guerrilla notice, plus the user data. Every nested member starts
 * as a new empty object or list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// エリア情報を応答するデーター。
// コード作成者より、使えそうな項目以外には、コメントを記載していないデーター。

[Serializable]
public class HpResponseQuests : HpResponseBase
{
	public HpResponseQuestsQuest			quest					= new HpResponseQuestsQuest();			// トップ画面情報
	public HpResponseQuestsUser				user					= new HpResponseQuestsUser();			// ユーザの情報.
}

[Serializable]
public class HpResponseQuestsQuest
{
	public long									id						= default(long);		// クエストID
	public int									ap						= default(int);
	public int									ticketsCount			= default(int);
	public int									weeksCount				= default(int);
	public int									remainWeeksCount		= default(int);
	public string								name					= String.Empty;			// クエスト名
	public List<HpResponseQuestsReward>			rewards					= new List<HpResponseQuestsReward>();
	/// <summary>
	/// A second reward list alongside rewards, with the same element type.
	/// </summary>
	public List<HpResponseQuestsReward>			rewardsBefore			= new List<HpResponseQuestsReward>();
	public List<HpResponseQuestsWork>			works						= new List<HpResponseQuestsWork>();
	public HpResponseQuestsPrevResult			prevResult				= new HpResponseQuestsPrevResult();
	public HpResponseQuestsBreaktime			breaktime				= new HpResponseQuestsBreaktime();
	public HpResponseQuestsWorksResult			worksResult				= new HpResponseQuestsWorksResult();

	// クエスト課題曲情報.
	public List<HpResponseAreasRequiringSong>	requiringSongs			= new List<HpResponseAreasRequiringSong>();

	public HpResponseQuestsAppealTime			appealTime				= new HpResponseQuestsAppealTime();

	/// <summary>
	/// Uses the marathon guerrilla stage type, so IsOccurred applies and stays false while stageId
	/// is -1.
	/// </summary>
	public HpResponseMarathonGuerrillaStage		guerrillaStage			= new HpResponseMarathonGuerrillaStage();	// ゲリラ予告.

	// 現在の週は開催初回か、つまり開始時刻の週か.
	public bool IsFirstWeek()
	{
		// Needs a nonzero week count equal to the remaining count: 4 and 4 gives true, 4 and 3
		// gives false, and 0 and 0 gives false.
		return (this.weeksCount != 0 && this.weeksCount == this.remainWeeksCount);
	}
}
[Serializable]
public class HpResponseQuestsReward			// クエストの報酬情報.
{
	public string								categoryTitle			= String.Empty;				// 報酬対象名
	/// <summary>
	/// Each reward category holds its own list of got items.
	/// </summary>
	public List<HpResponseQuestsGotItem>		gotItems				= new List<HpResponseQuestsGotItem>();
}
