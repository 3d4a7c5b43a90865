/*
 * Replays an AnimationClip's events by hand for animations whose time is set directly. Reset
 * builds one pending record per clip event, drops those before the start time and resolves each
 * target method by name through reflection on the first MonoBehaviour of the Animation's
 * GameObject. MainUpdate fires every pending event whose time has been reached and removes it, so
 * each event fires at most once per Reset. DIGITAL type moves event times down to whole-frame
 * boundaries.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class OlAnimEventSingle 
{
	/// <summary>
	/// The clip's original event, whose function name and parameter values are used when resolving
	/// the target.
	/// </summary>
	public AnimationEvent theEvent		= null;	
	/// <summary>
	/// Fire time, equal to the event time for STANDARD, or rounded down to a frame boundary for
	/// DIGITAL.
	/// </summary>
	public float		fTimeToFire		= 0f;
	public bool			bAllowFire		= false;	
	public bool			bFired			= false;	
	
	public MonoBehaviour	pMono		= null;
	public MethodInfo		pFunction	= null;
	public object[]			pParams		= null;

}

public class OlAnimationEvent 
{
	//--	definition
	public enum eTYPE
	{
		STANDARD,
		DIGITAL,
	}

	//--	member
	public eTYPE	eType				= eTYPE.STANDARD;	

	public Animation					pAnimObject			= null;	
	private List<OlAnimEventSingle>		m_pOmniEvents		= new List<OlAnimEventSingle>();	

	//--	fall back to animation clip
	private AnimationEvent[]			m_pTheEvents		= null;	
	/// <summary>
	/// Frame count and frame length: a 2 s clip at 30 fps gives 60 frames of 1/30 s each, so
	/// m_fInterDist equals 1/frameRate.
	/// </summary>
	private float						m_fFrameNum			= 0f;	
	private float						m_fInterDist		= 0f;	
	
	//================================================================================
	//--	
	//================================================================================
	public void Init( eTYPE eAnimType, Animation pAnimObj, AnimationClip pClip, float fStartTime )
	{
		// A null clip leaves the object uninitialized.
		if( pClip != null )
		{
			eType				= eAnimType;	
			pAnimObject			= pAnimObj;	

			m_pTheEvents		= pClip.events;	
			m_fFrameNum			= pClip.length * pClip.frameRate;	
			m_fInterDist		= pClip.length / m_fFrameNum;	
			
			Reset( fStartTime );
		}
	}

	//================================================================================
	//--	
	//================================================================================
    public void Reset( float fStartTime )
    {
		// A fresh list discards every earlier fired state, so a Reset re-arms all events from the
		// start time.
		m_pOmniEvents		= new List<OlAnimEventSingle>();	

		for( int i = 0; i < m_pTheEvents.Length; i++ )
		{
			OlAnimEventSingle		pSingle		= new OlAnimEventSingle();
			pSingle.theEvent					= m_pTheEvents[i];
			pSingle.bFired						= false;
			pSingle.bAllowFire					= false;

            if( eType == eTYPE.STANDARD )
            {
				pSingle.fTimeToFire				= m_pTheEvents[i].time;
			}
			else
			if( eType == eTYPE.DIGITAL )
			{
				// Truncates to a whole frame: at 30 fps an event at 0.05 s gives 0.05 / 0.0333 =
				// 1.5, frame 1, and fires at 0.0333 s.
				int				iFrame			= (int)( m_pTheEvents[i].time / m_fInterDist );
				pSingle.fTimeToFire				= (float)iFrame * m_fInterDist;
			}

			m_pOmniEvents.Add( pSingle );
		}

		//--	start playing from specific timing ?
		List<OlAnimEventSingle>		pListToRemove		= new List<OlAnimEventSingle>();	

		for( int i = 0; i < m_pOmniEvents.Count; i++ )
		{
			// An event exactly at the start time is kept, so Reset(0) keeps an event at time 0.
			if ( m_pOmniEvents[i].fTimeToFire >= fStartTime )
			{
				m_pOmniEvents[i].bAllowFire				= true;
			}
			else
			{
				pListToRemove.Add( m_pOmniEvents[i] ); 
			}
		}

		for( int i = 0; i < pListToRemove.Count; i++ )
		{
			m_pOmniEvents.Remove( pListToRemove[i] );
		}
		pListToRemove.Clear();

		for( int i = 0; i < m_pOmniEvents.Count; i++ )
		{
			// GetMethod(string) finds only public methods and throws AmbiguousMatchException for
			// overloads. When no method is found pFunction is null and the event is silently
			// skipped.
			m_pOmniEvents[i].pMono				= pAnimObject.GetComponent<MonoBehaviour>();
			m_pOmniEvents[i].pFunction			= m_pOmniEvents[i].pMono.GetType().GetMethod( m_pOmniEvents[i].theEvent.functionName );
			m_pOmniEvents[i].pParams			= _GetParamsFromAnimEvent( m_pOmniEvents[i].pFunction, m_pOmniEvents[i].theEvent );
		}	

	}	//--	end function

	//================================================================================
	//--	
	//================================================================================
    public void MainUpdate( float fAnimationTime )
    {
		//--	check event
		List<OlAnimEventSingle>		pListToRemove		= new List<OlAnimEventSingle>();	

		for( int i = 0; i < m_pOmniEvents.Count; i++ )
		{
			if( m_pOmniEvents[i].bAllowFire == false )
			{
				continue;
			}

			// Every reached event fires in this call, in clip order, so a large time jump fires
			// several at once.
			if( m_pOmniEvents[i].fTimeToFire <= fAnimationTime )
			{
				_InvokeFunction( m_pOmniEvents[i] );
				pListToRemove.Add( m_pOmniEvents[i] );
			}
        }

		//--	remove used event
		for( int i = 0; i < pListToRemove.Count; i++ )
		{
			// Removal happens after the scan so the list is not changed while being walked.
			m_pOmniEvents.Remove( pListToRemove[i] );
		}
		pListToRemove.Clear();
	}	

	//================================================================================
	//--	
	//================================================================================
    private void _InvokeFunction( OlAnimEventSingle pSingle )
    {
		if( pSingle.pMono != null &&
			pSingle.pFunction != null )
        {
			// A parameterless target gets null as its argument array.
			pSingle.pFunction.Invoke( pSingle.pMono, pSingle.pParams );
		}
	}

	//================================================================================
	//--	
	//================================================================================
    private object[] _GetParamsFromAnimEvent( MethodInfo pFunc, AnimationEvent pEvent )
    {
		// Builds arguments by parameter type: string takes the string value, UnityEngine.Object or
		// by-ref takes the object reference, float takes the float and int takes the int; other
		// types add nothing.
		List<object>	pParams	= null;

		if( pFunc != null )
		{
			ParameterInfo[] pTheInfos = pFunc.GetParameters();

			if( pTheInfos != null && pTheInfos.Length > 0 )
			{
				pParams = new List<object>();

				for( int i = 0; i < pTheInfos.Length; i++ )
				{
					if ( pTheInfos[i].ParameterType == typeof(System.String) )
					{
						//--	string
						pParams.Add( pEvent.stringParameter );
					}
					else
					if ( pTheInfos[i].ParameterType.IsByRef == true || typeof(UnityEngine.Object).IsAssignableFrom( pTheInfos[i].ParameterType ) )
					{
						//--	reference
						pParams.Add( pEvent.objectReferenceParameter );
					}
					else
					if ( pTheInfos[i].ParameterType == typeof(System.Single) )
					{
						//--	single
						pParams.Add( pEvent.floatParameter );
					}
					else
					if ( pTheInfos[i].ParameterType == typeof(System.Int32) )
					{
						//--	integer
						pParams.Add( pEvent.intParameter );
					}
				}
			}
			else
			{
				//--	no need for parameters
				return	null;
			}
		}

		// A null method also gives null, matching the parameterless case.
		if( pParams == null )
		{
			return	null;
		}

		return pParams.ToArray();
	}

}	//--	end class
