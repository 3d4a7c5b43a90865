/*
 * Holds a guerrilla stage's totals, end time and detail; IsOccurred is true for a stageId of 0 or
 * above, so the default of -1 gives false.
 */
using UnityEngine;

[System.Serializable]
public class HpResponseMarathonGuerrillaStage
{
	public int totalStagePoint;
	public int stagesCount;
	public long endAt;
	public bool isCleared;

	public int stageId = -1;
	public HpResponseMarathonGuerrillaStageDetail	stage = new HpResponseMarathonGuerrillaStageDetail();

	public bool IsOccurred()
	{
		return 0 <= stageId;
	}
}
