/*
 * Holds one condition mission row of a main quest and turns its condition text into a typed value.
 * Missions sort from high priority to low through the explicit IComparable implementation.
 * GetCondition decodes the condition JSON into an HpRequiringLiveSongDifficulty only when the type
 * string names the song-score mission; for any other type it returns a fresh instance that still
 * holds its defaults. GetSelectDifficulty then clamps the difficulty so that an unset value reads
 * as 0.
 */
using System;
using System.Linq;
using UnityEngine;

public class HpMasterMainQuestConditionMission : HpMasterData, IComparable<HpMasterMainQuestConditionMission>
{
    public int questId;                         // クエストID
    public string type = string.Empty;          // ミッションタイプ
    public string condition = string.Empty;     // ミッション内容
    public string title = string.Empty;         // ミッションタイトル
    public string description = string.Empty;   // ミッション詳細
    public int rewardSetId;                     // ミッション報酬ID(master:main_quest_condition_mission_reward_items.reward_set_id)
    public int isSpMission;                     // 特殊ミッションか(0: 通常ミッション, 1: 特殊ミッション)
    public int priority;                        // 表示優先度

    /// <summary>
    /// ソート用比較
    /// </summary>
    /// <param name="pOther">比較対象</param>
    /// <returns>-1 : 比較対象が小さい, 0 : 比較対象が同じ, 1 : 比較対象が大きい</returns>
    int IComparable<HpMasterMainQuestConditionMission>.CompareTo(HpMasterMainQuestConditionMission pOther)
    {
        // The comparison is reversed so that a higher priority sorts first: priorities 3, 1, 5
        // come out as 5, 3, 1. pOther must be non-null, because its field is read directly.
        if (pOther.priority < priority) return -1;
        else if (pOther.priority > priority) return 1;
        return 0;
    }

	/// <summary>
	/// 特殊ミッションか？
	/// </summary>
	/// <returns>true 特殊ミッション, false 通常ミッション</returns>
	public bool IsSpecialMission()
	{
		// Any positive value counts as special, not only 1.
		return this.isSpMission > 0;
	}

	/// <summary>
	/// 楽曲ミッションによるものか？
	/// </summary>
	/// <returns>true 楽曲ミッションによるもの, false 楽曲ミッションによるものでない</returns>
	public bool IsMissionTypeSong()
	{
		// This is an exact, case-sensitive ordinal match against the full type string; any other
		// spelling is treated as a non-song mission.
		return this.type == "Main::Quest::ConditionMission::RequiringLiveSongDifficultyScore";
	}

	/// <summary>
	/// ミッション内容を取得
	/// </summary>
	/// <returns>ミッション内容</returns>
	/// <see cref="HpRequiringLiveSongDifficulty"/>
	public HpRequiringLiveSongDifficulty GetCondition()
	{
        // The instance is created before the type check, so callers never get null; a non-song
        // mission yields songId -1, difficulty -1 and totalScore 0.
        HpRequiringLiveSongDifficulty Data = new HpRequiringLiveSongDifficulty();
		if( IsMissionTypeSong() )
		{
			HpJson.Decode( this.condition, Data );
		}

		return Data;
	}
	
	#region serialize

    /// <summary>
    /// 덤프
    /// </summary>
    public override string ToString()
    {
        string outstr = "[HpMasterMainQuestConditionMission] ";
        outstr += "questId=" + this.questId.ToString() + ", ";
        outstr += "isSpMission=" + this.isSpMission.ToString() + ", ";
        outstr += "priority=" + this.priority.ToString() + ", ";
        outstr += "type=" + this.type + ", ";
        outstr += "condition=" + this.condition + ", ";
        outstr += "title=" + this.title + ", ";
        outstr += "description=" + this.description + ", ";
        outstr += "rewardSetId=" + this.rewardSetId.ToString();
        return outstr;
    }
	#endregion
}

[System.Serializable]
public class HpRequiringLiveSongDifficulty
{
    public int songId = -1;        //Main::Quest::ConditionMission::RequiringLiveSongDifficultyScore用
    public int difficulty = -1;       //Main::Quest::ConditionMission::RequiringLiveSongDifficultyScore用
    public int totalScore;  // Main::Quest::ConditionMission::RequiringLiveSongDifficulty用

	public HpRequiringLiveSongDifficulty()
	{
	}

	/// <summary>
	/// 難易度を取得
	/// </summary>
	/// <returns>難易度</returns>
	public int GetSelectDifficulty()
	{
		// The -1 default is clamped to 0, while a decoded 2 stays 2.
		return Mathf.Max(0, this.difficulty);
	}
}
