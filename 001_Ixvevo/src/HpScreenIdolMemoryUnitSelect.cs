/*
 * Drives the carousel for picking an idol unit. Awake loads every unit master row once, in reverse
 * order, and publishes this instance through the static I, which OnDestroy clears. Scroll items
 * call SetUnitData from their own Start to get their unit by index, and report the centred index
 * back through ItemSelected, which shows or hides the arrow buttons. The confirm button switches
 * the story group to the idol memory list. Awake must fill mbrMasterUnit before any item starts,
 * and before InitializeUI sizes the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenIdolMemoryUnitSelect : HpDramScrollViewScrollBase
{
    // < 参照 >------------------------
    public HpScrollList idolGroupScrollList;

    public HpButton buttonScrollPrev;
    public HpButton buttonScrollNext;

    public HpButton buttonSelectUnit;

    // ---------------------------------

    public static HpScreenIdolMemoryUnitSelect I = null;

    private List<HpMasterUnit> mbrMasterUnit;

    //===========================================================
    private void Awake()
    {
        I = this;
        // Reverse flips the dictionary's enumeration order, so index Count-1, where InitializeUI
        // starts the scroll, holds the first unit in that enumeration.
        mbrMasterUnit = HpMasterManager.GetMasterData<HpMasterUnit>().Values.Reverse().ToList();
    }
    //===========================================================
    private void OnDestroy()
    {
        I = null;
    }
    //===========================================================
    public void SetUnitData(int itemIndex, HpScreenIdolMemoryUnitSelectScrollItem scrollItem)
    {
        // itemIndex is used unchecked, so it must lie from 0 to mbrMasterUnit.Count-1. This
        // matches the item count set in InitializeUI.
        scrollItem.SetUnit(mbrMasterUnit[itemIndex]);
    }
    //===========================================================
    public void ItemSelected(int itemIndex)
    {
        // ±を考慮したインデックス番号のため、特殊なif文となっている
        buttonScrollPrev.gameObject.SetActive(itemIndex > 0);
        // With 5 units, index 0 hides prev and index 4 hides next, because 5 < 5 is false. With 1
        // unit both arrows are hidden.
        buttonScrollNext.gameObject.SetActive(itemIndex + 1 < mbrMasterUnit.Count);

    }
    //===========================================================
	// Use this for initialization
	void Start ()
    {
        ErrorCheckPublicObject();
        // UIの初期化
        InitializeUI();
    }
	
	//===========================================================
	void Update ()
    {
        // The base class moves the scroll view each frame.
        UpdateScrollView();
	}
    //===========================================================

    //===========================================================
    // 関数
    //===========================================================
    private void InitializeUI()
    {
        InitScrollData();

        this.buttonScrollPrev.OnClickUp(this.SelectPrevScrollItem);
        this.buttonScrollNext.OnClickUp(this.SelectNextScrollItem);

        this.buttonSelectUnit.OnClickUp(this.CbSelectUnit);

        // The item count is set before Create, so the list builds exactly one item per unit.
        this.idolGroupScrollList.itemNumPerGroup = mbrMasterUnit.Count;
        this.idolGroupScrollList.Create(0);
        // The view opens on the last index, the first unit in master order, because of the Reverse
        // in Awake.
        this.SetScrollPosition(mbrMasterUnit.Count - 1);
    }
    //===========================================================
    private void CbSelectUnit()
    {
        // No unit is passed here. The scroll item already recorded the centred unit through
        // HpIdolMemoryIdolSelect.SetUnitId when it became centred.
        HpScreenStoryGroup.I.SwitchContents(HpScreenStoryGroup.eSTORYTYPE.IDOL_MEMORY_LIST);
    }
    //===========================================================
    //===========================================================
    // その他
    //===========================================================

    //===========================================================
    private void ErrorCheckPublicObject()
    {
    }
    //===========================================================
}
