/*
 * Serializable friend profile data; its strings start empty, while the medal array stays null
 * until assigned.
 */
using System;

[Serializable]
public class HpResponseFriendInfoBase {
    public uint id;

    public string name = string.Empty;
    public int level;
    public int exp;
    public string comment = string.Empty;
    public long lastLoginedAt;
    public bool isFriend;
    public HpResponseMedal[] configuredMedals;
}
