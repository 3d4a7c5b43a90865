/*
 * Wraps marathon user data, created empty by default.
 */
using UnityEngine;

[System.Serializable]
public class HpResponseMarathonChallengeStage
{
	public HpResponseMarathonUserData user = new HpResponseMarathonUserData();
}
