/*
 * Represents one asset bundle: its load status, its loaded bundle, a name-and-type asset
 * dictionary, and links to the bundles it depends on and that depend on it. Hold puts the handle
 * in its own References list, and ReferenceBy adds a dependent bundle. Each removal checks whether
 * any chain of referrers still reaches a self-held handle. If none does, the handle unloads,
 * releases its dependencies in turn and raises OnUnloadComplete. Get and Contains only find assets
 * after LoadAssets has copied them out of the bundle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Daybreak.AssetBundleSystem {
    

    /// <summary>
    /// Forward states run from Wait (1) to Complete (5) in load order; Error and Unloaded sit below
    /// None.
    /// </summary>
    public enum AssetBundleLoadStatus
    {
        Error = -2,
        Unloaded = -1,
        None = 0,
        Wait,
        AssetBundleLoading,
        AssetBundleLoaded,
        AssetLoading,
        Complete
    }



    public partial class AssetHandle
    {
        /********************************************

            コンストラクタ
       
       *********************************************/
        public AssetHandle(string assetBundlePath)
        {
            // The custom comparer makes name lookups case-insensitive and lets a key without a
            // type match any type.
            AssetDict = new Dictionary<AssetKey, UnityEngine.Object>(AssetKeyComparer.Default);
            Dependencies = new List<AssetHandle>();
            References = new List<AssetHandle>();

            AssetBundlePath = assetBundlePath;
            // Read once at construction, so a handle created before the manifest loads keeps the
            // default hash.
            VersionHash = AssetBundleDef.GetVersionHash(assetBundlePath);
            URL = AssetBundleDef.GetAssetBundleURL(assetBundlePath);
        }



        /********************************************

            デリゲート
       
       *********************************************/
        public delegate void OnUnloadCompleteDelegate(AssetHandle handle);

        /// <summary>
        /// The empty default delegate lets Unload raise the event without a null check.
        /// </summary>
        public event OnUnloadCompleteDelegate OnUnloadComplete = delegate { };

        public AssetBundleLoadStatus Status;

        public AssetBundle AssetBundle;

        /// <summary>
        /// Set during Unload, so re-entrant calls arriving through dependency or reference links
        /// return at once.
        /// </summary>
        private bool isUnloading;





        // ***************** プロパティ ***************** //




        /********************************************

            AssetBundleのパス
       
       *********************************************/
        public string AssetBundlePath { get; private set; }

        public Hash128 VersionHash { get; private set; }

        public string URL { get; private set; }

        public Dictionary<AssetKey, UnityEngine.Object> AssetDict { get; private set; }

        public List<AssetHandle> Dependencies { get; private set; }

        public List<AssetHandle> References { get; private set; }



        public bool IsCompleted {
            get { return Status == AssetBundleLoadStatus.Complete; }
        }



        public bool Contains(string name)
        {
            var asset = Get(name);

            return asset != null;
        }

        public bool Contains<T>(string name) where T : UnityEngine.Object
        {
            T asset = Get<T>(name);

            return asset != null;
        }

        /// <summary>
        /// The key has no type, so any asset with this name matches, e.g. Get("hero") finds a
        /// Texture2D named "Hero".
        /// </summary>
        public UnityEngine.Object Get(string name)
        {
            UnityEngine.Object ret;
            AssetDict.TryGetValue(AssetKey.Create(name), out ret);
            return ret;
        }

        public T Get<T>(string name) where T : UnityEngine.Object
        {
            UnityEngine.Object ret;
            // The type must match exactly: an asset stored as Texture2D is not found by
            // Get<Texture>.
            AssetDict.TryGetValue(AssetKey.Create(name, typeof(T)), out ret);
            return ret as T;
        }




        // ***************** 読込ー開放 ***************** //




        /********************************************

            非同期でロード
       
       *********************************************/
        public IEnumerator LoadAssets()
        {
            // Clears first, so a reload never leaves assets from an earlier load.
            ClearAssets();

            yield return LoadAssetsFromAssetBundle();
        }

        public void AddDependency(AssetHandle handle)
        {
            if (Dependencies.Contains(handle))
            {
                return;
            }
            Dependencies.Add(handle);
        }

        public void RemoveDependency(AssetHandle handle)
        {
            Dependencies.Remove(handle);
        }

        /// <summary>
        /// Adds without a duplicate check, so holds are counted and each Hold needs one Release.
        /// </summary>
        public void Hold()
        {
            References.Add(this);
        }

        public void Release()
        {
            // Removes one self entry, then unloads if nothing still holds the chain.
            UnreferenceBy(this);
        }

        public void ReferenceBy(AssetHandle handle)
        {
            // Dependents are recorded only once, unlike self holds.
            if (References.Contains(handle))
            {
                return;
            }
            References.Add(handle);
        }

        public void UnreferenceBy(AssetHandle handle)
        {
            References.Remove(handle);
            UnloadIfNotReference();
        }

        /// <summary>
        /// Walks referrers depth first, with ignoreList stopping cycles. Example: B is referenced
        /// by A, and A holds itself; B is not self-held, so it visits A, finds A's self entry and
        /// returns true.
        /// </summary>
        public bool IsHoldSelfRecursive(List<AssetHandle> ignoreList = null)
        {
            if (ignoreList == null)
            {
                ignoreList = new List<AssetHandle>();
            }
            if (ignoreList.Contains(this))
            {
                return false;
            }
            ignoreList.Add(this);

            if (IsHoldSelf())
            {
                return true;
            }

            foreach (var handle in References)
            {
                if (handle.IsHoldSelfRecursive(ignoreList))
                {
                    return true;
                }
            }

            return false;
        }

        public void Unload(bool unloadObjects = false)
        {
            if (isUnloading)
            {
                return;
            }
            isUnloading = true;

            // Iterates copies because UnreferenceBy and RemoveDependency change these lists, and
            // releasing a dependency may unload it in turn.
            foreach (var dependency in new List<AssetHandle>(Dependencies))
            {
                dependency.UnreferenceBy(this);
            }
            Dependencies.Clear();

            foreach (var reference in new List<AssetHandle>(References))
            {
                reference.RemoveDependency(this);
            }
            References.Clear();

            ClearAssets();

            if (AssetBundle != null)
            {
                // Passing true also destroys objects already loaded from the bundle.
                AssetBundle.Unload(unloadObjects);
                AssetBundle = null;
            }

            // The manager's handler marks the handle Unloaded and drops it from its dictionary.
            OnUnloadComplete(this);

            isUnloading = false;
        }



        // ***************** private ***************** //





        /********************************************
         
            非同期でロード
         
         *********************************************/
        private IEnumerator LoadAssetsFromAssetBundle()
        {
            if (AssetBundle == null)
            {
                Debug.LogError("AssetBundle が読み込まれていません。");
                yield break;
            }

            // LoadAllAssets is synchronous, so this coroutine finishes without waiting any frames.
            var assets = AssetBundle.LoadAllAssets();
            foreach (var asset in assets)
            {
                if (asset == null)
                {
                    Debug.LogWarning("オブジェクトがnullです！");
                    continue;
                }

                AssetKey key = AssetKey.Create(asset);
                // Keyed by object name and runtime type, so same-named objects of different types
                // are both kept.
                AssetDict[key] = asset;
            }

        }

        private bool IsHoldSelf() {
            return References.Contains(this);
        }

        private void ClearAssets()
        {
            AssetDict.Clear();
        }

        private void UnloadIfNotReference(bool unloadAllLoadedObjects = false)
        {
            // Example: A depends on B. When A's last self hold is released, A unloads and
            // unreferences B, and B then unloads too unless another held bundle still refers to
            // it.
            if (IsHoldSelfRecursive())
            {
                return;
            }
            Unload(unloadAllLoadedObjects);
        }
    }
}
