using System;

//SAPI-625対応 ユーザーニックネーム設定
/// <summary>
/// ワーク完了処理のレスポンスクラス
/// </summary>
[Serializable]
public class HpResponseWorkEnd : HpResponseWorkResult
{
    /// <summary>
    /// Adds tutorial state on top of the work result.
    /// </summary>
    public bool isTutee;
    public int status;
}
