/*
 * Fills one episode row of the marathon episode-select list and handles a tap on it. UpdateItemUi
 * treats the quest as released only when the point total has been reached and the caller's flag
 * says the previous quest is released. From that it sets the new and clear icons, the voice
 * marker, the gray-out and the unlock-condition text. A tap on a released row passes the quest to
 * HpScreenMarathonConfirmPrepare and switches screens through HpScreenMarathonEpisodeSelect.I.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenMarathonEpisodeSelectScrollItem : MonoBehaviour
{
    public HpButtonEX buttonEX = null;
    public HpScrollItem scrollItem = null;
    public Image grayOutImage = null;
    public Text contentTitleText = null;
    public Text costText = null;
    public Text unlockConditionText = null;
    public Image hasVoice = null;

    [Header("Quest State Icon")]
    public GameObject newIcon = null;
    public GameObject clearIcon = null;

    /// <summary>
    /// UpdateItemUi replaces this with its quest, and the tap handler passes on whichever quest was
    /// set last.
    /// </summary>
    private HpMasterMarathonQuest mbrMarathonQuestData = new HpMasterMarathonQuest();

    private void Start()
    {

    }

    public void UpdateItemUi(
        int sEpisodeNum,
        HpMasterMarathonQuest pQuest,
        bool bIsReleasedPrevQuest
    )
    {
        mbrMarathonQuestData = pQuest;
        contentTitleText.text = mbrMarathonQuestData.name;
        costText.text = mbrMarathonQuestData.ap.ToString();

        int currentPoint = HpScreenMarathonEvent.GetMarathonDetail().user.marathon.totalPoint;
        // Points still missing: requiring 500 with 320 owned gives 180, and 0 or less means the
        // point condition is met.
        int requiringPoint = mbrMarathonQuestData.requiringPoint - currentPoint;
        bool isReleasedRequringPoint = (requiringPoint <= 0);
        bool isReleasedQuest = isReleasedRequringPoint && bIsReleasedPrevQuest;

        bool isClearedQuest = HpScreenMarathonEpisodeSelectGroup.I.CheckClearedQuest(pQuest);
        // Icons show only on released quests: new while not yet cleared, clear once cleared.
        newIcon.SetActive(isReleasedQuest && !isClearedQuest);
        clearIcon.SetActive(isReleasedQuest && isClearedQuest);

        int dramaId = HpDef.FindDramaIdByQuestId(
            HpDef.eCHARAGEKI.MARATHON_QUEST_BEFORE, (int)mbrMarathonQuestData.keyId
        );
        // A drama id of 0 or less counts as no drama, so the voice marker is hidden.
        if (dramaId > 0)
        {
            bool hasVoice = HpMasterManager.GetMasterData<HpMasterDrama>()[dramaId].HasVoice();
            this.hasVoice.gameObject.SetActive(hasVoice);
        }
        else
        {
            this.hasVoice.gameObject.SetActive(false);
        }

        grayOutImage.gameObject.SetActive(!isReleasedQuest);
        if (isReleasedQuest)
        {
            buttonEX.enabled = true;
            buttonEX.OnClickUp(CbOnClickUpContent);
        }
        else
        {
            // 開放条件を満たしていない場合はボタンを押せなくして、開放条件を表示させる
            buttonEX.enabled = false;

            if (!isReleasedRequringPoint)
            {
                string message = HpLocalizeManager.GetMessage(
                    "marathon/episode_requiring_point_conditions"
                ).message;
                // Fills in the episode number and the missing points computed above.
                unlockConditionText.text = string.Format(message, sEpisodeNum, requiringPoint);
            }
            else if (!bIsReleasedPrevQuest)
            {
                string message = HpLocalizeManager.GetMessage(
                    "marathon/episode_clear_prev_quest_conditions"
                ).message;
                // Names the previous episode, which is one number lower.
                unlockConditionText.text = string.Format(message, sEpisodeNum - 1);
            }
        }
    }

    #region Callbaxk
    private void CbOnClickUpContent()
    {
        // A tap is ignored if the scroll moved, so dragging the list does not select a row.
        if (scrollItem.IsMoved())
        {
            return;
        }

        HpScreenMarathonConfirmPrepare.SetSelectQuestData(mbrMarathonQuestData);

        HpSwitchListItem nextListItem = HpScreenMarathonEpisodeSelect.I.GetSwitchListItem();
        nextListItem.SwitchScreen(-1);
    }
    #endregion
}
