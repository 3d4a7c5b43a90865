/*
 * Work-type line row for a character, with an async lookup by character and work type over the
 * whole table.
 */
using System;

public class HpMasterCharacterWorkType : HpMasterData
{
	/// <summary>
	/// キャラID
	/// </summary>
	public int		characterId	= 0;
	
	/// <summary>
	/// ワークタイプ
	/// </summary>
	public int		workType	= 0;
	
	/// <summary>
	/// ワードID
	/// </summary>
	public int		wordId		= 0;
	
	/// <summary>
	/// セリフ
	/// </summary>
	public string	words;

	/// <summary>
	/// Calls pCallback once with the first row matching both ids, in enumeration order, then stops.
	/// When no row matches, pCallback is never called.
	/// </summary>
	public static void FindAsync(int sMstCharaId, int sWorkType, Action<HpMasterCharacterWorkType> pCallback)
	{
		HpMasterManager.GetMasterDataAsync<HpMasterCharacterWorkType>((pDic) =>
		{
			foreach(var kv in pDic)
			{
				var data = kv.Value;
				
				if(data.characterId != sMstCharaId)
				{
					continue;
				}

				if(data.workType == sWorkType)
				{
					pCallback(data);
					break;
				}
			}
		}, 100);
	}
	
	public override string ToString()
	{
		string str = "[HpMasterCharacterWorkType] ";
		
		str += "characterId ="	+ characterId + ", ";
		str += "workType ="	+ workType + ", ";
		str += "workId ="	+ wordId + ", ";
		str += "words ="		+ words + ", ";
		
		return str;
	}
}
