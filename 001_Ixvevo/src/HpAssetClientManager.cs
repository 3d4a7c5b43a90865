/*
 * Keeps every asset client it creates in one list. Each frame it pumps the clients and drops those
 * that report empty. The static load methods build a client of the requested type, point it at a
 * path under the persistent data folder and register it. Unload all registered assets through
 * DestroyRegisteredAssets. Every static entry point needs an instance whose Awake has set I;
 * without one, they do nothing or return null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 用 AssetBundle 所實作的 Asset 管理器.
/// </summary>
public class HpAssetClientManager : MonoBehaviour {

	
	/// <summary>
	/// 設為 static，方便所有腳本需要從此物件取得資源
	/// </summary>
	public	static	HpAssetClientManager	I = null;
	
	//--------------------------------------------------------------------------
	public	void	Awake(){I = this;}
	public	void	OnDestroy(){I = null;}

	public	void	Start(){}
	public	void	Update()
	{
		// Empty clients are gathered first and removed after the loop, so the list is not changed
		// while it is being indexed. A client unloaded while still pending has its callback
		// replaced by Unload, so it unloads and is dropped in the frame its load completes.
		List<HpAssetClient>	tmpRegion = new List<HpAssetClient>();
		for(int loop = 0;loop < mbrAssetList.Count; ++loop)
		{
			mbrAssetList[loop].MainUpdate();

			if(mbrAssetList[loop].IsEmpty())
				tmpRegion.Add(mbrAssetList[loop]);
		}

		// 移除已完成的asset
		for(int loop = 0;loop < tmpRegion.Count; ++loop)	mbrAssetList.Remove(tmpRegion[loop]);
		tmpRegion.Clear();
	}

	//--------------------------------------------------------------
	private static string _FixPersistentPath(string pOriPath)
    {
        // Strips every occurrence of the persistent prefix, then adds one back. For example, "b/x"
        // and "<persistent>/b/x" both become "<persistent>/b/x".
        string sFix = pOriPath.Replace(Application.persistentDataPath + "/", string.Empty);
        return Application.persistentDataPath + "/" + sFix;
    }

    private static System.Action<object> _ConvertAction<T>(System.Action<T> myActionT)
    {
        if (myActionT == null)
            return null;
        // The client passes itself to the callback, and it was created as T, so the cast holds.
        return (o) =>
        {
            myActionT((T)o);
        };
    }
    //--------------------------------------------------------------
	public static void LoadAssetClientAsync<T>(string pLocalPersistentPath,
                                               System.Action<T> cbOnFinished)
		where T : HpAssetClient
    {
        // With no manager instance, nothing is loaded and cbOnFinished is never called.
        if (HpAssetClientManager.I != null)
        {
            T tmpAsset = System.Activator.CreateInstance<T>();
            
            System.Action<object> myAction = _ConvertAction<T>(cbOnFinished);
            string finalPath = HpAssetClientManager._FixPersistentPath(pLocalPersistentPath);
            tmpAsset.LoadAssetBundleAsync(finalPath, myAction);
            
            I.mbrAssetList.Add(tmpAsset);
        }
    }
	
	//--------------------------------------------------------------
	public	static T LoadAssetClientImmediate<T>(string pLocalPersistentPath)
		where T : HpAssetClient
	{
        if (HpAssetClientManager.I != null)
        {
            T tmpAsset = System.Activator.CreateInstance<T>();

            string finalPath = HpAssetClientManager._FixPersistentPath(pLocalPersistentPath);
            tmpAsset.LoadAssetBundleImmediate(finalPath);

            // The client stays listed while it holds a bundle. If the file was missing, the bundle
            // is null, so the next Update drops the client.
            I.mbrAssetList.Add(tmpAsset);
            return tmpAsset;
        }
        else
        {
            return null;
        }
	}

	//--------------------------------------------------------------
	public	static	void DestroyRegisteredAssets()
	{

        if (HpAssetClientManager.I != null)
        {
            for (int loop = 0; loop < I.mbrAssetList.Count; ++loop)
            {
                // A pending asynchronous request stays listed and is unloaded when its load completes.
                I.mbrAssetList[loop].Unload();
            }

            // Clients that are no longer empty after Unload are the ones still waiting on an
            // asynchronous request.
            I.mbrAssetList.RemoveAll(asset => asset.IsEmpty());
        }
    }

	//--------------------------------------------------------------------------
	List<HpAssetClient>	mbrAssetList = new List<HpAssetClient>();
}
