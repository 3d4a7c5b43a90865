/*
 * Wraps Android SafetyNet attestation through a Java plugin. Attest passes a nonce and a listener
 * proxy to a static Java method; the listener forwards the success or failure callback back here,
 * where the JWT is stored and a flag set. Callers poll IsSuccessed and IsFailed, then read GetJWT.
 */
using UnityEngine;

public class HpSafetyNet
{
	public enum STATUS
	{
		NONE,
		GET_JWT,
		SUCCESS,
		FAILED
	}

	private bool mbrIsSucessed = false;
	private bool mbrIsFailed = false;
	private int mbrStatusCode = 0;
	private string mbrJWT = string.Empty;


	public HpSafetyNet()
	{
	}

	public void Attest(string pNonce)
	{
		AndroidJavaClass safetyNetClass = new AndroidJavaClass("jp.syviria.hpsafetynet.HpSafetyNet");
		HpISafetyNetListener safetyNetListener = new HpISafetyNetListener(this);
		safetyNetClass.CallStatic("AtTest", safetyNetListener, pNonce);
	}

	public void OnSafetyNetSuccess(string pResult)
	{
		mbrJWT = pResult;
		mbrIsSucessed = true;
	}

	public void OnSafetyNetFailure(int sStatusCode)
	{
		mbrIsFailed = true;
	}

	public bool IsSuccessed()
	{
		return mbrIsSucessed;
	}

	public bool IsFailed()
	{
		return mbrIsFailed;
	}

	public string GetJWT()
	{
		return mbrJWT;
	}

	public int GetResultStatus()
	{
		return mbrStatusCode;
	}
}

/// <summary>
/// Bridge for the Java listener interface; Unity's AndroidJavaProxy finds onSuccess and onFailure
/// by name, so they must keep those names.
/// </summary>
public class HpISafetyNetListener : AndroidJavaProxy
{
	private HpSafetyNet mbrSafetyNet;

	public HpISafetyNetListener( HpSafetyNet pSafetyNet)
	: base("jp.syviria.hpsafetynet.HpISafetyNetListener")
	{
		mbrSafetyNet = pSafetyNet;
	}

	public void onSuccess(string pResult)
	{
		if(mbrSafetyNet == null)
		{
		}
		mbrSafetyNet.OnSafetyNetSuccess(pResult);
	}

	public void onFailure(int sStatusCode)
	{
		if(mbrSafetyNet == null)
		{
		}
		mbrSafetyNet.OnSafetyNetFailure(sStatusCode);
	}
}
