/*
 * Lists the released areas of a chapter and, for the chosen area, its episodes: dramas already
 * released plus the next locked ones. Callers set the chapter, the area and an area to restore
 * through static setters, so these values survive as the screen object is rebuilt. Initialize
 * picks areas in order, builds the scroll list, fills mbrSelectedDramas for each area through
 * UpdateAreaQuestData and FindEpisodeDramas, then scrolls to a saved area. OnDisable destroys the
 * list and clears mbrIsInitialized, so Update runs Initialize again on the next active frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class HpScreenNormalStoryEpisodeSelect : HpDramScrollViewScrollBase
{
    public static HpScreenNormalStoryEpisodeSelect I;

    public HpScrollList chapterSelectList;

    public HpButton buttonScrollPrev;
    public HpButton buttonScrollNext;

    private List<HpMasterMainArea> mbrReleasedMasterMainArea = new List<HpMasterMainArea>();

    private List<HpMasterMainQuest> mbrMasterAreaQuests;

    // キーからエリアデータを抽出した辞書
    private Dictionary<int, List<HpScreenEpisodeParameter>> mbrSelectedDramas = new Dictionary<int, List<HpScreenEpisodeParameter>>();

    private bool mbrIsInitialized = false;

    private static int s_selectedChapterId;
    private static int s_selectedAreaId;
    /// <summary>
    /// -1 means no area to restore. Initialize resets it to -1 once it has scrolled to the saved
    /// area.
    /// </summary>
    private static int s_selectedRestoreAreaId = -1;

    //===========================================================
    private void Awake()
    {
        I = this;
        // Quests are filtered by schedule once, here, and every later area lookup uses this list.
        mbrMasterAreaQuests = HpMasterManager.GetMasterData<HpMasterMainQuest>().Values
                                             .Where(quest => HpScreenStoryGroup.CheckQuestSchedule(quest)).ToList();
    }
    //===========================================================
    private void OnDestroy()
    {
        I = null;
    }
    //===========================================================
    void Start()
    {
        // Scroll data is set up before Initialize creates the list.
        InitScrollData();
        ErrorCheckPublicObject();

        this.buttonScrollPrev.OnClickUp(this.SelectPrevScrollItem);
        this.buttonScrollNext.OnClickUp(this.SelectNextScrollItem);

        this.Initialize();
    }

    //===========================================================
    void Update()
    {
        // 再初期化
        if (!mbrIsInitialized) { this.Initialize(); }
        UpdateScrollView();
    }
    //===========================================================
    void OnDisable()
    {
        if (this.chapterSelectList != null) { this.chapterSelectList.Destroy(); };
        // Clearing the flag makes the next Update rebuild the areas and the list.
        this.mbrIsInitialized = false;
    }
    //===========================================================
    public void ItemSelected(int itemIndex)
    {
        // ±を考慮したインデックス番号のため、特殊なif文となっている
        buttonScrollPrev.gameObject.SetActive(itemIndex > 0);
        // With 3 areas, index 2 hides next because 3 < 3 is false, and index 0 hides prev.
        buttonScrollNext.gameObject.SetActive(itemIndex + 1 < mbrReleasedMasterMainArea.Count);
    }

    //===========================================================
    public static void SetChapterId(int chapterId)
    {
        s_selectedChapterId = chapterId;
    }
    //===========================================================
    public static void SetAreaId(int areaId)
    {
        s_selectedAreaId = areaId;
    }
    //===========================================================
    public static void SetRestoreAreaId()
    {
        // Saves the current area, so the next Initialize scrolls back to it.
        s_selectedRestoreAreaId = s_selectedAreaId;
    }
    //===========================================================
    //===========================================================
    public void SetAreaData(int index,HpStoryEpisodeSelectScrollItem item)
    {
        item.SetAreaData(this.mbrReleasedMasterMainArea[index]);
    }
    //===========================================================
    public HpScreenEpisodeParameter GetDramaParam(int itemIndex)
    {
        // Only released areas get a key, so s_selectedAreaId must be one of them. Otherwise the
        // dictionary indexer throws KeyNotFoundException.
        return this.mbrSelectedDramas[s_selectedAreaId][itemIndex];
    }
    //===========================================================
    // エピソードリストの番号を再計算
    public int GetEpisodeIndex(int itemIndex)
    {
        // The lists are reversed, so the numbers count down: with 5 episodes, itemIndex 0 gives 5
        // and itemIndex 4 gives 1.
        return this.mbrSelectedDramas[s_selectedAreaId].Count - itemIndex;
    }
    //===========================================================
    public void UpdateAreaQuestData()
    {
        for (int i = 0; i < this.mbrReleasedMasterMainArea.Count; i++)
        {
            // Each area keeps the quests whose areaId matches its keyId.
            List<HpMasterMainQuest> sQuestList = this.mbrMasterAreaQuests.Where(
                q => (q.areaId == this.mbrReleasedMasterMainArea[i].keyId)).ToList();

            List<HpScreenEpisodeParameter> sDramas = this.FindEpisodeDramas(sQuestList);
            // Locked entries are appended last in FindEpisodeDramas, so after this reverse they
            // come first, ahead of the released episodes.
            sDramas.Reverse();
            this.mbrSelectedDramas[(int)this.mbrReleasedMasterMainArea[i].keyId] = sDramas;
        }
    }

    //===========================================================
    // リリースされているクエスト数を取得する
    public int GetAreaQuestCount()
    {
        // Same key rule as GetDramaParam: the selected area must have an entry.
        return this.mbrSelectedDramas[s_selectedAreaId].Count();
    }
    //===========================================================

    //===========================================================
    // キーとなるクエストに関連したエピソードを引っ張ってくる
    private List<HpScreenEpisodeParameter> FindEpisodeDramas(List<HpMasterMainQuest> pMainQuests)
    {
        //ドラマデータ全体
        var sDramas = HpMasterManager.GetMasterDramas();
        //リリースドラマ
        var sReleasedDramaIds = HpScreenStoryGroup.I.responseDramas.dramaIds;

        List<HpMasterDrama> sReleasedTempDrama = new List<HpMasterDrama>();
        // Step one collects the released dramas of the main quest event type. The order follows
        // responseDramas.dramaIds, and each id scans every drama in the master data.
        for (int i = 0; i < sReleasedDramaIds.Count; i++)
        {
            var sTempDramas = sDramas.Select(pDrama => pDrama.Value).Where(
                (pDrama) =>
                {
                    return (pDrama.keyId == sReleasedDramaIds[i]) && (pDrama.eventType == HpDef.ConvertCharagekiEventTypeToString(HpDef.eCHARAGEKI_EVENT.MAIN_QUEST));
                }
            ).ToList();

            sReleasedTempDrama.AddRange(sTempDramas);
        }

        List<HpMasterDrama> sDramaList = new List<HpMasterDrama>();
        // Step two groups these dramas by quest, in the order of pMainQuests.
        for (int i = 0; i < pMainQuests.Count; i++)
        {
            List<HpMasterDrama> sTempDramaList = sReleasedTempDrama.Where(
                (pDrama) =>
                {
                    return pDrama.eventId == pMainQuests[i].keyId;
                }
            ).ToList();

            // SortDramas returns 1 only when pX is a before drama and pY an after drama, and -1
            // for every other pair.
            sTempDramaList.Sort(SortDramas);
            sDramaList.AddRange(sTempDramaList);
        }

        List<HpScreenEpisodeParameter> sParameters = new List<HpScreenEpisodeParameter>();
        //閲覧可能なエピソード
        List<HpMasterDrama> sWatchableReleasedDrama = new List<HpMasterDrama>();
        // Step three marks every collected drama as released. A drama's nextDramaId is queued as
        // locked only when that drama is not already in the list, exists in the master data, and
        // belongs to one of this area's quests.
        for (int i = 0; i < sDramaList.Count; i++)
        {
            HpScreenEpisodeParameter sParameter = new HpScreenEpisodeParameter();
            sParameter.drama = sDramaList[i];
            sParameter.isReleased = true;
            sParameters.Add(sParameter);

            int sNextDramaId = sParameter.drama.nextDramaId;

            var sNextDrama = sDramaList.FirstOrDefault(pData => pData.keyId == sNextDramaId);

            if (sNextDrama == null && sDramas.ContainsKey(sNextDramaId))
            {
                HpMasterDrama pNextDrama = sDramas[sNextDramaId];
                var sNextMainQuest = pMainQuests.FirstOrDefault(pData => pData.keyId == pNextDrama.eventId);

                if (sNextMainQuest != null)
                {
                    sWatchableReleasedDrama.Add(pNextDrama);
                }
            }
        }

        // Locked entries are appended after all the released ones.
        for (int i = 0; i < sWatchableReleasedDrama.Count; i++)
        {
            HpScreenEpisodeParameter sParam = new HpScreenEpisodeParameter();
            sParam.drama = sWatchableReleasedDrama[i];
            sParam.isReleased = false;

            sParameters.Add(sParam);
        }

        // If an area has nothing released or queued, its first quest's before drama is added as a
        // single locked entry, so the area still shows an episode. This happens only when the id
        // is above 0.
        if (sParameters.Count <= 0)
        {
            HpMasterMainQuest pMasterMainQuest = pMainQuests.FirstOrDefault();
            if (pMasterMainQuest != null)
            {
                HpScreenEpisodeParameter sParam = new HpScreenEpisodeParameter();
                int sPreviousDramaId = (HpDef.FindDramaIdByQuestId(HpDef.eCHARAGEKI.MAIN_QUEST_BEFORE, (int)pMasterMainQuest.keyId));
                if (sPreviousDramaId > 0)
                {
                    sParam.drama = sDramas[sPreviousDramaId];
                    sParam.isReleased = false;
                    sParameters.Add(sParam);
                }
            }
        }

        return sParameters;
    }
    private int SortDramas(HpMasterDrama pX, HpMasterDrama pY)
    {
        if (pX.type == HpDef.ConvertCharagekiTypeToString(HpDef.eCHARAGEKI.MAIN_QUEST_BEFORE)
                    && pY.type == HpDef.ConvertCharagekiTypeToString(HpDef.eCHARAGEKI.MAIN_QUEST_AFTER))
        {
            return 1;
        }

        return -1;
    }
    //===========================================================
    //===========================================================
    private void Initialize()
    {
        // Areas keep the master enumeration order. They are filtered by the chapter that
        // SetChapterId stored.
        var sAreas = HpMasterManager.GetMasterData<HpMasterMainArea>().Values
                               .Where(area => area.chapterId == s_selectedChapterId).ToList();

        // An area is listed only if it has dramas and the area before it reached a rate of 100;
        // the first area only needs dramas. For rates 100, 60, 0 the third area is excluded. The
        // flag is updated even for areas that are skipped.
        bool sIsReleaseStart = true;
        this.mbrReleasedMasterMainArea.Clear();
        for (int i = 0; i < sAreas.Count; i++)
        {
            var sDramaIds = HpScreenStoryGroup.I.GetDramaIdsFromAreaId((int)sAreas[i].keyId);
            if (sIsReleaseStart && sDramaIds.Count > 0)
            {
                this.mbrReleasedMasterMainArea.Add(sAreas[i]);
            }
            int sReleasedRate = HpScreenStoryGroup.I.GetReleaseRateFromDramaId(sDramaIds);
            sIsReleaseStart = sReleasedRate >= 100;
        }
        // After Reverse, index Count-1 is the chapter's first area, and that is where the default
        // scroll position points.
        this.mbrReleasedMasterMainArea.Reverse();

        // The item count is set before Create, so the list builds one item per released area.
        this.chapterSelectList.itemNumPerGroup = this.mbrReleasedMasterMainArea.Count;
        this.chapterSelectList.Create(0);
        this.UpdateAreaQuestData();
        this.SetScrollPosition(this.mbrReleasedMasterMainArea.Count - 1);
        // A matching saved area overrides the default position, and the static is cleared so the
        // restore happens only once.
        for (int i = 0; i < this.mbrReleasedMasterMainArea.Count; i++)
        {
            if (this.mbrReleasedMasterMainArea[i].keyId == s_selectedRestoreAreaId)
            {
                this.SetScrollPosition(i);
                s_selectedRestoreAreaId = -1;
            }
        }

        // The flag is set last, so Update stops calling Initialize once a full pass has run.
        this.mbrIsInitialized = true;
    }
    //===========================================================
    //===========================================================
    // その他
    //===========================================================
    //===========================================================
    private void ErrorCheckPublicObject()
    {
    }
    //===========================================================
}
