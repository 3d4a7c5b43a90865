using UnityEngine;

/// <summary>
/// マラソンイベント要求API.
/// </summary>
public class HpRequestMarathonGeneric : HpRequestGeneric
{
	/// <summary>
	/// Inherits user_id from the generic request.
	/// </summary>
	public int marathonId;
}
