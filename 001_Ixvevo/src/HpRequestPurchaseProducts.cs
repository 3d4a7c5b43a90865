public class HpRequestPurchaseProducts
{
	/// <summary>
	/// メンテナンスチェックをスキップ.
	/// </summary>
	public bool skip_iap_maintenance = true;
}
