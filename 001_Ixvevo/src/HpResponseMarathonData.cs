/*
 * Extends HpResponseEvent with a ranking flag, three image paths that default to empty strings,
 * and several set ids.
 */
using UnityEngine;

[System.Serializable]
public class HpResponseMarathonData : HpResponseEvent
{
	public bool		isRanking;
	public string	challengeImagePath = string.Empty;
	public string	encoreImagePath = string.Empty;
	public string	eventImagePath = string.Empty;
	public int		characterWordSetId;
	public int		focusCardLevelSetId;
	public int		levelSetId;
	public int		boostSetId;
	public int		performanceCoefficientSetId;
}
