using UnityEngine;

// 投げ銭用リクエスト
public class HpRequestGratuities
{
	/// <summary>
	/// The cycle identifier.
	/// </summary>
	public int cycleId;
	/// <summary>
	/// The receiver user identifier.
	/// </summary>
	public int receiverUserId;
}
