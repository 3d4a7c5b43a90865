using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using System.Text;

// ダウンロードとキャッシュ処理
/// <summary>
/// アセットバンドル管理クラス
/// </summary>
public class HpAssetBundleManager : MonoBehaviour
{
    public static HpAssetBundleManager I = null;
    /// <summary> ステータス </summary>
    private eSTATE mbrState = eSTATE.IDLE;

    /// <summary>
    /// アセットバンドルの状態
    /// </summary>
    public enum eSTATE
    {
        IDLE, // 待機中

        REQ_API, // リクエストAPI
        COMPARE_LOCAL, // ローカルとの差分を確認
        DOWNLOADING, // ダウンロード中
        DOWNLOAD_WAIT, // ダウンロード待機中
        DOWNLOAD_END, // ダウンロード完了

        COMPARE_AUDIO, // [オーディオ] ローカルとの差分を確認
        DOWNLOADING_AUDIO, // [オーディオ] ダウンロード中
        DOWNLOAD_WAIT_AUDIO, // [オーディオ] ダウンロード待機中
        DOWNLOAD_END_AUDIO, // [オーディオ] ダウンロード完了

        DL_KIZUNA_SERIF,
        DL_KIZUNA_SERIF_WAIT,
    }

    private bool mbrCharagekiAudioExist = false;

    private OlManualInputData mbrFormationAssetPaths;
    private ZaldeTixAssetResolver mbrLiveAssetResolver;

    private int mbrDLNumAll = 0; // ダウンロードすべきアセット数
    private int mbrDLAudioNumAll = 0; // [オーディオ] ダウンロードすべきアセット数

    private string mbrDLBaseUrl = string.Empty;
    private List<string> mbrDLList = new List<string>();
    private string mbrDLNow = string.Empty;

    private bool mbrIsProcessAudio = true; // オーディオの判定もするかどうか

    // オーディオ用
    private string mbrDLBaseUrlAudio = string.Empty;
    private List<string> mbrDLListAudio = new List<string>();

    private List<string> mbrCheckList = new List<string>();
    private List<string> mbrCheckAudio = new List<string>();
    private List<string> mbrByScreenCodeAsset = new List<string>();
    private string mbrCharagekiMainAsset = string.Empty;

    // ライブ
    private HpOmniLiveBytes mbrLiveAsset = new HpOmniLiveBytes();
    // 絆セリフ演出
    private string mbrDLKizunaSerif = string.Empty;

    public void Awake()
    {
        I = this;
    }

    public void OnDestroy()
    {
        I = null;
    }

    // Use this for initialization
    public void Start()
    {

    }

    // Update is called once per frame
    public void Update()
    {
        ProcessState();
    }

