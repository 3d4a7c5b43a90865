/*
 * Fetches sprites through the versioned asset download path. Each URL is prefixed with "Sprite/"
 * and requested as one batch. Once all local paths arrive, every file is read, turned into a
 * sprite and stored by its position.
 */
#region Namespace		======================================
using System;
using System.IO;
using System.Collections.Generic;
using U3D = UnityEngine;
#endregion					======================================

[Serializable]
public
class
HpRequestSpriteCacheWithVersionControl : HpRequestSpriteCacheBase
{
	public HpRequestSpriteCacheWithVersionControl(string currentScreen, string directoryName, List<string> urlList, Action<List<U3D.Sprite>> cbSuccess, U3D.SpriteMeshType spriteMeshType = U3D.SpriteMeshType.FullRect, U3D.TextureWrapMode textureWrapMode = U3D.TextureWrapMode.Clamp)
		: base(currentScreen, directoryName, urlList, cbSuccess, spriteMeshType, textureWrapMode)
	{
	}

	protected override void StartProcess()
	{
		int filesCount = this.mbrUrls.Count;
		string[] requestFiles = new string[filesCount];
		for(int i = 0; i < filesCount; ++i)
		{
			requestFiles[i] = "Sprite/" + this.mbrUrls[i];
		}
		HpAssetDownloadManager.ReqAssets(requestFiles, (paths)=>{
			for(int i = paths.Length, j = 0; j < i; ++j)
			{
				// 取得したテクスチャをSpriteとしてマネージャへ通知する
				byte[] bytes = File.ReadAllBytes(paths[j]);
				U3D.Sprite sprite = this.CreateSprite(bytes);
				// Uses the path's position j as the slot, which relies on the returned paths
				// matching the request order.
				this.SetSprite(j, sprite);
				File.SetLastAccessTime(paths[j], HpDef.CurrentClientDateTime());
			}
		});
	}
}
