/*
 * Base for the mode-specific live starters, holding one live's input parameters and the server's
 * start response. StartOmniLive picks the 3D or 2D live screen from the operation type chosen in
 * the constructor, stores the starter on that screen and requests it. ReqAPI lets the subclass
 * send its own start request; cbOnStartApiReceived then keeps the response, swaps in the returned
 * deck, gathers deck and kizuna character ids and records any guest before calling back.
 * BindRhythmParam and GetKizunaPerformData read that stored response, so they must run only after
 * ReqAPI has succeeded.
 */
using UnityEngine;
using System;
using System.Linq;

public abstract class HpOmniLiveStarter
{
    /// <summary>
    /// Reached by subclasses through GetOmniLiveParam; its pUserDeck is replaced by the response
    /// deck once the start API answers.
    /// </summary>
    private HpScreenOmniLiveParam mbrInputParam;
    private eLIVE_OPERATION_TYPE mbrLiveOperationType;
    
    /// <summary>
    /// Null until the start API responds; BindRhythmParam, GetKizunaPerformData and both Collect
    /// methods dereference it.
    /// </summary>
    private HpResponseLiveStarting mbrResponseLiveStarting;
    private int[] mbrUserDeckCharacterIds;
    private int[] mbrKizunaCharacterIds;

    /// <summary>
    /// Set only when the response carries a guest card with a non-zero id; otherwise these keep
    /// null and false.
    /// </summary>
    private HpUserCard mbrGuestCenterCard;
    private bool mbrIsGuestFriend;

    public enum eLIVE_OPERATION_TYPE
    {
        LIVE_3D,
        LIVE_2D,
    }

    /// <summary>
    /// DetermineLiveOperationType is virtual and called here, so an override runs before a subclass
    /// constructor body has assigned that subclass's fields.
    /// </summary>
    public HpOmniLiveStarter(HpScreenOmniLiveParam pInputParam)
    {
        mbrInputParam = pInputParam;
        mbrLiveOperationType = DetermineLiveOperationType();
        // sMasterLiveId mirrors the current song's keyId.
        mbrInputParam.sMasterLiveId = (int)mbrInputParam.pCurrentSong.keyId;
    }

    //============================================================
    // 派生クラスが実装
    //============================================================
    protected abstract void InternalReqAPI(Action<HpResponseLiveStarting> pCallbackOnSuccess);
    protected abstract void ProcessLiveForceQuit();

    //============================================================
    // 一連のライブ開始フローのエントリポイント
    //============================================================
    public static void StartOmniLive(HpOmniLiveStarter pStarter, HpLoadingManager.eLOADTYPE eLoadType = HpLoadingManager.eLOADTYPE.SCREEN_LIVE_PREPARATION)
    {
        HpDef.eSCREENPATHTYPE screenType = HpDef.eSCREENPATHTYPE.OMNI_LIVE;
        // OMNI_LIVE is the fallback; each case also hands the starter to the static setter of the
        // screen that is then requested.
        switch(pStarter.mbrLiveOperationType)
        {
            case eLIVE_OPERATION_TYPE.LIVE_3D:
                screenType = HpDef.eSCREENPATHTYPE.OMNI_LIVE;
                HpScreenOmniLive.SetLiveStarter(pStarter);
                break;
            case eLIVE_OPERATION_TYPE.LIVE_2D:
                screenType = HpDef.eSCREENPATHTYPE.OMNI_LIVE2D;
                HpScreenOmniLive2D.SetLiveStarter(pStarter);
                break;
        }

        HpUIManager.ReqScreen(screenType, eLoadType);
    }

    //============================================================
    // スタートAPIをたたく処理
    //============================================================
    public void ReqAPI(Action<HpResponseLiveStarting> pCallbackOnSuccess)
    {
        // The subclass's success callback is wrapped so the response is stored and processed
        // before pCallbackOnSuccess receives it.
        InternalReqAPI((HpResponseLiveStarting pResp) =>
        {
            cbOnStartApiReceived(pResp, pCallbackOnSuccess);
        });
    }

