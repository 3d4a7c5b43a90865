using UnityEngine;

/// <summary>
/// 広告IDリクエスト用リクエスト.
/// </summary>
[System.Serializable]
public class HpRequestRegisterAdvertisingId
{
	/// <summary>
	/// 広告Id.
	/// </summary>
	public string advertisingId = string.Empty;
	/// <summary>
	/// プラットフォーム.
	/// </summary>
	public string platform = string.Empty;
	/// <summary>
	/// プラットフォーム毎のUserId.
	/// </summary>
	public string platformUserId = string.Empty;
	/// <summary>
	/// 国コード.
	/// </summary>
	public string countryCode = string.Empty;
	/// <summary>
	/// 通貨コード.
	/// </summary>
	public string currencyCode = string.Empty;
}
