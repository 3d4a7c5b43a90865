/*
 * Gasha responses: draw results, per-step probability tables, and the gasha list with its courses.
 * Each course in a list item holds a step. DownloadSprite fetches the step's description image,
 * and GetDescriptionSprite reads it back later, so that sprite stays null until the download
 * callback has stored a local path. A course works out how a draw is paid for from currencyType
 * and a currency id, which is either sent as currencyId or registered from a user item.
 */
using UnityEngine;
using System;

[Serializable]
public class HpResponseGashaDraw
{
    public HpResponseGashaDrawItem[] gashaItems;
    public HpResponseGashaRewardItem[] gashaRewardItems;
    public HpResponseGashaDrawUser user;
    public int  effectType;
	public bool isReview=false;
}



[Serializable]
public class HpResponseGashaDrawItem
{
    public int cardId;
    public int level;
    public int exp;
    public int effectType;

    public bool isNewCard;
    public bool isNewCharacter;
	/// <summary>
	/// Looks the card up in the card master by cardId and hands the check to that master entry.
	/// </summary>
	public bool IsChangeOnly()	{
		return HpMasterManager.GetMasterData<HpMasterCard>()[ cardId ].IsChangeOnly();
	}
}

[Serializable]
public class HpResponseGashaRewardItem
{
	public string itemType = string.Empty;
	public int itemId;
	public int level;
	public int quantity;
}

[Serializable]
public class HpResponseGashaDrawUser
{
    public HpResponseCard[] cards;
    public HpResponseGashaDrawUserItem item;
    public HpResponseCharacter[] characters;
}

[Serializable]
public class HpResponseGashaDrawUserItem
{
    public ulong id;
    public int itemId;
    public int quantity;
    public long endAt;
	/// <summary>
	/// An item counts as valid only when id, itemId and quantity are all non-zero, so a
	/// default-constructed instance is invalid.
	/// </summary>
	public bool IsValid()	{
		return (id != 0) && (itemId != 0) && (quantity != 0);
	}
}

[Serializable]
public class HpResponseGashaDrawCard
{
    public ulong id;
    public uint userId;
    public int cardId;
    public int exp;
    public int level;
    public long createdAt;
}

#region gashaItems
[Serializable]
public class HpResponseGashaItemFeature
{
	public int[] featuredCardIds ;
}

[Serializable]
public class HpResponseGashaItems
{
    public HpResponseGashaItemStep[] gashaSteps;
}

[Serializable]
public class HpResponseGashaItemStep
{
    public int step;
    public string tabText;
    public bool isCurrent;
    public HpResponseGashaItem[] itemTables;
}
[Serializable]
public class HpResponseGashaItem
{

    public string tabText;
    public string cautionText;
    public HpResponseGashaItemsCard[] items;
    public HpResponseGashaItemsRarity[] probabilities;
}

[Serializable]
public class HpResponseGashaItemsCard
{
    public int cardId;
    public double probPercent;
    public bool isPickup;
}

[Serializable]
public class HpResponseGashaItemsRarity
{
    public int rarity;
    public bool isChanged;
    public double probPercent;
}
#endregion


[Serializable]
public class HpResponseGashaList
{
	public HpResponseGashaListItem[]	gashas;
	public HpResponseGashaUserData		user;
}


[Serializable]
public class HpResponseGashaListItem
{
	public int		id;
	public string	type;
	public string	tabText;
	public	string					tabImagePath;
	public	string					selectedTabImagePath;
	public HpResponseGashaImage[]	images;
	public bool			isRemainTimeDisplayed;
	public bool			isEndTimeDisplayed;
	public bool			hasItemsIndex;
	public bool			hasFeaturedItems;
    
	public int			announcementId;
	public long			startAt;
	public long			endAt;


	public HpResponseGashaListCourse[]	courses;
    public void ShowRuleIfFirstVisit()
    {
        // The first-visit key is the description string, then "::", then the gasha id, so each
        // gasha tracks its first visit separately.
        string discription = HpDescriptionSet.ConvertDiscriptionTypeToString(HpDescriptionSet.eDESCRIPTION_TYPE.GASHA);
        HpCheckWhetherFirstVisit.ShowRuleIfFirstVisit(discription + "::" + id , discription, id);
    }
	//お知らせIDが存在するかどうか
	public bool	IsNullAnnouncement(){
		// Zero and negative ids both count as absent.
		return ( this.announcementId <= 0) ? true : false ;
	}
    public Sprite GetDescriptionSprite()
    {
        // Returns the sprite of the first course whose step has finished DownloadSprite, or null
        // when none has. courses must be non-null.
        for (int i = 0; i < courses.Length; i++)
        {
            Sprite sprite = courses[i].step.GetDescriptionSprite();
            if (sprite != null)
                return sprite;
        }
        return null;
    }
}



[Serializable]
public class HpResponseGashaListCourse
{
	public	int							id = -1;
	public	int							currencyId;
	public	string						currencyType;
	public	bool						drawable;
	public	int							remainDrawableCount = -1;
	public	bool						isInDialogBox;
	public	HpResponseGashaCourseStep	step;
	
	/// <summary>
	/// Fallback currency id set by RegisterConsumptionCurrencyId. It stays 0 until then.
	/// </summary>
	private	int							mbrConsumptionCurrencyid = 0;

