/*
 * Shows a carousel of main story chapters. Awake keeps only chapters that contain an area with a
 * scheduled non-tutorial quest, reverses their order, and serves them by index to chapter scroll
 * items. The prev and next arrows follow the centred index, and the confirm button switches the
 * story group to the EPISODE view. Awake fills the area and quest dictionaries before
 * mbrChapterList, because HasNormalArea and HasNormalQuest read those dictionaries while the
 * chapters are filtered.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

public class HpScreenNormalStorySelect : HpDramScrollViewScrollBase
{
	public HpScrollList idolGroupScrollList;

	public HpButton buttonScrollPrev;
	public HpButton buttonScrollNext;

	public HpButton buttonSelectChapter;
    //===========================================================
    private List<HpMasterMainChapter> mbrChapterList;

    private Dictionary<int, HpMasterMainArea>  mbrMasterMainAreaDict;
    private Dictionary<int, HpMasterMainQuest> mbrMasterMainQuestDict;

    public static HpScreenNormalStorySelect I = null;
    //===========================================================
    private void Awake()
    {
        I = this;
        mbrMasterMainAreaDict  = HpMasterManager.GetMasterData<HpMasterMainArea>();
        // Unscheduled quests are dropped here, so HasNormalQuest sees only quests that pass
        // CheckQuestSchedule.
        mbrMasterMainQuestDict = HpMasterManager.GetMasterData<HpMasterMainQuest>()
                                .Where(kvp => HpScreenStoryGroup.CheckQuestSchedule(kvp.Value))
                                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        // Reverse flips the enumeration order, so index Count-1, where InitializeUI starts the
        // scroll, holds the first kept chapter.
        mbrChapterList = HpMasterManager.GetMasterData<HpMasterMainChapter>()
            .Values.Where(chapter => HasNormalArea(chapter.keyId))
            .Reverse().ToList();
    }
    //===========================================================
    private void OnDestroy()
    {
        I = null;
    }
    //===========================================================
    void Start()
    {
        ErrorCheckPublicObject();
        // UIの初期化
        InitializeUI();
    }	
	//===========================================================
	void Update ()
    {        
        UpdateScrollView();
	}
    //===========================================================
    public void SetChapterData(int itemIndex, HpStoryChapterSelectScrollItem scrollItem)
    {
        // itemIndex must lie from 0 to mbrChapterList.Count-1, which matches the item count set in
        // InitializeUI.
        scrollItem.SetChapter(mbrChapterList[itemIndex]);
    }
    //===========================================================
    public void ItemSelected(int itemIndex)
    {
        // ±を考慮したインデックス番号のため、特殊なif文となっている
        buttonScrollPrev.gameObject.SetActive(itemIndex > 0);
        // With one chapter both arrows are hidden; with two, index 0 shows only next.
        buttonScrollNext.gameObject.SetActive(itemIndex + 1 < mbrChapterList.Count);
    }
    //===========================================================

    //===========================================================
    // 関数
    //===========================================================

    //===========================================================

    private void InitializeUI()
	{ 
		InitScrollData();

        this.buttonScrollPrev.OnClickUp(this.SelectPrevScrollItem);
        this.buttonScrollNext.OnClickUp(this.SelectNextScrollItem);

		this.buttonSelectChapter.OnClickUp(this.CbSelectChapter);

        // The item count is set before Create, so the list builds one item per kept chapter.
        this.idolGroupScrollList.itemNumPerGroup = mbrChapterList.Count;
        this.idolGroupScrollList.Create(0);
        this.SetScrollPosition(this.mbrChapterList.Count - 1);
    }
    //===========================================================
    private void CbSelectChapter()
    {
        // No chapter is passed in this method. It only switches the story group content to
        // EPISODE.
        HpScreenStoryGroup.I.SwitchContents(HpScreenStoryGroup.eSTORYTYPE.EPISODE);
    }
    //===========================================================
    private bool HasNormalArea(long chapterId)
    {
        // For each area in the chapter, this scans every quest, so the cost grows with areas times
        // quests. A chapter whose quests are all tutorials is dropped.
        return this.mbrMasterMainAreaDict.Select(area => area.Value).Any(
                area => area.chapterId == chapterId && HasNormalQuest(area.keyId));
    }
    //===========================================================
    private bool HasNormalQuest(long areaId)
    {
        return this.mbrMasterMainQuestDict.Select(quest => quest.Value).Any(
            quest => quest.areaId == areaId && !quest.IsTutorial());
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
