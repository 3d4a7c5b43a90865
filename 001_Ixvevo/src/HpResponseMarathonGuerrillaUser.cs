/*
 * Holds the user's ap, ap rest seconds and guerrilla marathon data.
 */
using UnityEngine;

[System.Serializable]
public class HpResponseMarathonGuerrillaUser
{
	public int			ap;
	public int			apRestSec;
	public HpResponseMarathonGuerrillaMarathon				marathon = new HpResponseMarathonGuerrillaMarathon();
}
