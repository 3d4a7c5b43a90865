/*
 * Holds one memorial card row and lazily loads four images: thumbnail, front, back and reward.
 * Each Request method builds its HpSpriteCache from the matching path on the first call, reuses it
 * afterwards, and hands the callback to GetAsync. The unload methods release the cache contents
 * but keep the cache objects, so a later request goes back to the same object. IsUnlockable checks
 * startAt against the client clock.
 */
using System;
using UnityEngine;

// 思い出カードのマスター
public class HpMasterMemorialCard : HpMasterData
{
    public int categoryId;              // 記念カードカテゴリID
    public string title = string.Empty;                // 記念カード名  
    public string thumbnailImagePath = string.Empty;   // サムネイル画像パス  
    public string rewardImagePath = string.Empty;      // 報酬画像パス  
    public string frontImagePath = string.Empty;       // 表面カード画像  
    public string backImagePath = string.Empty;        // 裏面カード画像  
    public int priority;                // 優先度  
    public int commentCount;            // 寄せ書きコメント枠数
    public int commentPositionTop;      // 寄せ書きコメント枠位置上下座標
    public int commentPositionRight;    // 寄せ書きコメント枠位置左右座標
    public int profileNamePositionTop;      // プロフィール名位置上下座標
    public int profileNamePositionRight;    // プロフィール名位置左右座標
    public string commentTitle = string.Empty;         // コメント題名
    public string defaultComment1 = string.Empty;      // デフォルトコメント
    public string defaultComment2 = string.Empty;      // デフォルトコメント
    /// <summary>
    /// This starts at 10 until the row sets it.
    /// </summary>
    public int commentLength = 10;      // コメント枠の文字数
    public long startAt;                // 開放可能になる日時(unixtime)
    public int currencyId;              // 通貨ID(master:currencies.id)
    /// <summary>
    /// Unlike the other text fields, this one has no string.Empty default and stays null until set.
    /// </summary>
    public string currencyType;         // 通貨タイプ(Currency::BaseCurrency::Gold)
    public int requiredQuantity;        // 必要通貨量
    public int frontWordId;             // 表面文言ID(master:words.id)
    public int backWordId;              // 裏面文言ID(master:words.id)

	//--------------------------------------------------

    private HpSpriteCache						mbrThumbnailCache;					// サムネイル画像のキャッシュ
    private HpSpriteCache						mbrFrontImageCache;					// 表紙画像のキャッシュ
    private HpSpriteCache						mbrBackImageCache;					// 裏紙画像のキャッシュ
    private HpSpriteCache						mbrRewardImageCache;					// 報酬画像のキャッシュ

	//--------------------------------------------------

	/// <summary>
	/// サムネイル取得要求
	/// </summary>
	public void RequestThumbnail(Action<Sprite> pReceive)
	{
		if (mbrThumbnailCache == null)
		{
			mbrThumbnailCache = new HpSpriteCache(thumbnailImagePath, true);
		}
		mbrThumbnailCache.GetAsync(pReceive);
	}

	/// <summary>
	/// 表紙取得
	/// </summary>
	public void RequestCardFront(Action<Sprite> pReceive)
	{
		if (mbrFrontImageCache == null)
		{
			mbrFrontImageCache = new HpSpriteCache(frontImagePath, true);
		}
		mbrFrontImageCache.GetAsync(pReceive);
	}

	/// <summary>
	/// 裏紙取得
	/// </summary>
	public void RequestCardBack(Action<Sprite> pReceive)
	{
		// With no back image, the callback runs at once with null and no cache is made, so callers
		// must handle a null sprite.
		if (string.IsNullOrEmpty(backImagePath))
		{
			pReceive.Invoke(null);
			return;
		}
		if (mbrBackImageCache == null)
		{
			mbrBackImageCache = new HpSpriteCache(backImagePath, true);
		}
		mbrBackImageCache.GetAsync(pReceive);
	}

	/// <summary>
	/// 報酬取得
	/// </summary>
	public void RequestRewardImage(Action<Sprite> pReceive)
	{
		if (mbrRewardImageCache == null)
		{
			mbrRewardImageCache = new HpSpriteCache(rewardImagePath, true);
		}
		mbrRewardImageCache.GetAsync(pReceive);
	}

	/// <summary>
	/// 画像情報破棄
	/// </summary>
	public void UnloadCardImage()
	{
		// Only the front and back caches are released here; the thumbnail and reward images have
		// their own unload methods.
		if (mbrFrontImageCache != null)
		{
			// Unlike the medal sprite unload, this field is not set to null, so RequestCardFront
			// will call GetAsync on this same cache again.
			mbrFrontImageCache.Unload();
		}
		if (mbrBackImageCache != null)
		{
			mbrBackImageCache.Unload();
		}
	}

	/// <summary>
	/// 報酬情報破棄
	/// </summary>
	public void UnloadReward()
	{
		if (mbrRewardImageCache != null)
		{
			mbrRewardImageCache.Unload();
		}
	}

	/// <summary>
	/// サムネイル情報破棄
	/// </summary>
	public void UnloadThumbnail()
	{
		if (mbrThumbnailCache != null)
		{
			mbrThumbnailCache.Unload();
		}
	}

	/// <summary>
	/// アンロック可能か？
	/// </summary>
	/// <returns>true アンロック可能, false アンロック不可能</returns>
	public bool IsUnlockable()
	{
		// A zero startAt always reads as not unlockable.
		if (startAt == 0) return false;									// アンロック不可能
		// The card becomes unlockable once the client time reaches startAt: with startAt 1000, a
		// client time of 999 gives false and 1000 gives true.
		if (startAt > HpDef.GetCurrentClientTime()) return false;		// アンロック不可能
		return true;													// アンロック可能
	}

	#region create

	#endregion

	#region serialize

    /// <summary>
    /// 덤프
    /// </summary>
    public override string ToString()
    {
        string outstr = "[HpMasterMemorialCard] ";
        // The dump covers only the title, category, priority and four image paths; the comment,
        // position and currency fields are left out.
        outstr += "title = " + this.title + ",";
        outstr += "categoryId = " + this.categoryId + ",";
        outstr += "priority = " + this.priority + ",";
        outstr += "thumbnailImagePath = " + this.thumbnailImagePath + ",";
        outstr += "rewardImagePath = " + this.rewardImagePath + ",";
        outstr += "frontImagePath = " + this.frontImagePath + ",";
        outstr += "backImagePath = " + this.backImagePath + ",";
        return outstr;
    }
	#endregion
}
