using UnityEngine;

/// <summary>
/// Display offsets for each screen that shows a character. The percentages in each field's comment
/// give the base point the offset is applied to.
/// </summary>
public class HpMasterCharacterPositions : HpMasterData
{
	/// <summary>
	/// ガシャ演出の表示位置 上下:スケールから30%
	/// </summary>
	public int		gashaEffectTop		= 0;

	/// <summary>
	/// ガシャ演出の表示位置 左右:スケールから50%
	/// </summary>
	public int		gashaEffectRight	= 0;

	/// <summary>
	/// ストーリーファイルの表示位置 上下:スケールから50%
	/// </summary>
	public int		storyFileTop		= 0;
	
	/// <summary>
	/// ストーリーファイルの表示位置 左右:スケールから50%
	/// </summary>
	public int		storyFileRight		= 0;
	
	/// <summary>
	/// プロデュースの立ち絵表示位置 上下:スケールから50%
	/// </summary>
	public int		produceTop			= 0;
	
	/// <summary>
	/// プロデュースの立ち絵表示位置 左右:スケールから50%
	/// </summary>
	public int		produceRight		= 0;
	
	public override string ToString()
	{
		// Debug string. The label has no separator before the first field.
		string str = "HpMasterCharacterPositions";
		
		str += "gashaEffectTop=" + gashaEffectTop.ToString() + ", ";
		str += "gashaEffectRight=" + gashaEffectRight.ToString() + ", ";
		str += "storyFileTop=" + storyFileTop.ToString() + ", ";
		str += "storyFileRight=" + storyFileRight.ToString() + ", ";
		str += "produceTop=" + produceTop.ToString() + ", ";
		str += "produceRight=" + produceRight.ToString();
		
		return str;
	}
}
