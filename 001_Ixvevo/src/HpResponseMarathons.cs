/*
 * Wraps a list of marathon data, empty by default.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class HpResponseMarathons
{
	public List<HpResponseMarathonData> marathons = new List<HpResponseMarathonData>();
}
