public class HpAPIError
{
	/// <summary>
	/// errorCode values a caller handles itself. The 2112xx block is the server's name and word check.
	/// </summary>
	public enum CODE
	{
		FORBIDDEN_FILTER_TEXT = (int)HpAPIManager.eERROR_CODE.NG_WORD,				// a forbidden word; the message names it
		INVALID_SUPPORTPRODUCER_NAME = (int)HpAPIManager.eERROR_CODE.NG_CHARACTER,	// characters a name may not use
		INCLUDE_KEVWORD_FILTER_TEXT = 211203,										// caught by the keyword filter
	}

	public int errorCode;
	/// <summary>
	/// Action and message start empty rather than null; errorCode starts at zero.
	/// </summary>
	public string action = string.Empty;
	public string message = string.Empty;
}
