using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スクロールリストの項目
/// -- One entry of a scroll list: the group that clones it gives it its data index and its slot
/// (items run down from the group's origin in a vertical list, right in a horizontal one, each
/// centred in a slot of its size plus the spacing).
/// </summary>
public class HpScrollItem : MonoBehaviour
{
	public int				itemIndex;				// データ番号 | index of the entry this item shows
	public float			widthX = 100.0f;		// 項目の幅
	public float			heightY = 100.0f;		// 項目の高さ

	protected bool			mbrIsHorizontal;		// 並び方向（横）
	protected float			mbrSpacePerItem;		// 項目間隔

	/// <summary>
	/// Movement below this many view units between two frames is jitter, not scrolling.
	/// </summary>
	private const float		c_MOVE_EPSILON = 0.5f;

	private ScrollRect		mbrScrollRect;
	private Vector3			mbrPrevPos;
	private Vector3			mbrPressPos;
	private bool			mbrHasPrevPos;
	private bool			mbrIsMovedNow;
	private bool			mbrIsPressed;

	private void Update()
	{
		Vector3 vPos = GetPosInContentSpace();

		mbrIsMovedNow = mbrHasPrevPos && ( vPos - mbrPrevPos ).magnitude > c_MOVE_EPSILON;
		mbrPrevPos = vPos;
		mbrHasPrevPos = true;

		if ( Input.GetMouseButtonDown( 0 ) )
		{
			mbrPressPos = vPos;
			mbrIsPressed = true;
		}
		else if ( !Input.GetMouseButton( 0 ) && !Input.GetMouseButtonUp( 0 ) )
		{
			mbrIsPressed = false;
		}
	}

	/// <summary>
	/// スクロール中か
	/// -- True while the list carries this item along (it moved during the last frame), or when it
	/// has moved since the pointer went down on a press that is still held or ends this frame, so a
	/// drag never counts as a tap.
	/// </summary>
	public bool IsMoved()
	{
		if ( mbrIsMovedNow )
		{
			return true;
		}

		return mbrIsPressed && ( GetPosInContentSpace() - mbrPressPos ).magnitude > c_MOVE_EPSILON;
	}

	/// <summary>
	/// 項目中心のスクロール空間座標
	/// -- Centre of this item in the local space of the ScrollRect that shows it, so 0 is that
	/// view's pivot (its centre for a centred view). Without a ScrollRect above it, the centre in its
	/// parent's space.
	/// </summary>
	public Vector3 GetPosInContentSpace()
	{
		Vector2 vPivot = GetPivot();
		Vector3 vCenter = transform.TransformPoint( new Vector3( ( 0.5f - vPivot.x ) * widthX, ( 0.5f - vPivot.y ) * heightY, 0 ) );

		if ( mbrScrollRect == null )
		{
			mbrScrollRect = GetComponentInParent<ScrollRect>();
		}

		if ( mbrScrollRect != null )
		{
			return mbrScrollRect.transform.InverseTransformPoint( vCenter );
		}

		return ( transform.parent != null ) ? transform.parent.InverseTransformPoint( vCenter ) : vCenter;
	}

	/// <summary>
	/// 表示範囲による有効・無効切り替え
	/// -- Keeps this item's GameObject active only while its box along the scroll axis overlaps the
	/// world-space view box widened by (activePageNum - 1) view lengths on each side; 1 keeps just
	/// the items at least partly in view.
	/// </summary>
	public void ProcessActiveControl( Vector3 vMinArea, Vector3 vMaxArea, bool isHorizontal, int activePageNum )
	{
		Vector2 vPivot = GetPivot();
		Vector3 vLow = transform.TransformPoint( new Vector3( -vPivot.x * widthX, -vPivot.y * heightY, 0 ) );
		Vector3 vHigh = transform.TransformPoint( new Vector3( ( 1 - vPivot.x ) * widthX, ( 1 - vPivot.y ) * heightY, 0 ) );

		float fViewMin = isHorizontal ? Mathf.Min( vMinArea.x, vMaxArea.x ) : Mathf.Min( vMinArea.y, vMaxArea.y );
		float fViewMax = isHorizontal ? Mathf.Max( vMinArea.x, vMaxArea.x ) : Mathf.Max( vMinArea.y, vMaxArea.y );
		float fItemMin = isHorizontal ? Mathf.Min( vLow.x, vHigh.x ) : Mathf.Min( vLow.y, vHigh.y );
		float fItemMax = isHorizontal ? Mathf.Max( vLow.x, vHigh.x ) : Mathf.Max( vLow.y, vHigh.y );

		float fMargin = ( fViewMax - fViewMin ) * Mathf.Max( 0, activePageNum - 1 );
		bool bActive = fItemMax >= fViewMin - fMargin && fItemMin <= fViewMax + fMargin;

		if ( gameObject.activeSelf != bActive )
		{
			gameObject.SetActive( bActive );
		}
	}

	/// <summary>
	/// グループからの配置情報
	/// </summary>
	internal void SetLayout( bool isHorizontal, float fSpacePerItem )
	{
		mbrIsHorizontal = isHorizontal;
		mbrSpacePerItem = fSpacePerItem;
	}

	/// <summary>
	/// 生成直後の初期化（グループ項目が中身を作る）
	/// </summary>
	internal virtual void InitItem( HpScrollItem pItemToClone )
	{
	}

	/// <summary>
	/// 指定スロットへ配置
	/// -- Slot s of a vertical list spans y from -s * (heightY + space) down by heightY, centred on
	/// x = 0; a horizontal list runs from x = s * (widthX + space), centred on y = 0. The pivot is
	/// honoured, so e.g. slot 2 of height 100, space 2 and a centre pivot puts y at -254.
	/// </summary>
	internal void PlaceAtSlot( int sSlot )
	{
		Vector2 vPivot = GetPivot();
		Vector3 vPos = transform.localPosition;

		if ( mbrIsHorizontal )
		{
			vPos.x = sSlot * ( widthX + mbrSpacePerItem ) + widthX * vPivot.x;
			vPos.y = ( vPivot.y - 0.5f ) * heightY;
		}
		else
		{
			vPos.x = ( vPivot.x - 0.5f ) * widthX;
			vPos.y = -sSlot * ( heightY + mbrSpacePerItem ) - heightY * ( 1 - vPivot.y );
		}

		transform.localPosition = vPos;
	}

	protected Vector2 GetPivot()
	{
		RectTransform pRect = transform as RectTransform;

		return ( pRect != null ) ? pRect.pivot : new Vector2( 0.5f, 0.5f );
	}
}
