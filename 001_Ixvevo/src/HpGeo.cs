/*
 * Computes world-space axis-aligned bounds of a RectTransform and tests two such boxes for overlap
 * in x and y. It can also let that rect be dragged with the pointer. Initialize picks the canvas,
 * falling back to the main canvas, hooks the drag button's press to StartDragging and caches this
 * rect's bounds. Dragging runs only after SetEnableDrag(true). Then each MainUpdate ends the drag
 * once HpDef.CheckIsScreenTouched reports true; otherwise it moves the rect to the pointer and
 * clamps it to the optional border.
 */
using UnityEngine;

/// <summary>
/// 領域系
/// </summary>
public class HpGeo : MonoBehaviour
{
	[SerializeField] private RectTransform rectTransformToCheck; // チェックしたいルート (領域)
	[SerializeField] private HpButtonEX buttonToDrag;

	private RectTransform mbrRectDragBorder = null;
	private Canvas mbrTargetCanvas;
	private bool mbrEnableDrag = false;
	private bool mbrIsDragging = false;

	private Vector3 mbrMinA = Vector3.zero; // 最小座標
	private Vector3 mbrMaxA = Vector3.zero; // 最大座標

	// 軸に沿った AABB（軸並行境界ボックス）で衝突検出
	public static bool IsCollisionXY
	(
		Vector3 vMinB,  // TargetAABB最小座標
		Vector3 vMaxB,  // TargetAABB最大座標
		Vector3 vMinA,  // ThisAABB最小座標
		Vector3 vMaxA   // ThisAABB最大座標
	)
	{
		// Returns false only when the boxes are separated on x or y. Touching edges count as a hit
		// (A max x 5 with B min x 5 gives true), and z is ignored.
		if (vMaxA.x < vMinB.x || vMaxA.y < vMinB.y || vMinA.x > vMaxB.x || vMinA.y > vMaxB.y)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// ドラッグアンドドロップで使う
	/// </summary>
	public void Initialize(Canvas pCanvas)
	{
		if (pCanvas != null)
		{
			mbrTargetCanvas = pCanvas;
		}
		else
		{
			mbrTargetCanvas = HpUIManager.GetMainCanvas();
		}

		if (buttonToDrag != null)
		{
			buttonToDrag.OnClickDown(StartDragging);
		}
		else
		{
			mbrEnableDrag = false;
		}

		FindAABBMinMax(out mbrMinA, out mbrMaxA);
	}

	public void MainUpdate()
	{
		if (!mbrEnableDrag)
		{
			return;
		}

		TriggerDragDrop();
		ProcessDragDrop();
	}

	/// <summary>
	/// 最小座標と最大座標を求める
	/// </summary>
	public void FindAABBMinMax
	(
		out Vector3 outMin, // [out] AABB最小座標
		out Vector3 outMax  // [out] AABB最大座標
	)
	{
		outMin = new Vector3();
		outMax = new Vector3();

		Vector3[] v = new Vector3[4]; // 現在の座標
		// The four world corners are folded into a component-wise min and max, so a rotated rect
		// gives the box that encloses all its corners.
		rectTransformToCheck.GetWorldCorners(v);

		// 最小値
		outMin = v[0];
		// 最大値
		outMax = v[0];

		for (uint i = 1; i < 4; ++i)
		{
			// x座標の処理
			if (v[i].x < outMin.x)
			{
				outMin.x = v[i].x;
			}

			// y座標の処理
			if (v[i].y < outMin.y)
			{
				outMin.y = v[i].y;
			}

			// z座標の処理
			if (v[i].z < outMin.z)
			{
				outMin.z = v[i].z;
			}

			// x座標の処理
			if (v[i].x > outMax.x)
			{
				outMax.x = v[i].x;
			}

			// y座標の処理
			if (v[i].y > outMax.y)
			{
				outMax.y = v[i].y;
			}

			// z座標の処理
			if (v[i].z > outMax.z)
			{
				outMax.z = v[i].z;
			}
		}
	}

	/// <summary>
	/// 軸に沿った AABB（軸並行境界ボックス）で衝突検出
	/// </summary>
	public bool IsCollisionXY(HpGeo pOther, bool bUpdateThis = true)
	{
		Vector3 vMinB; // TargetAABB最小座標
		Vector3 vMaxB; // TargetAABB最大座標

		pOther.FindAABBMinMax(out vMinB, out vMaxB);

		return IsCollisionXY(vMinB, vMaxB, bUpdateThis);
	}

	/// <summary>
	/// 軸に沿った AABB（軸並行境界ボックス）で衝突検出
	/// </summary>
	public bool IsCollisionXY
	(
		Vector3 vMinB,  // TargetAABB最小座標
		Vector3 vMaxB,  // TargetAABB最大座標
		bool    bUpdateThis = true
	)
	{
		// With bUpdateThis false, the cached bounds from Initialize or an earlier call are used,
		// and they lag behind if the rect has moved since then.
		if (bUpdateThis)
		{
			FindAABBMinMax(out mbrMinA, out mbrMaxA);
		}

		return IsCollisionXY(vMinB, vMaxB, mbrMinA, mbrMaxA);
	}

	public bool GetIsDragging()
	{
		return mbrIsDragging;
	}

	public void SetEnableDrag(bool bEnableDrag)
	{
		mbrIsDragging = false;
		mbrEnableDrag = bEnableDrag;

		buttonToDrag.enabled = bEnableDrag;
	}

	public void SetDragBorder(RectTransform pRectDragBorder)
	{
		mbrRectDragBorder = pRectDragBorder;
	}

	public HpButtonEX GetButtonToDrag()
	{
		return buttonToDrag;
	}

	private void StartDragging()
	{
		mbrIsDragging = true;
	}

	private void TriggerDragDrop()
	{
		if (!HpDef.CheckIsScreenTouched())
		{
			return;
		}

		mbrIsDragging = false;
	}

	private Vector3 GetMousePosOnCanvas(Canvas pCanvas, float fZPosition)
	{
		Vector3 v = Input.mousePosition;
		v.z = fZPosition;
		// The pointer is put at the given depth and turned into a world point through the canvas
		// camera.
		v = pCanvas.worldCamera.ScreenToWorldPoint(v);

		Vector3 a = pCanvas.worldCamera.WorldToViewportPoint(v);
		Vector3 w = pCanvas.worldCamera.ViewportToWorldPoint(a);

		return w;
	}

	private void ProcessDragDrop()
	{
		if (!mbrIsDragging)
		{
			return;
		}

		Vector3 lPoint = rectTransformToCheck.transform.position;
		// The rect's current viewport depth is used so the dragged rect keeps its distance from
		// the camera.
		Vector3 lViewPos = mbrTargetCanvas.worldCamera.WorldToViewportPoint(lPoint);
		Vector3 lMousePos = GetMousePosOnCanvas(mbrTargetCanvas, lViewPos.z);

		rectTransformToCheck.transform.position = lMousePos;
		ProcessDragDropBorder();
	}

	private void ProcessDragDropBorder()
	{
		if (mbrRectDragBorder == null)
		{
			return;
		}

		Vector3 v = new Vector3();
		Vector3 w = new Vector3();
		HpDef.GetAABBMinMaxFromRect(mbrRectDragBorder, out v, out w);

		Vector3 i = new Vector3();
		Vector3 a = new Vector3();
		HpDef.GetAABBMinMaxFromRect(rectTransformToCheck, out i, out a);

		// Half the rect's extents. The position is clamped to stay at least this far inside each
		// border edge; for a border x of 0..10 and width 2, x is limited to 1..9.
		Vector3 y = 0.5f * (a - i);

		Vector3 pos = rectTransformToCheck.transform.position;

		pos.x = Mathf.Clamp(pos.x, v.x + y.x, w.x - y.x);
		pos.y = Mathf.Clamp(pos.y, v.y + y.y, w.y - y.y);

		rectTransformToCheck.transform.position = pos;
	}
}
