/*
 * Loads a queue of AssetBundle files one step per frame from a temporary GameObject, which Begin
 * creates and LateUpdate drives as a state machine. Each bundle that loads is renamed to its file
 * name without extension, passed to the callback and cached by path. A path that repeats in the
 * same queue gets the cached bundle again instead of a second load. Missing files and failed loads
 * are skipped silently. When the queue empties, the object destroys itself, OnDestroy clears the
 * static I, and IsEnd then returns true.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

public class HpOmniLiveAssetHandler : MonoBehaviour
{
	#region singleton
	public static HpOmniLiveAssetHandler I = null;
	#endregion

	#region MonoBehaviour functions
	public void Start()
	{
	}

	public void OnDestroy()
	{
		if( I == this ){ I = null; }
	}

	public void LateUpdate()
	{
		// An empty queue, including one where Begin dropped every path as empty, goes straight to
		// END, and the object is destroyed on the next frame.
		if( mbrPathToLoad.Count <= 0 ){
			mbrFlow = eFLOW.END;
		}

		if( mbrFlow == eFLOW.LOAD_BEGIN ){
			string sPathNow = mbrPathToLoad[0];

			if( IsDuplicate(sPathNow) ){
				mbrFlow = eFLOW.DUPLICATE;

			}else if( File.Exists(sPathNow) ){
				mbrAssetReqNow		= AssetBundle.LoadFromFileAsync( sPathNow );
				mbrFlow				= eFLOW.LOAD_WAIT;

			}else{
				mbrFlow				= eFLOW.ITERATE;
			}

		}else if( mbrFlow == eFLOW.LOAD_WAIT ){
			if( mbrAssetReqNow.isDone && mbrAssetReqNow.assetBundle == null ){
				// A bundle that fails to load is skipped like a missing file, with no callback.
				mbrFlow				= eFLOW.ITERATE;
			}else if( mbrAssetReqNow.isDone ){
				string sFileName = Path.GetFileNameWithoutExtension( mbrPathToLoad[0] );
				mbrAssetReqNow.assetBundle.name = sFileName;

				if( cbOnEachAssetFinished != null ){
					cbOnEachAssetFinished(mbrAssetReqNow.assetBundle);
				}

				// The cache is keyed by the full path string, so only an identical string counts
				// as a duplicate later in the queue.
				mbrDictDone[mbrPathToLoad[0]] = mbrAssetReqNow.assetBundle;
				mbrFlow				= eFLOW.ITERATE;
			}

		}else if( mbrFlow == eFLOW.DUPLICATE ){
			if( cbOnEachAssetFinished != null ){
				AssetBundle pAsset = mbrDictDone[mbrPathToLoad[0]];
				cbOnEachAssetFinished(pAsset);
			}
			
			mbrFlow = eFLOW.ITERATE;			

		}else if( mbrFlow == eFLOW.ITERATE ){
			mbrAssetReqNow = null;
			// The head path is removed only here, so LOAD_WAIT and DUPLICATE both read the same
			// entry, and GetNumOfAssetToLoad still counts the path being loaded.
			mbrPathToLoad.RemoveAt(0);

			if( mbrPathToLoad.Count > 0 ){
				mbrFlow				= eFLOW.LOAD_BEGIN;
			}else{
				mbrFlow				= eFLOW.END;
			}
		}else if( mbrFlow == eFLOW.END ){
			Destroy( this.gameObject) ;
		}
	}

	#endregion
	
	#region implement by yourself functions
	public enum eFLOW
	{
		LOAD_BEGIN = 0,
		LOAD_WAIT,
		DUPLICATE,
		ITERATE,
		END,
	}
	private eFLOW									mbrFlow;

	private Action<AssetBundle> 					cbOnEachAssetFinished;
	private AssetBundleCreateRequest				mbrAssetReqNow;
	private List<string>							mbrPathToLoad = new List<string>();

	private Dictionary<string,AssetBundle>			mbrDictDone = new Dictionary<string, AssetBundle>();

	public bool IsDuplicate( string pAssetPath )
	{
		if( mbrDictDone.ContainsKey(pAssetPath) ){
			return true;
		}
		return false;
	}
	#endregion

	#region static type & function

	public static void Begin( 
		List<string> pPathsToLoad, 
		Action<AssetBundle> cbOnEachTimeAssetLoaded )
	{
		GameObject oNow	= new GameObject( "_HpOmniLiveAssetHandler");
		HpOmniLiveAssetHandler oHander = oNow.AddComponent<HpOmniLiveAssetHandler>();

		// Each Begin makes a new handler with an empty cache, so duplicates are found only within
		// the list passed to one call.
		oHander.mbrPathToLoad			= new List<string>();

		for( int i = 0; i < pPathsToLoad.Count; i++ ){
			if( pPathsToLoad[i] != string.Empty ){
				oHander.mbrPathToLoad.Add(pPathsToLoad[i]);
			}
		}

		oHander.cbOnEachAssetFinished		= cbOnEachTimeAssetLoaded;
		oHander.mbrFlow						= eFLOW.LOAD_BEGIN;


		I = oHander;
	}

	public static bool IsEnd()
	{
		return I == null;
	}

	public static int GetNumOfAssetToLoad()
	{
		if( I != null ){
			return I.mbrPathToLoad.Count;
		}

		return 0;
	}

	#endregion
}
