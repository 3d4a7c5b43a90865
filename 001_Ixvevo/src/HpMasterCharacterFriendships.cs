/*
 * Describes a bond between two characters, with a flag that swaps their order in live scenes. Both
 * the live index lookup and the text image path come from GetKizunaCharacterIdsInLive, so the flag
 * decides which character comes first in each.
 */
using UnityEngine;
using System;

public class HpMasterCharacterFriendships : HpMasterData
{
	/// <summary>
	/// 絆画像相対パス.
	/// </summary>
	private const string C_KIZUNA_TEXT_FILE_PATH_FORMAT = "images/kizuna/kiz_text_ch{0:D3}ch{1:D3}_001_00.png";
	
	/// <summary>
	/// 絆する子ID1.
	/// </summary>
	public int		character1Id	= 0;
	
	/// <summary>
	/// 絆する子ID2.
	/// </summary>
	public int		character2Id	= 0;
	
	/// <summary>
	/// 最大レベル.
	/// </summary>
	public int		maxLevel		= 0;
	
	/// <summary>
	/// 会話のキャラ位置を逆にする。立ち絵画像の左右が逆になる
	/// </summary>
	public int		isReversed		= 0;
	
	/// <summary>
	/// キャッチコピー.
	/// </summary>
	public string 	catchphrase		= string.Empty;
	
	public override string ToString()
	{
		string str = "[HpMasterCharacterFriendships] ";
		
		str += "character1Id=" + character1Id.ToString() + ", ";
		str += "character2Id=" + character2Id.ToString() + ", ";
		str += "maxLevel=" + maxLevel.ToString() + ", ";
		str += "isReversed=" + isReversed.ToString();
		return str;
	}
	
	/// <summary>
	/// ライブシーンにおいて渡した絆の中での順番を返す
	/// </summary>
	/// <param name="sCharacterId">ソートしたいキャラID</param>
	/// <returns></returns>
	public int GetKizunaIndexInLive(int sCharacterId)
	{
		int[] tCharacterIds = GetKizunaCharacterIdsInLive();
		// Returns 0 or 1 for a member of the pair, or -1 when sCharacterId is neither; when both
		// ids are equal, the result is 0.
		return System.Array.IndexOf(tCharacterIds, sCharacterId);
	}

	/// <summary>
	/// ライブシーンにおいて渡した絆のキャラクタIdを返す
	/// </summary>
	public int[] GetKizunaCharacterIdsInLive()
	{
		int[] tCharacterIds = new int[2];

		if (IsReversed())
		{
			tCharacterIds[0] = character2Id;
			tCharacterIds[1] = character1Id;
		}
		else
		{
			tCharacterIds[0] = character1Id;
			tCharacterIds[1] = character2Id;
		}
		return tCharacterIds;
	}

	/// <summary>
	/// ライブの絆ストーリーのフィルパスを返す.
	/// </summary>
	public string GetKizunaMessageSpritePath()
	{
		int[] tCharacterIds = GetKizunaCharacterIdsInLive();
		// For ids 3 and 12 unreversed this gives images/kizuna/kiz_text_ch003ch012_001_00.png;
		// reversed, the name holds ch012ch003.
		return string.Format(C_KIZUNA_TEXT_FILE_PATH_FORMAT , tCharacterIds[0] , tCharacterIds[1]);
	}

	/// <summary>
	/// 對象characterから見て左右を逆にすべき絆ストーリーかどうかを返す.
	/// </summary>
	private bool IsReversed()
	{
		// Any stored value other than BOOLEAN.FALSE counts as reversed.
		return !(isReversed == (int)HpMasterCommon.BOOLEAN.FALSE);
	}
}
