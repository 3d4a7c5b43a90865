using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Loops a ScrollRect by cloning one main group of items on both sides and shifting the content
/// back by one group width or height whenever it drifts past a group, so the view never runs out of
/// items.
/// </summary>
public class HpScrollLoop : MonoBehaviour 
{
  #region Serialized Fields

  [SerializeField]
  public int       itemNumPerGroup             = 1;

  [SerializeField]
  public float     spacePerItem                = 2.0f;

  [SerializeField]
  public bool      autoCreateOnStart           = false;

  [SerializeField]
  public ScrollRect theScrollRect              = null;

  [SerializeField]
  public HpScrollItem itemToClone              = null;

  [SerializeField]
  public bool      isSnapItem                  = false;

  [SerializeField]
  public bool      useActiveControl            = false;

  [SerializeField]
  public int       activePageNum               = 1;

  #endregion

  #region Private Variables

  GameObject mbrScrollContent                  = null;

  HpScrollGroup mbrMainGroup                   = null;

  /// <summary>
  /// Deceleration rate set in the inspector, kept so it can be restored when snapping is turned
  /// off, because snapping forces it to zero.
  /// </summary>
  float mbrInitDecelerate                      = 0;

  Vector3[] cache_AABBVerts                    = new Vector3[4];

  Vector3[] cache_AreaVerts                    = new Vector3[4];

  /// <summary>
  /// Three snap candidates per frame: the current slot, the one below and the one above, reused to
  /// avoid allocating each frame.
  /// </summary>
  float[] cache_Dests                          = new float[3];

  /// <summary>
  /// Snap flag from the previous frame, used to notice the frame where snapping is switched off.
  /// </summary>
  bool mbrIsPrevSnap                           = false;

  RectTransform cache_ThisRectTransform        = null;

  RectTransform cache_ScrollRectTransform      = null;

  bool mbrMoveFlag                             = false;

  float mbrMoveDuration                        = 0.0f;
  float mbrMoveTime                            = 0.0f;
  /// <summary>
  /// Eased progress reached on the last frame; each frame moves only by the difference, so the
  /// total move adds up to exactly one item step.
  /// </summary>
  float mbrMoveRatePrev                        = 0;

  float mbrMoveEase                            = 2.0f;
  bool  mbrMoveNext                            = false;

  /// <summary>
  /// Main group first, then the negative-side clones, then the positive-side clones, in creation
  /// order rather than hierarchy order.
  /// </summary>
  List<HpScrollGroup> mbrCacheGroup            = new List<HpScrollGroup>();
  #endregion

  #region Public Methods

  public void Awake()
  {
    // Read in Awake so the value is captured before Update can zero it for snapping.
    if( theScrollRect != null )
    {
      mbrInitDecelerate = theScrollRect.decelerationRate;
    }
  }

  /// <summary>
  /// HpScrollLoop을 처음으로 호출합니다.
  /// </summary>
  public void Start()
  {
    cache_ThisRectTransform = transform.GetComponent<RectTransform>();

    if( theScrollRect != null )
    {
      cache_ScrollRectTransform = theScrollRect.GetComponent<RectTransform>();
    }

    if( autoCreateOnStart )
    {
      Create();
    }
  }

