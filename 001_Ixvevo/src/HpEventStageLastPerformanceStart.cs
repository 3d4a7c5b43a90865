/*
 * Turns on only the light whose array index equals the performer's slot and turns off all others;
 * an index outside the array leaves every light off.
 */
using UnityEngine;
using TMPro;

public class HpEventStageLastPerformanceStart : HpAnimSkipController
{
	public GameObject[]	lastPerformanceLights;
	
	public void Init(int sPerformanceIndex)
	{
		for(int i = 0;i < lastPerformanceLights.Length;i++)
		{
			lastPerformanceLights[i].SetActive(i == sPerformanceIndex);
		}
	}
}
