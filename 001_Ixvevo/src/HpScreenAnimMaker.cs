/*
 * Builds paired slide-in and slide-out animation players for a screen or switch-list item from a
 * prefab of template keys. CreateOriginAnimKeys instantiates the prefab, copies one key per eANIM
 * value and destroys the instance. MakeStartAnim copies a template for each configured target, and
 * MakeEndAnim copies those keys with isReverse flipped. The players are added as components on
 * this object and assigned to HpScreen or HpSwitchListItem fields, either in Awake or on demand
 * through the getters and Make methods.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pairs a target object with the template it uses; serializable so the list can be edited in the
/// inspector.
/// </summary>
[System.Serializable]
public class HpScreenAnimSet
{
	public GameObject				target			= null;
	public HpScreenAnimMaker.eANIM	animType		= HpScreenAnimMaker.eANIM.MAIN_FROM_LEFT;
}

public class HpScreenAnimMaker : MonoBehaviour {
	/// <summary>
	/// The values index the template keys by position, so their order must match the order of
	/// animKeys in the prefab.
	/// </summary>
	public enum eANIM
	{
		MAIN_FROM_RIGHT = 0,
		LEFT,
		RIGHT,
		BOTTOM,
		TOP,
		MAIN_FROM_LEFT,
		MAIN_FROM_RIGHT_LONG,
		MAIN_FROM_LEFT_LONG,
	}

	private const string	c_PREFAB_PATH = "Prefab/ScreenAnimation";

	/// <summary>
	/// Template keys indexed by eANIM, loaded by the first method that needs them and kept for this
	/// component's lifetime.
	/// </summary>
	private HpAnimKey[]	s_OriginalAnimKeys  = null;

	[SerializeField]
	private HpSwitchListItem	targetSwitchListItem	= null;

	[SerializeField]
	private HpScreen			targetScreen			= null;

	[SerializeField]
	private List<HpScreenAnimSet>	animSets			= null;

	/// <summary>
	/// When true, Awake builds the animations and assigns them to any targets set in the inspector.
	/// </summary>
	[SerializeField]
	private bool			setAutomatically		= true;

	[SerializeField]
	private bool			addCanvas				= true;

	[SerializeField]
	private bool			addRaycaster			= true;

	private HpAnimPlayer	mbrAnimStart		= null;
	private	HpAnimPlayer	mbrAnimEnd			= null;

	private	void	Awake()
	{
		if( setAutomatically == true )
		{
			this.MakeAnim();

			if( targetScreen != null )
			{
				SetToScreen( targetScreen );
			}

			if( targetSwitchListItem != null )
			{
				SetToSwitchListItem( targetSwitchListItem );
			}
		}
	}

	/// <summary>
	/// アニメ開始用のHpAnimPlayerを取得する.
	/// </summary>
	/// <returns>The start anim.</returns>
	public HpAnimPlayer	GetStartAnim()
	{
		// The getters build on demand; MakeAnim without override keeps any player that already
		// exists.
		if( mbrAnimStart == null )
		{
			this.MakeAnim();
		}

		return	mbrAnimStart;
	}

	/// <summary>
	/// アニメ終了用のHpAnimPlayerを取得する.
	/// </summary>
	/// <returns>The end anim.</returns>
	public HpAnimPlayer	GetEndAnim()
	{
		if( mbrAnimEnd == null )
		{
			this.MakeAnim();
		}

		return	mbrAnimEnd;
	}

	/// <summary>
	/// 画面アニメ対象のオブジェクトと、アニメタイプを設定する.
	/// </summary>
	/// <param name="pScreenAnimSets">画面アニメ対象のオブジェクトと、アニメタイプ</param>
	public void	SetScreenAnimSets( List<HpScreenAnimSet> pScreenAnimSets )
	{
		this.animSets	= pScreenAnimSets;
	}

	/// <summary>
	/// 開始・終了アニメを作成し、指定されたスクリーンにアニメ参照をセットする.
	/// </summary>
	/// <param name="pScreen">設定対象HpScreenインスタンス.</param>
	public void	MakeAndSetToScreen( HpScreen pScreen=null )
	{
		// Override rebuilds both players, so the screen receives new ones built from the current
		// animSets.
		this.MakeAnim( true );

		// A null argument falls back to the target set in the inspector.
		if( pScreen == null )
		{
			this.SetToScreen( targetScreen );
		}
		else
		{
			this.SetToScreen( pScreen );
		}
	}

	/// <summary>
	/// 開始・終了アニメを作成し、指定されたSwitchListItemにアニメ参照をセットする.
	/// </summary>
	/// <param name="pListItem">設定対象HpSwitchListItemインスタンス.</param>
	public void	MakeAndSetToSwitchListItem( HpSwitchListItem pListItem=null )
	{
		this.MakeAnim( true );

		if( pListItem == null )
		{
			this.SetToSwitchListItem( targetSwitchListItem );
		}
		else
		{
			this.SetToSwitchListItem( pListItem );
		}
	}

	/// <summary>
	/// _EndAnimを/_StartAnimから自動生成する.
	/// </summary>
	/// <param name="bOverride">If set to <c>true</c> b override.</param>
	private void	MakeAnim( bool bOverride=false )
	{
		if( s_OriginalAnimKeys == null )
		{
			s_OriginalAnimKeys	= CreateOriginAnimKeys();
		}

		// Start is built first because the end animation is made from it.
		if( bOverride == true || mbrAnimStart == null )
		{
			if( mbrAnimStart != null )
			{
				Destroy( mbrAnimStart );
			}
			mbrAnimStart	= this.MakeStartAnim();
		}

		if( bOverride == true || mbrAnimEnd == null )
		{
			if( mbrAnimStart != null )
			{
				Destroy( mbrAnimEnd );
			}
			mbrAnimEnd		= this.MakeEndAnim( mbrAnimStart );
		}
	}

	/// <summary>
	/// Makes the start animation.
	/// </summary>
	/// <returns>The start animation.</returns>
	private HpAnimPlayer	MakeStartAnim()
	{
		if( s_OriginalAnimKeys == null )
		{
			s_OriginalAnimKeys	= this.CreateOriginAnimKeys();
		}

		// Each call adds a new HpAnimPlayer component to this object.
		HpAnimPlayer	animStart	= this.gameObject.AddComponent< HpAnimPlayer >();

		if( animStart.animKeys == null )
		{
			animStart.animKeys   = new List< HpAnimKey >();
		}

		// Needs animSets to be set. Each entry's animType picks a template by its number, and the
		// copy is pointed at the entry's object.
		for( int ii=0; ii<this.animSets.Count; ++ii )
		{
			HpAnimKey	animKey		= this.s_OriginalAnimKeys[ (int)animSets[ ii ].animType ].Copy( false );

			animKey.theObject   = animSets[ ii ].target;

			this.AddCanvasIfNecessary( animKey.theObject );

			animStart.animKeys.Add( animKey );
		}

		return	animStart;
	}

	/// <summary>
	/// 終了用アニメを開始用アニメから自動生成する.
	/// </summary>
	/// <returns>The end anim.</returns>
	private	HpAnimPlayer	MakeEndAnim( HpAnimPlayer pAnimStart )
	{
		if( s_OriginalAnimKeys == null )
		{
			s_OriginalAnimKeys	= this.CreateOriginAnimKeys();
		}

		HpAnimPlayer	animEnd	= this.gameObject.AddComponent< HpAnimPlayer >();

		if( animEnd.animKeys == null )
		{
			animEnd.animKeys   	= new List< HpAnimKey >();
		}

		if( pAnimStart.animKeys != null )
		{
			for( int ii=0; ii<pAnimStart.animKeys.Count; ++ii )
			{
				HpAnimKey	animKey		= pAnimStart.animKeys[ ii ].Copy( false );

				// End keys are the start keys with their direction flipped, so the exit plays the
				// entrance backwards.
				animKey.isReverse	= !pAnimStart.animKeys[ ii ].isReverse;

				animEnd.animKeys.Add( animKey );
			}
		}

		return	animEnd;
	}

	private HpAnimKey[]	CreateOriginAnimKeys()
	{
		// One template per enum value, read from the first iMaxCount keys of the prefab's player,
		// so the prefab needs at least that many keys.
		int	iMaxCount	= HpDef.GetEnumItemCount< HpScreenAnimMaker.eANIM >();

		HpAnimKey[]	aryOriginalKeys	= new HpAnimKey[ iMaxCount ];

		GameObject		originalAnimObj	= Instantiate(
											HpResourceManager.LoadResource< GameObject >( c_PREFAB_PATH )
										) as GameObject;

		HpAnimPlayer	originalAnim	= originalAnimObj.GetComponent< HpAnimPlayer >();

		for( int ii=0; ii<iMaxCount; ++ii )
		{
			aryOriginalKeys[ ii ]	= originalAnim.animKeys[ ii ].Copy( false );
		}

		// Only the copies are kept; the temporary instance is destroyed.
		GameObject.Destroy( originalAnimObj );

		return	aryOriginalKeys;
	}

	/// <summary>
	/// 指定されたスクリーンにアニメ参照をセットする.
	/// </summary>
	/// <param name="pScreen">設定対象HpScreenインスタンス.</param>
	private void	SetToScreen( HpScreen pScreen )
	{
		pScreen.animSlideIn		= mbrAnimStart;
		pScreen.animSlideOut	= mbrAnimEnd;
	}

	/// <summary>
	/// 指定されたSwitchListItemにアニメ参照をセットする.
	/// </summary>
	/// <param name="pListItem">設定対象HpSwitchListItemインスタンス.</param>
	private void	SetToSwitchListItem( HpSwitchListItem pListItem )
	{
		pListItem.animSwitchIn	= mbrAnimStart;
		pListItem.animSwitchOut	= mbrAnimEnd;
	}

	/// <summary>
	/// Canvas,GraphicRaycasterが必要であれば追加する.
	/// </summary>
	/// <param name="pTarget">Target.</param>
	private	void	AddCanvasIfNecessary( GameObject pTarget )
	{
		// A Canvas is added only when missing, and a GraphicRaycaster only together with a new
		// Canvas, so targets that already have a Canvas get no raycaster.
		if( addCanvas == true && pTarget != null && pTarget.GetComponent< Canvas >() == null )
		{
			pTarget.AddComponent< Canvas >();

			if( addRaycaster == true && pTarget.GetComponent< UnityEngine.UI.GraphicRaycaster >() == null )
			{
				pTarget.AddComponent< UnityEngine.UI.GraphicRaycaster >();
			}
		}
	}
}