    /// <summary>
    /// ステート毎の処理
    /// </summary>
    private void ProcessState()
    {
        if (mbrState == eSTATE.IDLE)
        {
            mbrCheckList.Clear();
            return;
        }

        // APIリクエスト中は何もしない
        if (mbrState == eSTATE.REQ_API)
        {
            return;
        }

        // 差分確認
        else if (mbrState == eSTATE.COMPARE_LOCAL)
        {
            // とりあえず全て集める
            mbrDLList.Clear();
            for (int i = 0; i < mbrCheckList.Count; i++)
            {
                bool isLatest = CheckIfLocalAssetIsLatest(mbrCheckList[i]);
                if (!isLatest)
                {
                    mbrDLList.Add(mbrCheckList[i]);
                }
            }

            mbrDLNumAll = mbrDLList.Count;

            // ダウンロードが必要なら拾っていく
            if (mbrDLList.Count > 0)
            {
                mbrState = eSTATE.DOWNLOADING;
            }
            else
            {
                mbrState = eSTATE.COMPARE_AUDIO;
            }
        }
        // ダウンロード開始
        else if (mbrState == eSTATE.DOWNLOADING)
        {
            mbrDLNow = mbrDLList[0];

            var url = mbrDLBaseUrl + mbrDLNow;
            HpAPIManager.Download(url, CbOnDownloadFinish);
            mbrState = eSTATE.DOWNLOAD_WAIT;
        }
        // ダウンロード待機中
        else if (mbrState == eSTATE.DOWNLOAD_WAIT)
        {
            return;
        }
        // ダウンロード終了
        else if (mbrState == eSTATE.DOWNLOAD_END)
        {
            // 頭からはずす
            mbrDLList.RemoveAt(0);

            // 一周した？
            if (mbrDLList.Count > 0)
            {
                mbrState = eSTATE.DOWNLOADING;
            }
            else
            {
                mbrState = eSTATE.COMPARE_AUDIO;
            }
        }

        // オーディオ 以下

        // 差分確認
        else if (mbrState == eSTATE.COMPARE_AUDIO)
        {
            if (mbrIsProcessAudio == false)
            {
                mbrState = eSTATE.IDLE;
            }
            else
            {
                // とりあえず全て集める
                for (int i = 0; i < mbrCheckAudio.Count; i++)
                {
                    var fullPath = HpDef.s_PATH_ASSETAUDIO + '/' + mbrCheckAudio[i];
                    var bIsExists = File.Exists(fullPath);
                    if (bIsExists == false)
                    {
                        mbrDLListAudio.Add(mbrCheckAudio[i]);
                    }
                }

                // ダウンロードが必要なら拾っていく
                mbrState = eSTATE.DOWNLOADING_AUDIO;
                if (mbrDLListAudio.Count <= 0)
                {
                    mbrState = eSTATE.IDLE;
                }

                mbrDLAudioNumAll = mbrDLListAudio.Count;
            }
        }
        // ダウンロード開始
        else if (mbrState == eSTATE.DOWNLOADING_AUDIO)
        {
            mbrDLNow = mbrDLListAudio[0];

            var url = mbrDLBaseUrlAudio + mbrDLNow;
            HpAPIManager.Download(url, CbOnDownloadFinishAudio);
            mbrState = eSTATE.DOWNLOAD_WAIT_AUDIO;
        }
        // ダウンロード待機中
        else if (mbrState == eSTATE.DOWNLOAD_WAIT_AUDIO)
        {
            return;
        }
        // ダウンロード終了
        else if (mbrState == eSTATE.DOWNLOAD_END_AUDIO)
        {
            // 頭からはずす
            mbrDLListAudio.RemoveAt(0);

            // 一周した？
            if (mbrDLListAudio.Count > 0)
            {
                mbrState = eSTATE.DOWNLOADING_AUDIO;
            }
            else
            {
                mbrState = eSTATE.IDLE;
            }
        }
        else if (mbrState == eSTATE.DL_KIZUNA_SERIF)
        {
            if (mbrDLKizunaSerif != string.Empty)
            {
                string[] paths = new string[1] { "Sprite/" + mbrDLKizunaSerif };

                HpAssetDownloadManager.ReqAssets(paths, (sPaths) =>
                {
                    mbrState = eSTATE.COMPARE_LOCAL;
                });
            }
            else
            {
            }
            mbrState = eSTATE.DL_KIZUNA_SERIF_WAIT;
        }
        else if (mbrState == eSTATE.DL_KIZUNA_SERIF_WAIT)
        {
        }
    }

    public static HpOmniLiveBytes InitLiveBytes(int sCharaPackNum)
    {
        var liveBytes = new HpOmniLiveBytes();
        liveBytes.isFileNameOnly = true;
        liveBytes.fileExtension = ".unity3d";

        liveBytes.packCharacterDataEx = new List<HpOmniLive_CharaPack>();
        for (int i = 0; i < sCharaPackNum; i++)
        {
            HpOmniLive_CharaPack mbrPackChara = new HpOmniLive_CharaPack();

            liveBytes.packCharacterDataEx.Add(mbrPackChara);
        }
        return liveBytes;
    }

    /// <summary>
    /// ライブアセット初期化
    /// </summary>
    /// <param name="sCharaPackNum"></param>
    void InitLiveAsset(int sCharaPackNum)
    {
        mbrLiveAsset = InitLiveBytes(sCharaPackNum);
    }

