/*
 * Resolves a batch of asset files to full local paths, downloading any that are missing, and
 * reports all the paths through one callback. Update is polled repeatedly. The first call starts
 * every lookup or download at once. Later calls fire the callback when the completed count reaches
 * the request count, then stop. Each result is written to the slot matching its request index, so
 * paths come back in request order whatever order the downloads finish in.
 */
#region Namespace		======================================
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
#endregion					======================================

public class
HpRequestDownloadAssetsCache
{
	#region const & enum	======================================
	public enum eSTATE : int
	{
		START = 0,
		DOWNLOADING,
		END,
	}
	#endregion				======================================

	/// <summary>
	/// Starts at START, the enum's zero value, because the constructor never sets it.
	/// </summary>
	private eSTATE									mbrState;
	private List<string> 							mbrRequestedFiles;
	private string[] 								mbrRequestedFilePaths;
	private Action<string[]>						mbrCallback;
	private int										mbrDownloadedCounter;
	private HpAssetMetaDataBase						mbrAssetMetaData;

	public HpRequestDownloadAssetsCache(HpAssetMetaDataBase assetMetaData, string[] files, Action<string[]> callback)
	{
		this.mbrAssetMetaData		= assetMetaData;
		this.mbrRequestedFiles		= new List<string>(files);
		this.mbrRequestedFilePaths	= new string[this.mbrRequestedFiles.Count];
		this.mbrCallback			= callback;
	}

	public bool IsFinished()
	{
		return this.mbrState == eSTATE.END;
	}

	public int GetDownloadedAssetNum()
	{
		return this.mbrDownloadedCounter;
	}
	public int GetTotalAssetNum()
	{
		return this.mbrRequestedFilePaths.Length;
	}

	public void Update()
	{
		switch(this.mbrState)
		{
		case eSTATE.START:
			this.StartDownload();
			this.mbrState = eSTATE.DOWNLOADING;
			break;
		case eSTATE.DOWNLOADING:
			// 全てのデータが揃っていたら完了
			if (this.mbrDownloadedCounter == this.mbrRequestedFiles.Count)
			{
				this.mbrCallback(this.mbrRequestedFilePaths);
				this.mbrState = eSTATE.END;
			}
			break;
		case eSTATE.END:
			break;
		}
	}

	private void SetFullPath(int index, string path)
	{
		this.mbrRequestedFilePaths[index] = path;
		++this.mbrDownloadedCounter;
	}

	private void StartDownload()
	{
		for(int i = 0; i < this.mbrRequestedFiles.Count; ++i)
		{
			string filePath					= this.mbrRequestedFiles[i];
			// A file already on disk counts as done at once, with no network call.
			string filePathFull				= this.mbrAssetMetaData.GetFileBasePath() + filePath;
			if(File.Exists(filePathFull))
			{
				this.SetFullPath(i, filePathFull);
				continue;
			}

			string hashablePath			 	= HpAssetDownloadManager.GetCSTName(filePath);
			HpClientAssetInfo clientAsset	= HpAssetDownloadManager.InternalGetClientAssetTable(this.mbrAssetMetaData, hashablePath).records.Values.FirstOrDefault(asset=>asset.name == filePath);
			string hash						= clientAsset.hash;
			// The remote name is the relative path plus "." and the hash from the client asset
			// table.
			string url						= this.mbrAssetMetaData.GetBaseURL() + filePath + "." + hash;
			// For "a/b/c.png" the split gives three parts; the callback creates base+"a/" then
			// base+"a/b/" before writing, skipping the final file-name part.
			string[] dirNames				= filePath.Split('/');
			// Copy of i, because the lambda runs later and would otherwise see the loop variable
			// after it has moved on.
			int index						= i;
			HpAPIManager.Download(url, (bytes) => {
				string path					= this.mbrAssetMetaData.GetFileBasePath();
				for(int j = 0; j < dirNames.Length-1; ++j)
				{
					path					= path + dirNames[j] + "/";
					if( !Directory.Exists(path) )
						Directory.CreateDirectory(path);
				}
				File.WriteAllBytes(filePathFull, bytes);
				this.SetFullPath(index, filePathFull);
			});
		}
	}
}
