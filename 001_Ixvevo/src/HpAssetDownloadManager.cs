/*
 * Keeps the client's downloadable files in step with server version data, and answers lookups and
 * download requests from the local version tables. A server resource response starts a state
 * machine that Update advances once per frame. It fetches checksum summaries for the asset, asset
 * bundle and master metadata, downloads and hash-checks every listed CST into a temporary folder,
 * deletes asset files whose entries changed, swaps the temporary folder in, and reloads the tables
 * before firing the stored API cache's success callback. Static methods reach shared state through
 * the instance registered in Awake, so that component must exist first. Decoded tables are cached
 * by CST name.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Security.Cryptography;

using UnityEngine;


/// <summary>
/// アセット ダウンロード 管理 簡易版
/// </summary>
public class HpAssetDownloadManager : MonoBehaviour
{
    /// <summary>
    /// インスタンス
    /// </summary>
    private static HpAssetDownloadManager I;

    //----------------------------------------------------------

    /// <summary>
    /// CST拡張子
    /// </summary>
    public static string c_CST_FILE_EXTENSION = ".cst";

    /// <summary>
    /// CSTファイルのキー
    /// </summary>
    public static string c_ASSETS_KEY_NAME = "ClientAssetVersion";

    /// <summary>
    /// CSTファイルのキー
    /// </summary>
    public static string c_MASTERS_KEY_NAME = "ClientMasterVersion";

    /// <summary>
    /// CSTファイルのキー
    /// </summary>
    public static string c_ASSET_BUNDLES_KEY_NAME = "ClientAssetBundleVersion";

    /// <summary>
    /// マスター用のバージョンを保持するmasterデータ名.
    /// </summary>
    public static string c_MASTER_VERSION_DATA_NAME = "ClientMasterVersion";

    /// <summary>
    /// Phases of a version update, advanced once per frame by ProcessUpdateAssetVersion; any value
    /// other than IDLE makes IsSyncing return true.
    /// </summary>
    private enum eSTATE
    {
        IDLE,
        /// <summary>
        /// Set once summary downloads have started; CbFinishDownloadingCheckSums moves on to SYNC
        /// when every queued metadata reports its download finished.
        /// </summary>
        DOWNLOAD_CHECKSUM,
        SYNC,
        /// <summary>
        /// Individual CST files are in flight; the phase ends when mbrRemainingDownloads reaches
        /// zero.
        /// </summary>
        DOWNLOAD,
        UPDATE,
        FINISH
    }

    /// <summary>
    /// 状態
    /// </summary>
    private eSTATE mbrState;

    /// <summary>
    /// メタデータ
    /// </summary>
    private Dictionary<Type, HpAssetMetaDataBase> mbrCurrentAssetMetaDatas = new Dictionary<Type, HpAssetMetaDataBase>();

    /// <summary>
    /// 直前に処理したAPICache
    /// </summary>
    private HpAPICache mbrPreviousAPICache;

    /// <summary>
    /// アセットバージョン情報を保持している辞書
    /// </summary>
    private Dictionary<string, HpClientAssetTable> mbrCachedAssetVersion = new Dictionary<string, HpClientAssetTable>();

    /// <summary>
    /// アセット ダウンロード リクエスト キャッシュ 配列
    /// </summary>
    private List<HpRequestDownloadAssetsCache> mbrCachedRequests = new List<HpRequestDownloadAssetsCache>();

    /// <summary>
    /// ダウンロードすべき残りのリソース数
    /// </summary>
    private int mbrRemainingDownloads;

    /// <summary>
    /// リソース ハッシュ 値 取得 用
    /// </summary>
    private SHA256 mbrSHA256Cryptor = new SHA256Managed();

    /// <summary>
    /// 現在ダウンロード中のアセットバージョンメタデータリスト
    /// </summary>
    private List<HpAssetMetaDataBase> mbrDownloadingAssetList = new List<HpAssetMetaDataBase>();


    //----------------------------------------------------------
    private void Awake()
    {
        // Each metadata kind is keyed by its own Type so generic methods can pick it with
        // typeof(T); the indexer lookups below throw KeyNotFoundException for a type not
        // registered here.
        mbrCurrentAssetMetaDatas[typeof(HpAssetMetaData)] = new HpAssetMetaData(c_ASSETS_KEY_NAME, HpDef.s_ASSETS_CST_FILE_PATH);
        mbrCurrentAssetMetaDatas[typeof(HpMasterMetaData)] = new HpMasterMetaData(c_MASTERS_KEY_NAME, HpDef.s_MASTERS_CST_FILE_PATH);
        mbrCurrentAssetMetaDatas[typeof(HpAssetBundleMetaData)] = new HpAssetBundleMetaData(c_ASSET_BUNDLES_KEY_NAME, HpDef.s_ASSET_BUNDLES_CST_FILE_PATH);


        //--------
        // インスタンス を 登録
        if (I == null)
        {
            // Only the first instance is registered; a later instance still fills its own
            // dictionary, but static calls keep using the first.
            I = this;
        }
    }

    //----------------------------------------------------------
    private void Update()
    {
        // The version update runs before request processing in the same frame.
        ProcessUpdateAssetVersion();
        ProcessAssetRequest();
    }

    /// <summary>
    /// Resets the registered instance's state without touching files on disk; does nothing when no
    /// instance has been registered yet.
    /// </summary>
    public static void Initialize()
    {
        if (I != null)
        {
            I.mbrState = eSTATE.IDLE;

            // Dictionary, Listはさすがにnewで一から作る
            I.mbrCurrentAssetMetaDatas = new Dictionary<Type, HpAssetMetaDataBase>()
            {
                {typeof(HpAssetMetaData), new HpAssetMetaData(c_ASSETS_KEY_NAME, HpDef.s_ASSETS_CST_FILE_PATH) },
                {typeof(HpMasterMetaData), new HpMasterMetaData(c_MASTERS_KEY_NAME, HpDef.s_MASTERS_CST_FILE_PATH) },
                {typeof(HpAssetBundleMetaData), new HpAssetBundleMetaData(c_ASSET_BUNDLES_KEY_NAME, HpDef.s_ASSET_BUNDLES_CST_FILE_PATH) },
            };

            I.mbrPreviousAPICache = null;
            I.mbrRemainingDownloads = 0;
            // Dropping the cached tables makes the next lookup re-read each CST from disk.
            I.mbrCachedAssetVersion = new Dictionary<string, HpClientAssetTable>();
            I.mbrCachedRequests = new List<HpRequestDownloadAssetsCache>();
        }
    }

    /// <summary>
    /// アセットが存在するかどうか
    /// </summary>
    /// <param name="filePath">アセットファイルパス</param>
    public static bool IsAssetExists(string filePath)
    {
        // Always searches the plain asset tables, whatever kind the path belongs to; the CST is
        // chosen by the first path segment.
        string cstName = GetCSTName(filePath);
        return InternalGetClientAssetTable(I.mbrCurrentAssetMetaDatas[typeof(HpAssetMetaData)], cstName).records
            .Values.Any(asset => asset.name == filePath);
    }

    /// <summary>
    /// Only checks for a file at the kind's base path plus the given path; the version tables and
    /// hashes are not consulted.
    /// </summary>
    public static bool IsAssetAlreadyDownloaded<T>(string filePath) where T : HpAssetMetaDataBase
    {
        var assetMetaData = I.mbrCurrentAssetMetaDatas[typeof(T)];
        string assetPath = assetMetaData.GetFileBasePath() + filePath;
        return File.Exists(assetPath);
    }

    /// <summary>
    /// アセットのファイルサイズを取得します.
    /// </summary>
    /// <param name="filePath">アセットのパス.</param>
    /// <typeparam name="T">アセットの種類を決定するメタデータのタイプ.</typeparam>
    /// <returns>アセットのファイルサイズ. filePathに該当するアセットが存在しなければ0.</returns>
    public static int FindAssetFileSize<T>(string filePath) where T : HpAssetMetaDataBase
    {
        var cstName = GetCSTName(filePath);
        var assetMetaData = I.mbrCurrentAssetMetaDatas[typeof(T)];
        var asset = InternalGetClientAssetTable(assetMetaData, cstName).records
            .Values.FirstOrDefault(a => a.name == filePath);
        // For example, "20001/a.png" is looked up in CST 20001; a record with filesize 512 gives
        // 512, and no record gives 0.
        return asset != null ? asset.filesize : 0;
    }

    /// <summary>
    /// アセット を ダウンロード する
    /// </summary>
    /// <param name="filePaths">ダウンロード するアセット</param>
    /// <param name="callback">直後に呼ばれるコールバック</param>
    public static void ReqAssets(string[] filePaths, Action<string[]> callback)
    {
        // Shorthand for the plain asset kind.
        ReqAssets<HpAssetMetaData>(filePaths, callback);
    }


    /// <summary>
    /// アセット を ダウンロード する
    /// </summary>
    /// <param name="filePaths">File paths.</param>
    /// <param name="callback">Callback.</param>
    public static void ReqAssets<T>(string[] filePaths, Action<string[]> callback) where T : HpAssetMetaDataBase
    {
        var assetMetaData = I.mbrCurrentAssetMetaDatas[typeof(T)];
        var cache = new HpRequestDownloadAssetsCache(assetMetaData, filePaths, callback);

        // Only queues the request; ProcessAssetRequest drives it from Update and drops it once
        // finished, and HpRequestDownloadAssetsCache decides when the callback runs.
        I.mbrCachedRequests.Add(cache);
    }

    /// <summary>
    /// CSTに記載されているすべてのアセットをダウンロードする.
    /// </summary>
    /// <param name="cstNameWithoutExtension">拡張子を除いたCSTファイルの名前.</param>
    /// <param name="callback">ダウンロード完了時に呼ばれるコールバック. ダウンロードしたファイルのパスを配列で受け取る.</param>
    /// <returns>ダウンロードを予約したファイル数.</returns>
    public static int ReqAssetsInBulk(string cstNameWithoutExtension, Action<string[]> callback)
    {
        return ReqAssetsInBulk<HpAssetMetaData>(cstNameWithoutExtension, callback);
    }

    /// <summary>
    /// CSTに記載されているすべてのアセットをダウンロードする.
    /// </summary>
    /// <param name="cstNameWithoutExtension">拡張子を除いたCSTファイルの名前.</param>
    /// <param name="callback">ダウンロード完了時に呼ばれるコールバック. ダウンロードしたファイルのパスを配列で受け取る.</param>
    /// <returns>ダウンロードを予約したファイル数.</returns>
    public static int ReqAssetsInBulk<T>(string cstNameWithoutExtension, Action<string[]> callback) where T : HpAssetMetaDataBase
    {
        var assetMetaData = I.mbrCurrentAssetMetaDatas[typeof(T)];
        // A CST missing on disk yields an empty table, so an empty path array is queued and 0 is
        // returned.
        var clientAssetTable = InternalGetClientAssetTable(assetMetaData, cstNameWithoutExtension);
        var paths = clientAssetTable.records.Values.Select(record => record.name).ToArray();

        ReqAssets<T>(paths, callback);

        return paths.Length;
    }

    /// <summary>
    /// 更新が必要かどうか
    /// </summary>
    /// <returns>true - 更新必要 / false - 更新不必要</returns>
    public static bool IsNeedUpdatingAssets<T>(uint serverAssetVersion) where T : HpAssetMetaDataBase
    {
        var assetMetaData = I.mbrCurrentAssetMetaDatas[typeof(T)];
        // The version comparison itself lives in the metadata object.
        return assetMetaData.IsNeedUpdatingAssets(serverAssetVersion);
    }

    /// <summary> 
    /// CSTファイル名を取得する
    /// </summary>
    /// <param name="filePath">アセットのフルパス</param>
    /// <returns>CSTファイル名</returns>
    public static string GetCSTName(string filePath)
    {
        // Takes the text before the first '/': "20001/img/a.png" gives "20001", and a path with no
        // '/' comes back whole.
        return filePath.Split(new char[]{'/'}).First();
    }

    public static string GetBaseURL<T>() where T : HpAssetMetaDataBase
    {
        var assetMetaData = I.mbrCurrentAssetMetaDatas[typeof(T)];
        return assetMetaData.GetBaseURL();
    }

    /// <summary>
    /// ファイル名をハッシュ名に変換する
    /// </summary>
    /// <param name="filePaths">ファイル名.</param>
    /// <typeparam name="T">HpAssetMetaDataBaseを継承した型.</typeparam>
    /// <returns>ハッシュ付きファイル名配列.</returns>
    public static List<string> GenerateFilePathsWithHash<T>(List<string> filePaths)
        where T : HpAssetMetaDataBase
    {
        // The CST is taken from the first path only, so every path is expected to share it; an
        // empty list throws from First().
        var cstName = filePaths.First().Split('/').First();
        var assetMetaData = I.mbrCurrentAssetMetaDatas[typeof(T)];
        var assetTable = InternalGetClientAssetTable(assetMetaData, cstName);
        var hashedPaths = new List<string>();
        for (var i = 0; i < filePaths.Count; i++)
        {
            // Linear search over all records for each path.
            var record = assetTable.records.Values.FirstOrDefault(r => r.name == filePaths[i]);
            if (record != null)
            {
                // For example, name "20001/a.png" with hash "abc" becomes "20001/a.png.abc"; paths
                // with no record are dropped, so the result can be shorter than the input.
                hashedPaths.Add(record.name + "." + record.hash);

            }
        }
        return hashedPaths;
    }

    /// <summary>
    /// ファイル名をファイルフルパスに変換する
    /// </summary>
    /// <param name="filePaths">ファイル名.</param>
    /// <typeparam name="T">HpAssetMetaDataBaseを継承した型.</typeparam>
    /// <returns>ファイルフルパス.</returns>
    public static List<string> GenerateFileFullPaths<T>(List<string> filePaths)
        where T : HpAssetMetaDataBase
    {
        var cstName = filePaths.First().Split('/').First();
        var assetMetaData = I.mbrCurrentAssetMetaDatas[typeof(T)];
        var assetTable = InternalGetClientAssetTable(assetMetaData, cstName);
        var path = new List<string>();
        for (var i = 0; i < filePaths.Count; i++)
        {
            var record = assetTable.records.Values.FirstOrDefault(r => r.name == filePaths[i]);
            if (record != null)
            {
                // Joins the kind's base path with the record name; unknown paths are skipped as
                // above.
                path.Add(assetMetaData.GetFileBasePath() + record.name);

            }
        }
        return path;
    }

    /// <summary>
    /// ダウンロード進捗取得
    /// </summary>
    /// <returns>0.0 - 1.0</returns>
    public static float GetProgress()
    {
        var numRequests = I.mbrCachedRequests.Count;
        if (numRequests == 0)
        {
            // Returns 0 when nothing is queued, so an idle manager reports no progress rather than
            // completion.
            return 0f;
        }

        var downloadedBytes = 0;
        var totalBytes = 0;
        for (var i = 0; i < numRequests; i++)
        {
            var requestCache = I.mbrCachedRequests[i];
            downloadedBytes += requestCache.GetDownloadedAssetNum();
            totalBytes += requestCache.GetTotalAssetNum();
        }

        // The sums are asset counts from each request: requests at 3/5 and 1/5 give 4/10 = 0.4.
        return (float)downloadedBytes / (float)totalBytes;
    }

    public static int GetDownloadedNum()
    {
        // Finished requests are removed each frame, so this count and GetAllAssetNumToDownload
        // cover only requests still queued.
        var numRequests = I.mbrCachedRequests.Count;
        var downloadedNum = 0;
        for (var i = 0; i < numRequests; i++)
        {
            var requestCache = I.mbrCachedRequests[i];
            downloadedNum += requestCache.GetDownloadedAssetNum();
        }
        return downloadedNum;
    }

    public static int GetAllAssetNumToDownload()
    {
        var numRequests = I.mbrCachedRequests.Count;
        var totalAssetNum = 0;
        for (var i = 0; i < numRequests; i++)
        {
            var requestCache = I.mbrCachedRequests[i];
            totalAssetNum += requestCache.GetTotalAssetNum();
        }
        return totalAssetNum;
    }

    /// <summary>
    /// 直前に取得したAPIをサーバーから取得したバージョン情報で処理する
    /// </summary>
    public static HpAPICacheSingle InternalCreateAPICache(HpAPICache innerCache)
    {
        // Stores the API cache whose success callback is held back until the update completes,
        // then returns a resource API call that reports to CbReceiveResponse.
        I.mbrPreviousAPICache = innerCache;
        I.mbrRemainingDownloads = 0;
        return HpAPICacheSingle.Create<HpResponseResource>(HpAPIDef.eAPITYPE.RESOURCE, I.CbReceiveResponse);
    }

    /// <summary>
    /// アセットバージョン情報リストを取得する
    /// </summary>
    public static HpClientAssetTable InternalGetClientAssetTable(HpAssetMetaDataBase assetMetaData, string nameWithoutExtension)
    {
        if (!I.mbrCachedAssetVersion.ContainsKey(nameWithoutExtension))
        {
            // A first miss tries to load the CST from the version folder into the cache.
            InitLoadAssetVersionCST(assetMetaData, nameWithoutExtension);
        }

        HpClientAssetTable cachedTable;
        if (I.mbrCachedAssetVersion.TryGetValue(nameWithoutExtension, out cachedTable))
        {
            return cachedTable;
        }
        // When the file was absent nothing is cached, so an empty, uncached table is returned and
        // the next call retries the disk.
        return new HpClientAssetTable(new Dictionary<int, HpClientAssetInfo>());
    }

    /// <summary>
    /// 同期中か
    /// </summary>
    public static bool IsSyncing()
    {
        return I.mbrState != eSTATE.IDLE;
    }

    /// <summary>
    /// APIから取得したデータからアセットのアップデートを行うか決める
    /// </summary>
    private void CbReceiveResponse(HpResponseResource resp)
    {
        var assetMetaData = mbrCurrentAssetMetaDatas[typeof(HpAssetMetaData)];
        var assetBundleMetaData = mbrCurrentAssetMetaDatas[typeof(HpAssetBundleMetaData)];
        var masterMetaData = mbrCurrentAssetMetaDatas[typeof(HpMasterMetaData)];
        // Local versions are compared with those carried by the stored API cache; the response
        // itself only supplies base URLs and summary paths.
        var isAssetNeedUpdating = assetMetaData.IsNeedUpdatingAssets(mbrPreviousAPICache.GetAssetVersion());
        var isMasterNeedUpdating = masterMetaData.IsNeedUpdatingAssets(mbrPreviousAPICache.GetMasterVersion());
        // This overrides the comparison, so the master summary is requested on every response.
        isMasterNeedUpdating = true;

        // The list is rebuilt for each response and drives every later phase.
        mbrDownloadingAssetList.Clear();

        // Base URLs are set even when nothing is downloaded, so later requests use the latest
        // server location.
        assetMetaData.SetBaseUrl(resp.assets.baseUrl);
        assetBundleMetaData.SetBaseUrl(resp.assetBundles.baseUrl);
        if (isAssetNeedUpdating)
        {
            var assetCSTUrl = assetMetaData.GetBaseURL() + resp.assets.summary.path;
            assetMetaData.BeginDownload(assetCSTUrl, CbFinishDownloadingCheckSums);
            mbrDownloadingAssetList.Add(assetMetaData);

            // Asset bundles have no version check of their own; their summary is fetched whenever
            // the asset version needs updating.
            var assetBundleCSTUrl = assetBundleMetaData.GetBaseURL() + resp.assetBundles.summary.path;
            assetBundleMetaData.BeginDownload(assetBundleCSTUrl, CbFinishDownloadingCheckSums);
            mbrDownloadingAssetList.Add(assetBundleMetaData);
        }


        // Masterに関しては2015/4 現在、serverから提供されているAPIから直接Update先を確認することはできず。
        // 最新バージョン < 過去取得バージョンのようなパターンが出る可能性もあるため、検証中は常に最新のものをダウンロード強制
        masterMetaData.SetBaseUrl(resp.masters.baseUrl);
        if (isMasterNeedUpdating)
        {
            var url = masterMetaData.GetBaseURL() + resp.masters.summary.path;
            masterMetaData.BeginDownload(url, CbFinishDownloadingCheckSums);
            mbrDownloadingAssetList.Add(masterMetaData);
        }

        // With nothing queued the state machine never runs, so the held callback fires here.
        if (!isAssetNeedUpdating && !isMasterNeedUpdating)
        {
            // アップデートもなく問題なければ直で処理を終了
            mbrPreviousAPICache.FireSuccessCallback();
            mbrPreviousAPICache = null;
            mbrState = eSTATE.IDLE;
            return;
        }

        // Reaching this line means at least one summary download was started.
        mbrState = eSTATE.DOWNLOAD_CHECKSUM;
    }


    /// <summary>
    /// 更新分のCSTを読み込んでDictionaryに変換する
    /// </summary>
    private void CbFinishDownloadingCheckSums(HpAssetMetaDataBase assetMetaData, byte[] bytes)
    {
        // 初回だけダウンロード先のフォルダ生成
        if (!Directory.Exists(assetMetaData.GetTmpPath()))
        {
            // Creates the temporary folder that CbDownloadAssetCST writes the CST files into
            // later.
            Directory.CreateDirectory(assetMetaData.GetTmpPath());
        }

        // The metadata's checksum list is cleared, then refilled from this summary.
        assetMetaData.ClearAssetCheckSums();
        var records = assetMetaData.GetAssetCheckSums();
        using (var stream = new MemoryStream(bytes))
        {
            using (var textStream = new StreamReader(stream))
            {
                while (!textStream.EndOfStream)
                {
                    var line = textStream.ReadLine();
                    // Columns are split on two spaces: a line "x  y" gives "x" and "y"; a line
                    // without that separator has one column, and columns[1] throws
                    // IndexOutOfRangeException.
                    var columns = line.Split(new string[]{"  "}, StringSplitOptions.None);
                    records.Add(new HpAssetCheckSum(columns[0], columns[1]));
                }
            }
        }

        // Each summary callback checks the whole list, so only the last one to finish moves the
        // state to SYNC.
        if (!mbrDownloadingAssetList.Any(data => !data.IsDownloadFinished()))
        {
            mbrState = eSTATE.SYNC;
        }
    }

    /// <summary>
    /// ローカルにダウンロード済みのcstキャッシュデータをMemoryに読み込む
    /// </summary>
    private static void InitLoadAssetVersionCST<T>(string nameWithoutExtension)
        where T : HpAssetMetaDataBase
    {
        var assetMetaData = I.mbrCurrentAssetMetaDatas[typeof(T)];
        InitLoadAssetVersionCST(assetMetaData, nameWithoutExtension);
    }

    /// <summary>
    /// ローカルにダウンロード済みのcstキャッシュデータをMemoryに読み込む
    /// </summary>
    private static void InitLoadAssetVersionCST(HpAssetMetaDataBase assetMetaData, string nameWithoutExtension)
    {
        // 既に読み込まれている場合は無視
        if (I.mbrCachedAssetVersion.ContainsKey(nameWithoutExtension))
        {
            return;
        }

        // cstはいっこずつキャッシングするほど小さくはないので、一つのみ初期化時に読み込む
        string path = assetMetaData.GetVersionPath() + nameWithoutExtension + c_CST_FILE_EXTENSION;
        // For example, name "20001" reads GetVersionPath() + "20001.cst"; a missing file leaves
        // the cache untouched.
        if (!File.Exists(path)) return;

        var bytes = File.ReadAllBytes(path);

        // 取得した assets.cst を解読して辞書に登録
        Dictionary<int, HpClientAssetInfo> table = I.DecodeAssetInfoTable(bytes);

        I.mbrCachedAssetVersion[nameWithoutExtension] = new HpClientAssetTable(table);
    }

    private void ProcessUpdateAssetVersion()
    {
        if (mbrState == eSTATE.IDLE)
        {
            return;
        }

        if (mbrState == eSTATE.SYNC)
        {
            // 全てのMetaData.CheckSumのダウンロードが完了しているとき
            if (mbrDownloadingAssetList.Any(assetMetaData => assetMetaData.IsExistsAssetCheckSums()))
            {
                // DownloadAssetCST sets the remaining-download counter before the state becomes
                // DOWNLOAD; with no entries the counter stays 0, and the next frame goes straight
                // to UPDATE.
                DownloadAssetCST();
                mbrState = eSTATE.DOWNLOAD;
            }
        }
        else if (mbrState == eSTATE.DOWNLOAD)
        {
            // ダウンロードが完了したかを監視
            if (mbrRemainingDownloads == 0)
            {
                mbrState = eSTATE.UPDATE;
            }
        }
        else if (mbrState == eSTATE.UPDATE)
        {
            // Runs synchronously within one frame: deletes changed asset files, swaps folders and
            // reloads tables.
            UpdateAssetInfoTableAll();
            mbrState = eSTATE.FINISH;
        }
        else if (mbrState == eSTATE.FINISH)
        {
            // update処理が終わったかを監視
            var isDownloadFinished = mbrDownloadingAssetList.Any(assetMetaData => !assetMetaData.IsUpdateFinished());
            if (!isDownloadFinished)
            {
                mbrState = eSTATE.IDLE;
                if (mbrPreviousAPICache != null)
                {
                    // The original API call's success callback fires only now, after the new files
                    // and tables are in place.
                    mbrPreviousAPICache.FireSuccessCallback();
                }
                mbrPreviousAPICache = null;
            }
        }
    }

    private void ProcessAssetRequest()
    {
        if (mbrCachedRequests.Count > 0)
        {
            for (var i = 0; i < mbrCachedRequests.Count; i++)
            {
                var cache = mbrCachedRequests[i];
                // Each request advances once per frame.
                cache.Update();

                if (cache.IsFinished())
                {
                    // Stepping i back keeps the element shifted into this slot from being skipped.
                    mbrCachedRequests.RemoveAt(i);
                    i--;
                }
            }
        }
    }

    /// <summary>
    /// 与えられたCSTファイルをDictionaryで返す
    /// </summary>
    /// <param name="binaryCluster">CSTファイルのbyte配列</param>
    /// <returns>変換されたDictionary</returns>
    private Dictionary<int, HpClientAssetInfo> DecodeAssetInfoTable(byte[] binaryCluster)
    {
        var table = new Dictionary<int, HpClientAssetInfo>();

        // bytesを解読してマスターバイナリを解析
        byte[] decryptedBinaryCluster = HpCrypt.DecryptBytes(binaryCluster, HpAPICacheData.GetPCache().p);
        // The file is decrypted through HpCrypt before HpMasterCluster splits it into per-record
        // binaries keyed by long.
        Dictionary<long, byte[]> masterBins = HpMasterCluster.Decode_ToMasterBins(decryptedBinaryCluster);

        // マスターバイナリからマスターデータを解析してDictionaryに入れる
        foreach (KeyValuePair<long, byte[]> keyval in masterBins)
        {
            HpClientAssetInfo clientAssetInfo = HpMasterBin.Decode<HpClientAssetInfo>(keyval.Value);
            table[(int)keyval.Key] = clientAssetInfo;
        }

        return table;
    }

    /// <summary>
    /// ダウンロードが必要だと判定された全てのアセットのダウンロードを開始する
    /// </summary>
    private void DownloadAssetCST()
    {
        mbrRemainingDownloads = 0;

        for (var loopIdx = 0; loopIdx < mbrDownloadingAssetList.Count; loopIdx++)
        {
            var assetMetaData = mbrDownloadingAssetList[loopIdx];
            var assetCheckSumList = assetMetaData.GetAssetCheckSums();
            // Every file is counted before any callback can decrement the counter: two metadata
            // with 3 and 2 entries give 5.
            mbrRemainingDownloads += assetCheckSumList.Count;
            for (int i = 0; i < assetCheckSumList.Count; i++)
            {
                // ラムダに渡して残しておく必要のある変数
                string bindFileName = assetCheckSumList[i].fileName;
                string bindFileHash = assetCheckSumList[i].checksum;
                string bindUrl = assetMetaData.GetBaseURL() + bindFileName;
                HpAssetMetaDataBase bindAssetMetaData = assetMetaData;
    
                // Downloads complete asynchronously, so each callback carries its own URL, name,
                // hash and metadata.
                HpAPIManager.Download(bindUrl, (bytes) => CbDownloadAssetCST(
                    bindUrl, bindFileName, bindFileHash, bindAssetMetaData, bytes));
            }
        }
    }

    /// <summary>
    /// アセットのダウンロードが成功したときの処理
    /// </summary>
    /// <param name="fileName">ファイル名（例. 20001.cst）</param>
    /// <param name="fileHash">ファイルのハッシュ値</param>
    /// <param name="bytesCst">ダウンロード ファイル バイト 配列</param>
    private void CbDownloadAssetCST(string url, string fileName, string fileHash, HpAssetMetaDataBase assetMetaData, byte[] bytesCst)
    {
        // Lower-case hex from ComputeSHA256, compared as exact text with the summary's checksum.
        string hash = ComputeSHA256(bytesCst);

        // ハッシュ値が異なっている場合、再ダウンロードをリクエストする
        if (fileHash != hash)
        {
            // The same URL is requested again with identical arguments and the counter is left
            // unchanged, so DOWNLOAD waits until a matching copy arrives.
            HpAPIManager.Download(url, (bytes) => CbDownloadAssetCST(url, fileName, fileHash, assetMetaData, bytes));
            return;
        }

        mbrRemainingDownloads--;

        // tmp ディレクトリに保存（File.WriteAllBytes() 単体使用は iOS で バックアップ/復元 される可能性あり）
        // ※reloadはアセットバージョンのアップデートの時点で読み込むので不要
        File.WriteAllBytes(assetMetaData.GetTmpPath() + fileName, bytesCst);
    }

    /// <summary>
    /// 現在保存されているCSTと更新分のCSTを比較して、差分のあるファイルを消し、
    /// 更新分をcurrentにコピーする
    /// </summary>
    private void UpdateAssetInfoTableAll()
    {
        // 更新対象の全てに対してupdate処理をかける
        for (var i = 0; i < mbrDownloadingAssetList.Count; i++)
        {
            var assetMetaData = mbrDownloadingAssetList[i];
            var versionPath = assetMetaData.GetVersionPath();
            var tmpPath = assetMetaData.GetTmpPath();
            var tmpChecksums = assetMetaData.GetAssetCheckSums();

            // 更新リストがカラならばファイルの更新とロードは行わない
            if (tmpChecksums.Count > 0)
            {
                // 更新前にアセットの差分データを探し出して、アップデートのたびに差分を削除する
                if (Directory.Exists(versionPath))
                {
                    // For each updated CST that already has an older copy, the old and new tables
                    // are decoded and compared.
                    for (var checksumIndex = 0; checksumIndex < tmpChecksums.Count; checksumIndex++)
                    {
                        var fileName = tmpChecksums[checksumIndex].fileName;

                        // 現在のバージョンに存在しないCSTは比較対象がない
                        if (!File.Exists(versionPath + fileName))
                        {
                            continue;
                        }

                        // 現在ダウンロード済みのAssetInfo
                        var bytesCST = File.ReadAllBytes(versionPath + fileName);

                        // 更新後のAssetInfo
                        var bytesUpdatedCST = File.ReadAllBytes(tmpPath + fileName);

                        // CSTをデコードする（各キーとファイル名,ファイルハッシュの値）
                        var decodedAssetInfoTable = DecodeAssetInfoTable(bytesCST);
                        var decodedUpdatedAssetInfoTable = DecodeAssetInfoTable(bytesUpdatedCST);

                        // 更新分のAssetInfoと比較して、削除対象のファイルをリストアップ
                        var assetInfoList = decodedAssetInfoTable.Values
                            .Where(oursAssetInfo =>
                                {
                                    // Old and new records are matched by name: "a.png" with hash
                                    // h1 in both is kept, while one whose hash changed from h1 to
                                    // h2, or that is missing from the new table, is deleted.
                                    var theirsAssetInfo = decodedUpdatedAssetInfoTable.Values.FirstOrDefault(assetInfo => assetInfo.name == oursAssetInfo.name);
                
                                    // 存在しない OR ハッシュが異なっている 場合（削除対象に追加）
                                    return (theirsAssetInfo == null || theirsAssetInfo.hash != oursAssetInfo.hash);
                                })
                            .ToList();

                        // リストアップした削除対象のファイルについて削除
                        assetInfoList.ForEach(assetsInfo =>
                            {
                                // AssetsMetaDataから適応されたベースパスを使う
                                var path = assetMetaData.GetFileBasePath() + assetsInfo.name;
                                // Only files that exist are deleted, and OnAssetDeleted is told
                                // about each one.
                                if (File.Exists(path))
                                {
                                    File.Delete(path);
                                    assetMetaData.OnAssetDeleted(assetsInfo);
                                }
                            });
                    }

                    // ファイル削除対象を残さないように、更新を行う前にフォルダのファイルを全削除する
                    var fileList = Directory.GetFiles(versionPath);
                    // Clears the old CST files so that Directory.Delete, which without recursion
                    // needs an empty folder, can remove it.
                    foreach (string path in fileList)
                    {
                        File.Delete(path);
                    }

                    // ディレクトリも削除
                    Directory.Delete(versionPath);
                }

                // 現在のバージョンから更新リストに変更
                Directory.Move(tmpPath, versionPath);


                // 更新が終わったファイルをメモリ上のDictionaryに登録し直す
                for (int j = 0; j < tmpChecksums.Count; j++)
                {
                    // 拡張子なしのファイル名（.cstのみ）
                    string nameWithoutExtension = Path.GetFileNameWithoutExtension(tmpChecksums[j].fileName);

                    // メモリ上のDictionary上書き
                    ReloadAssetVersionCST(assetMetaData, nameWithoutExtension);
                    // Each CST is reported to the metadata once its table is back in memory; for
                    // example, "20001.cst" reloads table "20001".
                    assetMetaData.OnUpdateEnded(nameWithoutExtension);
                }
            }

            // メタデータ版のバージョンをPrefsに記録
            uint cstVersion = (assetMetaData.GetType() == typeof(HpMasterMetaData)
                ? mbrPreviousAPICache.GetMasterVersion()
                : mbrPreviousAPICache.GetAssetVersion());
            // Runs even when the summary was empty, so the stored version always advances; master
            // metadata takes the master version, and every other kind takes the asset version.
            assetMetaData.SetAssetVersion(cstVersion);
        }
    }

    /// <summary>
    /// アセットバージョンファイルを再読み込みする
    /// </summary>
    /// <param name="nameWithoutExtension">ファイル名.</param>
    private void ReloadAssetVersionCST(HpAssetMetaDataBase assetMetaData, string nameWithoutExtension)
    {
        // The removal is needed because InitLoadAssetVersionCST ignores names already cached.
        mbrCachedAssetVersion.Remove(nameWithoutExtension);
        InitLoadAssetVersionCST(assetMetaData, nameWithoutExtension);
    }

    //------------------------------------------------------------------------------------
    /// <summary>
    /// 与えられたbyte配列から、SHA256ハッシュ値を計算し、文字列で返す
    /// </summary>
    /// <param name="bytes">ハッシュ値を求めたいbyte配列</param>
    /// <returns>ハッシュ値</returns>
    private string ComputeSHA256(byte[] bytes)
    {
        // BitConverter yields text such as "0A-FF"; dashes are removed and letters lowered, giving
        // "0aff".
        return BitConverter.ToString(mbrSHA256Cryptor.ComputeHash(bytes)).Replace("-", string.Empty).ToLower();
    }
}