    //============================================================
    // ライブ開始パラメータの組み立て関数
    //============================================================
    public OmniRhythmParam BindRhythmParam(
        AssetBundle pData,
        OmniLiveInitParam pOmniLiveInitParam,
        OmniLiveParam_Intro pOmniLiveParam_Intro = null, 
        OtAssetBundleIntro pOtAssetBundleIntro = null)
    {
        int sKizunaId = 0;
        int sKizunaLevel = 0;
        // Both values stay 0 when the response names no friendship.
        GetKizunaPerformData(out sKizunaId, out sKizunaLevel);

        //引数でイントロ情報が渡されていなかったら、OmniLiveInitParamのイントロ情報をつかいます
        //暫定処置として
        if (pOmniLiveParam_Intro == null && pOmniLiveInitParam != null)
        {
            pOmniLiveParam_Intro = pOmniLiveInitParam.info_INTRO;
        }
        if (pOtAssetBundleIntro == null && pOmniLiveInitParam != null)
        {
            pOtAssetBundleIntro = new OtAssetBundleIntro();
            pOtAssetBundleIntro.prefabIntro = pOmniLiveInitParam.effect_INTRO.pTheEffect;
            pOtAssetBundleIntro.startTime = pOmniLiveInitParam.effect_INTRO.fStartTime;
            pOtAssetBundleIntro.duration = pOmniLiveInitParam.effect_INTRO.fDuration;
        }

        // Deck, rank thresholds and base score come from the start response, not from the values
        // the caller originally supplied.
        HpRhythmParamBinder pBinder = new HpRhythmParamBinder
        {
            pDataAssetBundle = pData,
            pInputParam = mbrInputParam,
            pUserDeck = new HpUserDeck(mbrResponseLiveStarting.currentDeck),
            pSongDifficulty = mbrResponseLiveStarting.songDifficulty,
            sBaseScore = mbrResponseLiveStarting.baseScore,

            sKizunaId = sKizunaId,
            sKizunaLevel = sKizunaLevel,
            pGuestCenterCard = mbrGuestCenterCard,
            bIsFriend = mbrIsGuestFriend,

            cbOnLiveForceQuit = CbOnLiveForceQuit,

            pOmniLiveParam_Intro = pOmniLiveParam_Intro,
            pOtAssetBundleIntro = pOtAssetBundleIntro
        };
        // Subclasses may adjust the binder here, for example bIsMovieMode, bDoShowLyrics or
        // pLiveSetting, none of which is set above, before Bind runs.
        cbOnBeforeBindRhyhtmParam(pBinder);
        return pBinder.Bind();
    }

    //============================================================
    // 絆パフォーマンス情報を収集
    //============================================================
    public bool GetKizunaPerformData(out int sMasterKizunaId, out int sUserKizunaLv)
    {
        var kizunaList = mbrInputParam.pUserKizunaList;
        // The friendship id is always written out, even when the method returns false; the level
        // is looked up only when that id is non-zero and a kizuna list exists, so an id of 0 gives
        // (0, 0) and false.
        sMasterKizunaId = mbrResponseLiveStarting.characterFriendshipId;
        if (mbrResponseLiveStarting.characterFriendshipId != 0 && kizunaList != null)
        {
            sUserKizunaLv = kizunaList.FirstOrDefault(pUserKizuna =>
            {
                return pUserKizuna.GetKizunaId() == mbrResponseLiveStarting.characterFriendshipId;
            }).GetLevel();
            return true;
        }
        sUserKizunaLv = 0;
        return false;
    }

    //============================================================
    // データアクセッサ関数
    //============================================================
    public int[] GetCharacterIds()
    {
        return mbrUserDeckCharacterIds;
    }

    public int[] GetKizunaCharacterIds()
    {
        return mbrKizunaCharacterIds;
    }

    public HpScreenOmniLiveParam GetOmniLiveParam()
    {
        return mbrInputParam;
    }

    //============================================================
    // ライブ開始に必要な情報を集計する便利関数
    //============================================================
    protected int FindSongDifficultyId()
    {
        // Reverse lookup of the difficulty table by song keyId and difficulty; with no match
        // FirstOrDefault yields a default pair, so the default key is returned.
        return HpMasterManager.GetMasterDataSongDifficulty().FirstOrDefault(pair => pair.Value.songId == mbrInputParam.pCurrentSong.keyId && pair.Value.difficulty == (int)mbrInputParam.eLiveDifficulty).Key;
    }

