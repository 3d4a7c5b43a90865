using System;

/// <summary>
/// SafetyNetデバイス認証.
/// </summary>
[Serializable]
public class HpRequestSafetyNetAuth
{
	/// <summary>
	/// JWT
	/// </summary>
	public string jwt = string.Empty;
}
