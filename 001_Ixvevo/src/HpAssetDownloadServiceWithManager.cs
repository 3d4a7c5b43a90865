/*
 * Forwards asset download queries and requests to the static HpAssetDownloadManager and holds no
 * state itself. The per-file calls are generic over an HpAssetMetaDataBase type, which is passed
 * through to the manager as is.
 */
using System;
using System.Collections.Generic;

public class HpAssetDownloadServiceWithManager : HpAssetDownloadService
{
    public bool IsAssetExists(string pFilePath)
    {
        return HpAssetDownloadManager.IsAssetExists(pFilePath);
    }

    public bool IsAssetAlreadyDownloaded<T>(string pFilePath) where T : HpAssetMetaDataBase
    {
        return HpAssetDownloadManager.IsAssetAlreadyDownloaded<T>(pFilePath);
    }

    public int FindAssetFileSize<T>(string pFilePath) where T : HpAssetMetaDataBase
    {
        return HpAssetDownloadManager.FindAssetFileSize<T>(pFilePath);
    }


    /// <summary>
    /// The request is started by the manager; pCallback is handed over untouched and receives a
    /// string array when the manager calls it.
    /// </summary>
    public void ReqAssets<T>(string[] pFilePaths, Action<string[]> pCallback) where T : HpAssetMetaDataBase
    {
        HpAssetDownloadManager.ReqAssets<T>(pFilePaths, pCallback);
    }

    public List<string> GenerateFilePathsWithHash<T>(List<string> pFilePaths) where T : HpAssetMetaDataBase
    {
        return HpAssetDownloadManager.GenerateFilePathsWithHash<T>(pFilePaths);
    }

    public List<string> GenerateFileFullPaths<T>(List<string> pFilePaths) where T : HpAssetMetaDataBase
    {
        return HpAssetDownloadManager.GenerateFileFullPaths<T>(pFilePaths);
    }

    /// <summary>
    /// This call and the two count calls take no arguments, so they report manager-wide state
    /// rather than the progress of one ReqAssets call.
    /// </summary>
    public float GetProgress()
    {
        return HpAssetDownloadManager.GetProgress();
    }
	
    public int GetDownloadedNum()
    {
        return HpAssetDownloadManager.GetDownloadedNum();
    }

    public int GetAllAssetNumToDownload()
    {
        return HpAssetDownloadManager.GetAllAssetNumToDownload();
    }
}
