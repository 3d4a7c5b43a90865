/*
 * Forwards timed waits and their control to the static HpWait. WaitSeconds and WaitFrame return an
 * HpWaitToken, the handle that Pause, Resume and Stop take to act on one wait; the All variants
 * take no token.
 */
using System;


public class HpWaitServiceWithManager : HpWaitService
{
    public HpWaitToken WaitSeconds(float fTimeDuration, Action cbOnFinish)
    {
        return HpWait.WaitSeconds(fTimeDuration, cbOnFinish);
    }
    public HpWaitToken WaitFrame(int sFrameNum, Action cbOnFinish)
    {
        return HpWait.WaitFrame(sFrameNum, cbOnFinish);
    }

    public void Pause(HpWaitToken pToken)
    {
        HpWait.Pause(pToken);
    }

    public void Resume(HpWaitToken pToken)
    {
        HpWait.Resume(pToken);
    }

    public void Stop(HpWaitToken pToken)
    {
        HpWait.Stop(pToken);
    }

    public void PauseAll()
    {
        HpWait.PauseAll();
    }

    public void ResumeAll()
    {
        HpWait.ResumeAll();
    }
    public void StopAll()
	{
		HpWait.StopAll();
	}
}
