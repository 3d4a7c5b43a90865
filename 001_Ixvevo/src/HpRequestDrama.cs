/// <summary>
/// Dramaリクエスト.
/// </summary>
public class HpRequestDrama
{
	// キャラクターID.
	public int charaId = 1;
}
