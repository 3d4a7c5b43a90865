/*
 * Shows one entry of a reward list. Start picks the point or ranking reward data by itemListType
 * and its own itemIndex, then passes the entry to the condition label and to either the single or
 * the multi reward display. Rewards already received get a mask.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// イベントランキング報酬リスト項目
/// </summary>
public class HpScreenEventRewardListScrollItem : MonoBehaviour
{
	//=============================================================================
	// 本クラスの処理に必要な構造体・列挙体
	//=============================================================================

	//=============================================================================
	// 本クラスの処理に必要な定数

	//=============================================================================
	// inspectorのオブジェクト
	/// <summary> スクロールオブジェクト </summary>
	public HpScrollItem scrollItem;

	/// <summary>受け取り済みマスクオブジェクト</summary>
	public GameObject inactiveMask;

	/// <summary> 複数報酬display </summary>
	public HpScreenRewardListMultiRewardItem multiRewardUI;

	/// <summary> 単報酬display </summary>
	public HpScreenRewardListSingleRewardItem singleRewardUI;

	/// <summary> 報酬条件displayラベル </summary>
	public HpScreenRewarsListRewardInfo rewardConditionUI;

	//=============================================================================
	// メンバー変数

	/** 現在格納されている報酬のデータ */
	private HpScreenEventRewardListScrollData mbrRewadItem;

	/// <summary> リストの識別子 </summary>
	public HpScreenEventRankingAndReward.eLISTTYPE itemListType = HpScreenEventRankingAndReward.eLISTTYPE.NONE;

	//=============================================================================
	// Unity標準メソッド
	//=============================================================================
	/// <summary>
	/// Start
	/// </summary>
	void Start ()
	{
		// Any type other than POINTREWARD, including the default NONE, reads from the ranking
		// reward data.
		if (itemListType == HpScreenEventRankingAndReward.eLISTTYPE.POINTREWARD)
		{
			mbrRewadItem =  HpScreenEventRankingAndReward.I.GetPointRewardData()[scrollItem.itemIndex];
		}
		else
		{
			mbrRewadItem =  HpScreenEventRankingAndReward.I.GetRankingRewardData()[scrollItem.itemIndex];
		}

		// 報酬の獲得条件
		rewardConditionUI.SetRewardInfo(mbrRewadItem);

		// 報酬のUI処理
		SetRewardData();

		// 獲得済み報酬は、マスクをかける
		inactiveMask.SetActive(mbrRewadItem.itemType == HpEventRewardDataManager.eREWARDTYPE.POINTRECEIVED);
	}

	/**
	 * 報酬データをUIに格納
	 */
	private void SetRewardData()
	{
		// Exactly one reward goes to the single display; any other count goes to the multi
		// display.
		bool isSingleRewardList = mbrRewadItem.rewards.Count == 1;

		if (isSingleRewardList)
		{
			// 報酬が１つだけの場合
			singleRewardUI.SetRewardData(mbrRewadItem);
		}
		else
		{
			// 報酬が複数の場合
			multiRewardUI.SetRewardData(mbrRewadItem);
		}

		// Only the display that received data stays active.
		singleRewardUI.gameObject.SetActive(isSingleRewardList);
		multiRewardUI.gameObject.SetActive(!isSingleRewardList);
	}
}