  /// <summary>
  /// HpScrollLoop을 매 프레임 갱신합니다.
  /// </summary>
  public void Update()
  {
    // Nothing to loop until Create has run and set both the content and the main group.
    if( mbrScrollContent == null || mbrMainGroup == null )
      return;

    // ref: http://forum.unity3d.com/threads/infinite-scrolling-in-ui.435641/
    ProcessEX_Move();

    Vector2 pGroupWidthHeight      = mbrMainGroup.GetWidthHeight();
    HpScrollGroup.eSCROLLTYPE pType      = mbrMainGroup.GetScrollType();
    Vector3 vScrollContentLocalPos = mbrScrollContent.transform.localPosition;

    // Content is kept within plus or minus one group size; since identical clones sit one group
    // apart, jumping by exactly one group size leaves the view looking unchanged. Example: group
    // height 300 and content y 310 becomes 10.
    if( pType == HpScrollGroup.eSCROLLTYPE.VERTICAL )
    {
      if( vScrollContentLocalPos.y > (pGroupWidthHeight.y) )
      {
        vScrollContentLocalPos.y = vScrollContentLocalPos.y - (pGroupWidthHeight.y);
        mbrScrollContent.transform.localPosition = vScrollContentLocalPos;
      }

      if( vScrollContentLocalPos.y < (-pGroupWidthHeight.y) )
      {
        vScrollContentLocalPos.y = vScrollContentLocalPos.y + (pGroupWidthHeight.y);
        mbrScrollContent.transform.localPosition = vScrollContentLocalPos;
      }
    }
    else if( pType == HpScrollGroup.eSCROLLTYPE.HORIZONTAL )
    {
      if( vScrollContentLocalPos.x < (-pGroupWidthHeight.x) )
      {
        vScrollContentLocalPos.x = vScrollContentLocalPos.x + (pGroupWidthHeight.x);
        mbrScrollContent.transform.localPosition = vScrollContentLocalPos;
      }

      if( vScrollContentLocalPos.x > (pGroupWidthHeight.x) )
      {
        vScrollContentLocalPos.x = vScrollContentLocalPos.x - (pGroupWidthHeight.x);
        mbrScrollContent.transform.localPosition = vScrollContentLocalPos;
      }
    }

    if( isSnapItem )
    {
      if( !IsMoving() )
      {
        // Zero deceleration stops inertia so the snap interpolation alone decides where the
        // content settles.
        theScrollRect.decelerationRate = 0;

        ProcessEX_Snap();
      }
    }
    else
    {
      // Only on the frame snapping turns off is the stored rate put back.
      if( mbrIsPrevSnap != isSnapItem )
      {
        theScrollRect.decelerationRate = mbrInitDecelerate;
      }

      // While snapping is off, changes made to the rate from outside are tracked so the next
      // restore uses them.
      if( mbrInitDecelerate != theScrollRect.decelerationRate )
      {
        mbrInitDecelerate = theScrollRect.decelerationRate;
      }
    }

    mbrIsPrevSnap = isSnapItem;

    UpdateActiveItems();
  }

  /// <summary>
  /// 스크롤 뷰의 HpScrollLoop의 폭과 높이를 계산합니다.
  /// </summary>
  Vector2 ComputeWidthHeightOfScrollView()
  {
    Vector2 vWidthHeight = new Vector2();

    if( theScrollRect != null )
    {
      RectTransform pRectScroll = theScrollRect.GetComponent<RectTransform>();

      Vector3[] vCorners  = new Vector3[4];
      pRectScroll.GetLocalCorners( vCorners );

      Vector3 Lower= vCorners[0];
      Vector3 vUpper= vCorners[0];

      for( int i = 1; i < vCorners.Length ; i++ )
      {
        if( Lower.x > vCorners[i].x )
        {
          Lower.x = vCorners[i].x;
        }
        if( Lower.y > vCorners[i].y )
        {
          Lower.y = vCorners[i].y;
        }
        if( Lower.z > vCorners[i].z )
        {
          Lower.z = vCorners[i].z;
        }
        if( vUpper.x < vCorners[i].x )
        {
          vUpper.x = vCorners[i].x;
        }
        if( vUpper.y < vCorners[i].y )
        {
          vUpper.y = vCorners[i].y;
        }
        if( vUpper.z < vCorners[i].z )
        {
          vUpper.z = vCorners[i].z;
        }
      }

      vWidthHeight = vUpper - Lower;
    }

    return vWidthHeight;
  }

  /// <summary>
  /// Number of group clones needed on each side to cover half the view, rounded up and never less
  /// than 1. Example: view height 1000 gives half 500; with group height 300, 500/300 truncates to
  /// 1 and the remainder 200 makes it 2.
  /// </summary>
  int Compute_GroupCloneNum( HpScrollGroup pGroupToCompute )
  {
    int iNumFinal = 1;

    if( theScrollRect != null && pGroupToCompute != null )
    {
      Vector2 vAreaSize            = ComputeWidthHeightOfScrollView() * 0.5f;
      Vector2 vGroupWidthHeight    = pGroupToCompute.GetWidthHeight();
      HpScrollGroup.eSCROLLTYPE pType= pGroupToCompute.GetScrollType();

      if( pType == HpScrollGroup.eSCROLLTYPE.VERTICAL )
      {
        float height               = vAreaSize.y / vGroupWidthHeight.y;
        // Float형을 int형으로 변환.
        iNumFinal                  = (int)height;

        if( iNumFinal > 0 )
        {
          // 나머지가 있으면 +1 해줌.
          iNumFinal                = ((vAreaSize.y % vGroupWidthHeight.y) > 0) ? iNumFinal + 1 : iNumFinal;
        }
        else
        {
          iNumFinal = 1;
        }
      }
      else
      {
        float width                = vAreaSize.x / vGroupWidthHeight.x;
        // Float형을 int형으로 바꿔줌.
        iNumFinal                  = (int)width;

        if( iNumFinal > 0 )
        {
          // 나머지가 있으면 +1 해줌.
          iNumFinal                = ((vAreaSize.x % vGroupWidthHeight.x) > 0) 
                                        ? iNumFinal + 1
                                        : iNumFinal;
        }
        else
        {
          iNumFinal = 1;
        }
      }
    }

    return iNumFinal;
  }

