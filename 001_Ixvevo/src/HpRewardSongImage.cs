/*
 * Loads the reward song image lazily. The first request reads the image path from the constant
 * master data and creates a sprite cache for it, and later requests reuse that cache. UnloadSprite
 * releases the cached sprite but keeps the cache object, so a later request still goes through the
 * same cache.
 */
using System.Linq;
using UnityEngine;
using System;

public class HpRewardSongImage
{
	//============================================================================
	// 定数
	//============================================================================

	private const string c_MASTER_CONST_KEY = "reward_song_image_path";

	//============================================================================
	// 変数
	//============================================================================

	private string					mbrImagePath = string.Empty;

	/// <summary>キャッシュされたサムネイル</summary>
	private HpSpriteCache			mbrCachedThumbnail;

	//============================================================================
	// 関数
	//============================================================================

	/// <summary>
	/// スプライトを取得。読み込み完了次第コールバックが返ります。
    /// 既に読み込み済みならば直ぐに返ってきます
	/// @params cbLoadCompeleted 読み込み完了時に発行される
	/// @return newly-created 読み込んだアイコンスプライト
	/// </summary>
	public void GetSpriteIcon(
        Action<Sprite>		cbLoadCompeleted
    )
	{
		// The path is looked up only while it is empty; if the master value itself is empty, the
		// lookup repeats on every call.
		if(this.mbrImagePath == string.Empty) {
			this.mbrImagePath = GetImagePath();
		}
			
		if (this.mbrCachedThumbnail == null) {
			this.mbrCachedThumbnail = new HpSpriteCache(mbrImagePath, true);
		}
			
		this.mbrCachedThumbnail.GetAsync(cbLoadCompeleted);
		
	}

	/// <summary>
	/// スプライトをアンロードする
	/// @params none
	/// @return none
	/// </summary>
	public void UnloadSprite()
	{

		//サムネイルのアンロード
		if(this.mbrCachedThumbnail != null){
			this.mbrCachedThumbnail.Unload();
		}

	}

	/// <summary>
	/// 画像のパスを取得する
	/// @params none
	/// @return newly-created 画像パス
	/// </summary>
	/// <returns></returns>
	private string GetImagePath()
	{

		// When no constant has this key, FirstOrDefault yields null and reading value on the next
		// line throws a NullReferenceException.
		var aMasterConst	= HpMasterManager.GetMasterData<HpMasterConst>().Values.FirstOrDefault( pConst => pConst.key == c_MASTER_CONST_KEY );
		return aMasterConst.value;

	}

}
