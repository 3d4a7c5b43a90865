public class HpAPIError
{
	public int errorCode;
	/// <summary>
	/// Action and message start empty rather than null; errorCode starts at zero.
	/// </summary>
	public string action = string.Empty;
	public string message = string.Empty;
}
