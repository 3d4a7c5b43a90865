/*
 * Response entry for one area with its quests and quest and mission counts; strings and the list
 * default to empty rather than null.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class HpResponseAreasArea
{
	public int id;

	public string name = string.Empty;

	public string imageUrl = string.Empty;

	public int questsCount;

	public int clearedQuestsCount;

	public List<HpResponseAreasQuest> quests = new List<HpResponseAreasQuest>();

	public int questMissionsCount;

	public int completedQuestMissionsCount;

	/// <summary>
	/// Unlike the other reference fields, this one has no default, so it stays null until something
	/// assigns it.
	/// </summary>
	public Sprite sprite;
}
