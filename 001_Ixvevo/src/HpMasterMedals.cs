/*
 * Holds one medal row and lazily loads its icon sprite. GetSpriteAsync builds a single
 * HpSpriteCache from imagePath on first use and reuses it on later calls. UnloadSprite releases
 * the cache and clears the field, so the next request starts a new cache. GetDisplayTitle picks
 * the name-field text and falls back to the medal title.
 */
using System;
using UnityEngine;

// メダルのマスタ
public class HpMasterMedals : HpMasterData
{
    public string title = string.Empty;                 // 称号名  
    public string displayTitle = string.Empty;          // 名前欄表示文字列  
    public int category;                                // メダルカテゴリ ※カテゴリ増加可能性あり
    public int priority;                                // 優先度  
    public string imagePath = string.Empty;             // 称号アイコン表示パス  
    public int isNumbered;                              // 番号付けステータス(0: なし, 1: あり)
    public string releaseConditionText = string.Empty;  // 獲得条件補足テキスト

	//--------------------------------------------------

    private HpSpriteCache						mbrCachedSprite;					// 最後に生成したスプライトのキャッシュ

	//--------------------------------------------------
	
	public void GetSpriteAsync(Action<Sprite> cbOnEndLoad)
	{
		if (mbrCachedSprite == null)
		{
			mbrCachedSprite = new HpSpriteCache(imagePath, true);
		}
        mbrCachedSprite.GetAsync(cbOnEndLoad);
	}

	/// <summary>
	/// Medal view unload
	/// </summary>
	public void UnloadSprite()
	{
		if (mbrCachedSprite != null)
		{
			mbrCachedSprite.Unload();
            mbrCachedSprite = null;
		}
	}

	/// <summary>
	/// 表示用名前取得
	/// </summary>
	/// <returns>表示用名前</returns>
	public string GetDisplayTitle()
	{
		// A null or empty displayTitle falls back to the title: with title Gold and an empty
		// displayTitle, the result is Gold.
		if (string.IsNullOrEmpty(this.displayTitle))
		{
			return this.title;
		}
		return this.displayTitle;
	}

	/// <summary>
	/// 番号付けありか？
	/// </summary>
	/// <returns>番号付けあり true, 番号付けなし false</returns>
	public bool IsNumbered()
	{
		// Only exactly 1 counts; any other stored value means no numbering.
		return this.isNumbered == 1;
	}
	
	#region serialize

    /// <summary>
    /// 덤프
    /// </summary>
    public override string ToString()
    {
        string outstr = "[HpMasterMedals] ";
        // keyId comes from the base class; displayTitle and isNumbered are left out of this dump.
        outstr += "KeyID = " + this.keyId.ToString() + ", ";
        outstr += "title = " + this.title + ", ";
        outstr += "imagePath = " + this.imagePath + ", ";
        outstr += "category = " + this.category.ToString() + ", ";
        outstr += "releaseConditionText = " + this.releaseConditionText + ", ";
        outstr += "priority = " + this.priority + ", ";
        return outstr;
    }
	#endregion
}
