using System;

/// <summary>
/// レビュー実行情報
/// </summary>
[System.Serializable]
public class HpResponseDoReview {
}
