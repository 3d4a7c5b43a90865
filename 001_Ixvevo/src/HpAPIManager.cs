/*
 * Runs the client's API traffic and file downloads as two queues driven from Unity's Update loop,
 * and shows the error dialogs that stop them. API requests are HpAPICache entries in mbrCaches,
 * and only the head entry is advanced each frame. Its response is routed to a success path, login
 * or sign-up, a key refresh, a SafetyNet check, maintenance or an error dialog, and each of these
 * inserts new caches at the front of the queue. Downloads wait in mbrDownloadItemsCache, move to
 * mbrDownloadItems when started, and their results are dispatched only while the UI is idle. A
 * single mbrHasError flag pauses both queues until a dialog button clears it. The static entry
 * points all go through the instance I, so they need a live component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using DG.Tweening;
using Util;

//! @brief API送信を行います
public class HpAPIManager : MonoBehaviour
{
    /// <summary>
    /// Singleton instance set in Awake and cleared in OnDestroy. ReqAPI, Download and the other
    /// static calls dereference it without a null check, so they must not run before Awake or after
    /// destruction.
    /// </summary>
    public static HpAPIManager I = null;

    // デバッグ用追加情報
    public bool debugFullRequest = false;
    public bool debugFullResponse = false;

    /// <summary>
    /// メンテナンスエラー時のタイトル
    /// </summary>
    [Multiline]
    public string maintenanceDialogTitle = string.Empty;

    /// <summary>
    /// メンテナンスエラー時のメッセージ
    /// </summary>
    [Multiline]
    public string maintenanceDialogMessage = string.Empty;

    /// <summary>
    /// エラー時のタイトル
    /// </summary>
    [Multiline]
    public string errorDialogTitle = string.Empty;

    /// <summary>
    /// エラーコードの記載テンプレート
    /// </summary>
    public string errorCodeTemplateText = string.Empty;

    /// <summary>
    /// リトライボタンのテキスト
    /// </summary>
    public string retryButtonText = string.Empty;

    /// <summary>
    /// タイトルへ遷移ボタンのテキスト
    /// </summary>
    public string titleButtonText = string.Empty;

    /// <summary>
    /// Screen constant for error handling; ReqTitleScreen below passes eSCREENPATHTYPE.TITLE
    /// directly rather than this value.
    /// </summary>
    public const HpDef.eSCREENPATHTYPE c_ERROR_HANDLING_TITLE_SCREEN = HpDef.eSCREENPATHTYPE.TITLE;

    /// <summary>
    /// Limit used by CheckCachedDownloadItems: a queued download starts only while the active count
    /// is at most this value.
    /// </summary>
    public const int c_MAX_DOWNLOAD_THREAD_NUM = 5;

    /// <summary>
    /// Key of the CONST master row whose integer value is the daily boundary in seconds since local
    /// midnight; IsDayStraddle treats a value of -1 as disabled.
    /// </summary>
    private const string c_DAY_STRADDLE_TIME_KEY = "day_straddle_seconds";

    /// <summary>
    /// Values compared against HpAPIError.action in HandleError. RETRY, FORCE_RETRY, TITLE, CANCEL,
    /// FORCE_UPDATE and MARATHON_TOP each select a dialog; any other action falls back to the
    /// optional-retry dialog.
    /// </summary>
    public const string c_ERROR_ACTION_RETRY = "RETRY";
    public const string c_ERROR_ACTION_FORCE_RETRY = "FORCE_RETRY";
    public const string c_ERROR_ACTION_TITLE = "TITLE";
    public const string c_ERROR_ACTION_SECRET = "SECRET";
    public const string c_ERROR_ACTION_CANCEL = "CANCEL";
    public const string c_ERROR_ACTION_FORCE_UPDATE = "FORCE_UPDATE";
    public const string c_ERROR_ACTION_SCHEDULED_MAINTENANCE = "SCHEDULED_MAINTENANCE";
    public const string c_ERROR_ACTION_IAP_MAINTENANCE = "IAP_MAINTENANCE";
    public const string c_ERROR_ACTION_MARATHON_TOP = "MARATHON_TOP";
    public const string c_ERROR_ACTION_FORCE_RELOAD_SCREEN = "FORCE_RELOAD_SCREEN";

    public enum eERROR_CODE
    {
        HIDE_ERROR_CODE = 0,
        SUPPORT_EVENT_EXPIRED = 210507,
        NG_WORD = 211201,
        NG_CHARACTER = 211202,
        PACK_ITEM_EXPIRED = 212202,
        DEFAULT = 999999,
    }

    /// <summary>
    /// 連続で送るAPIを格納するリスト
    /// </summary>
    public List<HpAPICache> mbrCaches = new List<HpAPICache>();

    /// <summary>
    /// 最後に発生したエラーのメッセージ
    /// </summary>
    string mbrErrorMessage = string.Empty;

    /// <summary>
    /// Index into HpAPIDef.s_SERVER that OverrideServer rewrites; GetServerType reports PRODUCTION
    /// when no instance exists.
    /// </summary>
    private HpAPIDef.eSERVERTYPE mbrServerType = HpAPIDef.eSERVERTYPE.PRODUCTION;

    // システムに使用される変数
    private static long s_SERVERTIME = 0; //! @brief サーバータイム

    /// <summary>
    /// AppleSignInのトークン発行用APIをロック
    /// </summary>
    private static Dictionary<string, string> s_CacheRequestTokenDict = new Dictionary<string, string>();

    /// <summary>
    /// ダウンロードアイテム
    /// </summary>
    private Dictionary<string, HpAPIDownloadItem> mbrDownloadItems = new Dictionary<string, HpAPIDownloadItem>();

    /// <summary>
    /// ダウンロード失敗したアイテム
    /// </summary>
    private List<KeyValuePair<string, HpAPIDownloadItem>> mbrDownloadFailedItems = new List<KeyValuePair<string, HpAPIDownloadItem>>();
    /// <summary>
    /// Downloads requested but not yet started, keyed by URL; CheckCachedDownloadItems moves one
    /// per frame into mbrDownloadItems.
    /// </summary>
    private Dictionary<string, HpAPIDownloadItem> mbrDownloadItemsCache = new Dictionary<string, HpAPIDownloadItem>();

    private void InternalOverrideServer(HpAPIDef.eSERVERTYPE eServerType)
    {
        mbrServerType = eServerType;
    }


    /// <summary>
    /// While true, ProcessCaches does nothing and no new download error dialog is raised;
    /// ShowErrorDialog and ShowDownloadErrorDialog set it, and every dialog button handler clears
    /// it.
    /// </summary>
    private bool mbrHasError = false;

    /// <summary>
    /// Set when the API retry button showed a DIALOG loader, so ProcessReceivedResponse hides that
    /// loader when the next response arrives; CleanUpAllAPI resets it.
    /// </summary>
    private bool mbrRetryingReqAPI = false;
    /// <summary>
    /// Same role for download retries; ProcessDownload hides the loader once the active and queued
    /// download lists are both empty.
    /// </summary>
    private bool mbrRetryingDownload = false;

    public void Awake()
    {
        I = this;
    }

    public void OnDestroy()
    {
        I = null;
    }

    public void Start()
    {
        // Sets BestHTTP's alternate-SSL default before any request is created in this component's
        // lifetime.
        HTTPManager.UseAlternateSSLDefaultValue = true;
    }

    public void Update()
    {
        // Order per frame: advance the API queue, settle finished downloads, then start at most
        // one queued download, so a download started here is first examined on a later frame.
        ProcessCaches();
        ProcessDownload();

        CheckCachedDownloadItems();
    }

    /// <summary>
    /// APIキャッシュを処理する
    /// </summary>
    void ProcessCaches()
    {
        // Nothing moves while an error dialog is up or asset sync runs, which keeps the head
        // request in place for a later retry or cancel.
        if (mbrHasError || mbrCaches.Count == 0 || HpAssetDownloadManager.IsSyncing())
        {
            return;
        }

        // Only the head entry is updated, so requests are strictly sequential; a cluster from
        // ReqAPIParallel counts as one entry.
        HpAPICache currentCache = mbrCaches.First();
        currentCache.Update();

        // A timeout does not consult the request's error action. It always pauses loading and
        // offers title-or-retry, and the retry button resends the current head through
        // RetryReqAPI.
        if (currentCache.IsTimedOut()) //APIリクエストがタイムアウトしたなら
        {
            // エラー状態に移行する
            HpLoadingManager.InternalPause();

            // FORCE_RETRY
            ShowErrorDialog(eERROR_DIALOG_TYPE.FORCE_RETRY, "common/error", HpLocalizeManager.GetMessage("common/error_dialog").message);
            return;
        }
        else if (currentCache.IsReceived()) //レスポンスを受信したら
        {
            // 最初のキャッシュを削除する
            ProcessReceivedResponse(currentCache);
        }
        else if (currentCache.IsFinished()) // レスポンスの処理は終わったが、キャッシュがまだ存在する場合（レスポンス待ちの場合は入らない）
        {
            // A head that has finished its handling is dropped here, one per frame, which lets the
            // next request start on a later frame.
            CleanUpPreviousAPI();
        }
    }

    public enum ePROCESS_TYPE
    {
        SUCCESS_CALLBACK,

        RETRY,

        LOGIN,

        SECRET,

        SAFETYNET_AUTH,

        MAINTENANCE,

        HANDLE_ERROR,
    };

    /// <summary>
    /// Appends a single request to the tail of the queue. Any request other than SECRET may also
    /// cause a key-refresh cache to be placed at index 0, ahead of everything already queued.
    /// </summary>
    public static void ReqAPI<T>(
        HpAPIDef.eAPITYPE eApiType,
        Action<T> onResponse,
        object request = null,
        Func<HpAPIError, bool> onErrorAtReq = null,
        Dictionary<string, string> pHeaderDic = null)
    {
        // API用のキャッシュを作成し更新
        HpAPICacheSingle cacheSingle = HpAPICacheSingle.Create(eApiType, onResponse, request, onErrorAtReq, pHeaderDic);
        I.mbrCaches.Add(cacheSingle);

        if (eApiType != HpAPIDef.eAPITYPE.SECRET)
        {
            I.TryInsertSecretAPICache(cacheSingle);
        }
    }

    /// <summary>
    /// keyModuleJSONが更新されているか、更新時刻内なら復号鍵更新用のAPIリクエストキャッシュを最初に挿入する
    /// 更新が必要かはKeyModuleJSONから取得した情報で判断する
    /// 
    /// メインリクエストに付帯させる作りにするとAPIを関数で一括で送る実装と相性悪いので
    /// 外で行う
    /// </summary>
    /// <param name="pCache"></param>
    private void TryInsertSecretAPICache(HpAPICache pCache)
    {
        // ハンドラを暗号化させる必要があるもの、かつ、復号鍵の更新が必要なら
        // 鍵の更新リクエストから始める
        if (pCache.IsTargetOfEncryption() && HpAPIEncryptor.IsNecessaryUpdateSecret())
        {
            // The empty callback means this refresh exists only to update keys; the original
            // request stays in the queue and runs after it.
            InsertSecretAPICache(() => { });
        }
    }

    /// <summary>
    /// 強制的にAPIの最初に復号鍵更新APIを挿入する
    /// </summary>
    /// <param name="callback"></param>
    private void InsertSecretAPICache(Action callback)
    {
        HpAPICache secretCache = HpAPIEncryptor.CreateSecretAPICache(callback);

        // Index 0 puts the refresh ahead of the current head as well, so it becomes the entry that
        // ProcessCaches updates next.
        I.mbrCaches.Insert(0, secretCache);
    }

    public static void ReqAPIParallel(HpAPICacheCluster pCaches)
    {
        // The whole cluster is appended as one queue entry, and the key-refresh check is made
        // against the cluster.
        I.mbrCaches.Add(pCaches);
        I.TryInsertSecretAPICache(pCaches);
    }

    /// <summary>
    /// Applies a successful response. When the local date boundary has passed since the last server
    /// time, queued work is discarded and the player is sent to the title screen. Otherwise the
    /// response either triggers a data update or fires its callback.
    /// </summary>
    void ProcessSucceedCallback(HpAPICache pCache)
    {
        // キャッシュのサーバータイムが前回のキャッシュの日を跨いでいるなら
        if (s_SERVERTIME != 0
            && IsDayStraddle(s_SERVERTIME, pCache.GetServerTime()))
        {
            // Every queued cache is dropped, so neither this response's callback nor any later
            // request runs. The server time is still stored so that the next comparison starts
            // from this response.
            HpLoadingManager.InternalPause();
            CleanUpAllAPI();

            HpDialogErrorMessageWindow.SetTexts(HpLocalizeManager.GetMessage("common/straddle_the_date").message);
            HpDialogCommonWindowBase.AddButton(false, "common/go_to_title", () =>
            {
                OnTitleButtonClicked();
            });
            HpDialogCommonWindowBase.SetOnPressBackKey(() => { });
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW);

            s_SERVERTIME = pCache.GetServerTime();
        }
        else
        {
            // A zero s_SERVERTIME means no response has been seen yet, so the first success never
            // counts as crossing the boundary.
            s_SERVERTIME = pCache.GetServerTime();
            pCache.RemoveCachedRequestToken();

            bool bNeedAssetUpdate = false;
            if (pCache.IsNecessarySyncAssetData())
            {
                bNeedAssetUpdate = HpAssetDownloadManager.IsNeedUpdatingAssets<HpAssetMetaData>(pCache.GetAssetVersion());
            }

            bool bNeedMasterUpdate = false;
            if (pCache.IsNecessarySyncMasterData())
            {
                bNeedMasterUpdate = HpAssetDownloadManager.IsNeedUpdatingAssets<HpMasterMetaData>(pCache.GetMasterVersion());
            }

            // When asset or master data is out of date, the response is handed to
            // HpAssetDownloadManager. The cache it creates from this response takes the head in
            // place of the original, and the success callback is left to that path.
            if (bNeedAssetUpdate || bNeedMasterUpdate)
            {
                mbrCaches.Remove(pCache);

                HpAPICache cache = HpAssetDownloadManager.InternalCreateAPICache(pCache);
                mbrCaches.Insert(0, cache);
            }
            else
            {
                // The cache stays at the head here; it leaves the queue later through
                // CleanUpPreviousAPI.
                pCache.FireSuccessCallback();
            }
        }
    }

    /// <summary>
    /// Reports whether the boundary given in seconds since local midnight was crossed between two
    /// Unix times. For example, with a boundary of 14400 (04:00), 03:59:00 to 04:00:10 gives 14340
    /// to 14410 and returns true. Going from 10:00 on one day to 05:00 the next returns true
    /// because the dates differ. Going from 23:00 to 01:00 the next day returns false, because 3600
    /// is still below 14400.
    /// </summary>
    private bool IsDayStraddle(long lPreviousTime, long lCurrentTime)
    {
        // Without a readable CONST table there is no boundary value, so the client skips the
        // check.
        if (!HpMasterManager.IsMasterDataExists(HpDef.eMASTERTABLE.CONST)
            || HpMasterManager.CanDecryption() == false)
        {
            // クライアント側の日跨ぎチェックは不要（サーバー側から強制切断の可能性あり）
            return false;
        }

        HpMasterConst pConst = HpMasterManager.GetMasterData<HpMasterConst>().Values.FirstOrDefault(data => data.key == c_DAY_STRADDLE_TIME_KEY);

        if (pConst == null)
        {
            // クライアント側の日跨ぎチェックは不要（サーバー側から強制切断の可能性あり）
            return false;
        }

        int straddlePoint = pConst.GetValueToInt();
        if (straddlePoint == -1)
        {
            // クライアント側の日跨ぎチェックは不要（サーバー側から強制切断の可能性あり）
            return false;
        }

        int previousTime = GetSecPassedToday(lPreviousTime);
        int currentTime = GetSecPassedToday(lCurrentTime);

        // This covers a crossing within the same calendar day.
        if (previousTime < straddlePoint && straddlePoint <= currentTime)
        {
            return true;
        }
        else if (straddlePoint <= currentTime)
        {
            // 以前指定された地点を超えていて、かつ
            if (IsSameDate(lPreviousTime, lCurrentTime) == false)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Seconds since local midnight, for example 01:02:03 gives 3600 + 120 + 3 = 3723.
    /// </summary>
    private int GetSecPassedToday(long lUnixTime)
    {
        DateTime current = HpDef.ConvertUnixTimeToLocalTime(lUnixTime);

        return current.Hour * (60 * 60) + current.Minute * 60 + current.Second;
    }

    private bool IsSameDate(long lUnixTimeA, long lUnixTimeB)
    {
        DateTime dtA = HpDef.ConvertUnixTimeToLocalTime(lUnixTimeA);
        DateTime dtB = HpDef.ConvertUnixTimeToLocalTime(lUnixTimeB);

        // Compares the local calendar dates only, ignoring the time of day.
        return dtA.Date == dtB.Date;
    }
    
    private void ProcessReceivedResponse(HpAPICache pCache)
    {
        // The cache decides which handling its response needs; the switch below only carries it
        // out.
        ePROCESS_TYPE process = pCache.DetermineProcessType();

        if (mbrRetryingReqAPI)
        {
            // Removes the loader that OnRetryButtonClicked showed, whatever the outcome of the
            // retried response.
            HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
        }

        switch (process)
        {
            case ePROCESS_TYPE.SUCCESS_CALLBACK:
                {
                    ProcessSucceedCallback(pCache);
                    break;
                }

            case ePROCESS_TYPE.LOGIN:
                {
                    // TryPrepareLogin places login or sign-up at the head. It returns false when
                    // the head is already a login request, and in that case the head is simply
                    // resent.
                    if (I.TryPrepareLogin())
                    {
                        // 通常のリトライと違って一回ログインが挟まるので、一度認証トークンを破棄する
                        HpAPIDef.s_ACCESS_TOKEN = string.Empty;
                        // Because the token was cleared, the retried request is sent after the
                        // inserted login has stored a new token.
                        pCache.Retry(false);
                    }
                    else
                    {
                        RetryReqAPI();
                    }

                    break;
                }

            case ePROCESS_TYPE.SECRET:
                {
                    // The refresh goes first, and its callback resends the original request once
                    // new keys are in place.
                    InsertSecretAPICache(() =>
                    {
                        pCache.Retry(true);
                    });
                    break;
                }

            case ePROCESS_TYPE.SAFETYNET_AUTH:
                {
                    // A SafetyNet cache is inserted only when one is not already at the head. When
                    // it is already there, nothing is resent, which avoids stacking checks.
                    if (TrySafetyNetAuth())
                    {
                        pCache.Retry(false);
                    }

                    break;
                }

            case ePROCESS_TYPE.RETRY:
                {
                    RetryReqAPI();
                    break;
                }

            case ePROCESS_TYPE.MAINTENANCE:
                {
                    // Maintenance is handled only while the UI is idle; otherwise nothing happens
                    // this frame. Clearing the queue discards every pending request.
                    if (HpUIManager.I.InternalIsIdle())
                    {
                        HpMaintenanceErrorAction action = new HpMaintenanceErrorAction(pCache.GetError());
                        action.Do();

                        mbrCaches.Clear();
                    }
                    break;
                }

            case ePROCESS_TYPE.HANDLE_ERROR:
                {
                    HandleError(pCache);
                    break;
                }

            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Retries whatever is at the head, which may differ from the cache that produced the response.
    /// It also puts a key refresh in front when one is due.
    /// </summary>
    private void RetryReqAPI()
    {
        HpAPICache cache = I.mbrCaches.First();

        cache.Retry(true);
        TryInsertSecretAPICache(cache);
    }

    private void HandleError(HpAPICache pCache)
    {
        // A failure callback that returns true has handled the error itself, so no dialog is
        // shown.
        if (pCache.FireFailureCallback())
        {
            return;
        }

        HpAPIError error = pCache.GetError();

        // Unknown or unlisted actions keep this default, which gives cancel and retry buttons.
        eERROR_DIALOG_TYPE dialogType = eERROR_DIALOG_TYPE.OPTIONAL_RETRY;

        if (error.action == c_ERROR_ACTION_RETRY)
        {
            dialogType = eERROR_DIALOG_TYPE.OPTIONAL_RETRY;
        }
        else if (error.action == c_ERROR_ACTION_FORCE_RETRY)
        {
            dialogType = eERROR_DIALOG_TYPE.FORCE_RETRY;
        }
        else if (error.action == c_ERROR_ACTION_TITLE)
        {
            dialogType = eERROR_DIALOG_TYPE.FORCE_GOTO_TITLE;
        }
        else if (error.action == c_ERROR_ACTION_CANCEL)
        {
            dialogType = eERROR_DIALOG_TYPE.CANCEL_ONLY;
        }
        else if (error.action == c_ERROR_ACTION_FORCE_UPDATE)
        {
            dialogType = eERROR_DIALOG_TYPE.FORCE_UPDATE;
        }
        else if (error.action == c_ERROR_ACTION_MARATHON_TOP)
        {
            dialogType = eERROR_DIALOG_TYPE.FORCE_GOTO_MARATHON_TOP;
        }

        ShowErrorDialog(
            dialogType,
            "common/error",
            error.message,
            error.errorCode);
    }

    private void CleanUpPreviousAPI()
    {
        // The count guard keeps an empty list from throwing in First() and RemoveAt(0).
        if (mbrCaches.Count > 0) //リストの一番目が事後処理を終えたリクエストなら
        {
            // トークンの事後処理
            I.mbrCaches.First().RemoveCachedRequestToken();

            // リストから削除
            mbrCaches.RemoveAt(0);
        }
    }

    /// <summary>
    /// Releases each cache's request token before the list is emptied, so no token entry is left
    /// behind for the dropped requests.
    /// </summary>
    private void CleanUpAllAPI()
    {
        for (int i = 0; i < mbrCaches.Count; ++i)
        {
            // トークンの事後処理
            mbrCaches[i].RemoveCachedRequestToken();
        }

        mbrCaches.Clear();

        if (mbrRetryingReqAPI)
        {
            HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
            mbrRetryingReqAPI = false;
        }
    }

    public static void RemoveCacheRequestedToken(string pKey)
    {
        if (s_CacheRequestTokenDict.ContainsKey(pKey))
        {
            s_CacheRequestTokenDict.Remove(pKey);
        }
    }

    /// <summary>
    /// Selects the button set built by ShowErrorDialog: cancel+retry, title+retry, title only,
    /// cancel only, the app-store dialog, or a marathon-top button.
    /// </summary>
    enum eERROR_DIALOG_TYPE
    {
        OPTIONAL_RETRY, // OK/Cancelボタンを出し、リトライしなかった場合は処理継続

        FORCE_RETRY, // TITLE/RETRYボタンを出し、リトライ押下時に現在のリクエストをリトライする

        FORCE_GOTO_TITLE, // TITLEボタンのみ表示しメンテナンス画面へ

        CANCEL_ONLY,

        FORCE_UPDATE,

        FORCE_GOTO_MARATHON_TOP,
    };

    /// <summary>
    /// Builds the dialog text and raises the matching dialog. A nonzero code is placed in
    /// errorCodeTemplateText; for example, a template of "Code: {0}" with 211201 gives "Code:
    /// 211201", a newline, then the message. A code of 0 shows the message alone.
    /// </summary>
    private void ShowErrorDialog(
        eERROR_DIALOG_TYPE type,
        string titleCode,
        string message,
        int errorCode = 0)
    {
        // Set before the dialog opens so that ProcessCaches and the download error check stay
        // still until a button is pressed.
        mbrHasError = true;

        if (errorCode != 0)
        {
            I.mbrErrorMessage = string.Format(I.errorCodeTemplateText, errorCode) + System.Environment.NewLine + message;
        }
        else
        {
            I.mbrErrorMessage = message;
        }

        HpLoadingManager.InternalPause();


        if (type == eERROR_DIALOG_TYPE.OPTIONAL_RETRY)
        {
            ReqOptionalRetryDialog();
        }
        else if (type == eERROR_DIALOG_TYPE.FORCE_RETRY)
        {
            ReqForceRetryDialog();
        }
        else if (type == eERROR_DIALOG_TYPE.FORCE_GOTO_TITLE)
        {
            ReqForceTitleDialog();
        }
        else if (type == eERROR_DIALOG_TYPE.CANCEL_ONLY)
        {
            ReqCancelOnlyDialog();
        }
        else if (type == eERROR_DIALOG_TYPE.FORCE_UPDATE)
        {
            ReqForceUpdateDialog();
        }
        else if (type == eERROR_DIALOG_TYPE.FORCE_GOTO_MARATHON_TOP)
        {
            ReqForceMarathonTop();
        }
    }


    #region ErrorHandling

    /// <summary>
    /// The dialog builders share one order: texts and buttons are staged on the static dialog
    /// classes first, then ReqDialog opens the window. The back key is given an empty action, so
    /// only the buttons can close it.
    /// </summary>
    private void ReqOptionalRetryDialog()
    {
        HpDialogErrorMessageWindow.SetTexts(mbrErrorMessage);
        HpDialogCommonWindowBase.AddButton(false, "common/cancel_button", () =>
        {
            OnCancelButtonClicked();
        });
        HpDialogCommonWindowBase.AddButton(true, "common/retry", () =>
        {
            OnRetryButtonClicked();
        });
        HpDialogCommonWindowBase.SetOnPressBackKey(() => { });
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW);
    }

    private void ReqForceRetryDialog()
    {
        HpDialogErrorMessageWindow.SetTexts(mbrErrorMessage);
        HpDialogCommonWindowBase.AddButton(false, "common/go_to_title", () =>
        {
            OnTitleButtonClicked();
        });
        HpDialogCommonWindowBase.AddButton(true, "common/retry", () =>
        {
            OnRetryButtonClicked();
        });
        HpDialogCommonWindowBase.SetOnPressBackKey(() => { });
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW);
    }

    private void ReqForceTitleDialog()
    {
        HpDialogErrorMessageWindow.SetTexts(mbrErrorMessage);
        HpDialogCommonWindowBase.AddButton(false, "common/go_to_title", () =>
        {
            OnTitleButtonClicked();
        });
        HpDialogCommonWindowBase.SetOnPressBackKey(() => { });
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW);
    }

    private void ReqCancelOnlyDialog()
    {
        HpDialogErrorMessageWindow.SetTexts(mbrErrorMessage);
        HpDialogCommonWindowBase.AddButton(false, "common/cancel_button", () =>
        {
            OnCancelButtonClicked();
        });
        HpDialogCommonWindowBase.SetOnPressBackKey(() => { });
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW);
    }

    private void ReqForceMarathonTop()
    {
        HpDialogErrorMessageWindow.SetTexts(mbrErrorMessage);
        HpDialogCommonWindowBase.AddButton(false, "common/go_to_marathon_top", () =>
        {
            OnMarathonTopButtonClicked();
        });
        HpDialogCommonWindowBase.SetOnPressBackKey(() => { });
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW);
    }

    /// <summary>
    /// The force-update case goes to HpDef's app-store dialog instead of the shared error window,
    /// and no button here clears mbrHasError.
    /// </summary>
    private static void ReqForceUpdateDialog()
    {
        HpDef.ShowOpenAppStoreDialog(I.mbrErrorMessage, true);
    }

    private void OnCancelButtonClicked()
    {
        mbrHasError = false;

        // The head request is cancelled while it stays in the list; the queue resumes because
        // mbrHasError is now false.
        mbrCaches.First().Cancel();
        HpDialogCommonWindowBase.Close();
    }

    private void OnRetryButtonClicked()
    {
        mbrHasError = false;

        HpDialogCommonWindowBase.Close();
        // The dialog is closed before the resend, and loading is resumed after it.
        RetryReqAPI();

        HpLoadingManager.InternalResume();

        // The retry loader is shown only when no startup loading is already running. The flag lets
        // ProcessReceivedResponse hide the loader when the next response comes back.
        if (!HpLoadingManager.IsLoadingProcessOnAwake())
        {
            HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
            mbrRetryingReqAPI = true;
        }
    }

    private void OnTitleButtonClicked()
    {
        mbrHasError = false;

        // All pending requests are dropped before the screen change, so none of them can fire into
        // the title screen.
        CleanUpAllAPI();

        ReqTitleScreen();
    }

    private void OnMarathonTopButtonClicked()
    {
        mbrHasError = false;

        // Unlike the title path, only the head request is cancelled; the rest of the queue stays
        // and runs once mbrHasError is false.
        mbrCaches.First().Cancel();
        HpLoadingManager.HideAllLoading();
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MARATHON_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    #endregion

    /// <summary>
    /// HpWeb completion callback for a download. A request that did not reach Finished moves
    /// straight to the failed list. A finished one only records its data, message and status here,
    /// and ProcessDownload acts on them in a later Update.
    /// </summary>
    static void cbOnDownloadEnd(
        HTTPRequest pReq,
        HTTPResponse pRes,
        string pURL)
    {
        if (pReq.State != HTTPRequestStates.Finished)
        {
            //ダウンロードエラー
            KeyValuePair<string, HpAPIDownloadItem> failedItem = I.mbrDownloadItems.First(pKvp => pKvp.Key == pURL);
            I.mbrDownloadFailedItems.Add(failedItem);
            I.mbrDownloadItems.Remove(pURL);

            return;
        }

        // The key check skips results for URLs that are no longer active, such as after a title
        // reset.
        if (I.mbrDownloadItems.ContainsKey(pURL))
        {
            I.mbrDownloadItems[pURL].isDownloadFinished = true;
            I.mbrDownloadItems[pURL].downloadedData = pRes.Data;
            I.mbrDownloadItems[pURL].error = pRes.Message;
            I.mbrDownloadItems[pURL].statusCode = pRes.StatusCode;
        }
    }

    void ProcessDownload()
    {
        // ダウンロードの進行・完了を検知する
        if (mbrDownloadItems.Count > 0)
        {
            // Keys are collected and removed after the loop, because removing entries from a
            // Dictionary during foreach would invalidate the enumerator.
            List<string> removeList = new List<string>();

            foreach (var item in mbrDownloadItems)
            {
                HpAPIDownloadItem value = item.Value;
                string url = item.Key;

                if (value.isDownloadFinished)
                {
                    bool pending = false;

                    // Finished downloads wait while the UI is busy, so completion callbacks never
                    // run during a screen or dialog change. A missing HpUIManager counts as idle.
                    if (HpUIManager.I != null
                        && !HpUIManager.I.InternalIsIdle())
                    {
                        pending = true;
                    }

                    if (!pending)
                    {
                        // ダウンロード失敗
                        if (value.statusCode <= 0)
                        {
                            mbrDownloadFailedItems.Add(item);
                        }
                        else if (value.statusCode == 200) // ダウンロード成功
                        {
                            byte[] data = value.downloadedData;
                            if (value.cbOnFinishDownload != null)
                            {
                                value.cbOnFinishDownload(data);
                            }
                        }
                        else
                        {
                            // ダウンロード失敗
                            mbrDownloadFailedItems.Add(item);
                        }

                        // 完了したらDictから削除する
                        removeList.Add(url);
                    }
                }
            }

            for (int i = 0; i < removeList.Count; ++i)
            {
                mbrDownloadItems.Remove(removeList[i]);
            }

            removeList.Clear();
        }
        else
        {
            // すべてのダウンロードが終了した場合
            if (mbrDownloadItemsCache.Count == 0
                && mbrRetryingDownload)
            {
                HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
                mbrRetryingDownload = false;
            }

            // ダウンロード失敗したものがあるなら処理を中断
            if (mbrDownloadFailedItems.Count > 0)
            {
                if (mbrHasError)
                {
                    // 別のエラーダイアログが出ている場合、追加の失敗が来た場合でも
                    // こちらのダイアログは無視する
                    return;
                }

                for (int i = 0; i < mbrDownloadFailedItems.Count; ++i)
                {
                    HpDebugLog.LogFormat("ダウンロード失敗URL : {0}", mbrDownloadFailedItems[i].Key);
                }

                ShowDownloadErrorDialog();
            }
        }
    }

    /// <summary>
    /// Download failures always offer title or retry, with a fixed localized message rather than a
    /// server message.
    /// </summary>
    void ShowDownloadErrorDialog()
    {
        I.mbrHasError = true;

        HpLoadingManager.InternalPause();

        HpDialogErrorMessageWindow.SetCodes("common/error_dialog");
        HpDialogCommonWindowBase.AddButton(false, "common/go_to_title", () =>
        {
            OnTitleButtonClickedForDownload();
        });
        HpDialogCommonWindowBase.AddButton(true, "common/retry", () =>
        {
            OnRetryButtonClickedForDownload();
        });
        HpDialogCommonWindowBase.SetOnPressBackKey(() => { });
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW);
    }

    private void OnTitleButtonClickedForDownload()
    {
        mbrHasError = false;

        CleanUpAllAPI();

        // Drops the request tokens kept under the failed URLs before those entries are discarded.
        for (int i = 0; i < mbrDownloadFailedItems.Count; ++i)
        {
            RemoveCacheRequestedToken(mbrDownloadFailedItems[i].Key);
        }
        mbrDownloadFailedItems.Clear();

        mbrRetryingDownload = false;

        ReqTitleScreen();
    }

    private void OnRetryButtonClickedForDownload()
    {
        mbrHasError = false;

        for (int i = 0; i < mbrDownloadFailedItems.Count; ++i)
        {
            KeyValuePair<string, HpAPIDownloadItem> item = mbrDownloadFailedItems[i];

            // Each failed URL is queued again with its combined callback through Download, and the
            // failed list is emptied.
            Download(item.Key, item.Value.cbOnFinishDownload);
        }
        mbrDownloadFailedItems.Clear();

        HpDialogCommonWindowBase.Close();
        HpLoadingManager.InternalResume();

        // The retry loader depends on the HpAPIDef setting and on the absence of startup loading.
        if (HpAPIDef.DoShowDownloadingOnRetry() && !HpLoadingManager.IsLoadingProcessOnAwake())
        {
            HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
            mbrRetryingDownload = true;
        }
    }

    private void ReqTitleScreen()
    {        
        // Resets the tutorial state, ends all loading and pause state, and only then requests the
        // title screen.
        HpTutorialManager.I.UpdateTutorialStatue(false, 0);
        HpLoadingManager.HideAllLoading();
        HpLoadingManager.InternalDiscardPause();
        HpLoadingManager.InternalForceStopLoading();

        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.TITLE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// 現在ログインAPIが送信中か判定する
    /// </summary>
    bool IsTryingLogin()
    {
        if (HpDef.IsNullOrEmpty(mbrCaches))
        {
            return false;
        }

        // Only the head entry is checked, so a login queued further back is not detected.
        return mbrCaches.First().IsApiTypeLogin();
    }

    /// <summary>
    /// 新規登録APIキャッシュの作成
    /// </summary>
    HpAPICache CreateSignUpCache(Action<HpResponseSignUp> pCallback)
    {
        var apiHeader = HpAPIEncryptor.CreateHeaderDictWithUniqueId();

        var uuidHeaderDic = apiHeader;

        // Sign-up sends the unique-id header and device details, with no failure callback, so
        // errors go to the normal dialog flow.
        return HpAPICacheSingle.Create(
                HpAPIDef.eAPITYPE.SIGN_UP,
                pCallback,
                CreateSignUpRequest(),
                null,
                uuidHeaderDic);
    }

    /// <summary>
    /// ログインキャッシュの新規登録パラメータの作成
    /// </summary>
    HpRequestSignUp CreateSignUpRequest()
    {
        var jsonString = new HpRequestSignUp
        {
            // ユニークID
            unique_id = HpDef.GetUUID(),
            // 端末種別
            device = HpDeviceInfo.Device(),
            // 端末機種
            device_model = HpDeviceInfo.DeviceModel(),
            // OS種別
            platform = HpDeviceInfo.Platform(),
            // OSバージョン
            os_version = HpDeviceInfo.OSVersion()
        };

        return jsonString;
    }

    /// <summary>
    /// ログインAPIを送るキャッシュを作る。
    /// これがなかったら作る、あったらクライアントIDを再スキャン
    /// </summary>
    /// <returns>ログイン処理中にtrue、新規登録させている時にfalseを返す</returns>
    bool TryPrepareLogin(Action pCallback = null)
    {
        if (IsTryingLogin())
        {
            return false;
        }

        // A registered player gets a login at the head. An unregistered one gets a sign-up at the
        // head, and its success callback saves the user ID and inserts the login at index 1,
        // straight after the sign-up entry still being processed. Both branches return true.
        if (HpDef.IsRegistered() == true)
        {
            HpDef.SetUpUserId();

            HpAPICache cache = CreateLoginCache(
                        (HpResponseLogin pLoginResponse) =>
                        {
                            // The new access token is stored before the caller's callback runs, so
                            // requests sent from that callback use it.
                            HpAPIDef.s_ACCESS_TOKEN = pLoginResponse.accessToken;
                            if(pCallback != null)
                            {
                                pCallback();
                            }
                        });

            mbrCaches.Insert(0, cache);
            TryInsertSecretAPICache(cache);
        }
        else
        {
            HpAPICache cache = CreateSignUpCache(
                        (HpResponseSignUp pSignUpResponse) =>
                        {
                            // SignUpの成功時、UserIDをプレイヤーデータファイルに保存する
                            HpDef.SaveUserId(pSignUpResponse.userId, pSignUpResponse.identifier);
                            HpDef.SetUpUserId();

                            // SignUp完了のResponse時に、次に行うLoginのキャッシュを入れておく
                            mbrCaches.Insert(1, CreateLoginCache((HpResponseLogin pResp)=>
                            {
                                HpAPIDef.s_ACCESS_TOKEN = pResp.accessToken;
                                if(pCallback != null)
                                {
                                    pCallback();
                                }
                            }));
                        });

            mbrCaches.Insert(0, cache);
            TryInsertSecretAPICache(cache);
        }

        return true;
    }

    bool TrySafetyNetAuth()
    {
        // The check uses the exact runtime type, so a subclass of HpAPICacheSafetyNet would not
        // count.
        HpAPICache cache = mbrCaches.FirstOrDefault();

        if (cache != null
            && cache.GetType().Equals(typeof(HpAPICacheSafetyNet)))
        {
            return false;
        }
        else
        {
            mbrCaches.Insert(0, new HpAPICacheSafetyNet());
            return true;
        }
    }

    /// <summary>
    /// ログインAPIキャッシュの作成
    /// </summary>
    HpAPICache CreateLoginCache(Action<HpResponseLogin> pCallback)
    {
        // The Authorization header is built from the client ID read from persistent storage, added
        // to the unique-id header set.
        string clientID = HpDef.GetClientIDFromPersistent();

        HpOAuth _oAuth = HpOAuth.GetInstance();
        HpRequestGeneric jsonString = new HpRequestGeneric();

        // ログを見やすくする為の修正
        jsonString.user_id = HpDef.GetUserID();

        var apiHeader = HpAPIEncryptor.CreateHeaderDictWithUniqueId();
        // 認証
        apiHeader["Authorization"] = _oAuth.AuthorizationGrant(clientID);

        return HpAPICacheSingle.Create(
                HpAPIDef.eAPITYPE.LOGIN,
                pCallback,
                jsonString,
                null,
                apiHeader);
    }

    /// <summary>
    /// Returns false only when a login is already at the head of the queue.
    /// </summary>
    public static bool ReqLogin(Action pCallback = null)
    {
        if (I.TryPrepareLogin(pCallback))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Deduplicates by URL. A URL that is already active or queued gets the new callback added to
    /// its existing delegate, so one request serves every caller. Otherwise a new item is queued
    /// and started later by CheckCachedDownloadItems.
    /// </summary>
    public static void Download(string pURL, Action<byte[]> cbOnFinish)
    {
        HpAPIDownloadItem downloadItem = null;

        if (!I.mbrDownloadItems.TryGetValue(pURL, out downloadItem)
            && !I.mbrDownloadItemsCache.TryGetValue(pURL, out downloadItem))
        {
            downloadItem = new HpAPIDownloadItem();

            // ダウンロード方法を選択
            I.mbrDownloadItemsCache[pURL] = downloadItem;
        }

        downloadItem.cbOnFinishDownload += cbOnFinish;
    }

    /// <summary>
    /// Starts at most one queued download per frame, through HpWeb using this object as the parent;
    /// the item is registered as active before the request is opened.
    /// </summary>
    void CheckCachedDownloadItems()
    {
        if (I.mbrDownloadItemsCache.Count > 0
            && I.mbrDownloadItems.Count <= c_MAX_DOWNLOAD_THREAD_NUM)
        {
            KeyValuePair<string, HpAPIDownloadItem> firstItem = I.mbrDownloadItemsCache.First();

            // ダウンロードリストに追加
            I.mbrDownloadItems[firstItem.Key] = firstItem.Value;

            // ダウンロード開始
            HpWeb.parentGameObject = this.gameObject;

            firstItem.Value.webSingle = HpWeb.OpenURL(firstItem.Key, cbOnDownloadEnd, null, HpWeb.ePARAMMETHOD.POST, null, string.Empty, 120f);

            // キャッシュリストから削除
            I.mbrDownloadItemsCache.Remove(firstItem.Key);
        }
    }

    /// @brief サーバタイム取得
    /// @return サーバタイム
    public static long GetServerTime()
    {
        return s_SERVERTIME;
    }

    public static HpAPIDef.eSERVERTYPE GetServerType()
    {
        if (I == null)
        {
            return HpAPIDef.eSERVERTYPE.PRODUCTION;
        }

        return I.mbrServerType;
    }

    public static void OverrideServer(string pNewServer)
    {
        if (I != null)
        {
            // Replaces the server address stored for the current server type; it does nothing when
            // no instance exists.
            HpAPIDef.s_SERVER[(int)I.mbrServerType] = pNewServer;
        }
    }

    public static void SetServerType(HpAPIDef.eSERVERTYPE eServerType)
    {
        // シーンで特別な事をしない時（トレーニングバトルシーン等の為に実装）
        if (I == null)
        {
            // UnityEditorInit.csにてTraining Battle Sceneを読み込んだときのシーンチェックを切った時のworkaround
            return;
        }
        
        I.InternalOverrideServer(eServerType);
    }

    /// <summary>
    /// Returns the second space-separated token of a status line, for example "HTTP/1.1 200 OK"
    /// gives "200". Input with no space throws IndexOutOfRangeException.
    /// </summary>
    public static string ConvertHttpStatusCode(string pStatusInHeader)
    {
        // String of Header HTTP Status has no value context like
        // "{ContextName} : {value}
        // saw 0th of token splitting with space is empty value so need to use 1st
        // like "HTTP/1.1 200 OK"
        string[] buf = pStatusInHeader.Split(new char[] { ' ' });
        return buf[1];
    }

    #region AppleSignIn実装関連

    /// <summary>
    /// Gives each URL one token, which is reused until RemoveCacheRequestedToken deletes it. A new
    /// token is 16 distinct characters, taken from the alphanumeric set after shuffling it by
    /// random GUID keys.
    /// </summary>
    public static string CreateRequestToken(string pUrl)
    {
        string strToken = string.Empty;
        if (!s_CacheRequestTokenDict.ContainsKey(pUrl))
        {
            const string nonceGenSeedStr = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
            char[] nonceGenSeedChArray = nonceGenSeedStr.ToArray();
            nonceGenSeedChArray = nonceGenSeedChArray.OrderBy(pValid => Guid.NewGuid()).ToArray();

            for (int count = 0; count < 16; ++count)
            {
                strToken += nonceGenSeedChArray[count].ToString();
            }

            s_CacheRequestTokenDict.Add(pUrl, strToken);
        }
        else
        {
            strToken = s_CacheRequestTokenDict[pUrl];
        }

        return strToken;
    }

    #endregion
}
