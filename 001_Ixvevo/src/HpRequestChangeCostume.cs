using System;

/// <summary>
/// The costume id uses the same 64-bit width as the card id.
/// </summary>
public class HpRequestChangeCostume
{
	/// <summary>
	/// ユーザーID.
 	/// </summary>
	public uint userId;
	/// <summary>
	/// カードID 
	/// </summary>
	public UInt64 userCardId;
	/// <summary>
	/// コスチュームID.
	/// </summary>
	public UInt64 costumeId;
}
