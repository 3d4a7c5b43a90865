/*
 * Builds a scrollable list on a Unity ScrollRect and drives it each frame. Create sizes and
 * positions the content RectTransform along the scroll axis, then adds a child group that clones
 * the template item. Update eases the content toward the nearest item slot once the mouse is
 * released, and can hand the list's world-space bounds to every item. Awake must run first,
 * because it records the ScrollRect deceleration that is restored when snapping turns off. Start
 * caches the RectTransform that the world-bounds queries need, so those queries yield zero vectors
 * before Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;

public class HpScrollList : MonoBehaviour {
    //* Should I create contents in scroll rect at first awake
    public bool autoCreateOnStart;

    public ScrollRect theScrollRect;
    /// <summary>
    /// Template item. Its widthX or heightY plus spacePerItem gives the stride of one slot. Create
    /// reads it without a null check, so it must be assigned before Create runs.
    /// </summary>
    public HpScrollItem itemToClone;

    /// <summary>
    /// Number of items the group creates. It also sets the content length and is the upper clamp
    /// for snap indices.
    /// </summary>
    public int itemNumPerGroup = 1;
    /// <summary>
    /// Gap after each item along the scroll axis. For example, heightY 100 and spacing 2 give a
    /// stride of 102.
    /// </summary>
    public float spacePerItem = 2.0f;

    [SerializeField]
    public bool isSnapItem;  

    /// <summary>
    /// When true, each frame every item gets the list bounds, the orientation and activePageNum
    /// through ProcessActiveControl.
    /// </summary>
    public bool useActiveControl;
    public int activePageNum = 1;

    protected GameObject mbrScrollContent;

    protected HpScrollGroup mbrMainGroup;
    /// <summary>
    /// Reused by GetWorldSpaceAABB so the per-frame bounds query does not allocate.
    /// </summary>
    private Vector3[] cache_AABBVerts = new Vector3[4];

    /// <summary>
    /// Last deceleration rate seen while snapping was off. UpdateSnaps restores it after snapping
    /// is switched off.
    /// </summary>
    private float mbrInitDecelerate;
    /// <summary>
    /// isSnapItem from the previous frame, used to detect the frame where snapping turns off.
    /// </summary>
    private bool mbrIsPrevSnap;

    private RectTransform cache_ThisRectTransform;

    public void Awake()
    {
        if (theScrollRect != null)
        {
            // Captured before snapping can zero it.
            mbrInitDecelerate = theScrollRect.decelerationRate;
        }        
    }

    public virtual void Start()
    {
        cache_ThisRectTransform = transform.GetComponent<RectTransform>();

        if (autoCreateOnStart)
        {
            Create();
        }
    }

    public virtual void Update()
    {
        UpdateSnaps();

        UpdateActiveItems();
    }

    public void Destroy()
    {
        if (mbrMainGroup != null)
        {
            mbrMainGroup.DestroySelf();
        }
    }

    public virtual void Create(int sInitialIndex = 0)
    {
        // Calls DestroySelf on any existing group before a new one is built.
        Destroy();

        if (theScrollRect != null)
        {
            // Forces clamped movement on the ScrollRect.
            theScrollRect.movementType = ScrollRect.MovementType.Clamped;
            mbrScrollContent = theScrollRect.content.gameObject;

            HpScrollGroup.eSCROLLTYPE eType = HpScrollGroup.eSCROLLTYPE.VERTICAL;

            // If both axes are enabled, the horizontal layout is chosen.
            if (theScrollRect.horizontal == true)
            {
                eType = HpScrollGroup.eSCROLLTYPE.HORIZONTAL;
            }

            if (theScrollRect.content != null)
            {
                if (eType == HpScrollGroup.eSCROLLTYPE.VERTICAL)
                {
                    // Top-center pivot, so content height extends downward from its top edge.
                    theScrollRect.content.pivot = new Vector2(0.5f, 1.0f);

                    Vector2 svCanvasSize = ComputeWidthHeightOfScrollView();

                    // Example: 10 items, heightY 100, spacing 2 give a content height of 1020.
                    // Subclasses change the count through GetCreateItemCount.
                    float fContentHeight = GetCreateItemCount() * (itemToClone.heightY + spacePerItem);

                    theScrollRect.content.sizeDelta = new Vector2(svCanvasSize.x, fContentHeight);

                    // Offset is stride times start index plus half the view height. Example: index
                    // 3, stride 102, view 600 give y = 306 + 300 = 606. ProcessEX_Snap uses the
                    // same offset.
                    Vector3 vPos = new Vector3((float)0, (itemToClone.heightY + spacePerItem) * sInitialIndex + (svCanvasSize.y / 2.0f), 0);
                    theScrollRect.content.transform.localPosition = vPos;

                }
                else if (eType == HpScrollGroup.eSCROLLTYPE.HORIZONTAL)
                {
                    // Left-middle pivot, so content width extends rightward.
                    theScrollRect.content.pivot = new Vector2(0.0f, 0.5f);

                    Vector2 svCanvasSize = ComputeWidthHeightOfScrollView();

                    float fContentWidth = GetCreateItemCount() * (itemToClone.widthX + spacePerItem);

                    theScrollRect.content.sizeDelta = new Vector2(fContentWidth, svCanvasSize.y);

                    // Moves content left. Example: index 3, stride 102, view width 800 give x =
                    // -306 - 400 = -706.
                    Vector3 vPos = new Vector3(-(itemToClone.widthX + spacePerItem) * sInitialIndex - (svCanvasSize.x / 2.0f), (float)0, (float)0);
                    theScrollRect.content.transform.localPosition = vPos;
                }
            }


            CreateScrollGroup(eType);

        }
        else{
            Debug.LogError("[ScrollList] <" + transform.name + "> theScrollRect is NULL!!");
        }


    }

    /// <summary>
    /// Returns the ScrollRect's local-space extent as the max corner minus the min corner. Returns
    /// (0,0) when there is no ScrollRect.
    /// </summary>
    protected Vector2 ComputeWidthHeightOfScrollView()
    {
        Vector2 svRet = new Vector2();

        if (theScrollRect != null)
        {
            RectTransform r = theScrollRect.GetComponent<RectTransform>();
            Vector3[] v = new Vector3[4];
            r.GetLocalCorners(v);

            Vector3 vMinPos = v[0], vMaxPos = v[0];

            // Find AABB
            for (int i = 1; i < v.Length; ++i)
            {
                if (vMinPos.x > v[i].x)
                    vMinPos.x = v[i].x;
                if (vMinPos.y > v[i].y)
                    vMinPos.y = v[i].y;
                if (vMinPos.z > v[i].z)
                    vMinPos.z = v[i].z;

                if (vMaxPos.x < v[i].x)
                    vMaxPos.x = v[i].x;
                if (vMaxPos.y < v[i].y)
                    vMaxPos.y = v[i].y;
                if (vMaxPos.z < v[i].z)
                    vMaxPos.z = v[i].z;
            }

            svRet = vMaxPos - vMinPos;
        }


        return svRet;
    }

    /// <summary>
    /// While snapping, deceleration is forced to 0 every frame so inertia does not fight the
    /// easing. While not snapping, the saved rate is restored only on the frame snapping turns off.
    /// After that it follows any outside change, so a later restore uses the latest value.
    /// </summary>
    protected virtual void UpdateSnaps()
    {
        if (isSnapItem == true)
        {
            theScrollRect.decelerationRate = 0.0f;
    
            ProcessEX_Snap();
        }
        else
        {
            if (mbrIsPrevSnap != isSnapItem)
            {
                theScrollRect.decelerationRate = mbrInitDecelerate;
            }

            if (mbrInitDecelerate != theScrollRect.decelerationRate)
            {
              mbrInitDecelerate = theScrollRect.decelerationRate;
            }  
        }

        mbrIsPrevSnap = isSnapItem;
    }

    // Create Scroll Group
    protected virtual void CreateScrollGroup(HpScrollGroup.eSCROLLTYPE eScrollType)
    {
        // Group object sits under the content at local origin with unit scale, so item positions
        // are relative to the content.
        GameObject mainGameObj = new GameObject();
        mainGameObj.AddComponent<RectTransform>();
        mainGameObj.transform.SetParent(mbrScrollContent.transform); 
        mainGameObj.transform.name = "Group_0 <MAIN>";
        mainGameObj.transform.localPosition = Vector3.zero;
        mainGameObj.transform.localScale = Vector3.one;

        mbrMainGroup = mainGameObj.AddComponent<HpScrollGroup>();
        mbrMainGroup.itemToClone = itemToClone;
        mbrMainGroup.CreateListItems(itemNumPerGroup, eScrollType, spacePerItem);
    }

    /// <summary>
    /// Item count used to size the content. The default is itemNumPerGroup.
    /// </summary>
    protected virtual int GetCreateItemCount()
    {
        return itemNumPerGroup;
    }
    /// <summary>
    /// With a canvas worldCamera, converts the screen mouse position to world space at this
    /// object's depth from the camera. Without a camera it returns raw screen pixels. A null canvas
    /// logs an error and also returns screen pixels.
    /// </summary>
    private Vector3 GetMousePosInCanvasSpace(Canvas pCanvas)
    {
        Vector3 vMouse = Input.mousePosition;

        if (pCanvas != null)
        {
            Camera                  mainCam = pCanvas.worldCamera;

            if (mainCam != null)
            {
                Vector3 camPos = mainCam.transform.position;
                vMouse.z = transform.position.z - camPos.z;
                vMouse = mainCam.ScreenToWorldPoint(vMouse);
            }
        }
        else
        {
            Debug.LogError("[HpCenteredList] canvas is NULL!!");
        }

        return vMouse;
    }

    /// <summary>
    /// Min/max of the four world corners on x and y. The z of both results is the first corner's z.
    /// Without the Start cache, both results stay zero.
    /// </summary>
    protected void GetWorldSpaceAABB(out Vector3 vMinArea, out Vector3 vMaxArea)
    {
        vMinArea = new Vector3();
        vMaxArea = new Vector3();

        if (cache_ThisRectTransform != null)
        {
            cache_ThisRectTransform.GetWorldCorners(cache_AABBVerts);

            vMinArea = cache_AABBVerts[0];
            vMaxArea = cache_AABBVerts[0];

            for (int i = 1; i < cache_AABBVerts.Length; ++i)
            {
                if (vMinArea.x > cache_AABBVerts[i].x)
                {
                    vMinArea.x = cache_AABBVerts[i].x;
                }
                if (vMinArea.y > cache_AABBVerts[i].y)
                {
                    vMinArea.y = cache_AABBVerts[i].y;
                }

                if (vMaxArea.x < cache_AABBVerts[i].x)
                {
                    vMaxArea.x = cache_AABBVerts[i].x;
                }
                if (vMaxArea.y < cache_AABBVerts[i].y)
                {
                    vMaxArea.y = cache_AABBVerts[i].y;
                }
            }
        }
    }

    /// <summary>
    /// Sums squared per-axis distances from the mouse point to the box. A point inside on an axis
    /// adds nothing. Returns true when the total is within 0.001 squared, which means inside or on
    /// the edge.
    /// </summary>
    private bool CollideWithMouse(Canvas pCanvas)
    {
        Vector3 pMousePos = GetMousePosInCanvasSpace(pCanvas);

        Vector3 vMinArea = new Vector3(), vMaxArea = new Vector3();

        GetWorldSpaceAABB(out vMinArea, out vMaxArea);

        float fDist = 0.001f; // 0.001f is a magic number
        float fSqrvDist = 0.0f;

        if (pMousePos.x < vMinArea.x)
        {
            fSqrvDist += (pMousePos.x - vMinArea.x) * (pMousePos.x - vMinArea.x);
        }
        else if (pMousePos.x > vMaxArea.x)
        {
            fSqrvDist += (pMousePos.x - vMaxArea.x) * (pMousePos.x - vMaxArea.x);
        }

        if (pMousePos.y < vMinArea.y)
        {
            fSqrvDist += (pMousePos.y - vMinArea.y) * (pMousePos.y - vMinArea.y);
        }
        else if (pMousePos.y > vMaxArea.y)
        {
            fSqrvDist += (pMousePos.y - vMaxArea.y) * (pMousePos.y - vMaxArea.y);
        }

        if (pMousePos.z < vMinArea.z)
        {
            fSqrvDist += (pMousePos.z - vMinArea.z) * (pMousePos.z - vMinArea.z);
        }
        else if (pMousePos.x > vMaxArea.x)
        {
            fSqrvDist += (pMousePos.z - vMaxArea.z) * (pMousePos.z - vMaxArea.z);
        }


        if (fSqrvDist <= fDist * fDist)
            return true;

        return false;
    }

    /// <summary>
    /// Moves halfway to the target on each call. Example: from 600 toward 606 it goes 603, then
    /// 604.5. When the gap before the move is at most 0.001, it lands exactly on the target.
    /// </summary>
    private float InterpValue(float fValNow, float fValDest)
    {
        float fRet = fValNow;
        float fDiff = fValDest - fRet;
        fRet += fDiff * 0.5f;

        if (Mathf.Abs(fDiff) <= 0.001f)
        {
            fRet = fValDest;
        }

        return fRet;
    } 

    /// <summary>
    /// Returns the entry nearest to fPosNow. Strict comparison keeps the earlier entry on ties. An
    /// empty array returns fPosNow.
    /// </summary>
    private float ComputeClosestPoint(float[] pDestinationPoints, float fPosNow)
    {
        float      fClosestDist = float.MaxValue;
        float      fClosestPos = fPosNow;

        for (int i = 0; i < pDestinationPoints.Length; ++i)
        {
            float   DiffDist = Mathf.Abs(pDestinationPoints[i] - fPosNow);
            if (fClosestDist > DiffDist)
            {
                fClosestDist = DiffDist;
                fClosestPos = pDestinationPoints[i];
            }
        }

        return fClosestPos;
    }

    /// <summary>
    /// Width and height of the ScrollRect's local rectangle, taken from GetScrollableArea.
    /// </summary>
    private Vector2 GetScrollRectWH()
    {
        Vector2 svRet = new Vector2();

        Vector2 minArea = new Vector2();
        Vector2 maxArea = new Vector2();

        GetScrollableArea(out minArea, out maxArea);

        svRet.x = maxArea.x - minArea.x;
        svRet.y = maxArea.y - minArea.y;

        return svRet;
    }

    // Snap when compulsively scrolling
    private void ProcessEX_Snap()
    {
        // Snapping needs the template's stride, so it stops without it.
        if (itemToClone == null)
        {
            Debug.LogError("[ScrollLooper] <" + transform.name + "> Can't process SNAP!! itemToClone is NULL!! ");

            return;
        }

        // No easing while the left button is held, so a drag is never pulled. Nothing happens
        // before a group exists.
        if (Input.GetMouseButton(0) == true || mbrMainGroup == null)
        {
            return;
        }

        HpScrollGroup.eSCROLLTYPE eScrollType = mbrMainGroup.GetScrollType();

        // Half the view size, matching the half-view offset Create applied.
        Vector2 svScrollRectWH = GetScrollRectWH() * 0.5f;

        Vector3 TargetPos = mbrScrollContent.transform.localPosition;

        Vector2 svSingleItemWH = new Vector2(itemToClone.widthX + spacePerItem, itemToClone.heightY + spacePerItem);

        Vector2 svItemAreaWH = mbrMainGroup.GetWidthHeight();

        if (eScrollType == HpScrollGroup.eSCROLLTYPE.VERTICAL)
        {
            // Integer division truncates. Example: view 600 (half 300), stride 102, content y 660
            // give (int)360 / 102 = 3. The neighbours 2 and 4 are also tried, because truncation
            // can pick the lower slot.
            int iDestIndex = (int)(TargetPos.y - svScrollRectWH.y) / (int)(svSingleItemWH.y);

            int iDestNextIndex = iDestIndex - 1;
            int iDestPrevIndex = iDestIndex + 1;

            float fItemAreaHeight = svItemAreaWH.y - svScrollRectWH.y;


            // Out of bound
            if (TargetPos.y + svScrollRectWH.y < svScrollRectWH.y)
            {
                return;
            }
            else if (TargetPos.y > fItemAreaHeight)
            {
                return;
            }


            // Compare Actual Index Using Number of Items
            iDestIndex = Mathf.Clamp(iDestIndex, 0, itemNumPerGroup);
            iDestNextIndex = Mathf.Clamp(iDestNextIndex, 0, itemNumPerGroup);
            iDestPrevIndex = Mathf.Clamp(iDestPrevIndex, 0, itemNumPerGroup);

            // Slot y positions use Create's formula. Continuing the example, indices 3, 2, 4 give
            // 606, 504, 708. The closest to 660 is 708 (distance 48 against 54).
            float fDest = (iDestIndex * svSingleItemWH.y) + svScrollRectWH.y;
            float fDestNext = (iDestNextIndex * svSingleItemWH.y) + svScrollRectWH.y;
            float fDestPrev = (iDestPrevIndex * svSingleItemWH.y) + svScrollRectWH.y;

            float[] fDestList = { fDest, fDestNext, fDestPrev };

            fDest = ComputeClosestPoint(fDestList, TargetPos.y);

            // Only writes the position while unsettled. InterpValue's exact landing makes the
            // equality reachable.
            if (TargetPos.y != fDest)
            {
                TargetPos.y = InterpValue(TargetPos.y, fDest);
                mbrScrollContent.transform.localPosition = TargetPos;
            }

        }
        else if (eScrollType == HpScrollGroup.eSCROLLTYPE.HORIZONTAL)
        {
            // Horizontal content moves to negative x, so the quotient is negated. Example: x -706,
            // half width 400, stride 102 give -306 / 102 = -3, then index 3.
            int iDestIndex = (int)(TargetPos.x + svScrollRectWH.x) / (int)(svSingleItemWH.x);
            iDestIndex *= -1;

            int iDestNextIndex = iDestIndex - 1;
            int iDestPrevIndex = iDestIndex + 1;

            // Scrollable travel: total item width minus half the view.
            float fItemAreaWidth = svItemAreaWH.x - svScrollRectWH.x;

            // Out of bound
            if (TargetPos.x + svScrollRectWH.x > svScrollRectWH.x)
            {
                return;
            }
            else if (TargetPos.x < -fItemAreaWidth)
            {
                return;
            }

            // Compare Actual Index Using Number of Items
            iDestIndex = Mathf.Clamp(iDestIndex, 0, itemNumPerGroup);
            iDestNextIndex = Mathf.Clamp(iDestNextIndex, 0, itemNumPerGroup);
            iDestPrevIndex = Mathf.Clamp(iDestPrevIndex, 0, itemNumPerGroup);

            // Mirrors Create's horizontal offset. Indices 3, 2, 4 give -706, -604, -808.
            float fDest = -((float)iDestIndex * svSingleItemWH.x) - svScrollRectWH.x;
            float fDestNext = -((float)iDestNextIndex * svSingleItemWH.x) - svScrollRectWH.x;
            float fDestPrev = -((float)iDestPrevIndex * svSingleItemWH.x) - svScrollRectWH.x;

            float[] fDestList = { fDest, fDestNext, fDestPrev };

            fDest = ComputeClosestPoint(fDestList, TargetPos.x);

            if (TargetPos.x != fDest)
            {
                TargetPos.x = InterpValue(TargetPos.x, fDest);
                mbrScrollContent.transform.localPosition = TargetPos;
            }
        }

    }


    /// <summary>
    /// Skipped when active control is off or no group exists. Bounds are world-space and stay zero
    /// before Start.
    /// </summary>
    protected void UpdateActiveItems()
    {
        if (useActiveControl == false || mbrMainGroup == null)
        {
            return;
        }

        Vector3 vMinArea, vMaxArea;
        GetWorldSpaceAABB(out vMinArea, out vMaxArea);


        HpScrollGroup.eSCROLLTYPE eScrollType = mbrMainGroup.GetScrollType();

        List<HpScrollItem> pItems = mbrMainGroup.GetItemList();

        for (int i = 0; i < pItems.Count; ++i)
        {
            pItems[i].ProcessActiveControl(
                                            vMinArea, vMaxArea, (eScrollType == HpScrollGroup.eSCROLLTYPE.HORIZONTAL), activePageNum);
        }
    }

    /// <summary>
    /// Local-space min/max corners of the ScrollRect on x and y. Both results stay zero without a
    /// ScrollRect.
    /// </summary>
    public void GetScrollableArea(out Vector2 vMinArea, out Vector2 vMaxArea)
    {
        vMinArea = new Vector2();
        vMaxArea = new Vector2();

        if (theScrollRect != null)
        {
            RectTransform rT = theScrollRect.GetComponent<RectTransform>();
            Vector3[] v = new Vector3[4];
            rT.GetLocalCorners(v);

            vMinArea = v[0];
            vMaxArea = v[0];

            // Find AABB
            for (int i = 1; i < v.Length; ++i)
            {
                if (vMinArea.x > v[i].x)
                    vMinArea.x = v[i].x;
                if (vMinArea.y > v[i].y)
                    vMinArea.y = v[i].y;

                if (vMaxArea.x < v[i].x)
                    vMaxArea.x = v[i].x;
                if (vMaxArea.y < v[i].y)
                    vMaxArea.y = v[i].y;
            }
        }

    }

    /// <summary>
    /// Logs an error and returns null until Create has built the group.
    /// </summary>
    public List<HpScrollItem> GetScrollItems()
    {
        if (mbrMainGroup != null)
        {
            return mbrMainGroup.GetItemList();
        }
        else
        {
            Debug.LogError("[HpScrollItem] mbrMainGroup is NULL!!");
        }

        return null;
    }

    //! Usage of collide function 
    //!    In UI Event, bool isCollided = pList.IsMouseInsideScrollableArea(pCanvas);
    public bool IsMouseInsideScrollableArea(Canvas pCanvas)
    {
        // The mouse point becomes world space only when the canvas has a worldCamera. Otherwise
        // raw screen pixels are compared with world-space bounds.
        return CollideWithMouse(pCanvas);
    }
}
