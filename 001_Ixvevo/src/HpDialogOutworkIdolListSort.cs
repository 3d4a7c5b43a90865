/*
 * Lets the user set filter, sort and order conditions on HpDialogSortBase, plus a separate set of
 * unit filter buttons whose selection is kept as a bitmask in mbrUnitFilter. Init registers every
 * button with the base or with the local unit list, binds click handlers, then loads all four
 * conditions from the HpParamCache s_OUTWORK_* fields and refreshes the toggles. CbSaveConditions
 * writes the four values back to the same fields, so the next Init restores them. CbReset returns
 * to defaults. Bit 0 of the unit mask stands for the "all units" button.
 */
using UnityEngine;
using System.Collections.Generic;

public class HpDialogOutworkIdolListSort : HpDialogSortBase
{
    [SerializeField]
    private HpButtonEX buttonFilterAllType;
    [SerializeField]
    private HpButtonEX buttonFilterPhysical;
    [SerializeField]
    private HpButtonEX buttonFilterIntelligence;
    [SerializeField]
    private HpButtonEX buttonFilterMental;

    [SerializeField]
    private HpButtonEX buttonFilterSSR;
    [SerializeField]
    private HpButtonEX buttonFilterSR;
    [SerializeField]
    private HpButtonEX buttonFilterR;
    [SerializeField]
    private HpButtonEX buttonFilterN;

    [SerializeField]
    private HpButtonEX buttonFilterAllUnit;
    [SerializeField]
    private HpButtonEX buttonFilterJupiter;
    [SerializeField]
    private HpButtonEX buttonFilterDramaticStars;
    [SerializeField]
    private HpButtonEX buttonFilterBeit;
    [SerializeField]
    private HpButtonEX buttonFilterHighJocker;
    [SerializeField]
    private HpButtonEX buttonFilterW;
    [SerializeField]
    private HpButtonEX buttonFilterSem;
    [SerializeField]
    private HpButtonEX buttonFilterSai;
    [SerializeField]
    private HpButtonEX buttonFilterFrame;
    [SerializeField]
    private HpButtonEX buttonFilterShinsokuIkkon;
    [SerializeField]
    private HpButtonEX buttonFilterCafeParade;
    [SerializeField]
    private HpButtonEX buttonFilterTheKogado;
    [SerializeField]
    private HpButtonEX buttonFilterAltessimo;
    [SerializeField]
    private HpButtonEX buttonFilterMofumofuen;
    [SerializeField]
    private HpButtonEX buttonFilterFlags;
    [SerializeField]
    private HpButtonEX buttonFilterLegenders;

    [SerializeField]
    private HpButtonEX buttonSortTotal;
    [SerializeField]
    private HpButtonEX buttonSortVocal;
    [SerializeField]
    private HpButtonEX buttonSortDance;
    [SerializeField]
    private HpButtonEX buttonSortVisual;
    [SerializeField]
    private HpButtonEX buttonSortRarity;
    [SerializeField]
    private HpButtonEX buttonSortLevel;
    [SerializeField]
    private HpButtonEX buttonSortTrust;
    [SerializeField]
    private HpButtonEX buttonSortDate;
    [SerializeField]
    private HpButtonEX buttonSortIdolID;

    [SerializeField]
    private HpButtonEX buttonOrderAsc;
    [SerializeField]
    private HpButtonEX buttonOrderDesc;


    /// <summary>
    /// The position of a button in this list is its bit position in mbrUnitFilter. That position
    /// comes from the order of the AddUnitFilterButton calls in Init, not from the field order.
    /// Reordering those calls changes what a cached mask value selects.
    /// </summary>
    List<HpButtonEX> mbrUnitFilterButtonList = new List<HpButtonEX>();
    /// <summary>
    /// Bitmask of selected unit buttons. A value of 1 means only the "all" button (index 0) is
    /// selected. The click handler never leaves it at 0.
    /// </summary>
    private int mbrUnitFilter = 1;

    /// <summary>
    /// Points at the most recently awakened instance and is cleared again in OnDestroy.
    /// </summary>
    public static HpDialogOutworkIdolListSort I = null;
    public void Awake() { I = this; }
    public void OnDestroy() { I = null; }

