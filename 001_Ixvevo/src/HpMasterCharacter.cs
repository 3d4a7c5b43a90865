/*
 * Holds one character's master row and serves its illustration sprites. Each sprite type maps to a
 * path under the character's three-digit id folder, named after the lowercased enum name.
 * LoadSprite creates one HpSpriteCache per type on the first request and stores it in one of two
 * dictionaries, chosen by isLoadingSprite; every GetSprite* wrapper goes through it. The unload
 * methods release caches but leave them in the dictionaries for reuse. The download methods list
 * every type's path, and LoadRequestWords fetches the work-type table asynchronously and picks out
 * this character's line.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ユニット.
/// </summary>
public class HpMasterCharacter : HpMasterData
{
	public int		unitId			= 0;
	public int		element			= 0;
	public int		changeWordId	= 0;

	/// <summary>
	/// キャラクターの名前.
	/// </summary>
	public string	name			= string.Empty;

	/// <summary>
	/// キャラクターの名前（かな）.
	/// </summary>
	public string	nameKana		= string.Empty;

	/// <summary>
	/// キャラクターの名前（ローマ字）.
	/// </summary>
	public string	nameRoman		= string.Empty;

	/// <summary>
	/// カットイン文字列.
	/// </summary>
	public string 	cutInWord		= DefaultCutIn;
	/// <summary>
	/// A constant, so the cutInWord initializer above can use it even though it is declared later.
	/// </summary>
	private const string DefaultCutIn = "Producer!";
	/// <summary>
	/// キャラクターを特定表示するときの色.
	/// </summary>
	public string	imageColorRgba	= string.Empty;

	/// <summary>
	/// Values run consecutively from 0 with MAX last, because the unload and download loops cast
	/// every integer below MAX back to a type; new types must go before MAX.
	/// </summary>
	public enum eSPRITE_TYPE : int
	{
		CATCHCOPY = 0,
		COMIC,
		NAME_N,
		NAME_R,
		NAME_SR,
		NAME_SSR,
		RESUME,
		REVERSAL,
		SIGN,
		SIGN_BASIC,
		STANDING,
		THUMBNAIL_NORMAL,
		THUMBNAIL_GOOD,
		THUMBNAIL_SPECIAL,
		STANDING_3D_LEFT,
		STANDING_3D_RIGHT,
		STANDING_MINI,
		MAX,
	}

	/// <summary>
	/// Holds caches for ordinary requests, and the next field holds those for requests made with
	/// isLoadingSprite. The same type can have an entry in each, and each entry is created
	/// separately from the same path.
	/// </summary>
	private Dictionary<eSPRITE_TYPE, HpSpriteCache>	mbrCachedSprites		= new Dictionary<eSPRITE_TYPE, HpSpriteCache>(new HpMasterCharacterSpriteTypeComparer());
	private Dictionary<eSPRITE_TYPE, HpSpriteCache>	mbrCachedLoadingSprites	= new Dictionary<eSPRITE_TYPE, HpSpriteCache>(new HpMasterCharacterSpriteTypeComparer());

	/// <summary>
	/// The master key as an int, also used as the folder number in every sprite path.
	/// </summary>
	public int masterCharacterId
	{
		get { return (int)keyId; }
	}

	private string GenerateSpriteAssetPath(eSPRITE_TYPE	spriteType)
	{
		string spriteTypeStr = spriteType.ToString().ToLower();
		// For example, masterCharacterId 7 and STANDING_MINI give
		// 99_System/01_UI/01_Idol/01_Character/007/Illust/standing_mini.png; ids above 999 print
		// with all their digits.
		return string.Format("99_System/01_UI/01_Idol/01_Character/{0:000}/Illust/{1}.png", masterCharacterId, spriteTypeStr);
	}

	/// <summary>
	/// The cache that matches isLoadingSprite is checked, so each type is created once per cache
	/// and reused on later requests.
	/// </summary>
	private void LoadSprite(eSPRITE_TYPE		spriteType,
							Action<Sprite>	cbLoadCompleted,
							bool				isLoadingSprite = false)
	{
		HpSpriteCache cache = null;
		
		bool isValid = (isLoadingSprite ? mbrCachedLoadingSprites : mbrCachedSprites).TryGetValue(spriteType, out cache);
		if(isValid == false)
		{
			string spriteAssetPath = GenerateSpriteAssetPath(spriteType);
			cache = new HpSpriteCache( spriteAssetPath , true );
			
			if(isLoadingSprite == false)
			{
				mbrCachedSprites[spriteType] = cache;
			}
			else
			{
				mbrCachedLoadingSprites[spriteType] = cache;
			}
		}
		// Runs on both the new and the cached path, so each request hands its callback to the
		// cache whether or not the sprite was already loaded.
		cache.GetAsync( cbLoadCompleted );
	}
	
	//待機時セリフマスター
	public void LoadRequestWords(int sWorkType, Action<string> cbLoadCompleted)
	{
		// The table arrives asynchronously. cbLoadCompleted is called only if it is non-null, and
		// it receives an empty string when nothing matches.
		HpMasterManager.GetMasterDataAsync<HpMasterCharacterWorkType>((pMstDict) =>
		{
			if (cbLoadCompleted != null)
			{
				cbLoadCompleted(FindRequestWord(pMstDict, sWorkType));
			}
		}, 100);
	}
	
	public void GetSpriteStanding(Action<Sprite> cbLoadCompleted, bool isLoadingSprite = false)
	{
		LoadSprite(eSPRITE_TYPE.STANDING , cbLoadCompleted , isLoadingSprite);
	}
	
	/// <summary>
	/// キャラ一覧の立ち絵を取得
	/// </summary>
	public void GetSpriteThumbnailNormal(Action<Sprite> cbLoadCompleted, bool isLoadingSprite = false)
	{
		LoadSprite(eSPRITE_TYPE.THUMBNAIL_NORMAL, cbLoadCompleted, isLoadingSprite);
	}
	
	/// <summary>
	/// SSRキャラ一覧の立ち絵を取得 絆
	/// </summary>
	public void GetSpriteThumbnailGood(Action<Sprite> cbLoadCompleted, bool isLoadingSprite = false)
	{
		LoadSprite(eSPRITE_TYPE.THUMBNAIL_GOOD, cbLoadCompleted, isLoadingSprite);
	}
	
	/// <summary>
	/// SSRキャラ一覧の立ち絵を取得 特訓後
	/// </summary>
	public void GetSpriteThumbnailSpecial(Action<Sprite> cbLoadCompleted, bool isLoadingSprite = false)
	{
		LoadSprite(eSPRITE_TYPE.THUMBNAIL_SPECIAL, cbLoadCompleted, isLoadingSprite);
	}
	
	public void GetSpriteComic(Action<Sprite> cbLoadCompleted, bool isLoadingSprite = false)
	{
		LoadSprite(eSPRITE_TYPE.COMIC, cbLoadCompleted, isLoadingSprite);
	}
	
	public void GetSpriteSign(Action<Sprite> cbLoadCompleted, bool isLoadingSprite = false)
	{
		LoadSprite(eSPRITE_TYPE.SIGN, cbLoadCompleted, isLoadingSprite);
	}
	
	public void GetSpriteReversalSerif(Action<Sprite> cbLoadCompleted, bool isLoadingSprite = false)
	{
		LoadSprite(eSPRITE_TYPE.REVERSAL, cbLoadCompleted, isLoadingSprite);
	}
	
	public void GetSpriteCatchCopy(Action<Sprite> cbLoadCompleted, bool isLoadingSprite = false)
	{
		LoadSprite(eSPRITE_TYPE.CATCHCOPY, cbLoadCompleted, isLoadingSprite);
	}
	
	public void GetSpriteResume(Action<Sprite> cbLoadCompleted, bool isLoadingSprite = false)
	{
		LoadSprite(eSPRITE_TYPE.RESUME, cbLoadCompleted, isLoadingSprite);
	}
	
	public void GetSpriteSignBasic(Action<Sprite> cbLoadCompleted, bool isLoadingSprite = false)
	{
		LoadSprite(eSPRITE_TYPE.SIGN_BASIC, cbLoadCompleted, isLoadingSprite);
	}

	public void GetSpriteStandingKizunaLeft(Action<Sprite> cbLoadCompleted, bool isLoadingSprite = false)
	{
		LoadSprite(eSPRITE_TYPE.STANDING_3D_LEFT, cbLoadCompleted, isLoadingSprite);
	}

	public void GetSpriteStandingKizunaRight(Action<Sprite> cbLoadCompleted, bool isLoadingSprite = false)
	{
		LoadSprite(eSPRITE_TYPE.STANDING_3D_RIGHT, cbLoadCompleted, isLoadingSprite);
	}

	/// <summary>
	/// 絆での使用
	/// </summary>
	public void GetSpriteStandingMini(Action<Sprite> cbLoadCompleted, bool isLoadingSprite = false)
	{
		LoadSprite(eSPRITE_TYPE.STANDING_MINI, cbLoadCompleted, isLoadingSprite);
	}

	/// <summary>
	/// A rarity other than N, R, SR and SSR loads nothing and never invokes cbLoadCompleted.
	/// </summary>
	public void GetSpriteName(int sRarity, Action<Sprite> cbLoadCompleted, bool isLoadingSprite = false)
	{
		if (sRarity == (int)HpMasterCommon.RARITY.N)
		{
			LoadSprite(eSPRITE_TYPE.NAME_N, cbLoadCompleted, isLoadingSprite);
		}
		else if (sRarity == (int)HpMasterCommon.RARITY.R)
		{
			LoadSprite(eSPRITE_TYPE.NAME_R, cbLoadCompleted, isLoadingSprite);
		}
		else if (sRarity == (int)HpMasterCommon.RARITY.SR)
		{
			LoadSprite(eSPRITE_TYPE.NAME_SR, cbLoadCompleted, isLoadingSprite);
		}
		else if (sRarity == (int)HpMasterCommon.RARITY.SSR)
		{
			LoadSprite(eSPRITE_TYPE.NAME_SSR, cbLoadCompleted, isLoadingSprite);
		}
	}
	
	/// <summary>
	/// 持ってるキャッシュを削除
	/// </summary>
	public void UnloadAllSprites(bool isLoadingSprite = false)
	{
		// Entries stay in the dictionary after Unload, so a later LoadSprite for the same type
		// reuses that cache object instead of creating a new one.
		for(int i = 0; i < (int)eSPRITE_TYPE.MAX; ++i)
		{
			eSPRITE_TYPE spriteType = (eSPRITE_TYPE)i;
			
			HpSpriteCache cache = null;
			if (isLoadingSprite == false)
			{
				if (mbrCachedSprites.TryGetValue(spriteType, out cache))
				{
					cache.Unload();
				}
			}
			else
			{
				if (mbrCachedLoadingSprites.TryGetValue(spriteType, out cache))
				{
					cache.Unload();
				}
			}
		}
	}
	
	/// <summary>
	/// Releases only SIGN_BASIC and the four NAME_* types from the chosen dictionary; every other
	/// type is left as it is.
	/// </summary>
	public void UnloadSpritesForCard(bool isLoadingSprite = false)
	{
		Dictionary<eSPRITE_TYPE, HpSpriteCache> dic = null;
		HpSpriteCache cache = null;
		
		if (isLoadingSprite == false)
		{
			dic = mbrCachedSprites;
		}
		else
		{
			dic = mbrCachedLoadingSprites;
		}
		
		if (dic.TryGetValue(eSPRITE_TYPE.SIGN_BASIC, out cache))
		{
			cache.Unload();
		}

		if (dic.TryGetValue(eSPRITE_TYPE.NAME_N, out cache))
		{
			cache.Unload();
		}

		if (dic.TryGetValue(eSPRITE_TYPE.NAME_R, out cache))
		{
			cache.Unload();
		}

		if (dic.TryGetValue(eSPRITE_TYPE.NAME_SR, out cache))
		{
			cache.Unload();
		}

		if (dic.TryGetValue(eSPRITE_TYPE.NAME_SSR, out cache))
		{
			cache.Unload();
		}
	}

	/// <summary>
	/// 全画像のダウンロードパスを取得
	/// </summary>
	public string[] GenerateAllSpritePathsToDownload()
	{
		int spriteCount = (int)eSPRITE_TYPE.MAX;
		string[] downloadPaths = new string[spriteCount];

		for (int i = 0; i < spriteCount; ++i)
		{
			// Yields MAX (17) paths in enum order, each one the asset path with a Sprite/ prefix.
			downloadPaths[i] = "Sprite/" + GenerateSpriteAssetPath((eSPRITE_TYPE)i);
		}

		return downloadPaths;
	}

	/// <summary>
	/// 管理システムを通してスプライトのダウンロードを行います
	/// </summary>
	public void DownloadAllSprites( Action cbDownloadComplete )
	{
		string[] downloadSpritePaths = GenerateAllSpritePathsToDownload();
		
		// The paths handed back by the manager are ignored; only the completion callback is
		// relayed.
		HpAssetDownloadManager.ReqAssets( downloadSpritePaths, ( string[] paths ) => { cbDownloadComplete(); });
	}

	private string FindRequestWord(Dictionary<int, HpMasterCharacterWorkType> pDict, int sWorkType)
	{
		// A missing table gives an empty string, the same result as having no matching row.
		if (pDict == null)
		{
			return string.Empty;
		}
		
		// Skips rows for other characters and returns the words of the first row whose workType
		// matches, in the dictionary's enumeration order.
		foreach (var kv in pDict)
		{
			var data = kv.Value;
			if (data.characterId != (int)keyId)
			{
				continue;
			}
			
			if (data.workType == sWorkType)
			{
				return data.words;
			}
		}
		return string.Empty;
	}
	
	public override string ToString()
	{
		string str = "[HpMasterCharacter] ";
		
		str += "masterUnitId=" + unitId.ToString() + ", ";
		str += "name=" + name + ", ";
		str += "nameKana=" + nameKana + ", ";
		str += "nameRoman=" + nameRoman + ", ";
		str += "imageColorRgba=" + ", ";
		str += "changeWordId=" + changeWordId;

		return str;
	}
}
