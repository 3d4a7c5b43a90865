/*
 * Shows a looping carousel of `itemNum` entries by keeping exactly three clones of `itemToClone`
 * alive: the current one at the origin and its wrapped neighbours one item size plus
 * `spacePerItem` on either side. `GoToIndex` (or `GoToNextItem`/`GoToPrevItem`) loads the
 * destination into the neighbour slot on the moving side. It then starts an eased slide, and
 * `ProcessAnimation` moves all three clones together each frame. When the slide ends, the slots
 * are rotated and the freed side is refilled. `Awake` must run before `CreateListItems`, because
 * every slot access indexes the three-entry lists it fills. The enter callback fires when a move
 * starts and the end callback after the slots are rebuilt.
 */
using UnityEngine;

/// <summary>
/// NGUI Scroll List
/// </summary>
public class HpInertList : MonoBehaviour 
{
	/// <summary>
	/// Number of logical entries; indices wrap from 0 to itemNum-1. A value of 0 or less makes
	/// creation and animation do nothing.
	/// </summary>
	public int				itemNum = 1;				// 項目アイテム数
	/// <summary>
	/// The absolute value is used as the gap between neighbouring clones.
	/// </summary>
	public float			spacePerItem = 2;			// アイテム間の空白距離

	/// <summary>
	/// When true, Update maps Right/Up to next and Left/Down to previous.
	/// </summary>
	public bool			debugControl;

	// ーー Autoステータス ーー
	public bool			autoCreateOnStart;

	/// <summary>
	/// スクロールタイプ定義
	/// </summary>
	public enum eTYPE
	{
		HORIZONTAL = 0,	// 横方向スクロール
		VERTICAL,		// 縦方向スクロール
	}

	/// <summary>
	/// Slot indices into `mbrListItems` and `mbrItemPos`; MAX (3) is the slot count.
	/// </summary>
	private enum eITEMID
	{
		PREV = 0,
		NOW,
		NEXT,
		MAX
	}

	public eTYPE			listType;

	public HpScrollItem		itemToClone;				// クローン元となる項目
	
	// ーー ルール上、保有タイプは３つのみ。単一アイテム化等、リストの挙動バリエーションを増やす場合はReset関数の変更を推奨
	private System.Collections.Generic.List<HpScrollItem>	mbrListItems = new System.Collections.Generic.List<HpScrollItem>();
	/// <summary>
	/// Local position of each slot, set by CreateListItems from the template size and gap.
	/// </summary>
	private System.Collections.Generic.List<Vector3>			mbrItemPos = new System.Collections.Generic.List<Vector3>();
	/// <summary>
	/// Logical index of the entry in the NOW slot. It is updated only when a slide finishes, not
	/// when it starts.
	/// </summary>
	private int				mbrItemIdNow;
	
	// ーー Animation制御 ーー
	public float			moveDuration = 1.0f;		// 項目間移動時間
	public float			moveEase = 4;				// 項目間移動加減速パラメータ
	private bool			mbrAnimBegin;				// Animation 始動中
	/// <summary>
	/// Seconds elapsed in the current slide, clamped to moveDuration on the last frame.
	/// </summary>
	private float			mbrAnimCounter;
	/// <summary>
	/// Direction of the running slide: true means the content moves toward the PREV position and
	/// the NEXT clone becomes current.
	/// </summary>
	private bool			mbrAnimIsNext;
	private Vector3		mbrAnimPosFrom = new Vector3 ();
	private Vector3		mbrAnimPosTo = new Vector3 ();

	/// <summary>
	/// 項目が入ったらの通知コールバック
	/// </summary>
	private System.Action	mbrCbScrollEnter;

	/// <summary>
	/// 停止したら通知コールバック
	/// </summary>
	private System.Action	mbrCbScrollEnd;
	
	/// <summary>
	/// Target index of the running slide; it becomes mbrItemIdNow when the slide completes.
	/// </summary>
	private int				mbrDstId;