  #region Create/Destroy

  /// <summary>
  /// Removes every group under the content, including groups not made by this component; children
  /// without an HpScrollGroup are left alone.
  /// </summary>
  public void Destroy()
  {
    if( theScrollRect != null && theScrollRect.content != null )
    {
      Transform pWrap    = theScrollRect.content.transform;
      // HpScrollGroup를 담을 리스트.
      List<HpScrollGroup> itemsToDestroy = new List<HpScrollGroup>();
      // 콘텐츠의 하위 게임 오브젝트의 개수만큼 반복.
      for( int i = 0; i < pWrap.childCount; i++ )
      {
        // i번째 인덱스의 게임오브젝트의 HpScrollGroup 컴포넌트를 가져옴.
        HpScrollGroup itemToDestroy = pWrap.GetChild(i).GetComponent<HpScrollGroup>();
        // 그 값이 null이 아니면
        if( itemToDestroy != null )
        {
          // 스크롤룹을 추가해준다.
          itemsToDestroy.Add( itemToDestroy );
        }
      }

      // 스크롤 룹 리스트의 개수만큼 반복하면서 스크롤 룹 리스트의 요소를 삭제해 준다.
      for( int i = 0; i < itemsToDestroy.Count ; i++ )
      {
        itemsToDestroy[ i ].DestroySelf();
      }

      mbrMainGroup = null;
    }
  }

