using UnityEngine;

/// <summary>
/// Per-clip playback state, keyed by clip name in the animation components.
/// </summary>
public class OlAnimClip 
{
	public AnimationClip	pTheClip		= null;	
	public float			fTimeNow		= 0f;	
	/// <summary>
	/// Time advances for an inactive clip only if it has already been played.
	/// </summary>
	public bool				bUpdateTime		= false;	//--	true: continue update animation time even when disabled
	public bool				bIsPlayed		= false;	
	public OlAnimationEvent	pAnimEvent		= null;
}
