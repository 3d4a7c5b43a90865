/*
 * Displays a reward entry that holds one reward: SetRewardData writes that reward's description
 * and loads its thumbnail under rewardImageParent.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


/// <summary>
/// 報酬が一つだけの際の、報酬一覧リスト用アイテムクラス
/// </summary>
public class HpScreenRewardListSingleRewardItem : HpScreenRewardListRewardItemBase {

    // 本クラスの処理に必要な構造体・列挙体
    //-------------------------------------------------------------
    // 本クラスの処理に必要な定数
    //-------------------------------------------------------------
    // Inspectorアサイン
    /// <summary> 報酬文 </summary>
    public Text rewardDescription;
    // transform
    /// <summary> アイコンを格納するtranceform </summary>
    public Transform rewardImageParent;
    //----------------------------------------------------------------

    /// <summary>
    /// Awake
    /// </summary>
    void Awake () {

    }

    /// <summary>
    /// 報酬データをuiに表示
    /// </summary>
    public void SetRewardData(HpScreenEventRewardListScrollData rewardData) 
    {
        // Only the first reward is read. HpScreenEventRewardListScrollItem sends entries here only
        // when rewards.Count is exactly 1.
        HpScreenEventRewardListRewardData firstReward = rewardData.rewards[0];
        rewardDescription.text = GetRewardDescriptionText(firstReward);
        HpItemThumbnail.Load(rewardImageParent, firstReward.itemId, firstReward.itemType);
    }


}
