/*
 * Drives a legacy Animation component by setting each adopted clip's speed to 0 and writing its
 * state time every tick. Per-clip OlAnimClip records are kept by clip name. MainUpdate adopts a
 * clip newly assigned to the component, advances the active clip's raw time and then passes it
 * through OlDef.DigitalizeTimeByFps with the clip's frame rate. It writes that processed value to
 * the state, fires clip events and handles looping or ending. Inactive clips flagged bUpdateTime
 * keep accumulating time. MainUpdate runs from Update unless useMainUpdateInsteadOfUpdate is set,
 * in which case the owner must call it every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class OlAnimationDigital : MonoBehaviour 
{
	//--	member		
	public bool				useMainUpdateInsteadOfUpdate	= false;	

	//--	local	
	protected Animation							m_pTheAnimation			= null;	
	protected AnimationClip						m_pActiveClip			= null;	
	/// <summary>
	/// Length in seconds of the active clip; raw time is capped at it and the end test compares
	/// against it.
	/// </summary>
	protected float								m_fAnimDuration			= 0f;	
	/// <summary>
	/// Only WrapMode.Loop counts as looping; other wrap modes stop at the end.
	/// </summary>
	protected bool								m_bIsLoop				= false;	
	protected bool								m_bPlayAnim				= false;	
	/// <summary>
	/// Keyed by clip name; adding a clip with an existing name replaces that record.
	/// </summary>
	protected Dictionary<string, OlAnimClip>	m_pDictClip				= new Dictionary<string, OlAnimClip>();	

	//================================================================================
	//--	
	//================================================================================
    void Awake()
    {
		Init();
	}

	//================================================================================
	//--	
	//================================================================================
	void Start () 
	{
		
	}
	
	//================================================================================
	//--	
	//================================================================================
    void OnDestroy()
    {
		m_pDictClip.Clear();
	}	

	//================================================================================
	//--	
	//================================================================================
	void Update () 
	{
		// When the flag is set nothing happens here, so the owner controls when and in what order
		// the animation advances.
		if( useMainUpdateInsteadOfUpdate == false )
		{
			MainUpdate();
		}
	}

	//================================================================================
	//--	
	//================================================================================
	public void MainUpdate () 
	{
		// Tests the component's clip rather than the adopted one, so a clip assigned directly to
		// the component is picked up on the first call.
		if( m_pTheAnimation == null || m_pTheAnimation.clip == null )
		{
			return;
		}

		//--	scene validation
		CheckAndUpdateClipComponent();	

		// Clip adoption above comes first, so time is advanced on the clip now on the component.
		if( m_bPlayAnim == true )
		{
			UpdateAnim( true );
		}

		// Background clips gather raw deltaTime without a limit; the limit applies only once a
		// clip becomes active again.
		foreach( var item in m_pDictClip )
		{
			if( item.Value.pTheClip != m_pActiveClip &&
				item.Value.bUpdateTime == true &&
				item.Value.bIsPlayed == true )
				{
					item.Value.fTimeNow += Time.deltaTime;
				}

		}
	}

	//================================================================================
	//--	
	//================================================================================
    protected void Init()
    {
		// Awake calls this, so the dictionary and default clip exist before any Start code plays
		// or switches clips.
		m_pTheAnimation			= transform.GetComponent<Animation>();
		m_pDictClip				= new Dictionary<string, OlAnimClip>();

		// Registers the default clip so UpdateClipComponent can find its record.
		AddClip( m_pTheAnimation.clip );
		// Stopped so the component never advances by itself.
		m_pTheAnimation.Stop();

		if( m_pTheAnimation != null )
		{
			UpdateClipComponent( m_pTheAnimation.clip );
		}

		// Auto-play happens only when a default clip was actually adopted.
		if( m_pActiveClip != null && m_pTheAnimation.playAutomatically == true )
		{
			Play();
        }
	}

	//================================================================================
	//--	
	//================================================================================
    protected void UpdateClipComponent( AnimationClip pNewClip )
    {
        // A null clip leaves the current one active.
        if( pNewClip == null )
        {
			return;
        }

        if( m_pActiveClip != pNewClip )
        {
			m_pActiveClip = pNewClip;

			string		sClipName			= m_pActiveClip.name;
			m_fAnimDuration			= m_pActiveClip.length;	
			
			//--	don't use built-in Unity Animation update, call Sample() instead
			//--	check comment in function "ForceUpdateAnim()"
			m_pTheAnimation[ sClipName ].speed  = 0f;

            WrapMode eWrapMode      = m_pActiveClip.wrapMode;
            // Only WrapMode.Loop loops; everything else stops.
            m_bIsLoop               = ( eWrapMode == WrapMode.Loop );	
			
			OlAnimClip	pOlAnimClip	= _GetActiveOlAnimClip();
			// A clip that was playing before being switched away resumes at its stored raw time.
			// Otherwise m_bPlayAnim is left unchanged.
			if( pOlAnimClip.bIsPlayed == true )
			{
				Play( pOlAnimClip.fTimeNow ); 
			}
        }

	}	//--	end function

	//================================================================================
	//--	
	//================================================================================
    protected void UpdateAnim( bool bIterateTime = true )
    {
		OlAnimClip			pActiveClip		= _GetActiveOlAnimClip();	
		// This call also updates the record's raw time, which the end test below reads.
		float				fTimeNow	= _ComputeTimeForAnimationComponent( bIterateTime );	
		string				sClipName		= m_pActiveClip.name;

		// The state receives the processed value while the record keeps the raw sum, so processing
		// in one frame does not lose time in the next.
		m_pTheAnimation[ sClipName ].time		= fTimeNow;
		if( pActiveClip.pAnimEvent != null )
		{
			// Events are checked against the time read back from the state just written, so they
			// fire against the same value the pose shows.
			pActiveClip.pAnimEvent.MainUpdate( m_pTheAnimation[ sClipName ].time );
		}

		// The end test uses raw time, which is capped at the length, so a 1.0 s clip ends on the
		// frame its raw time reaches 1.0.
		if( pActiveClip.fTimeNow >= m_fAnimDuration )
		{
			if( m_bIsLoop == true )
			{
				pActiveClip.fTimeNow = 0f;

				if( pActiveClip.pAnimEvent != null )
				{
					pActiveClip.pAnimEvent.Reset( 0f );
				}
			}
			else
			{
				// The record rewinds but the state keeps its last time, so the pose holds the
				// final frame and IsActiveClipEnd turns true.
				pActiveClip.fTimeNow = 0f;
				pActiveClip.bIsPlayed = false;
				m_bPlayAnim = false;
			}
		}			
	}	

	//================================================================================
	//--	
	//================================================================================
    protected void CheckAndUpdateClipComponent()
    {
        // Lets callers switch clips by assigning Animation.clip; the change is adopted here.
        if( m_pTheAnimation.clip != m_pActiveClip )
        {
			UpdateClipComponent( m_pTheAnimation.clip );
		}
	}

	//================================================================================
	//--	
	//================================================================================
    protected OlAnimClip _GetActiveOlAnimClip()
    {
		// Requires the active clip to be registered through AddClip; the dictionary indexer throws
		// KeyNotFoundException for unknown names.
		return	m_pDictClip[ m_pActiveClip.name ];
	}	

	//================================================================================
	//--	
	//================================================================================
    virtual protected float _ComputeTimeForAnimationComponent( bool bIterateTime )
    {
		OlAnimClip			pActiveClip	= _GetActiveOlAnimClip();

		if ( bIterateTime )
		{
			pActiveClip.fTimeNow += Time.deltaTime;
		}

		// The raw time is capped before processing, so the processed value is derived from at most
		// the clip length.
		pActiveClip.fTimeNow    = Mathf.Min( pActiveClip.fTimeNow, m_fAnimDuration );

		//--	digitalized time must be evaluated in the end
		float				fTimeNow	= OlDef.DigitalizeTimeByFps( pActiveClip.fTimeNow, pActiveClip.pTheClip.frameRate );

		return	fTimeNow;
	}	
	
	//================================================================================
	//--	
	//================================================================================
    public Animation GetAnimationComponent()
    {
		return	m_pTheAnimation;
	}	

	//================================================================================
	//--	
	//================================================================================
	public void Play( float fStartTime = 0f )
	{
		// Play acts on the clip already adopted; a clip assigned straight to the component is
		// picked up only by MainUpdate or SetActiveClip.
		if( m_pTheAnimation != null )
		{
			OlAnimClip			pActiveClip		= _GetActiveOlAnimClip();

			pActiveClip.fTimeNow = fStartTime;
			pActiveClip.bIsPlayed = true;

			m_bPlayAnim = true;

			if( pActiveClip.pAnimEvent != null )
			{
				// Re-arming at the start time drops events that lie before it.
				pActiveClip.pAnimEvent.Reset( fStartTime );
			}

			// Restarts the component's state; with speed 0 it still does not advance by itself.
			m_pTheAnimation.Stop();
			m_pTheAnimation.Play();
		}
	}	

	//================================================================================
	//--	
	//================================================================================
    public void Stop()
    {
        // Only this script's flags are cleared; the component keeps its last pose.
        if( m_pTheAnimation != null )
        {
			OlAnimClip			pActiveClip		= _GetActiveOlAnimClip();	
			
			if( pActiveClip != null )
			{
				pActiveClip.fTimeNow 	= 0f;
				pActiveClip.bIsPlayed   = false;	
				m_bPlayAnim             = false;	
			}
			else
			{
			}
		}
	}	

	//================================================================================
	//--	
	//================================================================================
	public void ForceUpdateAnim()
	{
		UpdateAnim( false );	//--	time is computed by external system then stored in fTimeNow

		//--	set animation clip to correct frame
		//--	apply animation to all bones, not only root bones
		//--	note: Mecanim animations only applied to root transform (rest are ignored).
		//--	if you want to apply it to all bones, use Animation Component for sampling.
		m_pTheAnimation.Sample();
	}

	//================================================================================
	//--	
	//================================================================================
    public float GetActiveAnimDuration()
    {
		return m_fAnimDuration;
	}	

	//================================================================================
	//--	
	//================================================================================
    public float GetActiveAnimTime( bool bInDigit )
    {
		// bInDigit chooses between the processed value, as written to the state, and the raw
		// accumulated time.
		OlAnimClip			pActiveClip		= _GetActiveOlAnimClip();	

        if( pActiveClip != null )
        {
            if( bInDigit == true )
            {
				return	OlDef.DigitalizeTimeByFps( pActiveClip.fTimeNow, pActiveClip.pTheClip.frameRate );
			}
			else
			{
				return pActiveClip.fTimeNow;
			}
		}

		return	0f;
	}	

	//================================================================================
	//--	
	//================================================================================
    public void AddClip( AnimationClip pClip, bool bUpdateTimeWhenInactive = false )
    {
		// A null clip is ignored.
		if( pClip != null )
		{
			//--	1. append to dictionary
			OlAnimClip			pOlAnimClip	        = new OlAnimClip();
			pOlAnimClip.pTheClip                    = pClip;
			pOlAnimClip.fTimeNow                    = 0f;
			pOlAnimClip.bUpdateTime                 = bUpdateTimeWhenInactive;
			pOlAnimClip.bIsPlayed                   = false;

			m_pDictClip[ pClip.name ]               = pOlAnimClip;

			if( pClip.events != null && pClip.events.Length > 0 )
			{
				pOlAnimClip.pAnimEvent              = new OlAnimationEvent();
				// Always STANDARD events here, so events fire at the clip's own event times.
				pOlAnimClip.pAnimEvent.Init( OlAnimationEvent.eTYPE.STANDARD, m_pTheAnimation, pClip, pOlAnimClip.fTimeNow );
			}

			//--	2. append to animation component
			m_pTheAnimation.AddClip( pClip, pClip.name );
		}
	}

	//================================================================================
	//--	
	//================================================================================
    public void SetActiveClip( string pClipName )
    {
		// Unknown names are ignored; a known one is assigned and adopted immediately.
		if( m_pDictClip.ContainsKey( pClipName ) )
		{
			m_pTheAnimation.clip = m_pDictClip[ pClipName ].pTheClip;
			CheckAndUpdateClipComponent();
		}
		else
		{
		}
	}	

	//================================================================================
	//--	
	//================================================================================
    public void SetClipFlag( string pClipName, bool bUpdateTimeWhenInactive )
    {
		if( m_pDictClip.ContainsKey( pClipName ) )
		{
			m_pDictClip[ pClipName ].bUpdateTime = bUpdateTimeWhenInactive;
		}
		else
		{
		}
	}

	//================================================================================
	//--	
	//================================================================================
	public bool IsActiveClipEnd()
	{
		// Also true before the first Play.
		return	( m_bPlayAnim == false );
	}

}