    /// <summary>
    /// URLファイル名を文字ごとに分解してOmniLiveBytesに入れていく。
    /// </summary>
    /// <param name="pURL"></param>
    /// <param name="eAssetType"></param>
    /// <param name="sAssetId">キャラ素材の場合はパック番号を指定する</param>
    void FilterUrlIntoOmniLiveBytes(string pURL, HpDef.eLIVE_ASSETTYPE eAssetType, int sAssetId)
    {
        string sAssetHash = string.Empty;
        string fileName = string.Empty;
        string fileNameWithoutExt = string.Empty;

        if (pURL != string.Empty && pURL.ToLower() != "null")
        {
            SeparateServerFileName(pURL, out fileName, out sAssetHash);
            fileNameWithoutExt = Path.GetFileNameWithoutExtension(fileName);

            if (eAssetType == HpDef.eLIVE_ASSETTYPE.DATA)
            {
                mbrLiveAsset.assetData = fileNameWithoutExt;
            }
            else if (eAssetType == HpDef.eLIVE_ASSETTYPE.STAGE)
            {
                mbrLiveAsset.assetStage = fileNameWithoutExt;
            }
            else if (eAssetType == HpDef.eLIVE_ASSETTYPE.STAGE_DECO)
            {
                mbrLiveAsset.assetStageDeco = fileNameWithoutExt;
            }
            else if (eAssetType == HpDef.eLIVE_ASSETTYPE.KIZUNA)
            {
                mbrLiveAsset.assetKizuna = fileNameWithoutExt;
            }
            else if (eAssetType == HpDef.eLIVE_ASSETTYPE.OUTRO)
            {
                mbrLiveAsset.assetOutro = fileNameWithoutExt;
            }
            else if (eAssetType == HpDef.eLIVE_ASSETTYPE.OPTIONAL)
            {
                mbrLiveAsset.assetOptional = fileNameWithoutExt;
            }
            else if (eAssetType == HpDef.eLIVE_ASSETTYPE.CHARA)
            {
                mbrLiveAsset.packCharacterDataEx[sAssetId].assetCharacter = fileNameWithoutExt;
            }
            else if (eAssetType == HpDef.eLIVE_ASSETTYPE.DATA_EX)
            {
                mbrLiveAsset.packCharacterDataEx[sAssetId].assetDataEx = fileNameWithoutExt;
            }
            else if (eAssetType == HpDef.eLIVE_ASSETTYPE.PERFORMANCE)
            {
                mbrLiveAsset.packCharacterDataEx[sAssetId].assetPerformance = fileNameWithoutExt;
            }
            else
            {
#if UNITY_EDITOR
                Debug.LogError("[treaLive] サポートされていないアセットファイルフォーマットです。Path = " + pURL);
#endif
            }
        }
        else
        {
            // 小道具など場合によって空のアセットがある。ON/OFFで空アセットが入るよう
        }
    }

    /// <summary>
    /// URLファイル名を文字ごとに分解してOmniLiveBytesに入れていく。(2Dライブ用)
    /// </summary>
    /// <param name="pURL"></param>
    /// <param name="eAssetType"></param>
    /// <param name="sAssetId">キャラ素材の場合はパック番号を指定する</param>
    void FilterUrlIntoOmniLive2DBytes(string pURL, HpDef.eLIVE2D_ASSETTYPE eAssetType, int sAssetId)
    {
        string sAssetHash = string.Empty;
        string fileName = string.Empty;
        string fileNameWithoutExt = string.Empty;

        if (pURL != string.Empty && pURL.ToLower() != "null")
        {
            SeparateServerFileName(pURL, out fileName, out sAssetHash);
            fileNameWithoutExt = Path.GetFileNameWithoutExtension(fileName);

            if (eAssetType == HpDef.eLIVE2D_ASSETTYPE.DATA)
            {
                mbrLiveAsset.assetData = fileNameWithoutExt;
            }
            else if (eAssetType == HpDef.eLIVE2D_ASSETTYPE.STAGE)
            {
                mbrLiveAsset.assetStage = fileNameWithoutExt;
            }
            else if (eAssetType == HpDef.eLIVE2D_ASSETTYPE.CHARA)
            {
                mbrLiveAsset.packCharacterDataEx[sAssetId].assetCharacter = fileNameWithoutExt;
            }
            else
            {
#if UNITY_EDITOR
                Debug.LogError("[treaLive] サポートされていないアセットファイルフォーマットです。Path = " + pURL);
#endif
            }
        }
        else
        {
            // 小道具など場合によって空のアセットがある。ON/OFFで空アセットが入るよう
        }
    }

