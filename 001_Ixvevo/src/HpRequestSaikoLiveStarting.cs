/*
 * Request body to start a live: live, song difficulty and deck IDs, an optional helper deck, and a
 * guest entry that starts non-null with zero IDs.
 */
using System;

/// <summary>
/// 再鋼ライブ開始リクエスト.
/// </summary>
[Serializable]
public class HpRequestSaikoLiveStarting
{
	public int saikoLiveId;
	public int songDifficultyId;
	public ulong deckId;

	// helperデッキを使う場合.
	public HpResponseDecksSub currentDeck;

	/// <summary>
	/// Created up front, so the guest object is present even when no guest is chosen.
	/// </summary>
	public HpRequestSaikoLiveStartingGuestInfo guest = new HpRequestSaikoLiveStartingGuestInfo ();
}

// サーバーから指定されたサポートカード又サポーター情報を付与する.
[Serializable]
public class HpRequestSaikoLiveStartingGuestInfo
{
	public uint id;
	public ulong cardId;
}
