/*
 * Defines three character actions built on OtCharaAction_Base. Bounce steps the sprite's local
 * scale through up to three enabled keyframes, Jump raises and lowers its world y, and Spin waits
 * a delay, then turns its local y angle to 90 degrees and back. Each public Play packs its
 * arguments into an object array for the base Play, and the overridden _SetParam unpacks them by
 * position with unboxing casts, so each slot must hold a boxed float or an OtBounceParam of the
 * expected type. Every tween segment starts through _SyncStartTime, which passes
 * m_fTotalTimeCounter and the segment's offset within the action to _GetExcessTime and forces the
 * result as the tween's current time. _ProcessTakingAction applies the tween value each tick,
 * chains the next segment, and returns true when the action is done.
 */
using UnityEngine;
using UnityEngine.UI;


public class OtCharaAction_Bounce : OtCharaAction_Base
{
	public OtCharaAction_Bounce()
	{
	}

	public override void Init(GameObject pCharaSprite)
	{
		base.Init(pCharaSprite);

		// The array is allocated empty here and filled only by _SetParam. The id helpers read
		// .enabled on each slot, so the slots must be filled before those helpers run.
		m_pBounceParam = new OtBounceParam[ c_sBOUNCE_NUM ];
	}
	
	protected override bool _ProcessTakingAction()
	{
		bool bEndAction = false;
		
		// Multiplies the starting scale by the tween value per axis: a start of (2,2,1) and a
		// value of (1.1,0.9) give (2.2,1.8,1), with z kept.
		Vector2 result	= m_pValueAnim.GetResultVec2();
		Vector3 vScale 	= m_vInitScale;			
		vScale.x *= result.x;
		vScale.y *= result.y;				
		m_pTheSprite.transform.localScale = vScale;
		
		if( m_pValueAnim.IsEnd() )
		{
			int sBounceMax = this._GetMaxBounceId();
			// When the last enabled bounce finishes, the index returns to the first enabled one
			// and the action ends; otherwise the next enabled bounce is tweened.
			if( m_sBounceNow >= sBounceMax )
			{
				m_sBounceNow = this._GetMinBounceId();
				bEndAction = true;
			}
			else
			{
				m_sBounceNow = this._GetNextBounceId( m_sBounceNow );
				this._SetAnimator();
			}
		}
		
		return bEndAction;
	}
	

	private float _SyncStartTime( float fDurationToSync )
	{
		return this._GetExcessTime( m_fTotalTimeCounter, fDurationToSync );
	}


