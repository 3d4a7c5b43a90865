/*
 * Response holding a list of areas and user data; both start as non-null empty instances.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class HpResponseAreas
{
	public List<HpResponseAreasArea> areas = new List<HpResponseAreasArea>();

	public HpResponseAreasUser user = new HpResponseAreasUser();
}
