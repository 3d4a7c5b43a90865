/*
 * Represents one cell of the special-lesson schedule board. UpdateCellItemUi fills it from a
 * master cell record: the first reward's icon, a limit-break number for limit-break cells, a
 * gray-out and release text while a condition is unmet, and the completion stamp. The board calls
 * it once per cell. It then uses the stamp methods to play or finish the stamp animation,
 * IsCostumeChangeReward to find the costume-change cell, and SetNextTargetCellFrame to move its
 * shared frame here. Tapping the cell opens a dialog listing the cell's rewards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class HpScreenSpecialLessonScheduleCell : MonoBehaviour
{
	/////////////////////////////////////////////////////////////
	// Inspector
	/////////////////////////////////////////////////////////////
	public GameObject grayOutImage;
	public Text releaseConditionText;
	public Transform rewardIconParent;
	public HpButtonEX cellButton;
	public Sprite rewardIconSprite;

	[Header( "LimitBreak NumIcon" )]
	public GameObject limitBreakNumIcon;
	public Text limitBreakNumText;

	[Header( "Animation" )]
	public HpUnityAnimation completeStamp;
	/////////////////////////////////////////////////////////////
	// Member
	/////////////////////////////////////////////////////////////
	private HpMasterSpLessonCellCond mbrCellConditions;
	/// <summary>
	/// Rewards of this cell. Only the first one is drawn as an icon, but the dialog and the
	/// costume-change check use them all.
	/// </summary>
	private List<HpMasterSpLessonCellRewards> mbrRewardList = new List<HpMasterSpLessonCellRewards>();
	private HpRewardSongImage mbrRewardSongImage = new HpRewardSongImage();

	/////////////////////////////////////////////////////////////
	// Function
	/////////////////////////////////////////////////////////////
	private void Start() 
	{
		ErrorCheckObject();

		cellButton.OnClickUp(cbPressCellButton);
	}

	public void UpdateCellItemUi(HpMasterSpLessonCells pCellData, bool bActiveStamp, bool bIsShowCondText)
	{
		// Looked up by the cell's keyId; this list also decides whether a tap opens the dialog.
		mbrRewardList = HpScreenSpecialLesson.I.GetRewardList((int)pCellData.keyId);

		//限界突破用のアイコンチェック
		var pCondList = HpDef.FindCellConditionsList(pCellData.conditionSetId);
		bool bIsLimitBreakCell = IsLimitBreakCell(pCondList);
		limitBreakNumIcon.SetActive(bIsLimitBreakCell);
		if ( bIsLimitBreakCell == true )
		{
			int sCellNormalMenuNum = HpScreenSpecialLesson.I.FindNormalLessonMenuList(HpDef.eSP_LESSON_TYPE.ALL).Count;
			// The number shown is the cell's num minus the normal lesson count; for example, num
			// 14 with 12 normal lessons shows 2.
			int sLimitCount = pCellData.num - sCellNormalMenuNum;
			limitBreakNumText.text = sLimitCount.ToString();
		}

		bool bIsRewardAble = ( mbrRewardList.Count > 0 );

		// 報酬がない場合は報酬画像を無効化しておく.
		rewardIconParent.gameObject.SetActive( bIsRewardAble );
		if ( bIsRewardAble == true )
		{
			// 報酬の表示
			HpMasterSpLessonCellRewards pReward = mbrRewardList[0];
			HpDef.eMAJOR_ITEM eMajorType = HpDef.SearchItemMajorTypeEnum(pReward.itemType);
			if ( eMajorType == HpDef.eMAJOR_ITEM.SONG )
			{
				// Song rewards get their sprite through a callback. The null check covers the
				// parent being destroyed before the sprite arrives.
				mbrRewardSongImage.GetSpriteIcon(pSprite => {
					if (rewardIconParent != null){
						HpItemThumbnail.Load(rewardIconParent, pSprite);
					}
				});
			}
			else
			{
				HpItemThumbnail.Load(rewardIconParent, pReward.itemId, pReward.itemType);
			}
		}

		// Conditionの構築
		mbrCellConditions = HpScreenSpecialLesson.I.SearchUnReleaseCellConditions( pCellData.conditionSetId );
		//未解放の条件があるとき
		bool bIsLocked = ( mbrCellConditions != null );
		// A locked cell is grayed out. Its text shows only if the board marked this cell as the
		// first of its condition group.
		grayOutImage.SetActive(bIsLocked);
		releaseConditionText.gameObject.SetActive( bIsLocked && bIsShowCondText );

		// テキスト表示
		releaseConditionText.text = GetReleaseConditionString(mbrCellConditions);

		// Stamps for lessons already done when the board was built appear without animation.
		completeStamp.gameObject.SetActive(bActiveStamp);
	}

	/// <summary>
	/// 次のターゲットのセルのフレームエフェクト
	/// </summary>
	public void SetNextTargetCellFrame( GameObject pFrame )
	{
		//設置したときに変な場所にいるかもしれないから
		pFrame.transform.SetParent(this.transform);
		// Position and scale are reset after reparenting, so the frame sits centered on this cell
		// at unit scale.
		pFrame.transform.localPosition = Vector3.zero;
		pFrame.transform.localScale = Vector3.one;
		//レッスン条件が出揃ったらフレームを表示, bg画像には当たり判定はないのでセルを押せる
		pFrame.SetActive( mbrCellConditions == null );
	}

	/// <summary>
	/// レッスン済みスタンプ演出
	/// </summary>
	public void PlayStampedAnimation( Action cbCallback = null )
	{
		// The stamp object is enabled first, since cells not yet lessoned start with it hidden.
		completeStamp.gameObject.SetActive(true);
		completeStamp.Play(cbCallback);
	}

	/// <summary>
	/// スタンプ演出のスキップ
	/// </summary>
	public void SkipStampedAnimation()
	{
		// There is nothing to skip when the stamp animation is not playing.
		if ( completeStamp.objAnim.isPlaying == false )
		{
			return;
		}

		//テンポラリで即時終了
		completeStamp.Reset();
		// Sets the clip time to its length after the reset, so the stamp jumps to its final frame.
		var anim = completeStamp.objAnim;
		var state = anim[anim.clip.name];
		state.time = anim.clip.length;
	}

	/// <summary>
	/// 衣装替えタイミングかどうかの判定用
	/// </summary>
	/// <returns></returns>
	public bool IsCostumeChangeReward() 
	{
		// True when any reward is a KIT item with the costume-change kit id; the board treats the
		// first such cell as the costume-change point.
		if ( mbrRewardList.Count <= 0 )
		{
			return false;
		}

		for ( int ii = 0; ii < mbrRewardList.Count; ++ii )
		{
			HpDef.eMAJOR_ITEM pMajorItem = HpDef.SearchItemMajorTypeEnum( mbrRewardList[ii].itemType );
			if ( pMajorItem == HpDef.eMAJOR_ITEM.KIT && mbrRewardList[ii].itemId == (int)HpDef.eKIT_ITEM_ID.SPECIALLESSON_CHANGECOSTUME)
			{
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// 不足しているオブジェクトの確認
	/// </summary>
	private void ErrorCheckObject()
	{

	}
	
	/// <summary>
	/// 限界突破数を表示するセルかどうかの判定
	/// </summary>
	/// <param name="pCondList"></param>
	/// <returns></returns>
	private bool IsLimitBreakCell( List<HpMasterSpLessonCellCond> pCondList )
	{
		// True if any condition in the set is a limit-break condition; an empty list gives false.
		for ( int i = 0; i < pCondList.Count; ++i )
		{
			if(  pCondList[i].GetCellConditionsType() == HpDef.eCELL_COND_TYPE.LIMITBREAKING)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 条件文の取得
	/// </summary>
	/// <returns></returns>
	private string GetReleaseConditionString(HpMasterSpLessonCellCond pCellCond)
	{
		// Null means the cell is unlocked, so it has no release text.
		if ( pCellCond == null )
		{
			return String.Empty;
		}

		HpDef.eCELL_COND_TYPE eCondType = pCellCond.GetCellConditionsType();
		int sCondValue = pCellCond.requiringValue;

		string message;
		// Only level conditions produce text, with the required value filled into the localized
		// format; every other type falls through to an empty string.
		switch( eCondType )
		{
		case HpDef.eCELL_COND_TYPE.LEVEL:
		{
			message = HpLocalizeManager.GetMessage("splesson/release_level_conditions").message;
			return string.Format(message, sCondValue);
		}
		}

		return String.Empty;
	}

	/// <summary>
	/// レッスン報酬用のダイアログを立ち上げる
	/// </summary>
	private void cbPressCellButton()
	{
		//報酬がないときは表示しないように
		if ( mbrRewardList == null || mbrRewardList.Count <= 0 )
		{
			return;
		}

		// The reward list is handed to the dialog before it is requested, along with the
		// check-reward type.
		HpDialogSpecialLessonPresent.SetDisplayParam(mbrRewardList, HpDialogSpecialLessonPresent.eDIALOG_TYPE.CHECK_REWARD);
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.SPECIAL_LESSON_PRESENT );
	}
}
