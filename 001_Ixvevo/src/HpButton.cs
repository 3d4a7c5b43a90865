/*
 * Polls the mouse every frame, checks whether the cursor is inside this object's rectangle, and
 * turns the result into click-down, click-up, hold and exit-after-click callbacks, playing a sound
 * when a click is released. Update drives it all. GetMousePos puts the cursor into world space
 * using the main camera or the canvas camera found in Start. ComputeRectCenterAndSize and
 * ComputeRectAABB build a world box, and CollisionWithMouse measures how far the cursor lies from
 * that box. IsOccluded can cancel the hit when a raycast finds another object on top, subclasses
 * react to presses through two virtual hooks, and objectA/objectB are shown or hidden for toggle
 * and checkbox use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HpButton : MonoBehaviour
{
	/// <summary>
	/// Reused buffer that GetLocalCorners fills with the four corners, so hit testing allocates no
	/// array per frame.
	/// </summary>
	private		Vector3[]	cache_Verts			= new Vector3[4];

	/// <summary>
	/// Reused list of the objects that count as the button itself in occlusion checks; IsOccluded
	/// rebuilds it on every call.
	/// </summary>
	private		List<GameObject>	cache_ObjectToCheck	= new List<GameObject>();

	/// <summary>
	/// When set, the box size is customRectSize times lossyScale instead of the RectTransform
	/// corners; without a RectTransform it scales the plain lossy-scale square instead.
	/// </summary>
	public	bool						useCustomRect		= false;
	public	Vector2						customRectSize		= new Vector2( 100.0f, 100.0f );

	//	現行機能としてButton(HpButton)が持つメンバはON/OFFのみ
	//	使用するアクションは UI個別側で定義する
	public	bool		soundON  = true;
	/// <summary>
	/// Cue played through HpAcbManager when a click is released over the button and soundON is
	/// true.
	/// </summary>
	public	HpAcbManager.eSE_CUE_ID CueId = HpAcbManager.eSE_CUE_ID.UI_PUSH_001;

	/// <summary>
	/// When false, the box test alone decides whether the cursor is on the button and IsOccluded is
	/// never called.
	/// </summary>
	public	bool		checkOcclusion	= true;

	public	GameObject	objectA;			/// < 表示ON/非表示OFF時に表示/非表示させるオブジェクト.
	public	GameObject	objectB;			/// < 表示ON/非表示OFF時に表示/非表示させるオブジェクト.

	/// <summary>
	/// Canvas whose worldCamera converts the mouse for RectTransform buttons; Start searches for it
	/// only if nothing assigned it earlier.
	/// </summary>
	protected	Canvas	mbrSelfCanvas	= null;

	/// <summary>
	/// Hold threshold in seconds. It stays 0 until OnHold gets a positive value, and 0 turns off
	/// all hold tracking in Update.
	/// </summary>
	private	double	mbrHoldTime			= 0.0;
	private	double	mbrHoldCounter		= 0.0;
	private	bool	mbrIsHold			= false;
	/// <summary>
	/// Set by a press over the button and cleared on release or when the cursor leaves, so click-up
	/// fires only for a press that began here and stayed on the button.
	/// </summary>
	private	bool	mbrIsAllowClick		= false;

	private System.Action mbrActOnClickDown;
	private System.Action mbrActOnClickUp;
	private	System.Action mbrActOnHold;
	private	System.Action mbrActOnExitAfterClick;

	/// <summary>
	/// Remembers a press made over the button until it is released over the button or the cursor
	/// leaves; leaving fires the exit-after-click callback.
	/// </summary>
	private	bool	mbrIsClickedInsideButton	= false;

	public void Awake()
	{
	}


	public void Start()
	{
		// Keeps a canvas that was assigned before Start instead of searching the hierarchy.
		if( mbrSelfCanvas == null )
		{
			mbrSelfCanvas = this.FindSelfCanvas();
		}
	}

	//================================================================
	/*!
	 *	@brief	更新
	 */
	//================================================================
	public void Update()
   {
		//	マウスカーソルが自分にかかっているか.
		bool	bbOnButton	= false;

		// The cursor counts as on the button only if it is inside the box and, with
		// checkOcclusion, nothing covers it; IsOccluded can report covering only while the left
		// button is held.
		if( this.CollisionWithMouse() == true )
		{
			bbOnButton	= true;

			if( this.checkOcclusion == true && this.IsOccluded() == true )
			{
				bbOnButton	= false;
			}
		}

		// ボタン内でクリック動作を行ったか.
		if( bbOnButton == true )
		{
			//	ボタン（自身）上でクリックアップイベントがあった場合.
			if( Input.GetMouseButtonUp(0) == true && mbrIsAllowClick == true )
			{
				// Callbacks run before the subclass release hook. mbrIsAllowClick is cleared at
				// the end, so a second release without a new press fires nothing.
				if( mbrActOnClickUp != null )
				{
					mbrActOnClickUp();
				}
				this.OnUpdateButtonReleased();

				mbrIsClickedInsideButton	= false;

				//　使用するSEの設定・再生
				if( this.soundON == true && HpAcbManager.I != null )
				{
					// The SE sound bank is looked up by its shared name on each release, then the
					// cue name for CueId is played from it.
					HpAudioAcb	hpAcb	= HpAcbManager.GetSeAudioAcb( HpAcbManager.s_SE_ACB_NAME );

					HpAudioManager.PlaySe( hpAcb, HpAcbManager.GetSeCueName( CueId ) );
				}

				mbrIsAllowClick	= false;
			}

			//	ボタン（自身）上でクリックダウンイベントがあった場合
			if( Input.GetMouseButtonDown( 0 ) == true )
			{
				// On a press, the callbacks run first, then the subclass press hook, and then
				// click and hold tracking are armed.
				if( mbrActOnClickDown != null )
				{
					mbrActOnClickDown();
				}
				this.OnUpdateButtonPressed();

				mbrIsAllowClick	= true;

				mbrIsClickedInsideButton	= true;

				// A hold timer starts only if OnHold set a positive threshold and no hold is
				// already being timed.
				if( mbrHoldTime > 0.0f )
				{
					if( mbrIsHold == false )
					{
						mbrHoldCounter	= 0.0f;
						mbrIsHold		= true;
					}
				}
			}

			// Time builds up while the button stays down over the button, starting in the press
			// frame. With mbrHoldTime 0.2 at 60 fps the callback fires on about the 12th frame,
			// and then the timer disarms, so it fires once per press.
			if( mbrHoldTime > 0.0f )
			{
				if( mbrIsHold == true )
				{
					if( Input.GetMouseButtonUp( 0 ) == false )
					{
						mbrHoldCounter	+= Time.deltaTime;

						// ホールド時間が経った場合
						if( mbrHoldCounter >= mbrHoldTime )
						{
							if( mbrActOnHold != null )
							{
								mbrActOnHold();
							}

							mbrHoldCounter	= 0.0f;
							mbrIsHold		= false;
						}
					}
					else
					{
						// Releasing before the threshold cancels the hold without firing.
						mbrHoldCounter	= 0.0f;
						mbrIsHold		= false;
					}
				}
			}
		}
		//　ボタンからカーソルが離れていた場合
		else
		{
			// The release hook runs on every frame the cursor is off the button. Click and hold
			// state is reset, so a press that wanders off and comes back cannot complete a click.
			this.OnUpdateButtonReleased();

			mbrIsAllowClick	= false;
			mbrHoldCounter	= 0.0f;
			mbrIsHold		= false;

			//	クリック後カーソルが離れた場合.
			if( mbrIsClickedInsideButton == true )
			{
				// Fires once per press, because the flag is cleared right after.
				if( mbrActOnExitAfterClick != null )
				{
					mbrActOnExitAfterClick();
				}
				mbrIsClickedInsideButton	= false;
			}
		}
   }

	/// <summary>
	/// マウス座標を取得し、ワールド座標系で返す.
	/// </summary>
	/// <returns>The mouse position.</returns>
	private	Vector3 GetMousePos()
	{
		// Screen position in pixels with z 0. The z value is replaced below by the depth to the
		// button, so ScreenToWorldPoint lands on the button's plane.
		var mousePos = Input.mousePosition;

		RectTransform	rectTransform	= base.transform.GetComponent< RectTransform >();

		// Non-UI objects use the main camera, with depth taken as the world z difference between
		// button and camera.
		if( rectTransform == null )
		{
			Vector3 camPos 	 = Camera.main.transform.position;
			Vector3 buttomPos = this.transform.position;

			mousePos.z = buttomPos.z - camPos.z;
			mousePos = Camera.main.ScreenToWorldPoint( mousePos );
		}
		else
		{
			if( mbrSelfCanvas != null )
			{
				Camera	renderCam	= mbrSelfCanvas.worldCamera;

				if( renderCam != null )
				{
					Vector3 camPos 	 = renderCam.transform.position;
					Vector3	buttomPos	= this.transform.position;
					// Both positions are rotated into the camera's frame, so their z difference is
					// the depth along the camera's view axis even when the camera is rotated.
					Quaternion	invRotation	= Quaternion.Inverse( renderCam.transform.rotation );

					buttomPos	= invRotation * buttomPos;
					camPos		= invRotation * camPos;

					mousePos.z = buttomPos.z - camPos.z;
					mousePos = renderCam.ScreenToWorldPoint( mousePos );
				}
			}
			else
			{
				Debug.LogError("[CdButton] This button is not Set under any Canvas!!");
			}
		}

		return	mousePos;
	}

	/// <summary>
	/// マウスとの当たり判定
	/// </summary>
	/// <returns></returns>
	private bool CollisionWithMouse( float fPointerSize=0.0001f )
	{
		// マウスの位置を算出.
		Vector3 mousePos = GetMousePos();

		Vector3	vBlockMin;
				vBlockMin	= new Vector3();
		Vector3	vBlockMax;
				vBlockMax	= new Vector3();

		this.ComputeRectAABB( out vBlockMin, out vBlockMax );

		// Squared distance from the point to the box: each axis adds the square of how far the
		// point lies outside the box on that axis, and adds nothing when inside. Example: box x
		// 0..10, y 0..4, point (12, 2) gives 4; with the default pointer size the limit is 1e-8,
		// so the test fails. A point inside gives 0 and hits.
		float	distance	= 0.0f;
		if( mousePos.x < vBlockMin.x )
		{
			distance	+= (mousePos.x - vBlockMin.x) * (mousePos.x - vBlockMin.x);
		}
		else
		if( mousePos.x > vBlockMax.x )
		{
			distance	+= (mousePos.x - vBlockMax.x ) * (mousePos.x - vBlockMax.x );
		}

		if( mousePos.y < vBlockMin.y )
		{
			distance	+= (mousePos.y - vBlockMin.y) * (mousePos.y - vBlockMin.y);
		}
		else
		if( mousePos.y > vBlockMax.y )
		{
			distance	+= (mousePos.y - vBlockMax.y ) * (mousePos.y - vBlockMax.y );
		}

		if( mousePos.z < vBlockMin.z )
		{
			distance	+= (mousePos.z - vBlockMin.z) * (mousePos.z - vBlockMin.z);
		}
		else
		if( mousePos.z > vBlockMax.z )
		{
			distance	+= (mousePos.z - vBlockMax.z ) * (mousePos.z - vBlockMax.z );
		}

		return	( distance <= fPointerSize * fPointerSize );
	}

	/// <summary>
	/// gameObjectがobjToCheckに含まれているかを確認.
	/// </summary>
	/// <param name="objToCheck">オブジェクトのリスト.</param>
	/// <param name="pCompare">確認するオブジェクト.</param>
	private bool CompareGameObject( List<GameObject> objToCheck, GameObject pCompare )
	{
		// Linear scan; the list never holds more than three entries (objectA, objectB and the
		// button).
		for( int ii=0; ii<objToCheck.Count; ++ii )
		{
			if( objToCheck[ ii ] == pCompare )
			{
				return	true;
			}
		}

		return	false;
	}

	/// <summary>
	/// 他のオブジェクトの奥にあるかを判定.
	/// </summary>
	/// <returns><c>true</c>, if occluded was ised, <c>false</c> otherwise.</returns>
	private bool IsOccluded()
	{
		bool		bbOcculuded		= false;
		GameObject	pickedObj		= null;

		// The button and its toggle objects count as the button itself, so a hit on any of them
		// does not count as covering.
		this.cache_ObjectToCheck.Clear();

		if( objectA != null )
		{
			this.cache_ObjectToCheck.Add( objectA );
		}

		if( objectB != null )
		{
			this.cache_ObjectToCheck.Add( objectB );
		}

		this.cache_ObjectToCheck.Add( this.transform.gameObject );

		// Checked only while the left button is held; otherwise the result is false.
		if( Input.GetMouseButton( 0 ) == true )
		{
			RectTransform	rectTransform	= base.transform.GetComponent< RectTransform >();

			// Non-UI buttons cast a physics ray from the main camera, and the first collider hit
			// decides.
			if( rectTransform == null )
			{
				RaycastHit	hit;
				Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );

				if( Physics.Raycast( ray, out hit ) == true )
				{
					Transform	objectHit	= hit.transform;

					if( this.CompareGameObject( this.cache_ObjectToCheck, objectHit.gameObject ) == true )
					{
						bbOcculuded	= false;
					}
					else
					{
						pickedObj	= objectHit.gameObject;
						bbOcculuded	= true;
					}
				}
			}
			else
			{
				// UI buttons raycast through the current EventSystem. Its results are sorted front
				// to back, and the first hit that has an Image is taken as the topmost graphic.
				var pointerData = new UnityEngine.EventSystems.PointerEventData( UnityEngine.EventSystems.EventSystem.current );
					pointerData.position = Input.mousePosition;

				List<UnityEngine.EventSystems.RaycastResult>	results	= new List< UnityEngine.EventSystems.RaycastResult >();

				UnityEngine.EventSystems.EventSystem.current.RaycastAll( pointerData, results );

				if( results.Count > 0 )
				{
					GameObject	pTopBack	= null;

					for( int ii=0; ii<results.Count; ++ii )
					{
						if( results[ ii ].gameObject != null )
						{
							UnityEngine.UI.Image	pImage	= results[ ii ].gameObject.GetComponent< UnityEngine.UI.Image >();

							if( pImage != null )
							{
								pTopBack	= results[ ii ].gameObject;
								break;
							}
						}
					}

					// When nothing with an Image was hit, the button is not reported as covered.
					if( pTopBack != null )
					{
						if( this.CompareGameObject( this.cache_ObjectToCheck, pTopBack ) == true )
						{
							bbOcculuded	= false;
						}
						else
						{
							pickedObj	= pTopBack;
							bbOcculuded	= true;
						}
					}
				}
			}
		}
		return bbOcculuded;
	}

	/// <summary>
	/// 4頂点の中央と幅から、AABBのMin/Maxを返す.
	/// </summary>
	/// <param name="vAABBMin">Axis-alignedbounding boxの小さい方の位置.</param>
	/// <param name="vAABBMax">Axis-alignedbounding boxの大きい方の位置.</param>
	private void ComputeRectAABB( out Vector3 vAABBMin, out Vector3 vAABBMax )
	{
		Vector3	vCenter;
				vCenter		= new Vector3();
		Vector3	vRectSize;
				vRectSize	= new Vector3();

		this.ComputeRectCenterAndSize( out vCenter, out vRectSize );

		// Half the size on each side of the center. For example, center (5, 2, 0) with size (10,
		// 4, 0) gives min (0, 0, 0) and max (10, 4, 0).
		Vector3	vHalfSize	= new Vector3( vRectSize.x * 0.5f, vRectSize.y * 0.5f, vRectSize.z * 0.5f );
		vAABBMin			= vCenter - vHalfSize;
		vAABBMax			= vCenter + vHalfSize;
	}

	/// <summary>
	/// 4頂点の中央と幅を返す.
	/// </summary>
	/// <param name="vCenter">4頂点の中央.</param>
	/// <param name="vRectSize">長方形の幅.</param>
	private	void ComputeRectCenterAndSize( out Vector3 vCenter, out Vector3 vRectSize )
	{
		//	自身の attached tansform を対象に.
		RectTransform	rectComp	= base.transform.GetComponent< RectTransform >();

		//	結果の中心は、自分のスケールから.
		vCenter		= base.transform.position;
		// Default for objects without a RectTransform: the center is the transform position and
		// the size is the lossy scale with z 0, i.e. a unit square scaled into the world.
		vRectSize	= base.transform.lossyScale;
		vRectSize.z	= 0.0f;

		if( rectComp != null )
		{
			if( this.useCustomRect == true )
			{
				vRectSize		= base.transform.lossyScale;
				vRectSize.x		*= this.customRectSize.x;
				vRectSize.y		*= this.customRectSize.y;
			}
			else
			{
				// The local corners are reduced to a per-axis min and max, so the box does not
				// depend on corner order.
				rectComp.GetLocalCorners( this.cache_Verts );

				//	初期値
				Vector3	vMinimum	= this.cache_Verts[ 0 ];
				Vector3	vMaximum	= this.cache_Verts[ 0 ];

				//	サイズは、親Rectトランスフォームのスケールに依存
				for( int ii=1; ii<this.cache_Verts.Length; ++ii )
				{
					if( vMinimum.x > this.cache_Verts[ ii ].x )
					{
						vMinimum.x	= this.cache_Verts[ ii ].x;
					}

					if( vMinimum.y > this.cache_Verts[ ii ].y )
					{
						vMinimum.y	= this.cache_Verts[ ii ].y;
					}

					if( vMinimum.z > this.cache_Verts[ ii ].z )
					{
						vMinimum.z	= this.cache_Verts[ ii ].z;
					}

					if( vMaximum.x < this.cache_Verts[ ii ].x )
					{
						vMaximum.x	= this.cache_Verts[ ii ].x;
					}

					if( vMaximum.y < this.cache_Verts[ ii ].y )
					{
						vMaximum.y	= this.cache_Verts[ ii ].y;
					}

					if( vMaximum.z < this.cache_Verts[ ii ].z )
					{
						vMaximum.z	= this.cache_Verts[ ii ].z;
					}
				}

				// Example: corners spanning x -50..50 and y -20..20 give middle (0, 0) and
				// distance (100, 40); with lossyScale 0.01 the world size becomes (1, 0.4).
				Vector3	vMiddle		= 0.5f * ( vMinimum + vMaximum );
				Vector3	vDistance	= vMaximum - vMinimum;

				//	結果の中心を、ローカル座標で取得できた中央をTransform行列で
				//	ローカル　→　ワールドへ変換
				vCenter		= rectComp.TransformPoint( vMiddle );
				// The middle goes through TransformPoint into world space, while the size is the
				// local extent times lossyScale. The box is axis-aligned in world space, and its z
				// size stays lossyScale.z.
				vRectSize		= base.transform.lossyScale;
				vRectSize.x		*= vDistance.x;
				vRectSize.y		*= vDistance.y;
			}
		}
		else if( rectComp == null && this.useCustomRect == true )
		{
			// Without a RectTransform, customRectSize multiplies the lossy scale directly.
			vRectSize.x		*= this.customRectSize.x;
			vRectSize.y		*= this.customRectSize.y;
		}
	}

	/// <summary>
	/// オブジェクトの表示/非表示を切り替える.
	/// </summary>
	/// <param name="pObj">表示/非表示を切り替えるオブジェクト.</param>
	/// <param name="bON">true:表示状態 false:非表示状態.</param>
	private void ShowObjVisibility( GameObject pObj, bool bON )
	{
		// Refuses to change the button's own object, since deactivating it would stop its Update;
		// null objects are ignored.
		if( pObj == this.transform.gameObject )
		{
			Debug.LogError("[OmniButton] <" + this.transform.name + "> Do not use Self as objectA/objectB!");
		}
		else if( pObj != null )
		{
			pObj.SetActive( bON );
		}
	}

	/// <summary>
	/// 自身の場所から上にあるCanvas情報を探し、返す.
	/// </summary>
	/// <returns>The self canvas.</returns>
	private Canvas _findCanvasRecursive( Transform pTrans )
	{
		// Walks up the parents until a transform with a Canvas is found; returns null when no
		// ancestor has one.
		Canvas	comp	= pTrans.GetComponent< Canvas >();

		//	compがnullだった場合は上の階層のTransformを検索する
		// 	見つかった階層から上にあるCanvas情報を返す(Canvas内にButton.csがない場合もあるかと思うので
		if( comp == null )
		{
			if( pTrans.transform.parent != null )
			{
				Canvas	resultUpper	= this._findCanvasRecursive( pTrans.transform.parent );

				if( resultUpper != null )
				{
					return	resultUpper;
				}
			}
		}

		return	comp;
	}

	/// <summary>
	/// 自身の場所から上にあるCanvas情報を探し、返す.
	/// </summary>
	/// <returns>The self canvas.</returns>
	protected	virtual Canvas FindSelfCanvas()
	{
		return	this._findCanvasRecursive( this.transform );
	}

	/// <summary>
	/// ボタン（自身）押下時に実施される処理.
	/// </summary>
	protected	virtual void	OnUpdateButtonPressed()
	{
	}

	/// <summary>
	///  ボタン（自身）からカーソルが離れた時に実施される処理
	/// </summary>
	protected virtual void	OnUpdateButtonReleased()
	{
	}

	/// <summary>
	///  ボタン（自身）でのクリックアップイベント発生時に実施したいデリゲートを設定する.
	/// </summary>
	public void OnClickUp( System.Action pCallback )
	{
		// Each call adds another listener with +=, so a delegate registered twice runs twice.
		mbrActOnClickUp += pCallback;
	}

	/// <summary>
	///  ボタン（自身）でのクリックダウンイベント発生時に実施したいデリゲートを設定する.
	/// </summary>
	public void OnClickDown( System.Action pCallback )
	{
		mbrActOnClickDown += pCallback;
	}

	/// <summary>
	///  ボタン（自身）でのホールドを実行した際にコールするデリゲートを設定する.
	/// </summary>
	public void OnHold( double dSeconds, System.Action pCallback )
	{
		//	ボタンホールド時間
		if( dSeconds > 0.0 )
		{
			// Each call adds a listener but replaces the shared threshold, so every hold listener
			// fires after the last time given. Values of zero or less are rejected and change
			// nothing.
			mbrActOnHold	+= pCallback;
			mbrHoldTime		= dSeconds;
		}
		else
		{
			Debug.LogError("[OmniButton] <" + this.transform.name + "> dSeconds must has value >0 !!");
		}
	}

	/// <summary>
	///  クリック後カーソルが離れた時に実施したいデリゲートを設定する.
	/// </summary>
	public void OnMouseExitAfterClick( System.Action pCallback )
	{
		mbrActOnExitAfterClick += pCallback;
	}

	/// <summary>
	///  toggleButtonをオン・オフする.
	/// </summary>
	/// <param name="bON">切り替え設定.</param>
	public	void	SwitchToggle( bool bON )
	{
		// Keeps objectA and objectB in opposite states: true shows A and hides B.
		this.ShowObjVisibility( this.objectA, bON );
		this.ShowObjVisibility( this.objectB, !bON );
	}

	/// <summary>
	///  checkBoxをオン・オフする.
	/// </summary>
	/// <param name="bChecked">切り替え設定.</param>
	public	void	SwitchCheckbox( bool bChecked )
	{
		// Checkbox mode drives only objectB.
		this.ShowObjVisibility( this.objectB, bChecked );
	}
}
