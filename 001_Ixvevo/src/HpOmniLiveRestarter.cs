/*
 * Rebuilds the parameters for another live from stored state and hands them to
 * HpOmniLiveStarter.StartOmniLive. Each public method resolves the song difficulty from master
 * data, gathers a deck, a per-card motivation map and a kizuna list, and builds an
 * HpScreenOmniLiveParam through CreateLiveParam. It then sets HpScreenRhythmResultGroup's live
 * type, song and deck plus a next-screen action, and only after that creates the mode-specific
 * starter and starts it. The standard and cycle paths read the deck, idols and kizunas from
 * HpScreenWorkGroup's local loaders, while the saiko and marathon paths look the deck up by id in
 * HpUserData.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// LiveRuntimeDataをもとに次のライブを開始する
/// </summary>
public static class HpOmniLiveRestarter
{
    public static void RestartStandardLive(int sSongDifficultyId, int sQuestId)
    {
        HpMasterSongDifficulty songDifficulty = HpMasterManager.GetMasterDataSongDifficulty()[sSongDifficultyId];

        var idols = HpScreenWorkGroup.LoadIdolModelsByLocal();

        // Maps each locally saved idol's cardId to its current motivation as a float; ToDictionary
        // throws if two idols share a cardId.
        var idolMotivationDict = idols.ToDictionary(idol => idol.GetUserCard().cardId, idol => (float)idol.GetMotivation().Get(false));

        var george = HpScreenWorkGroup.LoadKizunaModelsByLocal();

        // Unwraps each kizuna model into its HpUserKizuna, the element type CreateLiveParam stores
        // and GetKizunaPerformData later searches.
        var kizunaList = george.GetKizunas().Select(kizunaModel => kizunaModel.GetUserKizuna()).ToList();

        var user = HpScreenWorkGroup.LoadInputParamByLocal().FindUserDeck();

        HpScreenOmniLiveParam omniLiveParam = CreateLiveParam(HpDef.eLIVE_TYPE.STANDARD, songDifficulty, user, idolMotivationDict, kizunaList);

        // The result group is given the same live type, song and deck this live uses, and this
        // happens before StartOmniLive is called.
        HpScreenRhythmResultGroup.SetLiveParameters(new HpRhythmResultLiveParams
        {
            liveType = HpDef.eLIVE_TYPE.STANDARD,
            selectedSongSet = new HpSongSet(songDifficulty.songId),
            deck = HpScreenWorkGroup.LoadInputParamByLocal().FindUserDeck()
        });

        HpScreenRhythmResultGroup.SetQuestId(sQuestId);

        // After the result, if a MAIN_QUEST_AFTER charageki exists for sQuestId it is prepared,
        // with voice per inputParam.hasVoice, and the charageki screen is requested only from the
        // preparation callback; otherwise PRODUCE_SELECT is requested.
        HpScreenRhythmResultGroup.SetNextAction(() =>
        {
            var isTutorialCharageki = HpDef.TryCreateCharagekiParamByQuestId(HpDef.eCHARAGEKI.MAIN_QUEST_AFTER, sQuestId, out HpCharagekiInputParam inputParam);
            if (isTutorialCharageki)
            {
                HpScreenCharageki.PrepareCharageki(inputParam, inputParam.hasVoice, () =>
                {
                    HpScreenCharageki.SetInputParam(inputParam);
                    HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.CHARAGEKI, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
                });
            }
            else
            {
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.PRODUCE_SELECT, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            }
        });
        HpStandardOmniLiveStarter liveStarter = new HpStandardOmniLiveStarter(omniLiveParam);
        HpOmniLiveStarter.StartOmniLive(liveStarter);
    }

    public static void RestartSaikoLive(int sSongDifficultyId, int sSaikoLiveId, ulong sDeckId, uint sGuestUserId, ulong sGuestCenterCardId)
    {
        HpMasterSongDifficulty songDifficulty = HpMasterManager.GetMasterDataSongDifficulty()[sSongDifficultyId];
        HpUserDeck pUserDeck = HpUserData.GetUserDecks().FindUserDeckById(sDeckId);

        var cards = pUserDeck.GetCards();
        var motivationDict = new Dictionary<int, float>();
        // Every deck card gets a fixed motivation of 0 here instead of a stored value;
        // Dictionary.Add throws if the deck repeats a cardId.
        for(int i = 0; i < cards.Length; i++)
        {
            motivationDict.Add(cards[i].cardId, 0);
        }

        // Unlike the standard path, kizunas come straight from HpUserData rather than the work
        // group.
        var omniLiveParam = CreateLiveParam(HpDef.eLIVE_TYPE.SAIKO_LIVE, songDifficulty, pUserDeck, motivationDict, HpUserData.GetUserKizunas().kizunas);

        HpScreenRhythmResultGroup.SetLiveParameters(new HpRhythmResultLiveParams() 
        {
            liveType = HpDef.eLIVE_TYPE.SAIKO_LIVE,
            selectedSongSet = new HpSongSet(songDifficulty.songId),
            deck = pUserDeck
        });

        HpScreenRhythmResultGroup.SetNextAction(() =>
        {
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.SAIKO_LIVE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        });

        // The guest user and guest centre card ids go to the saiko starter, which puts them into
        // its start request.
        HpSaikoOmniLiveStarter liveStarter = new HpSaikoOmniLiveStarter(omniLiveParam, sSaikoLiveId, sGuestUserId, sGuestCenterCardId);
        HpOmniLiveStarter.StartOmniLive(liveStarter);
    }
    
    public static void RestartMarathonLive(int sSongDifficultyId, int sMarathonId, ulong sDeckId)
    {
        HpMasterSongDifficulty songDifficulty = HpMasterManager.GetMasterDataSongDifficulty()[sSongDifficultyId];
        HpUserDeck pUserDeck = HpUserData.GetUserDecks().FindUserDeckById(sDeckId);

        var cards = pUserDeck.GetCards();
        var motivationDict = new Dictionary<int, float>();
        for (int i = 0; i < cards.Length; i++)
        {
            // Marathon lives give every deck card a fixed motivation of 100.
            motivationDict.Add(cards[i].cardId, 100);
        }

        HpScreenMarathonEvent.SetInputParam(sMarathonId);
        HpScreenMarathonEventLiveTop.SetMarathonId(sMarathonId, 0);

        var omniLiveParam = CreateLiveParam(HpDef.eLIVE_TYPE.MARATHON_EVENT, songDifficulty, pUserDeck, motivationDict, HpUserData.GetUserKizunas().kizunas);
        // sEventId is set only on the marathon and cycle paths; HpRhythmParamBinder.Bind forwards
        // it to the rhythm parameters.
        omniLiveParam.sEventId = sMarathonId;

        HpScreenRhythmResultGroup.SetLiveParameters(new HpRhythmResultLiveParams()
        {
            liveType = HpDef.eLIVE_TYPE.MARATHON_EVENT,
            selectedSongSet = new HpSongSet(songDifficulty.songId),
            deck = pUserDeck
        });

        HpScreenRhythmResultGroup.SetMarathonId(sMarathonId);

        HpScreenRhythmResultGroup.SetNextAction(() =>
        {
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MARATHON_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        });

        HpMarathonEventOmniLiveStarter liveStarter = new HpMarathonEventOmniLiveStarter(omniLiveParam, sMarathonId);
        HpOmniLiveStarter.StartOmniLive(liveStarter);
    }

    public static void RestartCycleLive(int sSongDifficultyId, int sCycleId, ulong sDeckId, bool bIsLpBoost)
    {
        HpMasterSongDifficulty songDifficulty = HpMasterManager.GetMasterDataSongDifficulty()[sSongDifficultyId];

        var user = HpScreenWorkGroup.LoadInputParamByLocal().FindUserDeck();

        var idols = HpScreenWorkGroup.LoadIdolModelsByLocal();

        var idolMotivationDict = idols.ToDictionary(idol => idol.GetUserCard().cardId, idol => (float)idol.GetMotivation().Get(false));

        var george = HpScreenWorkGroup.LoadKizunaModelsByLocal();

        var kizunaList = george.GetKizunas().Select(kizunaModel => kizunaModel.GetUserKizuna()).ToList();

        // Cycle lives take deck, motivations and kizunas from the same local sources as the
        // standard path, then register the cycle id.
        HpScreenCycleEvent.SetInputParam(sCycleId);

        var omniLiveParam = CreateLiveParam(HpDef.eLIVE_TYPE.CYCLE_EVENT, songDifficulty, user, idolMotivationDict, kizunaList);
        omniLiveParam.sEventId = sCycleId;

        HpScreenRhythmResultGroup.SetLiveParameters(new HpRhythmResultLiveParams()
        {
            liveType = HpDef.eLIVE_TYPE.CYCLE_EVENT,
            selectedSongSet = new HpSongSet(songDifficulty.songId),
            deck = user
        });

        HpScreenRhythmResultGroup.SetCycleId(sCycleId);

        HpScreenRhythmResultGroup.SetNextAction(() =>
        {
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.CYCLE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        });

        // bIsLpBoost is passed only to the cycle starter.
        HpCycleEventOmniLiveStarter liveStarter = new HpCycleEventOmniLiveStarter(omniLiveParam, sCycleId, bIsLpBoost);
        HpOmniLiveStarter.StartOmniLive(liveStarter);
    }

    /// <summary>
    /// Copies the common fields into a new HpScreenOmniLiveParam, casting the master difficulty int
    /// to OrDef.eDIFFICULTY and resolving the song by songId; sEventId is left to the caller.
    /// </summary>
    private static HpScreenOmniLiveParam CreateLiveParam(
        HpDef.eLIVE_TYPE eLiveType,
        HpMasterSongDifficulty pMasterSongDifficulty, 
        HpUserDeck pUserDeck, 
        Dictionary<int, float> pMotivationDict, 
        List<HpUserKizuna> pUserKizunaList)
    {
        HpScreenOmniLiveParam result = new HpScreenOmniLiveParam();
        result.eLiveDifficulty = (OrDef.eDIFFICULTY)pMasterSongDifficulty.difficulty;
        result.pCurrentSong = HpMasterManager.GetMasterDataSong()[pMasterSongDifficulty.songId];
        result.eLiveType = eLiveType;
        result.pUserDeck = pUserDeck;
        result.pMotivationDict = pMotivationDict;
        result.pUserKizunaList = pUserKizunaList;
        // While cbOnLiveQuit stays null, a force quit in HpOmniLiveStarter falls back to the
        // starter's own ProcessLiveForceQuit.
        result.cbOnLiveQuit = null;
        return result;
    }
}
