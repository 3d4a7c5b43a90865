/*
 * Describes one download as a metadata type plus a list of asset paths. Both the size lookup and
 * the download go to the asset download service, using the generic type that matches the metadata
 * type. Three metadata types are recognised. For the asset bundle type, the completion first
 * writes version files for the requested and downloaded paths, then passes the paths on. For any
 * other type, StartDownload makes no request and calls nothing, and ComputeTotalFileSize returns
 * 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// メタデータから可変なアセットをダウンロードするリクエストです
/// </summary>
public class HpMetaDataAssetDownloadRequest: HpAssetDownloadRequest
{
	/// <summary>
	/// リクエストアセットのメタデータ
	/// </summary>
	public Type pMetaDataType;
	/// <summary>
	/// リクエストアセットのパス
	/// </summary>
	public string[] pAssetPaths;

	/// <summary>
	/// コンストラクタです。
	/// </summary>
	/// <param name="pMetaDataType">対象のメタデータタイプ</param>
	/// <param name="pAssetPaths">対象のアセットパス</param>
	public HpMetaDataAssetDownloadRequest(Type pMetaDataType, IEnumerable<string> pAssetPaths)
	{
		this.pMetaDataType = pMetaDataType;
		// ToArray takes a one-time snapshot, so later changes to the caller's collection do not
		// affect this request.
		this.pAssetPaths = pAssetPaths.ToArray();
	}

	/// <summary>
	/// アセットダウンロードを開始する
	/// </summary>
	/// <param name="pOnDownloadFinished">ダウンロード完了コールバック</param>
	public void StartDownload(Action<string[]> pOnDownloadFinished)
	{
		HpAssetDownloadService l_service = HpServiceLocator.GetOrCreateInstance().pAssetDownloadService;

		if (pMetaDataType == typeof(HpAssetMetaData))
		{
			l_service.ReqAssets<HpAssetMetaData>(pAssetPaths, pOnDownloadFinished);
		}
		else if (pMetaDataType == typeof(HpAssetBundleMetaData))
		{
			// 追加ダウンロードのファイルには"バージョン番号.data"ファイルを生成する

			l_service.ReqAssets<HpAssetBundleMetaData>(pAssetPaths, pDownloadedPaths =>
			{
				// This runs before the caller's callback, so the version files exist by the time
				// the paths are handed on.
				HpAssetDownloadObserver.GenerateAssetBundleVersionFiles(pAssetPaths, pDownloadedPaths);

				pOnDownloadFinished(pDownloadedPaths);
			});
		}
		else if (pMetaDataType == typeof(HpMasterMetaData))
		{
			l_service.ReqAssets<HpMasterMetaData>(pAssetPaths, pOnDownloadFinished);
		}
	}

	/// <summary>
	/// リクエストアセットの総ファイルサイズを計算する
	/// </summary>
	/// <returns>リクエストアセットの総ファイルサイズ</returns>
	public int ComputeTotalFileSize()
	{
		HpAssetDownloadService l_service = HpServiceLocator.GetOrCreateInstance().pAssetDownloadService;
		int l_sTotalFileSize = 0;

		if (pMetaDataType == typeof(HpAssetMetaData))
		{
			for (int l_sIndex = 0; l_sIndex < pAssetPaths.Length; ++l_sIndex)
			{
				// Each path's size in bytes is looked up through the metadata type's own table and
				// added to the total.
				l_sTotalFileSize += l_service.FindAssetFileSize<HpAssetMetaData>(pAssetPaths[l_sIndex]);
			}
		}
		else if (pMetaDataType == typeof(HpAssetBundleMetaData))
		{
			for (int l_sIndex = 0; l_sIndex < pAssetPaths.Length; ++l_sIndex)
			{
				l_sTotalFileSize += l_service.FindAssetFileSize<HpAssetBundleMetaData>(pAssetPaths[l_sIndex]);
			}
		}
		else if (pMetaDataType == typeof(HpMasterMetaData))
		{
			for (int l_sIndex = 0; l_sIndex < pAssetPaths.Length; ++l_sIndex)
			{
				l_sTotalFileSize += l_service.FindAssetFileSize<HpMasterMetaData>(pAssetPaths[l_sIndex]);
			}
		}

		return l_sTotalFileSize;
	}
}
