/*
 * Friend response types. HpResponseFriendInfo is a compact view that can be built from a full
 * HpResponseFriendDetail: it copies the shared profile fields and takes the center card and center
 * character from the detail's two decks. The accept, delete and request responses carry no fields,
 * and the requested-count response extends HpResponseBase.
 */
using UnityEngine;
using System;

[Serializable]
public class HpResponseFriendInfo : HpResponseFriendInfoBase
{
    public HpResponseCard centerCard = new HpResponseCard();
    public HpResponseCharacter centerCharacter = new HpResponseCharacter();

	public HpResponseFriendInfo () {
	}

	/// <summary>
	/// The copied fields are not declared here, so they come from HpResponseFriendInfoBase. The
	/// card comes from deckFriend, while the character comes from deckMyDesk.
	/// </summary>
	public HpResponseFriendInfo ( HpResponseFriendDetail pDetail ) {
		this.id			= pDetail.id;
		this.name		= pDetail.name;
		this.comment	= pDetail.comment;
		this.level		= pDetail.level;
		this.exp		= pDetail.exp;
		this.lastLoginedAt	= pDetail.lastLoginedAt;
		this.isFriend	= pDetail.isFriend;

		this.centerCard			= pDetail.deckFriend.GetCenterCard();
		this.centerCharacter	= pDetail.deckMyDesk.GetCenterCharacter();
	}
}


[Serializable]
public class HpResponseFriendDetail : HpResponseFriendInfoBase
{
    public HpResponseFriendshipStatus friendship = new HpResponseFriendshipStatus();

    public HpResponseDecksSub deckFriend = new HpResponseDecksSub();
	public HpResponseDecksSub deckMyDesk = new HpResponseDecksSub();
}


[Serializable]
public class HpResponseFriendshipStatus
{
	public ulong id;
	public bool isRequesting;
	public bool isRequested;
}


[Serializable]
public class HpResponseFriendAccept
{
}


[Serializable]
public class HpResponseFriendDelete
{
}


[Serializable]
public class HpResponseFriendRequest
{
}

[Serializable]
public class HpResponseFriendRequestedCount : HpResponseBase
{
	public int requestedFriendshipsCount;
}
