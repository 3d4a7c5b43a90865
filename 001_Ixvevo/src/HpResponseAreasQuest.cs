using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// AREAS クエスト情報
/// </summary>
[System.Serializable]
public class HpResponseAreasQuest
{
    public int id; // ID
    public string name = string.Empty; // 名称
    public int ap; // 終了までに必要な AP
    public int ticketsCount; // 終了までに必要なチケット数
    public bool isCleared; // クリア済みの場合は true、未クリアなら false
    public bool isEnabled = true; // 開催可能な場合は true、割引などで開催不可能な場合は false
    public int remainWeeksCount; // 開催期限が近いことを示す視覚効果に対応するための残り週数
    public List<HpResponseAreasMission> missions = new List<HpResponseAreasMission>(); // ミッション情報
    public List<HpResponseAreasRequiringSong> requiringSongs = new List<HpResponseAreasRequiringSong>(); // リリース可能な楽曲情報

    /// <summary>
    /// リリース可能な楽曲 ID のリストを生成する
    /// </summary>
    /// <returns>リリース可能な楽曲 ID リスト</returns>
    public List<int> SelectRequiringSongIds()
    {
        // A null song list gives null, not an empty list, so callers must check for null before
        // use.
        if (this.requiringSongs == null) { return null; }
        // IDs come out in the order of requiringSongs, and duplicates are kept as they are.
        return this.requiringSongs.Select(pSong => pSong.id).ToList();
    }
}

/// <summary>
/// AREAS クエストミッション情報
/// </summary>
[System.Serializable]
public class HpResponseAreasMission
{
    public string title = string.Empty; // ミッション名
    public string description = string.Empty; // 説明文
    public int num; // 番号
    public int itemId; // アイテムID
    public string itemType = string.Empty; // 種類
    public int level; // レベル
    public int quantity; // 個数
    public bool isCompleted; // 達成済みの場合は true、未達成なら false
}

/// <summary>
/// 使用ユーザー情報
/// </summary>
[System.Serializable]
public class HpResponseAreasUser
{
    /// <summary>
    /// Starts non-null, so item can be read on a new instance without a check.
    /// </summary>
    public HpResponseAreasItem item = new HpResponseAreasItem();
}

/// <summary>
/// 使用アイテム情報
/// </summary>
[System.Serializable]
public class HpResponseAreasItem
{
    public long itemId; // アイテム ID
    public int quantity; // 消費量
}

/// <summary>
/// リリース可能な楽曲情報
/// </summary>
[System.Serializable]
public class HpResponseAreasRequiringSong
{
    public int id; // 楽曲 ID
    public Sprite jacketImage; // ジャケット画像
}
