/*
 * Holds the album model for one character. On construction it lists every master card of that
 * character whose album entry is already open, and pairs each with the user's copy to build a
 * normal entry and a changed entry. Screens then ask it for filtered and sorted views and for the
 * character's name and element. It also loads and unloads sprites for obtained entries and opens
 * the sort dialog, the full-screen image or the shop. UnloadSprites has nothing to release until
 * LoadIdolSprites has run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the full, unfiltered list of entries.
/// </summary>
public class HpScreenAlbumData
{
    public List<HpScreenAlbumCardData> cards;
}

/// <summary>
/// One album slot; the same master card can appear twice, once as the normal entry and once as the
/// changed one.
/// </summary>
public class HpScreenAlbumCardData
{
    /// <summary>
    /// Creation time of the owned card, or 0 when the card is not owned; the date sort and the name
    /// display compare it with 0.
    /// </summary>
    public long      createAt;
    /// <summary>
    /// Marks the changed variant, which selects the changed costume, the plus rarity icons and the
    /// plus mark.
    /// </summary>
    public bool      isChanged;
    public bool      isObtained;
    public HpMasterCard  master;

    public HpScreenAlbumCardData(HpMasterCard pMasterCard, long lCreateAt, bool bIsChanged, bool bIsObtained)
    {
        master = pMasterCard;
        createAt = lCreateAt;
        isChanged = bIsChanged;
        isObtained = bIsObtained;
    }
}

public class HpScreenAlbumDomain
{
	/// <summary>
	/// Rarity bits combine; for example, RARITY_SSR | RARITY_R is 10 and keeps rarities 3 and 1.
	/// </summary>
	[System.Flags()]
    public enum eFILTER
    {
        /// <summary>
        /// Only the exact value ALL skips filtering; ALL combined with other bits is filtered by
        /// those bits.
        /// </summary>
        ALL         = 1 << 0,   // 全て
        RARITY_SSR  = 1 << 1,   // SSR
        RARITY_SR   = 1 << 2,   // SR
        RARITY_R    = 1 << 3,   // R
        RARITY_N    = 1 << 4,   // N
    }

    /// <summary>
    /// Stored as an int in HpParamCache and cast back here.
    /// </summary>
    public enum eSORT
    {
        RARITY,     // レアリティ
        DATE,       // 日付
    }

    private HpScreenAlbumData   mbrData;

    /// <summary>
    /// Costumes whose sprites LoadIdolSprites requested; UnloadSprites releases them, and does
    /// nothing before the first load.
    /// </summary>
    private List<HpMasterCardCostume> mbrLoadedCostumes;

    private int                 mbrCharacterId;

    private readonly HpMasterDataService    mbrMasterDataService;

    private readonly HpUserDataService      mbrUserDataService;

    public HpScreenAlbumDomain(int sCharacterId, HpMasterDataService pMasterDataService, HpUserDataService pUserDataService)
    {
        mbrCharacterId = sCharacterId;
        mbrMasterDataService = pMasterDataService;
        mbrUserDataService = pUserDataService;

        // Reads user and master data right away, so both services must be ready when the domain is
        // constructed.
        InitailizeData();
    }

    //===============================================
    //
    //		Public Method
    //
    //===============================================
    public void LoadIdolSprites(System.Action pOnLoaded)
    {
        LoadIdolSpriteInternal(pOnLoaded);
    }

    public string GetCharacterName()
    {
        // The dictionary indexer throws KeyNotFoundException when the id has no character entry.
        return mbrMasterDataService.GetMasterData<HpMasterCharacter>()[mbrCharacterId].name;
    }

    public int GetCharacterType()
    {
        return mbrMasterDataService.GetMasterData<HpMasterCharacter>()[mbrCharacterId].element;
    }

    public int ObtainedCardCount()
    {
        return mbrData.cards.Count(pCard => pCard.isObtained);
    }

    public void ShowCardFullScreenImage(HpScreenAlbumCardData pCardData)
    {
        // Passes the card and its changed flag to the dialog before requesting it.
        HpDialogFullScreenImage.SetFullScreenImage(pCardData.master, pCardData.isChanged);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.FULL_SCREEN_IMAGE);
    }

    public void TransitToShop()
    {
        // Registers the album as the shop's back screen, with a callback that sets this character
        // id again.
        HpScreenPurchaseShop.SetBackScreen(HpDef.eSCREENPATHTYPE.ALBUM, () => {
            HpScreenAlbum.SetCharacterId(mbrCharacterId);
        });
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.PURCHASE_SHOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    public List<HpScreenAlbumCardData> GetSortedCards(int sFilterParam, int sSortParam, int sOrderParam)
    {
        var cards = mbrData.cards;

        // フィルター
        {
            eFILTER filter = (eFILTER)sFilterParam;
            // With exactly ALL, the stored list itself is sorted in place and returned; any other
            // value builds a new list, so sorting it leaves the stored order alone.
            if (filter != eFILTER.ALL)
            {
                var conditions = GetFiterConditions(filter);
                cards = cards.Where(pCard =>
                {
                    // A card passes if any selected rarity matches it; a value with no rarity bits
                    // yields no conditions and therefore an empty list.
                    return conditions.Any(pCond => pCond(pCard));
                }).ToList();
            }
        }

        // ソート
        {
            eSORT sort = (eSORT)sSortParam;
            // List.Sort reorders the list in place using the comparer below.
            cards.Sort((pCardA, pCardB) =>
            {
                return CardComparer(pCardA, pCardB, sort, sOrderParam);
            });
        }

        return cards;
    }

    public void OpenSortDialog(System.Action pOnDialogClose)
    {
        // Hands the close callback to the dialog before requesting it.
        HpDialogAlbumSort.SetOnDialogCloseAction(pOnDialogClose);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ALBUM_SORT);
    }

    public void UnloadSprites()
    {
        if (mbrLoadedCostumes == null)
        {
            return;
        }
        
        for(int i = 0; i < mbrLoadedCostumes.Count; i++)
        {
            mbrLoadedCostumes[i].UnloadAllSprites();
        }
    }

    //===============================================
    //
    //		Local Method
    //
    //===============================================
    private void InitailizeData()
    {
        // 所持品
        HpUserCards userCards = mbrUserDataService.GetUserCards();
        // Album master entries decide which cards are listed at all, and from what time.
        Dictionary<int, HpMasterAlbumCards> masterAlbums = mbrMasterDataService.GetMasterData<HpMasterAlbumCards>();

        mbrData = new HpScreenAlbumData()
        {
            cards = new List<HpScreenAlbumCardData>(),
        };

        // アイドルに紐付いたカードをすべてリストアップします。
        var cards = mbrMasterDataService.GetMasterData<HpMasterCard>().Values.Where(pCard => pCard.characterId == mbrCharacterId);
        foreach (HpMasterCard pCard in cards)
        {
            // CSによって管理されているか
            HpMasterAlbumCards albumData = masterAlbums.Values.FirstOrDefault(pAlbum => pAlbum.cardId == pCard.keyId);
            // Cards without an album entry are never listed.
            if (albumData == null)
            {
                continue;
            }

            // CSによって管理されていれば開放中か
            // startAt <= currentTime
            if (albumData.startAt > HpDef.GetCurrentClientTime())
            {
                // Entries whose startAt is later than the client time are skipped until that time
                // passes.
                continue;
            }
            
            // Ownership is matched on the master keyId; the first matching user card is used.
            HpUserCard userCard = userCards.cards.FirstOrDefault(pItem => pItem.GetMasterCard().keyId == pCard.keyId);

            bool isObtained = userCard != null;
            // Change-only cards get only the changed entry; all other cards get a normal entry
            // followed by a changed one.
            bool isChangeCard = pCard.IsChangeOnly();
            long createAt = isObtained ? userCard.createdAt : 0;

            if (!isChangeCard)
            {
                mbrData.cards.Add(new HpScreenAlbumCardData(pCard, createAt, false, isObtained));
            }

            // The changed entry is obtained when the card is owned and is either change-only or
            // already changed; for example, an owned but unchanged card gives an obtained normal
            // entry and an unobtained changed entry.
            isObtained = isObtained && (isChangeCard || userCard.isChanged);
            
            mbrData.cards.Add(new HpScreenAlbumCardData(pCard, createAt, true, isObtained));
        }
    }

    private void LoadIdolSpriteInternal(System.Action pOnLoaded)
    {
        // Replaces the list, so costumes from an earlier call are no longer tracked for unloading.
        mbrLoadedCostumes = new List<HpMasterCardCostume>();
        int sMaxLoadCount = 0;
        int sLoadedCount = 0;

        // Counts finished sprite loads and calls pOnLoaded when the count reaches the number
        // requested so far.
        System.Action pLoadCount = () =>
        {
            sLoadedCount++;
            if(sLoadedCount >= sMaxLoadCount)
            {
                pOnLoaded();
            }
        };

        for (int i = 0; i < mbrData.cards.Count; i++)
        {
            HpScreenAlbumCardData cardData = mbrData.cards[i];
            // Unobtained entries show a placeholder, so no sprite is requested for them.
            if(!cardData.isObtained)
            {
                continue;
            }
            HpMasterCardCostume costume = GetCostumeFromAlbumCardData(cardData);
            mbrLoadedCostumes.Add(costume);
            sMaxLoadCount++;
            costume.GetSpriteTanzaku((Sprite pSprite) =>
            {
                pLoadCount();
            });
        }

        // 一つも読み込むものがないとき
        if(sMaxLoadCount == 0)
        {
            // With nothing requested, no load callback would arrive, so completion is reported
            // here directly.
            pOnLoaded();
        }
    }

    // フィルター条件の取得
    private List<System.Func<HpScreenAlbumCardData, bool>> GetFiterConditions(eFILTER eFilter)
    {
        // Builds one predicate per selected rarity bit, with rarity 3 for SSR down to 0 for N.
        var conditions = new List<System.Func<HpScreenAlbumCardData, bool>>();

        // SSR条件
        if ((eFilter & eFILTER.RARITY_SSR) == eFILTER.RARITY_SSR)
        {
            conditions.Add(pCard => pCard.master.rarity == 3);
        }

        // SR条件
        if ((eFilter & eFILTER.RARITY_SR) == eFILTER.RARITY_SR)
        {
            conditions.Add(pCard => pCard.master.rarity == 2);
        }

        // R条件
        if ((eFilter & eFILTER.RARITY_R) == eFILTER.RARITY_R)
        {
            conditions.Add(pCard => pCard.master.rarity == 1);
        }

        // N条件
        if ((eFilter & eFILTER.RARITY_N) == eFILTER.RARITY_N)
        {
            conditions.Add(pCard => pCard.master.rarity == 0);
        }

        return conditions;
    }

    // カードデータのソート比較関数
    private int CardComparer(HpScreenAlbumCardData pCardA, HpScreenAlbumCardData pCardB, eSORT eSort, int sOrderParam)
    {
        int result = 0;

        // 昇順降順の反転
        int rito = (sOrderParam == 0) ? 1 : -1;

        // rito is 1 when sOrderParam is 0 and -1 otherwise, and flips only the primary key's
        // direction; ties fall through to the default order, which is never flipped.
        switch (eSort)
        {
            // レアリティ
            case eSORT.RARITY:
                // For example, rarity 3 against 1 gives 2, so A comes after B with order 0; order
                // 1 gives -2 and puts A first.
                result = pCardA.master.rarity - pCardB.master.rarity;
                result *= rito;
                break;

            // 日付
            case eSORT.DATE:
                // 入手済みを優先
                result = (pCardA.createAt > 0 ? 0 : 1) - (pCardB.createAt > 0 ? 0 : 1);
                // Obtained-first is decided before rito applies, so entries with createAt 0 sort
                // last in either order; owned A against unowned B gives 0 - 1 = -1, putting A
                // first.
                if (result == 0)
                {
                    long diff = (pCardA.createAt - pCardB.createAt);
                    diff *= rito;
                    if (diff == 0)
                    {
                        result = 0; // 比較不可
                    }
                    else
                    {
                        // The long difference is reduced to its sign so it fits the int result
                        // without overflow.
                        result = (diff > 0) ? 1 : -1;
                    }
                }
                break;
        }

        if (result == 0)
        {
            // Ties are broken by keyId, then by placing the normal entry before the changed one.
            result = this.DefaultCardComparer(pCardA, pCardB);
        }

        return result;
    }

    // デフォルトの比較関数
    private int DefaultCardComparer(HpScreenAlbumCardData pCardA, HpScreenAlbumCardData pCardB)
    {
        int result = (int)pCardA.master.keyId - (int)pCardB.master.keyId;
        if(result == 0)
        {
            result = (pCardA.isChanged ? 1 : 0) - (pCardB.isChanged ? 1 : 0);
        }
        return result;
    }

    // カードデータからコスチュームデータを取る
    private HpMasterCardCostume GetCostumeFromAlbumCardData(HpScreenAlbumCardData pCardData)
    {
        HpDef.eCHANGE_STATE state = pCardData.isChanged ? HpDef.eCHANGE_STATE.CHANGE : HpDef.eCHANGE_STATE.NORMAL;
        return HpDef.GetCardCostumeFromMasterCard(pCardData.master, state);
    }
}
