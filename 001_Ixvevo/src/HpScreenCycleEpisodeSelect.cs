using UnityEngine;
using System.Collections.Generic;

public class HpScreenCycleEpisodeSelect : MonoBehaviour
{
    //====================================================================================================
    //---'Screen Level'-------------------------------

	//コンポーネント
	[SerializeField] public HpScrollList episodeScrollList;

	//'InspectorSection : SwitchList Item'---------------------------
	[Header( "SwitchList Item" )]
    public HpSwitchListItem	switchListItem;

    //====================================================================================================

    public static HpScreenCycleEpisodeSelect I		= null;
    void Awake()
    {
        I = this;
    }
    void OnDestroy()
    {
        I = null;
    }

    void Start()
    {
        CreateScrollList();
    }

    public HpSwitchListItem GetSwitchListItem()
    {
        return switchListItem;
    }

    //シナリオ　リストの作成
    void CreateScrollList()
    {
        List<HpMasterCycleQuest> questList = CreateDisplayQuestList();
        // One group holds every displayed quest, and the scroll items are created before the loop
        // below fills them.
        episodeScrollList.itemNumPerGroup = questList.Count;
        episodeScrollList.Create();

		for (int i = 0 ; i < questList.Count ; ++i)
        {
            // Items are in descending priority, so numbering counts down; with 3 quests, item 0 is
            // episode 3 and item 2 is episode 1.
            int questNumber = questList.Count - i;

            HpCycleEventData cycleEventData = (HpCycleEventData)HpEventContainer.I.GetInSessionEvent();
            int clearedQuests = cycleEventData.GetDetail().cycle.clearedQuestIds.Count;
            // The previous episode counts as released when this episode's number minus one is
            // within the cleared count; with one cleared quest this is true for episodes 1 and 2
            // and false for episode 3.
            bool bIsReleasedPrevQuest = (questNumber - 1 <= clearedQuests);

            HpScreenCycleEpisodeSelectScrollItem pScrollItem = episodeScrollList.GetScrollItems()[i].GetComponent< HpScreenCycleEpisodeSelectScrollItem >();
            pScrollItem.UpdateItemUi(questNumber, questList[i], bIsReleasedPrevQuest);
        }
    }

    List<HpMasterCycleQuest> CreateDisplayQuestList()
    {
        HpCycleEventData cycleEventData = (HpCycleEventData)HpEventContainer.I.GetInSessionEvent();
        HpResponseCycleUserDataDetail detail = cycleEventData.GetDetail().cycle;

        int userTotalPoint = detail.totalPoint;
        List<HpMasterCycleQuest> displayQuestList = new List<HpMasterCycleQuest>();

        List< HpMasterCycleQuest > questList = HpScreenCycleEpisodeSelectGroup.I.GetQuestList();
        int clearedQuest = detail.clearedQuestIds.Count;

        //　出現可能なクエストのリストを作る
        for (int j = 0; j < questList.Count; ++j)
        {
            displayQuestList.Add(questList[j]);
            // Each quest is added before the check, so the list runs up to and including the first
            // quest that is locked by points or lies beyond the cleared count. With one cleared
            // quest, indices 0, 1 and 2 are added and the loop stops at 2 because 1 < 2.
            if (questList[j].requiringPoint > userTotalPoint || clearedQuest < j)
            {
                break;
            }
        }

        // Reverses the group's ascending order so the highest priority quest comes first.
        displayQuestList.Sort(delegate(HpMasterCycleQuest a, HpMasterCycleQuest b)
        {
            return b.priority - a.priority;
        });
        return displayQuestList;
    }
}
