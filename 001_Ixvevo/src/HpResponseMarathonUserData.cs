/*
 * Adds a marathon detail, created empty, to the status points base.
 */
using UnityEngine;

[System.Serializable]
public class HpResponseMarathonUserData : HpResponseStatusPoints
{
	public HpResponseMarathonUserDataDetail marathon = new HpResponseMarathonUserDataDetail();
}
