/*
 * Holds a quest result as nested containers: the result's user carries a list of card states, and
 * the quest part carries AP, ticket and week counts, the name and the required songs. Every member
 * is initialized, with lists empty, nested objects new and numbers at their default values, so the
 * tree can be walked without null checks as long as nothing sets a member to null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// コード作成者より、
// 使えそうな項目以外には、コメントを記載していないデーター。
// クエスト結果情報。

[Serializable]
public class HpResponseQuestResult
{
	public HpResponseQuestResult_result			result					= new HpResponseQuestResult_result();
	public HpResponseQuestResult_quest			quest					= new HpResponseQuestResult_quest();
}



// コード作成者より、
// 使えそうな項目以外には、コメントを記載していないデーター。

// クエスト結果情報。
[Serializable]
public class HpResponseQuestResult_result
{
	public HpResponseQuestResult_user			user					= new HpResponseQuestResult_user();
}
[Serializable]
public class HpResponseQuestResult_user
{
	public List<HpResponseQuestResult_card>		cards					= new List<HpResponseQuestResult_card>();
}
[Serializable]
public class HpResponseQuestResult_card
{
	/// <summary>
	/// Card ids are ulong and the counts are uint, so none of them can hold a negative value.
	/// </summary>
	public ulong								id						= default(ulong);
	public ulong								userId					= default(ulong);
	public ulong								cardId					= default(ulong);
	public uint									exp						= default(uint);
	public uint									level					= default(uint);
	public uint									limitBreakingsCount		= default(uint);
	/// <summary>
	/// createdAt is a uint here, while other times in these responses are long.
	/// </summary>
	public uint									createdAt				= default(uint);
	public float								motivation				= default(float);
	/// <summary>
	/// Nested vocal, dance and visual floats, all 0 until set.
	/// </summary>
	public HpResponseQuestResult_motivationBonusPercent motivationBonusPercent	= new HpResponseQuestResult_motivationBonusPercent();
	public bool									closingPartyEventExists;
}
[Serializable]
public class HpResponseQuestResult_motivationBonusPercent
{
	public float								vocal					= default(float);
	public float								dance					= default(float);
	public float								visual					= default(float);
}


// クエスト結果情報。
[Serializable]
public class HpResponseQuestResult_quest
{
	public ulong								id						= default(ulong);		// クエストID
	public uint									ap						= default(uint);
	public uint									ticketsCount			= default(uint);
	/// <summary>
	/// These counts are uint, whereas HpResponseQuestsQuest uses int for fields with the same
	/// names.
	/// </summary>
	public uint									weeksCount				= default(uint);

	public string								name					= String.Empty;			// クエスト名

	public List<HpResponseQuestResult_requireSong>	requireSongs			= new List<HpResponseQuestResult_requireSong>();
}
[Serializable]
public class HpResponseQuestResult_requireSong
{
	public string								title					= String.Empty;			// クエスト課題曲情報
	public string								jacketImagePath			= String.Empty;
}