	// Use this for initialization
	public void Awake()
	{
		// Seeds three null entries so that the slot indices PREV/NOW/NEXT are valid before any
		// clone exists.
		mbrItemPos.Clear();
		mbrListItems.Clear();

		for ( int nIndex = 0; nIndex < (int)eITEMID.MAX; ++nIndex )
		{
			mbrItemPos.Add( Vector3.zero );
			mbrListItems.Add( null );
		}
	}
	// Use this for initialization
    public void Start()
    {
		if ( autoCreateOnStart )
		{
			CreateListItems();
		}
    }
	
	// Update is called once per frame
	public void Update () 
	{
		if ( debugControl )
		{
			// 動作簡易テスト用
			if ( Input.GetKeyDown( KeyCode.RightArrow ) || Input.GetKeyDown( KeyCode.UpArrow ) )
			{
				// Ignored while a slide is running, because GoToIndex returns early while
				// tweening.
				GoToNextItem();
			}
			if ( Input.GetKeyDown( KeyCode.LeftArrow ) || Input.GetKeyDown( KeyCode.DownArrow ) )
			{
				GoToPrevItem();
			}
		}

		// ーーー Animation中の場合
		ProcessAnimation();
	}

	/// <summary>
	/// 全項目を破棄
	/// </summary>
	private void DestroyListItems()
	{
		// Destroys every existing clone and nulls its slot, so the lists keep their three entries
		// for reuse.
		for ( int nBtnIndex = 0; nBtnIndex < mbrListItems.Count; nBtnIndex ++ )
		{
			if ( mbrListItems[ nBtnIndex ] != null )
			{
				Destroy( mbrListItems[ nBtnIndex ].gameObject );
				mbrListItems[ nBtnIndex ] = null;
			}
		}
	}
	private void DestroySingleItem( eITEMID eItemPos )
	{
		// Uses Unity's object truth test, so an empty slot or an already destroyed clone is
		// skipped.
		if ( mbrListItems[ (int)eItemPos ] )
		{
			Destroy( mbrListItems[ (int)eItemPos ].gameObject );
			mbrListItems[ (int)eItemPos ] = null;
		}
	}

	private HpScrollItem CreateSingleItem( int sIndex, eITEMID eItemPos )
	{
		GameObject objItem;
		HpScrollItem scoItem;

		// The template is briefly activated so the clone starts active, then hidden again at the
		// end of this method.
		itemToClone.gameObject.SetActive( true );
		objItem = Instantiate( itemToClone.gameObject ) as GameObject;
		scoItem = objItem.GetComponent<HpScrollItem>();
		objItem.name = "Item-" + sIndex;
		// Passing false keeps the clone's local values, so the slot position below is applied in
		// this object's local space.
		objItem.transform.SetParent( transform, false );
		objItem.transform.localPosition = mbrItemPos[ (int)eItemPos ];

		scoItem.itemIndex = sIndex;

		itemToClone.gameObject.SetActive( false );

		return scoItem;
	}

