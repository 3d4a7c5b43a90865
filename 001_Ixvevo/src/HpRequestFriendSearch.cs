using UnityEngine;

/// <summary>
/// ユーザーIDでユーザー情報を取得.
/// </summary>
[System.Serializable]
public class HpRequestFriendSearch
{
	// 取得対象のユーザーID.
	public uint id;
}
