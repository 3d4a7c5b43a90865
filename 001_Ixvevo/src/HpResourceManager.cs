/*
 * Loads assets from Unity's Resources folder, either at once or asynchronously with a callback,
 * and reads raw files from the persistent data path. The MonoBehaviour registers itself as the
 * static instance in Awake. LoadResourceAsync queues a ResourceRequest whose callback is wrapped
 * to take object. Each frame, Update fires the callbacks of finished requests and drops them from
 * the queue, so async loading needs a live instance in the scene before the first call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class HpResourceAsyncItem
{
    public ResourceRequest resRequest = null;
    public string resPath = string.Empty;
    public Action<object> cbOnDone = null;
}

public class HpResourceManager : MonoBehaviour
{
    public static HpResourceManager I = null;
    // Use this for initialization
    public void Awake()
    {
        I = this;
    }
    
    public void OnDestroy()
    {
        I = null;
    }

    private List<HpResourceAsyncItem> mbrResAsync = new List<HpResourceAsyncItem>();
    private List<HpResourceAsyncItem> cache_CacheList = new List<HpResourceAsyncItem>();
    private List<HpResourceAsyncItem> cache_DelList = new List<HpResourceAsyncItem>();


    public void Update()
    {
        // Iterates a copy of the queue, so callbacks that start new loads can add to mbrResAsync
        // without disturbing this pass; those new items are checked next frame.
        cache_CacheList.Clear();
        for(int i=0; i<mbrResAsync.Count; ++i)
        {
            cache_CacheList.Add(mbrResAsync[i]);
        }

        cache_DelList.Clear();
        for(int i=0; i<cache_CacheList.Count; ++i)
        {
            if(cache_CacheList[i] == null)
            {
                cache_DelList.Add(cache_CacheList[i]);
            }
            else if(cache_CacheList[i].resRequest.isDone == true)
            {
                // A finished request whose asset is null is removed without calling the callback.
                if( cache_CacheList[i].resRequest.asset != null )
                {
                    if( cache_CacheList[i].cbOnDone != null )
                    {
                        cache_CacheList[i].cbOnDone(cache_CacheList[i].resRequest.asset);
                    }
                }

                cache_DelList.Add(cache_CacheList[i]);
            }
        }

        for(int i=0; i<cache_DelList.Count; ++i)
        {
            mbrResAsync.Remove(cache_DelList[i]);
        }
        cache_DelList.Clear();

        cache_CacheList.Clear();
    }


    static Action<object> ConvertAction<T>(Action<T> myActionT )
    {
        // Wraps the typed callback so the queue can hold Action<object>; the cast to T matches
        // because the request was made with LoadAsync<T>.
        if (myActionT == null) { return null; }
        else return new Action<object>((object o) =>  { myActionT((T)o); } );
    }





    /// <summary>
    /// Resources 폴더 내 리소스 로딩.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="pLocalPathInResourceFolder">Resources/으로 부터 데이터 경로</param>
    /// <returns></returns>
    public static T LoadResource<T>(string pLocalPathInResourceFolder) where T : UnityEngine.Object
    {
        return Resources.Load<T>(pLocalPathInResourceFolder);
    }
    /// <summary>
    /// Resources 폴더 내 리소스 로딩.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="pLocalPathInResourceFolder">Resources/으로 부터 데이터 경로</param>
    /// <param name="cbOnLoadFinish"></param>
    public static void LoadResourceAsync<T>(string pLocalPathInResourceFolder, Action<T> cbOnLoadFinish) where T : UnityEngine.Object
    {
        HpResourceAsyncItem newItem = new HpResourceAsyncItem();
        newItem.resRequest = Resources.LoadAsync<T>(pLocalPathInResourceFolder);
        newItem.cbOnDone = ConvertAction(cbOnLoadFinish);
        newItem.resPath = pLocalPathInResourceFolder;

        I.mbrResAsync.Add(newItem);
    }


    public static void LoadAndInstantiateAsync<T>(string pLocalPathInResourceFolder, Action<T> cbOnLoadFinish) where T : UnityEngine.Object
    {
        LoadResourceAsync<T>(pLocalPathInResourceFolder, delegate (T pResource) {
            // The callback receives a clone made by Instantiate, not the loaded asset itself.
            if (cbOnLoadFinish != null) cbOnLoadFinish(UnityEngine.Object.Instantiate(pResource));
        });
    }



    public static HpAssetByte LoadPersistentData(string pPath, bool bUseFullPath = false)
    {
        string path = pPath;
        if (bUseFullPath == false)
        {
            // Relative paths are joined to Application.persistentDataPath; with bUseFullPath true,
            // pPath is used as it is.
            path = Application.persistentDataPath + "/" + path;
        }

        if (File.Exists(path) == true)
        {
            HpAssetByte newData = new HpAssetByte();
            newData.data = File.ReadAllBytes(path);
            newData.filename = Path.GetFileNameWithoutExtension(pPath);
            string filename = Path.GetFileName(pPath);
            // The extension is what is left of the file name once the name without extension is
            // removed, e.g. "save/slot1.dat" gives filename "slot1" and fileExt ".dat"; a missing
            // file returns null.
            newData.fileExt = filename.Replace(newData.filename, string.Empty);
            return newData;
        }

        return null;
    }
}
