/*
 * Builds a fixed row of copies of a template item inside this object's rect and tests whether the
 * mouse is over that rect. Create, called directly or from Start, destroys earlier copies, derives
 * a step from item size and spacing along listDirection, and finds a start point at the rect edge
 * the direction points away from. It then places itemNum copies one step apart, each with its
 * index, and hides the template. The mouse test projects the screen mouse onto this object's plane
 * through the canvas camera and checks its squared distance to the world-space box.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public partial class HpSimpleList : MonoBehaviour 
{
  #region Serialized Fields

  public bool          autoCreateOnStart       = false;

  public Vector3       listDirection           = Vector3.right;
  /// <summary>
  /// Zero or less only hides the template and returns before DestroyListItems, so any earlier
  /// copies remain.
  /// </summary>
  public int           itemNum                 = 1;
  public float         spacePerItem            = 2.0f;

  /// <summary>
  /// Template that is cloned; its widthX and heightY give the item size used for layout.
  /// </summary>
  public HpScrollItem  itemToClone             = null;

  #endregion

  #region Private Variables

  /// <summary>
  /// Copies owned by this list; rebuilt on each Create and returned as-is by GetListItems.
  /// </summary>
  List<HpScrollItem> mbrListItems              = new List<HpScrollItem>();

  #endregion
  #region Public Methods

  /// <summary>
  /// HpSimpleList를 처음으로 호출합니다.
  /// </summary>
  public void Start()
  {
    if( autoCreateOnStart )
    {
      Create();
    }
  }

  /// <summary>
  /// HpSimpleList을 매 프레임 갱신합니다.
  /// </summary>
  public void Update()
  {
  }


  #region Create/Destroy

  void DestroyListItems()
  {
    for( int i = 0; i < mbrListItems.Count ; i++ )
    {
      // A copy destroyed elsewhere compares equal to null through Unity's overloaded equality and
      // is skipped.
      if( mbrListItems[ i ] != null )
      {
          GameObject.Destroy( mbrListItems[ i ].gameObject );
          mbrListItems[ i ] = null;
      }
    }

    mbrListItems.Clear();
  }

  /// <summary>
  /// Receives the step vector, whose component signs match listDirection when item sizes are
  /// positive. Per axis, a positive sign starts half an item inside the minimum edge, a negative
  /// sign half an item inside the maximum edge, and zero leaves 0. Example: x range -200 to 200,
  /// width 80, direction right gives start x -200 + 40 = -160.
  /// </summary>
  Vector3 GetItemStartPosByDirection( Vector3 vListDir, Vector2 vItemSize )
  {
    Vector3 vStartPos                  = new Vector3(0,0,0);
    Vector3 vThisListDir               = vListDir.normalized;
    Vector3 vThisItemSize              = vItemSize * 0.5f;
    Vector2 vSRMin, vSRMax;

    // 시스템의 left-bottom 오른쪽 위 지점, right-top 왼쪽 아래 지점 또는 상대적인 앵커 바운딩 박스로부터 위치 계산
    GetScrollableArea( out vSRMin, out vSRMax );

    if( vThisListDir.x > 0 )
    {
      vStartPos.x      = vSRMin.x + vThisItemSize.x;
    }
    else if( vThisListDir.x < 0 )
    {
      vStartPos.x      = vSRMax.x - vThisItemSize.x;
    }

    if( vThisListDir.y > 0 )
    {
      vStartPos.y      = vSRMin.y + vThisItemSize.y;
    }
    else if( vThisListDir.y < 0 )
    {
      vStartPos.y      = vSRMax.y - vThisItemSize.y;
    }

    return vStartPos;
  }

  void CreateListItems()
  {
    if( itemNum <= 0 )
    {
      itemToClone.gameObject.SetActive( false );

      return;
    }

    DestroyListItems();

    // Activated before cloning so the copies start active; it is hidden again after the loop.
    itemToClone.gameObject.SetActive( true );

    Vector3 vItemSize                  = new Vector3( itemToClone.widthX
                                                    , itemToClone.heightY
                                                    , 0 );
    float fItemSpace                   = spacePerItem;
    
    // Step is the normalized direction scaled per axis by item size, plus spacing along that
    // direction. Example: direction right, width 80, space 2 gives (80,0,0) + (2,0,0) = (82,0,0).
    // For a diagonal direction with a 80x40 item, it gives about (56.6,28.3) plus (1.41,1.41).
    Vector3 vListItemOffset            = listDirection.normalized;
              vListItemOffset.x       *= vItemSize.x;
              vListItemOffset.y       *= vItemSize.y;
              vListItemOffset.z       *= vItemSize.z;

              vListItemOffset         += listDirection.normalized * fItemSpace;

    Vector3 vStartPos                  = GetItemStartPosByDirection( vListItemOffset, vItemSize );

    // Copy i sits at start + i × step and gets itemIndex i.
    for( int i = 0; i < itemNum ; i++ )
    {
      GameObject instanceItem          = (GameObject)Object.Instantiate( itemToClone.gameObject );
      HpScrollItem instanceItemObj     = instanceItem.GetComponent<HpScrollItem>();

      instanceItemObj.transform.name   = "Item-"+ i + "";
      // Parenting with false keeps the clone's local values, and localPosition is then set to the
      // computed slot.
      instanceItemObj.transform.SetParent( transform, false );
      instanceItemObj.transform.localPosition = vStartPos;
      instanceItemObj.itemIndex        = i;

      mbrListItems.Add( instanceItemObj );

      vStartPos                       += vListItemOffset;
    }

    itemToClone.gameObject.SetActive( false );
  }

  /// <summary>
  /// Sets z to this object's depth relative to the camera, so ScreenToWorldPoint lands on the
  /// list's plane. With no camera on the canvas, raw screen pixels are returned.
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

        vMousePos.z          = transform.position.z - pCanvasCameraPos.z;
        vMousePos            = pCanvasCamera.ScreenToWorldPoint( vMousePos );
      }

    }
    else
    {
      Debug.LogError( "[HpSimpleList] canvas is NULL!!" );
    }

    return vMousePos;
  }

  /// <summary>
  /// Bounds of this object's rect in its own local space, the space the items are placed in; both
  /// corners are zero with no RectTransform.
  /// </summary>
  void GetScrollableArea( out Vector2 vMinArea, out Vector2 vMaxArea )
  {
    vMinArea               = new Vector2();
    vMaxArea               = new Vector2();

    RectTransform pThisRect= transform.GetComponent<RectTransform>();
    if( pThisRect == null )
      return;

    Vector3[] vCorners     = new Vector3[4];
    pThisRect.GetLocalCorners( vCorners );

    vMinArea               = vCorners[0];
    vMaxArea               = vCorners[0];

    for( int i = 1; i < vCorners.Length ; i++ )
    {
      vMinArea.x           = Mathf.Min( vMinArea.x, vCorners[i].x );
      vMinArea.y           = Mathf.Min( vMinArea.y, vCorners[i].y );
      vMaxArea.x           = Mathf.Max( vMaxArea.x, vCorners[i].x );
      vMaxArea.y           = Mathf.Max( vMaxArea.y, vCorners[i].y );
    }
  }

  /// <summary>
  /// Only x and y are reduced over the corners; min and max z both keep corner 0's z.
  /// </summary>
  void GetWorldSpaceAABB(out Vector3 vMinArea, out Vector3 vMaxArea)
  {
    vMinArea               = new Vector3();
    vMaxArea               = new Vector3();

    /// ref: http://answers.unity3d.com/questions/474464/rect-transform-world-coordinates.html
    RectTransform pThisRect= transform.GetComponent<RectTransform>();

    if( pThisRect != null )
    {
      // World Coordinate
      Vector3[] vCorners  = new Vector3[4];
      pThisRect.GetWorldCorners( vCorners );

      vMinArea             = vCorners[0];
      vMaxArea             = vCorners[0];

      for( int i = 1; i < vCorners.Length ; i++ )
      {
        if( vMinArea.x > vCorners[i].x )
        {
          vMinArea.x      = vCorners[i].x;
        }
        if( vMinArea.y > vCorners[i].y )
        {
          vMinArea.y      = vCorners[i].y;
        }
        if( vMaxArea.x < vCorners[i].x )
        {
          vMaxArea.x      = vCorners[i].x;
        }
        if( vMaxArea.y < vCorners[i].y )
        {
          vMaxArea.y      = vCorners[i].y;
        }
      }
    }
  }

  /// <summary>
  /// 마우스와 HpSimpleList가 대치하고 있는지 본다.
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
    // Accumulates the squared distance from the mouse to the box per axis, adding nothing for an
    // axis where the mouse lies inside. Example: mouse 5 units past max x and inside y gives 25,
    // far above the 0.000001 threshold, so the result is false.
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

  public void Create()
  {
    CreateListItems();
  }
  #endregion

  #region Input
  #endregion

  #endregion

  #region Query

  /// <summary>
  /// Returns the live list, so callers see the changes made by a later Create.
  /// </summary>
  public List<HpScrollItem> GetListItems()
  {
    return mbrListItems;
  }
  #endregion

  public bool IsMouseInsideScrollableArea(Canvas pCanvas)
  {
    return CollideWithMouse(pCanvas);
  }
}
