/*
 * Serializable friendship record holding its id, its creation time and the friend's profile.
 */
using System;

[Serializable]
public class HpResponseFriendship {
    public ulong id;
    public long createdAt;
    public HpResponseFriendInfo friend = new HpResponseFriendInfo();

    public HpResponseFriendship() {
    }
    /// <summary>
    /// Takes the id from the detail's friendship and builds the profile from the detail; createdAt
    /// stays zero.
    /// </summary>
    public HpResponseFriendship(HpResponseFriendDetail pDetail) {
        this.id = pDetail.friendship.id;
        this.friend = new HpResponseFriendInfo(pDetail);
    }
}
