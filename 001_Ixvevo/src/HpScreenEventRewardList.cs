/*
 * Builds one reward scroll list on the event screen. The inspector-set listType decides whether
 * the item count comes from the parent screen's point reward data or its ranking reward data, and
 * the list is created after that.
 */
using UnityEngine;

/// <summary>
/// イベントランキング報酬リスト
/// </summary>
public class HpScreenEventRewardList : MonoBehaviour {

	//=============================================================================
	// 本クラスの処理に必要な構造体・列挙体
	//=============================================================================

	//=============================================================================
	// 本クラスの処理に必要な定数

	//=============================================================================
	// inspectorのオブジェクト
	/// <summary> リストの内容 </summary>
	public HpScrollList thisScrollList;

	/// <summary> リストの識別子 </summary>
	public HpScreenEventRankingAndReward.eLISTTYPE listType = HpScreenEventRankingAndReward.eLISTTYPE.NONE;

	//=============================================================================
	// Unity標準メソッド
	//=============================================================================
	/// <summary>
	/// Start
	/// </summary>
	void Start ()
	{
        // 必須アサイン漏れ確認
        ErrorCheckPublicObject();

        switch (listType)
		{
			// The count is read through HpScreenEventRankingAndReward.I, so it relies on that
			// screen's Start having filled its lists.
			case HpScreenEventRankingAndReward.eLISTTYPE.POINTREWARD:
				// ポイント報酬
				thisScrollList.itemNumPerGroup = HpScreenEventRankingAndReward.I.GetPointRewardData().Count;
				break;
			case HpScreenEventRankingAndReward.eLISTTYPE.RANKINGREWARD:
				// ランキング報酬
				thisScrollList.itemNumPerGroup = HpScreenEventRankingAndReward.I.GetRankingRewardData().Count;
				break;
			// For NONE or RANKING nothing is assigned, so Create runs with the itemNumPerGroup
			// already set on the scroll list.
			default:
				break;
		}
		thisScrollList.Create();
	}

	//=============================================================================
	// 本クラス独自のメソッド
	//=============================================================================

	//=============================================================================
	// エラーチェック用メソッド
	//=============================================================================
	/// <summary>
	/// インスペクタで外部からアサインされている必要があるオブジェクトをチェックします
	/// </summary>
	private void ErrorCheckPublicObject()
	{
	}

}
