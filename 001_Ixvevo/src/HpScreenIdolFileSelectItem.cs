/*
 * One entry in the footer's idol picker, used by both the loop and plain lists. It reaches the
 * footer through the footer's static instance. In loop mode, Start asks the footer for this item's
 * character by index. Update then measures the item's distance from the center slot each frame,
 * lighting the frame and selecting the character once when it arrives. A click in loop mode
 * animates the item toward center; in the plain list, a click selects it directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenIdolFileSelectItem : MonoBehaviour
{
	public HpScrollLoop parentList;

	public HpScrollItem thisItem;

	public Image idolImage;

	public Image frameImage;

	public HpAnimPlayer animPlayer;

	public HpButtonEX thisButton;

	private HpMasterCharacter mbrMasterCharacter;

	private float mbrItemPosition;

	private float mbrLengthFromCenter;

	private bool mbrCenterd;

	private void Start()
	{
		if (HpScreenIdolFileFooterView.I.IsLoop())
		{
			HpScreenIdolFileFooterView.I.SetItem(this, this.thisItem.itemIndex);
			// Snapping turns back on after any click-driven move finishes.
			this.animPlayer.SetOnEndAll(delegate
			{
				this.parentList.isSnapItem = true;
			});
		}
		this.thisButton.OnClickUp(new Action(this.CbItemClick));
		this.thisButton.enabled = true;
	}

	private void Update()
	{
		if (!HpScreenIdolFileFooterView.I.IsLoop())
		{
			return;
		}
		if (this.parentList.itemNumPerGroup <= 0)
		{
			return;
		}
		if (!this.animPlayer.IsEnd())
		{
			this.frameImage.color = Color.clear;
			return;
		}
		Vector3 posInContentSpace = this.thisItem.GetPosInContentSpace();
		// Gives the position in item slots relative to center. With width 100, spacing 10, offset
		// 2 and content x -220, the result is -2 + 2 = 0, the centered item.
		this.mbrItemPosition = posInContentSpace.x / (this.thisItem.widthX + this.parentList.spacePerItem) + (float)HpScreenIdolFileFooterView.I.GetSelectedPosFromCenter();
		this.mbrLengthFromCenter = Mathf.Abs(this.mbrItemPosition);
		if (this.mbrLengthFromCenter < 0.1f)
		{
			this.frameImage.color = Color.white;
			// mbrCenterd makes the selection fire only on the frame the item enters center, not on
			// every frame it stays there.
			if (this.mbrMasterCharacter != null && !this.mbrCenterd)
			{
				HpScreenIdolFileFooterView.I.SelectIdol(this.mbrMasterCharacter);
			}
			this.mbrCenterd = true;
		}
		else
		{
			this.frameImage.color = Color.clear;
			this.mbrCenterd = false;
		}
	}

	public void SetItem(HpMasterCharacter pMasterCharacter)
	{
		this.mbrMasterCharacter = pMasterCharacter;
		this.mbrMasterCharacter.GetSpriteThumbnailNormal(delegate(Sprite pSprite)
		{
			if (this.idolImage != null)
			{
				this.idolImage.sprite = pSprite;
				this.idolImage.SetNativeSize();
			}
		}, false);
	}

	public void SetFrameActive(HpMasterCharacter pMasterCharacter)
	{
		if (this.mbrMasterCharacter == pMasterCharacter)
		{
			this.frameImage.color = Color.white;
		}
		else
		{
			this.frameImage.color = Color.clear;
		}
	}

	private void CbItemClick()
	{
		this.frameImage.color = Color.clear;
		if (HpScreenIdolFileFooterView.I.IsLoop())
		{
			if (this.thisItem.IsMoved())
			{
				return;
			}
			// A click on the already centered item is ignored.
			if (this.mbrLengthFromCenter < 0.1f)
			{
				return;
			}
			// Snapping is off while the move plays. The tween shifts the item by -mbrItemPosition
			// slots so it lands on center.
			this.parentList.isSnapItem = false;
			Vector3 localPosition = this.animPlayer.transform.localPosition;
			this.animPlayer.animKeys.Clear();
			this.animPlayer.animKeys.Add(new HpAnimKey
			{
				theObject = this.animPlayer.gameObject,
				animType = HpAnimPlayer.eANIMTYPE.MOVE,
				animDuration = 0.1f,
				tweenFrom = localPosition,
				tweenTo = new Vector3(localPosition.x + this.mbrItemPosition * -(this.thisItem.widthX + this.parentList.spacePerItem), localPosition.y, localPosition.z)
			});
			this.animPlayer.PlayAll();
		}
		else if (this.mbrMasterCharacter != null)
		{
			HpScreenIdolFileFooterView.I.SelectIdol(this.mbrMasterCharacter);
		}
	}
}
