/// <summary>
/// Serializable request fields for starting an event live: the cycle, the song difficulty, the deck
/// and a boost flag.
/// </summary>
[System.Serializable]
public class HpRequestCycleEventLiveStarting
{
	public int cycleId;

	public bool isLpBoost;

	public int songDifficultyId;

	public ulong deckId;
}
