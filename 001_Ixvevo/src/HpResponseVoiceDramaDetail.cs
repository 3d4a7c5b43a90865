using System;

/// <summary>
/// 視聴可能ボイスドラマ 詳細情報
/// </summary>
[Serializable]
public class HpResponseVoiceDramaDetail
{
    /// <summary>
    /// Opening window of the drama, given by the start and end times below.
    /// </summary>
    public int id;              // ボイスドラマID
    public long startAt;        // ボイスドラマ開放開始日時（epocメッセージ）
    public long endAt;          // ボイスドラマ開放終了日時（epocメッセージ）
    public string description = string.Empty;    // 概要 
    public string actors = string.Empty;         // ドラマ出演者
    public string topImagePath = string.Empty;   // TOP画像のパス
    /// <summary>
    /// Asset name used to load the drama audio.
    /// </summary>
    public string fileName = string.Empty;       // ボイスドラマアセット名
}
