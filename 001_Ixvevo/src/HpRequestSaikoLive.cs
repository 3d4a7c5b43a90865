using UnityEngine;

/// <summary>
/// 再鋼ライブリクエスト.
/// </summary>
[System.Serializable]
public class HpRequestSaikoLive
{
	/// <summary>
	/// Only the user id is sent.
	/// </summary>
	public uint user_id;
}
