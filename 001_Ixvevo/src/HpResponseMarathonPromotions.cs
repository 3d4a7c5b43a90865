/// <summary>
/// Wraps an array of event promotions, null until assigned.
/// </summary>
[System.Serializable]
public class HpResponseMarathonPromotions
{
	public HpResponseEventPromotion[] marathonPromotions;
}
