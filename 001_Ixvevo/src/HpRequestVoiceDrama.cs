/*
 * Serializable request body carrying just a voice drama ID.
 */
using UnityEngine;

[System.Serializable]
public class HpRequestVoiceDrama
{
	public int voiceDramaId;
}
