/*
 * Holds one memorial card category and answers membership questions against memorial cards.
 * IsIncludedInGroup scans a given array of response cards for one whose master card carries this
 * category's keyId. HasUnlockableMemorial scans every memorial card master for one in this
 * category that IsUnlockable accepts. The category button image loads lazily through one
 * HpSpriteCache, which UnloadThumbnail releases but keeps.
 */
using System;
using System.Linq;
using UnityEngine;

// 記念カードカテゴリのマスタ
public class HpMasterMemorialCardCategory : HpMasterData
{
	//--------------------------------------------------
	public string title = string.Empty;                 // タブ名  
    public int priority;                                // 優先度  
    public string imagePath = string.Empty;             // カテゴリ選択ボタン画像パス  
    public int isDisplayedAlways;                       // 常時表示ステータス(0: OFF, 1: ON)

    //--------------------------------------------------
    private HpSpriteCache                       mbrImageCache;                          // 画像のキャッシュ

    //--------------------------------------------------

    /// <summary>
    /// 常時表示か？
    /// </summary>
    /// <returns>true 常時表示, false 常時表示しない</returns>
    public bool IsDisplayedAlways()
    {
        // Any positive value counts as always displayed.
        return this.isDisplayedAlways > 0;
    }

    /// <summary>
    /// グループ内に含まれるか？
    /// </summary>
    /// <returns>true グループに含まれる, false グループに含まれない</returns>
    public bool IsIncludedInGroup(HpResponseMemorialCard[] pMemorialCards)
    {
        // This linear scan stops at the first match; an empty array gives false, and the array
        // must be non-null.
        for( int i=0;i<pMemorialCards.Length;i++)
        {
            if( this.keyId == pMemorialCards[i].GetMasterMemorialCard().categoryId )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// グループ内にアンロック可能があるか？
    /// </summary>
    /// <returns>アンロック可能 true, アンロック不可 false</returns>
    public bool HasUnlockableMemorial()
    {
        // Any stops at the first card that passes both tests; categoryId is checked first, so
        // IsUnlockable runs only for cards in this category.
        return HpMasterManager.GetMasterData<HpMasterMemorialCard>().Values.Any(pMemorial => pMemorial.categoryId == keyId && pMemorial.IsUnlockable());
    }

    /// <summary>
    /// サムネイル取得要求
    /// </summary>
    public void RequestThumbnail(Action<Sprite> pReceive)
    {
		if (mbrImageCache == null)
		{
			mbrImageCache = new HpSpriteCache(imagePath, true);
		}
		mbrImageCache.GetAsync(pReceive);
	}

	/// <summary>
	/// サムネイル情報破棄
	/// </summary>
	public void UnloadThumbnail()
	{
		if (mbrImageCache != null)
		{
			mbrImageCache.Unload();
		}
	}
	#region create

	#endregion

	#region serialize

    /// <summary>
    /// 덤프
    /// </summary>
    public override string ToString()
    {
        string outstr = "[HpMasterMemorialCardCategory] ";
        outstr += "title = " + this.title + ",";
        outstr += "priority = " + this.priority + ",";
        outstr += "imagePath = " + this.imagePath + ",";
        outstr += "isDisplayedAlways = " + this.isDisplayedAlways + ",";
        return outstr;
    }
	#endregion
}
