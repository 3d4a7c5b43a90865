using UnityEngine;

/// <summary>
/// 受けるの用リクエスト
/// </summary>
[System.Serializable]
public class HpRequestQuestsPost
{
	/// <summary>
	/// The user identifier.
	/// </summary>
	public uint user_id;
	/// <summary>
	/// 受けてくるクエスト.
	/// </summary>
	public int questId;
	/// <summary>
	/// ユーザーデッキID.
	/// </summary>
	public ulong deckId;
  	/// <summary>
  	/// イベントID.
  	/// </summary>
  	public int eventId;
}
