/*
 * Wraps a list of per-user character records, each with ids, level, experience and a fan count.
 * Each record can produce its own indented debug text.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 一人分のキャラクター情報
/// </summary>
[System.Serializable]
public class HpResponseCharacters {
    public List<HpResponseCharacter> characters = new List<HpResponseCharacter>();
}

/// <summary>
/// 一人分のキャラクター情報
/// </summary>
[System.Serializable]
public class HpResponseCharacter {
    public ulong id;
    public uint userId;
    public int characterId;
    public int level;
    public int exp;
    public int fansCount;
    /// <summary>
    /// 文字参照返却関数
    /// </summary>
    /// <returns>文字列</returns>
    public override string ToString() {
        // Builds the text by concatenation. Each of the six lines is indented four spaces, with
        // names padded so the equals signs line up, and each ends in a newline.
        String wStr = string.Empty;

        wStr += "    id          = " + this.id.ToString() + "\n";
        wStr += "    userId      = " + this.userId.ToString() + "\n";
        wStr += "    characterId = " + this.characterId.ToString() + "\n";
        wStr += "    level       = " + this.level.ToString() + "\n";
        wStr += "    exp         = " + this.exp.ToString() + "\n";
        wStr += "    fansCount   = " + this.fansCount.ToString() + "\n";
        return wStr;
    }
}
