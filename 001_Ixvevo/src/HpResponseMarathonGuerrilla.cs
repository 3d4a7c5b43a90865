/*
 * Pairs a guerrilla stage result with guerrilla user data, both created empty.
 */
using UnityEngine;

[System.Serializable]
public class HpResponseMarathonGuerrilla
{
	public HpResponseMarathonGuerrillaStageResultDetail	stage = new HpResponseMarathonGuerrillaStageResultDetail();
	public HpResponseMarathonGuerrillaUser				user = new HpResponseMarathonGuerrillaUser();
}