    /// <summary>
    /// ローカルに既存のもので
    /// 新しいアセットが公開済みかどうか
    /// </summary>
    /// <param name="pFilePathFromServer"></param>
    /// <returns></returns>
    static bool CheckIfLocalAssetIsLatest(string pFilePathFromServer)
    {
        string relativePath;
        string hash;
        SeparateServerFileName(pFilePathFromServer, out relativePath, out hash);

        var localPath = HpDef.s_PATH_ASSETBUNDLE + '/' + relativePath;
        var bIsExists = File.Exists(localPath);
        if (bIsExists)
        {
            // Versionファイルから取得する
            var hashPath = Path.GetDirectoryName(localPath) + '/' + Path.GetFileNameWithoutExtension(localPath) + ".ver";
            var bHashFileExists = File.Exists(hashPath);
            if (bHashFileExists == false)
            {
                return false;
            }

            var bytes = File.ReadAllBytes(hashPath);
            var sLocalHash = Encoding.UTF8.GetString(bytes);

            if (sLocalHash == hash)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// ローカルに同じバンドルがあるかどうかチェックする
    /// あったら
    /// </summary>
    /// <param name="pRelativePath"></param>
    /// <returns></returns>
    static string CheckLocalAssetBundleSingle(string pRelativePath)
    {
        var sReturnPath = pRelativePath + ".";
        var localPath = HpDef.s_PATH_ASSETBUNDLE + '/' + pRelativePath;
        var bIsExists = File.Exists(localPath);
        if (bIsExists)
        {
            // Versionファイルから取得する
            var hashPath = Path.GetDirectoryName(localPath) + '/' + Path.GetFileNameWithoutExtension(localPath) + ".ver";
            var bHashFileExists = File.Exists(hashPath);
            if (bHashFileExists == false)
            {
                return string.Empty;
            }

            var bytes = File.ReadAllBytes(hashPath);
            var sLocalHash = Encoding.UTF8.GetString(bytes);

            var splits = localPath.Split(new string[] { HpDef.s_PATH_ASSETBUNDLE + '/' }, StringSplitOptions.RemoveEmptyEntries);
            var sRelativePath = splits[0];
            sReturnPath = sRelativePath + '.' + sLocalHash;
        }
        else
        {
        }
        return sReturnPath;
    }

    /// <summary>
    /// アセットバンドルをダウンロードしてローカルに保存
    /// </summary>
    /// <param name="pDownloadedData"></param>
    /// <param name="pFilePathFromServer"></param>
    static void DownloadAndSaveAssetBundle(byte[] pDownloadedData, string pFilePathFromServer)
    {
        string relativePath = pFilePathFromServer.Substring(0, pFilePathFromServer.Length - 33);

        var localPath = HpDef.s_PATH_ASSETBUNDLE + '/' + relativePath;
        if (!IsPathInsideFolder(HpDef.s_PATH_ASSETBUNDLE, localPath)
            || !IsPathInsideFolder(HpDef.s_PATH_ASSETBUNDLE, HpDef.s_PATH_ASSETBUNDLE + '/' + pFilePathFromServer))
        {
            return;
        }
        Directory.CreateDirectory(Path.GetDirectoryName(localPath));
        File.WriteAllBytes(localPath, pDownloadedData);
        SaveAssetBundleVersionFile(HpDef.s_PATH_ASSETBUNDLE + '/' + pFilePathFromServer);
    }

    /// <summary>
    /// オーディオをダウンロードして保存
    /// </summary>
    /// <param name="pDownloadedData"></param>
    /// <param name="pFilePathFromServer"></param>
    static void DownloadAndSaveAudio(byte[] pDownloadedData, string pFilePathFromServer)
    {
        var localPath = HpDef.s_PATH_ASSETAUDIO + '/' + pFilePathFromServer;
        if (!IsPathInsideFolder(HpDef.s_PATH_ASSETAUDIO, localPath))
        {
            return;
        }
        Directory.CreateDirectory(Path.GetDirectoryName(localPath));
        File.WriteAllBytes(localPath, pDownloadedData);
    }

    /// <summary>
    /// パスが指定フォルダ内に収まっているか
    /// </summary>
    private static bool IsPathInsideFolder(string pBaseFolder, string pPath)
    {
        var baseFull = Path.GetFullPath(pBaseFolder + '/');
        if (baseFull[baseFull.Length - 1] != Path.DirectorySeparatorChar && baseFull[baseFull.Length - 1] != Path.AltDirectorySeparatorChar)
        {
            baseFull += Path.DirectorySeparatorChar;
        }
        var full = Path.GetFullPath(pPath);
        return full.StartsWith(baseFull, StringComparison.Ordinal) && full.Length > baseFull.Length;
    }

    /// <summary>
    /// サーバ側のアセットパスを分割する
    /// </summary>
    /// <param name="pFilePathFromServer"></param>
    /// <param name="pOutPathRelative"></param>
    /// <param name="pOutHash"></param>
    static void SeparateServerFileName(string pFilePathFromServer, out string pOutPathRelative, out string pOutHash)
    {
        if (pFilePathFromServer.Length < 33)
        {
            pOutPathRelative = pFilePathFromServer;
            pOutHash = string.Empty;
            return;
        }

        pOutPathRelative = pFilePathFromServer.Substring(0, pFilePathFromServer.Length - 33);
        pOutHash = pFilePathFromServer.Substring(pFilePathFromServer.Length - 32, 32);
    }

    /// <summary>
    /// アセットバンドルのアクセス先のアセットを一つ取得する
    /// </summary>
    /// <param name="pResponse"></param>
    static void CbOnResponseCheckAssetSingle(HpResponseAssets pResponse)
    {
        I.mbrDLBaseUrl = pResponse.baseUrl;
        for (int i = 0; i < pResponse.assets.Count; i++)
        {
            I.mbrDLList.Add(pResponse.assets[i]);
        }

        I.mbrDLBaseUrlAudio = string.Empty;
        I.mbrCheckAudio.Clear();

        // URLがきたので
        if (I.mbrDLList.Count > 0)
        {
            I.mbrState = eSTATE.DOWNLOADING;
        }
        // もしアセットバンドルがなかったら
        else
        {
            I.mbrState = eSTATE.IDLE;
        }
    }

    static void CbOnResponseDramaStarting(HpResponseDramaStarting pResponse)
    {
        I.mbrDLBaseUrl = pResponse.baseUrl;
        for (int i = 0; i < pResponse.assets.Count; i++)
        {
            I.mbrCheckList.Add(pResponse.assets[i]);

            string relativePath;
            string hash;
            SeparateServerFileName(pResponse.assets[i], out relativePath, out hash);

            I.mbrByScreenCodeAsset.Add(relativePath);

            if (i == 0)
            {
                I.mbrCharagekiMainAsset = relativePath;
                I.mbrCharagekiAudioExist = pResponse.assetsAudio.Count > 0;
            }
        }

        I.mbrDLBaseUrlAudio = pResponse.baseUrlAudio;
        for (int i = 0; i < pResponse.assetsAudio.Count; i++)
        {
            I.mbrCheckAudio.Add(pResponse.assetsAudio[i]);
        }


        // URLがきたので
        if (I.mbrCheckList.Count > 0)
        {
            I.mbrState = eSTATE.COMPARE_LOCAL;
        }
        // もしアセットバンドルがなかったら
        else
        {
            I.mbrCharagekiMainAsset = string.Empty;
            I.mbrCharagekiAudioExist = pResponse.assetsAudio.Count > 0;
            I.mbrState = eSTATE.IDLE;
        }
    }

    static void CbOnResponseCheckAssetForCharageki(HpResponseDrama pResponse)
    {
        I.mbrDLBaseUrl = pResponse.baseUrl;
        for (int i = 0; i < pResponse.assets.Count; i++)
        {
            I.mbrCheckList.Add(pResponse.assets[i]);
        }
        I.mbrDLBaseUrlAudio = pResponse.baseUrlAudio;
        for (int i = 0; i < pResponse.assetsAudio.Count; i++)
        {
            I.mbrCheckAudio.Add(pResponse.assetsAudio[i]);
        }

        // URLがきたので
        if (I.mbrCheckList.Count > 0)
        {
            // ここでメインは決めておく
            string hash = string.Empty;
            SeparateServerFileName(pResponse.assets[0], out I.mbrCharagekiMainAsset, out hash);
            I.mbrCharagekiAudioExist = pResponse.assetsAudio.Count > 0;

            I.mbrState = eSTATE.COMPARE_LOCAL;
        }
        // もしアセットバンドルがなかったら
        else
        {
            I.mbrCharagekiMainAsset = string.Empty;
            I.mbrCharagekiAudioExist = pResponse.assetsAudio.Count > 0;
            I.mbrState = eSTATE.IDLE;
        }
    }

    static void CbOnResponseForLiveAssets(HpOmniLive3DAssetPathPack pPathPack)
    {
        List<int> _ASSETTYPE = new List<int>();

        I.mbrDLBaseUrl = pPathPack.baseUrl;
        for (int i = 0; i < pPathPack.assets.Count; i++)
        {
            if (pPathPack.assets[i].ToLower() != "null" && pPathPack.assets[i] != string.Empty)
            {
                I.mbrCheckList.Add(pPathPack.assets[i]);
                _ASSETTYPE.Add(i);
            }
        }

        I.mbrFormationAssetPaths = pPathPack.formationAssetPaths;

        // とりあえずオーディオはいらない
        I.mbrDLBaseUrlAudio = string.Empty;
        I.mbrCheckAudio.Clear();

        I.mbrDLKizunaSerif = pPathPack.kizunaTextImageUrl;

        // URLがきたので
        if (I.mbrCheckList.Count > 0)
        {
            I.InitLiveAsset(5);

            // 必要なアセットをロードしていく
            for (int i = 0; i < I.mbrCheckList.Count; i++)
            {
                var eType = HpDef.eLIVE_ASSETTYPE.DATA;
                int sPackId = 0;
                var sITTYPE = _ASSETTYPE[i];
                bool haveToLoad = true;
                if (sITTYPE == 0)
                {
                    eType = HpDef.eLIVE_ASSETTYPE.DATA;
                }
                else if (sITTYPE == 1)
                {
                    eType = HpDef.eLIVE_ASSETTYPE.STAGE;
                }
                else if (sITTYPE == 2)
                {
                    eType = HpDef.eLIVE_ASSETTYPE.STAGE_DECO;
                }
                else if (sITTYPE == 18)
                {
                    eType = HpDef.eLIVE_ASSETTYPE.KIZUNA;
                }
                else if (sITTYPE == 19)
                {
                    eType = HpDef.eLIVE_ASSETTYPE.OUTRO;
                }
                else if (sITTYPE == 20)
                {
                    eType = HpDef.eLIVE_ASSETTYPE.OPTIONAL;
                }
                else if (sITTYPE <= 17)
                {
                    // 3で割った場合
                    if ((sITTYPE % 3) == 0)
                    {
                        eType = HpDef.eLIVE_ASSETTYPE.CHARA;
                    }
                    else if ((sITTYPE % 3) == 1)
                    {
                        eType = HpDef.eLIVE_ASSETTYPE.DATA_EX;
                    }
                    else if ((sITTYPE % 3) == 2)
                    {
                        eType = HpDef.eLIVE_ASSETTYPE.PERFORMANCE;
                    }

                    // 添え字（３でわる）
                    sPackId = (sITTYPE - 3) / 3;
                }
                else
                {
                    haveToLoad = false;
                }

                if (haveToLoad)
                {
                    I.FilterUrlIntoOmniLiveBytes(I.mbrCheckList[i], eType, sPackId);
                }
            }

            if (I.mbrDLKizunaSerif != string.Empty && I.mbrDLKizunaSerif != "null")
            {
                I.mbrLiveAsset.imgKizunaSerif = I.mbrDLKizunaSerif;
            }
        }

        // URLがきたので
        if (I.mbrCheckList.Count > 0)
        {
            if (I.mbrDLKizunaSerif != string.Empty && I.mbrDLKizunaSerif != "null")
            {
                I.mbrState = eSTATE.DL_KIZUNA_SERIF;
            }
            else
            {
                I.mbrState = eSTATE.COMPARE_LOCAL;
            }
        }
        // もしアセットバンドルがなかったら
        else
        {
            I.mbrState = eSTATE.IDLE;
        }

        _ASSETTYPE.Clear();
    }


    static void PrepareDownload2DLiveAssets(HpOmniLive2DAssetPathPack assetPathPack)
    {
        List<int> _ASSETTYPE = new List<int>();

        I.mbrDLBaseUrl = assetPathPack.baseUrl;

        if (IsPathValid(assetPathPack.dataAssetPath))
        {
            I.mbrCheckList.Add(assetPathPack.dataAssetPath);
            _ASSETTYPE.Add(0);
        }

        if (IsPathValid(assetPathPack.stageAssetPath))
        {
            I.mbrCheckList.Add(assetPathPack.stageAssetPath);
            _ASSETTYPE.Add(1);
        }

        for (int i = 0; i < assetPathPack.characterAssetPath.Length; ++i)
        {
            if (IsPathValid(assetPathPack.characterAssetPath[i]))
            {
                I.mbrCheckList.Add(assetPathPack.characterAssetPath[i]);
                _ASSETTYPE.Add(2 + i);
            }
        }

        // とりあえずオーディオはいらない
        I.mbrDLBaseUrlAudio = string.Empty;
        I.mbrCheckAudio.Clear();

        I.mbrDLKizunaSerif = string.Empty;

        // URLがきたので
        if (I.mbrCheckList.Count > 0)
        {
            I.InitLiveAsset(5);

            // 必要なアセットをロードしていく
            for (int i = 0; i < I.mbrCheckList.Count; i++)
            {
                var eType = HpDef.eLIVE2D_ASSETTYPE.DATA;
                int sPackId = 0;
                var sITTYPE = _ASSETTYPE[i];
                bool haveToLoad = true;
                if (sITTYPE == 0)
                {
                    eType = HpDef.eLIVE2D_ASSETTYPE.DATA;
                }
                else if (sITTYPE == 1)
                {
                    eType = HpDef.eLIVE2D_ASSETTYPE.STAGE;
                }
                else if (sITTYPE <= 6)
                {
                    eType = HpDef.eLIVE2D_ASSETTYPE.CHARA;
                    sPackId = sITTYPE - 2;
                }
                else
                {
                    haveToLoad = false;
                }

                if (haveToLoad)
                {
                    I.FilterUrlIntoOmniLive2DBytes(I.mbrCheckList[i], eType, sPackId);
                }
            }

            if (IsPathValid(I.mbrDLKizunaSerif))
            {
                I.mbrLiveAsset.imgKizunaSerif = I.mbrDLKizunaSerif;
            }
        }

        // URLがきたので
        if (I.mbrCheckList.Count > 0)
        {
            if (IsPathValid(I.mbrDLKizunaSerif))
            {
                I.mbrState = eSTATE.DL_KIZUNA_SERIF;
            }
            else
            {
                I.mbrState = eSTATE.COMPARE_LOCAL;
            }
        }
        // もしアセットバンドルがなかったら
        else
        {
            I.mbrState = eSTATE.IDLE;
        }

        _ASSETTYPE.Clear();
    }


    static bool IsPathValid(string pPath)
    {
        return !(pPath.ToLower() == "null" || pPath == string.Empty);
    }

    /// <summary>
    /// ダウンロード終了のコールバック
    /// </summary>
    /// <param name="pData"></param>
    private void CbOnDownloadFinish(byte[] pData)
    {
        DownloadAndSaveAssetBundle(pData, mbrDLNow);
        mbrState = eSTATE.DOWNLOAD_END;
    }

    /// <summary>
    /// ダウンロード終了のコールバック
    /// </summary>
    /// <param name="pData"></param>
    private void CbOnDownloadFinishAudio(byte[] pData)
    {
        DownloadAndSaveAudio(pData, mbrDLNow);
        mbrState = eSTATE.DOWNLOAD_END_AUDIO;
    }

    public static bool IsFinished()
    {
        return I.mbrState == eSTATE.IDLE;
    }

    /// <summary>
    /// 演出で呼び出す
    /// </summary>
    /// <returns></returns>
    public static bool IsFinishedByScreenCode(out List<string> pOutAssetPaths)
    {
        pOutAssetPaths = I.mbrByScreenCodeAsset;
        return IsFinished();
    }

    /// <summary>
    /// キャラグラで呼び出す
    /// </summary>
    /// <returns></returns>
    public static bool IsFinishedForCharageki(out string pOutMainAssetPath, out bool pOutAudioExist)
    {
        pOutMainAssetPath = I.mbrCharagekiMainAsset;
        pOutAudioExist = I.mbrCharagekiAudioExist;
        return IsFinished();
    }

    /// <summary>
    /// ライブ用のアセットパスが渡されるまで待機
    /// </summary>
    /// <param name="pOutLiveBytes"></param>
    /// <returns></returns>
    public static bool IsFinishedForLiveAssets(out HpOmniLiveBytes pOutLiveBytes, out int sDlCount)
    {
        pOutLiveBytes = I.mbrLiveAsset;
        sDlCount = I.mbrDLList.Count;
        return IsFinished();
    }

    public static OlManualInputData GetManualInputData()
    {
        return I.mbrFormationAssetPaths;
    }

    /// <summary>
    /// ダウンロード進捗取得（アセットバンドル）
    /// </summary>
    /// <returns></returns>
    public static float GetProgressDownloadAssetBundle()
    {
        if (I.mbrDLNumAll <= 0)
        {
            if (I.mbrState >= eSTATE.COMPARE_LOCAL)
            {
                return 1.0f;
            }
            else
            {
                return 0.0f;
            }
        }

        float remaining = (float)I.mbrDLList.Count;
        float all = (float)I.mbrDLNumAll;
        float num = all - remaining;

        return num / all;
    }

    /// <summary>
    /// ダウンロード進捗取得（オーディオ）
    /// </summary>
    /// <returns></returns>
    public static float GetProgressDownloadAudio()
    {
        if (I.mbrDLAudioNumAll <= 0)
        {
            if (I.mbrState >= eSTATE.COMPARE_AUDIO)
            {
                return 1.0f;
            }
            else
            {
                return 0.0f;
            }
        }

        float remaining = (float)I.mbrDLListAudio.Count;
        float all = (float)I.mbrDLAudioNumAll;
        float num = all - remaining;

        return num / all;
    }

    /// <summary>
    /// バージョンファイル保存
    /// </summary>
    public static void SaveAssetBundleVersionFile(string pFilePathFromServer)
    {
        var fileIo = HpServiceLocator.GetOrCreateInstance().pFileSystemService;
        string relativePath = pFilePathFromServer.Substring(0, pFilePathFromServer.Length - 33);
        string strHash = pFilePathFromServer.Substring(pFilePathFromServer.Length - 32, 32);
        var bytes = Encoding.UTF8.GetBytes(strHash);
        string localPath = Path.GetDirectoryName(relativePath) + '/' + Path.GetFileNameWithoutExtension(relativePath) + ".ver";
        fileIo.WriteAllBytes(localPath, bytes);
    }

    /// <summary>
    /// アセットバンドルをチェック
    /// </summary>
    public static void ReqAssetBundleByDramaId(int sDramaId, bool bProcessAudio)
    {
        if (I.mbrState == eSTATE.IDLE)
        {
            I.mbrByScreenCodeAsset.Clear();
            HpRequestDramaStarting req = new HpRequestDramaStarting();

            req.drama_id = sDramaId;

            HpAPIManager.ReqAPI<HpResponseDramaStarting>(HpAPIDef.eAPITYPE.DRAMA_STARTING, CbOnResponseDramaStarting, req);
            I.mbrIsProcessAudio = bProcessAudio;
            I.mbrState = eSTATE.REQ_API;
        }
    }

    public static void ReqAssetBundleByResDramaStaring(HpResponseDramaStarting pResponse, bool bProcessAudio)
    {
        if (I.mbrState == eSTATE.IDLE)
        {
            I.mbrByScreenCodeAsset.Clear();
            I.mbrIsProcessAudio = bProcessAudio;

            // バージョンファイルありで話を始めないと
            // GetFileme で比較されるので
            CbOnResponseDramaStarting(pResponse);
        }
    }

    /// <summary>
    /// アセットバンドルをチェック
    /// </summary>
    public static void ReqAssetBundleSingleFile(string pRelativePathWithExtensionNoHash)
    {
        if (I.mbrState == eSTATE.IDLE)
        {
            HpRequestAssets req = new HpRequestAssets();
            req.assets = new List<string>();
            req.assets.Add(CheckLocalAssetBundleSingle(pRelativePathWithExtensionNoHash));

            HpAPIManager.ReqAPI<HpResponseAssets>(HpAPIDef.eAPITYPE.CHECK_ASSETBUNDLE, CbOnResponseCheckAssetSingle, req);
            I.mbrIsProcessAudio = false;
            I.mbrState = eSTATE.REQ_API;
        }
    }

    /// <summary>
    /// Charagekiに関してはAssetChecker間を通さないので
    /// OutもInitも行う
    /// </summary>
    public static void ReqAssetBundleForCharageki(int sCharacterId, bool bProcessAudio)
    {
        if (I.mbrState == eSTATE.IDLE)
        {
            HpRequestDrama req = new HpRequestDrama();

            req.charaId = sCharacterId;
            HpAPIManager.ReqAPI<HpResponseDrama>(HpAPIDef.eAPITYPE.PRE_DRAMA, CbOnResponseCheckAssetForCharageki, req);
            I.mbrIsProcessAudio = bProcessAudio;
            I.mbrState = eSTATE.REQ_API;
        }
    }

    /// <summary>
    /// ライブに関”しては
    /// </summary>
    public static void ReqAssetBundleForLive(
        uint sUserId,
        int sLiveId,
        int sStageId,
        ulong sDeckId,
        int sKizunaId,
        int sKizunaLevel,
        int sOptionalAssetId
        )
    {
        if (I.mbrState == eSTATE.IDLE)
        {
            if (I.mbrLiveAssetResolver == null)
            {
                I.mbrLiveAssetResolver = new ZaldeTixAssetResolver();
            }

            // エントリの準備に１フレーム必要
            HpWait.WaitFrame(1, () =>
            {
                var assetPathPack = I.mbrLiveAssetResolver.ResolveLiveAssets(sLiveId, sStageId, sDeckId, sKizunaId, sKizunaLevel, sOptionalAssetId);

                CbOnResponseForLiveAssets(assetPathPack);
            });

            I.mbrIsProcessAudio = false;
            I.mbrState = eSTATE.REQ_API;
        }
    }

    public static void ReqAssetBundleFor2DLive(int sLiveId, int sStageId, ulong sDeckId)
    {
        if (I.mbrState == eSTATE.IDLE)
        {
            if (I.mbrLiveAssetResolver == null)
            {
                I.mbrLiveAssetResolver = new ZaldeTixAssetResolver();
            }

            // IsFinishedForLiveAssets を真にする準備を同期的に行う
            I.mbrIsProcessAudio = false;

            var assetPathPack = I.mbrLiveAssetResolver.Resolve2DLiveAssets(sLiveId, sStageId, sDeckId);
            PrepareDownload2DLiveAssets(assetPathPack);
        }
    }

    public static void RefreshLiveAssetResolver() {
        if (I.mbrLiveAssetResolver != null) {
            I.mbrLiveAssetResolver.BuildEntries();
        }
    }

    /// <summary>
    /// リプレイ用アセットが新しバージョンになっている際のAssetResolver初期化対応
    /// </summary>
    public static void ResetLiveAssetResolver() {
        I.mbrLiveAssetResolver = null;
    }
}
