/*
 * Scrolls a horizontal strip of ten recycled roulette items and stops it on a randomly chosen
 * item. StartRourette builds the items from a template and starts a constant leftward scroll.
 * LotteryRoulette picks the stop item, returns its percentage and switches to deceleration, which
 * an end effect can follow with an overshoot-and-settle step. On every fixed step,
 * FillRouletteItems moves items that have left the view to the other end. This keeps the rule that
 * the item at x = width × k shows percentage k modulo the list length. The stop callback is
 * invoked once, when the motion ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 挑戦ライブ抽選ルーレットスクロール
/// </summary>
public class HpRouletteScroll : MonoBehaviour
{
	private enum eSTATE
	{
		LOOP,
		DECELERATION,
		ENDPERFORMANCE,
		FINISHED,
	}

	/// <summary>
	/// Number of item objects reused for the whole strip.
	/// </summary>
	private const int								c_TOTAL_ITEM_COUNT							= 10;

	/// <summary>
	/// Content movement per fixed step, in anchored units.
	/// </summary>
	private const float								c_SCROLL_SPEED								= 30.0f;

	private const float								c_DECERATION_TIME							= 2.0f;

	/// <summary>
	/// Random.Range with ints excludes the max, so the defaults add 5 to 9 items beyond
	/// mbrItemIndex.
	/// </summary>
	[SerializeField]
	[Header("Lottery item stop position range")]
	private int										scrollMin									= 5;

	[SerializeField]
	private int										scrollMax									= 10;

	[Header("Total time for roulette deceleration")]
	[SerializeField]
	private float									decelerationTime							= 2.0f;				// 総減速時間

	private const int								c_MIN_SCROLL_COUNT							= 10;

	private const int								c_MAX_SCROLL_COUNT							= 20;

	/// <summary>
	/// Distance from the target, in anchored units, above which deceleration still scrolls at
	/// constant speed.
	/// </summary>
	private const int								c_DECELERATION_START_DICTANCE				= 2000;

	private const int								c_INDEX_ADJUST_VALUE						= -3;

	private const int								c_ITEM_POS_ADJUST_VALUE						= 90;

	
	[SerializeField]
	private RectTransform							contentRectTransform;

	[SerializeField]
	private GameObject								itemToClone;

	[SerializeField]
	private AnimationCurve							decelerationCurve;

	[SerializeField]
	private List<HpCycleAutoLiveRouletteEndEffect>	effectList;

	[Header("Lottery effect id. -1 => play no effect")]
	[Header("---------- FOR DEBUG ----------")]
	[SerializeField]
	private int										debugEffectId;

	private LinkedList<RectTransform>				mbrItems;		// 挑戦ライブ抽選アイテム参照UIリスト

	private float									mbrItemWidth;									// アイテムの幅

	private int										mbrCurrentItemIndex;							// 現在の表示indexを設定用の値に加工したもの

	private float									mbrStopElapsedTime;

	private float									mbrTappedAnchorPos;								// 抽選ボタン押下時の停止位置

	private float									mbrTargetAnchorPos;								// 目標地点

	/// <summary>
	/// Content x at which items were last recycled; it moves in whole item widths.
	/// </summary>
	private float									mbrDiffPreFramePosition;						// 前フレームの座標保持用

	private List<int>								mbrPercentageList;								// 表示パーセントリスト

	private eSTATE									mbrState;										// 現在のスクロールの状態

	private int										mbrItemIndex;									// 現在表示のインデックス

	/// <summary>
	/// Final resting x when an end effect is used; until then, mbrTargetAnchorPos holds the
	/// overshoot point.
	/// </summary>
	private float									mbrGoalPosX;
	private HpCycleAutoLiveRouletteEndEffect		mbrEndEffect;
	/// <summary>
	/// FixedUpdate does nothing until InitializeRoulette has built the items.
	/// </summary>
	private bool									mbrInitialized;
	private Action									mbrOnRouletteStop;

	/// <summary>
	/// フレーム制御
	/// </summary>
	private void FixedUpdate()
	{
		if(!mbrInitialized)
		{
			return;
		}

		switch (mbrState)
		{
			case eSTATE.LOOP:				ScrollRoulette();				break;
			case eSTATE.DECELERATION:		DeaccelerateRoulette();			break;
			case eSTATE.ENDPERFORMANCE:		PlayEndEffectUpdate();			break;
			case eSTATE.FINISHED:			/* DO NOTHING */				break;
		}

		// Recycling runs in every state, including FINISHED.
		FillRouletteItems();
	}

	/// <summary>
	/// ルーレット開始
	/// </summary>
	public void StartRourette(List<int> pPercentageList)
	{
		mbrPercentageList	= pPercentageList;

		InitializeRoulette();
	}

	/// <summary>
	/// 抽選
	/// </summary>
	public int LotteryRoulette(Action pOnRouletteStop)
	{
		// mbrItemIndex is the index the next recycled item will show, just beyond the right end,
		// so the chosen item is not among the ten current items.
		int probIndex		= mbrItemIndex + UnityEngine.Random.Range(scrollMin, scrollMax);
		mbrOnRouletteStop	= pOnRouletteStop;

		mbrTargetAnchorPos	= CalcItemAnchorPos(probIndex);

		if(mbrEndEffect != null)
		{
			mbrGoalPosX		= mbrTargetAnchorPos;
			// For example, a width of 200 and a targetDiff of 0.5 place the first stop 100 units
			// past the goal in the scroll direction; ENDPERFORMANCE then moves back to
			// mbrGoalPosX.
			mbrTargetAnchorPos+= - mbrItemWidth * mbrEndEffect.targetDiff;
		}

		mbrTappedAnchorPos 	= contentRectTransform.anchoredPosition.x;

		mbrStopElapsedTime	= 0f;
		mbrState			= eSTATE.DECELERATION;

		// Uses the same modulo as SetItem, so the returned value matches the percentage shown on
		// the item that stops.
		return mbrPercentageList[probIndex % mbrPercentageList.Count];
	}
	#region Privates

	/// <summary>
	/// ルーレットの初期化
	/// </summary>
	private void InitializeRoulette()
	{
		// The template's width sets both the spacing of all items and the recycle step.
		mbrItemWidth		= (itemToClone.transform as RectTransform).sizeDelta.x;
		mbrItems			= new LinkedList<RectTransform>();

		itemToClone.SetActive(false);

		for (int ii = 0; ii < c_TOTAL_ITEM_COUNT; ++ii)
		{
			RectTransform rectTransform	= Instantiate(itemToClone).transform as RectTransform;

			rectTransform.SetParent(contentRectTransform);
			rectTransform.name			= ii.ToString();
			rectTransform.transform.localPosition	= Vector3.zero;
			rectTransform.anchoredPosition			= new Vector2(mbrItemWidth * ii, 0);
			rectTransform.localScale				= Vector3.one;
			rectTransform.gameObject.SetActive(true);

			SetItem(rectTransform.GetComponent<HpRouletteItem>(),ii);

			mbrItems.AddLast(rectTransform);
		}

		mbrState							= eSTATE.LOOP;
		// Items 0 to 9 are built here, so the next index to show on the right is 10.
		mbrItemIndex						= c_TOTAL_ITEM_COUNT;

		// With -1, no end effect is used, and the end of deceleration stops the roulette directly.
		if(debugEffectId != -1)
		{
			mbrEndEffect					= effectList[debugEffectId];
		}

		
		mbrInitialized						= true;
	}

	/// <summary>
	/// 抽選アイテムの設定
	/// </summary>
	private void SetItem(HpRouletteItem pItems, int sIndex)
	{
		pItems.UpdateItem(mbrPercentageList[sIndex % mbrPercentageList.Count]);
	}

	/// <summary>
	/// ルーレットをスクロールさせる
	/// </summary>
	private void ScrollRoulette()
	{
		Vector2 nextPosition	= contentRectTransform.anchoredPosition;

		// Moves a fixed 30 units per FixedUpdate call, independent of frame time.
		nextPosition			= nextPosition + Vector2.left * c_SCROLL_SPEED;
		
		contentRectTransform.anchoredPosition = nextPosition;
	}

	/// <summary>
	/// ルーレットを減速させる
	/// </summary>
	private void DeaccelerateRoulette()
	{
		float diff	= contentRectTransform.anchoredPosition.x - mbrTargetAnchorPos;
		
		// While still far from the target, the strip keeps constant speed and the curve's start
		// point moves along with it, so the eased part always covers the last stretch from where
		// scrolling stopped.
		if (diff > c_DECELERATION_START_DICTANCE)
		{
			ScrollRoulette();
			mbrTappedAnchorPos		= contentRectTransform.anchoredPosition.x;
		}
		else
		{
			// The elapsed time is cleared when the lottery starts, so each lottery starts the
			// curve from the beginning.
			mbrStopElapsedTime		+= Time.deltaTime;
			float raito				= mbrStopElapsedTime / decelerationTime;
			float raitoAsCurve		= decelerationCurve.Evaluate(raito);

			Vector2 prevPosition	= contentRectTransform.anchoredPosition;	
			diff					= mbrTargetAnchorPos - mbrTappedAnchorPos;
			// Interpolates from where constant scrolling ended to the target; a curve that ends at
			// 1 lands exactly on the target.
			prevPosition.x			= mbrTappedAnchorPos + diff * raitoAsCurve;

			contentRectTransform.anchoredPosition = prevPosition;

			// 減速終了
			if (raito >= 1.0f)
			{
				if(mbrEndEffect == null)
				{
					OnRouletteStop();
					return;
				}
				else
				{
					mbrStopElapsedTime	= 0f;
					// The settle step starts from where deceleration ended and heads to the real
					// goal.
					mbrTappedAnchorPos	= prevPosition.x;
					mbrTargetAnchorPos	= mbrGoalPosX;
					mbrState			= eSTATE.ENDPERFORMANCE;
				}
			}
		}
	}

	/// <summary>
	/// エンドアニメ
	/// </summary>
	private void PlayEndEffectUpdate()
	{
		// Inside FixedUpdate, Time.deltaTime returns the fixed time step.
		mbrStopElapsedTime		+= Time.deltaTime;
		float raito				= mbrStopElapsedTime / mbrEndEffect.effectTime;
		float raitoAsCurve		= mbrEndEffect.effectCurve.Evaluate(raito);

		Vector2 prevPosition	= contentRectTransform.anchoredPosition;	
		float diff				= mbrTargetAnchorPos - mbrTappedAnchorPos;
		prevPosition.x			= mbrTappedAnchorPos + diff * raitoAsCurve;

		contentRectTransform.anchoredPosition = prevPosition;

		// 減速終了
		if (raito >= 1.0f)
		{
			OnRouletteStop();
		}
	}

	/// <summary>
	/// ルーレットのアイテムを入れ替える
	/// </summary>
	private void FillRouletteItems()
	{
		// When the content has moved more than one width left of the last recycle point, the
		// leftmost item goes to the right end; for example, with width 200 at the start, content x
		// below -200 moves the item from x 0 to 2000, where it shows index 10.
		while (contentRectTransform.anchoredPosition.x - mbrDiffPreFramePosition < -mbrItemWidth)
		{
			mbrDiffPreFramePosition -= mbrItemWidth;

			RectTransform firstObj = mbrItems.First.Value;
			mbrItems.RemoveFirst();

			mbrItems.AddLast(firstObj);
			
			float nextPosition = mbrItemWidth * c_TOTAL_ITEM_COUNT + mbrItemWidth * mbrCurrentItemIndex;
			firstObj.anchoredPosition = new Vector2(nextPosition, 0);

			SetItem(firstObj.GetComponent<HpRouletteItem>(), mbrItemIndex);

			mbrCurrentItemIndex++;
			mbrItemIndex++;
		}

		// Mirror case for rightward movement: the rightmost item goes to the front at the
		// decremented current index and shows that index.
		while (contentRectTransform.anchoredPosition.x - mbrDiffPreFramePosition > 0)
		{
			mbrDiffPreFramePosition += mbrItemWidth;

			RectTransform lastObj = mbrItems.Last.Value;
			mbrItems.RemoveLast();

			mbrItems.AddFirst(lastObj);
			
			mbrCurrentItemIndex--;
			mbrItemIndex--;

			float nextPosition = mbrItemWidth * mbrCurrentItemIndex;
			lastObj.anchoredPosition = new Vector2(nextPosition, 0);

			SetItem(lastObj.GetComponent<HpRouletteItem>(), mbrCurrentItemIndex);
		}

	}

	/// <summary>
	/// ルーレット演出終了時処理
	/// </summary>
	private void OnRouletteStop()
	{
		// The callback is cleared after its call, so it runs only once per lottery.
		if(mbrOnRouletteStop != null)
		{
			mbrOnRouletteStop();
			mbrOnRouletteStop	= null;
		}

		mbrState			= eSTATE.FINISHED;
	}

	/// <summary>
	/// ルーレットの各アイテムの座標取得
	/// </summary>
	private float CalcItemAnchorPos(int sIndex)
	{
		// Places item sIndex three widths plus 90 from the content's parent origin; for example,
		// width 200 and index 15 give -2310, where the item's local x of 3000 sits at 690.
		return -mbrItemWidth * (sIndex + c_INDEX_ADJUST_VALUE) + c_ITEM_POS_ADJUST_VALUE;
	}
	#endregion
}
