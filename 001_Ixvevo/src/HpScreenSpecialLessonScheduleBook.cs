/*
 * Builds and drives the special-lesson schedule board. It shows a scrollable grid of lesson cells,
 * five per row, the target card's stats, and a countdown of lessons left until the costume-change
 * reward. Start fills the grid once from HpScreenSpecialLesson.I's cell list and lessoned count,
 * then sets the card image, name position and counter. After a lesson, OrderStampedAndCountingAnim
 * scrolls to the newest cell, stamps it and then animates the countdown;
 * SkipStampedAndCountingAnim jumps straight to that end state. The countdown tween is advanced
 * from Update through a shared value animator, and CalcUntilChangeCount reads the cell list that
 * CreateLessonCellList builds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class HpScreenSpecialLessonScheduleBook : MonoBehaviour
{
	/////////////////////////////////////////////////////////////
	// Constant
	/////////////////////////////////////////////////////////////
	private const float c_CARD_IMAGE_SCALE_X = 0.42f;
	/// <summary>
	/// Cells per grid row. CalcBlankCellNum pads the normal lessons to a multiple of this, and
	/// UpdateCellContentPosToStampIndex divides a cell index by it to get the row.
	/// </summary>
	private const int c_CELL_SCROLL_LINE_NUM = 5;
	/// <summary>
	/// Remaining counts at or below this use the flip animation instead of the numeric tween; see
	/// PlayRemainingCountAnim.
	/// </summary>
	private const int c_CHANGE_COUNT_ANIM_NUM = 3;
	/// <summary>
	/// Remaining counts that are multiples of this (0, 10, 20, ...) also get the flip animation.
	/// </summary>
	private const int c_CHANGE_COUNT_ANIM_MULTIPLES = 10;

	/// <summary>
	/// Cell height in UI units; added to the grid's item spacing to get one row's pitch for the
	/// scroll math.
	/// </summary>
	private const int c_CELL_HEIGHT = 100;
	/// <summary>
	/// Duration given to the value animator for the one-step countdown tween from n+1 to n.
	/// </summary>
	private const float c_VALUE_COUNTER_DURATION = 0.3f;

	/// <summary>
	/// Name position for cards with no limit breaks; limit-broken cards use the next position, 59
	/// units further right.
	/// </summary>
	private static readonly Vector2 c_NO_LIMITBREAK_CARD_NAME_POS = new Vector2(-36,295.5f);
	private static readonly Vector2 c_LIMITBREAK_CARD_NAME_POS = new Vector2(23,295.5f);
	/////////////////////////////////////////////////////////////
	// Inspector
	/////////////////////////////////////////////////////////////
	[Header( "IdolState Text" )]
	public RectTransform cardImageParent;
	public Text cardNameText;
	public Text cardLevelText;
	public Text cardMaxLevelText;
	public Text cardVocalText;
	public Text cardDanceText;
	public Text cardVisualText;
	public Text lessonsProgressText;
	/// <summary>
	/// Holds either the "change" or the "change until" localized label, chosen in
	/// UpdateIdolStatesUi.
	/// </summary>
	public Text changeText;
	public Text remainingChangeCountText;
	public GameObject changeBgImage;
	public GameObject changeCompleteStamp;
	public GameObject changeOnlyLine;  // 衣装替え専用のアイドル用のライン

	[Header( "LimitBreak")]
	public Transform limitBreakIconParent;

	[Header( "Lesson Cell UI" )]
	public HpScrollGrid lessonCellScrollList;
	/// <summary>
	/// A single shared frame; SetNextTargetCellFrameForLatestCell reparents it onto whichever cell
	/// comes next.
	/// </summary>
	public GameObject nextTargetCellFrame;

	[Header( "Change Count Animation" )]
	public HpUnityAnimation changeCountAnim;
	/// <summary>
	/// The flip animation shows the count before the lesson (remaining + 1) and the count after it.
	/// </summary>
	public Text changeCountAnimBeforeNumText;
	public Text changeCountAnimAfterNumText;
	/////////////////////////////////////////////////////////////
	// Member
	/////////////////////////////////////////////////////////////
	private HpCardDetail 									mbrCardImage;
	/// <summary>
	/// Content transform cached when the grid is created; it is moved directly when a target row
	/// needs no clamping.
	/// </summary>
	private RectTransform									mbrCellScrollListContent;
	/// <summary>
	/// One entry per master lesson cell, in master order, with blank padding slots left out. Index
	/// n is the cell for lesson n+1, so the lessoned count indexes the next cell and count - 1
	/// indexes the newest stamped one.
	/// </summary>
	private List<HpScreenSpecialLessonScheduleCell> 		mbrLessonScheduleCellList = new List<HpScreenSpecialLessonScheduleCell>();
	/// <summary>
	/// Tweens the remaining count; Update writes its value to the text until IsEnd reports true.
	/// </summary>
	private HpValueAnimator 								mbrRemainingChangeValueCounter = new HpValueAnimator();
	/// <summary>
	/// Content position taken as the top of the list (x from the content, y from half the scroll
	/// view height); row offsets are added to it.
	/// </summary>
	private Vector2 										mbrContentTopScrollPos = Vector2.zero;
	/////////////////////////////////////////////////////////////
	// Function
	/////////////////////////////////////////////////////////////
	public void Start()
	{
		ErrorCheckObject();

		InitScheduleBookUi();
	}

	private void Update()
	{
		UpdateCountValueAnimator();
	}

	/// <summary>
	/// 番組表のUI表示初期化
	/// </summary>
	private void InitScheduleBookUi()
	{
		HpUserCard pTargetCard = HpScreenSpecialLesson.I.GetTargetUserCard();
		HpMasterCard pMasterCard = pTargetCard.GetMasterCard();
		// Any limit break at all (count above zero) selects the right-shifted name position.
		bool bIsLimitBreakedCard = pTargetCard.limitBreakingsCount > 0;

		//限界突破済みかによって、カード名の位置をずらす
		if ( bIsLimitBreakedCard == true )
		{
			cardNameText.transform.localPosition = c_LIMITBREAK_CARD_NAME_POS;
		}
		else
		{
			cardNameText.transform.localPosition = c_NO_LIMITBREAK_CARD_NAME_POS;
		}

		// Must come before the counter line. CalcUntilChangeCount and
		// SetNextTargetCellFrameForLatestCell both read mbrLessonScheduleCellList, which is empty
		// until the cells are created.
		InitLessonCellList();

		//残り衣装替え日数を設定
		int sLessonCount = HpScreenSpecialLesson.I.GetTotalLessonedCount( HpDef.eSP_LESSON_TYPE.ALL );
		// For example, if the first costume-change reward is the 8th cell and 3 lessons are done,
		// this shows 5.
		remainingChangeCountText.text = CalcUntilChangeCount(sLessonCount).ToString();

		HpLimitBreakIcon pIcon = HpLimitBreakIcon.Load(limitBreakIconParent);
		pIcon.SetCardData(pTargetCard, true);

		// mbrCardImage must exist before UpdateIdolStatesUi is called with true below, because
		// that call runs SetData on it.
		mbrCardImage = HpCardDetail.Load(cardImageParent);
		mbrCardImage.SetLimitBreakIconActive(false);
		mbrCardImage.SetScale(c_CARD_IMAGE_SCALE_X);
		mbrCardImage.SetData(pTargetCard,pTargetCard.GetUserCharacter());

		// Change-only cards show their own line instead of the countdown background; exactly one
		// of the two is active.
		changeOnlyLine.SetActive(pMasterCard.IsChangeOnly());
		changeBgImage.SetActive(!pMasterCard.IsChangeOnly());

		// Passing true also sets the name text and the change label, which this path does only on
		// start.
		UpdateIdolStatesUi(pTargetCard,true);
		UpdateChangeCountUi(pTargetCard);
	}

	/// <summary>
	/// カードのステータスのUI表示
	/// </summary>
	public void UpdateIdolStatesUi(HpUserCard pCard,bool bUpdateIdolImage = false)
	{
		HpMasterCard pMasterCard = pCard.GetMasterCard();

		// ステータス表示
		cardLevelText.text = pCard.level.ToString();
		// Vocal, dance and visual are all computed for the card's current level.
		cardMaxLevelText.text = pCard.CalculateMaxLevel().ToString();
		cardVocalText.text = pCard.CalculateVocal(pCard.level).ToString();
		cardDanceText.text = pCard.CalculateDance(pCard.level).ToString();
		cardVisualText.text = pCard.CalculateVisual(pCard.level).ToString();
		lessonsProgressText.text = pCard.CalculateLessonProgress().ToString();

		// ビジュアル、カード名 更新
		if ( bUpdateIdolImage == true )
		{
			mbrCardImage.SetData(pCard,pCard.GetUserCharacter());
			cardNameText.text = pMasterCard.GetFormattedOneLinedName(pCard.isChanged);
			// The "change until" label appears before the change, and always for change-only
			// cards. The plain "change" label appears only after a normal card has changed.
			if (  pCard.isChanged == false || pMasterCard.IsChangeOnly() == true )
			{
				changeText.text = HpLocalizeManager.GetMessage("splesson/change_until").message;
			}else{
				changeText.text = HpLocalizeManager.GetMessage("splesson/change").message;
			}
		}

		//セルの上にマークのついた番組表更新用
		SetNextTargetCellFrameForLatestCell();
	}

	/// <summary>
	/// 残り回数プラスワン班の更新用関数
	/// </summary>
	/// <param name="pCard"></param>
	public void UpdateChangeCountUi(HpUserCard pCard)
	{
		// For normal cards, exactly one of the complete stamp and the countdown is visible, chosen
		// by isChanged. Change-only cards show neither.
		HpMasterCard pMasterCard = pCard.GetMasterCard();

		//残り回数への更新
		changeCompleteStamp.SetActive(  pCard.isChanged == true && !pMasterCard.IsChangeOnly() );
		remainingChangeCountText.gameObject.SetActive( pCard.isChanged == false && !pMasterCard.IsChangeOnly() );
	}

	/// <summary>
	/// 番組表のスタンプ演出
	/// </summary>
	/// <param name="cbCallback"></param>
	public void OrderStampedAndCountingAnim(Action cbCallback)
	{
		//受講数更新
		int sLessonCnt = HpScreenSpecialLesson.I.GetTotalLessonedCount( HpDef.eSP_LESSON_TYPE.ALL );

		//スタンプは今レッスンしたセル
		int sStampIndex = sLessonCnt - 1;

		// 番組表のスクロール位置を決める
		UpdateCellContentPosToStampIndex(sStampIndex);

		//対応するCellにスタンプ
		mbrLessonScheduleCellList[sStampIndex].PlayStampedAnimation(() => {
			// 受講数カウントの更新
			PlayRemainingCountAnim( sLessonCnt,cbCallback );
		});
	}

	/// <summary>
	/// チュートリアルでの受講数カウント演出
	/// </summary>
	public void TutorialStampedAndCountAnim( int sLessonCnt,Action cbCallback )
	{
		// The count comes from the caller, not the lesson screen. The text is set in one step
		// after the stamp finishes, with no tween or flip animation.
		int sRemainingChangeCount = CalcUntilChangeCount( sLessonCnt );
		// sLessonCnt must be between 1 and the cell count, since cell sLessonCnt - 1 is stamped.
		mbrLessonScheduleCellList[(sLessonCnt - 1)].PlayStampedAnimation(() =>
		{
			remainingChangeCountText.text = sRemainingChangeCount.ToString();
			cbCallback();
		});
	}

	/// <summary>
	/// 演出途中スキップ演出
	/// </summary>
	/// <param name="cbCompleted"></param>
	public void SkipStampedAndCountingAnim(Action cbCompleted)
	{
		//受講数更新
		int sLessonCnt = HpScreenSpecialLesson.I.GetTotalLessonedCount( HpDef.eSP_LESSON_TYPE.ALL );
		// The lessoned count must already include the lesson just finished, as in
		// OrderStampedAndCountingAnim, so that count - 1 is the newest cell.
		int sStampIndex = sLessonCnt - 1;

		//セルにスタンプを即押す
		mbrLessonScheduleCellList[sStampIndex].SkipStampedAnimation();

		// The end callback stored by PlayRemainingCountAnim is cleared before stopping, which
		// leaves cbCompleted below as the completion call.
		if ( mbrRemainingChangeValueCounter.IsEnd() == false )
		{
			mbrRemainingChangeValueCounter.SetOnEndTween( null );
			mbrRemainingChangeValueCounter.Stop(true);
		}
		// Resets the flip animation, then sets the clip time to the clip length so it jumps to its
		// final frame.
		if ( changeCountAnim.objAnim.isPlaying == true )
		{
			changeCountAnim.Reset();
			var anim = changeCountAnim.objAnim;
			var state = anim[anim.clip.name];
			state.time = anim.clip.length;
		}
		// The final count is written directly, whichever animation was running.
		remainingChangeCountText.text = CalcUntilChangeCount(sLessonCnt).ToString();

		cbCompleted();
	}

	/// <summary>
	/// 不足しているオブジェクトの確認
	/// </summary>
	private void ErrorCheckObject()
	{

	}

	/// <summary>
	/// レッスン受講状態初期化
	/// </summary>
	private void InitLessonCellList()
	{
		//mbrCell再作成防止
		if ( mbrLessonScheduleCellList.Count > 0 )
		{
			// Cells are built only once; a repeat call keeps the existing list and grid.
			return;
		}

		mbrLessonScheduleCellList.Clear();

		//レッスン受講状態にして
		CreateLessonCellList();
	}

	/// <summary>
	/// レッスン受講状態作成
	/// </summary>
	private void CreateLessonCellList()
	{
		// The first sNormalMenuNum master cells are treated as normal lessons; the loop below
		// inserts blank padding after them.
		List<HpMasterSpLessonCells> pLessonCellList = HpScreenSpecialLesson.I.GetLessonCellList();
		int sNormalMenuNum = HpScreenSpecialLesson.I.FindNormalLessonMenuList(HpDef.eSP_LESSON_TYPE.ALL).Count;
		// Blanks fill out the last normal row so the remaining cells start on a fresh row.
		int sBlankCellNum = CalcBlankCellNum(sNormalMenuNum);

		lessonCellScrollList.lineNum = c_CELL_SCROLL_LINE_NUM;
		// The grid holds every master cell plus the blanks. For example, 12 normal and 4 other
		// cells give 3 blanks and 19 items.
		lessonCellScrollList.itemNumPerGroup = pLessonCellList.Count + sBlankCellNum;
		lessonCellScrollList.Create(0);
		mbrCellScrollListContent = lessonCellScrollList.theScrollRect.content;

		// ScrollContentの初期化処理.内部で、CellのAncher.y=1, pibot.y=0 を前提に決め打ちで処理しているらしい
		// 一方 HpScrollGrid 内部で、CellのAncher, pibot をU:(0.5,0.5)、H(0.5, 0.5) に勝手にしてしまう, そのため、それを回避するために下部Yの位置を保持する.
		float contentTopY = lessonCellScrollList.gameObject.GetComponent<RectTransform>().sizeDelta.y / 2;
		mbrContentTopScrollPos = new Vector2(mbrCellScrollListContent.localPosition.x, contentTopY);

		List<HpScrollItem> pScrollItems = lessonCellScrollList.GetScrollItems();
		// Cell components from every scroll item are gathered in child order into one flat list of
		// grid slots, blanks included.
		List<HpScreenSpecialLessonScheduleCell> pCellList = new List<HpScreenSpecialLessonScheduleCell>();
		int sLessonCellIndex = 0;
		int sConditionSetId = -1;//レッスンがされた時最初に表示する番組のCellを格納する変数
		// Cells whose index is below the lessoned count get their stamp shown.
		int sStampCellIndex = HpScreenSpecialLesson.I.GetTotalLessonedCount( HpDef.eSP_LESSON_TYPE.ALL ) ;

		for( int i = 0; i < pScrollItems.Count; ++i )
		{
			pCellList.AddRange( pScrollItems[i].GetComponentsInChildren<HpScreenSpecialLessonScheduleCell>() );
		}

		for ( int i = 0; i < pLessonCellList.Count; ++i )
		{
			// On reaching the first non-normal cell, the padding slots are hidden and skipped, so
			// later master cells land on slots shifted by sBlankCellNum. For example, with 12
			// normal cells and 3 blanks, master cell 12 goes to slot 15.
			if ( sLessonCellIndex == sNormalMenuNum )
			{
				for ( int ii = sLessonCellIndex; ii < ( sLessonCellIndex + sBlankCellNum ); ++ii )
				{
					pCellList[ii].gameObject.SetActive(false);
				}
				sLessonCellIndex += sBlankCellNum;
			}

			// The condition text shows only on the first cell of each run of equal conditionSetId.
			// Starting the tracker at -1 makes the first cell show its text.
			bool bIsShowCondText = pLessonCellList[i].conditionSetId != sConditionSetId;
			sConditionSetId = pLessonCellList[i].conditionSetId;
			pCellList[sLessonCellIndex].UpdateCellItemUi(pLessonCellList[i], ( sStampCellIndex > i ), bIsShowCondText);

			// Only real cells are added, so list indices follow master cell indices, not grid
			// slots.
			mbrLessonScheduleCellList.Add(pCellList[sLessonCellIndex]);

			sLessonCellIndex++;
		}

		//番組表の位置を現在スタンプが押されている場所に移動
		UpdateCellContentPosToStampIndex(sStampCellIndex);
	}

	/// <summary>
	/// 残り回数の値を滑らかに変えるための処理
	/// </summary>
	private void UpdateCountValueAnimator()
	{
		// Once the tween has ended the text is no longer touched, so the last value written stays.
		if ( mbrRemainingChangeValueCounter.IsEnd() )
		{
			return;
		}
		mbrRemainingChangeValueCounter.MainUpdate();

		// Truncation toward zero means that in a tween from 8 to 7 the text shows 8 only at the
		// start value and 7 for every value below it.
		int sAnimFloatValue = (int)mbrRemainingChangeValueCounter.GetResultFloat();
		remainingChangeCountText.text = sAnimFloatValue.ToString();
	}

	/// <summary>
	/// 残り衣装班回数を減らすアニメーション
	/// </summary>
	/// <param name="cbCallback"></param>
	private void PlayRemainingCountAnim(int sLessonedCnt, Action cbCallback)
	{
		int sRemainingChangeCount = CalcUntilChangeCount(sLessonedCnt);

		// A negative count skips all animation and just calls back. This happens when lessons are
		// past the reward cell, or when no reward cell exists and lessons have been taken.
		if ( sRemainingChangeCount < 0 )
		{
			cbCallback();
			return;
		}

		// For example, 20, 10, 3, 2, 1 and 0 use the flip animation, while 15 tweens from 16 to
		// 15.
		if ( ( sRemainingChangeCount % c_CHANGE_COUNT_ANIM_MULTIPLES ) == 0 || sRemainingChangeCount <= c_CHANGE_COUNT_ANIM_NUM )
		{
			//数字の大きさが違うので
			remainingChangeCountText.gameObject.SetActive(false);
			changeCountAnim.gameObject.SetActive(true);

			changeCountAnimBeforeNumText.text = (sRemainingChangeCount + 1).ToString();
			changeCountAnimAfterNumText.text = sRemainingChangeCount.ToString();

			// The hidden plain text is updated now, so it already shows the new count when the
			// callback shows it again.
			remainingChangeCountText.text = sRemainingChangeCount.ToString();

			changeCountAnim.Reset();
			changeCountAnim.Play(() =>
			{
				remainingChangeCountText.gameObject.SetActive(true);
				changeCountAnim.gameObject.SetActive(false);
				cbCallback();
			});
		}
		else
		{
			//コールバックセット
			mbrRemainingChangeValueCounter.SetOnEndTween( cbCallback );
			// On the tween path, cbCallback runs when the animator ends; the animator is advanced
			// by UpdateCountValueAnimator from Update.
			mbrRemainingChangeValueCounter.Animate( sRemainingChangeCount + 1,sRemainingChangeCount,c_VALUE_COUNTER_DURATION,HpAnimPlayer.eEASETYPE.EASE_OUT );
		}
	}

	/// <summary>
	/// 番組表CellのContentの位置を調整する
	/// </summary>
	/// <param name="sStampIndex"></param>
	private void UpdateCellContentPosToStampIndex( int sStampIndex )
	{
		//HpScrollGridが内部で勝手にGridLayoutのChildAlignmentをMiddleLeftにしてしまい
		//Content位置計算に使用できないため、寸法をもとに調整
		float cellSizeY = c_CELL_HEIGHT + lessonCellScrollList.spacePerItem;
		float contentViewMaskY = lessonCellScrollList.GetComponent<RectTransform>().sizeDelta.y;
		// Row of the target cell; for example, index 12 is row 2.
		int sCellRowIndex = sStampIndex / c_CELL_SCROLL_LINE_NUM;
		// Each row adds one row pitch to the top position. For example, with spacing 10 and a view
		// height of 500, the top y is 250 and index 12 gives 250 + 110 * 2 - 110 = 360.
		float goalPosY = mbrContentTopScrollPos.y + cellSizeY * (float)sCellRowIndex;

		goalPosY -= cellSizeY;	// Cellを1行多く表示しておく(次レッスンCell分)

		// サイズオーバーする場合はスクロールの最大値を超えないように調整
		if ( goalPosY >= contentViewMaskY )
		{
			// Once the goal reaches the view height, the list is pinned to its bottom end
			// (normalized 0) instead.
			lessonCellScrollList.theScrollRect.verticalNormalizedPosition = 0.0f;
			return;
		}

		if ( mbrContentTopScrollPos.y > goalPosY )
		{
			// Row 0 falls below the top position after the one-row offset (250 - 110 = 140 in the
			// example), so the list snaps to its top.
			lessonCellScrollList.theScrollRect.verticalNormalizedPosition = 1.0f;
			return;
		}

		// サイズオーバーしていないので普通に設定
		mbrCellScrollListContent.localPosition = new Vector3(mbrContentTopScrollPos.x, goalPosY, 0 );
	}

	/// <summary>
	/// 番組表のセルに、次のレッスンを対応させるためのフレームを設置する
	/// </summary>
	private void SetNextTargetCellFrameForLatestCell()
	{
		int sLessonedCnt = HpScreenSpecialLesson.I.GetTotalLessonedCount( HpDef.eSP_LESSON_TYPE.ALL );

		// The lessoned count indexes the next cell to take. Once every cell has been taken, the
		// frame is hidden.
		if ( sLessonedCnt < mbrLessonScheduleCellList.Count )
		{
			//次レッスンが少なくとも受講できるのであれば
			mbrLessonScheduleCellList[sLessonedCnt].SetNextTargetCellFrame( nextTargetCellFrame );
		} else {
			//なければ
			nextTargetCellFrame.SetActive(false);
		}
	}

	/// <summary>
	/// 空白セルの数
	/// </summary>
	/// <returns></returns>
	private int CalcBlankCellNum(int sNormalMenuNum)
	{
		// For example, 12 normal cells leave 12 % 5 = 2 in the last row, so 3 blanks are needed;
		// an exact multiple such as 10 needs none.
		int sBlankCellNum = ( sNormalMenuNum % c_CELL_SCROLL_LINE_NUM);
		if ( sBlankCellNum != 0)
		{
			sBlankCellNum = c_CELL_SCROLL_LINE_NUM - sBlankCellNum;
		}
		return sBlankCellNum;
	}
	//衣装替え日数計算
	private int CalcUntilChangeCount( int sLessonCount ) 
	{
		int sChangeCount = 0;
		// The 1-based position of the first cell rewarding the costume-change kit is the lesson
		// count at which the reward is reached. If no such cell exists, the base stays 0 and the
		// result is minus the lesson count.
		for ( int i = 0; i < mbrLessonScheduleCellList.Count; ++i )
		{
			//衣装替え特典セルでなければ飛ばす
			if ( mbrLessonScheduleCellList[i].IsCostumeChangeReward() == false )
			{
				continue;
			}

			//衣装替え特典セルまで進める
			sChangeCount = ( i + 1 );
			break;
		}
		//特典セルまで残り回数
		sChangeCount -= sLessonCount;
		// For example, a reward on index 7 with 3 lessons done gives 8 - 3 = 5. The value reaches
		// 0 at the reward lesson and goes negative after it.
		return sChangeCount;
	}
}