	protected override float _GetActionDuration()
	{
		// The action's length is the sum of the durations of the enabled bounces only.
		return this._GetMaxDuration();
	}
	
	
	protected override void _SetAnimator()
	{
		if( m_pBounceParam == null )
		{
			return;
		}
		
		// Each segment tweens from this bounce's scale to the next enabled bounce's scale, using
		// this bounce's duration and ease. For the last enabled bounce the next id wraps to the
		// first, so the sequence ends at the starting scale.
		var pFromBounce = m_pBounceParam[ m_sBounceNow ];
		
		int sDstBounceNow	= this._GetNextBounceId( m_sBounceNow );
		var pDstBounce		= m_pBounceParam[ sDstBounceNow ];
		var vWithScale		= pDstBounce.bounceScale;
		var eEase			= ( pFromBounce.easeIn ) ? OtDef.eEASETYPE.EASE_IN : OtDef.eEASETYPE.EASE_OUT;
					
		m_pValueAnim.Stop( false );
		m_pValueAnim.AnimateVec2( pFromBounce.bounceScale
								, vWithScale
								, pFromBounce.duration
								, eEase
								, c_fBOUNCE_EASEVAL );

		float fCurTimeToSet = 0.0f;
		int sMinBounceId	= this._GetMinBounceId();
		if( m_sBounceNow == sMinBounceId )
		{			
			fCurTimeToSet = this._SyncStartTime( 0.0f );
		}
		else
		{
			// The segment's offset is the summed duration of the enabled bounces before it. With
			// enabled [true,false,true] and durations 0.2 and 0.3, bounce index 2 starts at offset
			// 0.2.
			float fPrevDurationSum = 0.0f;
			for( int i = sMinBounceId; i < m_sBounceNow; i ++ )
			{
				if( m_pBounceParam[ i ].enabled )
				{
					fPrevDurationSum += m_pBounceParam[ i ].duration;
				}
			}
			fCurTimeToSet = this._SyncStartTime( fPrevDurationSum );
		}		
		
		m_pValueAnim.ForceSetCurrentTime( fCurTimeToSet );
	}
	
	
	protected override void _ResetSprite()
	{
		if( m_pTheSprite != null )
		{
			m_pTheSprite.transform.localScale = m_vInitScale;
		}
	}
	
	
	protected override void _SetParam( params object[] pParams )
	{
		base._SetParam( pParams );
				
		// Needs all four values: three bounces, then the interval. With fewer, the old bounces and
		// interval stay, but the current index is still reset below.
		if( pParams.Length >= ( c_sBOUNCE_NUM + 1 ) )
		{
			if( m_pBounceParam != null )
			{
				for( int i = 0; i < c_sBOUNCE_NUM; i ++ )
				{
					m_pBounceParam[ i ] = (OtBounceParam)( pParams[ i ] );
				}
			}
			
			int sParamId	= c_sBOUNCE_NUM;
			m_fInterTime	= (float)( pParams[ sParamId ] );
		}
		
		m_sBounceNow = this._GetMinBounceId();
	}
	

