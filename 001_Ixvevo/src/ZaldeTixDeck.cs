/*
 * Response shapes for each stage of a live: the deck used, the start payload, a resume record and
 * the ending result. The ending response groups the judgement counts, combo and score together
 * with rewards, the updated user, quest progress, guest data and party-live totals. Most nested
 * objects and lists are created by field initializers, so a new instance has empty sections rather
 * than nulls. HpResponseLiveStarting.currentDeck is the one such field here left without an
 * initializer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


#region live deck

[Serializable]
public class HpResponseLiveDeck
{
	public	HpResponseDecksSub deck = new HpResponseDecksSub();
}

#endregion


#region live ending
[Serializable]
public class HpResponseLiveEnding
{
	public bool isReview;
	public bool isTutee;
	public int status;
	public HpResponseLiveEndingResult liveResult = new HpResponseLiveEndingResult();
	public List<HpResponseLiveEndingReward> rewards = new List<HpResponseLiveEndingReward>();
	public HpResponseLiveEndingUser user = new HpResponseLiveEndingUser();
	public HpResponseLiveEndingQuestResult questResult = new HpResponseLiveEndingQuestResult();
	/// <summary>
	/// The guest reuses the full friend detail type, so its decks and friendship status come along
	/// with the basic profile.
	/// </summary>
	public HpResponseFriendDetail guest = new HpResponseFriendDetail();
	public HpResponseLiveEndingCyclePartyLive partyLiveResult = new HpResponseLiveEndingCyclePartyLive();
}

[Serializable]
public class HpResponseLiveEndingResult
{
	public int successProbPercentSetId;
	public int successProbPercent;
	public int rank;
	public HpResponseLiveEndingJudgement judgment = new HpResponseLiveEndingJudgement();
	public HpResponseLiveEndingCombo combo = new HpResponseLiveEndingCombo();
	public HpResponseLiveEndingScore score = new HpResponseLiveEndingScore();
}

[Serializable]
public class HpResponseLiveEndingJudgement
{
	/// <summary>
	/// One hit count per judgement grade.
	/// </summary>
	public int perfect;
	public int great;
	public int good;
	public int miss;
	public int lost;
}

[Serializable]
public class HpResponseLiveEndingCombo
{
	public int max;
	public bool isFull;
	public bool isPerfect;
}

[Serializable]
public class HpResponseLiveEndingScore
{
	public int total;
	public int best;
	/// <summary>
	/// total and best arrive together with the isUpdated flag. This class does no comparison
	/// between them.
	/// </summary>
	public bool isUpdated;
}

[Serializable]
public class HpResponseLiveEndingReward
{
	public string rewardType = string.Empty;
	/// <summary>
	/// rewardType names the kind of reward, while item holds its type, id, level and quantity.
	/// </summary>
	public HpResponseLiveEndingItem item = new HpResponseLiveEndingItem();
}

[Serializable]
public class HpResponseLiveEndingItem
{
	public string itemType = string.Empty;
	public int itemId;
	public int level;
	public int quantity;
}

[Serializable]
public class HpResponseLiveEndingUpEXP {

	/// <summary>
	/// The two snapshots have the same shape, so each user, card and character value can be
	/// compared field by field between before and after.
	/// </summary>
	public HpResponseLiveEndingSnapshot before = new HpResponseLiveEndingSnapshot();
	public HpResponseLiveEndingSnapshot after = new HpResponseLiveEndingSnapshot();
}

[Serializable]
public class HpResponseLiveEndingSnapshot {

	public HpResponseLiveEndingUserData user = new HpResponseLiveEndingUserData();
}

[Serializable]
public class HpResponseLiveEndingUserData {

	public uint id;
	public int exp;
	public int level;
	public List<HpResponseLiveEndingUserCard> cards = new List<HpResponseLiveEndingUserCard>();
}

[Serializable]
public class HpResponseLiveEndingUserCard {

	public ulong id;
	public int exp;
	public int level;
	public HpResponseLiveEndingCharacter character = new HpResponseLiveEndingCharacter();
}

[Serializable]
public class HpResponseLiveEndingCharacter {

	public ulong id;
	public int exp;
	public int level;
	public int fansCount;
}

/// <summary>
/// Extends HpResponseStatusPoints, so the status-point fields come along with level, cards,
/// characters, friendships, and the marathon and cycle data.
/// </summary>
[Serializable]
public class HpResponseLiveEndingUser : HpResponseStatusPoints
{
	public int id;
	public int producePoint;
	public int exp;
	public int level;
	public List<HpResponseCard> cards = new List<HpResponseCard>();
	public List<HpResponseCharacter> characters = new List<HpResponseCharacter>();
	public List<HpResponseCharacterFriendshipDetail> characterFriendships = new List<HpResponseCharacterFriendshipDetail>();
	public HpResponseMarathonUserDataDetail	marathon = new HpResponseMarathonUserDataDetail();
	public HpResponseCycleUserDataDetail	cycle = new HpResponseCycleUserDataDetail();
	public List<HpResponseSongInfo>         releasedSongs = new List<HpResponseSongInfo>();
	public HpResponseSongInfo               mvReleasedSong = new HpResponseSongInfo();
}

[Serializable]
public class HpResponseLiveEndingQuestResult
{
	public int clearedQuestId;
	/// <summary>
	/// Lists of cleared condition mission ids and released drama ids. Both start empty.
	/// </summary>
	public List<int> clearedConditionMissionIds = new List<int>();
	public List<int> releasedDramaIds = new List<int>();
}

[Serializable]
public class HpResponseLiveEndingCyclePartyLive
{
	public int scoreRankSetId;
	public int totalScore;
	/// <summary>
	/// Totals for the party live. Scores are ints and bonuses are floats, and the user and each
	/// supporter carry their own score, bonus and rank.
	/// </summary>
	public float totalBonus;
	public int totalRank;
	public int appealTimeAdditionalPercent;
	public int lpBoostAdditionalPercent;
	public HpResponseLiveEndingCyclePartyLiveUser user = new HpResponseLiveEndingCyclePartyLiveUser();
	public List<HpResponseLiveEndingCyclePartyLiveSupporter> supporters = new List<HpResponseLiveEndingCyclePartyLiveSupporter>();
}

[Serializable]
public class HpResponseLiveEndingCyclePartyLiveUser
{
	public int score;
	public float bonus;
	public int rank;
}

[Serializable]
public class HpResponseLiveEndingCyclePartyLiveSupporter
{
	public string name = string.Empty;
	public int id;
	public int type;
	public int level;
	public int songId;
	public List<int> medalIds = new List<int>();
	public List<HpResponseCyclePartyCard> cards = new List<HpResponseCyclePartyCard>();
	public int score;
	public float bonus;
	public int rank;
}
#endregion

#region live resume

[Serializable]
public class HpResponseLiveResume
{
	/// <summary>
	/// One section per live mode. Each records the song difficulty and deck along with the mode's
	/// own id; the Saiko section adds a guest, and the cycle section adds an isLpBoost flag.
	/// </summary>
	public HpResponseLiveResumeInfoStandard		main         = new HpResponseLiveResumeInfoStandard();
	public HpResponseLiveResumeInfoSaiko		saikoLive    = new HpResponseLiveResumeInfoSaiko();
	public HpResponseLiveResumeInfoMarathon		marathon     = new HpResponseLiveResumeInfoMarathon();
	public HpResponseLiveResumeInfoCycle		cycle        = new HpResponseLiveResumeInfoCycle();
}

[Serializable]
public class HpResponseLiveResumeInfoStandard
{
	public int					questId;
	public int					songDifficultyId;
	public ulong				deckId;
}

[Serializable]
public class HpResponseLiveResumeInfoMarathon
{
	public int							marathonId;
	public int							songDifficultyId;
	public ulong						deckId;
}

[Serializable]
public class HpResponseLiveResumeInfoSaiko
{
	public int							saikoLiveId;
	public int							songDifficultyId;
	public ulong						deckId;
	public HpResponseLiveResumeInfoSaikoGuest	guest = new HpResponseLiveResumeInfoSaikoGuest();
}
[Serializable]
public class HpResponseLiveResumeInfoSaikoGuest
{
	public uint							id;
	public ulong						cardId;
}

[Serializable]
public class HpResponseLiveResumeInfoCycle
{
	public int		cycleId;
	public int		songDifficultyId;
	public ulong	deckId;
	public bool		isLpBoost;
}
#endregion

#region live start

[Serializable]
public class HpResponseLiveStarting
{
	/// <summary>
	/// This field has no initializer, so it is null on a new instance until data is assigned.
	/// </summary>
	public	HpResponseDecksSub		currentDeck;
	public	int						liveStageId;
	public  int						baseScore;
	public	ZaldeTixStartingSongDifficulty	songDifficulty = new ZaldeTixStartingSongDifficulty();
	/// <summary>
	/// The user section is the bare status-points base that HpResponseLiveEndingUser extends.
	/// </summary>
	public	HpResponseStatusPoints			user = new HpResponseStatusPoints();
	public	int characterFriendshipId = 0;
	public	HpResponseLiveStartingGuestInfo	guest = new HpResponseLiveStartingGuestInfo();
	public	int						seasonAssetId;
	public	int						status;
}

[Serializable]
public class ZaldeTixStartingSongDifficulty
{
	public	int rankBMinScore;
	public	int rankAMinScore;
	public	int rankSMinScore;
	public	int rankSsMinScore;
}

[Serializable]
public class HpResponseLiveStartingGuestInfo
{
	public	bool		isFriend;
	public	HpResponseCard	card = new HpResponseCard();
}
#endregion
