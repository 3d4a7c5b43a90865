using UnityEngine;

public class HpDialogFriendSelectSort : HpDialogSortBase
{
    protected const string c_LOG_HEADER = "[HpDialogFriendSelectSort] ";

    #region Inspector
    // 絞り込み
    [SerializeField]
    private HpButtonEX buttonFilterAllType;
    [SerializeField]
    private HpButtonEX buttonFiletrBest;
    [SerializeField]
    private HpButtonEX buttonFilterGood;
    [SerializeField]
    private HpButtonEX buttonFilterFriend;
    [SerializeField]
    private HpButtonEX buttonFilterHelper;
    [SerializeField]
    private HpButtonEX buttonFilterSSR;
    [SerializeField]
    private HpButtonEX buttonFilterSR;
    [SerializeField]
    private HpButtonEX buttonFilterR;
    [SerializeField]
    private HpButtonEX buttonFilterN;

    // ソート
    [SerializeField]
    private HpButtonEX buttonSortTotal;
    [SerializeField]
    private HpButtonEX buttonSortRarity;
    [SerializeField]
    private HpButtonEX buttonSortCondition;
    [SerializeField]
    private HpButtonEX buttonSortFan;

    [SerializeField]
    private HpButtonEX buttonSortIdleID;

    // 表示順
    [SerializeField]
    private HpButtonEX buttonOrderAsc;
    [SerializeField]
    private HpButtonEX buttonOrderDesc;
    #endregion Inspector

    #region Static Accessor
    public static HpDialogFriendSelectSort I = null;
    #endregion Static Accessor

    public void Awake()
    {
        HpDialogFriendSelectSort.I      = this;
    }

    public void OnDestroy()
    {
        HpDialogFriendSelectSort.I      = null;
    }

    // Use this for initialization
    void Start()
    {
        Init();
    }

    /// <summary>
    /// Declared with new, so it hides the base Init; code calling Init through an HpDialogSortBase
    /// reference runs the base version instead.
    /// </summary>
    public new void Init()
    {
        CheckInitObjects();

        // All buttons are added before SetEvents and InitConditions are called; new buttons belong
        // above those calls.
        this.AddFilterButton(this.buttonFilterAllType);
        this.AddFilterButton(this.buttonFiletrBest);
        this.AddFilterButton(this.buttonFilterGood);
        this.AddFilterButton(this.buttonFilterFriend);
        this.AddFilterButton(this.buttonFilterHelper);
        this.AddFilterButton(this.buttonFilterSSR);
        this.AddFilterButton(this.buttonFilterSR);
        this.AddFilterButton(this.buttonFilterR);
        this.AddFilterButton(this.buttonFilterN);

        this.AddSortButton(this.buttonSortTotal);
        this.AddSortButton(this.buttonSortRarity);
        this.AddSortButton(this.buttonSortCondition);
        this.AddSortButton(this.buttonSortFan);
        this.AddSortButton(this.buttonSortIdleID);

        this.AddOrderButton(this.buttonOrderAsc);
        this.AddOrderButton(this.buttonOrderDesc);

        this.SetEvents();
        // The previous filter, sort and order are restored from static cache fields, which keep
        // their values for as long as the process runs.
        this.mbrFilter          = HpParamCache.s_FRIEND_SELECT_FILTER;
        this.mbrSort            = HpParamCache.s_FRIEND_SELECT_SORT;
        this.mbrOrder           = HpParamCache.s_FRIEND_SELECT_ORDER;

        // Passes the restored conditions back to the base class.
        this.InitConditions(this.mbrFilter, this.mbrSort, this.mbrOrder);
    }

    /// <summary>
    /// 条件条項を記録しているキャッシュに、現在の設定を保存します
    /// </summary>
    protected override void CbSaveConditions()
    {
        // The reverse of the restore in Init; the base class decides when this is called.
        HpParamCache.s_FRIEND_SELECT_FILTER     = this.mbrFilter;
        HpParamCache.s_FRIEND_SELECT_SORT       = this.mbrSort;
        HpParamCache.s_FRIEND_SELECT_ORDER      = this.mbrOrder;
    }

    /// <summary>
    /// Hides the base method but only forwards to it.
    /// </summary>
    private new void CheckInitObjects()
    {
        base.CheckInitObjects();
    }
}
