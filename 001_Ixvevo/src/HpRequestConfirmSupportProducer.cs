using UnityEngine;

/// <summary>
/// The name is sent together with the item being used.
/// </summary>
public class HpRequestConfirmSupportProducer
{
	/// <summary>
	/// プロデューサ名.
	/// </summary>
	public string name = string.Empty;
	/// <summary>
	/// アイテムID.
	/// </summary>
	public int item_id;
}
