/// <summary>
/// アウトワーク実行中情報
/// </summary>
public class HpScreenOutworkRunning
{
	/// <summary>
	/// マスター情報
	/// </summary>
	public HpMasterOutwork data;

	/// <summary>
	/// レスポンス情報
	/// </summary>
	public HpResponseOutworkStart response;

	/// <summary>
	/// 情報を設定します
	/// </summary>
	public HpScreenOutworkRunning(HpMasterOutwork pData, HpResponseOutworkStart pResponse)
	{
		// This stores the references as they are given, and null is accepted.
		data = pData;
		response = pResponse;
	}
};
