/*
 * Fills one reward-display animation with the fan count and one thumbnail per slot, each with its
 * quantity label. Playback comes from HpAnimSkipController.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class HpScreenOutworkCompletionItemListItem
{
	public Transform thumbnailParent;

	public Text quantityText;
}

public class HpScreenOutworkCompletionItemList : HpAnimSkipController
{
	public void SetData(HpResponseOutworkReceiveReward[] pReceiveRewards, int sAcquireFanCount)
	{
		string messageByLabel = HpLocalizeManager.GetMessage("common/plus").message;
		string messageByLabel2 = HpLocalizeManager.GetMessage("common/person").message;
		// The fan text joins the localized plus label, the count and the localized person label,
		// e.g. plus label + "250" + person label.
		this.fanCountText.text = messageByLabel + sAcquireFanCount.ToString() + messageByLabel2;
		// Iterates over the slots, not the rewards, so the reward array must hold at least as many
		// entries as this list has slots.
		for (int i = 0; i < this.thumbnailDataList.Length; i++)
		{
			HpResponseOutworkReceiveReward hpResponseOutworkReceiveReward = pReceiveRewards[i];
			HpItemThumbnail.Load(this.thumbnailDataList[i].thumbnailParent, hpResponseOutworkReceiveReward.itemId, hpResponseOutworkReceiveReward.itemType, null);
			GameObject gameObject = this.thumbnailDataList[i].quantityText.transform.parent.gameObject;
			// The quantity badge appears only for quantities above 1, though its text is always
			// set.
			gameObject.SetActive(hpResponseOutworkReceiveReward.quantity > 1);
			string messageByLabel3 = HpLocalizeManager.GetMessage("common/multiple").message;
			this.thumbnailDataList[i].quantityText.text = messageByLabel3 + hpResponseOutworkReceiveReward.quantity;
		}
	}

	public Text fanCountText;

	public HpScreenOutworkCompletionItemListItem[] thumbnailDataList;
}
