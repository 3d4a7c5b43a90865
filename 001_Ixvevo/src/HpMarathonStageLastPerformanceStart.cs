/*
 * Init turns on only the light at the given performance index and turns off the rest; an index
 * outside the array turns off every light.
 */
using UnityEngine;

public class HpMarathonStageLastPerformanceStart : HpAnimSkipController
{
    public GameObject[] lastPerformanceLights;

    public void Init(int sPerformanceIndex)
    {
        for(int loopNum = 0; loopNum < lastPerformanceLights.Length; ++loopNum)
        {
            lastPerformanceLights[loopNum].SetActive(loopNum == sPerformanceIndex);
        }
    }

}
