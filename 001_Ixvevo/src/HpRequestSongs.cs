using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 楽曲取得要求API.
/// </summary>
[System.Serializable]
public class HpRequestSongs:HpRequestSongAll
{
    /// <summary>
    /// Song ID リスト.
    /// </summary>
    public List<int> song_ids = new List<int>();
}
