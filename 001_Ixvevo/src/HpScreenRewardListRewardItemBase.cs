/*
 * Shared helper for the single and multi reward displays that turns one reward into its
 * description text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 一報酬リスト用アイテムの基底クラス
/// </summary>
public class HpScreenRewardListRewardItemBase : MonoBehaviour
{

	/// <summary>
	/// 報酬処理の書き方を同じにしたいため、継承で処理を書く
	/// </summary>
	protected string GetRewardDescriptionText(HpScreenEventRewardListRewardData pReward)
	{
		var majorType = HpDef.SearchItemMajorTypeEnum(pReward.itemType);
		// Songs show only their name. Every other major type formats the name and quantity through
		// the common/item_count message.
		if (majorType == HpDef.eMAJOR_ITEM.SONG)
		{
			// 曲アイテムは別処理
			return pReward.GetRewardName();
		}
		else if (majorType == HpDef.eMAJOR_ITEM.ITEM)
		{
			// アイテムはカウントをファイルから取得できないので、quantityの所得が必要
			string textMessage = HpLocalizeManager.GetMessage("common/item_count").message;
			return string.Format(textMessage, pReward.GetRewardName(), pReward.quantity);
		}
		else
		{
			string textMessage = HpLocalizeManager.GetMessage("common/item_count").message;
			return string.Format(textMessage, pReward.GetRewardName(), pReward.quantity);
		}
	}
}
