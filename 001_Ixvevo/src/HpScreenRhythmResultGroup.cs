using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HpScreenRhythmResultGroup : MonoBehaviour
{
    #region Const & Static

    /// <summary>
    /// These inputs outlive any one screen object. OnDestroy resets live params, rhythm params,
    /// quest id and next action, while marathon id, cycle id and the auto-live request keep their
    /// last values until set again.
    /// </summary>
    private static HpRhythmResultLiveParams 	s_LiveParams;
    private static HpRhythmResultParams 		s_RhythmParams;
    private static int 						s_QuestId;
    private static int 						s_MarathonId;
    private static int 						s_CycleId;
    private static Action 					s_NextAction;
    private static HpRequestCycleAutoLive 	s_CycleAutoLiveParams;

    #endregion

    #region Serialize
    
    [SerializeField] private HpSwitchList			switchList;
    [SerializeField] private GameObject				header;
    [SerializeField] private HpScreen				thisScreen;

    #endregion

    #region Private

    private Sprite 							mbrMusicJacket;
    private HpResponseLiveEnding			mbrResponseLiveEnding;
    private HpResponseClearedMissions		mbrResponseClearedMission;
    private HpRhythmResultExpParams			mbrExpParams;

    /// <summary>
    /// Starting at START makes the first OnLoading call begin the loads. WAIT marks a step in
    /// flight, so calls made meanwhile do nothing.
    /// </summary>
    private HpScreenRhythmResultGroup.eLOADING_STATE mbrLoadingState = HpScreenRhythmResultGroup.eLOADING_STATE.START;
    private enum eLOADING_STATE {
        WAIT,
        START,
        REQUEST_MISSION,
        END,
    }

    /// <summary>
    /// Values are cast to int and used as indices into switchList, so their order must match the
    /// screens in that list; RHYTHM_RESULT_GET_EXP is 4 and RHYTHM_RESULT_GET_REWARD is 5.
    /// </summary>
    public enum eSCREEN_INDEX {
        RHYTHM_RESULT,
        RHYTHM_RESULT_MISSION,
        RHYTHM_RESULT_SUPPORTERS,
        RHYTHM_RESULT_PARTY,
        RHYTHM_RESULT_GET_EXP,
        RHYTHM_RESULT_GET_REWARD,
    }

    #endregion
    
    #region Accessor

    /// <summary>
    /// Assigned in Awake and cleared in OnDestroy. HpScreenRhythmResultMission reads the loaded
    /// responses and the quest id through it.
    /// </summary>
    public static HpScreenRhythmResultGroup I = null;

    public static void SetLiveParameters(HpRhythmResultLiveParams pLiveParams)
    {
        s_LiveParams = pLiveParams;
    }
    
    public static void SetRhythmParameters(HpRhythmResultParams pRhythmParams)
    {
        s_RhythmParams = pRhythmParams;
    }

    public static void SetQuestId(int sQuestId) {
        s_QuestId = sQuestId;
    }

    public static void SetMarathonId(int sMarathonId) {
		s_MarathonId = sMarathonId;
	}

    public static void SetCycleId(int sCycleId) {
		s_CycleId = sCycleId;
	}

    public static void SetCycleAutoLiveParams(HpRequestCycleAutoLive pParams) {
        s_CycleAutoLiveParams = pParams;
    }

    public static void SetNextAction(Action pAction) {
        s_NextAction = pAction;
    }

    #endregion

    #region Unity Event 

    private void Awake() 
    {
        ErrorCheckInputParameters();
        ErrorCheckInspectorObject();
        I = this;
        HpLoadingManager.SetLoadingProcessOnAwake(OnLoading,false);
        thisScreen.OnBackKeyPressed(() => { });
    }

    /// <summary>
    /// mbrResponseLiveEnding is assigned only in RequestLiveEnding's callbacks, so CreateExpParams
    /// here depends on that response having arrived during loading.
    /// </summary>
    void Start()
    {
        ErrorCheckLoadObject();

        mbrExpParams = HpDef.CreateExpParams(mbrResponseLiveEnding, s_LiveParams.deck);

        // Marathon event lives skip the reward screen and run the next action straight from the
        // exp screen. Every other live type switches to RHYTHM_RESULT_GET_REWARD.
        HpScreenRhythmResultGetExp.SetOkButtonCallback(() => {
            if(s_LiveParams.liveType != HpDef.eLIVE_TYPE.MARATHON_EVENT) {
                switchList.SwitchScreen((int)eSCREEN_INDEX.RHYTHM_RESULT_GET_REWARD);
            }
            else {
                // s_NextAction is read when the button is clicked, so a SetNextAction call made
                // after Start still takes effect on this path.
                s_NextAction();
            }
        });
        // The delegate is captured now, unlike the lambda above, so a later SetNextAction does not
        // change what the reward screen's OK button runs.
        HpScreenRhythmResultGetReward.SetOkButtonCallback(s_NextAction);

        // Set Header as last index.
        header.transform.SetAsLastSibling();

        // Play BGM
        HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.PRODUCE, gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0018_JOBRESULT, true, 0L, 0.3f);
    }
    
    /// <summary>
    /// Hides the background that LoadBGSprite showed, and resets the statics listed on the fields.
    /// </summary>
    void OnDestroy()
    {
        HpCommonBgManager.I.HideImageBackground();
        I                       = null;
        s_LiveParams            = null;
        s_RhythmParams          = null;
        s_QuestId = 0;
        s_NextAction = null;
    }

    #endregion
    
    #region Public Method
    /// <summary>
    /// Responses and sprites loaded in OnLoading stay null until their callbacks fire. The static
    /// values are whatever the setters last stored.
    /// </summary>
    public HpRhythmResultLiveParams GetLiveParams()
    {
        return s_LiveParams;
    }

    public HpRhythmResultParams GetRhythmParams()
    {
        return s_RhythmParams;
    }
    
    public HpRhythmResultExpParams GetExpParams()
    {
        return mbrExpParams;
    }
    
    public Sprite GetMusicJacket()
    {
        return mbrMusicJacket;
    }

    public HpResponseLiveEnding GetResponseLiveEnding()
    {
        return mbrResponseLiveEnding;
    }

    public HpResponseClearedMissions GetResponseClearedMission()
    {
        return mbrResponseClearedMission;
    }
    
    public int GetQuestId()
    {
        return s_QuestId;
    }

    public Action GetNextAction() {
        return s_NextAction;
    }
    #endregion

    #region Error Check

    /// <summary>
    /// Check inspector object on SerializeFiled.
    /// </summary>
    private void ErrorCheckInspectorObject()
    {
    }

    /// <summary>
    /// Check input parameter.
    /// </summary>
    private void ErrorCheckInputParameters()
    {
    }

    /// <summary>
    /// Check load object.
    /// </summary>
    private void ErrorCheckLoadObject()
    {
    }

    #endregion

    #region Private Method
    /// <summary>
    /// Load music jacket sprite.
    /// </summary>
    private void LoadJacketSprite(Action pCallback)
    {
        // The sprite is stored for GetMusicJacket before the callback runs, so the loading counter
        // only drops once the jacket is available.
        s_LiveParams.selectedSongSet.LoadJacketSprite(pSprite => {
            mbrMusicJacket = pSprite;
            if(pCallback != null) {
                pCallback();
            }
        });
    }

    /// <summary>
    /// Load music background sprite and show.
    /// </summary>
    private void LoadBGSprite(Action pCallback)
    {
        // The background is shown as soon as it loads, not at the end of loading.
        s_LiveParams.selectedSongSet.LoadBGSprite(pSprite => {
			HpCommonBgManager.I.ShowImageBackground(pSprite);
            if(pCallback != null) {
                pCallback();
            }
        });
    }

    /// <summary>
    /// Request live ending.
    /// </summary>
    private void RequestLiveEnding(Action pCallback)
    {
        // Picks the endpoint and request by live type. Each branch stores the response, deletes
        // the local live-playing data and then calls pCallback. A live type outside these five
        // branches sends nothing and never calls pCallback, so OnLoading's counter never reaches
        // zero.
        if(s_LiveParams.liveType == HpDef.eLIVE_TYPE.STANDARD)
        {
            HpRequestLiveEnding pReqParams = CreateLiveEndingReq();
            // Inside the tutorial the same request goes to a separate endpoint, and the response's
            // tutee flag and status then update the tutorial manager.
            HpAPIDef.eAPITYPE pAPIType = HpTutorialManager.IsInTutorial() ? HpAPIDef.eAPITYPE.TUTORIAL_LIVE_ENDING : HpAPIDef.eAPITYPE.LIVE_ENDING;
            HpAPIManager.ReqAPI<HpResponseLiveEnding>(pAPIType, pRes => {
                mbrResponseLiveEnding = pRes;
                HpDef.DeleteLivePlayingData();

                if(HpTutorialManager.IsInTutorial()) {
                    HpTutorialManager.I.UpdateTutorialStatue(pRes.isTutee, pRes.status);
                }
                
                if (pCallback != null) {
                    pCallback();
                }
                
            },pReqParams);
        }
        else if(s_LiveParams.liveType == HpDef.eLIVE_TYPE.SAIKO_LIVE) {
            HpRequestLiveEnding pReqParams = CreateLiveEndingReq();
            HpAPIManager.ReqAPI<HpResponseLiveEnding>(HpAPIDef.eAPITYPE.SAIKO_LIVE_END, pRes => {
                mbrResponseLiveEnding = pRes;
                HpDef.DeleteLivePlayingData();
                if (pCallback != null) {
                    pCallback();
                }
            },pReqParams);
        }
        else if(s_LiveParams.liveType == HpDef.eLIVE_TYPE.MARATHON_EVENT) {
            HpRequestLiveEnding pLiveEndingReqParams = CreateLiveEndingReq();
            // The marathon request wraps the standard one together with s_MarathonId.
            HpRequestEventLiveEnding pMarathonEventLiveEndingReqParams = new HpRequestEventLiveEnding(pLiveEndingReqParams, s_MarathonId);
            HpAPIManager.ReqAPI<HpResponseLiveEnding>(HpAPIDef.eAPITYPE.MARATHON_EVENT_LIVE_ENDING, pRes => {
                mbrResponseLiveEnding = pRes;
                HpDef.DeleteLivePlayingData();
                if (pCallback != null) {
                    pCallback();
                }
            },pMarathonEventLiveEndingReqParams);
        }
        else if(s_LiveParams.liveType == HpDef.eLIVE_TYPE.CYCLE_EVENT) {
            HpRequestLiveEnding pLiveEndingReqParams = CreateLiveEndingReq();
            // The cycle event request wraps the standard one together with s_CycleId.
            HpRequestCycleLiveEnding pCycleEventLiveEndingReqParams = new HpRequestCycleLiveEnding(pLiveEndingReqParams, s_CycleId);
            HpAPIManager.ReqAPI<HpResponseLiveEnding>(HpAPIDef.eAPITYPE.CYCLE_EVENT_LIVE_ENDING, pRes => {
                mbrResponseLiveEnding = pRes;
                HpDef.DeleteLivePlayingData();
                if (pCallback != null) {
                    pCallback();
                }
            },pCycleEventLiveEndingReqParams);
        }
        else if(s_LiveParams.liveType == HpDef.eLIVE_TYPE.CYCLE_EVENT_AUTO) {
            // Clears the stored interruption data before sending. The request is
            // s_CycleAutoLiveParams rather than one built from s_RhythmParams.
            HpScreenCycleAutoLiveDataStore.RemoveInterruptionData();
            HpAPIManager.ReqAPI<HpResponseLiveEnding>(HpAPIDef.eAPITYPE.CYCLE_AUTO_LIVE, pRes => {
                mbrResponseLiveEnding = pRes;
                HpDef.DeleteLivePlayingData();
                // Deletes and then saves the "CYCLE_LIVE_TOP" local data group.
                HpLocalDataManager.DeleteAll("CYCLE_LIVE_TOP");
                HpLocalDataManager.Save("CYCLE_LIVE_TOP");
                // The server's total score and rank overwrite s_RhythmParams, so later screens
                // read the auto-live result from the same fields a played live fills.
                s_RhythmParams.sTotalScore = pRes.liveResult.score.total;
                s_RhythmParams.eRankType = (OrDef.eRANK_TYPE)pRes.liveResult.rank;
                HpLoadingManager.SetProgress(1.0f, 1.0f);
                if (pCallback != null) {
                    pCallback();
                }
            },s_CycleAutoLiveParams);
        }
    }

    /// <summary>
    /// Copies the judgement counts, max combo and total score from s_RhythmParams, then adds one
    /// performance entry per QTE.
    /// </summary>
    private HpRequestLiveEnding CreateLiveEndingReq()
    {
        HpRequestLiveEnding pReqParams = new HpRequestLiveEnding();
        
        pReqParams.liveResult.judgment.perfect      = s_RhythmParams.sPerfectCount;
        pReqParams.liveResult.judgment.great        = s_RhythmParams.sGreatCount;
        pReqParams.liveResult.judgment.good         = s_RhythmParams.sGoodCount;
        pReqParams.liveResult.judgment.miss         = s_RhythmParams.sMissCount;
        pReqParams.liveResult.judgment.lost         = s_RhythmParams.sLostCount;
        pReqParams.liveResult.combo.max             = s_RhythmParams.sMaxChainCount;
        pReqParams.liveResult.score.total           = s_RhythmParams.sTotalScore;
        
        HpUserCard[] pCards = s_LiveParams.deck.GetCards();
 
        // Stops at the shorter of the two lists. For example, 3 selected-card entries and 2 QTE
        // values give 2 performances.
        for(int i = 0; i < s_RhythmParams.pSelectedCardId.Count && i<s_RhythmParams.pQteValueList.Count; i++)
        {
            // pSelectedCardId[i] holds deck positions. The cards at those positions in GetCards()
            // are kept in deck order and turned into card ids. For example, positions {0,2} over
            // cards with ids [101,102,103] give [101,103].
            List<int> pSupportIndex =
                pCards.Where((card, index) => { return s_RhythmParams.pSelectedCardId[i].Any(id => { return id == index; }); })
                        .Select(card => card.cardId).ToList();
            pReqParams.liveResult.performances.Add(new HpRequestLiveEndingPerformances(pSupportIndex,s_RhythmParams.pQteValueList[i]));
        }
        
        if(HpTutorialManager.IsInTutorial()) {
            // The status field is set only during the tutorial.
            pReqParams.status = 11;
        }
        
        return pReqParams;
    }

    /// <summary>
    /// Request main quests.
    /// </summary>
    private void RequestMainQuest(Action pCallback)
    {
        // Sends no parameters and stores the result in the quest cache. It only runs when that
        // cache is empty.
        HpAPIManager.ReqAPI<HpResponseMainQuests>(HpAPIDef.eAPITYPE.QUESTS, pRes => {
            HpAPICacheData.GetQuestsCache().SetQuests(pRes);
            if (pCallback != null) {
                pCallback();
            }
        },null);
    }
    
    #endregion
    
    #region Coroutine
    
    /// <summary>
    /// Wait For loading process.
    /// </summary>
    private void OnLoading()
    {
        // START: every load increments sCount just before it begins, and the shared callback
        // decrements it. The state moves to REQUEST_MISSION only when the count returns to zero.
        if(mbrLoadingState == HpScreenRhythmResultGroup.eLOADING_STATE.START)
        {
            // Setting WAIT first keeps later calls from starting the loads again while they are
            // pending.
            mbrLoadingState = HpScreenRhythmResultGroup.eLOADING_STATE.WAIT;
            int sCount = 0;
            Action pCallback = () => { sCount--; if(sCount == 0) { mbrLoadingState = HpScreenRhythmResultGroup.eLOADING_STATE.REQUEST_MISSION;}};
            
            sCount++; 
            LoadJacketSprite(pCallback);
            
            sCount++;
            LoadBGSprite(pCallback);

            sCount++;
            RequestLiveEnding(pCallback);

            // The quest cache must be filled because HpScreenRhythmResultMission reads it in its
            // Start. It is requested only when empty.
            if(HpAPICacheData.GetQuestsCache().GetQuests() == null)
            {
                sCount++;
                RequestMainQuest(pCallback);
            }

            sCount++;
            HpUIAudioPlayer.RequestBgm(HpUIAudioPlayer.eBGM_TYPE.BGM, pCallback, gameObject.name);

            sCount++;
            // The system voice is chosen by the deck's center character id.
            HpUIAudioPlayer.RequestSystemVoice(s_LiveParams.deck.GetCenterCharaId(), pCallback, gameObject.name);
        }
        else if(mbrLoadingState == HpScreenRhythmResultGroup.eLOADING_STATE.REQUEST_MISSION) {
            // Reached only after every START load has reported, so this request is always sent
            // after the live-ending response.
            mbrLoadingState = HpScreenRhythmResultGroup.eLOADING_STATE.WAIT;
            HpAPIManager.ReqAPI<HpResponseClearedMissions>(HpAPIDef.eAPITYPE.MISSIONS_REWARDS, pRes => {
                mbrResponseClearedMission = pRes;
                mbrLoadingState = HpScreenRhythmResultGroup.eLOADING_STATE.END;
            }, null);
        }
        else if(mbrLoadingState == HpScreenRhythmResultGroup.eLOADING_STATE.END)
        {
            // Back to WAIT with nothing left to advance it, so EndLoading is called once.
            mbrLoadingState = HpScreenRhythmResultGroup.eLOADING_STATE.WAIT;
            HpLoadingManager.EndLoading();
        }
    }
    #endregion
}