  public void Create()
  {
    // Create can be called again; old groups are removed first so they do not pile up.
    Destroy();

    if( theScrollRect != null )
    {
      // Unrestricted movement is required; elastic or clamped movement would fight the wrapping
      // done in Update.
      theScrollRect.movementType = ScrollRect.MovementType.Unrestricted;

      // 스크롤 콘텐츠 게임 오브젝트를 mbrScrollContent에 할당.
      mbrScrollContent = theScrollRect.content.gameObject;

      // 스크롤 타입을 세팅해줌.
      HpScrollGroup.eSCROLLTYPE scrollType = HpScrollGroup.eSCROLLTYPE.VERTICAL;
      // Horizontal wins when the ScrollRect allows both directions.
      if (theScrollRect.horizontal == true)
      {
        scrollType = HpScrollGroup.eSCROLLTYPE.HORIZONTAL;
      }

      // 메인 그룹 생성
      mbrCacheGroup.Clear();

        #region MainGroup
        // 스크롤 콘텐츠 하위에 새로운 게임오브젝트 생성.
        GameObject pMainGroupObj             = new GameObject();
        // RectTransform 컴포넌트를 추가해준다.
        pMainGroupObj.AddComponent<RectTransform>();
        // 아까 생성해준 게임오브젝트를 스크롤 콘텐츠 하위 계층에 넣어준다.
        pMainGroupObj.transform.SetParent( mbrScrollContent.transform );
        // 게임오브젝트의 이름을 Group_0 <MAIN>으로 변경해줌.
        pMainGroupObj.transform.name         = "Group_0 <MAIN>";
        // Main group sits at the content origin; clones are placed relative to it.
        pMainGroupObj.transform.localPosition= Vector3.zero;
        pMainGroupObj.transform.localScale   = Vector3.one;
        // 만들어준 게임오브젝트에 HpScrollGroup 컴포넌트를 추가하여 mbrMainGroup에 할당해줌.
        mbrMainGroup                         = pMainGroupObj.AddComponent<HpScrollGroup>();

        // 스크롤 라이터에서 아이템일 클론 넣어줌.
        mbrMainGroup.itemToClone             = itemToClone;
        // 아이템 리스트를 만들어줌.
        mbrMainGroup.CreateListItems( itemNumPerGroup, scrollType, spacePerItem );

        mbrCacheGroup.Add( mbrMainGroup );
        #endregion

      // mbrMainGroup의 폭과 높이를 가져와서 할당해줌.
      Vector2 mainGroupWidthHeight = mbrMainGroup.GetWidthHeight();
      // 복사할 그룹의 사본 수를 할당해줌.
      int cloneNum                 = Compute_GroupCloneNum( mbrMainGroup );

        #region For generating negative-position group 

        // 그룹의 개수만큼 반복
        for( int i = 0; i < cloneNum + 1 ; i++ )
        {
          // 프리팹 MainGroup을 복사해서 게임 오브젝트에 넣어준다.
          GameObject pGroupObj             = (GameObject)Object.Instantiate( mbrMainGroup.gameObject );
          // 방금 복사한 프리팹을 스크롤 콘텐츠 하부로 들어가게 함.
          pGroupObj.transform.SetParent( mbrScrollContent.transform );
          // 방금 만들어준 게임오브젝트의 이름을 Group_- +i 로 해줌.
          pGroupObj.transform.name         = "Group_-" + (i + 1) + "";
          pGroupObj.transform.localScale   = Vector3.one;

          // 세로스크롤이면
          if( scrollType == HpScrollGroup.eSCROLLTYPE.VERTICAL )
          {
            // 만들어준 게임오브젝트는 중심에서 위로 그룹 높이의 (i + 1)배만큼 올라간 위치에 있게 됨.
            pGroupObj.transform.localPosition= Vector3.zero + new Vector3( 0, (i + 1) * mainGroupWidthHeight.y, 0 );
          }
          else
          {
            // Horizontal clones on the negative side go to the left, which is the opposite sign of
            // the vertical case, where they go up.
            pGroupObj.transform.localPosition= Vector3.zero - new Vector3( (i + 1) * mainGroupWidthHeight.x, 0, 0 );
          }

          // 사본을 만들어줌.
          pGroupObj.GetComponent<HpScrollGroup>().InitForClone( scrollType, spacePerItem );

          // 상위개체의 하위 개체 순서에서 색인을 0으로 이동
          pGroupObj.transform.SetSiblingIndex( 0 );

          mbrCacheGroup.Add( pGroupObj.GetComponent<HpScrollGroup>() );
        }

        #endregion

        #region For generating positive-position group

        // 그룹의 개수만큼 반복
        for( int i = 0; i < cloneNum ; i++ )
        {
          // 프리팹 MainGroup을 복사해서 게임 오브젝트에 넣어준다.
          GameObject pGroupObj             = (GameObject)Object.Instantiate( mbrMainGroup.gameObject );
          // 방금 복사한 프리팹을 스크롤 콘텐츠 하부로 들어가게 함.
          pGroupObj.transform.SetParent( mbrScrollContent.transform );
          // 방금 만들어준 게임오브젝트의 이름을 Group_+ +i 로 해줌.
          pGroupObj.transform.name         = "Group_+" + (i + 1) + "";
          pGroupObj.transform.localScale   = Vector3.one;

          // 세로스크롤이면
          if( scrollType == HpScrollGroup.eSCROLLTYPE.VERTICAL )
          {
            // 만들어준 게임오브젝트는 중심에서 아래로 그룹 높이의 (i + 1)배만큼 내려간 위치에 있게 됨.
            pGroupObj.transform.localPosition= Vector3.zero - new Vector3(0, (i + 1) * mainGroupWidthHeight.y, 0);
          }
          else
          {
            pGroupObj.transform.localPosition= Vector3.zero + new Vector3((i + 1) * mainGroupWidthHeight.x, 0, 0);
          }

          // 사본을 만들어준다.
          pGroupObj.GetComponent<HpScrollGroup>().InitForClone( scrollType, spacePerItem );

          mbrCacheGroup.Add( pGroupObj.GetComponent<HpScrollGroup>() );
        }

        #endregion

        #region Adjust Position

        // Content is offset by half an item so an item centre, not an item edge, lines up with the
        // view origin; snapping later aims at positions that are half an item off a multiple of
        // the step.
        Vector3 pos = mbrScrollContent.transform.localPosition;
        if( scrollType == HpScrollGroup.eSCROLLTYPE.HORIZONTAL )
        {
          pos.x  -= itemToClone.widthX * 0.5f;
        }
        else if( scrollType == HpScrollGroup.eSCROLLTYPE.VERTICAL )
        {
          pos.y  += itemToClone.heightY * 0.5f;
        }

        mbrScrollContent.transform.localPosition = pos;

        #endregion
    }
    else
    {
      Debug.LogError( "[ScrollLooper] <"+transform.name+"> theScrollRect is NULL!!" );
    }
  }
  #endregion

  /// <summary>
  /// Converts the mouse to world space on the plane of this object; if the canvas has no camera,
  /// raw screen coordinates are returned.
  /// </summary>
  Vector3 GetMousePosInCanvasSpace(Canvas pCanvas)
  {
    Vector3 vMousePos = Input.mousePosition;

    // ref: http://answers.unity3d.com/questions/1067861/canvas-screenpointtolocalpointinrectangle-equivale.html
    if( pCanvas != null )
    {
      Camera pCanvasCamera = pCanvas.worldCamera;

      if( pCanvasCamera != null )
      {
        Vector3 pCanvasCameraPos = pCanvasCamera.transform.position;

        // 카메라의 z position 값 (내가 티칭하고 있는 position)ㄹ Z에 표시됨.
        vMousePos.z          = transform.position.z - pCanvasCameraPos.z;
        // 마우스 화면 좌표를 지정된 위치에서 해당 Z 평면에서의 3D 좌표로 변환합니다. 클릭 지점의 Z 좌표를 나타냅니다. Z 단위는 카메라의 근 평면에서 미터 단위로 측정됩니다.
        vMousePos            = pCanvasCamera.ScreenToWorldPoint( vMousePos );
      }
    }
    else
    {
      Debug.LogError( "[HpCenteredList] canvas is NULL!!" );
    }

    return vMousePos;
  }

