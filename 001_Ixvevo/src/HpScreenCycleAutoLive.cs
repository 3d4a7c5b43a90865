/*
 * Runs an automatic live for a cycle event, driven by a small state machine in Update. Awake gives
 * the loader the deck and song-difficulty ids stored by SetInputParam, plus SkipLive to call when
 * a saved request for the current event already exists. Otherwise the screen shows the song title,
 * picks a roulette by weight, and starts the roulette, the loop effect and the song. It then waits
 * for a button press that starts the lottery, and saves the request locally as soon as the result
 * is known. A second press, once the state is FINISH, sends that request to the rhythm result
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HpScreenCycleAutoLive : MonoBehaviour
{
    /// <summary>
    /// Seconds the LOOP state must last before a press starts the lottery; timed from the reset of
    /// mbrElapsedTime in StartRouletteEffect.
    /// </summary>
    private const float c_ALLOW_INPUT_DELAY_ON_START = 2.0f;
    private const float c_ALLOW_INPUT_DELAY_ON_FINISH = 1.0f;
    
    /// <summary>
    /// Update acts only on LIVESTART, STARTROULETTE and STARTLOTTERY, each for one frame before
    /// moving to a waiting state. IDLE, LOOP and LOTTELY are left only through a callback or the
    /// button.
    /// </summary>
    enum eEFFECTSTATE
    {
        IDLE,
        LIVESTART,
        STARTROULETTE,
        LOOP,
        STARTLOTTERY,
        LOTTELY,
        FINISH,
    }

    [SerializeField]
    private HpRouletteScroll rouletteScroll;
    
    [SerializeField]
    private HpCycleAutoLiveEffectManager autoLiveEffect;

    [SerializeField]
    private HpButton moveNextButton;

    [SerializeField]
    private HpScreenCycleAutoLiveLoader liveLoader;
    
    private eEFFECTSTATE mbrCurrentState;
    /// <summary>
    /// Value returned by LotteryRoulette; it is sent as successProbPercent and passed to the finish
    /// effect.
    /// </summary>
    private int mbrRouletteResult;
    /// <summary>
    /// Chosen by DeriveRouletteId when the roulette starts, and sent with the request.
    /// </summary>
    private int mbrRouletteId;

    private HpMasterSongDifficulty mbrSongDifficulty;
    private float mbrElapsedTime = 0;
    
    /// <summary>
    /// Static so that ids set through SetInputParam before this screen exists are still there when
    /// Awake reads them.
    /// </summary>
    private static UInt64 s_DECK_ID = 0;
    private static int s_SONG_DIFFUCULTY = 0;

    void Awake()
    {
        NullCheck();
        
        liveLoader.InitState();
        liveLoader.SetLoadingParams(
            s_DECK_ID, 
            s_SONG_DIFFUCULTY, 
            () => SkipLive()
        );
        HpLoadingManager.SetLoadingProcessOnAwake(liveLoader.CbOnLoading, false);
    }

    void Start()
    {
        mbrCurrentState = eEFFECTSTATE.LIVESTART;
        moveNextButton.OnClickUp(OnClickTransitionStateButton);
        HpUIAudioPlayer.StopBgm();
    }

    void Update()
    {
        // Accumulates in every state, but it only matters after StartRouletteEffect resets it to
        // zero.
        mbrElapsedTime += Time.deltaTime;
        
        switch (mbrCurrentState)
        {
            case eEFFECTSTATE.LIVESTART:
                StartLiveEffect();
                // Moves away from LIVESTART at once so the title is not restarted next frame; the
                // title's completion callback sets STARTROULETTE.
                mbrCurrentState = eEFFECTSTATE.IDLE;
                break;

            case eEFFECTSTATE.STARTROULETTE:
                StartRouletteEffect();
                mbrCurrentState = eEFFECTSTATE.LOOP;
                break;
            
            case eEFFECTSTATE.STARTLOTTERY:
                StartLottery();
                mbrCurrentState = eEFFECTSTATE.LOTTELY;
                break;

            case eEFFECTSTATE.FINISH:
            case eEFFECTSTATE.LOOP:
            case eEFFECTSTATE.IDLE:
            case eEFFECTSTATE.LOTTELY:
            default:
                break;
        }
    }

    private void OnDestroy()
    {
        autoLiveEffect.UnloadAssetBundles();
    }

    /// <summary>
    /// Must be called before this screen's Awake; if it is not, the ids stay 0 or keep the values
    /// from an earlier call.
    /// </summary>
    public static void SetInputParam(UInt64 uDeckId, int sSongDifficulty)
    {
        s_DECK_ID = uDeckId;
        s_SONG_DIFFUCULTY = sSongDifficulty;
    }

    private void StartLiveEffect()
    {
        // mbrSongDifficulty must be set here first, because roulette candidate lookup, PlayBGM and
        // the result parameters all read it.
        mbrSongDifficulty = HpMasterManager.GetMasterData<HpMasterSongDifficulty>()[s_SONG_DIFFUCULTY];
        
        autoLiveEffect.ShowLiveTitle(
            mbrSongDifficulty,
            () => { mbrCurrentState = eEFFECTSTATE.STARTROULETTE; } 
        );
    }

    private void StartRouletteEffect()
    {
        StartRoulette();
        autoLiveEffect.StartLoopEffect();
        PlayBGM();
        mbrElapsedTime = 0;
    }
    
    /// <summary>
    /// Example: a press 1.5 s into LOOP is ignored, and one at 2.0 s or later moves to
    /// STARTLOTTERY. In FINISH a press ends the live; in any other state it does nothing.
    /// </summary>
    private void OnClickTransitionStateButton()
    {
        bool isReadyForLotteryStart = mbrCurrentState == eEFFECTSTATE.LOOP
                        && mbrElapsedTime >= c_ALLOW_INPUT_DELAY_ON_START;
        
        if (isReadyForLotteryStart)
        {
            mbrCurrentState = eEFFECTSTATE.STARTLOTTERY;
            return;
        }
        
        bool isAbleToFinishLive = mbrCurrentState == eEFFECTSTATE.FINISH;
        if (isAbleToFinishLive)
        {
            OnFinishLive();
        }
    }

    private void StartLottery()
    {
        // The result is assigned on return, so it is already set when the completion callback
        // reads it. One second after the finish effect, FINISH is set and the finish press becomes
        // possible.
        mbrRouletteResult = rouletteScroll.LotteryRoulette(() =>
        {
            autoLiveEffect.StartLotteryFinishEffect(mbrRouletteResult);
            
            HpWait.WaitSeconds(1.0f, () =>
            {
                autoLiveEffect.ShowTouchText();
                mbrCurrentState = eEFFECTSTATE.FINISH;
            });
        });

        autoLiveEffect.StartLotteryEffect();
        // Saved right away, before the spin completes, so a later visit during the same event
        // makes the loader call SkipLive with this request.
        HpScreenCycleAutoLiveDataStore.SetInterruptionData(CreateCycleAutoLiveRequestParams());
    }

    private HpRequestCycleAutoLive CreateCycleAutoLiveRequestParams()
    {
        HpRequestCycleAutoLive pAutoLiveParam = new HpRequestCycleAutoLive()
        {
                cycleId = HpEventContainer.I.GetInSessionEvent().GetData().id,
                deckId = s_DECK_ID,
                songDifficultyId = s_SONG_DIFFUCULTY,
                rouletteId = mbrRouletteId,
                successProbPercent = mbrRouletteResult,
        };

        return pAutoLiveParam;
    }

    void OnFinishLive()
    {    
        // Get request data & transit.
        TransitToResult(CreateCycleAutoLiveRequestParams());
    }

    private void StartRoulette()
    {
        // Must come before the percent lookup, which filters by this id.
        mbrRouletteId = DeriveRouletteId();
        List<int> sProbPercentList = GetProbPercentList(mbrRouletteId);
        rouletteScroll.StartRourette(sProbPercentList);
    }

    /// <summary>
    /// Collects successProbPercent from every row with this roulette id, in the order of the master
    /// data's Values; the list is empty if no row matches.
    /// </summary>
    private List<int> GetProbPercentList(int sRouletteId)
    {
        var sItems = HpMasterManager.GetMasterData<HpMasterCycleAutoLiveRouletteSuccessProbPercents>().Values;
        var sRouletteRates = sItems.Where((pPercent) => pPercent.rouletteId == sRouletteId)
            .Select(pPercent => pPercent.successProbPercent);
        
        return sRouletteRates.ToList();
    }

    /// <summary>
    /// Weighted pick. With weights 3 and 1 the total is 4, and Range(1, 5) yields 1 to 4. Draws 1
    /// to 3 reach zero or less at the first candidate, and 4 reaches it at the second. With no
    /// candidates the loop never runs and 0 is returned.
    /// </summary>
    private int DeriveRouletteId()
    {
        List<HpMasterCycleAutoLiveRouletteDifficulties> sRouletteCandidates = GetRouletteCandidates();
        int sTotalWeight = sRouletteCandidates.Sum(pRoulette => pRoulette.weight);
        int sRandomResult = UnityEngine.Random.Range(1, sTotalWeight + 1);
        
        for (int i = 0; i < sRouletteCandidates.Count; i++)
        {
            var sRouletteCandidate = sRouletteCandidates[i];
            sRandomResult -= sRouletteCandidate.weight;
            
            if (sRandomResult <= 0)
            {
                return (int)sRouletteCandidate.keyId;
            }
        }
        
        return 0;
    }

    private List<HpMasterCycleAutoLiveRouletteDifficulties> GetRouletteCandidates()
    {
        // The cast throws if the in-session event is not an HpCycleEventData.
        var sEvent = (HpCycleEventData)HpEventContainer.I.GetInSessionEvent();
        int sRouletteSetId = sEvent.GetCycleData().autoLiveRouletteDifficultySetId;
		
        var sRouletteDifficulties = HpMasterManager.GetMasterData<HpMasterCycleAutoLiveRouletteDifficulties>().Values;
        // Candidates must match both the current song's difficulty and the event's roulette set.
        var sRouletteCandidates = sRouletteDifficulties.Where((pRoulette) =>
                pRoulette.difficulty == mbrSongDifficulty.difficulty &&
                pRoulette.setId == sRouletteSetId);

        return sRouletteCandidates.ToList();
    }

    private void SkipLive()
    {
        var sRequestData = HpScreenCycleAutoLiveDataStore.GetInterruptionData();
        // Sets mbrSongDifficulty from the saved request, because the result parameters built in
        // TransitToResult read it.
        mbrSongDifficulty = HpMasterManager.GetMasterData<HpMasterSongDifficulty>()[sRequestData.songDifficultyId];
        TransitToResult(sRequestData);
    }

    void TransitToResult(
		HpRequestCycleAutoLive pRequestParams
		)
    {
        // All result-group parameters and the next action are set before the screen request.
        HpScreenRhythmResultGroup.SetCycleAutoLiveParams(pRequestParams);
        HpScreenRhythmResultGroup.SetRhythmParameters(CreateRhythmParams());
        HpScreenRhythmResultGroup.SetLiveParameters(CreateRhythmResultParams());
        SetLiveResultNextAction();
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.RHYTHM_RESULT, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }
		
    void SetLiveResultNextAction()
    {
        // After the result screen, goes to the limited appeal screen if it has been elected, and
        // to the cycle top otherwise.
        HpScreenRhythmResultGroup.SetNextAction(() =>
        {	
            var sIsReservedLimitedAppealTime = HpScreenEventLimitedAppealTime.IsElectedAppealTime();
            if (sIsReservedLimitedAppealTime)
            {
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EVENT_LIMITED_APPEAL_TIME, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
                return;
            }      
            
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.CYCLE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        });
    }

    private HpRhythmResultLiveParams CreateRhythmResultParams()
    {
        return new HpRhythmResultLiveParams()
        {
            liveType = HpDef.eLIVE_TYPE.CYCLE_EVENT_AUTO,
            selectedSongSet = new HpSongSet(mbrSongDifficulty.songId),
            deck = HpScreenWorkGroup.LoadInputParamByLocal().FindUserDeck(),
        };
    }
    
    private HpRhythmResultParams CreateRhythmParams()
    {
        var sowningCards = HpUserData.GetUserCards().cards;
        return new HpRhythmResultParams()
        {
            pSelectedCardId = sowningCards.Select((pCard) => new List<int>(){ pCard.cardId}).ToList(),
            pQteValueList = new List<int>(),
            eDifficulty = (OrDef.eDIFFICULTY)mbrSongDifficulty.difficulty,
        };
    }

    private void PlayBGM()
    {
        HpUIAudioPlayer.StopBgm();
        HpUIAudioPlayer.PlayBgm(mbrSongDifficulty.songId);
    }

    private void NullCheck()
    {
    }
}
