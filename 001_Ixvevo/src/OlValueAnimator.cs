/*
 * Eases a Vector4 from a source value to a destination value over a set duration. Float, Vector2
 * and Vector3 inputs are padded with zeros into the same path and read back through the matching
 * getter. An Animate call resets the state; the owner then calls MainUpdate once per frame, which
 * advances by Time.deltaTime, shapes progress through TweenEase and stores the blended value. When
 * the duration is reached, or on Stop, the animation ends and the optional callback runs.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;

public class OlValueAnimator
{
	/// <summary>
	/// The QUART_ and OL names are aliases of the four curves, not curves of their own.
	/// </summary>
	public enum eEASETYPE
	{
		EASE_IN = 0,
		EASE_OUT = 1,
		EASE_IN_OUT = 2,
		LINEAR = 3,
		EASEIN = EASE_IN,
		EASEINOUT = EASE_IN_OUT,
		OLEASEINOUT = EASE_IN_OUT,
		QUART_INOUT = EASE_IN_OUT,
		QUART_OUT = EASE_OUT,
		OLEASELINEAR = LINEAR
	}

	private float m_fTimeNow;

	private float m_fDuration;

	private bool m_bBeginAnim;

	private Action m_CbOnAnimEnd;

	private Vector4 m_vSrcVec = default(Vector4);

	private Vector4 m_vDstVec = default(Vector4);

	private float m_fEaseVal = 1f;

	private eEASETYPE m_eEaseType = eEASETYPE.EASE_OUT;

	private Vector4 m_vResultVec = default(Vector4);

	public void MainUpdate()
	{
		if (m_bBeginAnim)
		{
			m_fTimeNow += Time.deltaTime;
			bool bReachedEnd = false;
			if (m_fTimeNow >= m_fDuration)
			{
				m_fTimeNow = m_fDuration;
				bReachedEnd = true;
			}
			float fEased = TweenEase(m_fTimeNow, m_fDuration, m_fEaseVal, m_eEaseType);
			Vector4 vector = m_vDstVec - m_vSrcVec;
			m_vResultVec = m_vSrcVec + fEased * vector;
			if (bReachedEnd)
			{
				EndAnim();
			}
		}
	}

	/// <summary>
	/// The exponent is at least 1. With an exponent of 4 at the halfway point, EASE_OUT gives 1 −
	/// 0.5⁴ = 0.9375, EASE_IN gives 0.0625, and EASE_IN_OUT gives 0.5. A duration of zero or less
	/// returns 1, which jumps straight to the destination.
	/// </summary>
	private float TweenEase(float fTimeNow, float fTimeDuration, float fEase, eEASETYPE eType)
	{
		if (fTimeDuration <= 0f)
		{
			return 1f;
		}
		float fExponent = Mathf.Max(1f, fEase);
		float fTime = Mathf.Min(fTimeNow, fTimeDuration);
		if (eType == eEASETYPE.EASE_IN)
		{
			return Mathf.Pow(fTime / fTimeDuration, fExponent);
		}
		if (eType == eEASETYPE.LINEAR)
		{
			return fTime / fTimeDuration;
		}
		if (eType == eEASETYPE.EASE_IN_OUT)
		{
			float t = fTime / fTimeDuration;
			return (t < 0.5f) ? 0.5f * Mathf.Pow(2f * t, fExponent) : 1f - 0.5f * Mathf.Pow(2f - 2f * t, fExponent);
		}
		return 1f - Mathf.Pow(1f - fTime / fTimeDuration, fExponent);
	}

	private void EndAnim()
	{
		// The running flag is cleared before the callback, so the callback can start a new tween
		// that then keeps running.
		m_bBeginAnim = false;
		m_fTimeNow = 0f;
		if (m_CbOnAnimEnd != null)
		{
			m_CbOnAnimEnd();
		}
	}

	public void AnimateVec4(Vector4 vSrc, Vector4 vDst, float fDuration, [DefaultParameterValue(eEASETYPE.EASE_OUT)] [Optional] eEASETYPE eEaseType, float fEaseVal = 4f)
	{
		m_vSrcVec = vSrc;
		m_vDstVec = vDst;
		m_fTimeNow = 0f;
		m_fDuration = fDuration;
		m_eEaseType = eEaseType;
		m_fEaseVal = fEaseVal;
		m_bBeginAnim = true;
		m_vResultVec = m_vSrcVec;
		// With no duration, the result reaches the destination and the end callback fires within
		// this call.
		if (fDuration <= 0f)
		{
			MainUpdate();
		}
	}

	public void AnimateVec3(Vector3 vSrc, Vector3 vDst, float fDuration, [DefaultParameterValue(eEASETYPE.EASE_OUT)] [Optional] eEASETYPE eEaseType, float fEaseVal = 4f)
	{
		Vector4 vSrc2 = new Vector4(vSrc.x, vSrc.y, vSrc.z, 0f);
		Vector4 vDst2 = new Vector4(vDst.x, vDst.y, vDst.z, 0f);
		AnimateVec4(vSrc2, vDst2, fDuration, eEaseType, fEaseVal);
	}

	public void AnimateVec2(Vector2 vSrc, Vector2 vDst, float fDuration, [DefaultParameterValue(eEASETYPE.EASE_OUT)] [Optional] eEASETYPE eEaseType, float fEaseVal = 4f)
	{
		Vector4 vSrc2 = new Vector4(vSrc.x, vSrc.y, 0f, 0f);
		Vector4 vDst2 = new Vector4(vDst.x, vDst.y, 0f, 0f);
		AnimateVec4(vSrc2, vDst2, fDuration, eEaseType, fEaseVal);
	}

	public void Animate(float fSrc, float fDst, float fDuration, [DefaultParameterValue(eEASETYPE.EASE_OUT)] [Optional] eEASETYPE eEaseType, float fEaseVal = 4f)
	{
		Vector4 vSrc = new Vector4(fSrc, 0f, 0f, 0f);
		Vector4 vDst = new Vector4(fDst, 0f, 0f, 0f);
		AnimateVec4(vSrc, vDst, fDuration, eEaseType, fEaseVal);
	}

	public Vector4 GetResultVec4()
	{
		return m_vResultVec;
	}

	public Vector3 GetResultVec3()
	{
		return new Vector3(m_vResultVec.x, m_vResultVec.y, m_vResultVec.z);
	}

	public Vector2 GetResultVec2()
	{
		return new Vector2(m_vResultVec.x, m_vResultVec.y);
	}

	public float GetResultFloat()
	{
		return m_vResultVec.x;
	}

	public bool IsEnd()
	{
		return !m_bBeginAnim;
	}

	public void SetOnEndTween(Action cbOnEnd)
	{
		m_CbOnAnimEnd = cbOnEnd;
	}

	/// <summary>
	/// The end callback runs even when the animation stops early.
	/// </summary>
	public void Stop(bool bSetValToDst)
	{
		if (bSetValToDst)
		{
			m_vResultVec = m_vDstVec;
		}
		EndAnim();
	}

	public void SetTimeNow(float fTimeNow)
	{
		// Subtracts deltaTime because MainUpdate adds it back, which lands exactly on fTimeNow;
		// the result only moves while an animation is running.
		m_fTimeNow = fTimeNow - Time.deltaTime;
		MainUpdate();
	}
}
