using System;

/// <summary>
/// クエスト削除.
/// </summary>
[System.Serializable]
public class HpRequestQuestsDelete
{
	/// <summary>
	/// The user identifier.
	/// </summary>
	public uint user_id;
	/// <summary>
	/// イベントID.
	/// </summary>
	public int eventId;
}
