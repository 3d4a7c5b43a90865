/// <summary>
/// Wraps an array of memorial cards, null until assigned.
/// </summary>
[System.Serializable]
public class HpResponseMemorialCards
{
	public HpResponseMemorialCard[] memorialCards;
}
