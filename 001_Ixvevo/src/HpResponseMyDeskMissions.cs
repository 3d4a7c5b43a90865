// ミッション情報更新日時の応答JSONデータ.

using UnityEngine;

[System.Serializable]
public class HpResponseMyDeskMissions {
	/// <summary>
	/// All four fields are long values that start at 0.
	/// </summary>
	public long		dailyLatestStartAt;
	public long		weeklyLatestStartAt;
	public long		regularLatestStartAt;
	public long		eventLatestStartAt;
}
