using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class HpScreenMarathonEpisodeSelectGroup : MonoBehaviour
{
    /// <summary>
    /// Values match the switch list's indices: code casts GetIndex() to this enum and also compares
    /// it against the raw values 1 and 2.
    /// </summary>
    public enum eSCREEN_INDEX
    {
        EPISODE_SELECT = 0,
        CONFIRM_PREPARE = 1,
        DECK_EDIT = 2,
        IDOL_LIST = 3,
    }

    #region Singleton
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; scroll items reach the group through it.
    /// </summary>
    public static HpScreenMarathonEpisodeSelectGroup I = null;
    #endregion


    /// <summary>
    /// The screen that back leads to from EPISODE_SELECT. Being static, it keeps the value from the
    /// last SetScreenIndex call.
    /// </summary>
    private static HpDef.eSCREENPATHTYPE s_BackScreen = HpDef.eSCREENPATHTYPE.MARATHON_TOP;

    private static eSCREEN_INDEX s_ScreenIndex = eSCREEN_INDEX.EPISODE_SELECT;
    /// <summary>
    /// Null until LoadFocusIdolSprite fills it with this marathon's quests, sorted by priority.
    /// </summary>
    private static List<HpMasterMarathonQuest> s_QuestList = null;

    public HpSwitchList switchList = null;

    public GameObject groupLeftUi = null;
    public GameObject groupRightUi = null;
    public Image eventBackground = null;
    public Image focusIdolImage = null;
    public Text currentPointText = null;
    public Transform appealTimeParent = null;

    [Header("Ranking UI")]
    public GameObject rankingUiParent = null;
    public Text currentRankingText = null;

    [Header("Non Ranking UI")]
    public GameObject nonRankingUiParent = null;

    public HpScreenMarathonEventNextReward nextReward = null;


    private HpUIScreenTitle mbrScreenTitle = null;
    private HpMasterCardCostume mbrFocusIdolCostume = null;
    private HpAppealTimeWindow mbrAppealTimeWindow = null;
    private HpResponseUserDramas mbrResponseUserDramas = null;

    /// <summary>
    /// Start replaces this with the detail held by HpScreenMarathonEvent.
    /// </summary>
    private HpResponseMarathonDetail mbrMarathonDetail = new HpResponseMarathonDetail();


    private void Awake()
    {
        I = this;
        // The chain CbLoading starts ends with EndLoading in RequestUserDramas.
        HpLoadingManager.SetLoadingProcessOnAwake(CbLoading);
    }

    public void OnDestroy()
    {
        if (mbrFocusIdolCostume != null)
        {
            mbrFocusIdolCostume.UnloadSpriteFullScreen();
        }

        I = null;
    }

    private void Start()
    {
        HpUIAudioPlayer.PlayBgmAfterLoading(
            HpUIAudioPlayer.eBGM_TYPE.EVENT,
            gameObject.name,
            HpAcbManager.eBGM_CUE_ID.BGM0021_EVENT_01,
            true,
            0,
            0.3f
        );

        mbrScreenTitle = HpUIScreenTitle.Load(
            transform,
            "marathon/screen_episode_title",
            CbPressBackButton
        );
        HpUIScreenHeader.Load(transform, HpDef.eHEADER_TYPE.EVENT);
        HpGlobalMenu.Load(transform, (HpDef.eSCREENPATHTYPE eScreenPathType, System.Action cbGlobalMenuProcess) => {
            // Index 2 is DECK_EDIT. If validation fails, the callback returns false and opens the
            // save dialog, whose own callback requests the chosen screen.
            if (switchList.GetIndex() == 2)
            {
                bool result = HpScreenDeckEdit.I.Validation_BeforeChanegScreen();
                if (!result)
                {
                    HpScreenDeckEdit.I.OpenSaveChangesDialog(() => {
                        HpUIManager.ReqScreen(
                            eScreenPathType,
                            HpLoadingManager.eLOADTYPE.SCREEN_SHORT
                        );
                    });
                }

                return result;
            }

            return true;
        });


        ErrorCheckObject();

        mbrMarathonDetail = HpScreenMarathonEvent.GetMarathonDetail();

        InitScreenUi();
    }

    public List<HpMasterMarathonQuest> GetQuestList()
    {
        return s_QuestList;
    }

    public int GetFocusCardId()
    {
        // Valid only after LoadFocusIdolSprite has set the costume.
        return mbrFocusIdolCostume.cardId;
    }

    public bool CheckClearedQuest(HpMasterMarathonQuest pQuest)
    {
        // Reads the current detail from HpScreenMarathonEvent on each call instead of the copy in
        // mbrMarathonDetail.
        List<int> clearedQuestIds = HpScreenMarathonEvent.GetMarathonDetail().user.marathon.clearedQuestIds;

        // A quest counts as cleared if its keyId appears anywhere in the list.
        int questIndex = clearedQuestIds.FindIndex((int sQuestId) => {
            return sQuestId == pQuest.keyId;
        });

        return (questIndex != -1);
    }

    public bool CheckIsNewDrama(int sDramaId)
    {
        // Needs the response that RequestUserDramas stores.
        return mbrResponseUserDramas.CheckIsNewProduceDrama(sDramaId);
    }

    private void ErrorCheckObject()
    {

    }

    private void SetHeaderTitle()
    {
        string title = string.Empty;
        // An index outside the enum leaves the title empty.
        switch ((eSCREEN_INDEX)switchList.GetIndex())
        {
            case eSCREEN_INDEX.EPISODE_SELECT:
                title = "marathon/screen_episode_title";
                break;
            case eSCREEN_INDEX.CONFIRM_PREPARE:
                title = "common/deck_info";
                break;
            case eSCREEN_INDEX.DECK_EDIT:
                title = "deckedit/title_event_live";
                break;
            case eSCREEN_INDEX.IDOL_LIST:
                title = "idollist/title_list";
                break;
        }

        mbrScreenTitle.SetTitle(title);
    }

    private void InitScreenUi()
    {
        HpResponseMarathonUserDataDetail userData = mbrMarathonDetail.user.marathon;

        // 起動時切り替え
        switchList.SetIndex((int)s_ScreenIndex);
        // The focus sprite is checked when a switch begins; the title and side panels update once
        // the outgoing screen has finished switching out.
        switchList.OnSwitchInStart = RefreshFocusIdolSprite;
        switchList.OnSwitchOutEnd = UpdateScreenUi;

        bool isRanking = mbrMarathonDetail.marathon.isRanking;
        rankingUiParent.SetActive(isRanking);
        nonRankingUiParent.SetActive(!isRanking);
        int ranking = userData.ranking;
        // A rank of 0 or below shows a dash, for example 0 gives "-" and 12 gives "12".
        if (ranking <= 0)
        {
            currentRankingText.text = "-";
        }
        else
        {
            currentRankingText.text = ranking.ToString();
        }

        // 情報設定
        currentPointText.text = userData.totalPoint.ToString();
        HpEventNextRewardSet nextRewardSet = HpScreenMarathonEvent.FindNextReward(
            userData.marathonId,
            userData.totalPoint
        );
        nextReward.SetRewardData(nextRewardSet);
        UpdateAppealTimeWindow(userData.appealTime);

        // Moving the appeal-time container's parent to the last sibling makes Unity UI draw it
        // above its siblings.
        appealTimeParent.parent.GetComponent<RectTransform>().SetAsLastSibling();
    }

    private void UpdateScreenUi()
    {
        SetHeaderTitle();

        eSCREEN_INDEX index = (eSCREEN_INDEX)switchList.GetIndex();

        // 右と左のUIを表示・非表示
        bool isShowGroupUi = (index != eSCREEN_INDEX.DECK_EDIT && index != eSCREEN_INDEX.IDOL_LIST);

		// When hidden panels come back, the appeal window is refreshed with the current remaining
		// time before they show.
		if (!groupRightUi.activeSelf && isShowGroupUi)
		{
			UpdateAppealTimeWindow(mbrMarathonDetail.user.marathon.appealTime);
        }
        
        groupRightUi.SetActive(isShowGroupUi);
        groupLeftUi.SetActive(isShowGroupUi);
    }

    private void UpdateAppealTimeWindow(HpResponseEventAppealTime pAppealTime)
    {
        if (pAppealTime == null)
        {
            return;
        }

        // Remaining seconds, truncated to int: endAt 1000 with client time 940 gives 60.
        int second = (int)(pAppealTime.endAt - HpDef.GetCurrentClientTime());
        // An expired appeal removes any existing window and shows nothing.
        if (second <= 0)
        {
            if (mbrAppealTimeWindow != null)
            {
                Destroy(mbrAppealTimeWindow.gameObject);
            }

            return;
        }

        // The window is created once; later calls pass updated values to the same window.
        if (mbrAppealTimeWindow == null)
        {
            mbrAppealTimeWindow = HpAppealTimeWindow.ShowAppealTimeWindow(
                appealTimeParent,
                pAppealTime.totalAdditionalPercent,
                second,
                HpAppealTimeWindow.eWINDOW.LARGE_ONLY_TIME
            );
        }
        else
        {
            mbrAppealTimeWindow.ShowWindow(
                pAppealTime.totalAdditionalPercent,
                second
            );
        }
    }

    /// <summary>
    /// Picks the quest that holds the focus idol. Needs a non-empty s_QuestList, and returns the
    /// first quest when no other matches.
    /// </summary>
    private HpMasterMarathonQuest FindLatestClearedQuest()
    {
        HpResponseMarathonUserDataDetail userData = HpScreenMarathonEvent.GetMarathonDetail().user.marathon;

        int currentPoint = userData.totalPoint;
        int lastIndex = userData.clearedQuestIds.Count;
        // Walks down from the highest priority and returns the first quest whose index is at most
        // the cleared count and whose requiring point the total has reached. Example: with 5
        // quests and 2 cleared, indices 4 and 3 are skipped and index 2 is returned if its point
        // is reached.
        for (int index = s_QuestList.Count - 1; index >= 0; index--)
        {
            if (index > lastIndex)
            {
                continue;
            }

            if (s_QuestList[index].requiringPoint > currentPoint)
            {
                continue;
            }

            return s_QuestList[index];
        }

        return s_QuestList[0];
    }

    private void RefreshFocusIdolSprite()
    {
        // Index 1 is CONFIRM_PREPARE, and the sprite loads only if none is set yet.
        if (switchList.GetIndex() == 1)
        {
            if (focusIdolImage.sprite == null)
            {
                LoadFocusIdolSprite();
            }
        }
    }

    private void LoadFocusIdolSprite(System.Action cbCompleted = null)
    {
        int marathonId = HpScreenMarathonEvent.GetMarathonsId();
        // Rebuilt on every call from master data, filtered by the current marathon id.
        s_QuestList = HpMasterManager.GetMasterData<HpMasterMarathonQuest>().Values
            .Where(
                (HpMasterMarathonQuest pQuest) => pQuest.marathonId == marathonId
            )
            .ToList();

        // Ascending priority: priorities 3 and 1 give a positive difference, so 1 sorts first.
        s_QuestList.Sort( (HpMasterMarathonQuest a,HpMasterMarathonQuest b) =>{
            return a.priority - b.priority;
        });

        HpMasterMarathonQuest quest = FindLatestClearedQuest();

        // Hidden until the new sprite arrives, then resized to the sprite's native size.
        focusIdolImage.gameObject.SetActive(false);

        // The focus card comes from the chosen quest's focusCardNumber.
        mbrFocusIdolCostume = HpDef.GetMarathonFocusCardCostume(
            marathonId,
            quest.focusCardNumber
        );
        mbrFocusIdolCostume.GetSpriteStanding((Sprite pFocusSprite) => {
            focusIdolImage.sprite = pFocusSprite;
            focusIdolImage.SetNativeSize();
            focusIdolImage.gameObject.SetActive(true);

            if (cbCompleted != null)
            {
                cbCompleted();
            }
        });
    }

    private void DownloadBackgroundSprite()
    {
        string imagePath = HpScreenMarathonEvent.GetMarathonDetail().marathon.episodeImagePath;
        HpSpriteManager.RequestSprites(
            new List<string>() { imagePath },
            (List<Sprite> pSpriteList) => {

                // Only one path is requested, so the first sprite is the background.
                eventBackground.sprite = pSpriteList[0];
                eventBackground.SetNativeSize();

                // Chained here so that loading ends only after the background is in place.
                RequestUserDramas();
            }, "HpScreenMarathonEvent", 
            string.Empty
        );
    }

    private void RequestUserDramas()
    {
        HpAPIManager.ReqAPI<HpResponseUserDramas>(
            HpAPIDef.eAPITYPE.USER_DRAMAS,
            (HpResponseUserDramas pResponse) => {
                mbrResponseUserDramas = pResponse;
                HpLoadingManager.SetProgress(1.0f, 1.0f);
                HpLoadingManager.EndLoading();
            }
        );
    }


    #region Callback
    /// <summary>
    /// Only writes the statics that InitScreenUi and CbPressBackButton read. The defaults bring
    /// back episode select and the marathon top.
    /// </summary>
    public static void SetScreenIndex(
        eSCREEN_INDEX eScreenIndex = eSCREEN_INDEX.EPISODE_SELECT,
        HpDef.eSCREENPATHTYPE eBackScreenPath = HpDef.eSCREENPATHTYPE.MARATHON_TOP
    )
    {
        s_ScreenIndex = eScreenIndex;
        s_BackScreen = eBackScreenPath;
    }

    private void CbLoading()
    {
        LoadFocusIdolSprite(DownloadBackgroundSprite);
    }

    private void CbPressBackButton()
    {
        int index = switchList.GetIndex();

        switch ((eSCREEN_INDEX)index)
        {
            // From the first sub-screen, back leaves for s_BackScreen.
            case eSCREEN_INDEX.EPISODE_SELECT:
                {
                    HpUIManager.ReqScreen(
                        s_BackScreen,
                        HpLoadingManager.eLOADTYPE.SCREEN_SHORT
                    );
                }
                break;

            case eSCREEN_INDEX.DECK_EDIT:
                {
                    // If validation fails, the save dialog opens and its callback switches to
                    // CONFIRM_PREPARE (1); otherwise the list steps back one index.
                    bool isValidationSuccess = HpScreenDeckEdit.I.Validation_BeforeChanegScreen();

                    if (!isValidationSuccess)
                    {
                        HpScreenDeckEdit.I.OpenSaveChangesDialog(() => {
                            switchList.SwitchScreen(1);
                        });
                    }
                    else
                    {
                        switchList.SwitchScreen(index - 1);
                    }
                }
                break;

            default:
                // Other sub-screens step back by one, for example IDOL_LIST (3) goes to DECK_EDIT
                // (2).
                switchList.SwitchScreen(index - 1);
                break;
        }
    }
    #endregion
}
