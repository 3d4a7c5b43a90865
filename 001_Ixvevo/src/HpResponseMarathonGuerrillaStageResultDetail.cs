/*
 * Carries a guerrilla stage result's score and point.
 */
using UnityEngine;

[System.Serializable]
public class HpResponseMarathonGuerrillaStageResultDetail
{
	public int				score;
	public int				point;
}
