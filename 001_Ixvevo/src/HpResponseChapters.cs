/*
 * Describes a chapter list response. Each chapter carries quest and quest-mission totals and
 * cleared counts, two clear-rate values, and URLs for a chapter image and a logo. A separate user
 * block holds one item record with an unsigned id and quantity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チャプター情報
/// </summary>
[System.Serializable]
public class HpResponseChapters {
    public List<HpResponseChapter> chapters = new List<HpResponseChapter>();
    public HpResponseChapters_user user = new HpResponseChapters_user();
}

/// <summary>
/// チャプター情報
/// </summary>
[System.Serializable]
public class HpResponseChapter {
    public int id;
    public string name = string.Empty;
    public int questsCount;
    public int clearedQuestsCount;
    public int questMissionsCount;
    public int completedQuestMissionsCount;
    public int questsClearRate;
    public int questMissionsClearRate;
    public string imageUrl = string.Empty;
    /// <summary>
    /// The Sprite fields sit beside their URLs. Nothing in this file fills them, so they stay null
    /// until other code assigns them.
    /// </summary>
    public Sprite chapterSprite;
    public string logoUrl = string.Empty;
    public Sprite logoSprite;
}

/// <summary>
/// ユーザー情報
/// </summary>
[System.Serializable]
public class HpResponseChapters_user {
    public HpResponseChapters_item item = new HpResponseChapters_item();
}

/// <summary>
/// アイテム情報
/// </summary>
[System.Serializable]
public class HpResponseChapters_item {
    public ulong itemId;
    public uint quantity;
}
