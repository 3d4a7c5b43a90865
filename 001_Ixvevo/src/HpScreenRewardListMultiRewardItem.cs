/*
 * Displays a reward entry with two or more rewards. SetRewardData shows the first two with a
 * description and thumbnail and writes the total kind count. The count and the detail button are
 * shown only when there are three or more rewards. The detail button loads every reward into
 * HpDialogRewardItemListWindow, builds a title and description from the entry's reward type and
 * opens the reward list dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 報酬が二つ以上の際の、報酬一覧リスト用アイテムクラス
/// </summary>
public class HpScreenRewardListMultiRewardItem : HpScreenRewardListRewardItemBase
{

	//=============================================================================
	// 本クラスの処理に必要な構造体・列挙体
	//=============================================================================

	//=============================================================================
	// 本クラスの処理に必要な定数
	/// <summary> 報酬の詳細を見るボタンの表示を出す数 </summary>
	private const int c_DETAIL_BUTTON_DISPLAY_COUNT = 3;

	// Inspectorアサイン
	/// <summary> 一つ目の報酬説明 </summary>
	public Text firstRewardDescription;

	// 報酬を格納するtransform
	/// <summary> 一つ目の報酬画像 </summary>
	public Transform firstRewardImageParent;

	/// <summary> ニつ目の報酬説明 </summary>
	public Text secondRewardDescription;

	/// <summary> ニつ目の報酬画像 </summary>
	public Transform secondRewardImageParent;

	/// <summary> 報酬の数テキスト </summary>
	public Text rewardKindNum;

	/// <summary> 報酬の詳細ボタン </summary>
	public HpButtonEX detailButton;

	/// <summary> 報酬データ </summary>
	public HpScreenEventRewardListScrollData mbrRewardData;

	// Unity標準メソッド
	//=============================================================================
	void Awake ()
	{
	}

	/// <summary>
	/// 報酬データを設定
	/// </summary>
	public void SetRewardData(HpScreenEventRewardListScrollData rewardData)
	{
		// Kept so the detail button callback can later read the whole reward list and the
		// condition values.
		mbrRewardData = rewardData;

		// 報酬リストを作成
		List<HpScreenEventRewardListRewardData> rewards = rewardData.rewards;

		// 1つ目の報酬
		HpScreenEventRewardListRewardData firstReward = rewards[0];
		// Needs at least two entries in rewards, since both index 0 and index 1 are read.
		firstRewardDescription.text = GetRewardDescriptionText(firstReward);
		HpItemThumbnail.Load(firstRewardImageParent, firstReward.itemId, firstReward.itemType);

		// 2つ目の報酬
		HpScreenEventRewardListRewardData secondReward = rewards[1];
		secondRewardDescription.text = GetRewardDescriptionText(secondReward);
		HpItemThumbnail.Load(secondRewardImageParent, secondReward.itemId, secondReward.itemType);

		string textMessage = HpLocalizeManager.GetMessage("marathon/all_kind_num").message;
		rewardKindNum.text = string.Format(textMessage, rewards.Count);

		// Example: 2 rewards hide the button, the count text and its parent; 3 or more show all
		// three.
		bool isDetailButtonDisplayNum = rewards.Count >= c_DETAIL_BUTTON_DISPLAY_COUNT;
		detailButton.gameObject.SetActive(isDetailButtonDisplayNum);
		rewardKindNum.gameObject.SetActive(isDetailButtonDisplayNum);
		rewardKindNum.transform.parent.gameObject.SetActive(isDetailButtonDisplayNum);

		// ボタン処理
		detailButton.OnClickUp(CbOnClickUpItemDetailButton);
	}

	/**
	 * 報酬リスト表示ボタン
	 */
	private void CbOnClickUpItemDetailButton()
	{
		// リストを作成し、報酬を追加
		for (int i = 0; i < mbrRewardData.rewards.Count; i++)
		{
			// Every reward, not just the two shown, is added to the dialog's item list before
			// SetParam and the dialog request.
			HpScreenEventRewardListRewardData aRewardData = mbrRewardData.rewards[i];
			HpDialogRewardItemListWindow.AddItem(aRewardData.itemId, aRewardData.itemType, aRewardData.quantity,
								 HpDialogRewardItemListWindow.eITEM_TYPE.EVENT_REWARD);
		}

		// ダイアログの設定、説明文と表示画像
		string aRewardTitle = null;
		string aRewardDescription = null;
		// POINT and POINTRECEIVED show the required point; ITERATINGPOINT shows requiringPointMax
		// and iteratingPoint; RANKING shows the rank range. Other types leave the title and
		// description null.
		switch (mbrRewardData.itemType)
		{
			case HpEventRewardDataManager.eREWARDTYPE.POINT:
			case HpEventRewardDataManager.eREWARDTYPE.POINTRECEIVED:
				aRewardTitle = GetPointRewardTitleText();
				string textmessage = HpLocalizeManager.GetMessage("marathon/point_text").message;
				aRewardDescription = string.Format(textmessage, mbrRewardData.requiringPoint);
				break;
			case HpEventRewardDataManager.eREWARDTYPE.ITERATINGPOINT:
				aRewardTitle = GetPointRewardTitleText();
				textmessage = HpLocalizeManager.GetMessage("marathon/iterating_point_reward_detail").message;
				aRewardDescription = string.Format(textmessage, mbrRewardData.requiringPointMax, mbrRewardData.iteratingPoint);
				break;
			case HpEventRewardDataManager.eREWARDTYPE.RANKING:
				aRewardTitle = GetRankingRewardTitleText();
				textmessage = HpLocalizeManager.GetMessage("marathon/rank_text").message;
				string textmessageFrom = HpLocalizeManager.GetMessage("marathon/rank_from").message;

				// A single-rank range such as 1 to 1 uses only rank_text with 1. A range such as 4
				// to 10 joins rank_from formatted with 4 and rank_text formatted with 10.
				if (mbrRewardData.rankingStartValue == mbrRewardData.rankingEndValue)
				{
					aRewardDescription = string.Format(textmessage, mbrRewardData.rankingStartValue);
				}
				else
				{
					aRewardDescription = string.Format(textmessageFrom, mbrRewardData.rankingStartValue) +
										 string.Format(textmessage, mbrRewardData.rankingEndValue);
				}
				break;
		}

		// The title and description are placed on the window before the dialog is requested.
		HpDialogRewardItemListWindow.SetParam(aRewardTitle, aRewardDescription);
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.REWARD_ITEM_LIST_WINDOW, null, true);
	}

	/// <summary>
	/// ポイント報酬タイトル文
	/// </summary>
	private string GetPointRewardTitleText()
	{
		// Each title is the list's reward heading followed by the common details suffix.
		return HpLocalizeManager.GetMessage("marathon/point_reward").message +
			   HpLocalizeManager.GetMessage("common/details").message;
	}

	/// <summary>
	/// ランキング報酬タイトル文
	/// </summary>
	private string GetRankingRewardTitleText()
	{
		return HpLocalizeManager.GetMessage("marathon/ranking_reward").message +
			   HpLocalizeManager.GetMessage("common/details").message;
	}
}