  /// <summary>
  /// Bounds of the ScrollRect's rect in its own local space, the space of
  /// HpScrollItem.GetPosInContentSpace; this object's rect when no ScrollRect is set.
  /// </summary>
  public void GetScrollableArea( out Vector2 vMinArea, out Vector2 vMaxArea )
  {
    vMinArea               = new Vector2();
    vMaxArea               = new Vector2();

    RectTransform pRect    = ( theScrollRect != null ) ? theScrollRect.GetComponent<RectTransform>() : GetComponent<RectTransform>();
    if( pRect == null )
      return;

    pRect.GetLocalCorners( cache_AreaVerts );

    vMinArea               = cache_AreaVerts[0];
    vMaxArea               = cache_AreaVerts[0];

    for( int i = 1; i < cache_AreaVerts.Length ; i++ )
    {
      vMinArea.x           = Mathf.Min( vMinArea.x, cache_AreaVerts[i].x );
      vMinArea.y           = Mathf.Min( vMinArea.y, cache_AreaVerts[i].y );
      vMaxArea.x           = Mathf.Max( vMaxArea.x, cache_AreaVerts[i].x );
      vMaxArea.y           = Mathf.Max( vMaxArea.y, cache_AreaVerts[i].y );
    }
  }

  /// <summary>
  /// World-space bounds of this object's rect from its four corners; z stays 0 and both corners
  /// stay zero when the RectTransform is not cached yet (before Start).
  /// </summary>
  void GetWorldSpaceAABB(out Vector3 vMinArea, out Vector3 vMaxArea)
  {
    vMinArea               = new Vector3();
    vMaxArea               = new Vector3();

    if( cache_ThisRectTransform != null )
    {
      // World Coordinate
      cache_ThisRectTransform.GetWorldCorners( cache_AABBVerts );

      vMinArea             = cache_AABBVerts[0];
      vMaxArea             = cache_AABBVerts[0];

      for( int i = 1; i < cache_AABBVerts.Length ; i++ )
      {
        if( vMinArea.x > cache_AABBVerts[i].x )
        {
          vMinArea.x      = cache_AABBVerts[i].x;
        }
        if( vMinArea.y > cache_AABBVerts[i].y )
        {
          vMinArea.y      = cache_AABBVerts[i].y;
        }
        if( vMaxArea.x < cache_AABBVerts[i].x )
        {
          vMaxArea.x      = cache_AABBVerts[i].x;
        }
        if( vMaxArea.y < cache_AABBVerts[i].y )
        {
          vMaxArea.y      = cache_AABBVerts[i].y;
        }
      }
    }
  }

  /// <summary>
  /// 마우스와 HpScrollLoop가 대치하고 있는지 본다.
  /// </summary>
  bool CollideWithMouse(Canvas pCanvas)
  {
    Vector3 vMousePos      = GetMousePosInCanvasSpace( pCanvas );
    Vector3 vMinArea;
    Vector3 vMaxArea;
    
    GetWorldSpaceAABB( out vMinArea, out vMaxArea );

    // 3d의 min and max 교차 테스트
    // ref: http://developer.download.nvidia.com/SDK/9.5/Samples/DEMOS/Direct3D9/src/HLSL_CollisionDetection/docs/HLSL_CollisionDetection.pdf
    float fEpsilon         = 0.001f; // 마우스랑 버튼이 맞닿는 범위가 아주 작은 수치 정도의 오차가 있을 수 있기 때문에
    float fDistToBoxSQ     = 0;
    
    if( vMousePos.x < vMinArea.x )
    {
      fDistToBoxSQ        += (vMousePos.x - vMinArea.x) * (vMousePos.x - vMinArea.x);
    }
    else if( vMousePos.x > vMaxArea.x )
    {
      fDistToBoxSQ        += (vMousePos.x - vMaxArea.x) * (vMousePos.x - vMaxArea.x);
    }

    if( vMousePos.y < vMinArea.y )
    {
      fDistToBoxSQ       += (vMousePos.y - vMinArea.y) * (vMousePos.y - vMinArea.y);
    }
    else if( vMousePos.y > vMaxArea.y )
    {
      fDistToBoxSQ       += (vMousePos.y - vMaxArea.y) * (vMousePos.y - vMaxArea.y);
    }

    if( vMousePos.z < vMinArea.z )
    {
      fDistToBoxSQ       += (vMousePos.z - vMinArea.z) * (vMousePos.z - vMinArea.z);
    }
    else if( vMousePos.x > vMaxArea.x )
    {
      fDistToBoxSQ       += (vMousePos.z - vMaxArea.z) * (vMousePos.z - vMaxArea.z);
    }

    return fDistToBoxSQ <= (fEpsilon * fEpsilon);
  }

