/// <summary>
/// A single package id is sent.
/// </summary>
public class HpRequestPurchasePackageProducts
{
	/// <summary>
	/// パッケージ商品ID.
	/// </summary>
	public int packageProductId;
}
