/*
 * Saiko live response wrapping one data block: ID, time window, description, reward types, a
 * time-bound recommended character set and time-bound pickup song difficulties.
 */
using System;
using System.Collections.Generic;


//レスポンスクラス
    [Serializable]
    public class HpResponseSaikoLive
    {
        public HpResponseSaikoLiveData saikoLive = new HpResponseSaikoLiveData();
    }

    /// <summary>
    /// バトルタワーデータ（詳細）
    /// </summary>
    [Serializable]
    public class HpResponseSaikoLiveData
{
    public int id;
    public long startAt;                //SAPI-458 レベル上結果表示確認スルー
    public long endAt;                  //SAPI-458 レベル上結果表示確認スルー
    public string description = string.Empty;
    /// <summary>
    /// Integer reward type codes; empty list by default.
    /// </summary>
    public List<int> rewardTypes = new List<int>();
    public HpResponseSaikoLiveRecommendSet recommendedCharacterSet = new HpResponseSaikoLiveRecommendSet();          //SAPI-458 レベル上結果表示確認スルー
    public List<HpResponsePickupSongDifficulties>pickupSongDifficulties = new List<HpResponsePickupSongDifficulties>();    //SAPI-458 レベル上結果表示確認スルー
}

/// <summary>
/// バトルタワー推奨スターター
/// </summary>
[Serializable]
public class HpResponseSaikoLiveRecommendSet
{
    /// <summary>
    /// Own start and end, separate from the enclosing window.
    /// </summary>
    public long startAt;
    public long endAt;
    public List<int> characterIds = new List<int>();
}
//ピックアップ楽曲情報
[Serializable]
public class HpResponsePickupSongDifficulties
{
    public int songId;
    public int songDifficultyId;
    /// <summary>
    /// Each pickup entry has its own window pairing a song with one difficulty ID.
    /// </summary>
    public long startAt;
    public long endAt;
}
