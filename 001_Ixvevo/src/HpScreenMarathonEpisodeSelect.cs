using System.Collections.Generic;
using UnityEngine;

public class HpScreenMarathonEpisodeSelect : MonoBehaviour
{
    public HpScrollList episodeScrollList;

    //SwitchListItem
    [Header("SwitchList Item")]
    public HpSwitchListItem switchListItem;

    public static HpScreenMarathonEpisodeSelect I = null;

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
		
    // スクロールリストの作成
    private void CreateScrollList()
    {
        //もらっているイベント情報を基に、表示するクエストのリストを作成する。
        List<HpMasterMarathonQuest> displayQuestList = CreateDisplayQuestList();

        //スクロールリスト作成
        episodeScrollList.itemNumPerGroup = displayQuestList.Count;
        episodeScrollList.Create(0);

        for (int i = 0; i < displayQuestList.Count; i++)
        {
            // The first row gets the highest number, e.g. four rows are numbered 4, 3, 2, 1.
            int no = displayQuestList.Count - i;
            int clearNum = HpScreenMarathonEvent.GetMarathonDetail().user.marathon.clearedQuestIds.Count;

            // A row counts as cleared when its number minus one is at most the cleared count, e.g.
            // with two cleared quests, rows 1 to 3 are marked clear.
            bool isClear = ((no - 1) <= clearNum);

            HpScreenMarathonEpisodeSelectScrollItem obj = episodeScrollList.GetScrollItems()[i].GetComponent<HpScreenMarathonEpisodeSelectScrollItem>();
            obj.UpdateItemUi(
                no,
                displayQuestList[i],
				isClear
            );
        }
    }

    /// <summary>
    /// もらっているイベント情報を基に、表示するクエストのリストを作成する。
    /// </summary>
    private List<HpMasterMarathonQuest> CreateDisplayQuestList()
    {
        HpResponseMarathonUserDataDetail marathonUser = HpScreenMarathonEvent.GetMarathonDetail().user.marathon;

        //合計ポイント
        var totalPoint = marathonUser.totalPoint;

        //返すリスト
        List<HpMasterMarathonQuest> returnList = new List<HpMasterMarathonQuest>();

        //イベントクエスト
        List<HpMasterMarathonQuest> orgList = HpScreenMarathonEpisodeSelectGroup.I.GetQuestList();

        //クリア済みクエスト
        var clearedQuest = marathonUser.clearedQuestIds.Count;

        //合計ポイントがポイント条件を満たしているクエストを詰める。
        for (int i = 0; i < orgList.Count; i++)
        {
            returnList.Add(orgList[i]);
            // The stopping quest is added before the break, e.g. with two cleared quests the loop
            // ends after index 3 at the latest.
            if (orgList[i].requiringPoint > totalPoint || clearedQuest < i)
            {
                break;
            }
        }

        //大きい順に並び替える。
        returnList.Sort((a, b) => { return (b.priority - a.priority); });

        return returnList;
    }
}
