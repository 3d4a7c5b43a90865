/*
 * Describes one costume of a card and loads its sprites on demand. Each sprite path is built from
 * cardId, a costume type number looked up from the constant table (0 if none matches), and the
 * lower-cased sprite type name. Each sprite type gets one HpSpriteCache, kept in a dictionary
 * keyed through the comparer defined above. The card's rarity decides whether a MYDESK sprite
 * exists, and both the download list and the full-screen getter and unloader branch on it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class HpMasterCardCostumeSpriteTypeComparer : IEqualityComparer<HpMasterCardCostume.eSPRITE_TYPE>
{
    public bool Equals(HpMasterCardCostume.eSPRITE_TYPE x, HpMasterCardCostume.eSPRITE_TYPE y)
    {
        return (x == y);
    }

    public int GetHashCode(HpMasterCardCostume.eSPRITE_TYPE obj)
    {
        return obj.GetHashCode();
    }
}

/**
 *  @brief  カードのコスチュームのクラス（カード1枚につき、必ず最低1枚は通常衣装テーブルに持つ
　          それに加えて↑の通常と昇華をひとまとめにしたコンプリートと、
              限界突破して着せ替え対象になった時に変更された着せ替え + 属性画像があれば全部で4枚を持つ。
 */
public class HpMasterCardCostume : HpMasterData
{
    public enum eSPRITE_TYPE
    {
        THUMBNAIL,      // サムネごとわけ
        TANZAKU,        // 短冊
        STANDING,       // スタンディング
        MYDESK,         // マイデスク
        /// <summary>
        /// MAX equals 4, the number of sprite kinds, and UnloadAllSprites walks the values 0 to 3.
        /// </summary>
        MAX
    }

    public const string c_SPRITE_DIRECTORY = "Texture/DummyCostume/";

    public int cardId;
    public string type = string.Empty;
    public string flavorText = string.Empty;
    public int positionTop;
    public int positionRight;
    public int resultPositionTop;
    public int resultPositionRight;

    // 各キャラごと全てスプライトを自動でキャッシュしている。
    private Dictionary<eSPRITE_TYPE, HpSpriteCache> mbrCachedSprites = new Dictionary<eSPRITE_TYPE, HpSpriteCache>(new HpMasterCardCostumeSpriteTypeComparer());

    public void GetSpriteThumbnail(Action<Sprite> cbLoadCompleted)
    {
        LoadSprite(eSPRITE_TYPE.THUMBNAIL, cbLoadCompleted);
    }

    public void GetSpriteTanzaku(Action<Sprite> cbLoadCompleted)
    {
        LoadSprite(eSPRITE_TYPE.TANZAKU, cbLoadCompleted);
    }

    public void GetSpriteFullScreen(Action<Sprite> cbLoadCompleted)
    {
        // リソース名が変わるのを防止するため、絶対HasMydeskSprite()で判定しなければならない。
        eSPRITE_TYPE sprSpriteType = HasMydeskSprite() ? eSPRITE_TYPE.MYDESK : eSPRITE_TYPE.STANDING;
        LoadSprite(sprSpriteType, cbLoadCompleted);
    }

    public void GetSpriteStanding(Action<Sprite> cbLoadCompleted)
    {
        LoadSprite(eSPRITE_TYPE.STANDING, cbLoadCompleted);
    }

    public void GetSpriteMydesk(Action<Sprite> cbLoadCompleted)
    {
        LoadSprite(eSPRITE_TYPE.MYDESK, cbLoadCompleted);
    }

    /**
     * @brief       全画面表示用Unloadのエイリアスメソッド
     * @desc        HasMydeskSprite()でUnload対象のリソースを判定している。
     */
    public void UnloadSpriteFullScreen()
    {
        // HasMydeskSprite()で分岐した対象をUnloadする。
        eSPRITE_TYPE sprSpriteType = HasMydeskSprite() ? eSPRITE_TYPE.MYDESK : eSPRITE_TYPE.STANDING;
        HpSpriteCache cCache = null;
        // Does nothing if this type was never loaded. The type is chosen the same way as in
        // GetSpriteFullScreen, so this unloads whichever sprite that method loaded.
        if (mbrCachedSprites.TryGetValue(sprSpriteType, out cCache))
        {
            cCache.Unload();
        }
    }

    // 顔アイコン画像のUnload
    public void UnloadFaceIconSprite(bool isThumbnail)
    {
        // The flag picks THUMBNAIL when true and TANZAKU when false.
        eSPRITE_TYPE sprSpriteType = isThumbnail ? eSPRITE_TYPE.THUMBNAIL : eSPRITE_TYPE.TANZAKU;
        HpSpriteCache cCache = null;

        if (mbrCachedSprites.TryGetValue(sprSpriteType, out cCache))
        {
            cCache.Unload();
        }
    }