	/// <summary>
	/// 項目生成
	/// </summary>
	/// <param name="sInitialId"></param>
	private void CreateListItems( int sInitialId = 0 )
	{
		// Leaves any existing clones untouched and only hides the template.
		if ( itemNum <= 0 )
		{
			// nullにはできないので。
			itemToClone.gameObject.SetActive( false );
			return;
		}

		DestroyListItems();
		
		// UIReset
		mbrItemIdNow = sInitialId;

		Vector2			vItemSize = new Vector2( itemToClone.widthX, itemToClone.heightY );
		float			fSpacePerItem = Mathf.Abs( spacePerItem );
		
		// 項目位置決め
		// ーー 汎用化するために、matPivotをHpScrollItemに持たせることが必須となります．
		mbrItemPos[ (int)eITEMID.NOW ] = new Vector3( 0, 0, 0 );
		if ( listType == eTYPE.HORIZONTAL )
		{
			// Example: template width 100 and spacePerItem 2 put PREV at x = -102 and NEXT at x =
			// 102. In vertical mode PREV goes up (+y) and NEXT goes down.
			mbrItemPos[ (int)eITEMID.PREV ] = new Vector3( -vItemSize.x - fSpacePerItem, 0, 0 );
			mbrItemPos[ (int)eITEMID.NEXT ] = new Vector3(  vItemSize.x + fSpacePerItem, 0, 0 );
		}
		else
		{
			mbrItemPos[ (int)eITEMID.PREV ] = new Vector3( 0, vItemSize.y + fSpacePerItem, 0 );
			mbrItemPos[ (int)eITEMID.NEXT ] = new Vector3( 0, -vItemSize.y - fSpacePerItem, 0 );
		}

		// 項目生成
		int sItemIndex;
		HpScrollItem scoItem;
		
		// ーー now
		sItemIndex = sInitialId;
		scoItem = CreateSingleItem( sItemIndex, eITEMID.NOW );
		mbrListItems[ (int)eITEMID.NOW ] = scoItem;
		
		// ーー prev
		sItemIndex = ( ( sInitialId - 1 ) < 0 ) ? ( itemNum - 1 ) : ( sInitialId - 1 );
		scoItem = CreateSingleItem( sItemIndex, eITEMID.PREV );
		mbrListItems[ (int)eITEMID.PREV ] = scoItem;
		
		// Sets PREV's order among this object's children; the backward slide repeats this order
		// with NOW after it.
		mbrListItems[ (int)eITEMID.PREV ].transform.SetSiblingIndex( 1 );

		// ーー next
		sItemIndex = ( sInitialId + 1 ) % itemNum;
		scoItem = CreateSingleItem( sItemIndex, eITEMID.NEXT );
		mbrListItems[ (int)eITEMID.NEXT ] = scoItem;
	}

	/// <summary>
	/// イーズアウト補間比率の取得
	/// </summary>
	/// <param name="fTimeNow">開始してからの経過時間</param>
	/// <param name="fTimeDuration">合計時間</param>
	/// <param name="fEase">加減速パラメータ</param>
	/// <returns>補間比率</returns>
	private float TweenEaseOut( float fTimeNow, float fTimeDuration, float fEase )
	{
		// A zero or negative duration returns 1, so the slide snaps to its end.
		if ( fTimeDuration <= 0 )
		{
			return 1.0f;
		}

		// フォーミュラ： output = 1 - ( 1 - input ) ^ ease

		// ーーー 持続時間から補間比率の取得
		float	thisEase;
		// Values below 1 are raised to 1, which gives linear motion.
		thisEase = Mathf.Max( 1.0f, fEase );
		float	thisTimeNow;
		thisTimeNow = Mathf.Min( fTimeNow, fTimeDuration );
		
		return 1.0f - Mathf.Pow( ( 1.0f - thisTimeNow / fTimeDuration ), thisEase );
	}

