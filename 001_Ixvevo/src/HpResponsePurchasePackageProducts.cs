/*
 * Records one purchase of a package product, with total and daily counts.
 */
using System;

[Serializable]
public class HpResponsePurchasePackageProducts
{
	public ulong	id;
	public uint		userId;
	public int		packageProductId;
	public int		totalCount;
	public int		dailyCount;
}
