/*
 * A reward-list dialog whose title, two reward arrays and OK callback are stored in statics by
 * SetInputParam before it opens. Start shows the title, wires OK to the callback, and resets the
 * scroll to the top when the pop-up animation ends. It then fills one list from both arrays.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユースケース： 「イベント：イベント（リアイベ）報酬一覧」
/// 疎通先API ：無し、
/// 実装スクリーン名/処理概要：「HpDialogEventEncounterLiveReward」上記ユースケースの実装クラス。
/// </summary>
public class HpDialogEventEncounterLiveReward : MonoBehaviour
{
	public HpDialog		thisDialog;

	public HpButtonEX	buttonOK;

	public ScrollRect	scrollRect;

	public HpScrollList	scrollList;

	public Text			textTitle;

	// パラメータ
	static string	s_dialogTitle = string.Empty;

	static HpMasterMarathonPointRewards[]				s_PointRewards;
	static HpMasterMarathonIteratingPointsRewards[]		s_IteratingPointRewards;
	static System.Action								s_CallbackOnOK;

	public void Start()
	{
		this.textTitle.text = s_dialogTitle;

		// ダイアログとボタンの動作設定
		this.buttonOK.OnClickUp( s_CallbackOnOK );

		// A verticalNormalizedPosition of 1 is the top of a ScrollRect.
		this.thisDialog.SetOnPopUpEnd( () => {
			this.scrollRect.verticalNormalizedPosition = 1.0f;
		} );

		this.CreateList();
	}

	public static void SetInputParam(
		string								title,
		HpMasterMarathonPointRewards[]		pPointRewards,
		HpMasterMarathonIteratingPointsRewards[]		pIteratingPointRewards,
		System.Action						cbOnOK )
	{
		s_dialogTitle = title;
		s_PointRewards = pPointRewards;
		s_IteratingPointRewards = pIteratingPointRewards;
		s_CallbackOnOK = cbOnOK;
	}

	/// <summary>
	/// リストの作製処理
	/// </summary>
	void CreateList()
	{
		// スクロールリストの初期設定
		this.scrollList.itemNumPerGroup = s_PointRewards.Length + s_IteratingPointRewards.Length;
		// The group size set just above must be in place before Create, and the loop below walks
		// exactly that many items.
		this.scrollList.Create( 0 );

		// Items are the two arrays laid end to end, so both must be non-null. With 3 point rewards
		// and 2 iterating rewards, items 0–2 read s_PointRewards[0..2] and items 3–4 read
		// s_IteratingPointRewards[0..1].
		for( int i = 0; i < this.scrollList.itemNumPerGroup; ++i ) {
			// Assumes every created scroll item carries a
			// HpScreenEventEncounterLiveRewardListItem.
			HpScreenEventEncounterLiveRewardListItem item = this.scrollList.GetScrollItems()[ i ].GetComponent< HpScreenEventEncounterLiveRewardListItem >();
			int itemId = -1;
			string itemType = string.Empty;
			int qty = 1;
			if( i < s_PointRewards.Length )
			{
				itemId		= s_PointRewards[ i ].itemId;
				itemType	= s_PointRewards[ i ].itemType;
				qty			= s_PointRewards[ i ].quantity;
			}
			else
			{
				itemId		= s_IteratingPointRewards[ i - s_PointRewards.Length ].itemId;
				itemType	= s_IteratingPointRewards[ i - s_PointRewards.Length ].itemType;
				qty			= s_IteratingPointRewards[ i - s_PointRewards.Length ].quantity;
			}

			item.SetInputParam( itemId, itemType, qty );
		}
	}
}