	/// <summary>
	/// 外部由来の命令に依存しないAnimation更新
	/// </summary>
	private void ProcessAnimation()
	{
		// With no entries, any pending slide is cancelled.
		if ( itemNum <= 0 )
		{
			mbrAnimBegin = false;
			return;
		}

		bool bAnimDone = false;
		
		if ( mbrAnimBegin == true )
		{
			mbrAnimCounter += Time.deltaTime;
			
			float animDuration = moveDuration;
			// Clamping makes the final frame land exactly on the eased value 1, so the clones end
			// precisely on slot positions before the slots are rotated.
			if ( mbrAnimCounter >= animDuration )
			{
				mbrAnimCounter = animDuration;
				bAnimDone = true;
			}
			
			float normalizedTime = TweenEaseOut( mbrAnimCounter, animDuration, moveEase );
			
			Vector3 matNowPos = mbrAnimPosFrom + normalizedTime * ( mbrAnimPosTo - mbrAnimPosFrom );
			
			Vector3 adjustNowPos;
			// The whole row is translated by the same offset, so NOW reaches the eased point and
			// the neighbours keep their spacing. Every slot must hold a clone here.
			adjustNowPos = matNowPos - mbrListItems[ (int)eITEMID.NOW ].transform.localPosition;
			
			for ( int nCount = 0; nCount < mbrListItems.Count; nCount ++ )
			{
				Vector3 vAnimPositionNow = mbrListItems[ nCount ].transform.localPosition;
				vAnimPositionNow += adjustNowPos;
				mbrListItems[ nCount ].transform.localPosition = vAnimPositionNow;
			}
		}

		// ーーーー Aniation終了
		if ( bAnimDone == true )
		{
			mbrAnimBegin = false;
			mbrAnimCounter = 0;
			
			// ーー animation完了時に入っていたののを優先
			// ーー ( 次のAnim地点で使用する時点では既に変わっているため．)
			if ( mbrAnimIsNext == true )
			{
				// ーーー animation完了時に入っていたの
				mbrItemIdNow = mbrDstId;

				DestroySingleItem( eITEMID.PREV );
				
				int sNewItemIndexPrev = ( ( mbrItemIdNow - 1 ) < 0 ) ? ( itemNum - 1 ) : ( mbrItemIdNow - 1 );
				// The old current clone is kept as the new PREV only if it already shows the right
				// index. Example: itemNum 2, 0→1 gives new prev 0, so it is kept. Otherwise (e.g.
				// itemNum 5, jump 1→3 needs prev 2), it is destroyed and item 2 is created at the
				// PREV position.
				if ( mbrListItems[ (int)eITEMID.NOW ].itemIndex == sNewItemIndexPrev )
				{
					// ーー prev404の際に、index差重複防止処理
					mbrListItems[ (int)eITEMID.PREV ] = mbrListItems[ (int)eITEMID.NOW ];
				}
				else
				{
					// ーー prev404
					DestroySingleItem( eITEMID.NOW );
					mbrListItems[ (int)eITEMID.PREV ] = CreateSingleItem( sNewItemIndexPrev, eITEMID.PREV );
				}
				// ーー now
				mbrListItems[ (int)eITEMID.NOW ] = mbrListItems[ (int)eITEMID.NEXT ];

				// ーー next202

				int sNewItemIndexNext = ( ( mbrItemIdNow + 1 ) >= itemNum ) ? 0 : ( mbrItemIdNow + 1 );
				// The new NEXT clone is created at the NEXT slot position, which the shifted row
				// has just vacated.
				mbrListItems[ (int)eITEMID.NEXT ] = CreateSingleItem( sNewItemIndexNext, eITEMID.NEXT );
			}
			else
			{
				// ーーー animation完了時に入っていたの
				mbrItemIdNow = mbrDstId;

				// Backward case mirrors the forward one: the old PREV clone is now at the origin
				// and the old NOW clone is at the NEXT position.
				DestroySingleItem( eITEMID.NEXT );

				int sNewItemIndexNext = ( ( mbrItemIdNow + 1 ) >= itemNum ) ? 0 : ( mbrItemIdNow + 1 );
				if ( mbrListItems[ (int)eITEMID.NOW ].itemIndex == sNewItemIndexNext )
				{
					// ーー prev404の際に、index差重複防止処理
					mbrListItems[ (int)eITEMID.NEXT ] = mbrListItems[ (int)eITEMID.NOW ];
				}
				else
				{
					// ーー prev404
					DestroySingleItem( eITEMID.NOW );
					mbrListItems[ (int)eITEMID.NEXT ] = CreateSingleItem( sNewItemIndexNext, eITEMID.NEXT );
				}
				// ーー now
				mbrListItems[ (int)eITEMID.NOW ] = mbrListItems[ (int)eITEMID.PREV ];
				
				// ーー next202
				
				int sNewItemIndexPrev = ( ( mbrItemIdNow - 1 ) < 0 ) ? ( itemNum - 1 ) : ( mbrItemIdNow - 1 );
				mbrListItems[ (int)eITEMID.PREV ] = CreateSingleItem( sNewItemIndexPrev, eITEMID.PREV );

				// Reapplies the child order after rotation, with PREV then NOW.
				mbrListItems[ (int)eITEMID.PREV ].transform.SetSiblingIndex( 1 );
				mbrListItems[ (int)eITEMID.NOW ].transform.SetSiblingIndex( 2 );
			}

			// Fires only after the slots are rebuilt, so GetCurrentItemIndex already returns the
			// new index.
			ScrollEndCallBack();
		}
	}

