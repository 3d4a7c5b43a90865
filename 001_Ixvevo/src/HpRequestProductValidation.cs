using UnityEngine;

/// <summary>
/// 課金アイテム検証用リクエスト.
/// </summary>
public class HpRequestProductValidation
{
/// <summary>
/// 商品ID.
/// </summary>
	public string productId;
}
