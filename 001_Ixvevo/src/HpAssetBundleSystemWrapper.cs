/*
 * Static wrapper around AssetBundleManager that merges load requests for the same bundle: the
 * first LoadAsync for a path starts the load, later ones only append their callback to a list
 * keyed by the full bundle path, and cbOnLoadComplete hands the one result to every waiting
 * callback. InitAssetBundleSystem hooks the network and initialization error events and then
 * creates the manager object. Both error handlers stop the loading indicator and open an error
 * dialog whose buttons either retry or go back to the title. s_IsInitialized is shared by all of
 * these paths: it is set when the manager is created and cleared during a manifest update or after
 * an initialization error.
 */
using System;
using System.Collections.Generic;
using Daybreak.AssetBundleSystem;
using UnityEngine;

public class HpAssetBundleSystemWrapper
{
    private static string						s_BaseURL = null;
    private static bool							s_IsInitialized = false;
    /// <summary>
    /// Maps a full bundle path to the callbacks waiting for it; an entry exists only while a load
    /// for that path is in flight.
    /// </summary>
    private static Dictionary<string, List<Action<AssetHandle>>>  s_RequestedCallbacks = new Dictionary<string, List<Action<AssetHandle>>>();

    public static bool IsInitialized()
    {
        return s_IsInitialized;
    }

    public static void UpdateAssetBundleManifest(string baseUrl)
    {
        // IsInitialized reports false from here until the nested callback below runs, which
        // happens only after all bundles are unloaded and then the manifest is updated.
        s_IsInitialized = false;
        SetBaseURL(baseUrl);
        // すべてのAssetBundleをアンロードしてから更新する
        ImmortalSingletonMonoBehavior<AssetBundleManager>.I.UnloadAllAssetBundle(() =>
        {
            ImmortalSingletonMonoBehavior<AssetBundleManager>.I.UpdateAssetBundleManifest(() =>
            {
                s_IsInitialized = true;
            });
        });
    }

    public static void InitAssetBundleSystem(string baseUrl)
    {
		// The guard keeps the event registrations below from being added a second time while the
		// system is initialized.
		if (s_IsInitialized)
		{
			return;
		}

        SetBaseURL(baseUrl);

		// 通信エラー時リトライ用にコールバック登録
		AssetBundleManager.OnNetworkError += OnErrorOccurred;

		// 初回AssetBundleManagerがエラーしたら、ダイアログの表示&リトライさせる用に専用コールバック登録
		AssetBundleManager.OnInitializeError += OnInitializeErrorOccurred;

        //初期化
		CreateAssetBundleManager();

    }

    public static void SetBaseURL(string url)
    {
        s_BaseURL = url;
        AssetBundleDef.BaseURL = s_BaseURL;
    }

    public static void LoadAsync(string path, Action<AssetHandle> onLoadComplete)
    {
        // The key must equal the handle's AssetBundlePath, because cbOnLoadComplete looks the list
        // up by that value.
        string fullPath = AssetBundleDef.GetAssetBundlePath(path);

        List<Action<AssetHandle>> callbackList = null;
        if (s_RequestedCallbacks.TryGetValue(fullPath, out callbackList)) //同じアセットが要求された場合,callbackを登録
        {
            callbackList.Add(onLoadComplete);
        }
        else
        {
			callbackList = new List<Action<AssetHandle>>();
			callbackList.Add(onLoadComplete);

			s_RequestedCallbacks[fullPath] = callbackList;

			// The load is given the short path, while the dictionary is keyed by the full path.
			AssetBundleManager.LoadAsync(path, cbOnLoadComplete);
        }
    }

    public static void Unload(AssetHandle handle, bool unloadAllLoadedObjects = false)
    {
        AssetBundleManager.Unload(handle, unloadAllLoadedObjects);
    }

	private static void CreateAssetBundleManager()
	{
		GameObject go = new GameObject("AssetBundleManager");
		go.AddComponent<AssetBundleManager>();

		// The flag becomes true as soon as the component is added, not when the manager finishes
		// any startup work.
		s_IsInitialized = true;
	}