    void Start()
    {
        Init();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        CheckInitObjects();

        //フィルターボタン追加
        AddFilterButton(buttonFilterAllType);
        AddFilterButton(buttonFilterPhysical);
        AddFilterButton(buttonFilterIntelligence);
        AddFilterButton(buttonFilterMental);
        AddFilterButton(buttonFilterSSR);
        AddFilterButton(buttonFilterSR);
        AddFilterButton(buttonFilterR);
        AddFilterButton(buttonFilterN);

        //ユニットフィルター
        AddUnitFilterButton(buttonFilterAllUnit);
        AddUnitFilterButton(buttonFilterJupiter);
        AddUnitFilterButton(buttonFilterDramaticStars);
        AddUnitFilterButton(buttonFilterAltessimo);
        AddUnitFilterButton(buttonFilterBeit);
        AddUnitFilterButton(buttonFilterW);
        AddUnitFilterButton(buttonFilterFrame);
        AddUnitFilterButton(buttonFilterSai);


        AddUnitFilterButton(buttonFilterHighJocker);
        AddUnitFilterButton(buttonFilterShinsokuIkkon);
        AddUnitFilterButton(buttonFilterCafeParade);
        AddUnitFilterButton(buttonFilterMofumofuen);
        AddUnitFilterButton(buttonFilterSem);
        AddUnitFilterButton(buttonFilterTheKogado);
        AddUnitFilterButton(buttonFilterFlags);
        AddUnitFilterButton(buttonFilterLegenders);

        //ソートボタン追加
        AddSortButton(buttonSortTotal);
        AddSortButton(buttonSortVocal);
        AddSortButton(buttonSortDance);
        AddSortButton(buttonSortVisual);
        AddSortButton(buttonSortRarity);
        AddSortButton(buttonSortLevel);
        AddSortButton(buttonSortTrust);
        AddSortButton(buttonSortDate);
        AddSortButton(buttonSortIdolID);

        //オーダーボタン追加
        AddOrderButton(buttonOrderAsc);
        AddOrderButton(buttonOrderDesc);

        // Must run after every button is added, because it binds handlers by walking the lists. A
        // button added later would get no click handler.
        SetEvents();

        // The cached conditions are loaded before InitConditions so the toggles show the restored
        // state rather than the field defaults.
        mbrFilter = HpParamCache.s_OUTWORK_FILTER;
        mbrUnitFilter = HpParamCache.s_OUTWORK_UNIT_FILTER;
        mbrSort = HpParamCache.s_OUTWORK_SORT;
        mbrOrder = HpParamCache.s_OUTWORK_ORDER;

        InitConditions();
    }

    /// <summary>
    /// Writes the four current conditions to HpParamCache, which Init reads when the dialog is next
    /// created.
    /// </summary>
    protected override void CbSaveConditions()
    {
        HpParamCache.s_OUTWORK_FILTER = mbrFilter;
        HpParamCache.s_OUTWORK_UNIT_FILTER = mbrUnitFilter;
        HpParamCache.s_OUTWORK_SORT = mbrSort;
        HpParamCache.s_OUTWORK_ORDER = mbrOrder;

        return;
    }

    /// <summary>
    /// Defaults: filter 1, unit filter 1 (only "all units"), sort 4, order 1. InitConditions then
    /// redraws every toggle to match.
    /// </summary>
    protected override void CbReset()
    {
        //フィルター条件とソートをデフォルトに戻す
        mbrFilter = 1;
        mbrUnitFilter = 1;
        mbrSort = 4;
        mbrOrder = 1;

        InitConditions();
    }

    protected override void SetEvents()
    {
        for (int unitsIndex = 0; unitsIndex < mbrUnitFilterButtonList.Count; ++unitsIndex)
        {
            // Copies the loop variable because C# for-loops share one variable across iterations.
            // Without the copy, every lambda would see the final Count.
            int sIndex = unitsIndex;
            this.mbrUnitFilterButtonList[unitsIndex].OnClickUp(() =>
            {
                CbUnitFilterButtonClickUp(sIndex);
            });
        }

        // The base class binds the filter, sort and order buttons that were registered through
        // AddFilterButton, AddSortButton and AddOrderButton.
        base.SetEvents();
        return;
    }

    /// <summary>
    /// ユニットフィルタボタン追加
    /// </summary>
    /// <param name="pButton"></param>
    private void AddUnitFilterButton(HpButtonEX pButton)
    {
        this.mbrUnitFilterButtonList.Add(pButton);
    }

    /// <summary>
    /// ユニットフィルターボタンをクリック
    /// </summary>
    /// <param name="sIndex"></param>
    private void CbUnitFilterButtonClickUp(int sIndex)
    {
        int num = 1 << sIndex;
        if (num == 1)
        {
            this.mbrUnitFilter = 1;
            for (int i = 0; i < this.mbrUnitFilterButtonList.Count; i++)
            {
                this.mbrUnitFilterButtonList[i].SwitchToggle(i == 0);
            }
        }
        else
        {
            this.mbrUnitFilter &= ~1;
            this.mbrUnitFilterButtonList[0].SwitchToggle(false);
            if (num == (this.mbrUnitFilter & num))
            {
                this.mbrUnitFilter &= ~num;
                this.mbrUnitFilterButtonList[sIndex].SwitchToggle(false);
            }
            else
            {
                this.mbrUnitFilter |= num;
                this.mbrUnitFilterButtonList[sIndex].SwitchToggle(true);
            }
            if (this.mbrUnitFilter == 0)
            {
                this.mbrUnitFilter = 1;
                this.mbrUnitFilterButtonList[0].SwitchToggle(true);
            }
        }
    }

    /// <summary>
    /// 表示条件を初期化
    /// </summary>
    private void InitConditions()
    {
        // Each button is toggled on exactly when its bit is set. For example, mask 6 turns on
        // buttons 1 and 2 and turns off all others.
        for (int unitItr = 0; unitItr < this.mbrUnitFilterButtonList.Count; unitItr++)
        {
            int target = 1 << unitItr;
            bool flag = 0 < (this.mbrUnitFilter & target);
            this.mbrUnitFilterButtonList[unitItr].SwitchToggle(flag);
        }

        //データの復元
        InitConditions(mbrFilter, mbrSort, mbrOrder);
    }
    /// <summary>
    /// Only forwards to the base implementation.
    /// </summary>
    private void CheckInitObjects()
    {
        base.CheckInitObjects();
    }

}