	public	HpScreenGashaCurrencyData.eCURRENCY_TYPE	GetCurrencyType(){
		return HpScreenGashaCurrencyData.ConvertStringToCurrencyType( this.currencyType );
	}
	//ガシャ消費がジェムかどうか
	public	bool						IsGem( bool paidOnly=false ){
		// Passes the resolved consumption currency id, so a course with currencyId 0 depends on an
		// earlier RegisterConsumptionCurrencyId.
		return HpScreenGashaCurrencyData.IsGem(GetCurrencyType(),GetConsumptionCurrencyId(),paidOnly);
	}
	//ガシャ消費がプロデュースポイントかどうか
	public	bool	IsProducerPoint(){
			return HpScreenGashaCurrencyData.IsProducerPoint( GetCurrencyType(), GetConsumptionCurrencyId() );
	}
	//ガシャ消費がアイテムかどうか
	public	bool	IsItem(){

		return ( GetCurrencyType() == HpScreenGashaCurrencyData.eCURRENCY_TYPE.TYPE_ITEM );
	}
	//ガシャ消費チケットかどうか
	public	bool	IsTicket( ){
		// True only for item-type courses whose consumption id exists in the item master and whose
		// master type begins with "Item::GashaTicket".
		if (GetCurrencyType() == HpScreenGashaCurrencyData.eCURRENCY_TYPE.TYPE_ITEM)
		{
			if(HpMasterManager.GetMasterData<HpMasterItems>().ContainsKey(GetConsumptionCurrencyId()))
			{
				var masterItem = HpMasterManager.GetMasterData<HpMasterItems>()[GetConsumptionCurrencyId()];
				if (masterItem.type.StartsWith("Item::GashaTicket"))
					return true;

			}
		}
		return false;
	}
	public	bool	HasUserItem( HpUserItem pUserItem ){
		//Masterデータ内に含まれていいない場合はtypeで判定する
		if(currencyId == 0)
		{
			// Without a currencyId, the course's currencyType string is compared directly with the
			// item master's type string.
			return GetCurrencyType() == HpScreenGashaCurrencyData.eCURRENCY_TYPE.TYPE_ITEM  && this.currencyType.Equals( pUserItem.GetMasterItems().type );
		}
		// Otherwise the item's master id must equal currencyId, and the course must still be
		// item-typed. For example, currencyId 5 matches only an item whose SearchID returns 5.
		if(pUserItem.GetMasterItems().SearchID() == currencyId && GetCurrencyType() == HpScreenGashaCurrencyData.eCURRENCY_TYPE.TYPE_ITEM )
		{
			return true;
		}
		return false;
	}
	public	void	RegisterConsumptionCurrencyId( HpUserItem pItem ){
		mbrConsumptionCurrencyid = pItem.GetMasterItems().SearchID();
	}

	public	int		GetConsumptionCurrencyId(){
		// A non-zero currencyId from the response wins. For example, currencyId 3 returns 3 even
		// after an item with id 8 was registered, while currencyId 0 returns 8.
		if(currencyId != 0)	return currencyId;
		return mbrConsumptionCurrencyid;
	}

	public	bool	IsLimit(){
		// remainDrawableCount defaults to -1, which reads as unlimited. Any value of 0 or above
		// means a draw cap applies, including a cap already reached at 0.
		return (this.remainDrawableCount >= 0);
	}
}



[Serializable]
public class HpResponseGashaCourseStep
{
	public	int		buttonColorPattern;	// ボタン色 ( 見た目はクライアントで実装する ) ( 1:緑/2:青/3:黄 )
	public	string	text;				// テキスト
	public	bool	hasPremiumCoin;		// プレミアムコイン同梱

	public	string	buttonBalloonText	=	string.Empty;

	public	string	descriptionImagePath		=	string.Empty;
	public	int		drawingCount				=	-1;
	public	int		price						=	1;

	private	string	mbrDescriptionLocalPath		=	string.Empty;
	public	void DownloadSprite( Action pFinish = null )
    {
		// With a path, the asset is requested under the "Sprite/" prefix, and pFinish runs after
		// the first returned local path is stored. Without a path, pFinish runs at once, so it is
		// called in both branches.
		if( !string.IsNullOrEmpty( this.descriptionImagePath ) ){
			string[] files = { "Sprite/" + this.descriptionImagePath };
			HpAssetDownloadManager.ReqAssets( files, (string[] pPaths ) => {
				mbrDescriptionLocalPath = pPaths[0];
				if ( pFinish != null ) {
					pFinish();
				}
			});
		} else {
			if ( pFinish != null ) {
				pFinish();
			}
		}

	}
	// このステップで出る確率一覧.
    public Sprite GetDescriptionSprite()
	{
		// This path is empty until DownloadSprite's callback has run, so calling this earlier
		// returns null.
		if( !string.IsNullOrEmpty( mbrDescriptionLocalPath ) ) {
            return HpSpriteManager.LoadSprite(mbrDescriptionLocalPath);
        }
        return null;
    }
}
[Serializable]
public class HpResponseGashaImage
{
	public HpResponseGashaImage () {
	}
	public string	imagePath;
}
[Serializable]
public class HpResponseGashaUserData
{
	public HpResponseGashaUserDataPoint[]	points;
	public HpResponseGashaUserDataItem[]	items;
}
[Serializable]
public class HpResponseGashaUserDataPoint
{
	public int			pointId;
	public int			quantity;
}
[Serializable]
public class HpResponseGashaUserDataItem
{
	public int			itemId;
	public int			quantity;
}
