/*
 * Serializable iTunes payment body with product, transaction, receipt, currency, price and
 * quantity.
 */
using System;

[Serializable]
public class HpRequestPaymentItunes
{
	public string product_id;
	public string transaction_id;
	public string receipt;
	public string currency;
	public int price = 0;
	public int quantity;
}
