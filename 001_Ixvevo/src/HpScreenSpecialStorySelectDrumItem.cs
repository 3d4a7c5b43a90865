/*
 * Fills one drum entry, meaning one extra story, from the screen on Start. When the entry is
 * centered and is not already the selected story, it makes its story current, rebuilds the nested
 * drama list with that story's drama count and the matching template, and updates the prev and
 * next buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class HpScreenSpecialStorySelectDrumItem : HpDramScrollViewItemBase {
    public Image       logoImage;
    public Text        titleText;
    public Text        releaseRateText;
    public HpScrollList storyScrollList;
    public GameObject completeImage;
    public GameObject newImage;

    void Start() {
        HpScreenSpecialStorySelect.I.SetDataToDrumScrollItem(this, item.itemIndex);
        UpdateGUI();
    }

    void Update() {
        UpdateGUI();
    }

    protected override void ItemCentered() {
        // The comparison stops a second centering of the same story from rebuilding its list.
        if (item.itemIndex != HpScreenSpecialStorySelect.I.GetSelectedDrumScrollIndex()) {
            base.ItemCentered();
            // Must run before CountScrollItemNum and before the list items are created, because
            // both read the current story.
            HpScreenSpecialStorySelect.I.SetCurrentStory(item.itemIndex);
            storyScrollList.itemNumPerGroup = HpScreenSpecialStorySelect.I.CountScrollItemNum();
            storyScrollList.itemToClone = HpScreenSpecialStorySelect.I.defaultSizeScrollItem;

            // Only the first master drama found for the story decides the template, so a thumbnail
            // on it switches the whole list to large items.
            HpMasterDrama drama = HpMasterManager.GetMasterDramas().Values.FirstOrDefault(master => master.extraStoryId == HpScreenSpecialStorySelect.I.GetSelectedExtraStory().id);
            if(drama != null && drama.thumbnailImagePath != string.Empty) {
                storyScrollList.itemToClone = HpScreenSpecialStorySelect.I.largeSizeScrollItem;
            }

            storyScrollList.Create(0);
            HpScreenSpecialStorySelect.I.ItemSelected(item.itemIndex);
        }
    }
}