	/// <summary>
	/// マウス位置を取得(アスペクト比を考えて補正する．)
	/// </summary>
	/// <returns>canvas座標系における座標</returns>
	private Vector3 GetMousePosInCanvasSpace( Canvas pCanvas )
	{
		// Without a canvas or its world camera, the raw screen pixel position is returned
		// unchanged.
		Vector3			vWorldMousePoint;
		vWorldMousePoint = Input.mousePosition;
		if ( pCanvas != null )
		{
			Camera		objCamera;
			objCamera = pCanvas.worldCamera;
			if ( objCamera != null )
			{
				Vector3	vPosCamera	= objCamera.transform.position;
				// Depth is the z distance from the camera to this object, so the converted point
				// lies on this object's plane.
				vWorldMousePoint.z = transform.position.z - vPosCamera.z;
				vWorldMousePoint = objCamera.ScreenToWorldPoint( vWorldMousePoint );
			}
		}
		else
		{
			Debug.LogError( "[HpCenteredList] canvas is NULL!!" );
		}

		return vWorldMousePoint;
	}

	/// <summary>
	/// 表示エリアのワールド座標系AABB(軸並行境界箱)を取得
	/// </summary>
	private void GetWorldSpaceAABB( out Vector3 vMinArea, out Vector3 vMaxArea )
	{
		// Stays at zero when there is no RectTransform.
		vMinArea = new Vector3();
		vMaxArea = new Vector3();

		RectTransform		thisRect;
		thisRect = transform.GetComponent< RectTransform >();
		if ( thisRect != null)
		{
			Vector3[]	vCorners = new Vector3[4];
			// The four world corners are reduced to their min and max in x and y; z keeps corner
			// 0's value.
			thisRect.GetWorldCorners( vCorners );

			// ーーー 通常のワールド座標系の場合はワールド座標系の姿勢軸に並行になるのでバグる．
			vMinArea = vCorners[0];
			vMaxArea = vCorners[0];
			for ( int nIndex = 1; nIndex < vCorners.Length; nIndex ++)
			{
				if ( vMinArea.x > vCorners[nIndex].x )	vMinArea.x = vCorners[nIndex].x;
				if ( vMinArea.y > vCorners[nIndex].y )	vMinArea.y = vCorners[nIndex].y;

				if ( vMaxArea.x < vCorners[nIndex].x )	vMaxArea.x = vCorners[nIndex].x;
				if ( vMaxArea.y < vCorners[nIndex].y )	vMaxArea.y = vCorners[nIndex].y;
			}
		}
	}