    private static void cbOnLoadComplete(AssetHandle handle)
    {
        // The dictionary indexer throws if there is no entry for this path, so every completed
        // load needs a matching entry.
        List<Action<AssetHandle>> callbackList = s_RequestedCallbacks[handle.AssetBundlePath];

        // Removed before the callbacks run, so a LoadAsync for the same path from inside a callback
        // starts a new load of its own.
        s_RequestedCallbacks.Remove(handle.AssetBundlePath);

        // Count is read once; the list is no longer in the dictionary, so nothing is added to it.
        int count = callbackList.Count;

        //全てのコールバックを実行
        for (int i = 0; i < count; ++i)
        {
            callbackList[i](handle);
        }
	}

	//AssetBundleリトライ用にエラーハンドリング
	private static void OnErrorOccurred(AssetBundleErrorInfo error)
	{
		string retryText = HpLocalizeManager.GetMessage( "common/error_dialog" ).message;
		
		//ローディングは消す
		HpLoadingManager.InternalForceStopLoading();
		
		HpDialogErrorMessageWindow.SetTexts( retryText );
		
		HpDialogCommonWindowBase.AddButton( false, "common/go_to_title",() => {CancelLoading(error);} );
		
		HpDialogCommonWindowBase.AddButton( true, "common/retry",() => {RetryLoading(error);} );
		
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW );
	}
	
	private static void RetryLoading(AssetBundleErrorInfo error)
	{
		HpDialogCommonWindowBase.Close();

		// When there is no handle, nothing is reloaded and any callbacks stay registered.
		if( error.TheHandle != null )
		{
			// Reusing the stored path keeps the same dictionary key, so callbacks queued before
			// the error still receive the handle.
			AssetBundleManager.LoadAsync(error.TheHandle.AssetBundlePath, cbOnLoadComplete);
		}else
		{
			// ユーザー定義のHandleはとりあえずなにもしない
		}
	}

	private static void CancelLoading(AssetBundleErrorInfo error)
	{
		HpDialogCommonWindowBase.Close();

		if( error.TheHandle != null )
		{
			// Dropping the entry discards the waiting callbacks, so a later LoadAsync for this
			// path starts a fresh load.
			s_RequestedCallbacks.Remove( error.TheHandle.AssetBundlePath );
		}

		HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.TITLE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
	}
	


	//リトライ時の専用エラーハンドラ
	private static void OnInitializeErrorOccurred()
	{
		//一度AssetBundleManagerを破棄しておく
		GameObject.Destroy( ImmortalSingletonMonoBehavior < AssetBundleManager >.I.gameObject );
		s_IsInitialized = false;

		string retryText = HpLocalizeManager.GetMessage( "common/error_dialog" ).message;

		//ローディングは消す
		HpLoadingManager.InternalForceStopLoading();

		HpDialogErrorMessageWindow.SetTexts( retryText );

		HpDialogCommonWindowBase.AddButton( false, "common/go_to_title",() => {CancelInitializing();} );

		HpDialogCommonWindowBase.AddButton( true, "common/retry",() => {RetryInitializing();} );

		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW );
	}

	private static void RetryInitializing()
	{
		HpDialogCommonWindowBase.Close();
		
		// レトライ時はスタート時に呼ばれるInitを呼ばないで、新しくAssetBundleManagerを呼ぶ
		CreateAssetBundleManager();
	}
	
	private static void CancelInitializing()
	{
		HpDialogCommonWindowBase.Close();

		// Initに登録したるコールバックを戻してからタイトルへ戻る
		AssetBundleManager.OnNetworkError -= OnErrorOccurred;
		// Unhooking both events lets a later InitAssetBundleSystem register them once again.
		AssetBundleManager.OnInitializeError -= OnInitializeErrorOccurred;
		HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.TITLE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
	}
}
