/*
 * HpScreenAreaQuestSelectStoryListItem.cs
 * Area quest select screen story list item class.
 */

using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Story list item class.
/// </summary>
public class HpScreenAreaQuestSelectStoryListItem : MonoBehaviour
{
    #region Constant variables.
    /// <summary>Length range center.</summary>
    const float c_LENGTH_RANGE_CENTER = 0.5f;

    /// <summary>Length range middle.</summary>
    const float c_LENGTH_RANGE_MIDDLE = 1.5f;

    /// <summary>Length range side.</summary>
    const float c_LENGTH_RANGE_SIDE = 2.5f;
    #endregion // Constant variables.

    #region Serialize variables.
    /// <summary>Story scroll item.</summary>
    [SerializeField]
    HpScrollItem item;

    /// <summary>Canvas group.</summary>
    [SerializeField]
    CanvasGroup canvasGroup;

    /// <summary>Scaling transform.</summary>
    [SerializeField]
    RectTransform scalingTransform;

    /// <summary>Select item.</summary>
    [SerializeField]
    Image imageSelected;

    /// <summary>Chapter image.</summary>
    [SerializeField]
    Image imageChapter;

    /// <summary>Status image.</summary>
    [SerializeField]
    Image imageStatus;

    /// <summary>Rate of clear text.</summary>
    [SerializeField]
    Text textClearRate;

    /// <summary>Mission rate text.</summary>
    [SerializeField]
    Text textMissionRate;

    /// <summary>Title text.</summary>
    [SerializeField]
    Text textTitle;

    /// <summary>Quest scroll list.</summary>
    [SerializeField]
    HpScrollList scrollList;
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
    /// <summary>Whether this item is selected.</summary>
    bool mbrIsSelected = false;

    /// <summary>Area in order.</summary>
    int mbrAreaId = 0;
    #endregion // Private variables.

    #region MonoBehaviour functions.
    /// <summary>
    /// Called when start.
    /// </summary>
    void Start()
    {
        // Notify the story list item.
        HpScreenAreaQuestSelect.I.SetStoryItem(item.itemIndex, this);
    }

    /// <summary>Update this instance.</summary>
    void Update()
    {
        // Distance from the list center, measured in item heights; 0 is centered and 1 is one item
        // away.
        Vector3 posInContentSpace = item.GetPosInContentSpace();
        // Dividing by heightY assumes a non-zero item height.
        float val = Mathf.Abs(posInContentSpace.y / item.heightY);

        // Reduced to 90%.
        float axisRate = 1f - (val * 0.1f);
        // Shrinks by 10% per item of distance; at 1.5 items the scale is 0.85.
        scalingTransform.localScale = new Vector3(axisRate, axisRate, 1f);

        // Central story.
        bool isSelected = val < c_LENGTH_RANGE_CENTER;
        // Only the item within half an item of center shows the selection frame and status stamp.
        imageSelected.gameObject.SetActive(isSelected);
        imageStatus.gameObject.SetActive(isSelected);

        // The sound plays only on the frame an item enters the center, not while it stays there.
        if (!mbrIsSelected && isSelected) {
            // Only when the value of mbrIsSelected is switched from false to true.
            HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_SCROLL_001);
        }
        // Stored after comparison so the next frame can detect the change.
        mbrIsSelected = isSelected;

        // The centered item drives quest list selection and is drawn on top as the last sibling.
        if (val < c_LENGTH_RANGE_CENTER) {
            // Central story: The center is the first item in the select list.
            HpScreenAreaQuestSelect.I.SetSelectedStoryIndex(item.itemIndex);
            item.transform.SetAsLastSibling();
            canvasGroup.alpha = 1f;
        } else if (val < c_LENGTH_RANGE_MIDDLE) {
            // Middle story: move the item to the middle on the Hierarchy.
            item.transform.SetSiblingIndex(Mathf.Max(0, scrollList.itemNumPerGroup - 2));
            canvasGroup.alpha = 1f;
        } else if (val < c_LENGTH_RANGE_SIDE) {
            // Next to story: Move the item further to the middle of Hierarchy.
            item.transform.SetSiblingIndex(Mathf.Max(0, scrollList.itemNumPerGroup - 4));
            // Fades linearly from 1 at 1.5 items away to 0 at 2.5.
            canvasGroup.alpha = c_LENGTH_RANGE_SIDE - val;
        } else {
            // Other story: make it invisible.
            canvasGroup.alpha = 0f;
        }
    }
    #endregion // MonoBehaviour functions.

    #region Public functions.
    /// <summary>Sets the story.</summary>
    /// <param name="mstArea">Master main area.</param>
    /// <param name="areaSprite">Area sprite.</param>
    public void SetStory(HpMasterMainArea mstArea, Sprite areaSprite)
    {
        // Assign areaId for story.
        mbrAreaId = (int)mstArea.keyId;

        // Set each display info.
        // Story title.
        textTitle.text = mstArea.name;
        // Chapter image.
        imageChapter.sprite = areaSprite;

        // Display the clear rate.
        var masterMainQuests = HpScreenProduceSelectGroup.I.GetQuestsByAreaId(mbrAreaId);
        // Mission and quest rates below are computed for this area only.
        var conditionMissions = HpScreenProduceSelectGroup.I.GetConditionMissionsByAreaId(mbrAreaId);

        var clearedQuestIds = HpScreenProduceSelectGroup.I.GetClearedQuestIdsByAreaId(mbrAreaId);
        var clearedIDs = HpScreenProduceSelectGroup.I.GetClearedConditionMissionIds(conditionMissions);

        // Set a rate of clear in miscellaneous (1) - (6).
        int clearNum = clearedIDs.Count();
        // Max of 1 avoids dividing by zero when the area has no missions; the rate then reads 0.
        int max = Mathf.Max(1, conditionMissions.Length);
        // Rounded down so 99.9% never shows as 100; 5 of 6 gives 83.
        textMissionRate.text = Mathf.Floor(((float)clearNum / (float)max) * 100f).ToString();

        // Set the clear rate of the quest.
        int questClearNum = clearedQuestIds.Count();
        int questMax = Mathf.Max(1, masterMainQuests.Length);
        // Same floor and zero guard for quest clears; 2 of 3 gives 66.
        textClearRate.text = Mathf.Floor(((float)questClearNum / (float)questMax) * 100f).ToString();

        // Quest clear rate: Stamp that the story is completed according to whether it is 100% or not.
        if (clearNum == max) {
            // All missions cleared stamps complete; with no missions, 0 cleared against max 1 does
            // not match.
            imageStatus.sprite = statusComplete;
            imageStatus.SetNativeSize();
        } else if (questClearNum == questMax) {
            imageStatus.sprite = statusClear;
            imageStatus.SetNativeSize();
        } else if (questClearNum == 0) {
            imageStatus.sprite = statusNew;
            imageStatus.SetNativeSize();
        } else {
            // A partly cleared area is hidden by a transparent color rather than deactivated.
            imageStatus.color = Color.clear;
        }
    }
    #endregion // Public functions.
}
