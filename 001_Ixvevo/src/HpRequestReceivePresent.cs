using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// プレゼントを受け取る.
/// </summary>
[System.Serializable]
public class HpRequestReceivePresent
{
	/// <summary>
	/// ユーザーID.
	/// </summary>
	public uint userId;
	/// <summary>
	/// 受け取るプレゼントのIDのリスト.
	/// </summary>
	public List<ulong> presentIds = new List<ulong>();
	/// <summary>
	/// 受け取る10個制限しないプレゼントのIDのリスト.
	/// </summary>
	public List<ulong> presentUnlimitIds = new List<ulong>();
}
