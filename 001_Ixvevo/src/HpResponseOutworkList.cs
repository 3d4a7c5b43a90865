/// <summary>
/// Outwork list reply: the player's running outworks and the current set.
/// </summary>
[System.Serializable]
public class HpResponseOutworkList
{
	public HpResponseOutworkUser user;
	public HpResponseOutworkSet outworkSet;
}
