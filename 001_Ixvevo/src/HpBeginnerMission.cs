/*
 * Beginner-mission response data. GetDefaultMission picks the mission whose id equals
 * defaultBeginnerMissionId.
 */
using UnityEngine;
using System;
using System.Linq;

[Serializable]
public class HpResponseBeginnerMission
{
	public int					defaultBeginnerMissionId;
	public HpBeginnerMission[]	beginnerMissions;

	public HpBeginnerMission GetDefaultMission(){
		// First throws when no mission matches, and it takes the earliest match when ids repeat.
		return this.beginnerMissions.First((HpBeginnerMission missionInfo) => {
			return missionInfo.id == this.defaultBeginnerMissionId;
		});
	}
}

[Serializable]
public class HpBeginnerMission	{
	public int		id;
	public int		num;
	public int[]	alreadyClearedCellIds;
	public int[]	newlyClearedCellIds;
}
