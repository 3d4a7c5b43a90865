/*
 * Runs the song-selection step of the cycle event's party live. It shows the chosen deck, its
 * event-time stat totals and any active appeal-time bonus, and it hosts the shared music selector.
 * A song choice leads either to an asset download or to a switch to the pre-live screen. Start
 * wires the three buttons, builds the title, header, menu and totals, and asks for the song BGM.
 * Only when that request calls back does LoadMusicSelect take over the selector that the group's
 * data manager built during loading. After that, CbSongChanged keeps the start button, the
 * gray-out image and the two image sets matched to the current song's lock and download state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// HpScreenCycleLiveSongSelectクラス
/// </summary>
public class HpScreenCycleLiveSongSelect : MonoBehaviour
{
    [Header("Appeal Icon")]
    /// <summary>
    /// アピールアイコンの親
    /// </summary>
    public GameObject appealTimeParent;

    [Header("Deck Status")]
    /// <summary>
    /// デッキの総合アピール値
    /// </summary>
    public Text totalAllParamText;

    /// <summary>
    /// デッキのボーカル値
    /// </summary>
    public Text totalVocalText;

    /// <summary>
    /// デッキのダンス値
    /// </summary>
    public Text totalDanceText;

    /// <summary>
    /// デッキのビジュアル値
    /// </summary>
    public Text totalVisualText;

    [Header("Other UI")]
    public GameObject groupLeft;

    /// <summary>
    /// デッキ一覧
    /// </summary>
    public HpDeckMemberIconList deckMemberList;

    public Image liveGrayOutImage;

    /// <summary>
    /// ライブ開始ボタン
    /// </summary>
    public HpButtonEX liveStartButton;

    /// <summary>
    /// 公演ボタン
    /// </summary>
    public HpButtonEX performanceButton;

    /// <summary>
    /// 設定ボタン
    /// </summary>
    public HpButtonEX liveSettingButton;

    /// <summary>
    /// ライブ開始ボタンと連動した有効化 / 無効化を行いたいImage
    /// </summary>
    public Image[] imagesLivePrepare;

    /// <summary>
    /// 楽曲一覧ボタンと連動した有効化 / 無効化を行いたいImage
    /// </summary>
    public Image[] imagesSongDownload;

    /// <summary>
    /// Null until LoadMusicSelect runs after the BGM request calls back, and the start button
    /// handler returns early while it is still null.
    /// </summary>
    private HpMusicSelect mbrMusicSelect;

    /// <summary>
    /// 選択されたデッキの番号
    /// </summary>
    private int mbrDeckIndex;

    //--------------------------------------------------
    //開始時コールバック
    private static System.Action s_cbOnStart = null;

    public void Start()
    {
        ErrorCheckObject();

        // Buttons are bound before anything else loads, but the start handler guards against taps
        // that arrive before the selector exists.
        this.performanceButton
            .OnClickUp(this.CbPressPerformanceButton);
        
        this.liveStartButton
            .OnClickUp(this.CbPressLiveStartButton);

        this.liveSettingButton
            .OnClickUp(this.CbPressLiveSettingButton);

        //--
        //楽曲一覧の取得を開始する
        HpUIAudioPlayer.RequestBgm(HpUIAudioPlayer.eBGM_TYPE.SONG, LoadMusicSelect, base.gameObject.name);

        //--
        //デッキ編集画面の入力パラメータ設定
        HpScreenDeckEdit.SetInputParam(HpScreenDeckEdit.eSCREEN_MODE.EVENT);

        // The deck index has to be copied from the group's statics before UpdateScreenUi runs. The
        // performance button reads it too, so it must be set before that button can be pressed.
        mbrDeckIndex = HpScreenCycleLiveTopGroup.s_DeckIndex;
        
        HpUIScreenTitle.Load(this.transform, HpLocalizeManager.GetMessage("cycle/party_live_top").message, null, HpDef.eSCREEN_TITLE_TYPE.TITLE_AND_HELP);
        // When the header navigates away, the group is told to open screen 1 (SONGLIST in
        // eSCREENTYPE order) the next time it wakes. Only after that does the header's own screen
        // request run.
        HpUIScreenHeader.Load(this.transform, HpDef.eHEADER_TYPE.EVENT, pCbReqScreen => { HpScreenCycleLiveTopGroup.EnableSwitchScreen(true, 1); pCbReqScreen(); });
        HpGlobalMenu.Load(this.transform, null);
        UpdateScreenUi();

        {
            var temp = s_cbOnStart;
            if(null != temp)
            {
                temp();
                s_cbOnStart = null;   // 一回発火したら維持しない。
            }
        }
    }

    /// <summary>
    /// 画面UIの更新
    /// </summary>
    private void UpdateScreenUi()
    {
        HpUserDecks userDecks = HpUserData.GetUserDecks();
        // Assumes mbrDeckIndex is a valid index into marathonDecks; no range check is made here.
        HpUserDeck userDeck = userDecks.marathonDecks[mbrDeckIndex];

        //デッキメンバーとアピールアイコンの表示
        this.deckMemberList.SetDeckMemberDataAndMotivations(userDeck, HpScreenCycleLiveTopGroup.s_MotivationList);
        this.CreateAppealTimeWindow(this.appealTimeParent.transform);

        //集計
        int totalVocal = 0;
        int totalDance = 0;
        int totalVisual = 0;
        HpUserCard[] cards = userDeck.GetCards();
        Dictionary<int, HpMasterCard> masterCardData = HpMasterManager.GetMasterDataCard();
        // Empty slots and cards missing from master data add nothing. For example, two valid cards
        // with vocal 1200 and 800 plus one empty slot give totalVocal 2000.
        for (var i = 0; i < cards.Length; ++i)
        {
            HpUserCard card = cards[i];
            //nullじゃなくてマスタデータが存在してたら
            if (card != null && masterCardData.ContainsKey(card.cardId))
            {
                //イベント中のステータスで集計する
                HpDef.eCARD_STATUS remarksBuffCalcStatus = HpDef.eCARD_STATUS.EVENT;

                var vocal = card.GetVocal(remarksBuffCalcStatus);
                var dance = card.GetDance(remarksBuffCalcStatus);
                var visual = card.GetVisual(remarksBuffCalcStatus);
                totalVocal += vocal;
                totalDance += dance;
                totalVisual += visual;
            }
        }

        // 表示
        this.totalAllParamText.text = (totalVocal + totalDance + totalVisual).ToString();
        this.totalVocalText.text = totalVocal.ToString();
        this.totalDanceText.text = totalDance.ToString();
        this.totalVisualText.text = totalVisual.ToString();
    }

    private void LoadMusicSelect()
    {
        //--
        //楽曲選択UIを配置する
        mbrMusicSelect = HpScreenCycleLiveTopGroup.I.dataManager.musicSelect;
        // The data manager left the selector inactive under the group's transform. Passing false
        // to SetParent keeps its local layout when it moves under groupLeft.
        mbrMusicSelect.gameObject.SetActive(true);
        mbrMusicSelect.transform.SetParent(this.groupLeft.transform, false);
        // This callback is what later drives the start button, the gray-out image and the
        // download-state images.
        mbrMusicSelect.SetOnSongChanged(CbSongChanged);
        mbrMusicSelect.SetMusicInfoUi(HpMusicSelect.eMUSICINFO_UI_TYPE.EVENT_LIVE);

        mbrMusicSelect.SetEventLiveLevel(HpScreenCycleLiveTopGroup.s_LiveLevel);
    }

    private void ErrorCheckObject()
    {
    }

    private void CreateAppealTimeWindow(Transform pParent)
    {
        HpResponseEventLimitedAppealTime liveAppealTimeData = HpScreenCycleLiveTopGroup.I.GetCurrentCycleEvent().GetDetail().cycle.appealTime;
        // The window is shown only when the event has appeal-time data and its end time still
        // leaves time remaining. The pattern binds remainTime so it can be passed on as seconds.
        if
        (
            liveAppealTimeData != null &&
            HpDef.RemainingTime(liveAppealTimeData.endAt) is System.TimeSpan remainTime &&
            HpDef.IsRemaining(remainTime)
        )
        {
            HpAppealTimeWindow appealWindow = HpAppealTimeWindow.ShowAppealTimeWindow(pParent, liveAppealTimeData.totalAdditionalPercent, remainTime.TotalSeconds, HpAppealTimeWindow.eWINDOW.LARGE_TIME_AND_COUNT);
            // Also shows how many more lives the bonus applies to.
            appealWindow.SetLimitCount(liveAppealTimeData.remainLiveCount);
        }
    }

    /// <summary>
    /// 再生可能な楽曲IDリストを作成
    /// </summary>
    private List<int> CreatePlayableSongIdList()
    {
        var songIdList = HpScreenCycleLiveTopGroup.I.dataManager.resPartyLiveSongs.songs.Select(s => s.id).ToList();

        // ピックアップ楽曲、新曲、それ以外で優先度つけられるようになっている
        if (songIdList.Count > 0)
        {
            HpDef.SortSongIdListByPriority(songIdList, true);
        }

        return songIdList;
    }

    //--
    //各種ボタンに対するコールバック
    private void CbPressLiveStartButton()
    {
        // Taps are ignored while a dialog is open or before the selector exists, so no partial
        // selection is stored.
        if (HpUIManager.IsDialogExistOnScreen() == true)
        {
            //ダイアログ起動中は処理しない
            return;
        }

        if (mbrMusicSelect == null)
        {
            return;
        }

        //--
        //ライブ開始時に必要なデータを保存する
        HpScreenCycleLiveTopGroup.I.dataManager.selectedSongSet = mbrMusicSelect.GetCurrentSong();
        HpScreenCycleLiveTopGroup.I.dataManager.selectedSongDiffculty = mbrMusicSelect.GetCurrentPlayType().GetDifficulty();

        var songSet = mbrMusicSelect.GetCurrentSong();  // ダウンロード状況のある楽曲SongSetで直接処理。
        var assetResolver = mbrMusicSelect.GetLiveAssetResolver();
        // When assets are missing, this tap only offers a download. The player presses start again
        // once it is done.
        if ( false == songSet.IsAssetExistentInLocal(assetResolver) )
        {
            //--
            // ライブ実行に必要なデータアセットとステージ装飾アセットのダウンロードリクエスト
            var pathes = new List<string>();
            // Data assets and stage decoration assets for the song go into one path list, so a
            // single dialog downloads both.
            pathes.AddRange( assetResolver.ResolveDataAssets(songSet.sSongID) );
            pathes.AddRange( assetResolver.ResolveStageDecorationAssets(songSet.sSongID));

            var request = new HpMetaDataAssetDownloadRequest(typeof(HpAssetBundleMetaData), pathes);    // metaData指定版
            var dialogParam = new HpDialogCommonAssetDownloadParam( request,
            pPaths =>
            {
                //--
                // 曲リストのダウンロード状態を取り直し
                mbrMusicSelect.RefreshDownloadState();

                foreach(var image in imagesLivePrepare)
                {
                    image.enabled = true;
                }
                
                foreach(var image in imagesSongDownload)
                {
                    image.enabled = false;
                }
            })
            {
                pDialogTitle = HpLocalizeManager.GetMessage("songmanagement/confirm_download_title").message,  
                pDataName = HpLocalizeManager.GetMessage("songmanagement/song_data").message
            };
            HpDialogCommonAssetDownload.ReqDialog(dialogParam);

            return;
        }

        // ライブ前画面へ切り替える
        HpScreenCycleLiveTopGroup.I.SetCurrentScreen(HpScreenCycleLiveTopGroup.eSCREENTYPE.LIVETOP);
        // Song information on the pre-live screen is refreshed from the values just stored, before
        // it is switched in.
        HpScreenPartyLiveTop.I.UpdateSongInformation();
        HpScreenCycleLiveTopGroup.I.switchList.SwitchScreen((int)HpScreenCycleLiveTopGroup.I.GetCurrentScreen());
    }

    private void CbPressLiveSettingButton()
    {
        var param = new ZaldeTixSettingParamAtPartyLive();
        // The parameter is handed over before the dialog is requested so the dialog can read it
        // when it opens.
        HpDialogLiveSetting.SetInputParam(param);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.LIVE_OPTION);
    }

    private void CbPressPerformanceButton()
    {
        // Uses the same deck index as the stat totals, so the dialog works on the deck shown on
        // this screen.
        HpDialogPerformanceList.SetDeckDara(HpUserData.GetUserDecks().marathonDecks[mbrDeckIndex]);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.PERFORMANCE_LIST);
    }

    private void CbSongChanged(HpSongSet pSongSet)
    {
        // 背景画像を設定
        HpScreenCycleLiveTopGroup.I.SetBackgroundImage(pSongSet.pBackgroundSprite);

        // Each branch changes state only when the button differs from the wanted state, and the
        // gray-out image is always set opposite to the button.
        if (pSongSet.bIsLocked)
        {
            //ロックされている楽曲の場合、ライブ開始ボタンを無効化
            if (liveStartButton.enabled)
            {
                liveStartButton.enabled = false;
                liveGrayOutImage.enabled = true;
            }
        }
        else
        {
            //ロックされていない楽曲の場合、ライブ開始ボタンを有効化
            if (!liveStartButton.enabled)
            {
                liveStartButton.enabled = true;
                liveGrayOutImage.enabled = false;
            }
        }

        // Images tied to live preparation show only when the song's assets are local, and the
        // download images show only when they are not.
        var exists = pSongSet.IsAssetExistentInLocal(mbrMusicSelect.GetLiveAssetResolver());

        foreach(Image image in imagesLivePrepare)
        {
            image.enabled = exists;
        }

        foreach(Image image in imagesSongDownload)
        {
            image.enabled = !exists;
        }

    }
}
