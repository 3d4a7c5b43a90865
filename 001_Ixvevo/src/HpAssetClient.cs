using System;
using UnityEngine;

//=============================================================================
/// <summary>
/// AssetBundle 載入器
/// </summary>
public class HpAssetClient
{
    public HpAssetClient()
	{

	}
	
	//--------------------------------------------------------------------------
	public void MainUpdate()
	{
		// AssetBundle Load Finish
		if(mbrAssetRequest != null && mbrAssetRequest.isDone)
		{
			// This is the asynchronous completion path; _Init runs before the callback so the
			// callback sees prepared assets.
			mbrTheAssetBundle = mbrAssetRequest.assetBundle;
			
			_Init();
			
			if(mbrCbOnRequestEnd != null)
				mbrCbOnRequestEnd(this);
			
			// Clearing the request and callback lets IsEmpty become true once the bundle is
			// unloaded.
			mbrAssetRequest = null;
			mbrCbOnRequestEnd = null;
		}
	}
	
	/// <summary>
	/// 資源載入後，需要做的步驟
	/// </summary>
	protected virtual void _Init()
	{
	}
	
	protected virtual void _Destroy()
	{
	}

	/// <summary>
	/// 同步載入AssetBundle
	/// </summary>
	public void LoadAssetBundleImmediate(string pFullPath)
	{
		// Any previous bundle is unloaded first, so a client holds at most one bundle.
		Unload();
		
		mbrTheAssetBundle = HpAssetBundle.LoadAssetBundle(pFullPath);
		
		_Init();
		
		mbrAssetRequest = null;
		mbrCbOnRequestEnd = null;
	}

	/// <summary>
	/// 非同步載入AssetBundle。
	/// </summary>
	public void LoadAssetBundleAsync(string pFullPath, System.Action<object> pCbOnLoadEnd)
	{
		Unload();
		
		// If the file is missing, this is null and the callback is called at once with no bundle.
		mbrAssetRequest = HpAssetBundle.LoadAssetBundleAsync(pFullPath);
		mbrCbOnRequestEnd = pCbOnLoadEnd;
		
		if(mbrAssetRequest == null)
		{
			mbrCbOnRequestEnd = null;
			if(pCbOnLoadEnd != null)
				pCbOnLoadEnd(this);
		}
	}

	/// <summary>
	/// 因為AssetBundle佔記憶體空間，當物件不再使用時 要記得卸除.
	/// </summary>
	public void Unload()
	{
		// A load still pending unloads its bundle as soon as it completes instead of calling back.
		if(mbrAssetRequest != null)
			mbrCbOnRequestEnd = (client) => Unload();

		if(mbrTheAssetBundle != null)
		{
			_Destroy();
			
			// With false, assets already loaded from the bundle stay in memory.
			mbrTheAssetBundle.Unload(false);
			mbrTheAssetBundle = null;
		}
	}
	
	public bool IsEmpty()
	{
		// A client is empty only when it has no bundle, no pending request and no callback.
		if(mbrTheAssetBundle == null 
			&& mbrAssetRequest == null
			&& mbrCbOnRequestEnd == null)
			return true;
		
		return false;
	}

	//-------
	protected UnityEngine.AssetBundleCreateRequest mbrAssetRequest = null;
	protected System.Action<object> mbrCbOnRequestEnd = null;

	protected AssetBundle mbrTheAssetBundle = null;

}
