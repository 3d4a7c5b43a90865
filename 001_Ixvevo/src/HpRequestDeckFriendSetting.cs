using UnityEngine;

/// <summary>
/// マイデッキ設定公開人数変更.
/// </summary>
[System.Serializable]
public class HpRequestDeckFriendSetting
{
	public uint user_id;
	/// <summary>
	/// Named deckId although it holds a deck; renaming it changes the serialized key.
	/// </summary>
	public ulong deckId; // <!>ただのdeckだが、structとの兼ね合い上、「Id」で受ける
}
