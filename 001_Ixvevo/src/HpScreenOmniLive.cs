/*
 * Drives one medley live screen from loading to the result screen. Awake registers _LoadingOnAwake
 * with the loading manager. That method steps through ePRE_FLOW: the start API, the asset-bundle
 * download, loading the bundles into the static s_theAsset, loading live voices, and a BGM
 * fade-out. Start then builds the engine prefabs, turns the loaded assets into init parameters,
 * releases the bundles and starts both OmniLiveManager and OmniRhythmManager. Update watches for
 * the game end and hands the score to the result screen. The static fields carry data between
 * these stages, and SetLiveStarter must have filled s_pLiveStarter before the scene's Awake runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using UnityEngine;


/// <summary>
/// メドレーライブ画面専用スクリプト クラス
/// </summary>
public class HpScreenOmniLive : MonoBehaviour
{
    #region constant definition
    /// <summary>
    /// 絆フレーム効果ID NULL
    /// </summary>
    public const int c_KIZUNA_PERFORMANCE_ID_NULL = 0;

    /// <summary>
    /// レベル3以上からレベルアップロゴ画像を使用する
    /// </summary>
    public const int c_KIZUNA_PERFORMANCE_SHOW_LOGO_LEVEL_MIN = 3;

    /// <summary>
    /// 汎用アセットID NULL
    /// </summary>
    public const int c_OPTIONAL_ASSET_ID_NULL = 0;

    /// <summary>
    /// Seconds that must pass after the game ends before a mouse-button release can skip the outro.
    /// </summary>
    public const float c_TIME_ALLOW_SKIP_OUTRO = 1.5f;
    /// <summary>
    /// Fade time in seconds passed to StopBgm once all voices are loaded.
    /// </summary>
    public const float c_BGM_FADEOUT_TIME = 1.0f;
    #endregion

    #region inspector field definition
    /// <summary>
    /// イントロ時に使用するフォント
    /// </summary>
    public Font fontForIntro;

    /// <summary>
    /// スキップアイコン
    /// </summary>
    public Sprite spriteSkip;

    /// <summary>
    /// OlManualInputDataクラス(リソースフォルダ内)のインスタンス
    /// </summary>
    public OlManualInputData formationAssetNames;
    #endregion

    #region member variable
    /// <summary>
    /// Root of the instantiated engine prefab; the two rhythm prefabs are parented under it, so
    /// destroying it also removes them.
    /// </summary>
    GameObject mbrOmniLiveObj = null;
    /// <summary>
    /// Guards the end screen request in Update so that the game-end branch does its work only until
    /// this flag is set.
    /// </summary>
    bool mbrIsFinished = false;
    /// <summary>
    /// Set in Start from the saved live setting; when no setting loads, it keeps the enum's default
    /// value.
    /// </summary>
    OlDef.eSPEC_MODE mbrSpecMode;
    /// <summary>
    /// Accumulates Time.deltaTime seconds since the game end, not a count of taps.
    /// </summary>
    float mbrOutroTapCount = 0;
    bool mbrOutroSkipped = false;
    /// <summary>
    /// Current step of the loading state machine in _LoadingOnAwake; each wait state is left only
    /// by a callback or by a finished poll.
    /// </summary>
    ePRE_FLOW mbrPreFlow = ePRE_FLOW.REQ_API_START;

    //メドレーライブに必要な情報
    int mbrStageAssetId = 0;
    /// <summary>
    /// Built in _InitAndStartOmniLiveEngine from s_theAsset, then passed to
    /// OmniLiveManager.StartLive.
    /// </summary>
    OmniLiveInitParam mbrLiveInitParam = null;
    /// <summary>
    /// Stays null unless the loaded assets include optional (special live) objects.
    /// </summary>
    OlOptionalParam mbrLiveOptionalParam = null;
    HpScreenOmniLiveParam mbrOmniLiveParam = null;

    //絆ポートレート効果
    int mbrKizunaPerformId = 0;
    /// <summary>
    /// Filled by the start API callback; a level of at least
    /// c_KIZUNA_PERFORMANCE_SHOW_LOGO_LEVEL_MIN enables the serif image load in _PostProcessAsset.
    /// </summary>
    int mbrKizunaLevel = 0;

    //特設アセットID
    int mbrOptionalAssetId = 0;

    //アセットインByte
    public HpOmniLiveBytes assetInBytes = new HpOmniLiveBytes();
    /// <summary>
    /// Fed download sizes and asset byte info during loading, and ticked on every loading call.
    /// </summary>
    HpOmniLiveProgressHandlerEx mbrProgressHndEx = new HpOmniLiveProgressHandlerEx();

    //アセットバンドル
    static HpOmniLiveAssetInOut s_theAsset = new HpOmniLiveAssetInOut();
    /// <summary>
    /// One entry per bundle reported by the load callback; _UnloadAssetBundle uses these entries to
    /// destroy exactly those assets.
    /// </summary>
    static List<HpOmniLiveLoadedInfo> s_pLoadedInfo = new List<HpOmniLiveLoadedInfo>();

    //木霊音声
    public enum eLOAD_INGAME_VOICES_FLOW
    {
        /// <summary>
        /// Request states alternate with their _WAIT states; _LoadIngameVoices issues a request and
        /// moves to _WAIT, and _LoadIngameVoicesCB moves on to the next request state.
        /// </summary>
        KIZUNA_A = 0,
        KIZUNA_A_WAIT,
        KIZUNA_B,
        KIZUNA_B_WAIT,
        CHARACTER_A,
        CHARACTER_A_WAIT,
        CHARACTER_B,
        CHARACTER_B_WAIT,
        CHARACTER_C,
        CHARACTER_C_WAIT,
        CHARACTER_D,
        CHARACTER_D_WAIT,
        CHARACTER_E,
        CHARACTER_E_WAIT,
        DONE
    }
    /// <summary>
    /// Starts at KIZUNA_A; it is never reset in the code shown.
    /// </summary>
    eLOAD_INGAME_VOICES_FLOW mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.KIZUNA_A;

    //感情絆
    static Texture s_pTextureKizunaSerif = null;
    #endregion

    #region enum define
    /// <summary>
    /// ライブ演出タイプ
    /// </summary>
    public enum eLIVE_OPERATION_TYPE
    {
        NORMAL_3D = 0,      // 3D　実機OFF
        LIGHTWEIGHT_3D,     // 3D　実機ON
        LIGHTWEIGHT_2D,     // 2D　実機ON
    }

    /// <summary>
    /// 読込フロー
    /// </summary>
    public enum ePRE_FLOW : int
    {
        /// <summary>
        /// REQ_API_START to FINISHED are set in order by _LoadingOnAwake; LOAD_ALLASSET,
        /// LOAD_ALLASSET_ASYNC and WAIT_ALLASSET_ASYNC have no branch there.
        /// </summary>
        REQ_API_START = 0,
        REQ_API_START_WAIT,
        REQ_API_ASSET,
        REQ_API_ASSET_WAIT,

        LOAD_ASSETBUNDLE,
        LOAD_ASSETBUNDLE_WAIT,

        LOAD_INGAME_VOICES,

        WAIT_BGM_FADE_OUT,

        LOAD_ALLASSET,
        LOAD_ALLASSET_ASYNC,
        WAIT_ALLASSET_ASYNC,

        FINISHED,
    }
    #endregion

    /// <summary>
    /// このシーンでのシングルトンオブジェクト  // nullなら不正状態
    /// </summary>
    public static HpScreenOmniLive I = null;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Awake()
    {
        // Cleared again in OnDestroy; other code reads the screen through this static.
        I = this; // シングルトン確立

        //必須オブジェクトの参照取得
        mbrOmniLiveParam = HpScreenOmniLive.s_pLiveStarter.GetOmniLiveParam();

        //時間のかかる初期化を、ローディング演出窓口に登録
        HpLoadingManager.SetLoadingProcessOnAwake(_LoadingOnAwake, false);
        // From here the loading manager drives _LoadingOnAwake, which ends the loading only once
        // it reaches ePRE_FLOW.FINISHED.
        HpLoadingManager.ShowProgress(true);
    }

    /// <summary>
    /// 終了処理
    /// </summary>
    public void OnDestroy()
    {
        //フレームレート 開放
        Application.targetFrameRate = HpDef.c_OUTGAME_FRAME_RATE;

        //感情絆用　テキスト
        if (s_pTextureKizunaSerif != null)
        {
            // The serif texture was created from file bytes in _PostProcessAsset, so it is
            // destroyed explicitly here and the static is nulled for the next live.
            Destroy(s_pTextureKizunaSerif);
            s_pTextureKizunaSerif = null;
        }

        //OmniLive後始末
        DestroyOmniRhythmPack();

        //SE音量戻す
        HpUIAudioPlayer.SetVolumeSetting(HpUIAudioPlayer.eVOLUME_TYPE.OUTGAME);

        //木霊アンロード
        int[] pKizunaCharacterIds = HpScreenOmniLive.s_pLiveStarter.GetKizunaCharacterIds();
        // Voices are unloaded for every id the starter reports, with null arrays skipped.
        if (pKizunaCharacterIds != null)
        {
            for (int i = 0; i < pKizunaCharacterIds.Length; i++)
            {
                HpUIAudioPlayer.UnloadCallByNameVoice(pKizunaCharacterIds[i]);
            }
        }

        int[] pIngameCharacterIds = HpScreenOmniLive.s_pLiveStarter.GetCharacterIds();
        if (pIngameCharacterIds != null)
        {
            for (int i = 0; i < pIngameCharacterIds.Length; i++)
            {
                HpUIAudioPlayer.UnloadLiveVoice(pIngameCharacterIds[i]);
            }
        }

        //AutoSleepを再度有効にする
        HpDef.RestoreAutoSleepSetting();

        //シングルトン解除
        I = null;
    }

    /// <summary>
    /// 開始処理
    /// </summary>
    public void Start()
    {
        // Resets the outro timer and skip flag before Update can see a game end.
        mbrOutroTapCount = 0f;
        mbrOutroSkipped = false;

        HpLocalDataLiveSetting livSetting = HpLocalDataLiveSetting.LoadLiveSetting();

        if (livSetting != null)
        {
            // Maps the saved operation type to a spec mode; only NORMAL_3D yields FULL_60.
            mbrSpecMode = ConvertLiveOperationTypeToSpecMode(livSetting.liveOperationType);
        }

        //ライブ演出画面 独自の戻るキー処理を、ディスパッチャに登録する
        GetComponent<HpScreen>().OnBackKeyPressed(() => { });

        //Rhythm引き受けパックを生成 （※各種初期化は別途後で ※時間がかかるAwake初期化の後）
        _CreateOmniRhythmPack();

        //OmniLive開始  （非同期で受け取れる物を受け取ります）
        _InitAndStartOmniLiveEngine();



        HpDef.DisableAutoSleep();
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    public void Update()
    {
        bool bIsEnd = false;
        if (OmniRhythmManager.I != null)
        {
            // Only polled while the rhythm manager singleton exists, so bIsEnd stays false before
            // it is created.
            bIsEnd = OmniRhythmManager.IsGameEnd();
        }

        if (bIsEnd)
        {
            if (mbrIsFinished == false)
            {
                mbrOutroTapCount += Time.deltaTime;

                // Example: with frames of about 0.016 s, roughly 94 frames after the end must pass
                // before the check below can set mbrOutroSkipped.
                if (mbrOutroTapCount >= c_TIME_ALLOW_SKIP_OUTRO)
                {
                    if (Input.GetMouseButtonUp(0))
                    {
                        mbrOutroSkipped = true;
                    }
                }

                // The result screen is requested when the result block has finished or the player
                // skipped after the delay.
                if (OrRhythmView.GetIsEndResultBlock() || mbrOutroSkipped)
                {
                    mbrIsFinished = true;
                    _ProcessEndScreen();
                }

                // In movie mode the end screen is requested as soon as the game reports its end,
                // without waiting for the skip delay or the result block.
                if (OmniRhythmManager.I.bMovieMode)
                {
                    mbrIsFinished = true;
                    _ProcessEndScreen();
                }
            }
        }
    }

    /// <summary>
    /// Specではなくライブ演出タイプを使って、3d演出省略チェック
    /// </summary>
    public static bool Is3dOmmitted(eLIVE_OPERATION_TYPE eType)
    {
        // True only for LIGHTWEIGHT_2D; both 3D types keep the 3D presentation.
        bool bIs3dOmmitted = (eType == eLIVE_OPERATION_TYPE.LIGHTWEIGHT_2D);

        return bIs3dOmmitted;
    }

    /// <summary>
    /// ライブ演出タイプ　を　SpecMode　に変換
    /// </summary>
    public static OlDef.eSPEC_MODE ConvertLiveOperationTypeToSpecMode(eLIVE_OPERATION_TYPE eType)
    {
        // Every type except NORMAL_3D ends up as LOW_60, including the default case for values
        // outside the enum.
        OlDef.eSPEC_MODE eSpec = OlDef.eSPEC_MODE.LOW_60;

        switch (eType)
        {
            case eLIVE_OPERATION_TYPE.NORMAL_3D:
                eSpec = OlDef.eSPEC_MODE.FULL_60;
                break;
            case eLIVE_OPERATION_TYPE.LIGHTWEIGHT_3D:
                eSpec = OlDef.eSPEC_MODE.LOW_60;
                break;
            case eLIVE_OPERATION_TYPE.LIGHTWEIGHT_2D:
                eSpec = OlDef.eSPEC_MODE.LOW_60;
                break;
            default:
                eSpec = OlDef.eSPEC_MODE.LOW_60;
                break;
        }

        return eSpec;
    }









    /// <summary>
    /// OmniLive本体Prefabを生成
    /// </summary>
    private void _CreateOmniLiveEnginePrefab()
    {
        GameObject asset = null;
        GameObject obj = null;

        //OmniLive本体prefab
        asset = HpResourceManager.LoadResource<GameObject>(HpDef.s_OMNILIVE_PREFAB_PATH);
        // The root engine object; the two prefabs below are attached to it as children.
        mbrOmniLiveObj = Instantiate(asset) as GameObject;

        //OmniLive付属prefab（Rhythm １個目　OMNI演出系）
        asset = HpResourceManager.LoadResource<GameObject>(HpDef.s_OMNI_RHYTHM_SYSTEM_PREFAB_PATH);
        obj = Instantiate(asset) as GameObject;
        obj.name = "OmniRhythmSystem";
        // Each child's local transform is reset after parenting, so it sits at the root's origin
        // with unit scale regardless of the prefab's own transform.
        obj.transform.SetParent(mbrOmniLiveObj.transform);
        obj.transform.localScale = Vector3.one;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localPosition = Vector3.zero;

        //OmniLive付属prefab（Rhythm ２個目　Rhythmね、ノード系）
        asset = HpResourceManager.LoadResource<GameObject>(HpDef.s_OR_RHYTHM_VIEW_PREFAB_PATH);
        obj = Instantiate(asset) as GameObject;
        obj.name = "OrRhythmView";
        obj.transform.SetParent(mbrOmniLiveObj.transform);
        obj.transform.localScale = Vector3.one;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// OmniRhythm・OmniLive初期化及び開始前準備、及び 開始処理
    /// </summary>
    private void _InitAndStartOmniLiveEngine()
    {
        //感情絆アセット
        OmniLiveAssetKizunaSerif kizunaParam = new OmniLiveAssetKizunaSerif();
        // Null when the kizuna level was below the logo threshold or no serif image name was
        // delivered.
        kizunaParam.pSerifTexture = s_pTextureKizunaSerif;

        int[] pKizunaIds = s_pLiveStarter.GetKizunaCharacterIds();
        kizunaParam.pKizunaCharaIds = new List<int>();
        // GetKizunaCharacterIds must return a non-null array here, since Length is read without a
        // check.
        for (int i = 0; i < pKizunaIds.Length; i++)
        {
            kizunaParam.pKizunaCharaIds.Add(pKizunaIds[i]);
        }

        //OmniLiveInitParam系
        mbrLiveInitParam = OmniLiveAssetBundle.CreateOmniLiveInitParam(
            s_theAsset.pObjData,
            s_pAssetNameStage, s_theAsset.pObjStage, s_theAsset.pObjStageDeco,
            s_pAssetNameChara, s_theAsset.pObjChara,
            s_theAsset.pObjDataEx,
            s_theAsset.pObjKizuna,
            kizunaParam,
            formationAssetNames);
        mbrLiveOptionalParam = null;
        // The optional parameter is built only when the optional bundle supplied objects. It reads
        // s_pAssetNameChara, so it must run before _UnloadAssetBundle clears that list.
        if (s_theAsset.pObjOptional != null)
        {
            mbrLiveOptionalParam = _CreateLiveOptionalParam(s_theAsset.pObjOptional);
        }

        //ライブ演出用のOmniLiveInitParam
        Color pColorCenter = HpOmniLiveCommon.GetCenterColor(mbrOmniLiveParam.pUserDeck);
        // The cyalume color is overridden with the center color of the user's deck.
        mbrLiveInitParam.cyalumeColorOverride = true;
        mbrLiveInitParam.cyalumeColor = pColorCenter;


        // The intro info is set only for the BindRhythmParam call below, and it uses the inspector
        // font.
        mbrLiveInitParam.info_INTRO = HpOmniLiveCommon.GetSongInfoForIntro(mbrOmniLiveParam.pCurrentSong, fontForIntro);



        //OmniRhythmParam系
        OmniRhythmParam pRhythmInitParam = s_pLiveStarter.BindRhythmParam(s_theAsset.pAssetCommon[0], mbrLiveInitParam, null, null);
        // Both intro fields are cleared after binding, so the init param given to StartLive
        // carries no intro info or effect.
        mbrLiveInitParam.info_INTRO = null;
        mbrLiveInitParam.effect_INTRO = null;

        //プリロード
        OmniRhythmManager.PreLoad(pRhythmInitParam);

        //アセット落とす
        _UnloadAssetBundle(false);

        //ゲーム音声音量化
        HpUIAudioPlayer.SetVolumeSetting(HpUIAudioPlayer.eVOLUME_TYPE.LIVE);

        //OmniLive開始処理
        OmniLiveManager.StartLive( mbrLiveInitParam, mbrSpecMode, 0f, OlDebug.eDEBUGTYPE.WARNING_ERROR, mbrLiveOptionalParam );

        //OmniRhythm開始処理
        OmniRhythmManager.StartGame(pRhythmInitParam);
    }





    /// <summary>
    /// OmniLive初期化
    /// </summary>
    private void _CreateOmniRhythmPack()
    {
        // The draw-call reduction is set up before the prefabs are instantiated, and
        // DestroyOmniRhythmPack calls Reset to undo it.
        HpOmniLiveReduceDrawcall.Init();

        HpOmniLiveReduceDrawcall.Execute();

        _CreateOmniLiveEnginePrefab();
    }

    /// <summary>
    /// 終了処理
    /// </summary>
    public void DestroyOmniRhythmPack()
    {
        // The null check makes repeated calls harmless: the first call destroys the root and later
        // calls only reset the draw-call state.
        if (mbrOmniLiveObj != null)
        {
            Destroy(mbrOmniLiveObj);
            mbrOmniLiveObj = null;
        }

        HpOmniLiveReduceDrawcall.Reset();
    }
    #region Optional　特設ライブ
    /// <summary>
    /// 特設ライブパラメータ生成
    /// </summary>
    private OlOptionalParam _CreateLiveOptionalParam(UnityEngine.Object[] pArray_OPTIONAL)
    {
        OlOptionalParam optionalParam = new OlOptionalParam();

        HpUserCard[] pCards = mbrOmniLiveParam.pUserDeck.GetCards();
        // Maps each ingame attachment index to an outgame deck position. Example: if
        // pIndexTable[0] is 2, attachment 0 belongs to the card at pCards[2].
        int[] pIndexTable = HpDef.GetDeckIndexConvertArrayOutgameToIngame(mbrOmniLiveParam.sMasterLiveId);

        int iCharacterMax = s_pAssetNameChara.Count;
        // One attachment object per character slot, capped by the number of character asset names;
        // pIndexTable must have at least that many entries.
        List<GameObject> pCharacterAttachmentPack = OmniLiveAssetBundle.LoadOptionalCharaAttachments(pArray_OPTIONAL, iCharacterMax);

        //特設ライブの情報を引く
        Dictionary<int, HpMasterSaikoLiveSeasonCharacter> pMasterList = HpMasterManager.GetMasterData<HpMasterSaikoLiveSeasonCharacter>();
        optionalParam.pCharaAttachments = new List<OlOptParam_CharaAttach>();
        for (int i = 0; i < pCharacterAttachmentPack.Count; i++)
        {
            OlOptParam_CharaAttach setting = new OlOptParam_CharaAttach();
            setting.pObj2attach = pCharacterAttachmentPack[i];

            HpUserCard card = pCards[pIndexTable[i]];
            int sCharacterId = card.GetUserCharacter().characterId;

            HpMasterSaikoLiveSeasonCharacter pMasterFound = null;
            // Matches a master row by the card's character id and the seasonal asset id from the
            // start API; if several rows match, the first one is used.
            pMasterFound = pMasterList.Values.FirstOrDefault(pMaster => pMaster.characterId == sCharacterId && pMaster.assetId == mbrOptionalAssetId);

            if (pMasterFound != null)
            {
                setting.pBoneName = pMasterFound.boneName;
                setting.vOffsetPos = pMasterFound.GetPosition();
                setting.vRotation = pMasterFound.GetRotation();
                setting.vScale = pMasterFound.GetScale();
            }
            else
            {
                //例外：SaikoLiveマスタが見つからない
            }

            // The setting is added even when no master row matched, so attachments stay aligned
            // with slots; an unmatched one keeps default bone and transform values.
            optionalParam.pCharaAttachments.Add(setting);
        }

        return optionalParam;
    }
    #endregion //特設ライブ

    /// <summary>
    /// Each call advances the loading state machine by at most one wait; the wait states rely on
    /// being called again, since they only poll.
    /// </summary>
    private void _LoadingOnAwake()
    {
        //キープアライブ
        mbrProgressHndEx.MainUpdate();

        //API：LiveStarting：Start
        if (mbrPreFlow == ePRE_FLOW.REQ_API_START)
        {
            // The response callback stores the stage, seasonal asset and kizuna data, then moves
            // the flow on to REQ_API_ASSET.
            s_pLiveStarter.ReqAPI( (HpResponseLiveStarting pResp) => 
                {
                    s_pLiveStarter.GetKizunaPerformData(out mbrKizunaPerformId, out mbrKizunaLevel);
                    mbrStageAssetId = pResp.liveStageId;
                    mbrOptionalAssetId = pResp.seasonAssetId;
                    mbrPreFlow = ePRE_FLOW.REQ_API_ASSET;
                } );
            // The flow stays in REQ_API_START_WAIT until the callback above changes it.
            mbrPreFlow = ePRE_FLOW.REQ_API_START_WAIT;
        }

        //API：LiveStarting：Wait
        else if (mbrPreFlow == ePRE_FLOW.REQ_API_START_WAIT)
        {
            //処理：受信，なし
        }

        //API：DeliverdAssetBundleForLive：Start
        if (mbrPreFlow == ePRE_FLOW.REQ_API_ASSET)
        {
            uint iUserId = HpDef.GetUserID();                                       //プレイヤーID
            // The current song's key is mapped to its master live entry, and that entry's key
            // becomes the song id sent in the request.
            int iSongId = (int)HpDef.FindMasterLiveBySongId((int)mbrOmniLiveParam.pCurrentSong.keyId).keyId;   //楽曲ID
            int iStageId = mbrStageAssetId;                                         //会場
            ulong iDeckId = mbrOmniLiveParam.pUserDeck.id;                          //デッキ
            int iKizunaId = mbrKizunaPerformId;                                     //絆
            int iKizunaLevel = mbrKizunaLevel;                                      //レベル
            int iOptional = mbrOptionalAssetId;                                     //特設ライブ

            // The request uses the ids returned by the start API, so it can only run after that
            // callback has filled them.
            HpAssetBundleManager.ReqAssetBundleForLive (iUserId, iSongId, iStageId, iDeckId, iKizunaId, iKizunaLevel, iOptional );
            mbrPreFlow = ePRE_FLOW.REQ_API_ASSET_WAIT;
        }

        //API：DeliverdAssetBundleForLive：Wait
        else if (mbrPreFlow == ePRE_FLOW.REQ_API_ASSET_WAIT)
        {
            HpOmniLiveBytes csst = null;
            int iPeekDownloadedSize = 0;
            bool bFin = HpAssetBundleManager.IsFinishedForLiveAssets(out csst, out iPeekDownloadedSize);
            // The progress handler receives the downloaded size on every poll, including the last
            // one where bFin is true.
            mbrProgressHndEx.InputParam_DL(iPeekDownloadedSize, bFin);

            if (bFin)
            {
                // The downloaded metadata replaces assetInBytes, and the delivered formation names
                // replace the inspector value before any path is built from them.
                assetInBytes = csst;
                formationAssetNames = HpAssetBundleManager.GetManualInputData();
                mbrPreFlow = ePRE_FLOW.LOAD_ASSETBUNDLE;
            }
        }

        //ＡｓｓｅｔＢｕｎｄｌｅ情報で指定されたデータを読込開始
        else if (mbrPreFlow == ePRE_FLOW.LOAD_ASSETBUNDLE)
        {
            // _PreProcessAsset must run first, because it resets s_theAsset and the loaded-info
            // list that the load callbacks fill.
            _PreProcessAsset();         //アセットの情報  取得
            _AssetBundleLoadAll();      //アセットバンドル 読込開始
            mbrProgressHndEx.InputParam_AssetLoad(assetInBytes);

            mbrPreFlow = ePRE_FLOW.LOAD_ASSETBUNDLE_WAIT;
        }

        //ＡｓｓｅｔＢｕｎｄｌｅ情報で指定されたデータが読込終えるの待つ
        else if (mbrPreFlow == ePRE_FLOW.LOAD_ASSETBUNDLE_WAIT)
        {
            //※コールバックで詰まることがないように、引いて確認しています。
            if (HpOmniLiveAssetHandler.IsEnd())
            {
                // The asset names and serif texture are gathered only after every bundle has
                // finished loading.
                _PostProcessAsset();     //アセットの情報　格納
                mbrPreFlow = ePRE_FLOW.LOAD_INGAME_VOICES;
            }
        }

        //ライブ演出時のボイス呪文を読込開始
        else if (mbrPreFlow == ePRE_FLOW.LOAD_INGAME_VOICES)
        {
            // Called on every loading tick; the voice flow makes progress only when its callback
            // fires.
            _LoadIngameVoices();

            if (mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.DONE)
            {
                // The BGM fade starts only after all requested voices are loaded.
                HpUIAudioPlayer.StopBgm(c_BGM_FADEOUT_TIME);

                mbrPreFlow = ePRE_FLOW.WAIT_BGM_FADE_OUT;
            }
        }
        else if (mbrPreFlow == ePRE_FLOW.WAIT_BGM_FADE_OUT)
        {
            // The flow waits until the BGM source reports it has stopped, so the live audio does
            // not overlap the fading music.
            if (HpAudioManager.I.sourceBGM.IsStopBGM())
            {
                mbrPreFlow = ePRE_FLOW.FINISHED;
            }
        }

        //終了時
        else if (mbrPreFlow == ePRE_FLOW.FINISHED)
        {
            //ローディング演出終了
            HpLoadingManager.EndLoading();
        }
    }














    #region AssetBundle Layer
    /// <summary>
    /// アセット内パス生成
    /// </summary>
    private string _BuildAssetPath(string pAssetPath, string pFolderPath)
    {
        // Example: with path "a", folder "f" and extension ".x", the result is "a.x", or "f/a.x"
        // when isFileNameOnly is set.
        string csstFilePath = pAssetPath + assetInBytes.fileExtension;

        if (assetInBytes.isFileNameOnly)
        {
            csstFilePath = pFolderPath + "/" + pAssetPath + assetInBytes.fileExtension;
        }

        return csstFilePath;
    }

    /// <summary>
    /// 読込開始：（命令）AssetBundleを読込む
    /// </summary>
    private void _AssetBundleLoadAll()
    {
        List<string> pPathList = new List<string>();

        //ライブ読込用ＡｓｓｅｔＰａｔｈ集積  [8+Nコマ]
        pPathList = HpOmniLiveAssetSeparator.CompareExternalAssetBytes(assetInBytes, ref s_theAsset);

        //ライブ読込開始     [8+Nコマ]
        HpOmniLiveAssetHandler.Begin(pPathList, this._cbOnFinishLoadingAssetBundle);

        //クリーンアップ
        pPathList.Clear();
        pPathList = null;
    }

    //コールバック
    private void _cbOnFinishLoadingAssetBundle(AssetBundle pAssetBundle)
    {
        //局所的なﾍﾙﾊﾟｰ関数に飛ばす
        List<int> pWorkCharaKizunaIds = s_pLiveStarter.GetKizunaCharacterIds().ToList();
        // The kizuna id list is copied into a new List on each callback before it is handed to the
        // helper.
        HpScreenOmniLiveAssetBundle.cbOnFinishLoadingAssetBundle(pAssetBundle, assetInBytes, pWorkCharaKizunaIds, mbrOmniLiveParam.sMasterLiveId, ref s_theAsset);

        //コールバック情報を記録
        HpOmniLiveLoadedInfo info = new HpOmniLiveLoadedInfo();
        // The asset type and id are recorded so that _UnloadAssetBundle can destroy this bundle's
        // assets by them.
        info.eAssetType = HpScreenOmniLiveAssetBundle.GetAssetTypeFromAssetBundle(pAssetBundle, assetInBytes, out info.sAssetId);
        s_pLoadedInfo.Add(info);
    }

    /// <summary>
    /// アセット読込の準備
    /// </summary>
    private void _PreProcessAsset()
    {
        //アセットバンドル開始準備
        s_theAsset.Init(assetInBytes);

        //情報記録領域
        s_pLoadedInfo = new List<HpOmniLiveLoadedInfo>();
    }

    /// <summary>
    /// どちらかがＮＵＬＬ扱いの場合は【ヌルじゃない方】を返す。どちらもＮ．Ｕ．Ｌ．Ｌではない場合【引数にて指定】
    /// </summary>
    private UnityEngine.Object[] _GetValidObjects(UnityEngine.Object[] pA, UnityEngine.Object[] pB, bool bPriorA = false)
    {
        //どちらもＮＵＬＬではない
        if ((pA != null) && (pB != null))
        {
            // When both arrays are non-null, bPriorA decides which one wins; by default pB is
            // returned.
            if (bPriorA)
            {
                return pA;
            }
            return pB;
        }

        //片方がＮＵＬＬ
        if (pA != null)
        {
            return pA;
        }
        // Reached when pA is null; returns pB, which is null when both are null.
        return pB;
    }

    /// <summary>
    /// どちらかがＮＵＬＬ扱いの場合は【ヌルじゃない方】を返す。どちらもＮ．Ｕ．Ｌ．Ｌではない場合【Ｂを優先して】
    /// </summary>
    private List<UnityEngine.Object[]> _GetValidObjectList(List<UnityEngine.Object[]> pListA, List<UnityEngine.Object[]> pListB)
    {
        List<UnityEngine.Object[]> pResultList = new List<UnityEngine.Object[]>();

        // Pairs entries by index over pListA's count, so pListB needs at least as many entries;
        // any extra entries in pListB are ignored and pB wins ties.
        for (int i = 0; i < pListA.Count; i++)
        {
            pResultList.Add(_GetValidObjects(pListA[i], pListB[i]));
        }

        return pResultList;
    }

    /// <summary>
    /// アセット読込の後始末
    /// </summary>
    private void _PostProcessAsset()
    {
        //正しいデッキ順にする
        int index = HpDef.ConvertDeckIndexOutgameToIngame(mbrOmniLiveParam.sMasterLiveId, 2);
        // The character packs are combined with the index from the outgame-to-ingame deck
        // conversion before the names are read.
        s_theAsset.CombineCharaPack(index);

        //アセット情報を取得    //キャラクター名束
        s_pAssetNameChara = new List<string>();
        for (int i = 0; i < s_theAsset.pAssetChara.Count; i++)
        {
            if (s_theAsset.pAssetChara[i] != null)
            {
                // Each slot gets an entry, and a null asset adds an empty string, so name
                // positions keep matching character slots.
                s_pAssetNameChara.Add(s_theAsset.pAssetChara[i].name);
            }
            else
            {
                s_pAssetNameChara.Add(string.Empty);
            }
        }

        //アセット情報を取得    //感情絆セリフ画像読込
        string strKizunaImageName = string.Empty;

        if (assetInBytes.imgKizunaSerif != string.Empty)
        {
            strKizunaImageName = assetInBytes.imgKizunaSerif;
        }

        if (strKizunaImageName != string.Empty)
        {
            // The serif image is read only for levels 3 and up; below that the static texture
            // stays null for this live.
            if (mbrKizunaLevel >= c_KIZUNA_PERFORMANCE_SHOW_LOGO_LEVEL_MIN)
            {
                string kizunaImageFilePath = HpDef.s_ASSETS_CST_FILE_PATH + "Sprite/" + strKizunaImageName;
                // The image is read from the local asset folder on disk, not from a bundle, so
                // File.ReadAllBytes throws if the file is absent.
                byte[] csst = File.ReadAllBytes(kizunaImageFilePath);

                s_pTextureKizunaSerif = HpDef.LoadTextureFromByte(csst);
                s_pTextureKizunaSerif.name = strKizunaImageName;
            }
        }
        else
        {
            //例外：感情絆CSSTがない！[default=NULL]不正状態
        }

        //アセット情報を取得　//ステージ名束
        s_pAssetNameStage = string.Empty;
        // Common slot 1 holds the stage, while slot 0 is handed to BindRhythmParam in
        // _InitAndStartOmniLiveEngine.
        if (s_theAsset.pAssetCommon[1] != null)
        {
            s_pAssetNameStage = s_theAsset.pAssetCommon[1].name;
        }
    }

    /// <summary>
    /// 終了処理 AssetBundle　から受け取ったもの開放
    /// </summary>
    private void _UnloadAssetBundle(bool bDeleteCompletely)
    {
        // The static name lists are reset so that stale names from this live do not leak into the
        // next one.
        s_pAssetNameChara = new List<string>();
        s_pAssetNameStage = string.Empty;

        for (int i = 0; i < s_pLoadedInfo.Count; i++)
        {
            if (s_pLoadedInfo[i] != null)
            {
                // Destroys only the assets recorded by the load callbacks; null entries are
                // skipped.
                s_theAsset.DestroySpecific(s_pLoadedInfo[i].eAssetType, s_pLoadedInfo[i].sAssetId, bDeleteCompletely);
            }
        }

        s_pLoadedInfo.Clear();

        // DestroyAllAssets then releases whatever the separator still holds, with the same
        // bDeleteCompletely flag.
        HpOmniLiveAssetSeparator.DestroyAllAssets(bDeleteCompletely);
    }
    #endregion










    #region 木霊ボイス
    private void _LoadIngameVoices()
    {
        int[] pKizunaCharacterIds = HpScreenOmniLive.s_pLiveStarter.GetKizunaCharacterIds();
        int[] pIngameCharacterIds = HpScreenOmniLive.s_pLiveStarter.GetCharacterIds();

        //
        //音声読込STEP
        //

        if (mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.KIZUNA_A)
        {
            // Kizuna voices are requested only when there are at least two kizuna ids, and then
            // both index 0 and index 1 are loaded; otherwise the flow skips straight to the
            // character voices.
            if (1 < pKizunaCharacterIds.Length)
            {
                HpUIAudioPlayer.RequestCallByNameVoice(pKizunaCharacterIds[0], _LoadIngameVoicesCB, "ScreenOmniLive");
                mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.KIZUNA_A_WAIT;
            }
            else
            {
                mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.CHARACTER_A;
            }
        }
        else if (mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.KIZUNA_B)
        {
            HpUIAudioPlayer.RequestCallByNameVoice(pKizunaCharacterIds[1], _LoadIngameVoicesCB, "ScreenOmniLive");
            mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.KIZUNA_B_WAIT;
        }
        else if (mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.CHARACTER_A)
        {
            // Characters A to E request indices 0 to 4, so GetCharacterIds must return at least
            // five ids.
            HpUIAudioPlayer.RequestLiveVoice(pIngameCharacterIds[0], _LoadIngameVoicesCB, "ScreenOmniLive");
            mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.CHARACTER_A_WAIT;
        }
        else if (mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.CHARACTER_B)
        {
            HpUIAudioPlayer.RequestLiveVoice(pIngameCharacterIds[1], _LoadIngameVoicesCB, "ScreenOmniLive");
            mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.CHARACTER_B_WAIT;
        }
        else if (mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.CHARACTER_C)
        {
            HpUIAudioPlayer.RequestLiveVoice(pIngameCharacterIds[2], _LoadIngameVoicesCB, "ScreenOmniLive");
            mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.CHARACTER_C_WAIT;
        }
        else if (mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.CHARACTER_D)
        {
            HpUIAudioPlayer.RequestLiveVoice(pIngameCharacterIds[3], _LoadIngameVoicesCB, "ScreenOmniLive");
            mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.CHARACTER_D_WAIT;
        }
        else if (mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.CHARACTER_E)
        {
            HpUIAudioPlayer.RequestLiveVoice(pIngameCharacterIds[4], _LoadIngameVoicesCB, "ScreenOmniLive");
            mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.CHARACTER_E_WAIT;
        }
    }

    /// <summary>
    /// Each completion moves a _WAIT state on to the next request state; a call in any other state
    /// changes nothing.
    /// </summary>
    private void _LoadIngameVoicesCB()
    {
        if (mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.KIZUNA_A_WAIT)
        {
            mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.KIZUNA_B;
        }
        else if (mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.KIZUNA_B_WAIT)
        {
            mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.CHARACTER_A;
        }
        else if (mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.CHARACTER_A_WAIT)
        {
            mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.CHARACTER_B;
        }
        else if (mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.CHARACTER_B_WAIT)
        {
            mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.CHARACTER_C;
        }
        else if (mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.CHARACTER_C_WAIT)
        {
            mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.CHARACTER_D;
        }
        else if (mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.CHARACTER_D_WAIT)
        {
            mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.CHARACTER_E;
        }
        else if (mbrIngameVoicesFlow == eLOAD_INGAME_VOICES_FLOW.CHARACTER_E_WAIT)
        {
            // DONE lets _LoadingOnAwake start the BGM fade-out.
            mbrIngameVoicesFlow = eLOAD_INGAME_VOICES_FLOW.DONE;
        }
    }
    #endregion








    /// <summary>
    /// 終了リザルト画面　遷移開始
    /// </summary>
    private void _ProcessEndScreen()
    {
        // Movie mode goes to the movie result screen without storing rhythm results.
        if (OmniRhythmManager.I.bMovieMode)
        {
            _ProcessEndScreenMV();
        }
        else
        {
            _ProcessEndScreenStandard();
        }
    }

    /// <summary>
    /// 終了リザルト画面　遷移開始  //ライブ
    /// </summary>
    private void _ProcessEndScreenStandard()
    {
        //リズムパラメータ格納
        HpRhythmResultParams pResult = new HpRhythmResultParams();
        pResult.eDifficulty = OmniRhythmManager.I.pTheModel.eDifficulty;
        pResult.sChainBonus = OmniRhythmManager.I.pTheModel.sTotalChainBonus;
        pResult.sFeverBonus = OmniRhythmManager.I.pTheModel.sTotalFeverBonus;
        pResult.sExtraBonus = OmniRhythmManager.I.pTheModel.sTotalExtraBonus;
        // The model's total score is cast to int for the result params.
        pResult.sTotalScore = (int)OmniRhythmManager.I.pTheModel.sTotalScore;
        pResult.sMaxChainCount = OmniRhythmManager.I.pTheModel.sMaxChainCount;
        pResult.sTotalNotesCount = OmniRhythmManager.I.pTheModel.sTotalNotesCount;
        pResult.sLostCount = OmniRhythmManager.I.pTheModel.sLostCount;
        pResult.sMissCount = OmniRhythmManager.I.pTheModel.sMissCount;
        pResult.sGoodCount = OmniRhythmManager.I.pTheModel.sGoodCount;
        pResult.sGreatCount = OmniRhythmManager.I.pTheModel.sGreatCount;
        pResult.sPerfectCount = OmniRhythmManager.I.pTheModel.sPerfectCount;
        pResult.eRankType = OmniRhythmManager.I.pTheModel.eRankType;
        pResult.pSelectedCardId = OmniRhythmManager.I.pTheModel.pSelectedCardIdListOfList;
        pResult.pQteValueList = OmniRhythmManager.I.pTheModel.pQteValueList;
        pResult.bSuspended = false;
        // The results are stored statically on the result group before the screen request, so the
        // result screen can read them when it opens.
        HpScreenRhythmResultGroup.SetRhythmParameters(pResult);

        //チュートリアル中リズムのは、画面単体のチュートリアルが進展しているか、引いて判定
        if (HpTutorialManager.IsInTutorial())
        {
            // During the tutorial, the loading tips are switched to the after-live tutorial type
            // before the transition.
            HpScreenLoadingProduce.SetInstanceTipsType(HpDef.eLOADING_TIPS_TYPE.TUTORIAL_LIVE_AFTER);
        }

        //リザルト画面遷移
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.RHYTHM_RESULT, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// 終了リザルト画面　遷移開始  //ミュージックビデオ
    /// </summary>
    private void _ProcessEndScreenMV()
    {
        //リザルト画面遷移
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.RHYTHM_RESULT_FOR_MV, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }


    /// <summary>
    /// メドレーライブタイトル画面から使用されるライブ情報オブジェクト設定関数
    /// </summary>
    public static void SetLiveStarter(HpOmniLiveStarter pLiveStarter)
    {
        // Must be called before this screen's Awake, which reads s_pLiveStarter at once.
        s_pLiveStarter = pLiveStarter;
    }

    //リストにAssetBundle毎の情報を挟む
    static List<string> s_pAssetNameChara = new List<string>();     //キャラクター名束
    /// <summary>
    /// Set in _PostProcessAsset from common slot 1 and reset to empty by _UnloadAssetBundle.
    /// </summary>
    static string s_pAssetNameStage = string.Empty;                 //ステージ名束
    static HpOmniLiveStarter s_pLiveStarter = null;                 //ライブ情報
}
