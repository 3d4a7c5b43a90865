/// <summary>
/// Request body pairing an integer ID with a force flag.
/// </summary>
public class HpRequestOutworkReceive
{
	public int id;
	public bool force;
}
