/*
 * Lays out a row or column of clones of a template HpScrollItem, centred on this object, and tests
 * whether the mouse is over this object's rectangle. Create, also run from Start when
 * autoCreateOnStart is set, destroys the previous clones. It then spaces new ones by item size
 * plus spacePerItem, tags each with its index and keeps them in mbrListItems, which GetListItems
 * hands out directly. IsMouseInsideScrollableArea converts the mouse position to world space
 * through the canvas camera and compares it with the world-space bounds of this RectTransform.
 */
using UnityEngine;
using System.Collections.Generic;

public class HpCenteredList : MonoBehaviour {

	public enum eTYPE {
		HORIZONTAL 	= 0,
		VERTICAL 	= 1,
	}

	public bool autoCreateOnStart;
	public eTYPE listType;
	public HpScrollItem itemToClone;
	public int itemNum = 1;
	public float spacePerItem = 2.0f;

	/// <summary>
	/// Clones made by the last Create; GetListItems returns this same list object, which is cleared
	/// and refilled on each rebuild.
	/// </summary>
	List<HpScrollItem> mbrListItems = new List<HpScrollItem>();
	
	// Use this for initialization
	public void Start () {

		if (this.autoCreateOnStart) {
			Create();
		}
	}
	
	// Update is called once per frame
	public void Update () 
	{
	}

	/// <summary>
	/// Destroys each clone's GameObject, skipping entries that are already null, then empties the
	/// list; Unity destroys objects at the end of the frame, so old clones can still exist during
	/// the frame of a rebuild.
	/// </summary>
	private void DestroyListItems()
	{
		for (int i = 0; i < mbrListItems.Count; ++i) {
			if (mbrListItems[i] != null) {
				Destroy(mbrListItems[i].gameObject);
				mbrListItems[i] = null;
			}
		}

		mbrListItems.Clear();
	}

