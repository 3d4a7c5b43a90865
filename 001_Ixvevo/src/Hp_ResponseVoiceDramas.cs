using System;
using System.Collections.Generic;

/// <summary>
/// サーバー設定済みボイスドラマ情報一覧
/// </summary>
[Serializable]
public class HpResponseVoiceDramas
{
    /// <summary>
    /// Empty, not null, when none are configured.
    /// </summary>
    public List<HpResponseVoiceDrama> voiceDramas = new List<HpResponseVoiceDrama>();
}

/// <summary>
/// サーバー設定済みボイスドラマ個別情報
/// </summary>
[Serializable]
public class HpResponseVoiceDrama
{
    public int id;              // ボイスドラマID
    /// <summary>
    /// When false, the drama is playable again without the NEW mark.
    /// </summary>
    public bool isNew;          // NEW判定（true:NEW false:再生OK,　再登場時表出用）
    /// <summary>
    /// Display order key for the dramas.
    /// </summary>
    public int priority;        // 優先度
    public long startAt;        // ボイスドラマ開放開始日時（epocメッセージ）
    public long endAt;          // ボイスドラマ開放終了日時（epocメッセージ）
    public string thumbnailImagePath = string.Empty;  // ボイスドラマ サムネイル画像パス
}
