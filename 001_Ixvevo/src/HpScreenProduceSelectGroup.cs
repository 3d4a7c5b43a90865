/*
 * Drives a group of produce-selection sub-screens held in one switch list, and preloads the data
 * they share. Awake picks the starting sub-screen and hands cbOnLoading to the loading manager.
 * Each call of cbOnLoading advances a state machine through these phases: parallel API requests,
 * loading and filtering of master tables, a user-drama request, BGM, and then sprite loads. Each
 * request stage sets a WAIT state, and its callbacks count completions or move to the next REQ
 * state. Once loading ends, child screens read grouped quests, release and clear state, and
 * sprites through the static instance I. SetStartIndex must run before Awake so that its stored
 * index is used.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class HpScreenProduceSelectGroup : MonoBehaviour
{
    /// <summary>
    /// Values double as switchList indices, so their order matters. SetStartIndex compares them
    /// with &gt;=, and the back button steps to idx - 1.
    /// </summary>
    public enum eSCREEN_INDEX
    {
        PRODUCE_SELECT,
        STORY_SELECT,
        EPISODE_SELECT,
        CONFIRM_PREPARE,
        DECK_EDIT,
        IDOL_LIST,
    }
    
    /// <summary>
    /// Each REQ_ state issues its requests and moves to the matching WAIT_ state. Callbacks then
    /// move on to the next REQ_ state, ending at END.
    /// </summary>
    private enum eSTATE
    {
        REQ_API,
        WAIT_API,
        SEARCH_MASTER,
        WAIT_MASTER,
        REQ_USER_DRAMA,
        WAIT_USER_DRAMA,
        REQ_BGM,
        WAIT_BGM,
        REQ_SPRITE,
        WAIT_SPRITE,
        END
    }
    
    /// <summary>
    /// FIRST_SCOUT is chosen only when the tutorial state is OPENING_STORY at Awake. Every other
    /// case uses PRODUCE.
    /// </summary>
    private enum eTUTORIAL_MODE
    {
        FIRST_SCOUT,
        PRODUCE
    }

    /// <summary>
    /// Each count must equal the number of CountFinished calls its phase makes, or the phase never
    /// ends. The API phase makes 4 calls (coefficients, quests, events, in-progress check), masters
    /// 7, and sprites 4.
    /// </summary>
    private const int c_maxAPINum = 4;
    private const int c_maxMasterNum = 7;
    private const int c_maxSpriteNum = 4;
    
    /// <summary>
    /// In first-scout mode this chapter is excluded. In tutorial produce mode it is the only
    /// chapter kept.
    /// </summary>
    private const int   c_tutorial_chapter_id = 9999;
    
    private const string c_screenChapterSelectName = "ScreenChapterSelect";
    private const string c_screenAreaQuestSelectName = "ScreenAreaQuestSelect";
    
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null outside this component's lifetime.
    /// </summary>
    public static HpScreenProduceSelectGroup I = null;

    /// <summary>
    /// Reset to 0 (PRODUCE_SELECT) in OnDestroy, so a start index applies to one opening only.
    /// </summary>
    private static int s_startIndex = 0;
    /// <summary>
    /// Settings cascade from the deepest screen down. At CONFIRM_PREPARE or above, the parameter is
    /// a quest id; it is passed on as is and then replaced by its area's chapter id. Example:
    /// DECK_EDIT with quest 101 gives the confirm screen 101, and the chapter id of 101's area goes
    /// to area-quest select and SetInitUnitId. A parameter of 0 or less only sets the index.
    /// </summary>
    public  static void SetStartIndex(eSCREEN_INDEX eScreenIndex, int sOptionalInputParam = 0)
    {
        if (eScreenIndex >= eSCREEN_INDEX.CONFIRM_PREPARE && sOptionalInputParam > 0)
        {
            HpScreenConfirmPrepare.SetInputParam(sOptionalInputParam);
            // First throws InvalidOperationException if no quest or area row matches the id.
            var mstQuest = HpMasterManager.GetMasterDataMainQuests().First((kvp) => kvp.Value.keyId == sOptionalInputParam).Value;
            var mstArea = HpMasterManager.GetMasterDataMainAreas().First((kvp) => kvp.Value.keyId == mstQuest.areaId).Value;
            sOptionalInputParam = mstArea.chapterId;
        }
        if (eScreenIndex >= eSCREEN_INDEX.EPISODE_SELECT && sOptionalInputParam > 0)
        {
            HpScreenAreaQuestSelect.SetInputParam(sOptionalInputParam);
        }
        if (eScreenIndex >= eSCREEN_INDEX.STORY_SELECT && sOptionalInputParam > 0)
        {
            HpScreenProduceSelectGroup.SetInitUnitId(sOptionalInputParam);
        }
        s_startIndex = (int)eScreenIndex;
    }

    /// <summary>
    /// Inside the tutorial nothing is stored. Otherwise the id is saved under "UNIT_ID" in the
    /// "PRODUCE" local data group.
    /// </summary>
    public static void SetInitUnitId(int sInitUnitId)
    {
        if (!HpTutorialManager.IsInTutorial())
        {
            HpLocalDataManager.Set<int>("UNIT_ID", sInitUnitId, "PRODUCE");
            HpLocalDataManager.Save("PRODUCE");
            HpLocalDataManager.Unload(string.Empty);
        }
    }

    /// <summary>
    /// These are filled by the RequestSprite callbacks and keyed by master keyId. unitSprites is
    /// keyed by unit id in first-scout mode and by chapter id otherwise.
    /// </summary>
    [HideInInspector] public Dictionary<int, Sprite> logoSprites = new Dictionary<int, Sprite>();
    [HideInInspector] public Dictionary<int, Sprite> unitSprites = new Dictionary<int, Sprite>();
    [HideInInspector] public Dictionary<int, Sprite> areaSprites = new Dictionary<int, Sprite>();
    
    public HpSwitchList switchList;

    public Transform headerParent;
    
    [HideInInspector]
    public HpResponseMainQuests resQuests;
    
    [HideInInspector]
    public List<Sprite> eventSprites;

    /// <summary>
    /// Read and advanced by cbOnLoading. Request methods set the WAIT state before any callback can
    /// move it forward.
    /// </summary>
    private eSTATE mbrCurrentState = eSTATE.REQ_API;
    /// <summary>
    /// The three counters are summed for the loading bar and compared with the c_max constants to
    /// end each phase.
    /// </summary>
    private int mbrFinishedAPICount = 0;
    private int mbrFinishedMasterCount = 0;
    private int mbrFinishedSpriteCount = 0;

    private HpSpriteManagerHelper mbrSpriteManagerHelper = null;

    private HpUIScreenTitle mbrScreenTitle = null;
    private HpUIScreenHeader mbrScreenHeader = null;

    /// <summary>
    /// These are filled asynchronously in SearchMasterData. Quests, areas and chapters are then
    /// narrowed in place by CountFinishedMaster.
    /// </summary>
    private HpMasterUnit[]                              mbrMasterUnits              = null;
    private HpMasterMainChapter[]                       mbrMasterChapters           = null;
    private HpMasterMainArea[]                          mbrMasterAreas              = null;
    private HpMasterMainQuest[]                         mbrMasterQuests             = null;
    private HpMasterMainQuestConditionMission[]         mbrMasterConditionMissions  = null;
    private HpMasterMainQuestConditionMissionRewardItem[] mbrMasterConditionMissionItems = null;
    private HpMasterMainQuestReleaseCondition[]         mbrMasterReleaseConditions  = null;

    /// <summary>
    /// Ids of filtered quests whose release condition is met. CheckQuestReleased reads it.
    /// </summary>
    private int[]                                mbrReleasedQuestIds    = null;
    /// <summary>
    /// Chapter id to the quests in that chapter's areas, built only for chapters that survive
    /// filtering.
    /// </summary>
    private Dictionary<int, HpMasterMainQuest[]> mbrQuestsBundledChapter = null;
    /// <summary>
    /// Area id to its quests, built for every filtered area.
    /// </summary>
    private Dictionary<int, HpMasterMainQuest[]> mbrQuestsBundledArea = null;

    private HpResponseUserDramas mbrResponseUserDramas = null;

    /// <summary>
    /// Set by the CheckIsInProgress callback in RequestAPI, together with mbrQuestInfo.
    /// </summary>
    private bool mbrIsInProgress = false;
    private HpWorkPartQuestInfo mbrQuestInfo = HpWorkPartQuestInfo.c_pInvalid;

    private eTUTORIAL_MODE mbrTutorialMode = eTUTORIAL_MODE.PRODUCE;

    void Awake()
    {
        // The tutorial mode is set before IsFirstIdolScout is called, because that method reads
        // mbrTutorialMode.
        I = this;
        var tut = HpTutorialManager.I.GetTutorialState();
        var openingStory = tut == HpTutorialManager.eTUTORIAL.OPENING_STORY;

        mbrTutorialMode = openingStory ? eTUTORIAL_MODE.FIRST_SCOUT : eTUTORIAL_MODE.PRODUCE;
        // First-scout mode always opens STORY_SELECT and ignores any stored start index.
        if(IsFirstIdolScout())
        {
            switchList.SetIndex((int)eSCREEN_INDEX.STORY_SELECT);
        }
        else
        {
            switchList.SetIndex(s_startIndex);
        }

        HpLoadingManager.SetLoadingProcessOnAwake(this.cbOnLoading, false);
        HpLoadingManager.ShowProgress(true);
    }

    void Start()
    {
        this.LoadGlobalMenuButton();
        this.LoadHeader();
        // The title is refreshed after each sub-screen switch. The first title is set in
        // LoadHeader.
        this.switchList.OnSwitchOutEnd = this.SetHeaderTitle;
    }

    void OnDestroy()
    {
        // The sprite helper exists only once RequestSprite has run.
        if (this.mbrSpriteManagerHelper != null)
        {
            this.mbrSpriteManagerHelper.Destroy();
        }
        s_startIndex = 0;
        I = null;
    }

    private void cbOnLoading()
    {
        // Shows completed steps out of 15 (4 + 7 + 4). Example: all APIs done and 3 masters loaded
        // shows 7 of 15.
        HpLoadingManager.SetProgress((
            this.mbrFinishedAPICount +
            this.mbrFinishedMasterCount +
            this.mbrFinishedSpriteCount
            ), (
            HpScreenProduceSelectGroup.c_maxAPINum +
            HpScreenProduceSelectGroup.c_maxMasterNum +
            HpScreenProduceSelectGroup.c_maxSpriteNum
            ));

        switch (this.mbrCurrentState)
        {
        case eSTATE.REQ_API:
            this.RequestAPI();
            break;
        case eSTATE.WAIT_API:
            break;
        case eSTATE.SEARCH_MASTER:
            this.SearchMasterData();
            break;
        case eSTATE.WAIT_MASTER:
            break;
        case eSTATE.REQ_USER_DRAMA:
            this.RequestUserDramas();            
            break;
        case eSTATE.WAIT_USER_DRAMA:
            break;
        case eSTATE.REQ_BGM:
            this.RequestBGM();
            break;
        case eSTATE.WAIT_BGM:
            break;
        case eSTATE.REQ_SPRITE:
            this.RequestSprite();
            break;
        case eSTATE.WAIT_SPRITE:
            break;
        case eSTATE.END:
            // END keeps returning until the UI manager reports idle, and only then ends loading.
            if (HpUIManager.I.InternalIsIdle())
            {
                HpLoadingManager.EndLoading();    
            }     
            return;
        default:
            return;
        }
    }

    private void RequestAPI()
    {
        // The state is set first because some CountFinishedAPI calls below run synchronously. If
        // all four finish here, the counter sets SEARCH_MASTER, and setting WAIT_API afterwards
        // would stall the machine.
        this.mbrCurrentState = eSTATE.WAIT_API;
        HpAPICacheCluster cacheCluster = new HpAPICacheCluster();
        
        // Cached quest data is reused. A null cache adds a QUESTS request instead.
        this.resQuests = HpAPICacheData.GetQuestsCache().GetQuests();
        
        bool sendapi = false;
        
        // Quest coefficients are not requested in the tutorial, but the step is still counted, so
        // the total reaches 4.
        if (HpTutorialManager.IsInTutorial())
        {
            this.CountFinishedAPI();
        }
        else
        {
            cacheCluster.AddCache(HpAPIDef.eAPITYPE.QUEST_COEFFICIENTS, (HpResponseQuestCoefficients pRes) => {
                HpAPICacheData.GetQuestCoefficientsCache().SetData(pRes);       
                this.CountFinishedAPI();
            });
        
            sendapi = true;
        }
        
        if (this.resQuests != null)
        {
            this.CountFinishedAPI();
        }
        else
        {
            cacheCluster.AddCache(HpAPIDef.eAPITYPE.QUESTS, (HpResponseMainQuests pRes) => {
                HpAPICacheData.GetQuestsCache().SetQuests(pRes);
                this.resQuests = pRes;
                this.CountFinishedAPI();
            });

            sendapi = true;
        }

        // Event data is skipped only when both in the tutorial and already cached. Otherwise it is
        // requested through the same cluster.
        if(HpTutorialManager.IsInTutorial() && HpEventContainer.I.IsCached())
        {
            this.CountFinishedAPI();
        }
        else
        {
            HpEventContainer.I.RequestEventDatas(cacheCluster, () => 
            {
                this.CountFinishedAPI();
            });
            
            sendapi = true;
        }

        // The cluster is sent only if at least one request was added to it.
        if (sendapi)
        {
            HpAPIManager.ReqAPIParallel(cacheCluster);
        }
        
        // The in-progress check is the fourth API step and runs apart from the cluster. It also
        // tells the deck editor which deck, if any, is in production.
        HpScreenWorkGroup.CheckIsInProgress((bool bInProgress, HpWorkPartQuestInfo pQuestInfo, HpResponseWorkConfirm pResponse) => 
        {
            if(bInProgress)
            {
                HpScreenDeckEdit.SetProducingDeckId(true, pResponse.deckId, pQuestInfo);
            }
            else
            {
                HpScreenDeckEdit.SetProducingDeckId(false, 0, null);
            }
            
            this.mbrIsInProgress = bInProgress;
            this.mbrQuestInfo = pQuestInfo;
            this.CountFinishedAPI();
        });
    }

    private void CountFinishedAPI()
    {
        // >= is used rather than ==, so the phase also ends if more completions arrive than
        // expected.
        this.mbrFinishedAPICount++;
        if (this.mbrFinishedAPICount >= HpScreenProduceSelectGroup.c_maxAPINum)
        {
            this.mbrCurrentState = eSTATE.SEARCH_MASTER;
        }
    }

    private void SearchMasterData()
    {
        // WAIT_MASTER is set first for the same reason as in RequestAPI, since master callbacks
        // may complete synchronously.
        this.mbrCurrentState = eSTATE.WAIT_MASTER;

        // Unit data is needed only for first-scout images. Otherwise that step is counted at once,
        // so the total is still 7.
        if(this.IsFirstIdolScout())
        {
            HpMasterManager.GetMasterDataAsync<HpMasterUnit>((Dictionary<int, HpMasterUnit> pMstUnits) => 
            {
                this.mbrMasterUnits = pMstUnits.Values.ToArray();
                this.CountFinishedMaster();
            });
        }
        else
        {
            this.CountFinishedMaster();
        }

        HpMasterManager.GetMasterDataAsync<HpMasterMainChapter>((Dictionary<int, HpMasterMainChapter> pMstChapters) => 
        {
            // Chapters are sorted by ascending priority. This order carries through filtering into
            // the sprite-to-key pairing in RequestSprite.
            this.mbrMasterChapters = (from pMstChapter in pMstChapters.Values orderby pMstChapter.priority  select pMstChapter).ToArray();
            this.CountFinishedMaster();
        });

        HpMasterManager.GetMasterDataAsync<HpMasterMainArea>((Dictionary<int, HpMasterMainArea> pMstAreas) => 
        {
            this.mbrMasterAreas = (from pMstArea in pMstAreas.Values select pMstArea).ToArray();
            this.CountFinishedMaster();
        });

        HpMasterManager.GetMasterDataAsync<HpMasterMainQuest>((Dictionary<int, HpMasterMainQuest> pMstQuests) => 
        {
            this.mbrMasterQuests = (from pMstQuest in pMstQuests.Values select pMstQuest).ToArray();
            this.CountFinishedMaster();
        });

        HpMasterManager.GetMasterDataAsync<HpMasterMainQuestConditionMission>((Dictionary<int, HpMasterMainQuestConditionMission> pMstConditionMissions) => 
        {
            this.mbrMasterConditionMissions = pMstConditionMissions.Values.ToArray();
            this.CountFinishedMaster();
        });

        HpMasterManager.GetMasterDataAsync<HpMasterMainQuestConditionMissionRewardItem>((Dictionary<int, HpMasterMainQuestConditionMissionRewardItem> pMstConditionMissionItems) => 
        {
            this.mbrMasterConditionMissionItems = pMstConditionMissionItems.Values.ToArray();
            this.CountFinishedMaster();
        });

        HpMasterManager.GetMasterDataAsync<HpMasterMainQuestReleaseCondition>((Dictionary<int, HpMasterMainQuestReleaseCondition> pMstReleaseConditions) => 
        {
            this.mbrMasterReleaseConditions = pMstReleaseConditions.Values.ToArray();
            this.CountFinishedMaster();
        });
    }

    private void CountFinishedMaster()
    {
        this.mbrFinishedMasterCount++;
        if (this.mbrFinishedMasterCount >= HpScreenProduceSelectGroup.c_maxMasterNum)
        {
            // Filtering runs only after all seven tables have arrived, because each pass depends
            // on the results of the one before it.
            long lCurrentTime = HpAPIManager.GetServerTime();

            if(HpTutorialManager.IsInTutorial())
            {
                // Quests are kept when they match the tutorial mode and the server time lies
                // within [startAt, endAt]. Example: startAt 100 and endAt 200 keeps the quest at
                // 200 and drops it at 201.
                this.mbrMasterQuests = (
                    from pMstQuest in mbrMasterQuests 
                    where (pMstQuest.IsTutorial()) 
                        && (pMstQuest.startAt <= lCurrentTime) 
                        && !(lCurrentTime > pMstQuest.endAt)
                    select pMstQuest).ToArray();
            }
            else
            {
                this.mbrMasterQuests = (
                    from pMstQuest in mbrMasterQuests 
                    where (!pMstQuest.IsTutorial()) 
                        && (pMstQuest.startAt <= lCurrentTime) 
                        && !(lCurrentTime > pMstQuest.endAt)
                    select pMstQuest).ToArray();
            }
            
            // Areas are kept only if a filtered quest refers to them. Chapters below are then kept
            // only if a kept area refers to them, so quests must be filtered first.
            this.mbrMasterAreas = (
                from area in mbrMasterAreas
                where mbrMasterQuests.Any(quest => quest.areaId == (int)area.keyId)
                select area).ToArray();
                
            if(HpTutorialManager.IsInTutorial())
            {
                // First scout shows every chapter except the tutorial one. Tutorial produce shows
                // only the tutorial chapter, as long as it still has areas.
                if(IsFirstIdolScout())
                {
                    this.mbrMasterChapters = (
                        from chapter in mbrMasterChapters
                        where (int)chapter.keyId != c_tutorial_chapter_id &&
                            mbrMasterAreas.Any(area => area.chapterId == (int)chapter.keyId)
                        select chapter
                        ).ToArray();
                }
                else
                {
                    this.mbrMasterChapters = (
                        from chapter in mbrMasterChapters
                        where (int)chapter.keyId == c_tutorial_chapter_id &&
                            mbrMasterAreas.Any(area => area.chapterId == (int)chapter.keyId)
                        select chapter
                        ).ToArray();
                }
            }
            else
            {
                this.mbrMasterChapters = (
                    from chapter in mbrMasterChapters
                    where mbrMasterAreas.Any(area => area.chapterId == (int)chapter.keyId)
                    select chapter
                    ).ToArray();
            }
            
            // For each kept chapter, this collects quests whose area belongs to that chapter. A
            // chapter maps to an empty array only if its areas have no kept quests, which the
            // earlier filters rule out.
            this.mbrQuestsBundledChapter = (
                from chapter in mbrMasterChapters
                select new KeyValuePair<int, HpMasterMainQuest[]>((int)chapter.keyId, 
                    (from quest in mbrMasterQuests 
                     where mbrMasterAreas.Where(area => area.chapterId == (int)chapter.keyId).Any(area => (int)area.keyId == quest.areaId)
                     select quest).ToArray()
                )
            ).ToDictionary(p => p.Key, p => p.Value);
            
            this.mbrQuestsBundledArea = (
                from area in mbrMasterAreas
                select new KeyValuePair<int, HpMasterMainQuest[]>((int)area.keyId, 
                    (from quest in mbrMasterQuests
                     where quest.areaId == (int)area.keyId
                     select quest).ToArray()
                )
            ).ToDictionary(p => p.Key, p => p.Value);
            
            // A quest counts as released if it has no condition row, if its first matching row
            // requires quest 0, or if the required quest id is in the cleared list. Example: a row
            // with requiringQuestId 5 releases the quest only once 5 is cleared.
            this.mbrReleasedQuestIds = (
                from quest in mbrMasterQuests
                where ((System.Func<bool>)(() => {
                    var pCondition = this.mbrMasterReleaseConditions.FirstOrDefault(condition => condition.questId == (int)quest.keyId);
                    if(pCondition == null || pCondition.requiringQuestId == 0 || this.resQuests.quest.clearedIds.Any(cleardId => cleardId == pCondition.requiringQuestId)) 
                        return true; 
                    return false;
                }))()
                select (int)quest.keyId
            ).ToArray();
            
            this.mbrCurrentState = eSTATE.REQ_USER_DRAMA;            
        }
    }

    private void RequestUserDramas()
    {
        // WAIT_USER_DRAMA is held until the response callback sets REQ_BGM.
        this.mbrCurrentState = eSTATE.WAIT_USER_DRAMA;

        HpAPIManager.ReqAPI<HpResponseUserDramas>(HpAPIDef.eAPITYPE.USER_DRAMAS, (HpResponseUserDramas pResponse) =>
        {
            this.mbrResponseUserDramas = pResponse;

            this.mbrCurrentState = eSTATE.REQ_BGM;
        });
    }

    private void RequestBGM()
    {
        // The callback may run before RequestBgm returns. The check below keeps WAIT_BGM from
        // overwriting the REQ_SPRITE that it set.
        HpUIAudioPlayer.RequestBgm(HpUIAudioPlayer.eBGM_TYPE.BGM, () =>
        {
            this.mbrCurrentState = eSTATE.REQ_SPRITE;
        }, this.gameObject.name);

        if (this.mbrCurrentState != eSTATE.REQ_SPRITE)
        {
            this.mbrCurrentState = eSTATE.WAIT_BGM;
        }
    }

    private void RequestSprite()
    {
        // This issues exactly four sprite requests to match c_maxSpriteNum, even when a name list
        // is empty.
        this.mbrCurrentState = eSTATE.WAIT_SPRITE;
        this.mbrSpriteManagerHelper = new HpSpriteManagerHelper();
        List<string> chapterNames = new List<string>();
        List<string> chapterLogoNames = new List<string>();
        List<string> areaNames = new List<string>();
        List<string> eventNames = new List<string>();

        // In first-scout mode the chapter-image list carries unit tutorial images, paired later
        // with unit ids rather than chapter ids.
        if(this.IsFirstIdolScout())
        {
            foreach (var mstUnit in mbrMasterUnits)
            {
                chapterNames.Add(mstUnit.tutorialImagePath);
            }
            
            foreach (var mstChapter in this.mbrMasterChapters)
            {
                chapterLogoNames.Add(mstChapter.logoPath);
            }
        }
        else
        {
            foreach (HpMasterMainChapter mstChapter in this.mbrMasterChapters)
            {
                chapterNames.Add(mstChapter.imagePath);
                chapterLogoNames.Add(mstChapter.logoPath);
            }
        }

        foreach (HpMasterMainArea mstArea in this.mbrMasterAreas)
        {
            areaNames.Add(mstArea.imagePath);
        }

        // This takes at most two events, in start order: the first one's story path and the second
        // one's banner image. With no events, an empty list is requested.
        var events = HpEventContainer.I.GetAccessibleEventByStartOrder();
        if(events.Count > 0)
        {
            var evt = events[0];
            eventNames.Add(evt.GetData().storyPath);
        }
        
        if(events.Count > 1)
        {
            var evt = events[1];
            eventNames.Add(evt.GetData().banner.imagePath);
        }

        // Each callback pairs sprites with master keys by index and stops at the shorter list. The
        // name lists must therefore keep the same order as the master arrays.
        this.mbrSpriteManagerHelper.RequestSprites(chapterNames, (List<Sprite> pSpriteList) => 
        {
            if(IsFirstIdolScout())
            {
                for (int i = 0; i < this.mbrMasterUnits.Length && i < pSpriteList.Count ; i++)
                {
                    // Dictionary.Add throws on a duplicate key, which would happen if this
                    // callback ran twice on the same dictionary.
                    this.unitSprites.Add((int)this.mbrMasterUnits[i].keyId, pSpriteList[i]);
                }
            }
            else
            {
                for (int i = 0; i < this.mbrMasterChapters.Length && i < pSpriteList.Count ; i++)
                {
                    this.unitSprites.Add((int)this.mbrMasterChapters[i].keyId, pSpriteList[i]);
                }
            }
            this.CountFinishedSpriteLoad();
        }, HpScreenProduceSelectGroup.c_screenChapterSelectName, true);

        this.mbrSpriteManagerHelper.RequestSprites(chapterLogoNames, (List<Sprite> pSpriteList) => 
        {
            for (int i = 0; i < this.mbrMasterChapters.Length && i < pSpriteList.Count ; i++)
            {
                this.logoSprites.Add((int)this.mbrMasterChapters[i].keyId, pSpriteList[i]);
            }
            this.CountFinishedSpriteLoad();
        }, HpScreenProduceSelectGroup.c_screenChapterSelectName, true);
        
        this.mbrSpriteManagerHelper.RequestSprites(areaNames, (List<Sprite> pSpriteList) => 
        {
            for (int i = 0; i < this.mbrMasterAreas.Length && i < pSpriteList.Count ; i++)
            {
                this.areaSprites.Add((int)this.mbrMasterAreas[i].keyId, pSpriteList[i]);
            }
            this.CountFinishedSpriteLoad();
        }, HpScreenProduceSelectGroup.c_screenAreaQuestSelectName, true);

        this.mbrSpriteManagerHelper.RequestSprites(eventNames, (List<Sprite> pSpriteList) => 
        {
            // eventSprites index 0 is the first event's story image and index 1 the second event's
            // banner, when present.
            this.eventSprites = pSpriteList;
            this.CountFinishedSpriteLoad();
        }, string.Empty, true);
    }

    private void CountFinishedSpriteLoad()
    {
        this.mbrFinishedSpriteCount++;
        // Reaching 4 sets END. cbOnLoading then waits for the UI to go idle before ending loading.
        if (this.mbrFinishedSpriteCount >= HpScreenProduceSelectGroup.c_maxSpriteNum)
        {
            this.mbrCurrentState = eSTATE.END;
        }
    }
    
    /// <summary>
    /// The global menu is not loaded in first-scout mode. Its callback returns whether the menu may
    /// change screen right away.
    /// </summary>
    private void LoadGlobalMenuButton()
    {
        if(this.IsFirstIdolScout())
            return;

        HpGlobalMenu.Load(this.headerParent, (HpDef.eSCREENPATHTYPE eScreenPathType, System.Action cbGlobalMenuProcess) => 
        {
            // Only the deck-edit sub-screen can block navigation. If it fails validation, the
            // save-changes dialog opens, and its callback runs the menu's own process or, when
            // none is given, requests the chosen screen.
            if(this.switchList.GetIndex() == (int)HpScreenProduceSelectGroup.eSCREEN_INDEX.DECK_EDIT)
            {
                var bFlag = HpScreenDeckEdit.I.Validation_BeforeChanegScreen();
                if(!bFlag)
                {
                    HpScreenDeckEdit.I.OpenSaveChangesDialog(() => 
                    {
                        if(cbGlobalMenuProcess != null)
                        {
                            cbGlobalMenuProcess();
                        }
                        else
                        {
                            HpUIManager.ReqScreen(eScreenPathType, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
                        }
                    });
                }
                return bFlag;
            }
            return true;
        });

    }

    /// <summary>
    /// First-scout mode shows only a fixed title with no back button or header. Otherwise the back
    /// handler routes by the current sub-screen index.
    /// </summary>
    private void LoadHeader()
    {
        if(this.IsFirstIdolScout())
        {
            this.mbrScreenTitle = HpUIScreenTitle.Load(this.headerParent, "tutorial/first_idol_scout", null, HpDef.eSCREEN_TITLE_TYPE.TITLE_ONLY);
            this.mbrScreenTitle.SetBackButtonActive(false);
        }
        else
        {
            this.mbrScreenTitle = HpUIScreenTitle.Load(this.headerParent, string.Empty, () =>
            {
                int idx = this.switchList.GetIndex();
                switch(idx)
                {
                // From the first sub-screen, back leaves the group for the my-page screen.
                case (int)HpScreenProduceSelectGroup.eSCREEN_INDEX.PRODUCE_SELECT:
                    HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
                    break;
                case (int)HpScreenProduceSelectGroup.eSCREEN_INDEX.DECK_EDIT:
                    if(!HpScreenDeckEdit.I.Validation_BeforeChanegScreen())
                    {
                        HpScreenDeckEdit.I.OpenSaveChangesDialog(() => {
                            // After the save dialog, this goes to the sub-screen just before
                            // DECK_EDIT, which is CONFIRM_PREPARE in the enum order.
                            this.switchList.SwitchScreen((int)HpScreenProduceSelectGroup.eSCREEN_INDEX.DECK_EDIT - 1);
                        });
                    }
                    else
                    {
                        this.switchList.SwitchScreen(idx - 1);
                    }
                    break;
                default:
                    // Every other sub-screen steps back one index, which relies on the enum order
                    // of eSCREEN_INDEX.
                    this.switchList.SwitchScreen(idx - 1);
                    break;
                }
            }, HpDef.eSCREEN_TITLE_TYPE.STANDARD);
            // This sets the first title here, because OnSwitchOutEnd fires only after a switch.
            this.SetHeaderTitle();
            
            this.mbrScreenHeader = HpUIScreenHeader.Load(this.headerParent, HpDef.eHEADER_TYPE.STANDARD, null);
        }
    }

    private void SetHeaderTitle()
    {
        string titleKey = string.Empty;

        // An index outside the enum leaves titleKey empty.
        switch ((eSCREEN_INDEX)this.switchList.GetIndex())
        {
        case eSCREEN_INDEX.PRODUCE_SELECT:
            titleKey = "produce/produce_select";
            break;
        case eSCREEN_INDEX.STORY_SELECT:
            titleKey = "produce/story_select";
            break;
        case eSCREEN_INDEX.EPISODE_SELECT:
            titleKey = "produce/episode_select";
            break;
        case eSCREEN_INDEX.CONFIRM_PREPARE:
            titleKey = "produce/produce_confirm";
            break;
        case eSCREEN_INDEX.DECK_EDIT:
            titleKey = "deckedit/title_standard_live";
            break;
        case eSCREEN_INDEX.IDOL_LIST:
            titleKey = "idollist/title_list";
            break;
        }

        this.mbrScreenTitle.SetTitle(titleKey);
    }
    
    /// <summary>
    /// Keeps chapter order and includes a chapter if at least one of its quests is released. This
    /// needs loading to have finished.
    /// </summary>
    public List<HpMasterMainChapter> GetChaptersWhichHaveReleasedQuests()
    {
        return (
            from chapter in this.mbrMasterChapters
            where this.GetQuestsByChapterId((int)chapter.keyId).Any(quest => CheckQuestReleased(quest))
            select chapter).ToList();
    }

    public HpMasterMainQuest[] GetQuestsByChapterId(int sChapterId)
    {
        // The Dictionary indexer throws KeyNotFoundException for a chapter id removed by filtering
        // or never loaded.
        return this.mbrQuestsBundledChapter[sChapterId];
    }

    public HpMasterMainQuestConditionMission[] GetConditionMissionsByChapterId(int sChapterId)
    {
        // Returns the condition missions of every quest in the chapter. It throws for an unknown
        // chapter id, like GetQuestsByChapterId.
        return (
            from condition in mbrMasterConditionMissions
            where this.mbrQuestsBundledChapter[sChapterId].Any(quest => quest.keyId == condition.questId)
            select condition).ToArray();
    }
    
    public List<int> GetClearedQuestIdsByChapterId(int sChapterId)
    {
        // Keeps the order of the server's cleared-id list, restricted to this chapter's filtered
        // quests.
        return (
            from clearedId in this.resQuests.quest.clearedIds
            where this.mbrQuestsBundledChapter[sChapterId].Any(quest => quest.keyId == clearedId)
            select clearedId).ToList();
    }

    public HpMasterMainArea[] GetAreas()
    {
        // Returns the filtered areas, each of which has at least one kept quest.
        return this.mbrMasterAreas;
    }
    
    public HpMasterMainQuest[] GetQuestsByAreaId(int sAreaId)
    {
        // Throws KeyNotFoundException for an area id that is not in the filtered areas.
        return this.mbrQuestsBundledArea[sAreaId];
    }
    
    public HpMasterMainQuestConditionMission[] GetConditionMissionsByAreaId(int sAreaId)
    {
        return (
            from condition in mbrMasterConditionMissions
            where this.mbrQuestsBundledArea[sAreaId].Any(quest => quest.keyId == condition.questId)
            select condition).ToArray();
    }
    
    public List<int> GetClearedQuestIdsByAreaId(int sAreaId)
    {
        // Keeps the order of the server's cleared-id list, restricted to this area's filtered
        // quests.
        return (
            from clearedId in this.resQuests.quest.clearedIds
            where this.mbrQuestsBundledArea[sAreaId].Any(quest => quest.keyId == clearedId)
            select clearedId).ToList();
    }

    public HpMasterMainQuestConditionMission[] GetConditionMissionsByQuestId(int sQuestId)
    {
        // Searches every loaded condition mission, not only those of filtered quests.
        return (
            from condition in this.mbrMasterConditionMissions
            where condition.questId == sQuestId
            select condition).ToArray();
    }

    public HpMasterMainQuestConditionMissionRewardItem[] GetConditionMissionRewardItems(int sRewardSetId)
    {
        // Returns all reward rows sharing the reward set id; an empty array means none.
        return (
            from conditionItem in this.mbrMasterConditionMissionItems
            where conditionItem.rewardSetId == sRewardSetId
            select conditionItem).ToArray();
    }
    
    public List<int> GetClearedConditionMissionIds(HpMasterMainQuestConditionMission[] pConditionMissions)
    {
        // Returns the cleared ids from the server response that belong to the given missions, in
        // response order.
        return (
            from clearedId in this.resQuests.quest.clearedConditionMissionIds
            where pConditionMissions.Any(condition => condition.keyId == clearedId)
            select clearedId).ToList();
    }

    public bool CheckIsWorkInProgress()
    {
        return this.mbrIsInProgress;
    }
    
    public HpWorkPartQuestInfo GetQuestInfoInProgress()
    {
        return this.mbrQuestInfo;
    }
    
    /// <summary>
    /// This reads the quests response rather than the master data, so it also works for quests
    /// removed by filtering.
    /// </summary>
    public bool CheckQuestCleared(int sQuestId)
    {
        return this.resQuests.quest.clearedIds.Any(clearedId => clearedId == sQuestId);
    }

    public bool CheckQuestReleased(HpMasterMainQuest pQuest)
    {
        // False for any quest outside the filtered set, since only filtered quests were checked
        // for release.
        return this.mbrReleasedQuestIds.Any(releasedId => releasedId == (int)pQuest.keyId);
    }
    
    public bool CheckConditionMissionCleared(long sConditionMissionId)
    {
        return this.resQuests.quest.clearedConditionMissionIds.Any(clearedId => clearedId == sConditionMissionId);
    }
    
    public bool IsFirstIdolScout()
    {
        // Both mode checks also require the tutorial. Outside it, both this and
        // IsTutorialProduceSelect return false.
        return HpTutorialManager.IsInTutorial() && this.mbrTutorialMode == eTUTORIAL_MODE.FIRST_SCOUT;
    }
    
    public bool IsTutorialProduceSelect()
    {
        return HpTutorialManager.IsInTutorial() && this.mbrTutorialMode == eTUTORIAL_MODE.PRODUCE;
    }

    public bool CheckIsNewDrama(int sDramaId)
    {
        // Valid only after the USER_DRAMAS response has arrived. Before that the field is null.
        return this.mbrResponseUserDramas.CheckIsNewProduceDrama(sDramaId);
    }

    public HpUIScreenHeader GetScreenHeader()
    {
        return mbrScreenHeader;
    }
}
