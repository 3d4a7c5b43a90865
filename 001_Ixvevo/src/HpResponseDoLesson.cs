/*
 * Nests the lesson's point and card results under user. Both sub-objects start as fresh instances,
 * so they are non-null by default.
 */
using System;

/// <summary>
/// 実行したレッスン情報
/// </summary>
[System.Serializable]
public class HpResponseDoLesson {
    public HpResponseDoLesson_user user = new HpResponseDoLesson_user();
}

/// <summary>
/// 実行したレッスン情報
/// </summary>
[System.Serializable]
public class HpResponseDoLesson_user {
    public HpResponseLesson_point point = new HpResponseLesson_point();
    public HpResponseLesson_card card = new HpResponseLesson_card();
}
