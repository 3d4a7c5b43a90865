using System;

/// <summary>
/// ワーク開始要求.
/// </summary>
[Serializable]
public class HpRequestWorkStart
{
  	/// <summary>
  	/// イベントID.
  	/// </summary>
  	public int eventId;
  	/// <summary>
  	/// クエストID.
  	/// </summary>
  	public int questId;
  	/// <summary>
  	/// デッキID.
  	/// </summary>
  	public ulong deckId;
  	/// <summary>
  	/// クエスト係数ID.
  	/// </summary>
  	public int questCoefficientId;
  	/// <summary>
  	/// ステータス.
  	/// </summary>
	public int status;
}