	/// <summary>
	/// Lowest enabled index, or 0 when no bounce is enabled.
	/// </summary>
	private int _GetMinBounceId()
	{
		for( int i = 0; i < m_pBounceParam.Length; i ++ )
		{
			if( m_pBounceParam[ i ].enabled )
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Highest enabled index, or 0 when no bounce is enabled.
	/// </summary>
	private int _GetMaxBounceId()
	{
		for( int i = m_pBounceParam.Length - 1; i >= 0; i -- )
		{
			if( m_pBounceParam[ i ].enabled )
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Next enabled index after sFromId, wrapping to the first enabled one; with enabled
	/// [true,false,true], 0 goes to 2 and 2 goes to 0.
	/// </summary>
	private int _GetNextBounceId( int sFromId )
	{
		for( int i = sFromId + 1; i < m_pBounceParam.Length; i ++ )
		{
			if( m_pBounceParam[ i ].enabled )
			{
				return i;
			}
		}
		return this._GetMinBounceId();
	}

	private int _GetPrevBounceId( int sFromId )
	{
		for( int i = sFromId - 1; i >= 0; i -- )
		{
			if( m_pBounceParam[ i ].enabled )
			{
				return i;
			}
		}
		return this._GetMaxBounceId();
	}
	
	
	private float _GetMaxDuration()
	{
		float fSum = 0.0f;
		for( int i = 0; i < m_pBounceParam.Length; i ++ )
		{
			if( m_pBounceParam[ i ].enabled )
			{
				fSum += m_pBounceParam[ i ].duration;
			}
		}
		return fSum;
	}
	
	
	public void Play( OtBounceParam pBounce1, OtBounceParam pBounce2, OtBounceParam pBounce3
					 , float fInterTime )
	{
		object[] pParams = { pBounce1, pBounce2, pBounce3, fInterTime };
		this.Play( pParams );
		pParams	= null;
	}


	private const int c_sBOUNCE_NUM 			= 3;
	private const float c_fBOUNCE_EASEVAL 		= 2.0f;

	private OtBounceParam[] m_pBounceParam;

	private int m_sBounceNow;
};


public class OtCharaAction_Jump : OtCharaAction_Base
{
	public OtCharaAction_Jump()
	{
	}
	
	
	public override void Init( GameObject pCharaSprite )
	{
		base.Init( pCharaSprite );
		
		{
			// Uses the first Renderer found depth-first from the sprite, so the jump height is
			// scaled by that renderer's world y scale. Without one, the sprite's starting scale y
			// is used.
			Renderer pRenderer = OtDef.FindComponent<Renderer>( pCharaSprite.transform );
			if( pRenderer != null )
			{
				m_fQuadScaleY = pRenderer.transform.lossyScale.y;
			}
			else
			{
				m_fQuadScaleY = m_vInitScale.y;
			}
		}		
	}
	
	protected override bool _ProcessTakingAction()
	{
		bool bEndAction = false;
		
		float fResultY			= m_pValueAnim.GetResultFloat();
		Vector3 vResultFinal 	= m_pTheSprite.transform.position;
		
		// Only y is driven, as an offset from the starting world position, so changes to x and z
		// made elsewhere are kept.
		vResultFinal.y = m_vInitPos.y + fResultY;		
		m_pTheSprite.transform.position = vResultFinal;
		
		if( m_pValueAnim.IsEnd() )
		{
			bEndAction = true;			
		}

		return bEndAction;
	}
	

	private float _SyncStartTime( float fDurationToSync )
	{
		return this._GetExcessTime( m_fTotalTimeCounter, fDurationToSync );
	}


	protected override float _GetActionDuration()
	{
		return m_fJumpDuration;
	}
	
	
	protected override void _SetAnimator()
	{
		// The rise takes half of m_fJumpDuration with ease-out, and the fall takes the other half
		// with ease-in. Height 2, quad scale 1.5 and duration 1 rise 3 units in 0.5 and fall back
		// in 0.5.
		float fJumpDst = m_fJumpHeight * m_fQuadScaleY;
		
		m_pValueAnim.Stop( false );
		m_pValueAnim.Animate( 0.0f
							, fJumpDst
							, m_fJumpDuration * 0.5f
							, OtDef.eEASETYPE.EASE_OUT
							, 2.0f );

		float fCurTimeToSet = this._SyncStartTime( 0.0f );		
		m_pValueAnim.ForceSetCurrentTime( fCurTimeToSet );		
		m_pValueAnim.SetOnEndTween( ()=>{
			float fDuration = m_fJumpDuration * 0.5f;
			m_pValueAnim.Animate( fJumpDst
								, 0.0f
								, fDuration
								, OtDef.eEASETYPE.EASE_IN
								, 2.0f );
		
			// The fall is synced at an offset of half the duration, right after the rise.
			float fFallTimeToSet = this._SyncStartTime( fDuration );
			m_pValueAnim.ForceSetCurrentTime( fFallTimeToSet );			
		} );
	}


	protected override void _ResetSprite()
	{
		if( m_pTheSprite != null )
		{
			Vector3 vResultFinal 	= m_pTheSprite.transform.position;			
			vResultFinal.y 			= m_vInitPos.y;
			m_pTheSprite.transform.position = vResultFinal;
		}
	}


	protected override void _SetParam( params object[] pParams )
	{
		base._SetParam( pParams );
		
		// Values are height, duration and interval, in that order; with fewer than three, the old
		// values stay.
		if( pParams.Length >= 3 )
		{
			m_fJumpHeight 	= (float)( pParams[ 0 ] );
			m_fJumpDuration	= (float)( pParams[ 1 ] );
			m_fInterTime	= (float)( pParams[ 2 ] );
		}
	}
	
	
	public void Play( float fHeight, float fDuration, float fInterTime )
	{
		object[] pParams = { fHeight, fDuration, fInterTime };
		this.Play( pParams );
		pParams	= null;
	}


	// TOOL参照.
	private float m_fJumpHeight;
	/// <summary>
	/// Covers the rise and the fall together, and is also returned as the action's length.
	/// </summary>
	private float m_fJumpDuration			= 1.0f;

	// 縦サイズをタイムゾーン毎に変えたいならUIImageをNativeSizeでなく、こちらを使う.
	private float m_fQuadScaleY				= 1.0f;	
};


public class OtCharaAction_Spin : OtCharaAction_Base
{
	public OtCharaAction_Spin()
	{
	}
	
	protected override bool _ProcessTakingAction()
	{
		bool bEndAction = false;
		
		float result				= m_pValueAnim.GetResultFloat();
		Vector3 vResultFinal 		= m_pTheSprite.transform.localEulerAngles;
		vResultFinal.y 				= result;
		m_pTheSprite.transform.localEulerAngles = vResultFinal;
		
		if( m_pValueAnim.IsEnd() )
		{
			// The delay segment is a tween from 0 to 0, which holds the angle at 0. When it ends
			// the spin segment starts, and when the spin ends the mode goes back to DELAY for the
			// next play.
			if( m_eActMode == eMODE.DELAY )
			{
				m_eActMode = eMODE.SPIN;
				this._SetAnimator();
			}
			else
			{
				bEndAction = true;
				m_eActMode = eMODE.DELAY;
			}
		}
		
		return bEndAction;
	}
	

	private float _SyncStartTime( float fDurationToSync )
	{
		return this._GetExcessTime( m_fTotalTimeCounter, fDurationToSync );
	}


	protected override float _GetActionDuration()
	{
		// With delay 0.5 and duration 1, the angle holds until 0.5, reaches 90 by 1.0 and is back
		// to 0 by 1.5, for a length of 1.5.
		return m_fDelay + m_fDuration;
	}
	
	
	protected override void _SetAnimator()
	{
		m_pValueAnim.Stop( false );
		if( m_eActMode == eMODE.DELAY )
		{
			m_pValueAnim.Animate( 0.0f
								, 0.0f
								, m_fDelay
								, OtDef.eEASETYPE.EASE_OUT
								, 1.0f );
				
			float fCurTimeToSet = this._SyncStartTime( 0.0f );
			m_pValueAnim.ForceSetCurrentTime( fCurTimeToSet );
		}
		else
		{
			m_pValueAnim.Animate( 0.0f
								, 90.0f
								, m_fDuration * 0.5f
								, OtDef.eEASETYPE.EASE_OUT
								, 1.0f );
	
			float fCurTimeToSet = this._SyncStartTime( m_fDelay );					
			m_pValueAnim.ForceSetCurrentTime( fCurTimeToSet );
			m_pValueAnim.SetOnEndTween( ()=>{
				float fDuration = m_fDuration * 0.5f;
				m_pValueAnim.Animate( 90.0f
									, 0.0f
									, fDuration
									, OtDef.eEASETYPE.EASE_IN
									, 1.0f );

				// The return half is synced after the delay plus the outgoing half.
				float fBackTimeToSet = this._SyncStartTime( m_fDelay + fDuration );
				m_pValueAnim.ForceSetCurrentTime( fBackTimeToSet );
			} );
		}
	}


	protected override void _ResetSprite()
	{
		if( m_pTheSprite != null )
		{
			m_pTheSprite.transform.localEulerAngles = m_vInitEuler;
		}
	}


	protected override void _SetParam( params object[] pParams )
	{
		base._SetParam( pParams );
		
		if( pParams.Length >= 3 )
		{
			m_fDelay 		= (float)( pParams[ 0 ] );
			m_fDuration 	= (float)( pParams[ 1 ] );
			m_fInterTime	= (float)( pParams[ 2 ] );
		}
		
		// Every new set of parameters restarts from the delay segment.
		m_eActMode = eMODE.DELAY;
	}
	
	
	public void Play( float fDelay, float fDuration, float fInterTime )
	{
		object[] pParams = { fDelay, fDuration, fInterTime };
		this.Play( pParams );
		pParams	= null;
	}


	private float m_fDelay;
	private float m_fDuration				= 1.0f;

	private enum eMODE
	{
		DELAY,
		SPIN,
	};
	/// <summary>
	/// Which segment the tween is playing; DELAY comes first.
	/// </summary>
	private eMODE m_eActMode;
};