	/// <summary>
	/// canvas座標系を考慮したマウス座標と表示エリアのワールド座標系AABB(軸並行境界箱)との衝突判定
	/// </summary>
	/// <returns></returns>
	private bool CollideWithMouse( Canvas pCanvas )
	{
		Vector3		vWorldMousePoint		= GetMousePosInCanvasSpace( pCanvas );

		Vector3		vMinArea = new Vector3(), vMaxArea = new Vector3();
		GetWorldSpaceAABB( out vMinArea, out vMaxArea );

		// Compares the squared distance from the point to the box with EPSILON squared (1e-6), so
		// only points inside or on the box count.
		float		EPSILON				= 0.001f;
		float		fDistance			= 0;

		// Each axis adds the squared gap only when the point is outside the box on that axis.
		// Example: a point 5 units past max x with y inside gives 25, which is a miss.
		if ( vWorldMousePoint.x < vMinArea.x )
		{
			fDistance += ( vWorldMousePoint.x - vMinArea.x ) * ( vWorldMousePoint.x - vMinArea.x );
		}
		else if ( vWorldMousePoint.x > vMaxArea.x )
		{
			fDistance += ( vWorldMousePoint.x - vMaxArea.x ) * ( vWorldMousePoint.x - vMaxArea.x );
		}

		if ( vWorldMousePoint.y < vMinArea.y )
		{
			fDistance += ( vWorldMousePoint.y - vMinArea.y ) * ( vWorldMousePoint.y - vMinArea.y );
		}
		else if ( vWorldMousePoint.y > vMaxArea.y )
		{
			fDistance += ( vWorldMousePoint.y - vMaxArea.y ) * ( vWorldMousePoint.y - vMaxArea.y );
		}

		if ( vWorldMousePoint.z < vMinArea.z )
		{
			fDistance += ( vWorldMousePoint.z - vMinArea.z ) * ( vWorldMousePoint.z - vMinArea.z );
		}
		else if ( vWorldMousePoint.x > vMaxArea.x )
		{
			fDistance += ( vWorldMousePoint.z - vMaxArea.z ) * ( vWorldMousePoint.z - vMaxArea.z );
		}

		return ( fDistance <= EPSILON * EPSILON );
	}

	/// <summary>
	/// 停止位置
	/// </summary>
	private void ScrollEnterCallBack()
	{
		// The registered action is invoked if one is set; no-op otherwise.
		if ( mbrCbScrollEnter != null )
		{
			mbrCbScrollEnter();
		}
	}

	/// <summary>
	/// 停止位置
	/// </summary>
	private void ScrollEndCallBack()
	{
		if ( mbrCbScrollEnd != null )
		{
			mbrCbScrollEnd();
		}
	}

	/// <summary>
	/// スクロールエリアの領域を取得
	/// </summary>
	/// <param name="vMinArea"></param>
	/// <param name="vMaxArea"></param>
	public void GetScrollableArea( out Vector2 vMinArea, out Vector2 vMaxArea )
	{
		// Same reduction as GetWorldSpaceAABB but in local space; the Vector2 outputs drop z.
		vMinArea = new Vector2();
		vMaxArea = new Vector2();

		RectTransform		thisRect;
		thisRect = transform.GetComponent< RectTransform >();
		if ( thisRect != null)
		{
			Vector3[]	vCorners = new Vector3[4];
			thisRect.GetLocalCorners( vCorners );

			// ーーー 通常のワールド座標系の場合はワールド座標系の姿勢軸に並行になるのでバグる．
			vMinArea = vCorners[0];
			vMaxArea = vCorners[0];
			for ( int nIndex = 1; nIndex < vCorners.Length; nIndex ++)
			{
				if ( vMinArea.x > vCorners[nIndex].x )	vMinArea.x = vCorners[nIndex].x;
				if ( vMinArea.y > vCorners[nIndex].y )	vMinArea.y = vCorners[nIndex].y;

				if ( vMaxArea.x < vCorners[nIndex].x )	vMaxArea.x = vCorners[nIndex].x;
				if ( vMaxArea.y < vCorners[nIndex].y )	vMaxArea.y = vCorners[nIndex].y;
			}
		}
	}
	
	/// <summary>
	/// 外部命令：生成
	/// </summary>
	public void Create( int sInitialId = 0 )
	{
		CreateListItems( sInitialId );
	}

