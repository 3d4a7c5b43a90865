using UnityEngine;
using System;

/// <summary>
/// マラソン用汎用.
/// </summary>
[Serializable]
public class HpRequestWorkConfirm
{
	/// <summary>
	/// Only the event id is sent.
	/// </summary>
	public int eventId;
}
