/*
 * Holds a guerrilla stage's level, extra level, ap cost, required points and script id.
 */
using UnityEngine;

[System.Serializable]
public class HpResponseMarathonGuerrillaStageDetail
{
	public int			level;
	public int			additionalLevel;
	public int			ap;
	public int			requiringStagePoint;
	public string		battleScriptId = string.Empty;
}
