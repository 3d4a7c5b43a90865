/*
 * Queues asset bundle load requests and runs them as coroutines on a persistent singleton, keeping
 * one AssetHandle per lowercased bundle path. Startup loads the manifest first and only then
 * starts the dispatcher, so requests made earlier wait in the queue. Each dispatched request
 * resolves its manifest dependencies and downloads them in order before its own bundle. It then
 * optionally loads all assets and calls the completion callback, while failures raise
 * OnNetworkError instead. Handle lifetime follows Hold/Release on AssetHandle, and each handle's
 * unload event removes it from the dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Daybreak.AssetBundleSystem {

    public class AssetBundleManager : ImmortalSingletonMonoBehavior<AssetBundleManager>
    {

        /// <summary>
        /// One pending load. Dependency requests are built by ResolveDependencies and loaded inline
        /// by their parent, never through the shared queue.
        /// </summary>
        private class AssetBundleLoadRequest
        {
            public AssetHandle AssetHandle;
            /// <summary>
            /// True for LoadAsync, which also loads the bundle's assets; false for preloads and
            /// dependencies, which stop once the bundle is loaded.
            /// </summary>
            public bool IsAssetLoadConcurrently;
            public bool IsDependencyFile;
            public System.Action<AssetHandle> OnLoadComplete;

            /// <summary>
            /// Filled when the request is dispatched, not when it is queued.
            /// </summary>
            public Queue<AssetBundleLoadRequest> dependencyLoadRequests;
        }

        // ***************** Events　***************** //

        public static event System.Action<AssetBundleErrorInfo> OnNetworkError;

        /// <summary>
        /// Raised when the manifest download fails.
        /// </summary>
        public static event System.Action OnInitializeError;


        // ***************** Properties ***************** //

        public bool Initialized { get; private set; }



        // ***************** public ***************** //

        [SerializeField] private int loadingProcessCount;

        /// <summary>
        /// Keyed by the lowercased bundle path; OnUnloadComplete removes an entry when its handle
        /// unloads.
        /// </summary>
        private Dictionary<string, AssetHandle> assetHandleDict = new Dictionary<string, AssetHandle>();

        /// <summary>
        /// Filled by LoadAsync and drained one request at a time by Process.
        /// </summary>
        private Queue<AssetBundleLoadRequest> reserveLoadRequests = new Queue<AssetBundleLoadRequest>();



        protected override void AwakeInternal()
        {
            // Initialization runs as a coroutine, so Initialized stays false for a while after
            // Awake.
            StartCoroutine(InitializeAsync());
        }

        /// <summary>
        /// 事前読み込み
        /// </summary>
        /// <param name="path">パス</param>
        /// <param name="onLoadComplete">読み込み完了時のイベント</param>
        public static AssetHandle PreloadAsync(string path, System.Action<AssetHandle> onLoadComplete)
        {
            // A preload only downloads the bundle; the handle's asset dictionary stays empty until
            // a LoadAsync on the same path.
            return I.LoadAsync(path, onLoadComplete, false);
        }

        public static AssetHandle LoadAsync(string path, System.Action<AssetHandle> onLoadComplete)
        {
            return I.LoadAsync(path, onLoadComplete, true);
        }

        /// <summary>
        /// AssetBundleのロードを開始
        /// </summary>
        /// <param name="path">AssetBundleのパス</param>
        /// <param name="onLoadComplete">ロード完了時のコールバック</param>
        public AssetHandle LoadAsync(string path, System.Action<AssetHandle> onLoadComplete, bool isAssetLoadConcurrently)
        {
            // An existing handle gets another self hold here, so every LoadAsync adds one hold
            // that a matching Release must remove. For example, two loads of "ui/title" need two
            // releases before the bundle can unload.
            var handle = GetAssetHandle(path, true);
            if (handle == null)
            {
                var assetBundlePath = AssetBundleDef.GetAssetBundlePath(path);
                handle = new AssetHandle(assetBundlePath);
                handle.Status = AssetBundleLoadStatus.Wait;

                // Ensures the handle is marked Unloaded and dropped from the dictionary whenever
                // it unloads.
                handle.OnUnloadComplete += OnUnloadComplete;

                handle.Hold();
                assetHandleDict[assetBundlePath] = handle;
            }
            else if (handle.Status == AssetBundleLoadStatus.Error)
            {
                // A handle that failed before goes back to Wait, so this request downloads it
                // again.
                handle.Status = AssetBundleLoadStatus.Wait;
            }

            AssetBundleLoadRequest request = new AssetBundleLoadRequest()
            {
                AssetHandle = handle,
                IsAssetLoadConcurrently = isAssetLoadConcurrently,
                IsDependencyFile = false,
                OnLoadComplete = onLoadComplete
            };
            // Queued even when the handle is already complete; in that case LoadProcess only calls
            // back.
            reserveLoadRequests.Enqueue(request);

            return handle;
        }

        public static void Release(AssetHandle handle)
        {
            if (handle == null) return;

            handle.Release();
        }

        public static void Unload(AssetHandle handle, bool unloadAllLoadedObjects = false)
        {
            if (handle == null) return;

            handle.Unload(unloadAllLoadedObjects);
        }

        /**************************************************

            読み込んだアセットバンドルをすべてアンロードする

        ***************************************************/
        public void UnloadAllAssetBundle(System.Action onCompleted)
        {
            // Works on a copy of the keys, because each unload removes its own entry through
            // OnUnloadComplete.
            List<string> list = new List<string>(assetHandleDict.Keys);

            int unloadAssetsCount = 0;
            int totalAssetsCount = list.Count;

            // With nothing loaded the callback runs at once, since no unload event would ever
            // fire.
            if (totalAssetsCount == 0)
            {
                onCompleted();
                return;
            }

            for (int i = 0; i < list.Count; i++)
            {
                // Each unload bumps the shared counter. The last one, e.g. the third of three,
                // clears the dictionary and calls onCompleted.
                assetHandleDict[list[i]].OnUnloadComplete += delegate (AssetHandle handle)
                {
                    unloadAssetsCount++;
                    if (unloadAssetsCount == totalAssetsCount)
                    {
                        assetHandleDict.Clear();
                        onCompleted();
                    }
                };
                assetHandleDict[list[i]].Unload();
            }
        }

        public void UpdateAssetBundleManifest(System.Action onCompleted)
        {
            StartCoroutine(UpdateManifest(onCompleted));
        }




        // ***************** private ***************** //




        private IEnumerator InitializeAsync()
        {
            // Process starts only after this, because outside Simulation mode ResolveDependencies
            // fails every request while Manifest is null.
            yield return UpdateManifest();

            StartCoroutine(Process());

            Initialized = true;
        }






        /********************************************

            マニュフェストをアップデートする

        *********************************************/
        private IEnumerator UpdateManifest(System.Action onCompleted)
        {
            yield return UpdateManifest();
            onCompleted();
        }




        // ***************** Loader ***************** //
        private IEnumerator UpdateManifest()
        {
            var manifestUrl = AssetBundleDef.GetAssetBundleManifestURL();
            Debug.LogFormat("ManifestURL = {0}", manifestUrl);

            // In Simulation mode nothing is downloaded and Manifest stays unset.
            if (AssetBundleDef.GetAssetBundleLocationType() != AssetBundleLocationType.Simulation)
            {
                using (var www = new WWW(manifestUrl))
                {
                    yield return www;

                    // On failure the error is logged and OnInitializeError raised, and Manifest
                    // keeps whatever value it had.
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        Debug.Log(www.error);
                        if (OnInitializeError != null)
                        {
                            OnInitializeError();
                            yield break;
                        }
                    }
                    else
                    {
                        // The manifest object is read out of its bundle first; Unload(false) then
                        // frees the bundle while keeping that loaded object.
                        var request = www.assetBundle.LoadAssetAsync("AssetBundleManifest", typeof(AssetBundleManifest));
                        yield return request;

                        AssetBundleDef.Manifest = request.asset as AssetBundleManifest;
                        www.assetBundle.Unload(false);
                    }
                }
            }
        }

        private IEnumerator Process()
        {
            // Waits until a request is queued and fewer than LOAD_PROCESS_MAX loads are running.
            // With 15 running, new requests stay queued until one finishes.
            WaitWhile waitWhileCondition = new WaitWhile(() => reserveLoadRequests.Count == 0 || !(AssetBundleDef.LOAD_PROCESS_MAX > loadingProcessCount));
            while (true)
            {
                yield return waitWhileCondition;

                AssetBundleLoadRequest loadRequest = reserveLoadRequests.Dequeue();
                // StartCoroutine runs LoadProcess up to its first yield immediately, so
                // loadingProcessCount is already raised when the wait condition is next checked.
                StartCoroutine(LoadProcess(loadRequest));
            }
        }

        private IEnumerator LoadProcess(AssetBundleLoadRequest loadRequest)
        {
            // A handle already at Complete needs no work and never counts against the limit.
            if (IsAlreadyLoaded(loadRequest))
            {
                loadRequest.OnLoadComplete(loadRequest.AssetHandle);
                yield break;
            }

            // Counts this load toward LOAD_PROCESS_MAX; both exit paths below decrement it again.
            loadingProcessCount++;

            ResolveDependencies(loadRequest);

            // Dependencies load first, and a failure in any of them marks this handle as Error
            // too.
            yield return LoadAssetBundle(loadRequest);


            // On failure the completion callback is not called; only OnNetworkError listeners hear
            // about it.
            if (loadRequest.AssetHandle.Status == AssetBundleLoadStatus.Error)
            {
                loadingProcessCount--;

                if (OnNetworkError != null)
                {
                    var error = new AssetBundleErrorInfo(loadRequest.AssetHandle);
                    OnNetworkError(error);
                }
                yield break;
            }

            // For a handle preloaded earlier, status is AssetBundleLoaded, so the download above
            // was skipped and this step only fills its assets.
            yield return LoadAsset(loadRequest);

            loadRequest.OnLoadComplete(loadRequest.AssetHandle);

            loadingProcessCount--;
        }

        private bool IsAlreadyLoaded(AssetBundleLoadRequest loadReqest)
        {
            var assetHandle = loadReqest.AssetHandle;
            if (assetHandle.IsCompleted)
            {
                return true;
            }
            return false;
        }

        private void ResolveDependencies(AssetBundleLoadRequest loadRequest)
        {
            // Always reset, so LoadAssetBundle can iterate it even after an early return.
            loadRequest.dependencyLoadRequests = new Queue<AssetBundleLoadRequest>();

            var assetHandle = loadRequest.AssetHandle;
            if (AssetBundleDef.GetAssetBundleLocationType() == AssetBundleLocationType.Simulation)
            {
                return;
            }

            // Without a manifest, dependencies cannot be known, so the load fails.
            // LoadAssetBundleInternal then does nothing for an Error handle, and LoadProcess
            // reports the failure.
            if (AssetBundleDef.Manifest == null)
            {
                assetHandle.Status = AssetBundleLoadStatus.Error;
                return;
            }
            // GetAllDependencies returns both direct and indirect dependencies, so this single
            // request loads all of them without recursion.
            var dependencies = AssetBundleDef.Manifest.GetAllDependencies(assetHandle.AssetBundlePath);
            foreach (var dependency in dependencies)
            {
                if (dependency == assetHandle.AssetBundlePath) continue;

                AssetHandle depHandle = null;
                // Dependency handles get no self hold; they stay alive only through ReferenceBy
                // from the bundles that need them.
                if (!assetHandleDict.TryGetValue(dependency, out depHandle))
                {
                    depHandle = new AssetHandle(dependency);
                    depHandle.Status = AssetBundleLoadStatus.Wait;

                    depHandle.OnUnloadComplete += OnUnloadComplete;

                    assetHandleDict[dependency] = depHandle;
                }
                else if (depHandle.Status == AssetBundleLoadStatus.Error)
                {
                    depHandle.Status = AssetBundleLoadStatus.Wait;
                }

                // Links the handles both ways: the dependency records this handle as a referrer,
                // and this handle will unreference it when it unloads.
                depHandle.ReferenceBy(assetHandle);
                assetHandle.AddDependency(depHandle);

                AssetBundleLoadRequest depRequest = new AssetBundleLoadRequest()
                {
                    AssetHandle = depHandle,
                    IsAssetLoadConcurrently = false,
                    IsDependencyFile = true,
                    OnLoadComplete = null
                };
                loadRequest.dependencyLoadRequests.Enqueue(depRequest);
            }
        }

        private IEnumerator LoadAssetBundle(AssetBundleLoadRequest loadRequest)
        {
            // Dependencies load one after another in manifest order, and the first failure stops
            // the rest.
            foreach (var dependencyLoadRequest in loadRequest.dependencyLoadRequests)
            {
                yield return LoadAssetBundleInternal(dependencyLoadRequest);

                if (dependencyLoadRequest.AssetHandle.Status == AssetBundleLoadStatus.Error)
                {
                    loadRequest.AssetHandle.Status = AssetBundleLoadStatus.Error;
                    yield break;
                }
            }
            yield return LoadAssetBundleInternal(loadRequest);
        }

        private IEnumerator LoadAssetBundleInternal(AssetBundleLoadRequest loadRequest)
        {
            Debug.LogFormat(
                "AssetBundle 読み込み( path = {0}, isAssetLoadConcurrently = {1}, isDependencyFile = {2} )",
                loadRequest.AssetHandle.URL, loadRequest.IsAssetLoadConcurrently, loadRequest.IsDependencyFile
                );

            var assetHandle = loadRequest.AssetHandle;
            if (AssetBundleDef.GetAssetBundleLocationType() != AssetBundleLocationType.Simulation)
            {
                // Only a handle in Wait starts a download, so a bundle that is already loaded, or
                // being loaded by another coroutine, is never fetched twice.
                if (assetHandle.Status == AssetBundleLoadStatus.Wait)
                {
                    assetHandle.Status = AssetBundleLoadStatus.AssetBundleLoading;

                    yield return DownloadAssetBundle(assetHandle);

                    if (assetHandle.Status == AssetBundleLoadStatus.Error)
                    {
                        yield break;
                    }

                    assetHandle.Status = AssetBundleLoadStatus.AssetBundleLoaded;
                }
                else if (assetHandle.Status == AssetBundleLoadStatus.AssetBundleLoading)
                {
                    // This waits on the numeric order of the status enum; Error is negative, so it
                    // is checked separately to end the wait on a failed download.
                    yield return new WaitUntil(() => assetHandle.Status >= AssetBundleLoadStatus.AssetBundleLoaded || assetHandle.Status == AssetBundleLoadStatus.Error);
                }
            }
            else
            {
                // In Simulation mode no bundle is fetched, so AssetBundle stays null.
                assetHandle.Status = AssetBundleLoadStatus.AssetBundleLoaded;
            }
        }

        private IEnumerator DownloadAssetBundle(AssetHandle assetHandle)
        {
            // The version hash lets Unity reuse a cached copy with a matching hash instead of
            // downloading again.
            using (var www = WWW.LoadFromCacheOrDownload(assetHandle.URL, assetHandle.VersionHash))
            {
                yield return www;

                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.Log(www.error);
                    // Callers detect the failure through this Error status; the using block
                    // disposes the request either way.
                    assetHandle.Status = AssetBundleLoadStatus.Error;

                    if (OnNetworkError != null)
                    {
                        yield break;
                    }
                }
                else
                {
                    var assetBundle = www.assetBundle;
                    assetHandle.AssetBundle = assetBundle;
                }
            }
        }

        private IEnumerator LoadAsset(AssetBundleLoadRequest loadRequest)
        {
            // Preloads and dependency loads stop here, leaving the handle at AssetBundleLoaded.
            if (loadRequest.IsAssetLoadConcurrently == false)
            {
                yield break;
            }
            var assetHandle = loadRequest.AssetHandle;
            if (assetHandle.Status == AssetBundleLoadStatus.AssetBundleLoaded)
            {
                assetHandle.Status = AssetBundleLoadStatus.AssetLoading;

                Debug.Log("Start loading assets in AssetHandle ...");
                yield return assetHandle.LoadAssets();

                assetHandle.Status = AssetBundleLoadStatus.Complete;
            }
            else if (assetHandle.Status == AssetBundleLoadStatus.AssetLoading)
            {
                // Another coroutine is filling the asset dictionary, so this one just waits for
                // Complete.
                yield return new WaitUntil(() => assetHandle.Status >= AssetBundleLoadStatus.Complete);
            }
        }

        private void OnUnloadComplete(AssetHandle assetHandle)
        {
            // Subscribed to every handle this manager creates, so an unloaded handle leaves the
            // dictionary and a later LoadAsync builds a fresh one.
            assetHandle.Status = AssetBundleLoadStatus.Unloaded;
            assetHandleDict.Remove(assetHandle.AssetBundlePath);
        }

        /**************************************************

            AssetHandleの取得

        ***************************************************/
        private AssetHandle GetAssetHandle(string path, bool isHoldSelf = false)
        {
            var assetBundlePath = AssetBundleDef.GetAssetBundlePath(path);
            AssetHandle ret;
            // Only a handle that already exists is held here; LoadAsync holds a new handle itself.
            if (assetHandleDict.TryGetValue(assetBundlePath, out ret) && isHoldSelf)
            {
                ret.Hold();
            }
            return ret;
        }
    }
}
