/*
 * Item master row with display fields and icon loading. GetSpriteIcon builds one HpSpriteCache
 * from imagePath on first use, and UnloadSprite releases it. SearchID finds the row's own key by
 * looking for itself in the manager's item dictionary, and GetSprite turns that key into a
 * resource path. FindMasterItem returns the row for an id, or null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class HpMasterItems : HpMasterData
{
	/// <summary>
	/// ダミーアイテムの画像格納先.
	/// </summary>
	public const string		c_ItemTextureBasePath	= "Texture/DummyItem/item_";

	/// <summary>
	/// 定数マスターのアイテム種別キー.
	/// </summary>
	public const string		c_ConstType				= "item_type";

	/// <summary>
	/// ガシャチケットのアイテム種別.
	/// </summary>
	public const string		c_TypeGashaTicket		= "Item::GashaTicket";

	/// <summary>
	/// アイテムの値取得.
	/// </summary>
	public int			value						= 0;

	/// <summary>
	/// アイテムカテゴリー.
	/// </summary>
	public int			category					= 0;

	/// <summary>
	/// 最大数.
	/// </summary>
	public int			possessionLimit				= 0;

	/// <summary>
	/// 優先度.
	/// </summary>
	public int			priority					= 0;

	/// <summary>
	/// スケジュールID.
	/// </summary>
	public int			scheduleId					= 0;

	/// <summary>
	/// アイテムの名前.
	/// </summary>
	public string		name						= string.Empty;

	/// <summary>
	/// アイテムの説明文.
	/// </summary>
	public string		description					= string.Empty;

	/// <summary>
	/// アイテムのタイプ.
	/// </summary>
	public string		type						= string.Empty;
	
	/// <summary>
	/// アイテムアイコン画像の格納先.
	/// </summary>
	public string		imagePath					= string.Empty;

	/// <summary>
	/// アイテムのリンク先.
	/// </summary>
	public string		linkTo						= string.Empty;
	

	HpSpriteCache mbrCachedThumbnail = null;
	
	public HpMasterItems()
	{
	}
	
	private string GetSpriteFilePath()
	{
		return string.Format("{0}{1:00000}", c_ItemTextureBasePath , SearchID());
	}

	public void GetSpriteIcon(Action<Sprite> cbLoadCompeleted)
	{
		if(mbrCachedThumbnail == null)
		{
			// imagePath is read only here, when the cache is first created. Later changes to it do
			// not affect the cached icon, and repeated calls share one cache.
			mbrCachedThumbnail = new HpSpriteCache(imagePath , true);
		}
		mbrCachedThumbnail.GetAsync(cbLoadCompeleted);
	}
	
	public void UnloadSprite()
	{
		if(mbrCachedThumbnail != null)
		{
			mbrCachedThumbnail.Unload();
		}
	}

	private string GetSpritePath()
	{
		// For a key of 42 this gives Texture/DummyItem/item_00042; keys above 99999 keep all their
		// digits.
		string	num = string.Format("{0:00000}", SearchID());
		return c_ItemTextureBasePath + num;
	}

	/// <summary>
	/// 自身のKeyId(IndexID)を取得.
	/// Value型として作られているのに・・・・.
	/// </summary>
	public int SearchID()
	{
		Dictionary<int, HpMasterItems> dic = HpMasterManager.GetMasterItems();
		// A linear scan of every item looking for this instance. If it is absent, FirstOrDefault
		// yields a default pair whose Key is 0.
		return dic.FirstOrDefault(pKeyValuePairTmp => pKeyValuePairTmp.Value == this).Key;
	}

	public Sprite GetSprite()
	{
		return HpResourceManager.LoadResource<Sprite>(GetSpritePath());
	}

	/// <summary>
	/// ON/OFFなどのフラグ判定を行うためのInt値を取得.
	/// </summary>
	/// <returns></returns>
	public int SearchConstValue()
	{
		// Takes the const row whose key equals this item's type and parses its value.
		// GetValueToInt gives 0 for a non-numeric value, because int.TryParse resets its output.
		HpMasterConst m = HpMasterManager.GetMasterDataConst().FirstOrDefault(pMstConstTmp => pMstConstTmp.Value.key == type).Value;
		
		return m.GetValueToInt();
	}


	public static HpMasterItems FindMasterItem(int sItemId)
	{
		var dic = HpMasterManager.GetMasterItems();
		if(dic.ContainsKey(sItemId))
		{
			return dic[sItemId];
		}
		else
		{
			return null;
		}
	}
	
	public static void CheckMasterItemId(int sItemId)
	{
		FindMasterItem(sItemId);
	}

	public override string ToString()
	{
		string	str = "[HpMasterItems] ";
		
		str += "name=" + name + ", ";
		str += "name=" + description + ", ";
		str += "type=" + type + ", ";
		str += "linkTo=" + linkTo + ", ";
		
		str += "category=" + category + ", ";
		str += "possessionLimit=" + possessionLimit + ", ";
		str += "priority=" + priority + ", ";
		str += "scheduleId=" + scheduleId;
		
		return str;
	}
}