  /// <summary>
  /// Moves halfway toward the target each call and lands exactly on it once the gap is 0.001 or
  /// less; at 10 units the gap goes 5, 2.5 and so on, so it settles in a number of frames rather
  /// than at a fixed time.
  /// </summary>
  float InterpValue( float fValNow, float fValDest )
  {
    float fValResult     = fValNow;
    float fDiff          = fValDest - fValResult;

    fValResult    += fDiff * 0.5f;

    if( Mathf.Abs( fDiff ) <= 0.001f )
    {
      fValResult          = fValDest;
    }

    return fValResult;
  }

  /// <summary>
  /// 한 개의 손가락으로 스크롤뷰를 끌리면서 현재 끌고있는 위치가 connect되어 있는 마지막 점이라 하자. 끝나면 가장 가까운 위치를 찾아서 스크롤이 거기서 멈춘다.
  /// </summary>
  float ComputeClosestPoint( float[] pDestinationPoints, float fPosNow )
  {
    float fMinDist         = float.MaxValue;
    float fPosDest         = fPosNow;
    
    for( int i = 0; i < pDestinationPoints.Length ; i++ )
    {
      float fThisDist      = Mathf.Abs( pDestinationPoints[i] - fPosNow);

      if( fMinDist > fThisDist )
      {
        fMinDist           = fThisDist;
        fPosDest           = pDestinationPoints[i];
      }
    }

    return fPosDest;
  }

