/*
 * Holds one reward row of outwork master data and loads its thumbnail sprite on demand.
 * GetThumbnailSprite creates a sprite cache from imagePath through the sprite service on first use
 * and hands the sprite to a callback; UnloadThumbnailSprite unloads it but keeps the cache object
 * for reuse.
 */
using System;
using UnityEngine;

/// <summary>
/// 外部仕事報酬データ
/// </summary>
public class HpMasterOutworkReward : HpMasterData
{
    public string imagePath = string.Empty;

    /// <summary>
    /// Null until the first GetThumbnailSprite call; imagePath is read only at that point.
    /// </summary>
    private HpSpriteCache mbrThumbnailCache;


    //--------------------------------------------------------------
    //  コンストラクタ
    //--------------------------------------------------------------
    public HpMasterOutworkReward()
    {
        // 処理無し
    }


    //--------------------------------------------------------------
    // 報酬のスプライトを取得する
    //--------------------------------------------------------------
    public void GetThumbnailSprite(Action<Sprite> cbReceive,
                                    HpSpriteService pSpriteService)
    {
        if (mbrThumbnailCache == null) {
            mbrThumbnailCache = pSpriteService.RequestSpriteCache(imagePath, true);
        }

        mbrThumbnailCache.GetAsync(cbReceive);
    }

    public void UnloadThumbnailSprite()
    {
        if (mbrThumbnailCache != null) {
            mbrThumbnailCache.Unload();
        }
    }

    /// <summary>
    /// 文字列化します
    /// </summary>
    public override string ToString()
    {
        string sMessage = "[HpMasterOutworkReward]";
        sMessage += "imagePath=" + imagePath + ", ";
        return sMessage;
    }
}
