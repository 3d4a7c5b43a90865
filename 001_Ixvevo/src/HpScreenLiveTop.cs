/*
 * Runs the live selection screen for a quest. Awake reads the deck, quest and idol and kizuna
 * models from local work-group storage, sets the static I, and registers cbInitialLoading with the
 * loading manager. That process walks a loading state machine: each pending request sets WAIT, and
 * its response callback sets the next step. The songs response builds the music selector, whose
 * ready callback sets END, and END finishes loading once the UI manager is idle. Start wires the
 * buttons and fills in the stat totals. The LIVE button either opens an asset download dialog or
 * saves the chosen song and difficulty in statics and starts the live, registering a result
 * handler that leads to a charageki or produce select screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class HpScreenLiveTop : MonoBehaviour
{
    /// <summary>
    /// Title text passed to HpUIScreenTitle.Load.
    /// </summary>
    public const string c_SCREEN_TITLE = "ライブ　トップ";
    /// <summary>
    /// Whenever the tutorial is active, this song is forced as the default selection, overriding
    /// any mission-based choice.
    /// </summary>
    private const int c_TUTORIAL_SONG_ID = 17;

    /// <summary>
    /// Static, so the last song survives the screen being destroyed and rebuilt; RequestSongsAPI
    /// uses it as the default selection.
    /// </summary>
    static HpSongSet s_pCurrentSongSet;                     // 現在選択中の楽曲
    /// <summary>
    /// Static as well; it is updated when the play type changes and when LIVE is pressed.
    /// </summary>
    static OrDef.eDIFFICULTY s_eCurrentDifficulty;          // 現在選択中の難易度

    /// <summary>
    /// Loading starts at the tutorial step; cbInitialLoading walks REQUEST_TUTORIAL_STATE,
    /// REQUEST_WORK_END, REQUEST_QUEST, REQUEST_SONGS and END, parking in WAIT while a request is
    /// pending.
    /// </summary>
    private eLOADING_STATE mbrLoadingState = eLOADING_STATE.REQUEST_TUTORIAL_STATE;
    /// <summary>
    /// Stays -1 until Awake reads it; it is used as the song request target, the mission filter and
    /// the result handler's quest.
    /// </summary>
    private int mbrQuestId = -1;
    /// <summary>
    /// Handed to HpScreenDeckEdit.SetCurrentUnitIndex so that deck editing returns to this deck.
    /// </summary>
    private int mbrDeckIndex = -1;
    /// <summary>
    /// One-shot callback set by SetCallbackOnStart, run and cleared at the end of Start.
    /// </summary>
    private static Action s_cbOnStart;

    public HpScreen thisScreen;
    public HpCenteredList unitUIList;
    public HpButton btnLIVE;
    public HpButtonEX btnPerformace;
    public HpButtonEX btnMenu;
    public HpButtonEX btnLiveSetting;
    public Image[] imagesLivePrepare;
    public Image[] imagesSongDownload;
    public Image imgLiveGrayOut;
    public Text V_Total;
    public Text V_Total_VO;
    public Text V_Total_DA;
    public Text V_Total_VI;
    public GameObject groupLeft;
    public HpScreenTutorialLiveTop tutorialManager;

    HpMusicSelect mbrMusicSelect;
    HpUIScreenTitle mbrScreenTitle;
    HpUIScreenHeader mbrScreenHeader;

    /// <summary>
    /// Maps card id to motivation; it is built from the work-end response, or from null when the
    /// work was already completed, and it is passed to the live.
    /// </summary>
    Dictionary<int, float> mbrMotivationDict;

    HpUserDeck mbrUserDeck;
    HpWorkPartIdolModel[] mbrIdolModels;
    HpWorkPartKizunaModels mbrKizunaModels;

    /// <summary>
    /// Assigned in Awake and cleared in OnDestroy.
    /// </summary>
    public static HpScreenLiveTop I = null;

    public void Awake()
    {
        // ロード
        HpWorkPartInputParam pInputParam = HpScreenWorkGroup.LoadInputParamByLocal();
        // Every value here comes from local work-group storage, before the loading state machine
        // begins.
        mbrDeckIndex = pInputParam.FindUserDeckIndex();
        mbrUserDeck = pInputParam.FindUserDeck();
        mbrQuestId = pInputParam.MakeQuestInfo().GetQuestId();
        mbrIdolModels = HpScreenWorkGroup.LoadIdolModelsByLocal();
        mbrKizunaModels = HpScreenWorkGroup.LoadKizunaModelsByLocal();

        I = this;
        // cbInitialLoading is written to be called over and over; in WAIT it does nothing until a
        // callback chooses the next step.
        HpLoadingManager.SetLoadingProcessOnAwake(cbInitialLoading, false);
    }

    public void OnDestroy()
    {
        // Releases the input barrier that the LIVE button turns on, and hides the background that
        // cbSongChanged shows.
        HpUIManager.EnableTopBarrier(false);
        HpCommonBgManager.I.HideImageBackground();
        I = null;
    }


    /// <summary>
    /// 初期処理
    /// </summary>
    public void Start()
    {
        // エラーチェック
        ErrorCheck();

        // 追加した音声をアンロード
        HpUIAudioPlayer.UnloadAllVoice();

        // UI更新
        UpdateGUI();

        // チュートリアルだった場合、SDボイスが再生されるため最後に処理
        tutorialManager.TutorialCheck();

        // 開始時コールバック
        if (s_cbOnStart != null)
        {
            // Cleared after the call so the callback runs for one Start only.
            s_cbOnStart();
            s_cbOnStart = null;
        }
    }

    /// <summary>
    /// エラーチェック
    /// </summary>
    void ErrorCheck()
    {
    }

    /// <summary>
    /// Vo, Da, Viの合計を出力
    /// </summary>
    /// <param name="sOutVo"></param>
    /// <param name="sOutDa"></param>
    /// <param name="sOutVi"></param>
    void ComputeTotalVoDaVi( out int sOutVo, out int sOutDa, out int sOutVi )
    {
        // Totals start at zero, so an empty deck shows 0 in every field.
        sOutVo = 0;
        sOutDa = 0;
        sOutVi = 0;

        // Each card's stats are calculated at the card's current level.
        foreach ( HpUserCard pCard in mbrUserDeck.GetCards() )
        {
            sOutVo += pCard.CalculateVocal( pCard.level );
            sOutDa += pCard.CalculateDance( pCard.level );
            sOutVi += pCard.CalculateVisual( pCard.level );
        }
    }

    /// <summary>
    /// UIを更新
    /// </summary>
    void UpdateGUI()
    {
        mbrScreenTitle = HpUIScreenTitle.Load( transform, c_SCREEN_TITLE, null, HpDef.eSCREEN_TITLE_TYPE.STANDARD );
        mbrScreenTitle.SetBackButtonActive( false );

        // ボタンイベントを登録
        thisScreen.OnBackKeyPressed( delegate
        {
            // 確認ダイアログ
            HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.WORK_MENU, null, true );
        });

        // ボタンイベントを登録
        btnMenu.OnClickUp( delegate
        {
            // 確認ダイアログ
            HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.WORK_MENU, null, true );
        }
        );

        // ボタンイベントを登録
        btnLiveSetting.OnClickUp( delegate
        {
            //ライブ時の初期パラメータ
            ZaldeTixSettingParamAtLiveTop pParam = new ZaldeTixSettingParamAtLiveTop();
            // ダイアログに情報をセットする
            HpDialogLiveSetting.SetInputParam( pParam );

            // Each click hands the settings dialog a newly created parameter object.
            HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.LIVE_OPTION, null, true );
        }
        );

        // デッキ編集からの帰還用記録
        HpScreenDeckEdit.SetCurrentUnitIndex( HpScreenDeckEdit.eSCREEN_MODE.NORMAL, mbrDeckIndex );

        // ユニット
        unitUIList.itemNum = 5;
        // Creates five unit entries.
        unitUIList.Create();

        // ヘッダ
        mbrScreenHeader = HpUIScreenHeader.Load( transform, HpDef.eHEADER_TYPE.STANDARD, null );


        int pVo, pDa, pVi;
        ComputeTotalVoDaVi( out pVo, out pDa, out pVi );

        // The total is the sum of the three stats, for example Vo 1200, Da 900 and Vi 1000 give
        // 3100.
        V_Total.text = (pVo + pDa + pVi).ToString();
        V_Total_VO.text = pVo.ToString();
        V_Total_DA.text = pDa.ToString();
        V_Total_VI.text = pVi.ToString();




        // LIVEボタン
        btnLIVE.OnClickUp( delegate
            {
                // Outside the tutorial, a song whose live assets are not all stored locally opens
                // the download dialog instead of starting the live.
                if ( !HpTutorialManager.IsInTutorial() &&  // チュートリアル中はDLチェックスキップ
                     !s_pCurrentSongSet.IsAssetExistentInLocal( mbrMusicSelect.GetLiveAssetResolver() ) )
                {
                    List<string> pAssetPaths = new List<string>();
                    // The song's data assets and stage decoration assets are requested together in
                    // one download.
                    pAssetPaths.AddRange( mbrMusicSelect.GetLiveAssetResolver().ResolveDataAssets( s_pCurrentSongSet.sSongID ) );
                    pAssetPaths.AddRange( mbrMusicSelect.GetLiveAssetResolver().ResolveStageDecorationAssets( s_pCurrentSongSet.sSongID ) );
                    HpAssetDownloadRequest pRequest = new HpMetaDataAssetDownloadRequest( typeof( HpAssetBundleMetaData ), pAssetPaths );
                    HpDialogCommonAssetDownload.ReqDialog( new HpDialogCommonAssetDownloadParam( pRequest, delegate( string[] pPaths )
                    {
                        // After the download, the selector's download state is refreshed and the
                        // prepare images replace the download images, matching what cbSongChanged
                        // shows for a downloaded song.
                        mbrMusicSelect.RefreshDownloadState();
                        for ( int i = 0; i < imagesLivePrepare.Length; ++i )
                        {
                            imagesLivePrepare[i].enabled = true;
                        }
                        for ( int i = 0; i < imagesSongDownload.Length; ++i )
                        {
                            imagesSongDownload[i].enabled = false;
                        }
                    } )
                    {
                        // The dialog title and data name are localized messages set through the
                        // object initializer.
                        pDialogTitle = HpLocalizeManager.GetMessage( "songmanagement/confirm_download_title" ).message,
                        pDataName = HpLocalizeManager.GetMessage( "songmanagement/song_data" ).message,
                    } );
                }
                else
                {
                    // Blocks further input while the live is being started; OnDestroy turns the
                    // barrier off again.
                    HpUIManager.EnableTopBarrier( true );
                    {
                        // 現在データを保持
                        s_pCurrentSongSet = mbrMusicSelect.GetCurrentSong();
                        // Together with the song above, this is saved in a static so the next
                        // visit preselects it, unless a mission or the tutorial overrides the
                        // song.
                        s_eCurrentDifficulty = mbrMusicSelect.GetCurrentPlayType().GetDifficulty();

                        //ライブを開始させる
                        HpScreenOmniLiveParam pParam = new HpScreenOmniLiveParam();

                        pParam.eLiveDifficulty = s_eCurrentDifficulty;
                        pParam.pCurrentSong = s_pCurrentSongSet.pMaster;

                        pParam.eLiveType = HpDef.eLIVE_TYPE.STANDARD;
                        pParam.pMotivationDict = mbrMotivationDict;
                        // Reloads the kizuna models from local storage and maps each one to its
                        // user kizuna.
                        pParam.pUserKizunaList = HpScreenWorkGroup.LoadKizunaModelsByLocal().GetKizunas().Select( pKizunaModel => pKizunaModel.GetUserKizuna() ).ToList();

                        // Gives the result screen the live type, the song and the deck for this
                        // live.
                        HpRhythmResultLiveParams rhythmResultParams = new HpRhythmResultLiveParams();
                        rhythmResultParams.liveType = HpDef.eLIVE_TYPE.STANDARD;
                        rhythmResultParams.selectedSongSet = mbrMusicSelect.GetCurrentSong();
                        rhythmResultParams.deck = mbrUserDeck;
                        HpScreenRhythmResultGroup.SetLiveParameters( rhythmResultParams );
                        HpScreenRhythmResultGroup.SetQuestId( mbrQuestId );

                        // ライブリザルトのボタンが押された際に呼ばれる関数
                        int questId = mbrQuestId;
                        // The delegate captures the local questId, which was copied from
                        // mbrQuestId just above.
                        HpScreenRhythmResultGroup.SetNextAction( delegate()
                        {
                            // First requires the quest master data to contain questId, and the
                            // area master data to contain that quest's areaId; otherwise it
                            // throws.
                            HpMasterMainQuest mstMainQuest = HpMasterManager.GetMasterData<HpMasterMainQuest>().Where( quest => quest.Value.keyId == questId ).First().Value;
                            HpMasterMainArea mstMainArea = HpMasterManager.GetMasterData<HpMasterMainArea>().Where( area => area.Value.keyId == mstMainQuest.areaId ).First().Value;

                            // The area's chapterId is what the episode select start index
                            // receives.
                            int areaId = mstMainArea.chapterId;

                            // エピソード選択画面から開始する
                            HpScreenProduceSelectGroup.SetStartIndex( HpScreenProduceSelectGroup.eSCREEN_INDEX.EPISODE_SELECT, areaId );

                            HpCharagekiInputParam pCharagekiInfo = null;

                            // If a post-quest charageki exists for this quest it is shown next;
                            // otherwise the game goes straight to produce select.
                            bool bCharageki = HpDef.TryCreateCharagekiParamByQuestId( HpDef.eCHARAGEKI.MAIN_QUEST_AFTER, questId, out pCharagekiInfo );

                            if ( bCharageki )
                            {
                                HpScreenCharageki.SetInputParam( pCharagekiInfo );
                                HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.CHARAGEKI, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
                            }
                            else
                            {
                                HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.PRODUCE_SELECT, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
                            }
                        } );

                        if ( HpTutorialManager.IsInTutorial() )
                        {
                            // The tutorial-specific loading tip is chosen only during the
                            // tutorial.
                            HpScreenLoadingProduce.SetInstanceTipsType( HpDef.eLOADING_TIPS_TYPE.TUTORIAL_LIVE_BEFORE );
                        }

                        // Clears any stored live-playing data before the new live starts.
                        HpDef.DeleteLivePlayingData();

                        // オムニバス設定
                        HpStandardOmniLiveStarter pOmniLive = new HpStandardOmniLiveStarter( pParam );
                        HpOmniLiveStarter.StartOmniLive( pOmniLive, HpLoadingManager.eLOADTYPE.SCREEN_LIVE_PREPARATION );
                    }
                }
            }
        );

        // 絆演出一覧ボタン
        btnPerformace.OnClickUp( delegate
            {
                // Gives the performance list dialog the deck and kizuna sets before requesting it.
                HpDialogPerformanceList.SetDeckDara( mbrUserDeck );
                HpDialogPerformanceList.SetKizunaSets( mbrKizunaModels.GetKizunaSets() );
                HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.PERFORMANCE_LIST, null, true );
            }
        );


        //戻るボタンが押された時のコールバック(押されて黙殺)
        mbrScreenTitle.SetBackButtonCallback( delegate {}
        );

        // During the tutorial the song list scroll is frozen, so the forced tutorial song stays
        // selected.
        if ( HpTutorialManager.IsInTutorial() )
        {
            mbrMusicSelect.FreezeScrollList();
        }
    }

    // 楽曲に変更があった時
    void cbSongChanged( HpSongSet pSongSet )
    {
        // 背景変更
        HpCommonBgManager.I.ShowImageBackground( pSongSet.pBackgroundSprite );

        // LIVEボタンの状態
        {
            // Stored so that LIVE acts on the song currently shown.
            s_pCurrentSongSet = pSongSet;

            if ( s_pCurrentSongSet.bIsLocked )
            {
                // enabled is written only when it changes, and the gray-out image is shown exactly
                // while the button is disabled.
                if ( btnLIVE.enabled )
                {
                    btnLIVE.enabled = false;
                    imgLiveGrayOut.enabled = true;
                }
            }
            else
            {
                if ( !btnLIVE.enabled )
                {
                    btnLIVE.enabled = true;
                    imgLiveGrayOut.enabled = false;
                }
            }

            // During the tutorial the song counts as downloaded, matching the skipped download
            // check on LIVE.
            bool pDownloaded = HpTutorialManager.IsInTutorial() || s_pCurrentSongSet.IsAssetExistentInLocal( mbrMusicSelect.GetLiveAssetResolver() );
            for ( int i = 0; i < imagesLivePrepare.Length; ++i )
            {
                imagesLivePrepare[i].enabled = pDownloaded;
            }
            for ( int i = 0; i < imagesSongDownload.Length; ++i )
            {
                imagesSongDownload[i].enabled = !pDownloaded;
            }
        }
    }

    void cbInitialLoading()
    {
        // Only IN_PRODUCE during the tutorial needs the server update to LIVE_PRACTICE; in every
        // case the next step is REQUEST_WORK_END.
        if ( mbrLoadingState == eLOADING_STATE.REQUEST_TUTORIAL_STATE )
        {
            if ( this.NeedsToPutTutorialState() )
            {
                mbrLoadingState = eLOADING_STATE.WAIT;
                this.PutTutorialState( delegate()
                    {
                        mbrLoadingState = eLOADING_STATE.REQUEST_WORK_END;
                    } );
            }
            else
            {
                mbrLoadingState = eLOADING_STATE.REQUEST_WORK_END;
            }
        }
        else if ( mbrLoadingState == eLOADING_STATE.REQUEST_WORK_END )
        {
            // ブラウザで実施されていたら、API呼ばない
            if ( HpScreenWorkGroup.CheckIsCompletedByLocal() )
            {
                // When the work was completed locally, the work-end request is skipped and
                // motivation is built from a null response.
                mbrLoadingState = eLOADING_STATE.REQUEST_QUEST;
                mbrMotivationDict = HpDef.MakeMotivationDict( null );
            }
            else
            {
                // Stays in WAIT until cbResponseWorkEnd sets REQUEST_QUEST.
                mbrLoadingState = eLOADING_STATE.WAIT;

                // 必要なデータを取得する
                // works/end
                HpAPIManager.ReqAPI<HpResponseWorkEnd>( HpAPIDef.eAPITYPE.WORK_END, cbResponseWorkEnd, HpScreenWorkGroup.CreateRequestEnd() );
            }
        }
        else if ( mbrLoadingState == eLOADING_STATE.REQUEST_SONGS )
        {
            // The song BGM is requested first, and the songs API is called only from the BGM
            // callback.
            mbrLoadingState = eLOADING_STATE.WAIT;
            HpUIAudioPlayer.RequestBgm( HpUIAudioPlayer.eBGM_TYPE.SONG, delegate
            {
                RequestSongsAPI();
            }, gameObject.name );
        }
        else if ( mbrLoadingState == eLOADING_STATE.REQUEST_QUEST )
        {
            // Uses cached quests when present; otherwise it fetches them, stores them in the cache
            // and then moves on.
            HpResponseMainQuests pQuestsRes = HpAPICacheData.GetQuestsCache().GetQuests();
            if ( pQuestsRes == null )
            {
                mbrLoadingState = eLOADING_STATE.WAIT;
                HpAPIManager.ReqAPI<HpResponseMainQuests>( HpAPIDef.eAPITYPE.QUESTS, delegate( HpResponseMainQuests pRes )
                {
                    HpAPICacheData.GetQuestsCache().SetQuests( pRes );
                    mbrLoadingState = eLOADING_STATE.REQUEST_SONGS;
                } );
            }
            else
            {
                mbrLoadingState = eLOADING_STATE.REQUEST_SONGS;
            }
        }
        else if ( mbrLoadingState == eLOADING_STATE.END )
        {
            // May take several calls: once the UI manager is idle, progress is set to full,
            // loading ends, and the state parks in WAIT so loading is not ended twice.
            if ( HpUIManager.I.InternalIsIdle() )
            {
                HpLoadingManager.SetProgress( 1f, 1f );
                HpLoadingManager.EndLoading();

                mbrLoadingState = eLOADING_STATE.WAIT;
            }
        }
    }

    /// <summary>
    /// True only when the tutorial is active and its state is IN_PRODUCE.
    /// </summary>
    bool NeedsToPutTutorialState()
    {
        return HpTutorialManager.IsInTutorial()
            && HpTutorialManager.I.GetTutorialState() == HpTutorialManager.eTUTORIAL.IN_PRODUCE;
    }

    void PutTutorialState( Action pCallback )
    {
        // Without a tutorial manager instance, the callback runs immediately so loading can still
        // advance.
        if ( HpTutorialManager.I != null )
        {
            HpTutorialManager.I.PutTutorialState( HpTutorialManager.eTUTORIAL.LIVE_PRACTICE, pCallback );
            return;
        }

        if ( pCallback != null )
        {
            pCallback();
        }
    }

    /// <summary>
    /// The required song ids are collected before the request and passed to the selector after the
    /// response.
    /// </summary>
    void RequestSongsAPI()
    {
        // 楽曲一覧APIのリスト取得
        List<int> pRequiringSongIds = FindRequiringSongIds();


        // ここから先はAPI通信が必要
        HpRequestSongAll pRequest = new HpRequestSongAll();
        // The request targets this quest's standard live songs for the current user.
        pRequest.user_id = HpDef.GetUserID();
        pRequest.targetType = HpDef.GetStringFromLiveType( HpDef.eLIVE_TYPE.STANDARD );
        pRequest.targetId = mbrQuestId;

        HpAPIManager.ReqAPI<HpResponseSong>( HpAPIDef.eAPITYPE.SONG_GET, delegate( HpResponseSong pRes )
        {
            // 取得後の処理
            mbrMusicSelect = HpMusicSelect.Load( groupLeft.transform, cbSongChanged );

            // ミッションリストを作成
            List<HpMasterMainQuestConditionMission> missionList = CreateNotClearMissionList();
            // Takes the first mission not yet cleared whose type targets a song, or null if there
            // is none.
            HpMasterMainQuestConditionMission targetMission = missionList.FirstOrDefault( pMission => pMission.IsMissionTypeSong() );

            // 対象のミッションに楽曲指定クリアミッションがあれば、デフォルトを対象楽曲にする
            if ( !HpTutorialManager.IsInTutorial() && targetMission != null )
            {
                // Outside the tutorial, a song mission's song and difficulty replace the static
                // choices.
                s_pCurrentSongSet = new HpSongSet( targetMission.GetCondition().songId );
                s_eCurrentDifficulty = (OrDef.eDIFFICULTY)targetMission.GetCondition().GetSelectDifficulty();
            }

            // チュートリアル中はチュートリアル用の曲を選択させる
            if ( HpTutorialManager.IsInTutorial() )
            {
                // Forces the tutorial song but keeps the current difficulty.
                s_pCurrentSongSet = new HpSongSet( c_TUTORIAL_SONG_ID );
            }

            // Preselects the static song and difficulty; the ready callback is what moves loading
            // to END.
            mbrMusicSelect.SetMusicList( pRes, s_pCurrentSongSet,
                                         HpPlayType.CreateDifficulty( s_eCurrentDifficulty ),
                                         pRequiringSongIds,
                                         delegate()
                                         {
                                             // Loading ends only after the music list
                                             // reports it is ready.
                                             mbrLoadingState = eLOADING_STATE.END;
                                         } );

            // Keeps the static difficulty in step with the play type chosen in the selector.
            mbrMusicSelect.SetOnPlayTypeChanged( delegate( HpPlayType pPlayType )
            {
                s_eCurrentDifficulty = pPlayType.GetDifficulty();
            } );

            mbrMusicSelect.SetMusicInfoUi( HpMusicSelect.eMUSICINFO_UI_TYPE.DEFAULT );
            mbrMusicSelect.SetMissionData( missionList );
        }, pRequest );
    }

    // ミッション未達成リストを生成する
    List<HpMasterMainQuestConditionMission> CreateNotClearMissionList()
    {
        List<HpMasterMainQuestConditionMission> pNotClearMissionList = new List<HpMasterMainQuestConditionMission>();
        // Collects every condition mission whose questId is the current quest.
        List<HpMasterMainQuestConditionMission> pAllMissionList = HpMasterManager.GetMasterData<HpMasterMainQuestConditionMission>()
                                                                                  .Values.Where( pMission => pMission.questId == mbrQuestId ).ToList();

        HpResponseMainQuests pQuests = HpAPICacheData.GetQuestsCache().GetQuests();
        // Without cached quests or a cleared list, every mission of the quest counts as not
        // cleared.
        if ( pQuests == null || pQuests.quest == null || pQuests.quest.clearedConditionMissionIds == null )
        {
            return pAllMissionList;
        }

        for ( int i = 0; i < pAllMissionList.Count; i++ )
        {
            // For example, missions 101, 102 and 103 with cleared ids [102] produce [101, 103].
            bool isExist = pQuests.quest.clearedConditionMissionIds.Any( sId => sId == pAllMissionList[i].keyId );
            if ( isExist == false )
            {
                pNotClearMissionList.Add( pAllMissionList[i] );
            }
        }

        return pNotClearMissionList;
    }

    /// <summary>
    /// 必要な楽曲リストの取得
    /// </summary>
    /// <returns>必要な楽曲リスト</returns>
    List<int> FindRequiringSongIds()
    {
        List<int> pRequiringSongIds = new List<int>();
        // Keeps the songId of each required-song entry whose quest is the current one.
        IDictionary<int, HpMasterMainQuestRequiringSong> pList = HpMasterManager.GetMasterData<HpMasterMainQuestRequiringSong>();
        foreach ( KeyValuePair<int, HpMasterMainQuestRequiringSong> entry in pList )
        {
            if ( entry.Value.questId == mbrQuestId )
            {
                pRequiringSongIds.Add( entry.Value.songId );
            }
        }

        // Sorts the ids by priority, with true passed as-is.
        HpDef.SortSongIdListByPriority( pRequiringSongIds, true );
        return pRequiringSongIds;
    }

    /// <summary>
    /// Called with the works/end response; it builds motivation, records the work as completed, and
    /// moves loading on to quests.
    /// </summary>
    void cbResponseWorkEnd( HpResponseWorkEnd pRes )
    {
        // モチベーション情報を作成
        mbrMotivationDict = HpDef.MakeMotivationDict( pRes );

        // ワーク完了を記録
        HpScreenWorkGroup.Completion();

        // クエスト一覧リクエスト遷移
        mbrLoadingState = eLOADING_STATE.REQUEST_QUEST;
    }

    /// <summary>
    /// Unknown cards give 0; the cast truncates toward zero, so 87.6 becomes 87.
    /// </summary>
    public int GetCardMotivation( int sCardId )
    {
        if ( mbrMotivationDict.ContainsKey( sCardId ) )
        {
            return (int)mbrMotivationDict[sCardId];
        }

        return 0;
    }

    public HpUserCard GetUnitMemberCard( int sListId )
    {
        HpUserCard[] cards = mbrUserDeck.GetCards();
        // sListId must be a valid index into the deck's card array.
        return cards[sListId];
    }

    public bool CheckIsKizunaPerforamnce( int sListId )
    {
        // Returns false when either set of models is missing or no kizuna performance is found.
        if ( mbrIdolModels == null || mbrKizunaModels == null ) { return false; }

        HpWorkPartKizunaModel pKizunaModel = mbrKizunaModels.FindKizunaPerformance();

        if ( pKizunaModel == null ) { return false; }

        // Checks whether the idol model at the same index belongs to the kizuna performance.
        return pKizunaModel.Contains( mbrIdolModels[sListId] );
    }


    /// <summary>
    /// 画面開始時のコールバックを設定
    /// </summary>
    /// <param name="callback"></param>
    public static void SetCallbackOnStart( Action callback )
    {
        s_cbOnStart = callback;
    }

    /// <summary>
    /// The declaration order differs from the loading order; only the explicit assignments in
    /// cbInitialLoading and its callbacks decide the transitions.
    /// </summary>
    enum eLOADING_STATE
    {
        /// <summary>
        /// No branch in cbInitialLoading handles WAIT, so calls do nothing until a callback sets
        /// another state.
        /// </summary>
        WAIT,
        REQUEST_TUTORIAL_STATE,
        REQUEST_QUEST,
        REQUEST_SONGS,
        REQUEST_WORK_END,
        END,
    }
}
