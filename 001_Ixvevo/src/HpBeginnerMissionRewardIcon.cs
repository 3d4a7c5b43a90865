/*
 * Shows a beginner-mission reward in one cell. A reward set with a non-empty imagePath is shown as
 * a loaded sprite with no count. Any other set is shown through the thumbnail and quantity of its
 * first reward item. SetRewardIcon and SetRewardNum each repeat the same set lookup and image
 * test, so both must be called to fill a cell. SetRewardItemList writes the same text field as
 * SetRewardNum, so whichever runs last decides the text.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HpBeginnerMissionRewardIcon : MonoBehaviour
{
    public void SetRewardIcon(int rewardSetId)
    {
        var rewardSet = HpMasterManager.GetMasterData<HpMasterBeginnerMissionRewardSets>()[rewardSetId];
        var isImageReward = !string.IsNullOrEmpty(rewardSet.imagePath);

        rewardIconImage.gameObject.SetActive(isImageReward);

        if (isImageReward)
        {
            var spriteCache = new HpSpriteCache(rewardSet.imagePath, true);

            spriteCache.GetAsync((Sprite sprite) =>
                                 {
                                     // The sprite arrives later, and Unity's null check skips the
                                     // assignment if the icon was destroyed in the meantime.
                                     if (rewardIconImage != null)
                                     {
                                         rewardIconImage.sprite = sprite;
                                     }
                                 });
        }
        else
        {
            // First throws if the set has no items, so a set without an image needs at least one
            // item row.
            var masterItem = HpMasterManager.GetMasterData<HpMasterBeginnerMissionRewardItems>().Values
                .First(item => item.rewardSetId == rewardSetId);
            HpItemThumbnail.Load(rewardIconParent, masterItem.itemId, masterItem.itemType);
        }
    }

    public void SetRewardNum(int rewardSetId)
    {
        var rewardSet = HpMasterManager.GetMasterData<HpMasterBeginnerMissionRewardSets>()[rewardSetId];
        var isImageReward = !string.IsNullOrEmpty(rewardSet.imagePath);

        var quantity = HpLocalizeManager.GetMessage("common/count").message;

        if (isImageReward)
        {
            // Image rewards show no count.
            rewardInfoText.text = string.Empty;
        }
        else
        {
            var masterItem = HpMasterManager.GetMasterData<HpMasterBeginnerMissionRewardItems>().Values
                .First(item => item.rewardSetId == rewardSetId);
            rewardInfoText.text = string.Format(quantity, masterItem.quantity);
        }
    }

    public void SetRewardItemList(int rewardSetId)
    {
        var rewardItemList = HpMasterManager.GetMasterData<HpMasterBeginnerMissionRewardItems>().Values
            .Where(item => item.rewardSetId == rewardSetId);

        var rewardItemMessage = HpLocalizeManager.GetMessage("marathon/reward_item_format").message;
        var itemListText = string.Empty;
        
        foreach (var rewardItem in rewardItemList)
        {
            var itemName = HpDef.GetItemName(rewardItem.itemId, rewardItem.itemType);
            // Every item, including the last, ends with a newline, and an empty set leaves the
            // text empty.
            itemListText += string.Format(rewardItemMessage, itemName, rewardItem.quantity) + System.Environment.NewLine;
        }

        rewardInfoText.text = itemListText;
    }

    [SerializeField]
    private Text rewardInfoText;

    [SerializeField]
    private Transform rewardIconParent;

    [SerializeField]
    private Image rewardIconImage;
}
