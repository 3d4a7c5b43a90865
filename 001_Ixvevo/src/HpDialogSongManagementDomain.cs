/*
 * Backs a song management dialog by tracking which lives to delete or download and doing the file
 * work. FindLiveIdsByAssetExistence lists either lives whose assets are all present locally, or
 * server-offered lives still missing assets, the latter only after ReqAvailableMasterLives has
 * stored a response. Callers queue live IDs in a delete list and a download list, each kept free
 * of duplicates; DeleteAllAssetsInDeleteList removes files and clears its list, and
 * DownloadAllAssetsInDownloadList opens a download dialog and clears its list. Both paths use the
 * same ZaldeTixAssetResolver to turn a live ID into asset paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class HpDialogSongManagementDomain
{
	/// <summary>
	/// Null until a SONG_GET response arrives, then the master records of playable songs; it gates
	/// both the not-downloaded listing and AddDownloadList.
	/// </summary>
	private HpMasterLive[] mbrAvailableMasterLives;
	private List<int> mbrLiveIdsToDelete = new List<int>();
	private List<int> mbrLiveIdsToDownload = new List<int>();
	private ZaldeTixAssetResolver mbrLiveAssetResolver = new ZaldeTixAssetResolver();

	/// <summary>
	/// ma楽曲一覧のうち，全部の場合はBaseMasterData読み込み，未ダウンロードの場合はサーバ取得一覧次第で列挙し直す
	/// </summary>
	public int[] FindLiveIdsByAssetExistence(bool bExistence)
	{
		HpMasterDataService pMasterDataService = HpServiceLocator.GetOrCreateInstance().pMasterDataService;
		HpMasterLive[] pMasterLives = null;
		// 未ダウンロード一覧の場合はサーバから得られたma楽曲一覧を使用する
		if (bExistence)
		{
			pMasterLives = pMasterDataService.GetMasterData<HpMasterLive>().Values.ToArray();
		}
		else
		{
			// 取得成功時のみ処理する
			if (mbrAvailableMasterLives == null)
			{
				// Before a SONG_GET response has been stored there is nothing to offer, so the
				// result is empty.
				return new int[0];
			}
			pMasterLives = mbrAvailableMasterLives;
		}

		// The two filters are exact opposites for one live: a live with every asset present
		// appears only in the true listing, and one missing any asset only in the false listing,
		// if it is also in the server list.
		if (bExistence)
		{
			// 存在する楽曲を抽出する
			return pMasterLives.Select(pMasterLive => (int)pMasterLive.keyId).Where(sLiveId => ExistLiveAllAssetsInPersistent(sLiveId, mbrLiveAssetResolver)).ToArray();
		}
		// ダウンロードすべきな楽曲を抽出する
		return pMasterLives.Select(pMasterLive => (int)pMasterLive.keyId).Where(sLiveId => AreLiveAssetsNeedToDownload(sLiveId, mbrLiveAssetResolver)).ToArray();
	}
	/// <summary>
	/// 指定楽曲のパッケージがローカルに全て存在するか検査
	/// </summary>
	public static bool ExistLiveAllAssetsInPersistent(int sLiveId, ZaldeTixAssetResolver pAssetResolver)
	{
		HpAssetDownloadService pAssetDownloadService = HpServiceLocator.GetOrCreateInstance().pAssetDownloadService;
		List<string> pAssetPaths = pAssetResolver.ResolveDataAssets(sLiveId);
		// 楽曲DL対象アセットパス列挙後に存在検査
		for (int i = 0; i < pAssetPaths.Count; i++)
		{
			// Stops at the first missing asset. A live whose resolver returns no paths counts as
			// fully present, so it is true here and false in AreLiveAssetsNeedToDownload.
			if (!pAssetDownloadService.IsAssetAlreadyDownloaded<HpAssetBundleMetaData>(pAssetPaths[i]))
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// 指定楽曲のパッケージにローカルに存在しないものがあるか検査
	/// </summary>
	public static bool AreLiveAssetsNeedToDownload(int sLiveId, ZaldeTixAssetResolver pAssetResolver)
	{
		HpAssetDownloadService pAssetDownloadService = HpServiceLocator.GetOrCreateInstance().pAssetDownloadService;
		List<string> pAssetPaths = pAssetResolver.ResolveDataAssets(sLiveId);
		// 楽曲DL対象アセットパス列挙後に存在検査
		for (int i = 0; i < pAssetPaths.Count; i++)
		{
			if (!pAssetDownloadService.IsAssetAlreadyDownloaded<HpAssetBundleMetaData>(pAssetPaths[i]))
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 指定楽曲のステージデコレーションが，ローカルに存在する他の楽曲と競合しない場合にtrue
	/// </summary>
	public static bool IsStageDecorationAssetUniqueInLocal(int sLiveId)
	{
		HpAssetDownloadService pAssetDownloadService = HpServiceLocator.GetOrCreateInstance().pAssetDownloadService;
		HpMasterDataService pMasterDataService = HpServiceLocator.GetOrCreateInstance().pMasterDataService;
		// All returns true on an empty sequence, so a live whose stageDecoId no other live shares
		// is always unique. Example: lives 5 and 7 share a decoration; if 7's assetPath or
		// asset2dPath bundle is downloaded, the call for 5 returns false and 5's decoration assets
		// are kept on delete.
		HpMasterLive pSpecifiedMasterLive = pMasterDataService.GetMasterDataSingle<HpMasterLive>(sLiveId);
		// マスタに存在する楽曲群を検索
		// 指定した曲以外でstageDecoIdが同じもの
		// それぞれの2D楽曲素材が存在するかを確認
		return pMasterDataService.GetMasterData<HpMasterLive>().Values.Where(
			pMasterLive => (pMasterLive.keyId != sLiveId && pMasterLive.stageDecoId == pSpecifiedMasterLive.stageDecoId)).
			All(pMasterLive => (!pAssetDownloadService.IsAssetAlreadyDownloaded<HpAssetBundleMetaData>("Resources/" + pMasterLive.assetPath) &&
			!pAssetDownloadService.IsAssetAlreadyDownloaded<HpAssetBundleMetaData>("Resources/" + pMasterLive.asset2dPath)));
	}
	// ==================
	// デリートリストに追加済かを返す
	public bool ContainsInDeleteList(int sLiveId)
	{
		for (int i = 0; i < mbrLiveIdsToDelete.Count; i++)
		{
			if (sLiveId == mbrLiveIdsToDelete[i])
			{
				return true;
			}
		}
		return false;
	}

	// デリートリストに追加する
	public void AddDeleteList(int sLiveId)
	{
		// The duplicate check keeps each ID at most once, so the single Remove in
		// RemoveFromDeleteList takes it out fully.
		if (!ContainsInDeleteList(sLiveId))
		{
			mbrLiveIdsToDelete.Add(sLiveId);
		}
	}

	// デリートリストから消す
	public void RemoveFromDeleteList(int sLiveId)
	{
		mbrLiveIdsToDelete.Remove(sLiveId);
	}
	// デリートリストをクリアする
	public void ClearDeleteList()
	{
		mbrLiveIdsToDelete.Clear();
	}

	/// <summary>
	/// デリートリストにある楽曲のデータをすべて削除する
	/// </summary>
	public void DeleteAllAssetsInDeleteList()
	{
		HpFileSystemService pFileSystemService = HpServiceLocator.GetOrCreateInstance().pFileSystemService;
		HpAssetDownloadService pAssetDownloadService = HpServiceLocator.GetOrCreateInstance().pAssetDownloadService;
		for (int i = 0; i < mbrLiveIdsToDelete.Count; i++)
		{
			int sLiveId = mbrLiveIdsToDelete[i];
			List<string> pResolvedAssetPaths = new List<string>();
			// Paths come in three groups: the live's data assets, its stage decoration assets only
			// when no other downloaded live shares them, and all of its ex data assets.
			pResolvedAssetPaths.AddRange(mbrLiveAssetResolver.ResolveDataAssets(sLiveId));
			// ステージデコアセットは単独で一つしか存在しない時のみ消したいので確認する
			if (IsStageDecorationAssetUniqueInLocal(sLiveId))
			{
				pResolvedAssetPaths.AddRange(mbrLiveAssetResolver.ResolveStageDecorationAssets(sLiveId));
			}
			pResolvedAssetPaths.AddRange(mbrLiveAssetResolver.ResolveAllDataExAssets(sLiveId));
			// フルパスに変換して消す
			// 配信であるバージョンファイルも同様に消す
			List<string> pFileFullPaths = pAssetDownloadService.GenerateFileFullPaths<HpAssetBundleMetaData>(pResolvedAssetPaths);
			for (int j = 0; j < pFileFullPaths.Count; j++)
			{
				string sFullPath = pFileFullPaths[j];
				// The asset file and its version file are checked separately, so a missing asset
				// does not stop its version file from being removed.
				if (pFileSystemService.ExistFile(sFullPath))
				{
					pFileSystemService.DeleteFile(sFullPath);
				}
				// バージョンファイルも消す
				string sVerFilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(sFullPath), System.IO.Path.GetFileNameWithoutExtension(sFullPath) + ".ver");
				// The version file sits beside the asset with the extension replaced, for example
				// dir/name.ext gives dir/name.ver.
				if (pFileSystemService.ExistFile(sVerFilePath))
				{
					pFileSystemService.DeleteFile(sVerFilePath);
				}
			}
		}
		// 消し終わったらデリートリストはクリアする
		ClearDeleteList();
	}

	// ==================
	/// <summary>
	/// ダウンロード可能な楽曲一覧のリクエスト
	/// </summary>
	public void ReqAvailableMasterLives(Action onCompleted)
	{
		HpApiService pApiService = HpServiceLocator.GetOrCreateInstance().pApiService;
		HpMasterDataService pMasterDataService = HpServiceLocator.GetOrCreateInstance().pMasterDataService;
		HpUserDataService pUserDataService = HpServiceLocator.GetOrCreateInstance().pUserDataService;
		HpRequestSongAll pSongAllReqParam = new HpRequestSongAll { user_id = pUserDataService.GetUserId(), targetType = HpDef.GetStringFromLiveType(HpDef.eLIVE_TYPE.SAIKO_LIVE) };
		pApiService.ReqAPI<HpResponseSong>(HpAPIDef.eAPITYPE.SONG_GET, (pResp) =>
		{
			// Only songs flagged playable are kept, each mapped to its master record by song id;
			// every response replaces the whole array.
			mbrAvailableMasterLives = pResp.songs.Where(pSongInfo => pSongInfo.playable).Select(pSongInfo => pMasterDataService.GetMasterDataSingle<HpMasterLive>(pSongInfo.id)).ToArray();
			onCompleted();
		}, pSongAllReqParam);
	}
	// ==================
	/// <summary>
	/// 曲名リストに追加済かを返す
	/// </summary>
	public bool ContainsInDownloadList(int sLiveId)
	{
		for (int i = 0; i < mbrLiveIdsToDownload.Count; i++)
		{
			if (sLiveId == mbrLiveIdsToDownload[i])
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 曲名リストに追加する
	/// </summary>
	public void AddDownloadList(int sLiveId)
	{
		// ７月版ではサーバに登録されているmasterLiveのみDL可能。
		// 存在しない曲をDLしてもアプリが起動しないので、DL可能かどうかのチェックのみ行う。
		if (!mbrAvailableMasterLives.Any(pMasterLive => (int)pMasterLive.keyId == sLiveId))
		{
			// IDs absent from the server's playable list are dropped without notice, so
			// ReqAvailableMasterLives must have completed first.
			return;
		}

		if (!ContainsInDownloadList(sLiveId))
		{
			mbrLiveIdsToDownload.Add(sLiveId);
		}
	}

	/// <summary>
	/// 曲名リストから消す
	/// </summary>
	public void RemoveFromDownloadList(int sLiveId)
	{
		mbrLiveIdsToDownload.Remove(sLiveId);
	}

	/// <summary>
	/// ダウンロードリストをクリアする
	/// </summary>
	public void ClearDownloadList()
	{
		mbrLiveIdsToDownload.Clear();
	}

	/// <summary>
	/// ダウンロードリストにある楽曲のデータをすべてダウンロードする
	/// </summary>
	public void DownloadAllAssetsInDownloadList(Action pOnCompleted)
	{
		HpLocalizeService pLocalizeService = HpServiceLocator.GetOrCreateInstance().pLocalizeService;
		List<string> pAssetPaths = new List<string>();
		for (int i = 0; i < mbrLiveIdsToDownload.Count; i++)
		{
			// Data and stage decoration assets are requested for each queued live; ex data assets,
			// which deletion also removes, are not downloaded here.
			pAssetPaths.AddRange(mbrLiveAssetResolver.ResolveDataAssets(mbrLiveIdsToDownload[i]));
			pAssetPaths.AddRange(mbrLiveAssetResolver.ResolveStageDecorationAssets(mbrLiveIdsToDownload[i]));
		}
		HpAssetDownloadRequest pDownloadRequest = new HpMetaDataAssetDownloadRequest(typeof(HpAssetBundleMetaData), pAssetPaths);
		HpDialogCommonAssetDownloadParam pParam = new HpDialogCommonAssetDownloadParam(pDownloadRequest, 
			(pPaths) => { CbOnDownloadFinished(pAssetPaths, pPaths, pOnCompleted); })
		{pDialogTitle = pLocalizeService.GetMessage("songmanagement/confirm_download_title").message, pDataName = pLocalizeService.GetMessage("songmanagement/song_data").message };
		HpDialogCommonAssetDownload.ReqDialog(pParam);
		// The list is cleared right after the dialog is requested, before any download finishes;
		// the callback still has the paths because the lambda captured pAssetPaths.
		ClearDownloadList();
	}

	/// <summary>
	/// ダウンロードが成功して呼び出される
	/// </summary>
	private void CbOnDownloadFinished(List<string> pAssetPaths, string[] pDownloadedPaths, Action pOnCompleted)
	{
		// Package用のバージョンファイルを作る
		// この処理は楽曲管理専用
		HpAssetDownloadObserver.GenerateAssetBundleVersionFiles(pAssetPaths.ToArray(), pDownloadedPaths);
		// The completion action runs only after the version files are written.
		pOnCompleted();
	}

}
