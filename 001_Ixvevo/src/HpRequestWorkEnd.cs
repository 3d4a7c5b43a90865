using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ワーク終了リクエスト用.
/// </summary>
[Serializable]
public class HpRequestWorkEnd
{
	/// <summary>
	/// status has no default, while eventId defaults to -1.
	/// </summary>
	public int status;
  	/// <summary>
	/// 例　1: ワーク中に終了　/ 2: ワーク終了後　.
	/// </summary>
  	public int eventId = -1;

	public List<HpWorkPartAssignment> assignments = new List<HpWorkPartAssignment>();
}
