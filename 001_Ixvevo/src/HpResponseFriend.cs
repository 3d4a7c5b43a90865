/*
 * Serializable holder for a player's friendships, split into approved, requested and requesting
 * lists, each starting empty rather than null.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class HpResponseFriend {
    public List<HpResponseFriendship> approvedFriendships = new List<HpResponseFriendship>();
    public List<HpResponseFriendship> requestedFriendships = new List<HpResponseFriendship>();
    public List<HpResponseFriendship> requestingFriendships = new List<HpResponseFriendship>();
}
