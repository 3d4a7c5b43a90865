/*
 * Wraps a dictionary of client asset info keyed by int.
 */
using System.Collections.Generic;
using UnityEngine;

public class HpClientAssetTable
{
	public Dictionary<int, HpClientAssetInfo> records = new Dictionary<int, HpClientAssetInfo>();

	public HpClientAssetTable(Dictionary<int, HpClientAssetInfo> records)
	{
		// Stores the given dictionary reference in place of the default one.
		this.records = records;
	}
}
