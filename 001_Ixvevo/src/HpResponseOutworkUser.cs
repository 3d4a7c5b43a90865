/// <summary>
/// Outworks the player has started.
/// </summary>
[System.Serializable]
public class HpResponseOutworkUser
{
	public HpResponseOutworkStart[] outworks;
}
