/*
 * Tracks completion of several callbacks. Each Register adds a pending flag and returns a wrapper
 * that runs the callback and then sets its own flag. CheckIsCompleted is true once every wrapper
 * has run, or when nothing has been registered.
 */
using System;
using System.Collections.Generic;
public class HpWorkPartAsyncLoadHelper
{
	private List<bool>	mbrCompletedFlags = new List<bool>();
	
	public Boolean CheckIsCompleted()
	{
		for (int i = 0; i < mbrCompletedFlags.Count; i++)
		{
			if (!mbrCompletedFlags[i])
			{
				return false;
			}
		}
		return true;
	}
	
	public Action<T> Register<T>(Action<T> pCallback)
	{
		mbrCompletedFlags.Add(false);
		int sIndex = mbrCompletedFlags.Count - 1;
		return (T pArg) =>
		{
			if (pCallback != null)
			{
				pCallback(pArg);
			}
			mbrCompletedFlags[sIndex] = true;
		};
	}
	
	public Action Register(Action pCallback)
	{
		mbrCompletedFlags.Add(false);
		int sIndex = mbrCompletedFlags.Count - 1;
		return () =>
		{
			if (pCallback != null)
			{
				pCallback();
			}
			mbrCompletedFlags[sIndex] = true;
		};
	}
}
