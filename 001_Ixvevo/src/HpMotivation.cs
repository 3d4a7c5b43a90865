/*
 * Holds a motivation score on a 0 to 100 scale and converts it to and from a 0–1 fraction. Set
 * floors values at 0 but keeps values above 100, and only the read side caps them.
 */
using System;
using UnityEngine;

[Serializable]
public class HpMotivation
{
	public const Int32 c_MAX_VALUE = 100;
	[SerializeField]
	private Int32	mbrMotivation;
	public static readonly HpMotivation	c_MAX = new HpMotivation(100);
	public static readonly HpMotivation	c_ZERO = new HpMotivation(0);
	
	public HpMotivation(Int32 sMotivation)
	{
		Set(sMotivation);
	}
	
	public HpMotivation(Single fMotivation)
	{
		SetClamped01(fMotivation);
	}
	
	public static Single ConvertToClamped01(Int32 sMotivation)
	{
		return Mathf.Min(sMotivation / 100f, 1f);
	}
	
	/// <summary>
	/// Only reading caps at 100: a stored 130 gives 100 from Get(true) and 130 from Get().
	/// </summary>
	public Int32 Get(Boolean bClamp = false)
	{
		if (bClamp)
		{
			return Mathf.Min(mbrMotivation, c_MAX_VALUE);
		}
		return mbrMotivation;
	}
	
	public Single GetClamped01()
	{
		return Mathf.Min(mbrMotivation / 100f, 1f);
	}
	
	public void Set(Int32 sNewMotivation)
	{
		if (sNewMotivation < 0)
		{
			sNewMotivation = 0;
		}
		mbrMotivation = sNewMotivation;
	}
	
	public void Add(Int32 sUppedValue)
	{
		mbrMotivation += sUppedValue;
	}
	
	public void SetClamped01(Single fNewMotivation)
	{
		if (fNewMotivation < 0f)
		{
			fNewMotivation = 0f;
		}
		// The fraction is truncated toward zero, so 0.755 becomes 75.
		mbrMotivation = (int)(fNewMotivation * c_MAX_VALUE);
	}
	
	public Boolean IsMax()
	{
		return mbrMotivation >= c_MAX_VALUE;
	}
}
