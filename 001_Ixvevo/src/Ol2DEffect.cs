/*
 * Tracks one scene object that a manager switches on at a scheduled live time. PlayFx activates it
 * and seeds an elapsed counter, MainUpdate advances that counter by frame time while bUseDuration
 * is set, and IsReachedDuration reports when the effect has run its course.
 */
using UnityEngine;

public class Ol2DEffect 
{
	//--	member
	public GameObject	pTheEffect = null;	
	public float		fStartTime = 0f;	
	public bool			bUseDuration = false;	
	public float		fDuration = 0f;	

	//--	local
	private float		m_fCounter = 0f;	
	private bool		m_bIsPlaying = false;

	//================================================================================
	//--	
	//================================================================================
	public Ol2DEffect()
	{
		
	}

	//================================================================================
	//--	
	//================================================================================
    public void MainUpdate()
    {
		if( bUseDuration == true )
		{
			if( m_bIsPlaying == true )
			{
            	m_fCounter += Time.deltaTime;
				if( m_fCounter >= fDuration )
				{
					m_fCounter = fDuration;	//--	avoid huge values
				}
			}
		}
	}	

	//================================================================================
	//--	
	//================================================================================
    public void PlayFx( float fTimeNow )
    {
		pTheEffect.SetActive( true );

		m_bIsPlaying = true;
		// The counter starts at how late the start is, so an effect due at 2.0 and started at 2.5
		// begins with 0.5 already elapsed.
		m_fCounter = fTimeNow - fStartTime;
	}	

	//================================================================================
	//--	
	//================================================================================
    public bool IsReachedDuration()
    {
		// Without bUseDuration the counter never moves after PlayFx, so the answer stays whatever
		// the starting offset gave.
		return	m_fCounter >= fDuration;
	}	

	//================================================================================
	//--	
	//================================================================================
    public bool IsPlaying()
    {
		return	m_bIsPlaying;
	}
}
