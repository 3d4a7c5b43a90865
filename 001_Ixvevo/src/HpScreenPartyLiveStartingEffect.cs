/*
 * Builds and plays the party live starting screen. SetInputParameter stores the entry response,
 * deck index, background path and end callback in statics. During loading, CbLoadingProcess picks
 * one costume per supporter, requests every standing sprite and the background, and ends loading
 * once the pending count reaches zero. Start then gives the prepared data to the animation, and
 * EndAnimation, passed to Play and bound to the all-skip button, runs the end callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HpScreenPartyLiveStartingEffectSupporter
{
    public string producerName = string.Empty;
    public string comment = string.Empty;
    public HpDef.eSUPPORTER_TYPE supporterType = HpDef.eSUPPORTER_TYPE.GUEST;
    public HpMasterCardCostume masterCardCostume;
    public HpMasterSong masterSong;

    public HpScreenPartyLiveStartingEffectSupporter(string pProducerName, string pComment, HpDef.eSUPPORTER_TYPE eSupporterType, HpMasterCardCostume pMasterCardCostume, HpMasterSong pMasterSong)
    {
        producerName = pProducerName;
        comment = pComment;
        supporterType = eSupporterType;
        masterCardCostume = pMasterCardCostume;
        masterSong = pMasterSong;
    }

    /// <summary>
    /// Releases the sprites loaded for this supporter's costume; called from the screen's
    /// OnDestroy.
    /// </summary>
    public void Destroy()
    {
        masterCardCostume.UnloadAllSprites();
    }
}

public class HpScreenPartyLiveStartingEffect : MonoBehaviour
{
    static Action s_CB_END;
    static HpResponseCyclePartyLiveEntry s_RESPONSE = null;
    static string s_BG_PATH;
    static int s_DECK_INDEX;

    public GameObject partyLiveAnimationPrefab;
    public Transform partyLiveAnimationParent;
    public HpButtonEX skipButton;
    public HpButtonEX allSkipButton;

    private HpAnimationPartyLiveStarting mbrPartyLiveAnimation;
    HpScreenPartyLiveStartingEffectSupporter[] mbrSupporterDatas;
    /// <summary>
    /// Counts loads still pending: one for the own card, one per supporter and one for the
    /// background, so three supporters start it at five.
    /// </summary>
    int mbrLoadingCounter;

    HpSpriteCache mbrBgSpriteCache;
    HpMasterCardCostume mbrOwnCenterCardCostume;

    void Awake()
    {
        HpLoadingManager.SetLoadingProcessOnAwake(CbLoadingProcess);
    }

    void OnDestroy()
    {
        if (mbrSupporterDatas != null)
        {
            for (int i = 0; i < mbrSupporterDatas.Length; i++)
            {
                mbrSupporterDatas[i].Destroy();
            }
        }
        mbrOwnCenterCardCostume.UnloadAllSprites();

        HpCommonBgManager.I.HideImageBackground();
        if (mbrBgSpriteCache != null)
        {
            mbrBgSpriteCache.Unload();
        }
        // Clearing the response means a later screen needs a fresh SetInputParameter call.
        s_RESPONSE = null;
    }

    /// <summary>
    /// 入力データを設定する
    /// </summary>
    public static void SetInputParameter(HpResponseCyclePartyLiveEntry pResponse, int sDeckIndex,string pBgPath, Action cbEnd)
    {
        s_RESPONSE = pResponse;
        s_BG_PATH = pBgPath;
        s_CB_END = cbEnd;
        s_DECK_INDEX = sDeckIndex;
    }

    void Start()
    {
        // Start uses the supporter data and own costume that CbLoadingProcess filled, so it
        // depends on that process having run first.
        mbrPartyLiveAnimation = HpDef.Create<HpAnimationPartyLiveStarting>(partyLiveAnimationPrefab, partyLiveAnimationParent);
        mbrPartyLiveAnimation.Initialize(mbrSupporterDatas, mbrOwnCenterCardCostume);
        mbrPartyLiveAnimation.Play(EndAnimation);

        skipButton.OnClickUp(() =>
        {
            if (mbrPartyLiveAnimation.IsPlaying())
            {
                mbrPartyLiveAnimation.Skip();
            }
        });

        allSkipButton.OnClickUp(EndAnimation);

        //BGMを停止
        HpUIAudioPlayer.StopBgm(0.3f);
    }

    void Update()
    {
    }

    void CbLoadingProcess()
    {
        HpUserDeck mbrDeck = HpUserData.GetUserDecks().marathonDecks[s_DECK_INDEX];
        // The card at index 2 of the marathon deck is treated as the player's own center card.
        HpUserCard ownCenterUserCard = mbrDeck.GetCards()[2];
        mbrOwnCenterCardCostume = HpMasterManager.GetMasterData<HpMasterCardCostume>()[ownCenterUserCard.currentCostume.cardCostumeId];
        mbrLoadingCounter++;
        mbrOwnCenterCardCostume.GetSpriteStanding((pSprite) => { CbEndLoading(); });

        // Passing the center card id keeps the player's own card from being shown as a supporter
        // card.
        var costumeList = CreateDisplaySupporterCardCostumes(s_RESPONSE.supporters, mbrOwnCenterCardCostume.cardId);
        var masterSongDic = HpMasterManager.GetMasterData<HpMasterSong>();

        mbrSupporterDatas = new HpScreenPartyLiveStartingEffectSupporter[s_RESPONSE.supporters.Count];
        for (int i = 0; i < s_RESPONSE.supporters.Count; i++)
        {
            HpResponseCyclePartyLiveSupporter responseSupporter = s_RESPONSE.supporters[i];
            var song = masterSongDic[responseSupporter.songId];

            // costumeList[i] matches supporter i because the helper adds exactly one entry per
            // supporter.
            var supporter = new HpScreenPartyLiveStartingEffectSupporter(
                responseSupporter.name, responseSupporter.comment,
                (HpDef.eSUPPORTER_TYPE)responseSupporter.type, costumeList[i], song);
            mbrLoadingCounter++;
            supporter.masterCardCostume.GetSpriteStanding((pSprite) => { CbEndLoading(); });
            mbrSupporterDatas[i] = supporter;
        }

        mbrLoadingCounter++;
        mbrBgSpriteCache = new HpSpriteCache(s_BG_PATH);
        mbrBgSpriteCache.GetAsync(pSprite =>
        {
            HpCommonBgManager.I.ShowImageBackground(pSprite);
            CbEndLoading();
        });

        if (mbrLoadingCounter <= 0) {
            CbEndLoading();
        }
    }

    /// <summary>
    /// Chooses the card to show for each supporter by walking that supporter's cards in preference
    /// order, skipping any card already chosen for an earlier supporter and the player's center
    /// card. For example, with cards A to E at indexes 0 to 4 and C as the center card, index 2 is
    /// skipped and D at index 3 is chosen.
    /// </summary>
    List<HpMasterCardCostume> CreateDisplaySupporterCardCostumes(List<HpResponseCyclePartyLiveSupporter> pSupporters, int pSelfCenterCardId)
    {
        //対象のCardCostumeのリスト
        var resultsCostumeList = new List<HpMasterCardCostume>();

        var costumeDic = HpMasterManager.GetMasterData<HpMasterCardCostume>();

        //おすすめ度が高い順に検索
        int[] preferenceTable = new int[] { 2, 3, 1, 4, 0 };

        for (int i = 0; i < pSupporters.Count; ++i)
        {
            var resSupporter = pSupporters[i];

            HpMasterCardCostume targetCostume = null;
            for (int j = 0; j < resSupporter.cards.Length; j++)
            {
                var index = preferenceTable[j];
                var displayCard = resSupporter.cards[index];

                //カードが抽出リストに含まれていない、
                //かつ自身のセンターカードでなければ
                if (!resultsCostumeList.Exists((HpMasterCardCostume pResultCard) => { return (displayCard.cardId == pResultCard.cardId); }) &&
                     pSelfCenterCardId != displayCard.cardId
                    )
                {
                    // One costume is added per supporter, which keeps the list aligned
                    // with the supporter indices.
                    targetCostume = costumeDic[displayCard.costumeId];
                    break;
                }
            }
            // When every card is excluded, the most preferred card is shown anyway.
            if (targetCostume == null && resSupporter.cards.Length > 0)
            {
                targetCostume = costumeDic[resSupporter.cards[preferenceTable[0]].costumeId];
            }
            resultsCostumeList.Add(targetCostume);
        }

        return resultsCostumeList;
    }

    void CbEndLoading()
    {
        mbrLoadingCounter--;
        // Every sprite or background callback decrements the count, and loading is closed once
        // nothing is pending.
        if (mbrLoadingCounter <= 0)
        {
            HpLoadingManager.SetProgress(1.0f);
            HpLoadingManager.EndLoading();
        }
    }

    void EndAnimation()
    {
        // The callback is cleared after its first call, so the end of playback and the all-skip
        // button cannot both run it.
        if (s_CB_END != null)
        {
            s_CB_END();
            s_CB_END = null;
        }
    }
}
