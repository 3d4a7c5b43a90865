/// <summary>
/// Status points plus the characters changed by the outwork.
/// </summary>
[System.Serializable]
public class HpResponseOutworkReceiveUser : HpResponseStatusPoints
{
	public HpResponseCharacter[] characters;
}
