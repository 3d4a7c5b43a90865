using System;

/// <summary>
/// プレミアムコインの交換レスポンス
/// </summary>
[System.Serializable]
public class HpResponseExchangePremiumCoin {
	/// <summary>
	/// Only the converted amount is carried in this reply.
	/// </summary>
	public int convertedQuantity;   // 交換で入手できたプレミアムコイン
}
