/*
 * Loads everything the party-live screens need through a small state machine. The loading manager
 * drives it by calling CbLoading on each loading update. The order is fixed: end the work via API,
 * request the party-live entry, stop if an auto-live interruption exists, request the song list,
 * build the music selector, then end loading. Each request state moves to WAIT, and the API
 * callbacks move the state on. Progress counts three API responses and one image load against a
 * total of four. InitializeData also restores a song and a difficulty saved under "CYCLE_LIVE_TOP"
 * and deletes them after reading, so the restore happens once.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// パーティーライブ楽曲選択データ クラス
/// </summary>
public class HpScreenCyclePartyLiveDataManager
{
    /// <summary>
    /// Must match the number of requests that call CountFinishedAPI, since the move to
    /// LOAD_MUSIC_SELECT waits for this count.
    /// </summary>
    private const int c_API_NUM = 3;
    private const int c_LOADING_NUM = 1;

    /// <summary>
    /// 呼び出しが完了したAPIの回数
    /// </summary>
    private int mbrFinishedAPINum;
    /// <summary>
    /// 完了したローディング回数（画像読込
    /// </summary>
    private int mbrFinishedLoadingNum;

    /// <summary>
    /// ローディング状態
    /// </summary>
    private eLOADSTATE mbrLoadState;

    private enum eLOADSTATE
    {
        REQ_WORK_END,
        REQ_PARTY_LIVE_ENTRY,
        CHECK_AUTO_LIVE_INTERRUPTION,
        REQ_SONGS,
        LOAD_MUSIC_SELECT,
        /// <summary>
        /// Holds the machine still until a callback assigns the next state.
        /// </summary>
        WAIT,
        END
    }

    /// <summary>
    /// パーティーライブエントリーレスポンス
    /// </summary>
    public HpResponseCyclePartyLiveEntry resCyclePartyLiveEntry;

    /// <summary>
    /// パーティーライブ楽曲レスポンス
    /// </summary>
    public HpResponseSong resPartyLiveSongs;

    /// <summary>
    /// ワーク終了レスポンス
    /// </summary>
    public HpResponseWorkEnd resWorkEnd;

    /// <summary>
    /// HpMusicSelect クラスタイプ
    /// </summary>
    public HpMusicSelect musicSelect;

    //次のシーンに進めるパフォーマンスデータ
    /// <summary>
    /// 選択された楽曲親クラス
    /// </summary>
    public HpSongSet selectedSongSet;

    /// <summary>
    /// 選択された難易度
    /// </summary>
    public OrDef.eDIFFICULTY selectedSongDiffculty;

    /// <summary>
    /// 最後に選択された難易度
    /// </summary>
    static OrDef.eDIFFICULTY s_eCurrentDifficulty = OrDef.eDIFFICULTY.DEBUT;

    /// <summary>
    /// ローカルデータから色々なデータを初期化する
    /// </summary>
    public void InitializeData()
    {
        mbrFinishedAPINum = 0;
        mbrFinishedLoadingNum = 0;
        mbrLoadState = eLOADSTATE.REQ_WORK_END;
        // Registers CbLoading so the loading manager calls it repeatedly until EndLoading.
        HpLoadingManager.SetLoadingProcessOnAwake(CbLoading, false);
        HpLoadingManager.ShowProgress(true);

        //--
        //保存された楽曲IDを復元
        int songId = HpLocalDataManager.Get("SELECTED_SONG_ID", -1, "CYCLE_LIVE_TOP");
        // -1 means nothing was saved. The set built here holds only the ID, and LoadMusicSelect
        // later matches it against the song list.
        if (songId != -1)
        {
            this.selectedSongSet = new HpSongSet(songId);
        }
        HpLocalDataManager.Delete("SELECTED_SONG_ID", "CYCLE_LIVE_TOP");

        //保存された難易度を復元
        int songDifficulty = HpLocalDataManager.Get("SELECTED_SONG_DIFFICULTY", -1, "CYCLE_LIVE_TOP");
        if (songDifficulty != -1)
        {
            this.selectedSongDiffculty = (OrDef.eDIFFICULTY)songDifficulty;
        }
        else
        {
            // Falls back to the difficulty last picked in this session, kept in
            // s_eCurrentDifficulty, which starts as DEBUT.
            this.selectedSongDiffculty = s_eCurrentDifficulty;
        }
        HpLocalDataManager.Delete("SELECTED_SONG_DIFFICULTY", "CYCLE_LIVE_TOP");

        HpLocalDataManager.Save("CYCLE_LIVE_TOP");
    }

    /// <summary>
    /// メモリ内に保持している難易度を初期化する
    /// </summary>
    public static void CacheClear()
    {
        s_eCurrentDifficulty = OrDef.eDIFFICULTY.DEBUT;
    }
    
    /// <summary>
    /// ローディング中に毎回呼ばれるコールバック
    /// </summary>
    private void CbLoading()
    {
        // For example, after the work-end and entry responses the bar shows 2 of 4. It reaches 4
        // of 4 only after the event image has loaded.
        HpLoadingManager.SetProgress((mbrFinishedAPINum + mbrFinishedLoadingNum),
            c_API_NUM + c_LOADING_NUM);
        
        switch (mbrLoadState)
        {
            case eLOADSTATE.WAIT:
                break;

            case eLOADSTATE.REQ_WORK_END:
                RequestWorkEnd();
                mbrLoadState = eLOADSTATE.WAIT;
                break;

            case eLOADSTATE.REQ_PARTY_LIVE_ENTRY:
                RequestPartyLiveEntry();
                mbrLoadState = eLOADSTATE.WAIT;
                break;

            case eLOADSTATE.CHECK_AUTO_LIVE_INTERRUPTION:
                // 中断データがある場合はオートライブ画面へ遷移して、先へ進めない
                if (HpScreenCycleAutoLiveDataStore.HasInterruptionData())
                {
                    // The state is not advanced in this branch, so no song request is made while
                    // interruption data exists.
                    HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.CYCLE_AUTO_LIVE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
                }
                else
                {
                    mbrLoadState = eLOADSTATE.REQ_SONGS;
                }
                break;

            case eLOADSTATE.REQ_SONGS:
                RequestSongs();
                mbrLoadState = eLOADSTATE.WAIT;
                break;

            case eLOADSTATE.LOAD_MUSIC_SELECT:
                // The selector is built only after the song BGM request calls back.
                HpUIAudioPlayer.RequestBgm(HpUIAudioPlayer.eBGM_TYPE.SONG, () =>
                {
                    LoadMusicSelect();
                }, this.GetType().Name);

                mbrLoadState = eLOADSTATE.WAIT;
                break;

            case eLOADSTATE.END:
                HpLoadingManager.EndLoading();
                break;
        }
    }

    /// <summary>
    /// HpRequestWorkEndAPIリクエスト　復帰時
    /// </summary>
    private void RequestWorkEnd()
    {
        // Reads the work-end request stored in the group's statics, so SetInputParam has to be
        // called before loading starts.
        HpRequestWorkEnd request = HpScreenCycleLiveTopGroup.s_RequestWorkEnd;

        HpAPIManager.ReqAPI<HpResponseWorkEnd>(HpAPIDef.eAPITYPE.CYCLE_WORK_END,
            (response) =>
            {
                this.resWorkEnd = response;
                mbrLoadState = eLOADSTATE.REQ_PARTY_LIVE_ENTRY;
                CountFinishedAPI();
            },
            request);
    }

    /// <summary>
    /// パーティーライブエントリーAPIリクエスト
    /// </summary>
    private void RequestPartyLiveEntry()
    {
        HpRequestCycleGeneric request = new HpRequestCycleGeneric();

        HpCycleEventData cycleData = (HpCycleEventData)HpEventContainer.I.GetInSessionEvent();
        request.user_id = HpDef.GetUserID();
        request.cycleId = cycleData.GetId();

        HpAPIManager.ReqAPI<HpResponseCyclePartyLiveEntry>(HpAPIDef.eAPITYPE.CYCLE_PARTY_LIVE_ENTRY,
            (response) =>
            {
                this.resCyclePartyLiveEntry = response;

                // Supporters are sorted as soon as the response arrives, before other code reads
                // them.
                this.resCyclePartyLiveEntry.SortSupportersByType();

                mbrLoadState = eLOADSTATE.CHECK_AUTO_LIVE_INTERRUPTION;
                CountFinishedAPI();
            },
            request);
    }

    /// <summary>
    /// ライブ楽曲の全てリクエスト
    /// </summary>
    private void RequestSongs()
    {
        HpCycleEventData cycleEvent = (HpCycleEventData)HpEventContainer.I.GetInSessionEvent();
        HpRequestSongAll request = new HpRequestSongAll();
        request.user_id = HpDef.GetUserID();
        request.targetType = HpDef.GetStringFromLiveType(HpDef.eLIVE_TYPE.CYCLE_EVENT);
        request.targetId = cycleEvent.GetId();
        HpAPIManager.ReqAPI<HpResponseSong>(HpAPIDef.eAPITYPE.SONG_GET,
            (pRes) =>
            {
                // This callback sets no state itself. Reaching the third count in CountFinishedAPI
                // is what moves loading to LOAD_MUSIC_SELECT.
                resPartyLiveSongs = pRes;
                CountFinishedAPI();
            },
            request);
    }

    /// <summary>
    /// API完了時に呼ばれ、全て完了したら楽曲選択の読込へ進む
    /// </summary>
    private void CountFinishedAPI()
    {
        this.mbrFinishedAPINum += 1;

        // For example, work end makes 1 and entry makes 2, and each of those callbacks sets its
        // own next state. The songs response makes 3 and triggers the move.
        if (this.mbrFinishedAPINum >= c_API_NUM)
        {
            mbrLoadState = eLOADSTATE.LOAD_MUSIC_SELECT;
        }
    }

    private void LoadMusicSelect()
    {
        //楽曲リストを読み込む
        HpSongSet selectedSongSet = null;
        if (this.selectedSongSet != null)
        {
            // The restored song is kept only if its ID is still in this event's song list. A full
            // set is then built from its song info.
            HpResponseSongInfo a = resPartyLiveSongs.songs.FirstOrDefault(arg => arg.id == this.selectedSongSet.sSongID);
            if (a != null)
            {
                selectedSongSet = new HpSongSet(a);
            }
        }

        // 指定楽曲指定がない・選択楽曲が除外楽曲に指定されていた場合、選択リストの選択データインデックスを調整
        if (selectedSongSet == null)
        {
            // 優先楽曲の一番前を選択
            var defaultIndex = resPartyLiveSongs.songs.FindIndex(s => s.IsEventPickupSong() == true);
            // Without any pickup song the first song is chosen, which assumes the list holds at
            // least one song.
            if (defaultIndex == -1)
            {
                defaultIndex = 0;
            }

            // 選択楽曲を作る
            selectedSongSet = new HpSongSet(resPartyLiveSongs.songs[defaultIndex]);
        }

        var songIdList = resPartyLiveSongs.songs.Select(s => s.id).ToList();

        // 再生順を設定（ピックアップ楽曲、新曲、その他）
        if (songIdList.Count > 0)
        {
            HpDef.SortSongIdListByPriority(songIdList, true);
        }

        //曲リスト情報を作る
        musicSelect = HpMusicSelect.Load(HpScreenCycleLiveTopGroup.I.transform, null);
        // Every play-type change updates the static difficulty. InitializeData falls back to it
        // the next time no difficulty was saved.
        musicSelect.SetOnPlayTypeChanged((pPlayType) =>
        {
            s_eCurrentDifficulty = pPlayType.GetDifficulty();
        });

        // When the list is set, the chosen song's background loads first, then the event image
        // replaces it. Only then is the image load counted and END reached.
        musicSelect.SetMusicList(resPartyLiveSongs, selectedSongSet, HpPlayType.CreateDifficulty(this.selectedSongDiffculty), songIdList,() =>
        {
            selectedSongSet.LoadBGSprite((pSprite) =>
            {
                //曲に応じた背景を設定
                HpScreenCycleLiveTopGroup.I.SetBackgroundImage(pSprite);
                // The selector stays hidden until the song-select screen's LoadMusicSelect
                // reactivates and reparents it.
                musicSelect.gameObject.SetActive(false);

                //イベントの背景画像を取得する
                string eventImagePath = HpScreenCycleLiveTopGroup.I.GetCurrentCycleEvent().GetCycleData().eventImagePath;

                HpSpriteManager.RequestSprite(eventImagePath, sprite =>
                {
                    HpScreenCycleLiveTopGroup.I.SetBackgroundImage(sprite);

                    // Counting this load brings progress to 4 of 4 before END calls EndLoading.
                    mbrFinishedLoadingNum += 1;
                    mbrLoadState = eLOADSTATE.END;
                });
            });
        });
    }
}
