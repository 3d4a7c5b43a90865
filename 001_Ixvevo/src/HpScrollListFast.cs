using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// Builds only a pool of items and leaves reuse to each HpScrollItemFast when the scroll value
/// changes. The content is still sized for every item.
/// </summary>
public class HpScrollListFast : HpScrollList
{
    // 위와 아래에 추가되는 한 칸은 전부 다 그려야 한다. 고정
    protected const int c_ONE_OUTSIDE_NUM = 1;

    // 오브젝트 풀링 개수 | Object Pooling number
    [SerializeField]
    protected int itemPoolingNum = 8;
    /// <summary>
    /// Pool size actually built, never more than itemNumPerGroup.
    /// </summary>
    protected int finalItemPoolingNum;

    // 초기 활성화 시킬 아이템 개수 (반복하기 시작하는 지점)
    // Initial item to Activation 
    protected int mbrInitialIndex;

    /// <summary>
    /// Previous ScrollRect value, used to hand each item a scroll delta rather than an absolute
    /// value.
    /// </summary>
    protected Vector2 prevScrollValue = Vector2.zero;

    public override void Start()
    {
        base.Start();

        // theScrollRect must be assigned before Start, or this throws.
        theScrollRect.onValueChanged.AddListener(cbScrollValueChanged);
    }

    /// <summary>
    /// Skips per-frame active control; pooling runs only from the scroll callback.
    /// </summary>
    public override void Update()
    {
        UpdateSnaps();
    }

    public override void Create(int sInitialIndex = 0)
    {
        // Must run before base.Create, because CreateScrollGroup reads mbrInitialIndex.
        SetInitialIndex(sInitialIndex);

        base.Create(sInitialIndex);
    }

    // Create Scroll Group
    protected override void CreateScrollGroup(HpScrollGroup.eSCROLLTYPE eScrollType)
    {
        GameObject mainGameObj = new GameObject();
        mainGameObj.AddComponent<RectTransform>();
        mainGameObj.transform.SetParent(mbrScrollContent.transform);
        mainGameObj.transform.name = "Group_0 <MAIN>";
        mainGameObj.transform.localPosition = Vector3.zero;
        mainGameObj.transform.localScale = Vector3.one;

        // 넘어가는 아이템 개수를 총 아이템 개수만큼으로 조정.
        // Adjust the number of items exceeding the total number of items.
        int pAdjustPoolingNumber = Mathf.Max(0, itemNumPerGroup - itemPoolingNum);
        if (mbrInitialIndex >= pAdjustPoolingNumber)
        {
            mbrInitialIndex = pAdjustPoolingNumber;
        }
        else if (mbrInitialIndex > 0)
        {
            // A start index above zero moves back one, and the pool grows by one to cover the slot
            // before it. This changes itemPoolingNum on every such Create.
            mbrInitialIndex--;
            itemPoolingNum++;
        }

        HpScrollGroupFast group = mainGameObj.AddComponent<HpScrollGroupFast>();
        group.itemToClone = itemToClone;
        group.Init(mbrInitialIndex);

        // 초기 생성 개수는 전체 개수 이상이 될 수 없음.
        // Initial number of creation can not be more than the total number
        finalItemPoolingNum = itemPoolingNum > itemNumPerGroup ? itemNumPerGroup : itemPoolingNum;
        group.CreateListItems(finalItemPoolingNum, eScrollType, spacePerItem);

        mbrMainGroup = group;
    }

    protected virtual void SetInitialIndex(int sInitialIndex)
    {
        // Keeps the pool window inside the list; it is zero when the pool covers everything.
        mbrInitialIndex = Mathf.Clamp(sInitialIndex, 0, Mathf.Max(itemNumPerGroup - itemPoolingNum, 0));
    }

    /// <summary>
    /// Items are only repositioned when useActiveControl is on. The delta is taken from the
    /// ScrollRect's normalized value.
    /// </summary>
    protected virtual void cbScrollValueChanged(Vector2 value)
    {
        if (useActiveControl == false || mbrMainGroup == null)
        {
            return;
        }

        Vector3 vMinArea, vMaxArea;
        GetWorldSpaceAABB(out vMinArea, out vMaxArea);


        HpScrollGroup.eSCROLLTYPE eScrollType = mbrMainGroup.GetScrollType();

        HpScrollListFast_ChangedInfo Info = new HpScrollListFast_ChangedInfo
        {
            vViewAreaMin = vMinArea,
            vViewAreaMax = vMaxArea,
            isHorizontal = (eScrollType == HpScrollGroup.eSCROLLTYPE.HORIZONTAL),
            sPageNum = activePageNum,

            itemPoolingNum = finalItemPoolingNum,
            itemNum = itemNumPerGroup,

            spacePerItem = spacePerItem,
            scrollDelta = value - prevScrollValue
        };

        List<HpScrollItem> pItems = mbrMainGroup.GetItemList();

        for (int i = 0; i < pItems.Count; ++i)
        {
            (pItems[i] as HpScrollItemFast).ProcessPoolingControl(Info);
        }

        // Updated only after the items run, so each item sees the same delta.
        prevScrollValue = value;
    }
}

/// <summary>
/// Per-change snapshot passed by value to every pooled item.
/// </summary>
public struct HpScrollListFast_ChangedInfo
{
    public Vector3 vViewAreaMin;
    public Vector3 vViewAreaMax;
    public bool isHorizontal;
    public int sPageNum;

    public int itemPoolingNum;

    public int itemNum;

    public float spacePerItem;

    public Vector2 scrollDelta;
}
