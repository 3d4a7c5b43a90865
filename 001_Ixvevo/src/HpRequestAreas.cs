using UnityEngine;

/// <summary>
/// エリア取得要求リクエスト.
/// </summary>
public class HpRequestAreas
{
    /// <summary>
    /// ユーザーID.
    /// </summary>
    public uint user_id;

    /// <summary>
    /// 章ID.
    /// </summary>
    public int chapterId;
}