    //============================================================
    // OmniLiveの実行モードを決定する関数
    //============================================================
    protected virtual eLIVE_OPERATION_TYPE DetermineLiveOperationType()
    {
        eLIVE_OPERATION_TYPE eResult = eLIVE_OPERATION_TYPE.LIVE_3D;

        // Without saved settings the result stays LIVE_3D; with settings, LIVE_2D is chosen only
        // when Is3dOmmitted returns true for the saved operation type.
        HpLocalDataLiveSetting pSetting = HpLocalDataLiveSetting.LoadLiveSetting();
        if (pSetting != null)
        {
            if (HpScreenOmniLive.Is3dOmmitted(pSetting.liveOperationType))
            {
                eResult = eLIVE_OPERATION_TYPE.LIVE_2D;
            }
        }
        else
        {
            //ローカル設定がなかったら3Dで行く
        }

        return eResult;
    }

    //============================================================
    // したコルをたたいて開始する
    //============================================================
    private void cbOnStartApiReceived(HpResponseLiveStarting pResp, Action<HpResponseLiveStarting> pCallbackOnSuccess)
    {
        //レスポンスを頭出しで受け取っておく
        mbrResponseLiveStarting = pResp;

        //現デッキはレスポンスの返却してきたデッキにする
        mbrInputParam.pUserDeck = new HpUserDeck(pResp.currentDeck);

        //デッキに含まれるキャラクタと絆対象のキャラクターIDをおさえておく
        CollectCharacterIdsInUserDeck();
        CollectKizunaCharacterIds();

        // ゲストカードが存在する場合は挿げ替える
        if (pResp.guest.card.id != 0)
        {
            this.mbrGuestCenterCard = new HpUserCard(pResp.guest.card, null);
            this.mbrIsGuestFriend = pResp.guest.isFriend;
        }

        //準備完了コールバック
        pCallbackOnSuccess.Invoke(pResp);
    }

    //============================================================
    // BindRhythmParamを呼ぶ直前に仕込みができるように
    //============================================================
    protected virtual void cbOnBeforeBindRhyhtmParam(HpRhythmParamBinder pBinder)
    {
    }

    //============================================================
    // デッキに含まれるキャラクタのキャラクターIDを集計
    //============================================================
    protected void CollectCharacterIdsInUserDeck()
    {
        // Produces one character id per deck card, in the response deck's card order, by looking
        // each cardId up in the master card table.
        var cardListInDeck = mbrResponseLiveStarting.currentDeck.cards;
        var cardCountInDeck = cardListInDeck.Count;
        mbrUserDeckCharacterIds = new int[cardCountInDeck];
        for (int i = 0; i < cardCountInDeck; i++)
        {
            mbrUserDeckCharacterIds[i] = HpDef.GetMasterCardByCardID(mbrResponseLiveStarting.currentDeck.cards[i].cardId).characterId;
        }
    }

    //============================================================
    // 絆対象のキャラクターIDを集計
    //============================================================
    protected void CollectKizunaCharacterIds()
    {
        // A friendship id of 0 yields an empty array rather than null; otherwise the ids come from
        // the master friendship entry.
        if (mbrResponseLiveStarting.characterFriendshipId == 0)
        {
            mbrKizunaCharacterIds = new int[0];
        }
        else
        {
            HpMasterCharacterFriendships pFriend = HpMasterManager.GetMasterDataCharacterFriendships()[mbrResponseLiveStarting.characterFriendshipId];
            mbrKizunaCharacterIds = pFriend.GetKizunaCharacterIdsInLive();
        }
    }

    //============================================================
    // ライブ強制終了時の処理
    //============================================================
    private void CbOnLiveForceQuit()
    {
        // Only the screen matching this starter's operation type has its rhythm pack destroyed.
        if (mbrLiveOperationType == eLIVE_OPERATION_TYPE.LIVE_3D)
        {
            HpScreenOmniLive.I.DestroyOmniRhythmPack();
        }
        if (mbrLiveOperationType == eLIVE_OPERATION_TYPE.LIVE_2D)
        {
            HpScreenOmniLive2D.I.DestroyOmniRhythmPack();
        }

        HpDef.DeleteLivePlayingData();

        // After the playing data is deleted, exactly one of the param's cbOnLiveQuit or the
        // subclass's ProcessLiveForceQuit runs.
        if (mbrInputParam.cbOnLiveQuit != null)
        {
            mbrInputParam.cbOnLiveQuit.Invoke();
        }
        else
        {
            ProcessLiveForceQuit();
        }
    }
}
