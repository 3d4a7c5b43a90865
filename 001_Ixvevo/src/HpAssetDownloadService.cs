using System;
using System.Collections.Generic;

/// <summary>
/// アセットのダウンロード. T is the metadata kind (assets, asset bundles, masters) that knows the files.
/// </summary>
public interface HpAssetDownloadService
{
	bool IsAssetAlreadyDownloaded<T>(string pFilePath) where T : HpAssetMetaDataBase;

	int FindAssetFileSize<T>(string pFilePath) where T : HpAssetMetaDataBase;

	void ReqAssets<T>(string[] pFilePaths, Action<string[]> pCallback) where T : HpAssetMetaDataBase;

	List<string> GenerateFilePathsWithHash<T>(List<string> pFilePaths) where T : HpAssetMetaDataBase;

	List<string> GenerateFileFullPaths<T>(List<string> pFilePaths) where T : HpAssetMetaDataBase;
}