	/// <summary>
	/// 外部命令：移動命令->次
	/// </summary>
	public void GoToNextItem()
	{
		// Wraps forward: with itemNum 5 and current 4, the target is 0. The slide always moves in
		// the "next" direction.
		int sIndex = ( ( mbrItemIdNow + 1 ) >= itemNum ) ? 0 : mbrItemIdNow + 1;
		GoToIndex( true, sIndex );
	}

	/// <summary>
	/// 外部命令：移動命令->前
	/// </summary>
	public void GoToPrevItem()
	{
		// Wraps backward: with current 0 and itemNum 5, the target is 4.
		int sIndex = ( ( mbrItemIdNow - 1 ) < 0 ) ? ( itemNum - 1 ) : ( mbrItemIdNow - 1 );
		GoToIndex( false, sIndex );
	}
	
	/// <summary>
	/// 外部命令：移動命令->特定要素
	/// </summary>
	/// <param name="tweenMoveNext">方向、トゥイーン命令用</param>
	/// <param name="sDstId">次のインテックス</param>
	public void GoToIndex( bool tweenMoveNext, int sDstId )
	{
		// Requests made mid-slide are dropped, not queued.
		if ( IsTweening() )
		{
			return;
		}

		// An out-of-range or unchanged target does nothing and fires no enter callback.
		if ( sDstId >= 0 && sDstId < itemNum )
		{
			if ( sDstId != mbrItemIdNow )
			{
				mbrDstId = sDstId;
				// The direction comes from the caller, not from comparing indices, so any target
				// can be reached by sliding either way.
				if ( tweenMoveNext == true )
				{
					DestroySingleItem( eITEMID.NEXT );

					// The destination replaces whatever neighbour occupied the leading slot before
					// the slide starts.
					mbrListItems[ (int)eITEMID.NEXT ] = CreateSingleItem( mbrDstId, eITEMID.NEXT );

					mbrAnimBegin = true;
					mbrAnimPosFrom = mbrItemPos[ (int)eITEMID.NOW ];
					mbrAnimPosTo = mbrItemPos[ (int)eITEMID.PREV ];
					mbrAnimIsNext = true;
				}
				else
				{
					DestroySingleItem( eITEMID.PREV );

					mbrListItems[ (int)eITEMID.PREV ] = CreateSingleItem( mbrDstId, eITEMID.PREV );

					mbrAnimBegin = true;
					mbrAnimPosFrom = mbrItemPos[ (int)eITEMID.NOW ];
					mbrAnimPosTo = mbrItemPos[ (int)eITEMID.NEXT ];
					mbrAnimIsNext = false;

					mbrListItems[ (int)eITEMID.PREV ].transform.SetSiblingIndex( 1 );
					mbrListItems[ (int)eITEMID.NOW ].transform.SetSiblingIndex( 2 );
				}

				ScrollEnterCallBack();
			}
		}
	}
		
	/// <summary>
	/// 外部命令：現在位置取得
	/// </summary>
	/// <returns></returns>
	public int GetCurrentItemIndex()
	{
		return mbrItemIdNow;
	}

	/// <summary>
	/// 現在bTweening中か？（NGUIではTweeningが存在しないため構外側から判定は出来ないための代替判定）
	/// </summary>
	/// <returns></returns>
	public bool IsTweening()
	{
		// True from the start of a slide until the frame ProcessAnimation finishes it.
		return mbrAnimBegin;
	}
	
	/// <summary>
	/// スクロール範囲とマウスの当たり判定
	/// </summary>
	public bool IsMouseInsideScrollableArea( Canvas pCanvas )
	{
		return CollideWithMouse( pCanvas );
	}

	/// <summary>
	/// 停止位置
	/// </summary>
	public void SetScrollEnter( System.Action pCallBack )
	{
		// Holds a single delegate; setting a new one replaces the previous one.
		mbrCbScrollEnter = pCallBack;
	}

	/// <summary>
	/// 停止位置
	/// </summary>
	public void SetScrollEnd( System.Action pCallBack )
	{
		mbrCbScrollEnd = pCallBack;
	}
}