    public void UnloadAllSprites( ) 
    {
        for ( int i = 0 ; i < 4 ; ++i ) 
        {
            HpSpriteCache cCache = null;
            if ( mbrCachedSprites.TryGetValue( ( eSPRITE_TYPE )i , out cCache ) )
            {
                cCache.Unload();
            }
        }
    }

    // コスチュームのダウンロード対象パスを生成
    public string[] GenerateAllSpritePathsToDownload()
    {
        // Thumbnail, tanzaku and standing always fill indices 0 to 2, and MYDESK takes index 3
        // only when HasMydeskSprite is true. The download paths carry a "Sprite/" prefix, but
        // LoadSprite uses the paths without it.
        string[] paths = null;
        if (HasMydeskSprite())
        {
            paths = new string[4];
            paths[3] = "Sprite/" + GenerateSpriteAssetPath(eSPRITE_TYPE.MYDESK);
        }
        else
        {
            paths = new string[3];
        }
        paths[0] = "Sprite/" + GenerateSpriteAssetPath(eSPRITE_TYPE.THUMBNAIL);
        paths[1] = "Sprite/" + GenerateSpriteAssetPath(eSPRITE_TYPE.TANZAKU);
        paths[2] = "Sprite/" + GenerateSpriteAssetPath(eSPRITE_TYPE.STANDING);
        return paths;
    }

    // コスチュームのasset_bundleダウンロードをリクエスト
    public void DownloadAllSprites(Action cbDownloadComplete)
    {
        string[] sAssetPaths = GenerateAllSpritePathsToDownload();

        // The callback ignores the paths it receives and calls Invoke, so a null
        // cbDownloadComplete throws a NullReferenceException when the download completes.
        HpAssetDownloadManager.ReqAssets(sAssetPaths, delegate (string[] paths )
        {
            cbDownloadComplete.Invoke();
        }
        );
    }

    public bool HasMydeskSprite()
    {
        return GetRarity() >= 2;
    }

    private string GenerateSpriteAssetPath(eSPRITE_TYPE spriteType)
    {

        string sSpriteType = spriteType.ToString().ToLower();
        int nCostumeType = GetCostumeTypeId();
        // For example, cardId 123 with costume type 1 and STANDING gives
        // "03_Card/123/01/standing.png". The format {1:00} pads the type number to at least two
        // digits.
        return string.Format("03_Card/{0}/{1:00}/{2}.png", cardId, nCostumeType, sSpriteType);
    }

    private void LoadSprite(eSPRITE_TYPE spriteType, Action<Sprite> cbLoadCompleted)
    {
        HpSpriteCache cCache = null;
        bool bExists = mbrCachedSprites.TryGetValue(spriteType, out cCache);
        if (!bExists)
        {
            string sAssetPath = GenerateSpriteAssetPath(spriteType);
            // The cache is created on the first request for each sprite type and stored before
            // GetAsync runs, so later calls reuse it.
            cCache = new HpSpriteCache(sAssetPath , true );
            mbrCachedSprites[spriteType] = cCache;
        }
     
        cCache.GetAsync(cbLoadCompleted);
    }


    /**
     * @brief   CSV上のタイプからコスチュームのタイプ(number)を返す
     * @return  現在のMastarDataに格納された CostumeType
     */
    public int GetCostumeTypeId()
    {
        var setting = HpMasterManager.GetMasterDataConst();
        HpMasterConst data = setting.FirstOrDefault(pConst => type.Equals(pConst.Key)).Value;
        if (data != null) return data.GetValueToInt();

        return 0;
    }

    /// <summary>
    /// -1 means the rarity has not been fetched yet. It is read once from the card master through
    /// HpDef and then reused for every MYDESK check.
    /// </summary>
    private int mbrRarity = -1;
    private int GetRarity()
    {
        if (mbrRarity == -1)
        {
            mbrRarity = HpDef.GetMasterCardByCardID(cardId).rarity;
        }
        return mbrRarity;
    }

    public override string ToString()
    {
        string sMsg = "[HpMasterCardLevel] ";
        sMsg = sMsg + "card_id=" + cardId.ToString() + ", ";
        sMsg = sMsg + "type=" + type.ToString() + ",";
        sMsg = sMsg + "flavorText=" + flavorText.ToString() + ",";
        sMsg = sMsg + "positionTop=" + positionTop.ToString() + ",";
        sMsg = sMsg + "positionRight=" + positionRight.ToString() + ",";
        sMsg = sMsg + "resultPositionTop=" + resultPositionTop.ToString() + ",";
        sMsg = sMsg + "resultPositionRight=" + resultPositionRight.ToString() ;
        return sMsg;
    }

}
