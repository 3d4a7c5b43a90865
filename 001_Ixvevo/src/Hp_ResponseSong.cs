/*
 * Song list response; each song has play flags, a score multiplier that drives IsPickUp, and
 * per-difficulty scores.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class HpResponseSong
{
    public List<HpResponseSongInfo> songs = new List<HpResponseSongInfo>();
}

[Serializable]
public class HpResponseSongInfo
{
    //ピックアップ判定閾値
    private const float c_BorderScoreEnhance = 1f;

    public int id;
    public bool playable;               //プレイ可能かどうか
    public bool mvPlayable;
    public bool isEventSong;

    //↓nullの場合があるため、初期値をきめる
    //↓ピックアップかどうかの判定に利用
    public float scoreEnhance = c_BorderScoreEnhance;     //スコア倍率

    public List<HpResponseSongDifficulty> difficulties = new List<HpResponseSongDifficulty>();
    
    //ピックアップ曲かどうかを判定する
    public bool IsPickUp()
    {
        //スコア倍率の設定値から、ピックアップとみなす倍率を利用して判定
        if(scoreEnhance > c_BorderScoreEnhance)
        {
            // Strictly above the 1.0 default: 1.2 is a pickup, while 1.0 or an unset value is not.
            return true;
        }
        return false;
    }

    /// <summary>
    /// イベントピックアップ曲かどうかを判定するAPI
    /// </summary>
    /// <returns></returns>
    public bool IsEventPickupSong()
    {
        // Event pickup comes only from the isEventSong flag, separate from the multiplier test.
        return this.isEventSong;
    }
}

//難易度情報
[Serializable]
public class HpResponseSongDifficulty
{
    public int id;
    public int difficulty;
    public int level;
    public int bonus;
    /// <summary>
    /// Best score per difficulty, 0 when unset.
    /// </summary>
    public int bestScore;
    public int bestTotalScore;  //総合判定スコア（ライブシミュレーターを含む）
}
