/*
 * Interpolates a Vector4 from a source to a destination over a duration, advancing by
 * Time.deltaTime on each MainUpdate and shaping progress with a power curve. The float, Vector2
 * and Vector3 Animate variants pad unused components with zero, and the matching GetResult
 * variants read them back. When the time reaches the duration, the animation ends and an optional
 * callback runs.
 */
using UnityEngine;

public class OtValueAnimator
{
    private float mbrTimeNow = 0.0f;
    private float mbrDuration = 0.0f;
    private bool mbrBeginAnim = false;

    private System.Action mbrOnAnimEnd;
    private Vector4 mbrSrcVec = new Vector4();
    private Vector4 mbrDstVec = new Vector4();

    private float mbrEaseVal = 1.0f;
    private OtDef.eEASETYPE mbrEaseType = OtDef.eEASETYPE.EASE_OUT;

    private Vector4 mbrResultVec = new Vector4();

    public OtValueAnimator()
    {

    }

    public void MainUpdate()
    {
        if(mbrBeginAnim)
        {
            mbrTimeNow = mbrTimeNow + Time.deltaTime;
            bool timeup = false;

            if(mbrTimeNow >= mbrDuration)
            {
                mbrTimeNow = mbrDuration;
                timeup = true;
            }

            // Worked: at time 1 of 2 with ease value 4, EASE_OUT gives 0.5^4 = 0.0625, and the
            // other type gives 1 - 0.5^4 = 0.9375.
            float useTime = TweenEase(mbrTimeNow, mbrDuration, mbrEaseVal, mbrEaseType);

            Vector4 candVec = mbrDstVec - mbrSrcVec;

            // At the end the result equals the destination, because the time was clamped to the
            // duration.
            mbrResultVec = mbrSrcVec + (useTime * candVec);

            if(timeup)
            {
                EndAnim();
            }
        }
    }

    private float TweenEase(float fTimeNow, float fTimeDuration, float fEase, OtDef.eEASETYPE eType)
    {
        // A zero or negative duration jumps straight to the destination. Ease values below 1 are
        // raised to 1, which gives linear progress.
        if(fTimeDuration <= 0.0f)
        {
            return 1.0f;
        }

        float ese = Mathf.Max(1.0f, fEase);
        float val = Mathf.Min(fTimeNow, fTimeDuration);

        if(eType == OtDef.eEASETYPE.EASE_OUT)
        {
            return Mathf.Pow((val / fTimeDuration), ese);
        }
        else
        {
            return 1.0f - Mathf.Pow(1.0f - (val / fTimeDuration), ese);
        }
    }

    /// <summary>
    /// State is reset before the callback runs, so the callback can start a new animation. Stop
    /// reaches here even when nothing is running, so the callback can fire then too.
    /// </summary>
    private void EndAnim()
    {
        mbrBeginAnim = false;
        mbrTimeNow = 0.0f;

        if(mbrOnAnimEnd != null)
        {
            mbrOnAnimEnd();
        }
    }

    /// <summary>
    /// Ignored while an animation is running, so callers stop the current one first. It clears the
    /// end callback, so SetOnEndTween must be called after it, and it sets the result to the source
    /// at once.
    /// </summary>
    public void AnimateVec4(Vector4 vSrc, Vector4 vDst, float fDuration,
        OtDef.eEASETYPE eEaseType = OtDef.eEASETYPE.EASE_OUT, float fEaseVal = 4.0f)
    {
        if(mbrBeginAnim == false)
        {
            mbrSrcVec = vSrc;
            mbrDstVec = vDst;

            mbrTimeNow = 0.0f;
       
            mbrDuration = fDuration;
            mbrEaseType = eEaseType;
            mbrEaseVal = fEaseVal;

            mbrBeginAnim = true;
            mbrResultVec = mbrSrcVec;

            mbrOnAnimEnd = null;
        }
    }

    public void AnimateVec3(Vector3 vSrc, Vector3 vDst, float fDuration,
        OtDef.eEASETYPE eEaseType = OtDef.eEASETYPE.EASE_OUT, float fEaseVal = 4.0f)
    {
        Vector4 aSrc = new Vector4(vSrc.x, vSrc.y, vSrc.z, 0.0f);
        Vector4 aDst = new Vector4(vDst.x, vDst.y, vDst.z, 0.0f);

        AnimateVec4(aSrc, aDst, fDuration, eEaseType, fEaseVal);
    }

    public void AnimateVec2(Vector2 vSrc, Vector2 vDst, float fDuration,
        OtDef.eEASETYPE eEaseType = OtDef.eEASETYPE.EASE_OUT, float fEaseVal = 4.0f)
    {
        Vector4 aSrc = new Vector4(vSrc.x, vSrc.y, 0.0f, 0.0f);
        Vector4 aDst = new Vector4(vDst.x, vDst.y, 0.0f, 0.0f);

        AnimateVec4(aSrc, aDst, fDuration, eEaseType, fEaseVal);
    }

    public void Animate(float fSrc, float fDst, float fDuration,
        OtDef.eEASETYPE eEaseType = OtDef.eEASETYPE.EASE_OUT, float fEaseVal = 4.0f)
    {
        Vector4 aSrc = new Vector4(fSrc, 0.0f, 0.0f, 0.0f);
        Vector4 aDst = new Vector4(fDst, 0.0f, 0.0f, 0.0f);

        AnimateVec4(aSrc, aDst, fDuration, eEaseType, fEaseVal);
    }

    public Vector4 GetResultVec4()
    {
        return mbrResultVec;
    }

    public Vector3 GetResultVec3()
    {
        return new Vector3(mbrResultVec.x, mbrResultVec.y, mbrResultVec.z);
    }

    public Vector2 GetResultVec2()
    {
        return new Vector2(mbrResultVec.x, mbrResultVec.y);
    }

    public float GetResultFloat()
    {
        return mbrResultVec.x;
    }

    /// <summary>
    /// Also true before any animation has been started.
    /// </summary>
    public bool IsEnd()
    {
        return !mbrBeginAnim;
    }

    public void SetOnEndTween(System.Action cbOnEnd)
    {
        mbrOnAnimEnd = cbOnEnd;
    }

    public void Stop(bool bSetValToDst)
    {
        if(bSetValToDst)
        {
            mbrResultVec = mbrDstVec;
        }

        EndAnim();
    }

    /// <summary>
    /// Changes only the elapsed time. The result moves on the next MainUpdate, which ends the
    /// animation if the time is at or past the duration.
    /// </summary>
    public void ForceSetCurrentTime(float fTime)
    {
        mbrTimeNow = fTime;
    }
}
