/// <summary>
/// Carries a boost id and a float coefficient, both defaulting to 1.
/// </summary>
[System.Serializable]
public class HpResponseEventStageBoost
{
	public int		id				= 1;
	public float	coefficient		= 1f;
}
