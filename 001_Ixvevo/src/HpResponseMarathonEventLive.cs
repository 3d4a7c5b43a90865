/// <summary>
/// Holds an event live level id, -1 by default.
/// </summary>
[System.Serializable]
public class HpResponseMarathonEventLive
{
	public int levelId = -1;
}
