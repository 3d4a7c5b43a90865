/*
 * Runs the marathon event live-top screen, where the player reviews the event deck and picks a
 * song before starting an event live. A calling screen first sets static fields: the marathon id,
 * the live-level id and an optional start callback. Awake registers CbInitialLoading, which
 * requests BGM and passes RequestSongsAPI along to follow it. Start wires the buttons, draws the
 * deck status and runs the pending callback once. Loading ends once UpdateLoadingProgress has run
 * twice: it runs after the song response is handled and is also handed to SetMusicList. Starting a
 * live either opens a download dialog for missing assets or fills the live parameters and hands
 * off to the live starter.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Plain holder for a deck's summed vocal, dance and visual points.
/// </summary>
public class HpDeckParam
{
    public int vocalPoint;
    public int dancePoint;
    public int visualPoint;

    public int GetTotalAllParam()
    {
        return vocalPoint + dancePoint + visualPoint;
    }
}

public class HpScreenMarathonEventLiveTop : MonoBehaviour
{
    /// <summary>
    /// Static so the calling screen can set them before this screen exists; they keep their values
    /// across screen instances until overwritten.
    /// </summary>
    static int s_MarathonId = -1;
    static int s_LiveLevelId = 1;

    /// <summary>
    /// Number of UpdateLoadingProgress calls after which loading is ended.
    /// </summary>
    const int c_PROGRESS_MAX = 2;
    public HpScreen thisScreen;

    [Header("Appeal Icon")]
    public GameObject appealTimeParent;

    [Header("Deck Status")]
    public Text totalAllParamText;
    public Text totalVocalText;
    public Text totalDanceText;
    public Text totalVisualText;

    [Header("Other UI")]
    public GameObject groupLeft;
    public HpDeckMemberIconList deckMemberList;
    public UnityEngine.UI.Image background;
    public UnityEngine.UI.Image[] imagesLivePrepare;
    public UnityEngine.UI.Image[] imagesSongDownload;
    public UnityEngine.UI.Image liveGrayOutImage;
    public HpButtonEX liveStartButton;
    public HpButtonEX liveRetentionButton;
    public HpButtonEX performanceButton;
    public HpButtonEX liveSettingButton;
    /// <summary>
    /// One-shot action run at the end of Start and then cleared, so it fires only on the next start
    /// of this screen.
    /// </summary>
    private static Action s_cbOnStart = null;

    /// <summary>
    /// Starts at the enum's default value; it seeds the music select's play type, follows the
    /// user's play-type changes and is re-read when a live starts.
    /// </summary>
    OrDef.eDIFFICULTY mbrCurrentDifficulty;
    HpMusicSelect mbrMusicSelect;
    int mbrFinishAPICount;
    /// <summary>
    /// Unit index read in Start; it selects the marathon deck that is shown, used for the live and
    /// passed to the performance dialog.
    /// </summary>
    int mbrDeckIndex;

    public void Awake()
    {
         HpLoadingManager.SetLoadingProcessOnAwake(CbInitialLoading, true);
    }

    public void Start()
    {
        ErrorCheckObject();

        liveStartButton  .OnClickUp(CbPressLiveStartButton);
        liveRetentionButton.OnClickUp ( CbPressLiveRetentionButton );
        liveSettingButton.OnClickUp(CbPressLiveSettingButton);
        performanceButton.OnClickUp ( CbPressPerformanceButton );

        // Event mode is set before asking for the unit index, so the index is read in that mode.
        HpScreenDeckEdit.SetInputParam(HpScreenDeckEdit.eSCREEN_MODE.EVENT);
        mbrDeckIndex = HpScreenDeckEdit.GetUnitIndex();

        HpUIScreenTitle.Load(transform, HpLocalizeManager.GetMessage("marathon/eventlive_title").message, null, HpDef.eSCREEN_TITLE_TYPE.TITLE_AND_HELP);
        HpUIScreenHeader.Load(transform, HpDef.eHEADER_TYPE.EVENT);

        thisScreen.OnBackKeyPressed(delegate
        {
        });

        // Needs mbrDeckIndex, so it runs only after the index has been read.
        UpdateScreenUi();

        // The live-setting parameters class uses this to reopen a dialog once this screen is back
        // up.
        if (s_cbOnStart != null)
        {
            s_cbOnStart();
            s_cbOnStart = null;
        }
    }

    private void UpdateScreenUi()
    {
        HpUserDecks userDecks = HpUserData.GetUserDecks();
        HpUserDeck deck = userDecks.marathonDecks[mbrDeckIndex];
        deckMemberList.SetDeckMemberData(deck);

        //参戦時間アイコンを配置
        CreateAppealTimeWindow();

        //ステータス表示を、旧イベライ画面の実装から流用する
        HpDeckParam param = HpScreenMarathonEvent.GetDeckTotalParam(deck);

        // The total is the sum of the three stats, e.g. 3000 vocal, 2500 dance and 2000 visual
        // show 7500.
        totalAllParamText.text = param.GetTotalAllParam().ToString();
        totalVocalText.text = param.vocalPoint.ToString();
        totalDanceText.text = param.dancePoint.ToString();
        totalVisualText.text = param.visualPoint.ToString();
    }

    /*開始時、一部の画面情報は遅延して読み込む*/
    void CbInitialLoading()
    {
        // RequestSongsAPI is handed to the BGM request as its follow-up, so the song request is
        // made from there rather than directly here.
        HpUIAudioPlayer.RequestBgm(HpUIAudioPlayer.eBGM_TYPE.SONG, RequestSongsAPI, gameObject.name);
    }
    
    void RequestSongsAPI()
    {
        // Turns the static live-level id into the event's live level, which both filters the
        // playable songs and is shown by the music select.
        int sLiveLevel = HpScreenMarathonEvent.SearchEventLiveLevel(s_LiveLevelId);             //イベントのライブレベル
        List<int> pSongIdList = CreatePlayableSongIdList(sLiveLevel);   //演奏可能な楽曲のリスト
        
        HpRequestSongAll request = new HpRequestSongAll();
        request.user_id = HpDef.GetUserID();
        request.targetType = HpDef.GetStringFromLiveType( HpDef.eLIVE_TYPE.MARATHON_EVENT );
        request.targetId = s_MarathonId;
        
        //全ての楽曲を読み込み
        HpAPIManager.ReqAPI<HpResponseSong>(HpAPIDef.eAPITYPE.SONG_GET,delegate(HpResponseSong pRes)
        {
            // mbrMusicSelect is created only here, once the song response arrives.
            mbrMusicSelect = HpMusicSelect.Load(groupLeft.transform, CbSongChanged);
            mbrMusicSelect.SetMusicList(pRes, null, HpPlayType.CreateDifficulty(mbrCurrentDifficulty), pSongIdList, UpdateLoadingProgress);
            // Keeps mbrCurrentDifficulty in step with the user's play-type choice.
            mbrMusicSelect.SetOnPlayTypeChanged((HpPlayType pPlayType) => mbrCurrentDifficulty = pPlayType.GetDifficulty());
            mbrMusicSelect.SetMusicInfoUi(HpMusicSelect.eMUSICINFO_UI_TYPE.EVENT_LIVE);
            mbrMusicSelect.SetEventLiveLevel(sLiveLevel);
            // Counts the handled song response as one of the c_PROGRESS_MAX steps.
            UpdateLoadingProgress();
        },request,null,null);
    }

    #region OnAwake() to be called from caller screen

    /// <summary>
    /// Set by the screen that opens this one, and again by the live-setting parameters before they
    /// return here.
    /// </summary>
    public static void SetMarathonId(int sMarathonId, int sLiveLevelId)
    {
        s_MarathonId = sMarathonId;
        s_LiveLevelId = sLiveLevelId;
    }
    
    public static void SetCallbackOnStart(Action callback)
    {
        s_cbOnStart = callback;
    }

    #endregion

    #region OnDestroy() to be called from child screen
    
    public static int GetPlayingMarathonId()
    {
        return s_MarathonId;
    }

    void ErrorCheckObject()
    {
    }

    //お参戦時間アイコンを作る
    void CreateAppealTimeWindow()
    {
        // When the marathon detail has no appeal time, the icon parent is hidden and no window is
        // built.
        HpResponseEventAppealTime appealTime = HpScreenMarathonEvent.GetMarathonDetail().user.marathon.appealTime;

        appealTimeParent.SetActive(appealTime != null);
        if (appealTime != null)
        {
            DateTime nowUTC = HpDef.ConvertUnixTimeToUTC(HpAPIManager.GetServerTime());
            DateTime appealTimeEndUTC = HpDef.ConvertUnixTimeToUTC(appealTime.endAt);
            // Remaining time is the end time minus the server time, both converted from Unix time;
            // e.g. an end 90 s after the server time gives 90, and a past end gives a negative
            // value.
            float remainingSeconds = (float)(appealTimeEndUTC - nowUTC).TotalSeconds;

            HpAppealTimeWindow.ShowAppealTimeWindow(appealTimeParent.transform, appealTime.totalAdditionalPercent, remainingSeconds, HpAppealTimeWindow.eWINDOW.LARGE_ONLY_TIME);
        }
    }
    
    void UpdateLoadingProgress()
    {
        // e.g. the first call shows 1 of 2; the second shows 2 of 2 and ends loading.
        mbrFinishAPICount++;
        HpLoadingManager.SetProgress(mbrFinishAPICount, c_PROGRESS_MAX);
        
        if (c_PROGRESS_MAX <= mbrFinishAPICount)
        {
            HpLoadingManager.EndLoading();
        }
    }
    #endregion

    #region PRIVATE

    

    /// <summary>
    /// リズムトリム可能な曲リストを作成
    /// </summary>
    /// <returns>演奏可能楽曲リスト</returns>
    List<int> CreatePlayableSongIdList(int sLiveLevel)
    {
        // Picks, from master data, the song ids required for this marathon at the given live
        // level; an empty result is returned as is, without sorting.
        List<int> pSongIdList = HpMasterManager.GetMasterData<HpMasterMarathonRequiringSongs>().Values
            .Where(pSongs => pSongs.marathonId == s_MarathonId && pSongs.level == sLiveLevel)
            .Select(pSong => pSong.songId) //song_idを取得
            .ToList();

        if (0 < pSongIdList.Count)
        {
            HpDef.SortSongIdListByPriority(pSongIdList, true);
        }

        return pSongIdList;
    }

    void CbPressLiveStartButton()
    {
        // Presses are ignored while a dialog is already open.
        if (HpUIManager.IsDialogExistOnScreen())
        {
            return;
        }

        HpSongSet selectedSong = mbrMusicSelect.GetCurrentSong();
        // Difficulty is re-read from the music select here rather than relying on the cached
        // field.
        mbrCurrentDifficulty = mbrMusicSelect.GetCurrentPlayType().GetDifficulty();
        
        // When assets are missing, this press only starts a download; the user must press again
        // afterwards to start the live.
        if (!selectedSong.IsAssetExistentInLocal(mbrMusicSelect.GetLiveAssetResolver()))
        {
            //ライブ用アセットバンドルの取得完了確認、画像・音声・動画・ステージ装飾データがなければダウンロード確認ダイアログを開く
            //バナー・ライブ楽曲紹介・ミュージックビデオ・リズムトリムはライブ時に必須でないのでダウンロードしない
            List<string> assetNeeded = new List<string>();
            assetNeeded.AddRange(mbrMusicSelect.GetLiveAssetResolver().ResolveDataAssets(selectedSong.sSongID));
            assetNeeded.AddRange(mbrMusicSelect.GetLiveAssetResolver().ResolveStageDecorationAssets(selectedSong.sSongID));//ステージ装飾も必要
            HpAssetDownloadRequest assetDownloadRequest = new HpMetaDataAssetDownloadRequest(typeof(HpAssetBundleMetaData), assetNeeded);
            HpDialogCommonAssetDownload.ReqDialog(new HpDialogCommonAssetDownloadParam(assetDownloadRequest, delegate (string[] pPaths){
                // After the download, the download state is refreshed and the preparation images
                // replace the download images, as CbSongChanged does when assets are local.
                mbrMusicSelect.RefreshDownloadState();
                
                for (int i = 0; i < imagesLivePrepare.Length; ++i)
                {
                    imagesLivePrepare[i].enabled = true;
                }
                
                for (int i = 0; i < imagesSongDownload.Length; ++i)
                {
                    imagesSongDownload[i].enabled = false;
                }}) 
                    { pDialogTitle = HpLocalizeManager.GetMessage("songmanagement/confirm_download_title").message, pDataName = HpLocalizeManager.GetMessage("songmanagement/song_data").message });
            return;
        }

        //モチベーション取り出し用ディクショナリ作成
        HpUserDecks userDeckInfo = HpUserData.GetUserDecks();
        HpUserDeck deck = userDeckInfo.marathonDecks[mbrDeckIndex];
        // Every deck card gets motivation 100, keyed by card id; Dictionary.Add throws if two
        // cards share an id.
        Dictionary<int, float> motivationDict = new Dictionary<int, float>();
        HpUserCard[] cards = deck.GetCards();

        for (int i = 0; i < cards.Length; i++)
        {
            motivationDict.Add(cards[i].cardId, 100);
        }

        HpScreenOmniLiveParam param = new HpScreenOmniLiveParam();
        param.eLiveDifficulty = mbrCurrentDifficulty;
        param.pCurrentSong = selectedSong.pMaster;
        param.eLiveType = HpDef.eLIVE_TYPE.MARATHON_EVENT;
        param.pUserDeck = deck;
        param.pMotivationDict = motivationDict;
        param.pUserKizunaList = HpUserData.GetUserKizunas().kizunas;
        param.sEventId = s_MarathonId;

        // Before the live starts, the result screen is given the same song and deck, the marathon
        // id and CbLiveResultAction as its next action.
        HpScreenRhythmResultGroup.SetLiveParameters(new HpRhythmResultLiveParams()
        {
            liveType = HpDef.eLIVE_TYPE.MARATHON_EVENT,
            selectedSongSet = mbrMusicSelect.GetCurrentSong(),
            deck = deck
        });
        HpScreenRhythmResultGroup.SetMarathonId(s_MarathonId);
        HpScreenDeckEdit.SetCurrentUnitIndex(HpScreenDeckEdit.eSCREEN_MODE.EVENT, mbrDeckIndex);
        HpScreenRhythmResultGroup.SetNextAction(CbLiveResultAction);
        HpDef.DeleteLivePlayingData();
        HpMarathonEventOmniLiveStarter starter = new HpMarathonEventOmniLiveStarter(param, s_MarathonId);
        HpOmniLiveStarter.StartOmniLive(starter, HpLoadingManager.eLOADTYPE.SCREEN_LIVE_PREPARATION);
    }

    /// <summary>
    /// Asks for confirmation: OK closes the dialog and goes to the marathon top, cancel only closes
    /// it. Both buttons are added before ReqDialog opens the window.
    /// </summary>
    void CbPressLiveRetentionButton()
    {
        HpDialogMessageWindow.SetTexts(
            HpLocalizeManager.GetMessage("marathon/live_join_dialog_title").message,
            HpLocalizeManager.GetMessage("marathon/live_join_dialog_body").message);

        HpDialogCommonWindowBase.AddButton(
            false,
            "common/cancel_button",
            () =>
            {
                HpDialogCommonWindowBase.Close();
            });

        HpDialogCommonWindowBase.AddButton(
            true,
            "common/ok_button",
            () =>
            {
                HpDialogCommonWindowBase.Close();
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MARATHON_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            });

        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
    }

    void CbPressLiveSettingButton()
    {
        // The setting dialog receives the marathon and live-level ids so it can restore them when
        // it returns to this screen.
        ZaldeTixSettingParamAtMarathonEventLiveTop ptr = new ZaldeTixSettingParamAtMarathonEventLiveTop(s_MarathonId,s_LiveLevelId);
        HpDialogLiveSetting.SetInputParam(ptr);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.LIVE_OPTION);
    }

    /// <summary>
    /// After a live result, goes to the appeal-time screen when an appeal time was elected, and to
    /// the marathon top otherwise.
    /// </summary>
    void CbLiveResultAction()
    {
        bool bIsElectedAppealTime = HpScreenMarathonAppealTime.IsElectedAppealTime();

        if (bIsElectedAppealTime)
        {
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EVENT_APPEAL_TIME, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            return;
        }

        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MARATHON_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// レッスンボタン
    /// </summary>
    void CbPressPerformanceButton()
    {
        // The performance list gets the same marathon deck that this screen shows.
        HpDialogPerformanceList.SetDeckDara( HpUserData.GetUserDecks().marathonDecks[ mbrDeckIndex ] );
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.PERFORMANCE_LIST);
    }

    /*ユーザーが楽曲を変えたとき*/
    void CbSongChanged(HpSongSet pSongSet)
    {
        background.sprite = pSongSet.pBackgroundSprite;
        // The background is resized to the new sprite's native size.
        background.SetNativeSize();

        // A locked song disables the start button and shows the gray-out, and an unlocked song
        // reverses that; the enabled checks mean each switch runs only when the state changes.
        if(pSongSet.bIsLocked)
        {
            if(liveStartButton.enabled)
            {
                liveStartButton.enabled = false;
                liveGrayOutImage.enabled = true;
            }
        }
        else if (!liveStartButton.enabled)
        {
            liveStartButton.enabled = true;
            liveGrayOutImage.enabled = false;
        }

        // Preparation images show when the song's live assets are local, download images when they
        // are not.
        bool bOK = pSongSet.IsAssetExistentInLocal(mbrMusicSelect.GetLiveAssetResolver());

        for (int i = 0; i < imagesLivePrepare.Length; ++i)
        {
            imagesLivePrepare[i].enabled = bOK;
        }

        for (int i = 0; i < imagesSongDownload.Length; ++i)
        {
            imagesSongDownload[i].enabled = !bOK;
        }
    }
    #endregion
}
