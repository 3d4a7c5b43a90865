/*
 * Serializable Google Play payment body with receipt, signature, currency, price and quantity.
 */
using System;

[Serializable]
public class HpRequestPaymentGooglePlay
{
	public string receipt;
	public string signature;
	public string currency;
	public int price = 0;
	public int quantity;
}
