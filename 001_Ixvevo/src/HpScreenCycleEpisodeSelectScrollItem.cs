/*
 * Fills one episode row with its title, AP cost, new or clear icon, voice marker, gray-out and
 * unlock hint. A row is released only when the user's total point meets the quest's requirement
 * and the previous quest counts as released, and only released rows enable the button. Clicking
 * stores the quest for the confirm screen and switches the page.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenCycleEpisodeSelectScrollItem : MonoBehaviour
{
    public HpButtonEX						buttonEX;
    public HpScrollItem						scrollItem;
    public Image							grayOutImage;
    public Text								contentTitleText;
    public Text								costText;
    public Text								unlockConditionText;
	public Image							hasVoice;

    //'Inspector : Quest State'-----------
	[Header( "Quest State Icon" )]
    public GameObject						newIcon;
    public GameObject						clearIcon;

    HpMasterCycleQuest						mbrCycleQuestData		= new HpMasterCycleQuest();


    // Use this for initialization
    void Start()
    {
    }

    public void UpdateItemUi( int sEpisodeNum, HpMasterCycleQuest pQuest, bool bIsReleasedPrevQuest )
    {
        mbrCycleQuestData = pQuest;
        contentTitleText.text = mbrCycleQuestData.name;
        costText.text = mbrCycleQuestData.ap.ToString();

        HpCycleEventData cycleEventData = (HpCycleEventData)HpEventContainer.I.GetInSessionEvent();
        int userTotalPoint = cycleEventData.GetDetail().cycle.totalPoint;
        // For example, requiring 500 with a total of 320 leaves 180 points, so the row stays
        // locked and the hint shows 180.
        int leftPoint = mbrCycleQuestData.requiringPoint - userTotalPoint;
        bool isAvailableScore = leftPoint <= 0;


        bool isReleasedIncludingPoint = isAvailableScore && bIsReleasedPrevQuest;
        bool isClearedQuest = HpScreenCycleEpisodeSelectGroup.I.CheckClearedQuest(pQuest);

        // New and clear icons show only on released rows: a cleared quest gets the clear icon,
        // otherwise the new icon shows.
        newIcon.SetActive(isReleasedIncludingPoint && !isClearedQuest);
        clearIcon.SetActive(isReleasedIncludingPoint && isClearedQuest);

		//ここでドラマがHasしているか調べた方がパフォーマンスがいいので、クエストIDからドラマを割り出す。
		int dramaId = HpDef.FindDramaIdByQuestId( HpDef.eCHARAGEKI.CYCLE_QUEST_BEFORE, (int)mbrCycleQuestData.keyId, -1 );
		// Only a positive drama id is looked up in the drama master; otherwise the voice marker is
		// hidden.
		if ( dramaId > 0 )
		{
			bool hasDrama = HpMasterManager.GetMasterData<HpMasterDrama>()[ dramaId ].HasVoice();
			hasVoice.gameObject.SetActive( hasDrama );
		}
		else
		{
			hasVoice.gameObject.SetActive( false );
		}


		grayOutImage.gameObject.SetActive(!isReleasedIncludingPoint);

        if (isReleasedIncludingPoint)
        {
            buttonEX.enabled = true;
            buttonEX.OnClickUp(CbOnClickUpContent);
        }
        else
        {
            buttonEX.enabled = false;
            // The point condition is checked first, so when both conditions fail only the point
            // hint shows, with the episode number and the points left. Otherwise the hint names
            // episode sEpisodeNum - 1.
            if (!isAvailableScore)
            {
                string unlockCondition = HpLocalizeManager.GetMessage("marathon/episode_requiring_point_conditions").message;
                unlockConditionText.text = string.Format(unlockCondition, sEpisodeNum , leftPoint);
            }
            else if (!bIsReleasedPrevQuest)
            {
                string unlockCondition = HpLocalizeManager.GetMessage("marathon/episode_clear_prev_quest_conditions").message;
                unlockConditionText.text = string.Format(unlockCondition, sEpisodeNum - 1);
            }
        }
    }

    void CbOnClickUpContent()
    {
        // A click that ends a scroll drag is ignored.
        if (scrollItem.IsMoved())
        {
            return;
        }
        // The quest is stored statically for the confirm screen before the page switch.
        HpScreenCycleConfirmPrepare.SetSelectQuestData(mbrCycleQuestData);
        HpSwitchListItem pSwitchListItem = HpScreenCycleEpisodeSelect.I.GetSwitchListItem();
        pSwitchListItem.SwitchScreen(-1);
    }
}
