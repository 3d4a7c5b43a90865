using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// ワーク中変更用リクエスト.
/// </summary>
[Serializable]
public class HpRequestWorkUpdate
{
  	/// <summary>
  	/// 例　1: ワーク中に変更　/ 2: ワーク失敗後
  	/// </summary>
  	public int eventId = -1;

	/// <summary>
	/// Starts as an empty list, never null.
	/// </summary>
	public List<HpWorkPartAssignment> assignments = new List<HpWorkPartAssignment>();
}
