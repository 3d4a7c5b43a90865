using UnityEngine;

/// <summary>
/// クエストパフォーマンスパッチ.
/// </summary>
[System.Serializable]
public class HpRequestQuestsPatch
{
	/// <summary>
	/// The user identifier.
	/// </summary>
	public uint user_id;
	/// <summary>
	/// 仕事ID.
	/// </summary>
	public long workId;
    /// <summary>
    /// ブーストカードID
    /// forward_compatibilityのためulong.
    /// </summary>
    public ulong userCardId;
  	/// <summary>
  	/// イベントID.
  	/// </summary>
  	public int eventId;
}
