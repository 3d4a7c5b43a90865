/*
 * Holds one song master row: text fields, flags stored as ints, image paths and two sprite caches
 * created on first use. Songs sort in ascending priority through an explicit IComparable
 * implementation, and the two flag getters turn the int columns into booleans. The sprite getters
 * create a cache on first use and deliver the sprite to a callback, and UnloadAllSprites unloads
 * whichever caches exist. The two formatting methods turn br tags in the description texts into
 * platform newlines.
 */
using System;
using UnityEngine;

/// <summary>
/// 楽曲データ
/// </summary>
public class HpMasterSong : HpMasterData, IComparable<HpMasterSong>
{
    public string artist = string.Empty;
    public string title = string.Empty;
    public string description = string.Empty;
    public string additionalDescription = string.Empty;
    
    public int priority;
    public int isPreReleased;                // 事前登録曲かどうか
    public int isDisplayable;                // アルバムに表示できるかどうか
    
    
    //  画像パス ※ library_url_cdn + listいずれか
    public string jacketImagePath = string.Empty;
    public string rewardImagePath = string.Empty;
    public string backgroundImagePath = string.Empty;
    public string autoLiveBackgroundImagePath = string.Empty;
    
    
    public string releaseConditionText = string.Empty; //公開条件表示文言
    
    
    /// <summary>
    /// スプライトを保持しておくためのキャッシュ機構
    /// </summary>
    private HpSpriteCache mbrCachedJecket;
    private HpSpriteCache mbrCachedThumbnail;
    
    
    /// <summary>
    /// 任意の基準でソートするためのペアワイズ比較をサポートする
    /// </summary>
    int IComparable<HpMasterSong>.CompareTo(HpMasterSong pOther)
    {
        // 優先度[小]から出力
        if (pOther.priority < this.priority) {
            return(1);
        }
        else if (pOther.priority > this.priority) {
            return(-1);
        }

        return(0);
    }

    public bool IsPreReleased()
    {
        // Any nonzero value counts as true, so 2 is treated the same as 1.
        return(this.isPreReleased == 0 ? false : true);
    }

    /// <summary>
    /// アルバムに表示できるかどうか
    /// </summary>
    public bool IsDisplayable()
    {
        return(this.isDisplayable == 0 ? false : true);
    }

    /// <summary>
    /// ジャケットイメージのSpriteを取得する
    /// </summary>
    public void GetSpriteJacket(Action<Sprite> cbLoadCompeleted)
    {
        if (this.mbrCachedJecket == null) {
            this.mbrCachedJecket = new HpSpriteCache(this.jacketImagePath, true);
        }

        this.mbrCachedJecket.GetAsync(cbLoadCompeleted);
    }

    /// <summary>
    /// 曲のサムネイル Spriteを取得する
    /// </summary>
    public void GetSpriteThumbnail(Action<Sprite> cbLoadCompeleted)
    {
        if (this.mbrCachedThumbnail == null) {
            // The thumbnail cache is built from rewardImagePath, not from a separate thumbnail
            // path.
            this.mbrCachedThumbnail = new HpSpriteCache(this.rewardImagePath, true);
        }

        this.mbrCachedThumbnail.GetAsync(cbLoadCompeleted);
    }

    /// <summary>
    /// 読み込んだスプライトのロックを解除する
    /// </summary>
    public void UnloadAllSprites()
    {
        // Each cache is unloaded only if it was created. The fields keep their objects, so the
        // getters reuse them afterwards.
        if (this.mbrCachedJecket != null) {
            this.mbrCachedJecket.Unload();
        }

        if (this.mbrCachedThumbnail != null) {
            this.mbrCachedThumbnail.Unload();
        }
    }

    /// <summary>
    /// <br>や<BR>だったら改行に変換して返却します。
    /// </summary>
    public string GetFormattedDescription()
    {
        string rDescription = this.description;
        
        // Only these four casings of a bare br tag are replaced, so "A<BR>B" becomes A, a newline,
        // then B. Environment.NewLine is \r\n on Windows and \n on most other platforms.
        rDescription = rDescription.Replace("<br>" , Environment.NewLine);
        rDescription = rDescription.Replace("<Br>" , Environment.NewLine);
        rDescription = rDescription.Replace("<BR>" , Environment.NewLine);
        rDescription = rDescription.Replace("<bR>" , Environment.NewLine);

        return ( rDescription );
    }

    public string GetFormattedAdditionalDescription()
    {
        string _description = this.additionalDescription;
        
        // Applies the same four replacements to additionalDescription.
        _description = _description.Replace("<br>" , Environment.NewLine);
        _description = _description.Replace("<Br>" , Environment.NewLine);
        _description = _description.Replace("<BR>" , Environment.NewLine);
        _description = _description.Replace("<bR>" , Environment.NewLine);

        return ( _description );
    }
    
    

    /// <summary>
    /// ＨＰ楽曲の情報を返却します。
    /// </summary>
    public override string ToString()
    {
        string sMessage = "[HpMasterSongs] ";

        sMessage += "artist = " + this.artist + ",";
        sMessage += "title = " + this.title + ",";
        sMessage += "description = " + this.description + ",";
        sMessage += "additionalDescription = " + this.additionalDescription + ",";
        sMessage += "isPreReleased = " + this.isPreReleased + ",";
        sMessage += "isDisplayable = " + this.isDisplayable + ",";
        sMessage += "jacketImagePath = " + this.jacketImagePath + ",";
        sMessage += "backgroundImagePath = " + this.backgroundImagePath + ",";
        sMessage += "releaseConditionText = " + this.releaseConditionText;

        return(sMessage);
    }
}
