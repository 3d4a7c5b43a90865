using System.Collections.Generic;

/// <summary>
/// プロデュース結果用リクエスト.
/// </summary>
public class HpRequestJobResult
{
	/// <summary>
	/// 終了した時点でのキャラクターIDリスト.
	/// </summary>
	public List<int> character_ids = new List<int>();
}
