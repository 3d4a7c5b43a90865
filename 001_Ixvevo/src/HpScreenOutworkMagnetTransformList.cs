using System;

/// <summary>
/// アウトワーク磁石移動情報リスト
/// </summary>
[Serializable]
public class HpScreenOutworkMagnetTransformList
{
	public HpChibiCharaMagnetTransform[] list;

	/// <summary>
	/// 領域確保
	/// </summary>
	public HpScreenOutworkMagnetTransformList(int sLength)
	{
		// The array's entries start as null until they are filled in.
		list = new HpChibiCharaMagnetTransform[sLength];
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public HpScreenOutworkMagnetTransformList()
	{
		// This constructor leaves list null, so callers must check for null before reading it.
		list = null;
	}
}
