/*
 * Records, for one week, the selected character and five characters' assigned work indices.
 */
using System;

[Serializable]
public class HpWorkPartAssignment
{
	public Int32	weekNum;
	public Int32	selectedCharacterIndex;
	public Int32[]	characterAssignedWorkTypes = new Int32[5];
}
