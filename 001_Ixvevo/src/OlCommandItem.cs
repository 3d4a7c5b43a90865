/*
 * One parsed script command: its name, its arguments and its absolute trigger time. It also holds
 * the elapsed time since firing, e.g. trigger 10 with live time 10.3 gives 0.3.
 */
using System.Collections.Generic;

/**
 * @brief スクリプトの一行分
 */
public class OlCommandItem
{
	public float							fTriggerTime							= 0f;							// 絶対時間
	public string							pCommand								= string.Empty;
	public List<OlCommandParameter>			pParams									= new List<OlCommandParameter>();

	private float							fElapsedTime							= 0f;

	public void ComputeElapsedTime(float fLiveTimeNow)
	{
		this.fElapsedTime		= fLiveTimeNow - fTriggerTime;
	}

	public float GetElapsedTime()
	{
		return fElapsedTime;
	}
}
