/*
 * Tracks three kinds of downloads started in the constructor (plain assets, in-game asset bundles
 * and out-game asset bundles) and calls one finish callback once the count of finished items
 * reaches their sum. Plain assets and in-game bundles report through download-manager callbacks,
 * and in-game bundles first get version files written beside each downloaded path. Out-game
 * bundles are loaded one at a time, and their handles are held until finish, when they are
 * unloaded and cleared before the caller's callback runs. All three callbacks share the
 * mbrDownloadedNum counter.
 */
using System;
using System.IO;
using System.Linq;
using Daybreak.AssetBundleSystem;
using System.Collections.Generic;


/// <summary>
/// アセットのダウンロード状況を観測するオブジェクト
/// </summary>
public class HpAssetDownloadObserver
{
    private Action mbrCbOnDownloadFinish;

    /// <summary>
    /// ダウンロードが終わったアセットの数.
    /// </summary>
    private int mbrDownloadedNum;

    /// <summary>
    /// これからダウンロードするアセットの数の合計.
    /// </summary>
    private int mbrAllDownloadNum;

    /// <summary>
    /// バンドル解凍を待っているアウトゲームアセットハンドル一覧.
    /// </summary>
    private List<AssetHandle> mbrLoadedAssetHandles;

    /// <summary>
    /// ダウンロード状況を観測するオブジェクトを生成する
    /// </summary>
    /// <param name="assetNamesToDownload">ダウンロードするアセット群の、from-web/assetsパスを基準とした相対パス配列.</param>
    /// <param name="ingameAssetBundleNamesToDownload">ダウンロードするアセットバンドル群の、from-web/assetbundles/iOSパスを基準とした相対パス配列.</param>
    /// <param name="outgameAssetBundleNamesToDownload">ダウンロードするアウトゲームのアセットバンドル群.</param>
    /// <param name="cbOnDownloadFinish">アセットのダウンロードが終了したときに呼ばれる. コールバックの呼び出しは、ダウンロードが終わった直後のアップデートタイミングで行われる.</param>
    public HpAssetDownloadObserver(string[] assetNamesToDownload, string[] ingameAssetBundleNamesToDownload, string[] outgameAssetBundleNamesToDownload, Action cbOnDownloadFinish)
    {
        // The total counts every requested name, so 3 assets, 2 in-game bundles and 1 out-game
        // bundle give 6; none of the three arrays may be null.
        mbrAllDownloadNum = assetNamesToDownload.Length + ingameAssetBundleNamesToDownload.Length + outgameAssetBundleNamesToDownload.Length;
        mbrCbOnDownloadFinish = cbOnDownloadFinish;
        mbrLoadedAssetHandles = new List<AssetHandle>();

        if (assetNamesToDownload.Length > 0)
        {
            HpAssetDownloadManager.ReqAssets<HpAssetMetaData>(assetNamesToDownload, cbOnAssetDownload);
        }

        if (ingameAssetBundleNamesToDownload.Length > 0)
        {
            // The lambda keeps the requested relative names so that version files can be matched
            // by index to the downloaded paths.
            HpAssetDownloadManager.ReqAssets<HpAssetBundleMetaData>(ingameAssetBundleNamesToDownload,
                (downloadedPaths) =>
                {
                    // バージョンファイルの生成
                    cbOnIngameAssetBundleDownload(ingameAssetBundleNamesToDownload, downloadedPaths);
                });
        }

        if (outgameAssetBundleNamesToDownload.Length > 0)
        {
            // Each out-game bundle gets its own load request, so its callback adds one per handle
            // rather than a batch count.
            for (var i = 0; i < outgameAssetBundleNamesToDownload.Length; i++)
            {
                // アウトゲームのアセットバンドルは本システム内でDL待ち
                HpAssetBundleSystemWrapper.LoadAsync(outgameAssetBundleNamesToDownload[i],
                    cbOnOutAssetDownload);
            }
        }

        // With nothing to download no callback ever arrives, so the download finishes here.
        if (mbrAllDownloadNum == 0)
        {
            FinishAllDownload();
        }
    }

    /// <summary>
    /// BundleVersionファイルの生成
    /// </summary>
    public static void GenerateAssetBundleVersionFiles(string[] relationPaths, string[] fullPaths)
    {
        var service = HpServiceLocator.GetOrCreateInstance().pAssetDownloadService;
        // AssetBundleはイン/アウトを分けない.
        var tagetHashedPaths = service.GenerateFilePathsWithHash<HpAssetBundleMetaData> (relationPaths.ToList());

        // Hashed paths and full paths are paired by index, so fullPaths needs at least as many
        // entries as the hashed list, in the same order.
        for (var i = 0; i < tagetHashedPaths.Count; i++)
        {
            // BundleReferenceTables.GenerateVersionFromHashedPath内でdirectoryしか見られていないので、
            // ファイル名を付け加える.
            var targetHashedFullPaths = Path.GetDirectoryName(fullPaths[i])
                + "/"
                + Path.GetFileName(tagetHashedPaths[i]);

            HpAssetBundleManager.SaveAssetBundleVersionFile(targetHashedFullPaths);
        }
    }

	//-------------------------------------------------------------------------------------------
    /// <summary>
    /// これまでにダウンロードを完了したアセットの数.
    /// </summary>
    public int GetDownloadedAssetNum()
    {
        return HpAssetDownloadManager.GetDownloadedNum() + mbrDownloadedNum;
    }

	/// <summary>
    /// これからダウンロードされるアセットの数.
    /// </summary>
    public int GetAllAssetNumToDownload()
    {
        return HpAssetDownloadManager.GetAllAssetNumToDownload() + mbrDownloadedNum;
    }

    private void cbOnIngameAssetBundleDownload(string[] relationPaths, string[] fullPaths)
    {
        GenerateAssetBundleVersionFiles(relationPaths, fullPaths);
        // Version files are written before counting, so the finish callback only runs after they
        // exist.
        cbOnAssetDownload(fullPaths);
    }

    private void cbOnAssetDownload(string[] paths)
    {
        // A batch adds its whole length at once; with a total of 6, batches of 3 and 2 plus one
        // handle reach 6 and finish.
        mbrDownloadedNum += paths.Length;
        if (mbrDownloadedNum >= mbrAllDownloadNum)
        {
            FinishAllDownload();
        }
    }

    private void cbOnOutAssetDownload(AssetHandle handle)
    {
        mbrLoadedAssetHandles.Add(handle);
        mbrDownloadedNum++;
        if (mbrDownloadedNum >= mbrAllDownloadNum)
        {
            FinishAllDownload();
        }
    }

    private void FinishAllDownload()
    {
        // バンドルを解凍してメモリに常駐.
        if (mbrLoadedAssetHandles.Count > 0)
        {
            for (var i = 0; i < mbrLoadedAssetHandles.Count; i++)
            {
                // Every held handle is unloaded here, before the caller's callback runs.
                mbrLoadedAssetHandles[i].Unload();
            }
            mbrLoadedAssetHandles.Clear();
        }

        mbrCbOnDownloadFinish();
    }
}
