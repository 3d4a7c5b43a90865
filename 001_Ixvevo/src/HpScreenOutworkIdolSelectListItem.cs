/*
 * One recycled entry in the outwork idol selection list. It loads a face icon and registers itself
 * with the HpScreenOutworkIdolSelectList singleton under its current scroll index, re-registering
 * whenever that index changes. Badge, text, selection and tint calls are forwarded to the face
 * icon. Taps and holds on the icon go to the list, and taps are dropped while the list is moving
 * or a dialog is open.
 */
using System;
using UnityEngine;

public class HpScreenOutworkIdolSelectListItem : MonoBehaviour
{
	private void Start()
	{
		this.CreateFaceIcon();
		HpScreenOutworkIdolSelectList.I.SetItem(this.item.itemIndex, this, false);
		this.item.cb_OnItemIndexChanged += this.cbItemIndexChanged;
	}

	private void Update()
	{
		// Tracks how far the pointer has moved since the press. The distance is cleared on release
		// and used to tell a hold from a drag.
		if (Input.GetMouseButtonDown(0))
		{
			this.mbrDragStartPos = Input.mousePosition;
			this.mbrIsDragging = true;
		}
		if (this.mbrIsDragging)
		{
			this.mbrDraggingDistance = (this.mbrDragStartPos - Input.mousePosition).magnitude;
		}
		if (Input.GetMouseButtonUp(0))
		{
			this.mbrDragStartPos = Vector3.zero;
			this.mbrDraggingDistance = 0f;
			this.mbrIsDragging = false;
		}
	}

	private void OnDestroy()
	{
		if (this.item != null)
		{
			// Unsubscribing keeps the scroll item from calling into this destroyed entry.
			this.item.cb_OnItemIndexChanged -= this.cbItemIndexChanged;
		}
	}

	private void cbItemIndexChanged(int sItemIndex)
	{
		HpScreenOutworkIdolSelectList.I.SetItem(sItemIndex, this, true);
	}

	private void cbButtonClickUp()
	{
		if (this.item.IsMoved() || HpUIManager.IsDialogExistOnScreen())
		{
			return;
		}
		HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001, false, false, 0f, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f);
		HpScreenOutworkIdolSelectList.I.ClickItem(this);
	}

	private void cbButtonClickHold()
	{
		// A hold is ignored only when the list has moved and the drag exceeds 50 pixels. A moved
		// list with a 30-pixel drag still counts as a hold.
		if (this.item.IsMoved() && this.mbrDraggingDistance > 50f)
		{
			return;
		}
		HpScreenOutworkIdolSelectList.I.HoldItem(this.outworkFaceIcon.GetFaceIcon());
	}

	private void CreateFaceIcon()
	{
		this.outworkFaceIcon.LoadFaceIcon(this.faceIconParent, new Action(this.cbButtonClickUp), new Action(this.cbButtonClickHold));
	}

	public void SetBadge(bool bActive, int sNum = 0)
	{
		this.outworkFaceIcon.SetBadge(bActive, sNum);
	}

	public void SetRunning(bool bActive)
	{
		this.outworkFaceIcon.SetRunning(bActive);
	}

	public void SetText(bool bActive)
	{
		if (bActive)
		{
			this.outworkFaceIcon.ShowText(HpFaceIconText.ePATTERN.LEVEL);
		}
		else
		{
			this.outworkFaceIcon.HideText();
		}
	}

	public void SetSelected(bool bSelected)
	{
		this.outworkFaceIcon.SetSelected(bSelected);
	}

	public void SetGray()
	{
		this.outworkFaceIcon.SetGray();
	}

	public void SetWhite()
	{
		this.outworkFaceIcon.SetWhite();
	}

	public void SetUserCard(HpUserCard pUserCard)
	{
		this.mbrUserCard = pUserCard;
		// Level text is shown even for a null card, which then stops here without loading
		// anything.
		this.outworkFaceIcon.ShowText(HpFaceIconText.ePATTERN.LEVEL);
		if (pUserCard == null)
		{
			return;
		}
		// The loading indicator stays up and the icon stays hidden until SetCardData calls back.
		this.nowLoading.SetActive(true);
		this.faceIconParent.gameObject.SetActive(false);
		this.outworkFaceIcon.SetCardData(pUserCard, false, false, delegate
		{
			this.nowLoading.SetActive(false);
			this.faceIconParent.gameObject.SetActive(true);
		});
	}

	public HpUserCard GetUserCard()
	{
		return this.mbrUserCard;
	}

	public void ResetBadge()
	{
		this.outworkFaceIcon.ResetBadge();
	}

	private const float c_fDragDistance = 50f;

	[SerializeField]
	private HpScrollItemFast item;

	[SerializeField]
	private Transform faceIconParent;

	[SerializeField]
	private GameObject nowLoading;

	[SerializeField]
	private HpOutworkFaceIcon outworkFaceIcon;

	private float mbrDraggingDistance;

	private bool mbrIsDragging;

	private Vector3 mbrDragStartPos = Vector3.zero;

	private HpUserCard mbrUserCard;
}
