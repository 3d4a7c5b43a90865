using UnityEngine;

/// <summary>
/// 汎用要求API.
/// </summary>
[System.Serializable]
public class HpRequestGeneric
{
	/// <summary>
	/// ユーザーID.
	/// </summary>
	public uint user_id;
}
