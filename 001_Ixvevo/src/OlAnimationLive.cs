/*
 * Takes animation time from the live clock when OmniLiveManager exists, otherwise from the base
 * accumulation, and adds a settable offset to the time used to position the pose.
 */
using UnityEngine;

public class OlAnimationLive : OlAnimation 
{
	//--	member
	private float		m_fAnimTimeOffset	    = 0f;	


	//================================================================================
	//--	
	//================================================================================
	override protected float _ComputeTimeForAnimationComponent( bool bIterateTime )
	{
		float fNewTime = 0.0f; 

		if( OmniLiveManager.I != null )
		{
			float				fTime_Now   = OmniLiveManager.GetLiveTime();	
			OlAnimClip			pActiveClip	= _GetActiveOlAnimClip();
			pActiveClip.fTimeNow = fTime_Now;

			fNewTime = fTime_Now;
		}
		else
		{
			fNewTime = base._ComputeTimeForAnimationComponent( bIterateTime );
		}

		// Only the returned value carries the offset: live 4.0 with offset 0.5 poses at 4.5, while
		// the stored time, event checks and end test stay at 4.0.
		return fNewTime + m_fAnimTimeOffset;
	}

	public void SetAnimationTimeOffset( float fOffset )
	{
		m_fAnimTimeOffset = fOffset;
	}
}	//--	end class