  /// <summary>
  /// Pulls the content toward the nearest item centre while the left mouse button or touch is up;
  /// it runs once per frame and converges through InterpValue.
  /// </summary>
  void ProcessEX_Snap()
  {
    if( itemToClone == null )
    {
      Debug.LogError( "[ScrollLooper] <"+transform.name+"> Can't process SNAP!! itemToClone is NULL!! " );
      return;
    }

    // No snapping while dragging, so the finger is not fought.
    if( Input.GetMouseButton(0) )
      return;

    HpScrollGroup.eSCROLLTYPE pType              = mbrMainGroup.GetScrollType();
    Vector3 vPos                                 = mbrScrollContent.transform.localPosition;
    Vector2 vOffset                              = new Vector2( itemToClone.widthX + spacePerItem, itemToClone.heightY + spacePerItem);
    Vector2 vHalfItemSize                        = new Vector2( itemToClone.widthX, itemToClone.heightY) * 0.5f;

    if( pType == HpScrollGroup.eSCROLLTYPE.VERTICAL )
    {
      // (int)(vPos.y - vHalfItemSize.y)/(int)vOffset.y <- int형을 int형으로 나눠주고 있기 때문에 몫이 int형으로 나온다.
      // 즉 특정 순간마다 정수형 몫으로 (ex 32/24 32.0푸 24.0수 => 32/24 1.333...이 32/24 1이 됨) 즉 들어오는 값 마다 같은 연산을 했을 때 
      // 나오는 결과 피연산자(이항연산자 연산을 할 때 연산자 기준 양 갈래에 있는 수)가 정수라서 같은 정수형 몫이 여러번 나타난다면 같은 위치(i*offset)로 간주한다.
      // (즉 용량상의 문제로 인한 미세한 오차가 몫에는 반영되지 않기 때문이다.)
      // 또한 나머지 연산자(%)의 결과 즉 나머지는 실수형으로 74.3333...를 리턴할 수 있지만 위에서 설명했듯이 정수형 몫을 가지고 같은 위치라고 간주했기 때문에 
      // 나머지는 고려하지 않는다.
      int i
        = (int)(vPos.y - vHalfItemSize.y)/(int)vOffset.y;
      // (i * offset의 y값) + HalfItemSize의 y값을 더해준 것이기 때문에 현재의 root 아이템의 object의 y값이 됨.
      float fYDest  = i * vOffset.y + vHalfItemSize.y; // cache_UpperCenter
      // ((i - 1) * offset의 y값) + HalfItemSize의 y값을 더해준 것이기 때문에 이전의 root 아이템의 object의 y값이 됨.
      float fYLower = (i - 1) * vOffset.y + vHalfItemSize.y; // cache_LowerCenter
      // ((i + 1) * offset의 y값) + HalfItemSize의 y값을 더해준 것이기 때문에 다음의 root 아이템의 object의 y값이 됨.
      float fYUpper = (i + 1) * vOffset.y + vHalfItemSize.y; // cache_UpperUpCenter
      cache_Dests[0] = fYDest;
      cache_Dests[1] = fYLower;
      cache_Dests[2] = fYUpper;

      // ComputeClosestPoint 메소드를 이용해서 세 개의 인자중 현재 스크롤의 y값과 제일 가까운 값을 인자로 받는다.
      fYDest         = ComputeClosestPoint( cache_Dests, vPos.y );
      // 만약 부동소수점만 같지 않다면
      if( vPos.y != fYDest )
      {
        // 보간법을 이용해서 스크롤의 y값 좌표와 제일 가까운 y값 인자를 받아 비교해서 스크롤의 y값 좌표와 제일 가까운 인자에 보간을 준다.
        vPos.y = InterpValue( vPos.y, fYDest );
        // 그라고 현재의 스크롤 y값을 값이 보간된 y값으로 재조정한다.
        mbrScrollContent.transform.localPosition = vPos;
      }
    }
    else if( pType == HpScrollGroup.eSCROLLTYPE.HORIZONTAL )
    {
      // Horizontal positions are measured with spacePerItem taken off and added back on write, so
      // the snap grid here is shifted by one space compared with the vertical case.
      Vector3 vItemCenter  = new Vector3( spacePerItem, 0, 0);
      vPos                -= vItemCenter;

      // (int)(vPos.x - vHalfItemSize.x)/(int)vOffset.x <- int형을 int형으로 나눠주고 있기 때문에 몫이 int형으로 나온다.
      // 즉 특정 순간마다 정수형 몫으로 (ex 32/24 32.0푸 24.0수 => 32/24 1.333...이 32/24 1이 됨) 즉 들어오는 값 마다 같은 연산을 했을 때 
      // 나오는 결과 피연산자(이항연산자 연산을 할 때 연산자 기준 양 갈래에 있는 수)가 정수라서 같은 정수형 몫이 여러번 나타난다면 같은 위치(i*offset)로 간주한다.
      // (즉 용량상의 문제로 인한 미세한 오차가 몫에는 반영되지 않기 때문이다.)
      // 또한 나머지 연산자(%)의 결과 즉 나머지는 실수형으로 74.3333...를 리턴할 수 있지만 위에서 설명했듯이 정수형 몫을 가지고 같은 위치라고 간주했기 때문에 
      // 나머지는 고려하지 않는다.
      int i
        = (int)(vPos.x - vHalfItemSize.x) / (int)vOffset.x;
      // (i * offset의 x값) + HalfItemSize의 x값을 더해준 것이기 때문에 현재의 root 아이템의 object의 x값이 됨.
      float fXDest  = i * vOffset.x + vHalfItemSize.x;
      // ((i - 1) * offset의 x값) + HalfItemSize의 x값을 더해준 것이기 때문에 이전의 root 아이템의 object의 x값이 됨.
      float fXLower = (i - 1) * vOffset.x + vHalfItemSize.x;
      // ((i + 1) * offset의 x값) + HalfItemSize의 x값을 더해준 것이기 때문에 다음의 root 아이템의 object의 x값이 됨.
      float fXUpper = (i + 1) * vOffset.x + vHalfItemSize.x;
      cache_Dests[0] = fXDest;
      cache_Dests[1] = fXLower;
      cache_Dests[2] = fXUpper;

      // ComputeClosestPoint 메소드를 이용해서 세 개의 인자중 현재 스크롤의 x값과 제일 가까운 값을 인자로 받는다.
      fXDest         = ComputeClosestPoint( cache_Dests, vPos.x );
      // 만약 부동소수점만 같지 않다면
      if( vPos.x != fXDest )
      {
        // 보간법을 이용해서 스크롤의 x값 좌표와 제일 가까운 x값 인자를 받아 비교해서 스크롤의 x값 좌표와 제일 가까운 인자에 보간을 준다.
        vPos.x = InterpValue( vPos.x, fXDest );
        // 그라고 현재의 스크롤 x값을 값이 보간된 x값으로 재조정한다.
        mbrScrollContent.transform.localPosition = vPos + vItemCenter;
      }
    }
  }

  /// <summary>
  /// Ease-out progress from 0 to 1: 1 - (1 - t/d)^ease, with ease at least 1 and time clamped to
  /// the duration. Example: t 0.5, d 1, ease 3 gives 1 - 0.125 = 0.875. A zero or negative duration
  /// finishes at once.
  /// </summary>
  float TweenEaseOut( float fTimeNow, float fTimeDuration, float fEase )
  {
    if( fTimeDuration <= 0 )
      return 1;

    float fCustomEase              = Mathf.Max( 1, fEase );
    float fTimeCurr                = Mathf.Min( fTimeNow, fTimeDuration );

    return (1 - Mathf.Pow( 1 - fTimeCurr / fTimeDuration, fCustomEase ));
  }

