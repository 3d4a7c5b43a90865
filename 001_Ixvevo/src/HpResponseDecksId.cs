/// <summary>
/// 一人分のデッキ情報
/// </summary>
[System.Serializable]
public class HpResponseDecksId {
    /// <summary>
    /// Carries only the deck's id, the same kind of id as HpResponseDecksSub.id.
    /// </summary>
    public ulong id; // 一人分のユーザーデッキの id
}
