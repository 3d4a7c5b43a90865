using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アセット情報リクエスト.
/// </summary>
public class HpRequestAssets
{
	/// <summary>
	/// アセット情報.
	/// </summary>
	public List<string> assets = new List<string>();
}