  void ProcessEX_Move()
  {
    if( itemToClone == null )
    {
      Debug.LogError( "[ScrollLooper] <"+transform.name+"> Can't process SNAP!! itemToClone is NULL!! " );
      return;
    }

    HpScrollGroup.eSCROLLTYPE pType           = mbrMainGroup.GetScrollType();
    Vector2 vItemSize                         = new Vector2( itemToClone.widthX, itemToClone.heightY );

    if( mbrMoveFlag )
    {
      // Drops the ScrollRect velocity every frame of the move so inertia does not add to the
      // tween.
      theScrollRect.StopMovement();

      mbrMoveTime                 += Time.deltaTime;
      bool bEnd                    = false;

      if( mbrMoveTime >= mbrMoveDuration )
      {
        mbrMoveTime                = mbrMoveDuration;
        bEnd                       = true;
      }

      #region Test Tween

      float fRateNow               = TweenEaseOut( mbrMoveTime, mbrMoveDuration, mbrMoveEase );
      float fRateDiff              = fRateNow - mbrMoveRatePrev;
      mbrMoveRatePrev              = fRateNow;

      Vector3 vCurrPos             = mbrScrollContent.transform.localPosition;

      if( pType == HpScrollGroup.eSCROLLTYPE.VERTICAL )
      {
        // "Next" moves vertical content up but horizontal content left, so both bring the
        // following item into view.
        float fDir                 = (mbrMoveNext) ? 1 : -1;
        float fHeight              = (vItemSize.y + spacePerItem);
        
        vCurrPos.y                += fDir * (fRateDiff * fHeight);
      }
      else if( pType == HpScrollGroup.eSCROLLTYPE.HORIZONTAL )
      {
        float fDir                 = (mbrMoveNext) ? -1 : 1;
        float fWidth               = (vItemSize.x + spacePerItem);
        
        vCurrPos.x                += fDir * (fRateDiff * fWidth);
      }

      mbrScrollContent.transform.localPosition          = vCurrPos;

      if( bEnd )
      {
        mbrMoveFlag                = false;
        mbrMoveTime                = 0;
      }

      #endregion
    }
  }

  /// <summary>
  /// Lets each item enable or disable itself against this object's world bounds, when active
  /// control is on.
  /// </summary>
  void UpdateActiveItems()
  {
    if( useActiveControl == false || mbrMainGroup == null )
      return;

    Vector3 vMinAreaWorld, vMaxAreaWorld;
    GetWorldSpaceAABB( out vMinAreaWorld, out vMaxAreaWorld  );

    HpScrollGroup.eSCROLLTYPE pType = mbrMainGroup.GetScrollType();

    for( int i = 0; i < mbrCacheGroup.Count ; i++ )
    {
      List<HpScrollItem> listItems = mbrCacheGroup[ i ].GetItemList();

      for( int j = 0; j < listItems.Count ; j++ )
      {
          listItems[ j ]
            .ProcessActiveControl( vMinAreaWorld
                                 , vMaxAreaWorld
                                 , pType == HpScrollGroup.eSCROLLTYPE.HORIZONTAL
                                 , activePageNum );
      }
    }
  }

  #endregion

  #region Input

  public bool IsMouseInsideScrollableArea(Canvas pCanvas)
  {
    return CollideWithMouse(pCanvas);
  }

  #endregion

  /// <summary>
  /// Ignored while a move is running; moves do not queue. One call moves exactly one item plus
  /// spacing.
  /// </summary>
  public void MoveNextItem( float fMoveDuration, float fEase = 3.0f )
  {
    if( !mbrMoveFlag )
    {
      mbrMoveNext    = true;
      mbrMoveDuration = fMoveDuration;
      mbrMoveTime     = 0;
      mbrMoveRatePrev = 0;
      mbrMoveEase     = fEase;
      mbrMoveFlag     = true;
    }
  }

  public void MovePrevItem( float fMoveDuration, float fEase = 3.0f )
  {
    if( !mbrMoveFlag )
    {
      mbrMoveNext     = false;
      mbrMoveDuration = fMoveDuration;
      mbrMoveTime     = 0;
      mbrMoveRatePrev = 0;
      mbrMoveEase     = fEase;
      mbrMoveFlag     = true;
    }
  }

  public bool IsMoving()
  {
    return mbrMoveFlag;
  }

  /// <summary>
  /// Returns the live list, so callers see later Create calls and must not change it.
  /// </summary>
  public List<HpScrollGroup> GetCachedGroups()
  {
    return mbrCacheGroup;
  }
}
