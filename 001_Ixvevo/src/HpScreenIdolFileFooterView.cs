/*
 * Builds the idol picker in the footer and reports which character is chosen. Initialize sets the
 * starting index and chooses, by character count, between an endless loop list and a plain list.
 * CreateList then builds that list and fires the selection callback for the starting character.
 * Items reach this instance through the static I, which Awake sets and OnDestroy clears. Loop
 * items pull their character through SetItem and report centering through SelectIdol. SelectIdol
 * highlights the plain list, plays a slide sound in loop mode and forwards the master character
 * id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenIdolFileFooterView : MonoBehaviour
{
	private const int c_MIN_ITEM_TO_LOOP = 8;

	private const int c_TUTORIAL_MIN_ITEM_TO_LOOP = 4;

	private const int c_INITIAL_POSITION_FROM_CENTER = 2;

	private const int c_LOOP_WIDTH_IN_TUTORIAL = 467;

	private const int c_BAR_HEIGHT_IN_TUTORIAL = 725;

	private const int c_DEFAULT_SELECT_IDOL_INDEX = 3;

	private const float c_CHANGE_IDOL_EFFECT_DURATION = 0.2f;

	[SerializeField]
	private HpScrollLoop idolLoopList;

	[SerializeField]
	private Transform simpleListParent;

	[SerializeField]
	private HpButtonEX nextBtn;

	[SerializeField]
	private HpButtonEX prevBtn;

	[SerializeField]
	private GameObject idolListItemToClone;

	[SerializeField]
	private HpAnimPlayer hideIdolListAnim;

	[SerializeField]
	private HpAnimPlayer showIdolListAnim;

	[SerializeField]
	private RectTransform loopRect;

	[SerializeField]
	private RectTransform barRect;

	private int mbrSelectIdolIndex;

	private bool mbrScroolLoop;

	private Action<int> mbrOnSelectIdol;

	private List<HpMasterCharacter> mbrMasterCharacters;

	private List<HpScreenIdolFileSelectItem> mbrSimpleIdolList;

	public static HpScreenIdolFileFooterView I = null;

	private int mbrSelectPosFromCetner;

	private void Awake()
	{
		HpScreenIdolFileFooterView.I = this;
	}

	private void OnDestroy()
	{
		HpScreenIdolFileFooterView.I = null;
	}

	public void Initialize(List<HpMasterCharacter> pMasterCharacter, Action<int> pOnSelectIdol, int sCharacterId, bool bInTutorial)
	{
		this.NullCheck();
		// The default start is index 3 outside the tutorial and 0 inside it. A character id other
		// than -1 overrides this and is read as one-based, so id 5 selects index 4.
		this.mbrSelectIdolIndex = ((!bInTutorial) ? 3 : 0);
		if (sCharacterId != -1)
		{
			this.mbrSelectIdolIndex = sCharacterId - 1;
		}
		this.mbrMasterCharacters = pMasterCharacter;
		this.mbrOnSelectIdol = pOnSelectIdol;
		// Looping needs at least 8 characters, or 4 in the tutorial. With 7 characters outside the
		// tutorial, the plain list is used.
		int num = (!bInTutorial) ? 8 : 4;
		this.mbrScroolLoop = (pMasterCharacter.Count >= num);
		this.nextBtn.OnClickUp(new Action(this.CbScrollNext));
		this.prevBtn.OnClickUp(new Action(this.CbScrollPrev));
		this.CreateList(bInTutorial);
		// In the tutorial the loop viewport is narrowed to 467 wide and the bar is set to 725
		// high, keeping the other axis of each.
		if (bInTutorial)
		{
			this.loopRect.sizeDelta = new Vector2(467f, this.loopRect.sizeDelta.y);
			this.barRect.sizeDelta = new Vector2(this.barRect.sizeDelta.x, 725f);
		}
	}

	public void SetItem(HpScreenIdolFileSelectItem pItem, int sIndex)
	{
		// A negative index is ignored, so that item keeps no character.
		if (sIndex < 0)
		{
			return;
		}
		pItem.SetItem(this.mbrMasterCharacters[sIndex]);
	}

	public bool IsLoop()
	{
		return this.mbrScroolLoop;
	}

	public void ShowIdolList()
	{
		this.showIdolListAnim.PlayAll();
		// The top barrier blocks input while the animation plays and is lifted by the end
		// callback.
		HpUIManager.EnableTopBarrier(true);
		this.showIdolListAnim.SetOnEndAll(delegate
		{
			HpUIManager.EnableTopBarrier(false);
		});
	}

	public void HideIdolList()
	{
		this.hideIdolListAnim.PlayAll();
		HpUIManager.EnableTopBarrier(true);
		this.hideIdolListAnim.SetOnEndAll(delegate
		{
			HpUIManager.EnableTopBarrier(false);
		});
	}

	public void SelectIdol(HpMasterCharacter pChara)
	{
		this.UpdateSimpleListFrameActive(pChara);
		this.PlayScrollLoopSE();
		this.mbrOnSelectIdol(pChara.masterCharacterId);
	}

	public int GetSelectedPosFromCenter()
	{
		return this.mbrSelectPosFromCetner;
	}

	private void CreateList(bool bInTutorial)
	{
		// The loop content is offset by 2 slots outside the tutorial and 0 inside it. Each select
		// item adds the same value back when measuring its distance from center.
		this.mbrSelectPosFromCetner = ((!bInTutorial) ? 2 : 0);
		bool flag = this.IsLoop();
		this.simpleListParent.gameObject.SetActive(!flag);
		this.idolLoopList.gameObject.SetActive(flag);
		this.prevBtn.gameObject.SetActive(flag);
		this.nextBtn.gameObject.SetActive(flag);
		if (flag)
		{
			this.idolLoopList.itemNumPerGroup = this.mbrMasterCharacters.Count;
			this.idolLoopList.Create();
			Transform transform = this.idolLoopList.theScrollRect.content.transform;
			Vector3 localPosition = transform.localPosition;
			// Shifts the content left so the selected index lands on the center slot. With index
			// 3, offset 2, item width 100 and spacing 10, x moves by (2+3)*110 = 550.
			transform.localPosition = new Vector3(localPosition.x - (float)(this.mbrSelectPosFromCetner + this.mbrSelectIdolIndex) * (this.idolLoopList.itemToClone.widthX + this.idolLoopList.spacePerItem), localPosition.y, localPosition.z);
		}
		else
		{
			this.mbrSimpleIdolList = new List<HpScreenIdolFileSelectItem>(this.mbrMasterCharacters.Count);
			for (int i = 0; i < this.mbrMasterCharacters.Count; i++)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.idolListItemToClone);
				gameObject.transform.SetParent(this.simpleListParent, false);
				gameObject.GetComponent<HpScrollItem>().itemIndex = i;
				HpScreenIdolFileSelectItem component = gameObject.GetComponent<HpScreenIdolFileSelectItem>();
				this.mbrSimpleIdolList.Add(component);
				// Plain items get their character here, because only loop items fetch theirs in
				// Start.
				component.SetItem(this.mbrMasterCharacters[i]);
			}
			this.UpdateSimpleListFrameActive(this.mbrMasterCharacters[this.mbrSelectIdolIndex]);
		}
		// The starting character is reported once after building, so the rest of the screen shows
		// it before any input.
		if (this.mbrMasterCharacters.Count > 0)
		{
			this.mbrOnSelectIdol(this.mbrMasterCharacters[this.mbrSelectIdolIndex].masterCharacterId);
		}
	}

	private void CbScrollPrev()
	{
		// Scroll buttons exist only in loop mode. The guard also covers calls made while they are
		// hidden.
		if (!this.IsLoop())
		{
			return;
		}
		this.idolLoopList.MovePrevItem(0.2f, 3f);
	}

	private void CbScrollNext()
	{
		if (!this.IsLoop())
		{
			return;
		}
		this.idolLoopList.MoveNextItem(0.2f, 3f);
	}

	private void UpdateSimpleListFrameActive(HpMasterCharacter pMasterCharacter)
	{
		// Only the plain list sets frames here. Loop items light their own frame in Update when
		// they are centered.
		if (this.IsLoop() || this.mbrSimpleIdolList == null)
		{
			return;
		}
		for (int i = 0; i < this.mbrSimpleIdolList.Count; i++)
		{
			this.mbrSimpleIdolList[i].SetFrameActive(pMasterCharacter);
		}
	}

	private void PlayScrollLoopSE()
	{
		if (!this.IsLoop())
		{
			return;
		}
		HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_SLIDE_001, false, false, 0f, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f);
	}

	private void NullCheck()
	{
	}
}
