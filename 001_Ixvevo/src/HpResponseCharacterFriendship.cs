/*
 * Holds a list of character friendship records. Each record gives its own id, a user id, a
 * friendship id, a level and experience.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// キャラクターフレンドシップ情報
/// </summary>
[System.Serializable]
public class HpResponseCharacterFriendship {
    public List<HpResponseCharacterFriendshipDetail> userCharacterFriendships = new List<HpResponseCharacterFriendshipDetail>();
}

/// <summary>
/// キャラクターフレンドシップ情報
/// </summary>
[System.Serializable]
public class HpResponseCharacterFriendshipDetail {
    public ulong id;
    public uint userId;
    public int characterFriendshipId;
    public int level;
    public int exp;
}
