/*
 * Extends marathon user data with exp, level, and lists of characters, friendships, cards and
 * released songs, each starting empty so they can be iterated without null checks.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class HpResponseMarathonEventStageUserData : HpResponseMarathonUserData
{
	public int exp;
	public int level;
	public List<HpResponseCharacter>				characters = new List<HpResponseCharacter>();
	public List<HpResponseCharacterFriendshipDetail>	characterFriendships = new List<HpResponseCharacterFriendshipDetail>();
	public List<HpResponseCard>					cards = new List<HpResponseCard>();
	public List<HpResponseSongInfo>				releasedSongs = new List<HpResponseSongInfo>();
}
