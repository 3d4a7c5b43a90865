/*
 * Uses the live clock from OmniLiveManager as the active clip's time when it exists, and otherwise
 * falls back to the base frame-time accumulation.
 */
using UnityEngine;

public class OlAnimationDigitalLive : OlAnimationDigital
{
	//================================================================================
	//--	
	//================================================================================
	override protected float _ComputeTimeForAnimationComponent( bool bIterateTime )
	{
		if( OmniLiveManager.I != null )
		{
			float				fTime_Now      = OmniLiveManager.GetLiveTime();	
			OlAnimClip			pActiveClip	   = _GetActiveOlAnimClip();
			pActiveClip.fTimeNow               = fTime_Now;

			// The live time is returned as is, without the length cap and the frame-rate
			// processing that the base path applies.
			return	fTime_Now;
		}
		else
		{
			return	base._ComputeTimeForAnimationComponent( bIterateTime );
		}
	}	
}
