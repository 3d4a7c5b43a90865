/*
 * Fills one row of a mission list with the mission's condition text, an achieved or not-achieved
 * icon, and the reward item's thumbnail and quantity. Start calls a check hook, and subclasses can
 * override both that hook and SetMissionData.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogProduceMissionItem : MonoBehaviour {

	// ミッションの条件
	public Text conditionText;
	// リワードアイコン出力先
	public Transform rewardIconParent;
	// リワードの数
	public Text rewardNumText;
	// ミッション達成のアイコン
	public Image missionAchieveIcon;

	// 達成のスプライト
	[Header("Mission Icon Sprite")]
	public Sprite missionAchieveSprite;
	// 未達成のスプライト
	public Sprite missionNotAchieveSprite;

	/// <summary>
	/// Start
	/// </summary>
	private void Start () {
		ErrorCheckObject();
	}

	/// <summary>
	/// データセット
	/// </summary>
	/// <param name="pMissionData"></param>
	/// <param name="pReward"></param>
	public virtual void SetMissionData(HpMasterMainQuestConditionMission pMissionData, HpMasterMainQuestConditionMissionRewardItem pReward, bool bCleared = false) {

		// 表示するデータのセットアップ(初期は非達成)
		Sprite fSprite = missionNotAchieveSprite;
		// bCleared defaults to false, so a caller that omits it gets the not-achieved sprite.
		if (bCleared) {

			// 達成済みのスプライト
			fSprite = missionAchieveSprite;
		}

		// 達成ステータスをセット
		missionAchieveIcon.sprite = fSprite;

		// ミッション条件
		conditionText.text = pMissionData.title;

		// アイテムのアイコン
		if (rewardIconParent != null) {
			HpItemThumbnail.Load(rewardIconParent, pReward.itemId, pReward.itemType);
		}

		// 報酬所持数
		if ( rewardNumText != null ) {
			// Unlike the condition text and the achievement icon, the reward icon and count are
			// skipped when unassigned. A quantity of 3 renders as ×3, with the number inside a
			// rich-text colour tag.
			rewardNumText.text = string.Format( "×<color=#0066ffff>{0}</color>", pReward.quantity );
		}
	}

	/// <summary>
	/// 以下必要になったら実装(今はnull回避のため)
	/// </summary>
	protected virtual void ErrorCheckObject() {

	}
}
