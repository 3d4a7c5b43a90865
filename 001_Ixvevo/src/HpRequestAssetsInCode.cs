using UnityEngine;

/// <summary>
/// Carries only the screen code that identifies which asset set is requested.
/// </summary>
public class HpRequestAssetsInCode
{
	/// <summary>
	/// 画面コード.
	/// </summary>
	public int screenCode;
}
