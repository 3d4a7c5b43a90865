/*
 * Loads a list of sprites by file name, serving each from a local sprite folder when present and
 * otherwise downloading it and saving it there first. File paths are computed once in the
 * constructor, one per URL in the same order. StartProcess hands each finished sprite to the base
 * class by that index.
 */
#region Namespace		======================================
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using U3D = UnityEngine;
#endregion					======================================

[Serializable]
public class
HpRequestSpriteCache : HpRequestSpriteCacheBase
{
	List<string> mbrFilePaths = new List<string>();

	public HpRequestSpriteCache(string currentScreen, string directoryName, List<string> urlList, Action<List<U3D.Sprite>> cbSuccess, U3D.SpriteMeshType spriteMeshType = U3D.SpriteMeshType.FullRect, U3D.TextureWrapMode textureWrapMode = U3D.TextureWrapMode.Clamp)
		: base(currentScreen, directoryName, urlList, cbSuccess, spriteMeshType, textureWrapMode)
	{
		// Example: directoryName "icons" and URL "x/y/face.png" give s_PATH_SPRITE +
		// "/icons/face.png"; an empty name drops the middle folder.
		string directoryPath = HpDef.s_PATH_SPRITE + (string.IsNullOrEmpty(directoryName) ? string.Empty : ("/" + base.mbrDirectoryName));
		for (int i = this.mbrUrls.Count, j = 0; j < i; j++)
		{
			string fileName = Path.GetFileName(this.mbrUrls[j]);
			mbrFilePaths.Add(directoryPath + "/" + fileName);
		}
	}

	protected override void StartProcess()
	{
		for (int i = this.mbrFilePaths.Count, j = 0; j < i; j++)
		{
			// Per-iteration copy so each deferred callback keeps its own index instead of the
			// shared loop variable.
			int bindedIndex = j;
			// Cached files are read one frame later and get their last access time refreshed.
			if (IsSpriteExists(mbrFilePaths[j]))
			{
				// 既存のテクスチャを読み込んでSpriteとしてマネージャへ通知する
				HpWait.WaitFrame(1, () =>
				{
					byte[] bytes = File.ReadAllBytes(mbrFilePaths[bindedIndex]);
					U3D.Sprite sprite = CreateSprite(bytes);
					SetSprite(bindedIndex, sprite);
					File.SetLastAccessTime(mbrFilePaths[bindedIndex], HpDef.CurrentClientDateTime());
				});
			}
			else
			{
				// リクエストして保存後、取得する
				HpAPIManager.Download(HpAPIDef.GetBaseURL() + base.mbrUrls[bindedIndex], (bytes) =>
				{
					File.WriteAllBytes(mbrFilePaths[bindedIndex], bytes);
					U3D.Sprite sprite2 = CreateSprite(bytes);
					SetSprite(bindedIndex, sprite2);
				});
			}
		}
	}

	/// <summary>
	/// Also creates the parent folder when it is absent, so the later File.WriteAllBytes in the
	/// download branch has a directory to write into.
	/// </summary>
	private bool IsSpriteExists(string filePath)
	{
		string dirPath = Path.GetDirectoryName(filePath);
		if (!Directory.Exists(dirPath))
		{
			Directory.CreateDirectory(dirPath);
		}
		return File.Exists(filePath);
	}
}
