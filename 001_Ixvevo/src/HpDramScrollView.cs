/*
 * Base components for a drum-style vertical scroll list. In UpdateGUI, each item measures its
 * distance from the centre in item heights, then scales, fades and reorders itself, firing
 * ItemCentered once per entry into the centre band. The scroll base eases the content by one item,
 * allows snapping only at low velocity, and tracks moving, top and bottom states. InitScrollData
 * must run before the update and select methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDramScrollViewItemBase : MonoBehaviour
{
	private const float c_LENGTH_RANGE_CENTER = 0.5f;

	private const float c_LENGTH_RANGE_MIDDLE = 1.5f;

	private const float c_LENGTH_RANGE_SIDE = 2.5f;

	[SerializeField]
	protected HpScrollItem item;

	[SerializeField]
	protected RectTransform scalingTransform;

	[SerializeField]
	protected CanvasGroup canvasGroup;

	[SerializeField]
	protected Image imageSelected;

	[SerializeField]
	protected HpScrollList scrollList;

	private float mbrLengthFromCenter;

	private bool mbrItemCenteredCheck = true;

	protected void UpdateGUI()
	{
		Vector3 lpItemPosInContentSpace = item.GetPosInContentSpace();
		// Distance in item heights; for example, y = -150 with heightY 100 gives 1.5.
		mbrLengthFromCenter = Mathf.Abs(lpItemPosInContentSpace.y / item.heightY);
		// Shrinks 10% per item height; at distance 1.5 the scale is 0.85.
		float lpScale = 1f - (mbrLengthFromCenter * 0.1f);
		scalingTransform.localScale = new Vector3(lpScale, lpScale, 1f);

		var lpSelected = mbrLengthFromCenter < c_LENGTH_RANGE_CENTER;
		imageSelected.gameObject.SetActive(lpSelected);
		if (lpSelected == true)
		{
			// Re-armed whenever the item leaves the centre band, so ItemCentered fires once per
			// entry.
			if (mbrItemCenteredCheck == true)
			{
				ItemCentered();
				mbrItemCenteredCheck = false;
			}
			// The centred item is drawn last, on top; nearer bands sit above farther ones.
			item.transform.SetAsLastSibling();
			canvasGroup.alpha = 1f;
		}
		else if (mbrLengthFromCenter < c_LENGTH_RANGE_MIDDLE)
		{
			item.transform.SetSiblingIndex(Mathf.Max(0, scrollList.itemNumPerGroup - 2));
			canvasGroup.alpha = 1f;
			mbrItemCenteredCheck = true;
		}
		else if (mbrLengthFromCenter < c_LENGTH_RANGE_SIDE)
		{
			item.transform.SetSiblingIndex(Mathf.Max(0, scrollList.itemNumPerGroup - 4));
			// Fades linearly from 1 at distance 1.5 to 0 at 2.5; at 1.5 the alpha is still 1.
			canvasGroup.alpha = c_LENGTH_RANGE_SIDE - mbrLengthFromCenter;
			mbrItemCenteredCheck = true;
		}
		else
		{
			canvasGroup.alpha = 0f;
			mbrItemCenteredCheck = true;
		}
	}

	// DramController でオーバーライド
	protected virtual void ItemCentered()
	{
		HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_SCROLL_001, false, false, 0f, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f);
	}
}

public class HpDramScrollViewScrollBase : MonoBehaviour
{
	private HpValueAnimator mbrValueAnimator = new HpValueAnimator();

	public ScrollRect scrollRect;

	public HpScrollList scrollList;

	// UI: [Snap Item] ベースのスクロールで加速度がこれ以下の場合の判定
	public float snapItemBorderVelocity;

	[HideInInspector]
	public bool isScrollMoving;

	[HideInInspector]
	public bool isScrollTop;

	[HideInInspector]
	public bool isScrollBottom;

	private RectTransform mbrScrollContent;

	private HpScrollItem mbrScrollItem;

	// UI用初期化
	protected void InitScrollData()
	{
		mbrScrollContent = scrollRect.content;
		mbrScrollItem = scrollList.itemToClone;
	}

	protected void UpdateScrollView()
	{
		// スクロール停止時にスクロールをちょうどアイテムに合わせる
		mbrValueAnimator.MainUpdate();
		// While easing, the animator overrides the content's y each update.
		if (mbrValueAnimator.IsEnd() == false)
		{
			mbrScrollContent.localPosition = new Vector3(mbrScrollContent.localPosition.x, mbrValueAnimator.GetResultFloat(), mbrScrollContent.localPosition.z);
		}

		// ドラム表示中の速度判定
		if (snapItemBorderVelocity > scrollRect.velocity.y && scrollRect.velocity.y > -snapItemBorderVelocity)
		{
			// Snapping is allowed only while the vertical speed is strictly inside
			// ±snapItemBorderVelocity.
			scrollList.isSnapItem = true;
		}
		else
		{
			scrollList.isSnapItem = false;
		}

		// スクロール移動中 / 移動終了後
		isScrollMoving = Mathf.Abs(scrollRect.velocity.y) > 0.05f;

		// スクロール先頭に到達
		isScrollTop = mbrScrollContent.localPosition.y <= mbrScrollItem.heightY / 2 + 1;

		// スクロール最後に到達
		isScrollBottom = mbrScrollContent.localPosition.y >= mbrScrollContent.sizeDelta.y - mbrScrollItem.heightY / 2 - 1;
	}

	// イベント選択状態から再開
	protected void SetScrollPosition(int sItemIndex)
	{
		// Centres item sItemIndex; with heightY 100, index 2 gives y = 250.
		mbrScrollContent.localPosition = new Vector3(mbrScrollContent.localPosition.x, mbrScrollItem.heightY * (sItemIndex + 1) - mbrScrollItem.heightY / 2, mbrScrollContent.localPosition.z);
	}

	// UI用 for SelectButton
	protected void SelectNextScrollItem()
	{
		// Steps one item height over 0.1 s, only when idle and not already at the bottom.
		if (mbrValueAnimator.IsEnd() && isScrollMoving == false && isScrollBottom == false)
		{
			mbrValueAnimator.Animate(mbrScrollContent.localPosition.y, mbrScrollContent.localPosition.y + mbrScrollItem.heightY, 0.1f, HpAnimPlayer.eEASETYPE.EASE_OUT, 4f);
		}
	}

	// UI用 for SelectButton
	protected void SelectPrevScrollItem()
	{
		if (mbrValueAnimator.IsEnd() && isScrollMoving == false && isScrollTop == false)
		{
			mbrValueAnimator.Animate(mbrScrollContent.localPosition.y, mbrScrollContent.localPosition.y - mbrScrollItem.heightY, 0.1f, HpAnimPlayer.eEASETYPE.EASE_OUT, 4f);
		}
	}
}
