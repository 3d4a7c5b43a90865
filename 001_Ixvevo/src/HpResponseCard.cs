using System.Collections.Generic;
using System;

/// <summary>
/// 一人分のカード情報
/// </summary>
[System.Serializable]
public class HpResponseCard {
    public ulong id; // 一人分のカードの id
    public uint userId; // ユーザーの id
    public int cardId; // 対象のカードに対応する id
    public int exp; // 経験値
    public int level; // レベル
    public HpResponseCardCostume currentCostume = new HpResponseCardCostume(); // 適用中の着せ替え衣装
    public HpResponseCardLiveCostume currentLiveCostume = new HpResponseCardLiveCostume(); // 適用中のライブ着せ替え衣装
    public List<HpResponseCardCostume> costumes = new List<HpResponseCardCostume>(); // 着せ替え衣装
    public List<HpResponseCardLiveCostume> liveCostumes = new List<HpResponseCardLiveCostume>(); // ライブ着せ替え衣装
    public int limitBreakingsCount; // 限界突破した回数
    public List<HpResponseLimitBreakingLogs> limitBreakingLogs = new List<HpResponseLimitBreakingLogs>(); // 限界突破ログ
    public bool isChanged; // 変身しているか否か
    public HpResponseCardSpLesson spLesson = new HpResponseCardSpLesson(); // SPレッスン経過
    public bool hasSpPerformance; // SPパフォーマンスを持っているか否か
    /// <summary>
    /// Milliseconds since the UNIX epoch, so divide by 1000 for seconds. For example, 1500000000000
    /// ms is 1500000000 s.
    /// </summary>
    public long createdAt; // カードを獲得した時刻 (ミリ秒の UNIX タイムスタンプ)
    /// <summary>
    /// 文字列返却関数
    /// </summary>
    /// <returns>文字列</returns>
    public override string ToString() {
        // Debug dump that prints only the current costume. The costume lists, limit breaks and SP
        // lesson are left out.
        string wStr = string.Empty;

        wStr += "    id                           = " + this.id.ToString() + "\n";
        wStr += "    userId                       = " + this.userId.ToString() + "\n";
        wStr += "    cardId                       = " + this.cardId.ToString() + "\n";
        wStr += "    exp                          = " + this.exp.ToString() + "\n";
        wStr += "    level                        = " + this.level.ToString() + "\n";
        // Reads through currentCostume, so it must be non-null when this runs.
        wStr += "    currentCostume.id            = " + this.currentCostume.id.ToString() + "\n";
        wStr += "    currentCostume.cardCostumeId = " + this.currentCostume.cardCostumeId.ToString() + "\n";
        wStr += "    createdAt                    = " + this.createdAt.ToString() + "\n";

        return wStr;
    }
}

/// <summary>
/// カード情報
/// </summary>
[System.Serializable]
public class HpResponseCards {
    public List<HpResponseCard> cards = new List<HpResponseCard>();
    /// <summary>
    /// 文字列返却関数
    /// </summary>
    /// <returns>文字列</returns>
    public override string ToString() {
        string wStr = string.Empty;

        wStr += "[HpResponseCards]\n";
        // Appends each card's dump in list order. An empty list yields only the header line.
        foreach (HpResponseCard card in cards) {
            wStr += card.ToString();
        }
        return wStr;
    }
}

/// <summary>
/// 一人分のカードのSPレッスン情報
/// </summary>
[System.Serializable]
public class HpResponseCardSpLesson {
    public int vocalLessonsCount; // ボーカルレッスン回数
    public int danceLessonsCount; // ダンスレッスン回数
    public int visualLessonsCount; // ビジュアルレッスン回数
    /// <summary>
    /// Held as int, unlike the long millisecond times elsewhere in this file.
    /// </summary>
    public int completedAt;  // SP 開始条件達成時刻
}

/// <summary>
/// 一人分の着せ替え衣装情報
/// </summary>
[System.Serializable]
public class HpResponseCardCostume {
    public ulong id; // 一人分の着せ替え衣装の id
    public int cardCostumeId; // 着せ替え衣装の id
}

/// <summary>
/// 一人分のライブ着せ替え衣装情報
/// </summary>
[System.Serializable]
public class HpResponseCardLiveCostume {
    public ulong id = 0; // 一人分のライブ着せ替え衣装の id
    public int cardLiveCostumeId; // ライブ着せ替え衣装の id
}

/// <summary>
/// 一人分の限界突破ログ情報
/// </summary>
[System.Serializable]
public class HpResponseLimitBreakingLogs {
    public ulong id;
    public int beforeCount;
    public int afterCount;
    /// <summary>
    /// Milliseconds since the UNIX epoch, like createdAt.
    /// </summary>
    public long updatedAt; // 限界突破を行った時刻 (ミリ秒の UNIX タイムスタンプ)
}
