/*
 * Holds the asset requests for one download dialog, adds up their sizes and starts them together.
 * ComputeTotalFileSize adds each request's size in bytes. IsStorageCapacitySufficient rounds that
 * total up to whole megabytes and compares it with free storage. StartDownload runs the storage
 * check, starts every request with one shared completion handler, and reports the collected paths
 * once every request has answered.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 共通アセットダウンロードダイアログのドメインクラス
/// </summary>
public class HpDialogCommonAssetDownloadDomain
{
	/// <summary>
	/// リクエストアセットのリスト
	/// </summary>
	private HpAssetDownloadRequest[] mbrAssetRequests;

	/// <summary>
	/// ダウンロードが開始されているかどうかのフラグ
	/// </summary>
	private bool mbrIsDownloadStarted;

	/// <summary>
	/// コンストラクタです。
	/// </summary>
	/// <param name="pRequests">リクエストアセット</param>
	public HpDialogCommonAssetDownloadDomain(HpAssetDownloadRequest[] pRequests)
	{
		mbrAssetRequests = pRequests;
	}

	/// <summary>
	/// リクエストアセットの総ファイルサイズを計算する
	/// </summary>
	/// <returns>リクエストアセットのダウンロードに必要なファイルサイズ(Byte)</returns>
	public int ComputeTotalFileSize()
	{
		int l_sTotalFileSize = 0;
		for (int l_sIndex = 0; l_sIndex < mbrAssetRequests.Length; ++l_sIndex)
		{
			l_sTotalFileSize += mbrAssetRequests[l_sIndex].ComputeTotalFileSize();
		}
		return l_sTotalFileSize;
	}

	/// <summary>
	/// ダウンロードを行うことができるストレージ容量があるかを確認する
	/// </summary>
	/// <returns>ストレージ容量チェック結果</returns>
	public bool IsStorageCapacitySufficient()
	{
		HpFileSystemService l_fileSystemService = HpServiceLocator.GetOrCreateInstance().pFileSystemService;

		// 必要容量(MB)を求める
		int l_sRequireCapacity = Mathf.CeilToInt((float)(ComputeTotalFileSize()) / 1024f / 1024f);

		// 使用可能容量を取得する
		int l_sAvailableCapacity = l_fileSystemService.GetStorageAvailableMB();

		// The required size is rounded up. 1,572,864 bytes (1.5 MB) needs 2 MB free, so the check
		// passes only with at least 2 MB available.
		return l_sRequireCapacity <= l_sAvailableCapacity;
	}

	/// <summary>
	/// アセットダウンロードを開始する
	/// </summary>
	/// <param name="pOnDownloadFinished">ダウンロード完了コールバック</param>
	public void StartDownload(System.Action<string[]> pOnDownloadFinished)
	{
		// A call after a successful start returns at once. The flag is set only after the storage
		// check passes, so a call that failed the check can be repeated.
		if (mbrIsDownloadStarted)
		{
			return;
		}

		// ダウンロード容量チェック
		// 足りなければ容量不足のダイアログを表示して抜ける
		if (!IsStorageCapacitySufficient())
		{
			HpUIService l_UIService = HpServiceLocator.GetOrCreateInstance().pUIService;
			HpDialogMessageWindow.SetCodes("common/null", "songmanagement/insufficient_storage_text");
			l_UIService.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
			return;
		}

		List<string> l_devAssetPaths = new List<string>();
		int l_sCount = 0;

		// One handler serves every request. Each call appends that request's paths and counts one
		// finished request, and the final callback fires when the count equals the number of
		// requests.
		System.Action<string[]> l_OnceDownloadFinished = pPaths =>
		{
			l_devAssetPaths.AddRange(pPaths);
			l_sCount++;

			// 全てのリクエストのアセットダウンロードができたら完了コールバックを実行する
			if (l_sCount == mbrAssetRequests.Length)
			{
				pOnDownloadFinished(l_devAssetPaths.ToArray());
			}
		};

		for (int l_sRequestIndex = 0; l_sRequestIndex < mbrAssetRequests.Length; ++l_sRequestIndex)
		{
			// 各リクエストアセットに対してアセットダウンロードを開始
			HpAssetDownloadRequest l_assetRequest = mbrAssetRequests[l_sRequestIndex];
			l_assetRequest.StartDownload(l_OnceDownloadFinished);
		}
		this.mbrIsDownloadStarted = true;
	}
}