	private void CreateListItems()
	{
		// With a zero or negative count only the template is hidden; clones from an earlier Create
		// stay in place.
		if ( this.itemNum <= 0 ) {			
			itemToClone.gameObject.SetActive(false);
			return;
		}

		DestroyListItems();

		// The template is activated before cloning so every clone starts active, and it is hidden
		// again at the end so only the clones show.
		itemToClone.gameObject.SetActive(true);

		Vector2 itemSizeV2 = new Vector2( itemToClone.widthX, itemToClone.heightY);
		float spacePerItem = this.spacePerItem;

		if (this.listType == eTYPE.HORIZONTAL)
		{
			// The first item sits half the total span left of centre. Example: 3 items of width 10
			// with spacing 2 give a step of 12 and a start of -(2*0.5)*12 = -12, so the items land
			// at -12, 0 and 12.
			float deltaXPos = itemSizeV2.x + spacePerItem;
			float xPos = ((this.itemNum - 1) * 0.5f) * deltaXPos;

			Vector3 vPos = new Vector3( -xPos, 0, 0);
			for (int i = 0; i < itemNum; ++i)
			{
				GameObject newitemGO = Instantiate(itemToClone.gameObject);
				
				HpScrollItem newitem = newitemGO.GetComponent<HpScrollItem>();
				newitem.transform.name = "Item-" + i;
				// Passing false keeps the clone's local values, so the localPosition set next is
				// relative to this list.
				newitem.transform.SetParent( this.transform, false);
				newitem.transform.localPosition = vPos;
				newitem.itemIndex = i;
				
				mbrListItems.Add(newitem);
				
				vPos.x += deltaXPos;
			}
		}
		else if (this.listType == eTYPE.VERTICAL)
		{
			float deltaYPos = itemSizeV2.y + spacePerItem;
			float yPos = ((this.itemNum - 1) * 0.5f) * deltaYPos;

			// Vertical lists start at +yPos and step downward, so index 0 is the highest item.
			Vector3 vPos = new Vector3( 0, yPos, 0);
			for (int i = 0; i < this.itemNum; ++i)
			{
				GameObject newitemGO = Instantiate(itemToClone.gameObject);
				
				HpScrollItem newitem = newitemGO.GetComponent<HpScrollItem>();
				newitem.transform.name = "Item-" + i;
				newitem.transform.SetParent( this.transform, false);
				newitem.transform.localPosition = vPos;
				newitem.itemIndex = i;
				
				mbrListItems.Add(newitem);
				
				vPos.y -= deltaYPos;
			}
		}
		
		itemToClone.gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns Input.mousePosition unchanged, in pixels, when the canvas has no world camera, and
	/// logs an error for a null canvas; otherwise it converts the position to world space.
	/// </summary>
	private Vector3 GetMousePosInCanvasSpace(Canvas pCanvas)
	{
		// マウスの位置はタッチ位置に入る
		Vector3 vMouse = Input.mousePosition;
		if (pCanvas != null) 
		{
			Camera cam = pCanvas.worldCamera;
			if (cam != null) 
			{
				// 表示されているそのまま使うとrayが重なって正しくタッチが取れなくなる
				// そのためrayが重ならないようにz値を調整する
				Vector3 vCamPos = cam.transform.position;
				// ScreenToWorldPoint reads z as depth from the camera, so using the z difference
				// between the list and the camera puts the point at the list's depth.
				vMouse.z = this.transform.position.z - vCamPos.z;
				
				// ピクセル座標からワールド座標に変換
				vMouse = cam.ScreenToWorldPoint(vMouse);
			}
		} 
		else 
		{
			Debug.LogError("[HpCenteredList] canvas is NULL!!");
		}
		
		return vMouse;
	}

	/// <summary>
	/// Builds a world-space min/max box from the four RectTransform corners; without a
	/// RectTransform both outputs stay zero.
	/// </summary>
	private void GetWorldSpaceAABB(out Vector3 vMinArea, out Vector3 vMaxArea)
	{
		vMinArea = new Vector3 ();
		vMaxArea = new Vector3 ();

		RectTransform rt = this.transform.GetComponent<RectTransform> ();
		if (rt != null) 
		{
			Vector3[] vWorldCorners = new Vector3[4];
			rt.GetWorldCorners (vWorldCorners);

			vMinArea = vWorldCorners [0];
			vMaxArea = vWorldCorners [0];

			for (int i = 1; i < vWorldCorners.Length; ++i) 
			{
				if (vMinArea.x > vWorldCorners [i].x) {
					vMinArea.x = vWorldCorners [i].x;
				}
				if (vMinArea.y > vWorldCorners [i].y) {
					vMinArea.y = vWorldCorners [i].y;
				}
				if (vMaxArea.x < vWorldCorners [i].x) {
					vMaxArea.x = vWorldCorners [i].x;
				}
				if (vMaxArea.y < vWorldCorners [i].y) {
					vMaxArea.y = vWorldCorners [i].y;
				}
			}
		}
	}

	private bool CollideWithMouse(Canvas pCanvas)
	{
		Vector3 vMouse = GetMousePosInCanvasSpace (pCanvas);

		// AABB内にいるかチェック
		Vector3 vApMinArea = new Vector3();
		Vector3 vApMaxArea = new Vector3();

		GetWorldSpaceAABB (out vApMinArea, out vApMaxArea);

		// Sums the squared distance from the mouse to the box along each axis where the mouse lies
		// outside it, then accepts anything within 0.001 units, so a point inside or on the edge
		// counts as a hit.
		float dist = 0.001f;
		float distanceSq = 0.0f;
		if (vMouse.x < vApMinArea.x) {
			distanceSq += (vMouse.x - vApMinArea.x)*(vMouse.x - vApMinArea.x);
		} else if (vMouse.x > vApMaxArea.x) {
			distanceSq += (vMouse.x - vApMaxArea.x)*(vMouse.x - vApMaxArea.x);
		}

		if (vMouse.y < vApMinArea.y) {
			distanceSq += (vMouse.y - vApMinArea.y)*(vMouse.y - vApMinArea.y);
		} else if (vMouse.y > vApMaxArea.y) {
			distanceSq += (vMouse.y - vApMaxArea.y)*(vMouse.y - vApMaxArea.y);
		}

		if (vMouse.z < vApMinArea.z) {
			distanceSq += (vMouse.z - vApMinArea.z)*(vMouse.z - vApMinArea.z);
		} else if (vMouse.x > vApMaxArea.x) {
			distanceSq += (vMouse.z - vApMaxArea.z)*(vMouse.z - vApMaxArea.z);
		}

		return (distanceSq <= dist*dist);
	}


	#region  public method
	//-----------------------------------------------------------------------
	// public
	public void Create()
	{
		CreateListItems ();
	}
	
	public List<HpScrollItem> GetListItems()
	{
		return this.mbrListItems;
	}

	public bool IsMouseInsideScrollableArea(Canvas pCanvas)
	{
		return CollideWithMouse (pCanvas);
	}

	#endregion
}
