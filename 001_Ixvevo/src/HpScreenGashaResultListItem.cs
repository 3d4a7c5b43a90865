/*
 * Shows one card result as a list entry. It loads a face icon for the card, can show a limit-break
 * count or max marker and a new marker, and plays a light animation for higher-rarity limit-break
 * cards. Update tracks how far the mouse has moved since the button was pressed. The hold callback
 * registered on the face icon uses that distance to ignore holds made while dragging the list.
 * SetCardData must run before SwitchDisplay, PlayAnimation or any hold, since those use the face
 * icon and card data it sets.
 */
using UnityEngine;
using UnityEngine.UI;
using Daybreak;
using Daybreak.AssetBundleSystem;

public class HpScreenGashaResultListItem : MonoBehaviour
{
	/*=========================================================================*/
	//参照
	/*=========================================================================*/
	public HpScrollItem	item;
	public GameObject	objFaceIconRoot;
	public GameObject	objLimitBreakRoot;
	public GameObject	objNewRoot;

	public Image limitBreackCount;
	public Image limitBreakMax;
	public Sprite[] limitbreakCountSprite;

	public Animation cardLightAnimation;

	/*=========================================================================*/
	//変数
	/*=========================================================================*/
	private HpUserCard        mbrCardData = null;

	private HpFaceIcon        mbrFaceIcon = null;

	private Vector3	          mbrDragStartPos = Vector3.zero;
	private bool			  mbrIsDragging = false;
	/// <summary>
	/// Drag threshold in Input.mousePosition pixels, shared by every instance.
	/// </summary>
	static private float	  s_DragDistance = 50.0f;
	private float			  mbrDraggingDistance = 0.0f;
	
	private bool mbrIsLimitBreak = false;
	/*=========================================================================*/
	//更新
	/*=========================================================================*/
	/// <summary>
	///開始処理
	/// </summary>
	public void Start()
	{

	}

	/// <summary>
	///更新処理
	/// </summary>
	public void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			mbrDragStartPos = Input.mousePosition;
			mbrIsDragging = true;
		}

		// Distance is recomputed each frame while held; press at (100,100) and now at (130,140)
		// gives 50, which is not above 50, so a hold still counts.
		if( mbrIsDragging ) 
		{
			mbrDraggingDistance = ( mbrDragStartPos - Input.mousePosition ).magnitude;
		}

		// Release resets the distance, so a hold reported after release sees 0 and is never
		// treated as a drag.
		if(Input.GetMouseButtonUp(0))
		{
			mbrDragStartPos = Vector3.zero;
			mbrDraggingDistance = 0.0f;
			mbrIsDragging = false;
		}
	}

	public void SwitchDisplay()
	{
		mbrFaceIcon.SwitchDisplay();
	}

	public void PlayAnimation()
	{
		// Plays only after SetLimitBreak has run and when master rarity is 2 or more; otherwise
		// the animation object keeps its current active state.
		if( mbrCardData.GetMasterCard().rarity >= 2 && mbrIsLimitBreak ) 
		{
			cardLightAnimation.gameObject.SetActive( true );
			cardLightAnimation.Play();
		}
	}

	public void DisableAnimation()
	{
		cardLightAnimation.gameObject.SetActive(false);
	}
	
	public bool IsEndAnimation()
	{
		// An inactive light object counts as finished, so callers waiting on this are not blocked
		// when PlayAnimation did not play.
		if( !cardLightAnimation.gameObject.activeSelf ) { return true; }

		return !cardLightAnimation.isPlaying;
	}

	private void cbButtonClickHold()
	{
		// A hold is dropped only when both are true: the scroll item reports movement and the
		// pointer moved more than s_DragDistance.
		if( item.IsMoved() && mbrDraggingDistance > s_DragDistance)
		{
			return;
		}
		
		HpScreenGashaResult.I.HoldItem( this );
	}

	/*=========================================================================*/
	//公開
	/*=========================================================================*/
	///<summary>
	///IDを返す(HpUserCardのuserId)
	///</summary>
	public long GetID()
	{
		// Returns 0 while no card data is set.
		if( null == mbrCardData ) { return 0; }

		return mbrCardData.userId;
	}

	///<summary>
	///カードのユーザーデータを返す
	///</summary>
	public HpUserCard GetCardData()
	{
		return mbrCardData;
	}
	
	///<summary>
	///カードデータを設定する
	///</summary>
	public void SetCardData( HpUserCard cardData )
	{
		// Each call loads a new face icon under objFaceIconRoot.
		mbrFaceIcon = HpFaceIcon.LoadFaceIconL( objFaceIconRoot.transform );
		
		mbrCardData = cardData;
		mbrFaceIcon.SetCardData( mbrCardData, false, false );
		mbrFaceIcon.SetHold( cbButtonClickHold );
		mbrFaceIcon.SetSelected( false );
		mbrFaceIcon.SetKizunaButtonActive( false );
		mbrFaceIcon.ShowText( HpFaceIconText.ePATTERN.FULL );
	}
	
	public void SetLimitBreak( int count, int max )
	{
		limitBreackCount.gameObject.SetActive( count < max ); 
		limitBreakMax.gameObject.SetActive(count>= max );
		if( count < max )
		{
			// Index is count - 1, so count 2 of max 4 uses sprite 1; below max, count must be at
			// least 1 and within the sprite array.
			limitBreackCount.sprite = limitbreakCountSprite[ count - 1 ]; 
		}
		objLimitBreakRoot.SetActive( true );
		mbrIsLimitBreak = true;
	}

	public void SetNew() 
	{
		objNewRoot.SetActive( true );
	}
}
