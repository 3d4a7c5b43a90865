/// <summary>
/// メモリアルカード解放リクエスト.
/// </summary>
public class HpRequestReleaseMemorialCard
{
	/// <summary>
	/// メモリアルID.
	/// </summary>
	public int memorialCardId;
}
