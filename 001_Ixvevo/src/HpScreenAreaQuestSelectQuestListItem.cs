/*
 * HpScreenAreaQuestSelectQuestListItem.cs
 * Area quest select quest list item class.
 */

using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Area quest select quest list item class.
/// </summary>
public class HpScreenAreaQuestSelectQuestListItem : MonoBehaviour
{
    #region Serialize variables.
    /// <summary>List item.</summary>
    [SerializeField]
    HpScrollItem item;

    /// <summary>Select quest button.</summary>
    [SerializeField]
    HpButton button;

    /// <summary>Status image.</summary>
    [SerializeField]
    Image imageStatus;

    /// <summary>Quest title text.</summary>
    [SerializeField]
    Text textTitle;

    /// <summary>Quest cost text.</summary>
    [SerializeField]
    Text textCost;

    /// <summary>Quest motif.</summary>
    [SerializeField]
    HpScreenAreaQuestSelectMotif motif;

    /// <summary>Disable image.</summary>
    [SerializeField]
    Image imageDisable;

    /// <summary>Unlock condition text.</summary>
    [SerializeField]
    Text textUnlockCondition;

    /// <summary>Has voice mark.</summary>
    [SerializeField]
    Image hasVoice;
    #endregion // Serialize variables.

    /// <summary>Complete sprite.</summary>
    [SerializeField]
    Sprite statusComplete = null;

    /// <summary>Clear sprite.</summary>
    [SerializeField]
    Sprite statusClear = null;

    /// <summary>New sprite.</summary>
    [SerializeField]
    Sprite statusNew = null;

    #region Private variables.
    /// <summary>Master main quest data.</summary>
    HpMasterMainQuest mbrMstQuest = null;
    #endregion // Private variables.

    #region MonoBehaviour functions.
    /// <summary>
    /// Called when start.
    /// </summary>
    void Start()
    {
        // Quest creation notification.
        HpScreenAreaQuestSelect.I.SetQuestItem(item.itemIndex, this);

        // Release button.
        button.enabled = true;
    }
    #endregion // MonoBehaviour functions.

    #region Public functions.
    /// <summary>Callback with select quest.</summary>
    void CbSelectQuest()
    {
        // A tap that ended a drag is ignored so scrolling does not start a quest.
        if (item.IsMoved()) {
            return;
        }

        // The quest id is handed over statically before switching, so the prepare screen can read
        // it when it starts.
        HpScreenConfirmPrepare.SetInputParam((int)mbrMstQuest.keyId);
        // Required switch to prepare.
        HpScreenAreaQuestSelect.I.switchListItem.SwitchScreen(-1);
    }

    /// <summary>Method to display information on the quest item.</summary>
    /// <param name="quest">Quest.</param>
    public void SetQuest(HpMasterMainQuest quest)
    {
        mbrMstQuest = quest;

        // Dialog
        var dramaID = HpDef.FindDramaIdByQuestId(
            HpDef.eCHARAGEKI.MAIN_QUEST_BEFORE, (int)mbrMstQuest.keyId);
        // Zero or a negative id means no drama precedes this quest, so the voice mark is hidden.
        if (0 < dramaID) {
            var hasVoice = HpMasterManager.GetMasterData<HpMasterDrama>()[dramaID].HasVoice();
            this.hasVoice.gameObject.SetActive(hasVoice);
        } else {
            this.hasVoice.gameObject.SetActive(false);
        }

        // Hide if the quest is unreleased.
        if (!HpScreenProduceSelectGroup.I.CheckQuestReleased(quest)) {
            // Locked quests show only the overlay and unlock text; the rest of the setup,
            // including the click handler, is skipped.
            imageDisable.gameObject.SetActive(true);
            textUnlockCondition.text = mbrMstQuest.releaseConditionText;
            return;
        }

        // Set up quest details.
        textTitle.text = mbrMstQuest.name;
        if (HpTutorialManager.IsInTutorial()) {
            // In the tutorial the base ap is shown without the cost coefficient.
            textCost.text = mbrMstQuest.ap.ToString();
        } else {
            int finalAp;
            bool isApplyCoefficient = HpAPICacheData.GetQuestCoefficientsCache()
                .ApplyCoefficient(mbrMstQuest, out finalAp);
            textCost.text = finalAp.ToString();
            if (isApplyCoefficient) {
                // Blue marks a cost changed by the coefficient; dark gray is the normal cost.
                textCost.color = HpDef.CreateColorFromHtmlString("#0066ff");
            } else {
                textCost.color = HpDef.CreateColorFromHtmlString("#333333");
            }
        }

        // The handler is registered only for released quests, so locked items never lead to the
        // prepare screen.
        button.OnClickUp(CbSelectQuest);

        // Organize the miscellaneous (1) to (6),
        // sort them in ascending order by quest conditions and create a list of them.
        var conditionMissions = HpScreenProduceSelectGroup.I
            .GetConditionMissionsByQuestId((int)mbrMstQuest.keyId);
        // Sorted so the motifs are created in mission order, using the element type's own
        // comparison.
        Array.Sort(conditionMissions);

        // Now get the clear ID.
        var clearedIDs = HpScreenProduceSelectGroup.I
            .GetClearedConditionMissionIds(conditionMissions);

        // Step 1. Store to the motif image of the parent element.
        foreach (var conditionMission in conditionMissions) {

            // The motif serves as a template: one clone per mission goes under the same parent.
            HpScreenAreaQuestSelectMotif clone =
                Instantiate(motif);
            clone.transform.SetParent(
                motif.transform.parent, false);
            clone.gameObject.SetActive(true);

            // Check if it is cleared.
            bool isClear = clearedIDs.Any((clearedId) => {
                // Matches by mission key id against the cleared ids.
                return clearedId == conditionMission.keyId;
            });

            // Check whether it is a special mission.
            bool isSpecial = conditionMission.isSpMission > 0;

            // Change motif background and display it.
            clone.SetSprite(isClear, isSpecial);
        }

        // Step 2. Use the quest clear state to display the quest completion state
        // Processing to display icons on the screen.
        if (conditionMissions.Length == clearedIDs.Count()) {
            // Complete wins over cleared when every mission is cleared; with no missions, both
            // counts are zero, so this also applies.
            imageStatus.sprite = statusComplete;
        } else if (HpScreenProduceSelectGroup.I.CheckQuestCleared((int)mbrMstQuest.keyId)) {
            imageStatus.sprite = statusClear;
        } else {
            imageStatus.sprite = statusNew;
        }
        // Resized to match each status sprite.
        imageStatus.SetNativeSize();
        imageStatus.gameObject.SetActive(true);
    }
    #endregion // Public functions.
}
