/*
 * Holds a points master row with a type, a possession limit and an icon path, and loads the icon
 * sprite through an HpSpriteCache that is created on first use.
 */
using System;
using UnityEngine;

/// <summary>
/// 所持アイテムの情報を保持するクラスです。
/// </summary>
public class HpMasterPoints : HpMasterData
{

    //---------------------------------------------------------------
    // インスタンス変数
    //---------------------------------------------------------------
    public string type = string.Empty;

    public int possessionLimit;         //  所持の上限
    public string imagePath = string.Empty;

    //---------------------------------------------------------------
    // プライベート変数
    //---------------------------------------------------------------
    private HpSpriteCache mbrCachedThumbnail;

    //---------------------------------------------------------------
    // 生成
    //---------------------------------------------------------------


    public HpMasterPoints()
    {
    }


    /// <summary>
    /// 32× 32 のアイコン のSpriteを取得する
    /// </summary>
    public void GetSpriteIcon(Action<Sprite> cbLoadCompeleted)
    {
        // Here the cache is constructed directly from imagePath rather than requested from a
        // sprite service. It is created once and kept after UnloadSprite, so later calls reuse it.
        if (this.mbrCachedThumbnail == null) {
            this.mbrCachedThumbnail = new HpSpriteCache(this.imagePath, true);
        }

        this.mbrCachedThumbnail.GetAsync(cbLoadCompeleted);
    }

    /// <summary>
    /// 読み込んだスプライトのロックを解除する
    /// </summary>
    public void UnloadSprite()
    {
        if (this.mbrCachedThumbnail != null) {
            this.mbrCachedThumbnail.Unload();
        }
    }
}
