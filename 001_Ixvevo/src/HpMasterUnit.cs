/*
 * Row type for the unit master that also manages the unit's sprites. Each eSPRITE_TYPE maps to an
 * asset path built from keyId and the lower-cased type name. LoadSprite creates one HpSpriteCache
 * per type on the first request and reuses it afterwards, so repeated Get calls share a cache;
 * UnloadAllSprites calls Unload on each one created. DownloadAllSprites requests every type's
 * path, prefixed with "Sprite/", from HpAssetDownloadManager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Log = HpDebug;

/// <summary>
/// <para>ユニットマスタ.</para>
/// </summary>
public class HpMasterUnit : HpMasterData {
		/// <summary>
		/// Values 0 to 4 are sprite kinds; MAX (5) serves only as the loop count in this class.
		/// </summary>
		public enum eSPRITE_TYPE{
			GROUP = 0,
			LOGO,
			GRAYLOGO,
			RELATIONSHIP,
			INTRODUCTION,
			MAX,
		};
	
		public string name = string.Empty;  // ユニット名
		public string tutorialImagePath = string.Empty;

		/// <summary> 保持するキャッシュ </summary>
		Dictionary<eSPRITE_TYPE, HpSpriteCache> mbrCachedSprites = new Dictionary<eSPRITE_TYPE, HpSpriteCache>(new HpMasterUnitSpriteTypeComparer());

		/// <summary>
		/// スプライト読み込み
		/// </summary>
		private void LoadSprite(eSPRITE_TYPE spriteType, Action<Sprite> cbLoadCompleted) {
				HpSpriteCache cachedSprite = null;
				bool isExist = mbrCachedSprites.TryGetValue(spriteType, out cachedSprite);
				if (!isExist) {
						string spriteAssetPath = GenerateSpriteAssetPath(spriteType);
						cachedSprite = new HpSpriteCache(spriteAssetPath, true);
						mbrCachedSprites[spriteType] = cachedSprite;
				}
				// Loading and callback timing are left to HpSpriteCache.GetAsync, whether the
				// cache is new or reused.
				cachedSprite.GetAsync(cbLoadCompleted);
		}
	
		/// <summary>
		/// ロードしたいグレーロゴスプライトを読み込み
		/// </summary>
		/// <param name="cbLoadCompleted">ロード完了コールバック</param>
		public void GetSpriteGrayLogo(Action<Sprite> cbLoadCompleted) {
				this.LoadSprite(eSPRITE_TYPE.GRAYLOGO, cbLoadCompleted);
		}
		
		/// <summary>
		/// ロードしたいロゴスプライトを読み込み
		/// </summary>
		/// <param name="cbLoadCompleted">ロード完了コールバック</param>
		public void GetSpriteLogo(Action<Sprite> cbLoadCompleted) {
				this.LoadSprite(eSPRITE_TYPE.LOGO, cbLoadCompleted);
		}
		
		/// <summary>
		/// ロードしたいグループスプライトを読み込み
		/// </summary>
		/// <param name="cbLoadCompleted">ロード完了コールバック</param>
		public void GetSpriteGroup(Action<Sprite> cbLoadCompleted) {
				this.LoadSprite(eSPRITE_TYPE.GROUP, cbLoadCompleted);
		}
	
		/// <summary>
		/// ロードしたい関係スプライトを読み込み
		/// </summary>
		/// <param name="cbLoadCompleted">ロード完了コールバック</param>
		public void GetSpriteRelationship(Action<Sprite> cbLoadCompleted) {
				this.LoadSprite(eSPRITE_TYPE.RELATIONSHIP, cbLoadCompleted);
		}
	
		/// <summary>
		/// ロードしたい紹介文スプライトを読み込み
		/// </summary>
		/// <param name="cbLoadCompleted">ロード完了コールバック</param>
		public void GetSpriteIntroduction(Action<Sprite> cbLoadCompleted) {
				this.LoadSprite(eSPRITE_TYPE.INTRODUCTION, cbLoadCompleted);
		}
	
		/// <summary>
		/// 読み込んだ全てのスプライトをアンロード
		/// </summary>
		public void UnloadAllSprites() {
				// Walks every type index rather than the dictionary, unloading only types that
				// were requested at least once.
				for (int i = 0; i < (int)eSPRITE_TYPE.MAX; ++i) {
						HpSpriteCache sprite = null;
						if (mbrCachedSprites.TryGetValue((eSPRITE_TYPE)i, out sprite)) {
								sprite.Unload();
						}
				}
		}

		/// <summary>
		/// 全てのスプライトのアセットのパスを生成
		/// </summary>
		public string[] GenerateAllSpritePathsToDownload() {
				int spriteNum = (int)eSPRITE_TYPE.MAX;
				string[] paths = new string[spriteNum];
				for (int i = 0; i < spriteNum; ++i) {
					// For keyId 3, index 1 gives "Sprite/Unit/03/logo.png".
					paths[i] = "Sprite/" + GenerateSpriteAssetPath((eSPRITE_TYPE)i);
				}
				return paths;
		}
	
		/// <summary>
		/// 全てのスプライトをダウンロード
		/// </summary>
		public void DownloadAllSprites(Action cbDownloadComplete) {
				string[] paths = GenerateAllSpritePathsToDownload();
				HpAssetDownloadManager.ReqAssets(paths,
						delegate(string[] obj) {
								cbDownloadComplete();
						}
				);
		}

		/// <summary>
		/// スプライトのパスを生成する関数
		/// </summary>
		public string GenerateSpriteAssetPath(eSPRITE_TYPE spriteType) {
				string name = spriteType.ToString().ToLower();
				// {0:00} pads keyId to at least two digits, so 7 becomes "07" while 123 stays
				// "123".
				return string.Format("Unit/{0:00}/{1}.png", keyId, name);
		}
		
		/// <summary>
		/// 文字列を返します.
		/// </summary>
		public override string ToString () {
				string strRes = "[HpMasterUnit] ";
				strRes += "name=" + name.ToString() + ", ";
				return strRes;
		}
}

/// <summary>
/// Equality and hash come straight from the enum value, so keys behave as they would with the
/// default comparer.
/// </summary>
public class HpMasterUnitSpriteTypeComparer : IEqualityComparer<HpMasterUnit.eSPRITE_TYPE> {
		public bool Equals(HpMasterUnit.eSPRITE_TYPE x, HpMasterUnit.eSPRITE_TYPE y) {
				return (x == y);
		}

		public int GetHashCode(HpMasterUnit.eSPRITE_TYPE obj) {
				return obj.GetHashCode();
		}
}
