/// <summary>
/// Keeps one process-wide set of live-performance assets and decides, slot by slot, which asset
/// bundles must be loaded or handed off. RegisterAndBeginLoading compares a new path descriptor
/// with the stored inputBytes. Each slot whose path changed, or that holds no objects, is destroyed
/// and given the new path, and the resulting paths go to HpOmniLiveAssetHandler. The handler's
/// finish callback then forwards the static state to HpScreenOmniLiveAssetBundle.
/// CompareExternalAssetBytes walks the same slots the other way, either sharing loaded objects with
/// another container or listing paths that container must load itself. All state is static, created
/// lazily by Init and reset by DestroyAllAssets.
/// </summary>
public class HpOmniLiveAssetSeparator
{
	/// <summary>
	/// Container of loaded bundles and object arrays per slot; created by Init, passed by ref to
	/// the finish callback, and set to null by DestroyAllAssets.
	/// </summary>
	public static HpOmniLiveAssetInOut theAsset = null;
	/// <summary>
	/// Paths currently held by theAsset, updated one slot at a time by _SetNewAssetPath. After a
	/// determine pass it matches the requested descriptor, except in slots whose new path was
	/// empty; those keep their old path.
	/// </summary>
	public static HpOmniLiveBytes inputBytes = null;
	/// <summary>
	/// Kizuna ids from the latest determine pass, read by the finish callback.
	/// </summary>
	public static System.Collections.Generic.List<int> inputKizunaIds = new System.Collections.Generic.List<int>();
	/// <summary>
	/// Assigned after the determine pass and before loading begins, so the finish callback sees the
	/// current live id.
	/// </summary>
	public static int inputLiveId = 0;

	/// <summary>
	/// Lazily builds the path descriptor and an empty container bound to it. Both comparison
	/// entries call this first, so a call after DestroyAllAssets starts from scratch.
	/// </summary>
	private static void Init()
	{
		if (inputBytes == null)
		{
			inputBytes = HpAssetBundleManager.InitLiveBytes(5);
		}
		if (theAsset == null)
		{
			theAsset = new HpOmniLiveAssetInOut();
			theAsset.Init(inputBytes);
		}
	}

	/// <summary>
	/// An empty path yields an empty string, so an unused slot gets no folder prefix. Example:
	/// asset "a", folder "f", extension ".x" gives "a.x", or "f/a.x" when isFileNameOnly is set.
	/// The extension and the flag come from the passed descriptor, not from inputBytes.
	/// </summary>
	private static string _BuildAssetPath(string pAssetPath, string pFolderPath, HpOmniLiveBytes assetInBytes)
	{
		if (pAssetPath == string.Empty)
		{
			return string.Empty;
		}
		string result = pAssetPath + assetInBytes.fileExtension;
		if (assetInBytes.isFileNameOnly)
		{
			result = pFolderPath + "/" + pAssetPath + assetInBytes.fileExtension;
		}
		return result;
	}

	/// <summary>
	/// Maps a slot type to its folder constant; any other type yields an empty folder.
	/// </summary>
	private static string _GetAssetFilePathByAssetType(HpDef.eLIVE_ASSETTYPE eAssetType)
	{
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.DATA)
		{
			return HpDef.s_PATH_ASSETLIVE_DATA;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.STAGE)
		{
			return HpDef.s_PATH_ASSETLIVE_STAGE;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.STAGE_DECO)
		{
			return HpDef.s_PATH_ASSETLIVE_STAGEDECO;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.OUTRO)
		{
			return HpDef.s_PATH_ASSETLIVE_OUTRO;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.KIZUNA)
		{
			return HpDef.s_PATH_ASSETLIVE_KIZUNA;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.CHARA)
		{
			return HpDef.s_PATH_ASSETLIVE_CHARA;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.DATA_EX)
		{
			return HpDef.s_PATH_ASSETLIVE_DATAEX;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.PERFORMANCE)
		{
			return HpDef.s_PATH_ASSETLIVE_PERFORMANCE;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.OPTIONAL)
		{
			return HpDef.s_PATH_ASSETLIVE_OPTIONAL;
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns the loaded objects for a slot, where null means nothing is loaded. CHARA, DATA_EX
	/// and PERFORMANCE index per-character arrays by sAssetId, so the id must be within their
	/// bounds.
	/// </summary>
	private static UnityEngine.Object[] _GetAssetObjectsByAssetType(HpOmniLiveAssetInOut pAssetInOut, HpDef.eLIVE_ASSETTYPE eAssetType, int sAssetId)
	{
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.DATA)
		{
			return pAssetInOut.pObjData;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.STAGE)
		{
			return pAssetInOut.pObjStage;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.STAGE_DECO)
		{
			return pAssetInOut.pObjStageDeco;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.OUTRO)
		{
			return pAssetInOut.pObjOutro;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.KIZUNA)
		{
			return pAssetInOut.pObjKizuna;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.OPTIONAL)
		{
			return pAssetInOut.pObjOptional;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.CHARA)
		{
			return pAssetInOut.pObjChara[sAssetId];
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.DATA_EX)
		{
			return pAssetInOut.pObjDataEx[sAssetId];
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.PERFORMANCE)
		{
			return pAssetInOut.pObjPerform[sAssetId];
		}
		return null;
	}

	/// <summary>
	/// Reads one slot's path from a descriptor, using sAssetId only for the three per-character
	/// types.
	/// </summary>
	private static string _GetAssetPathByAssetType(HpOmniLiveBytes pInBytes, HpDef.eLIVE_ASSETTYPE eAssetType, int sAssetId)
	{
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.DATA)
		{
			return pInBytes.assetData;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.STAGE)
		{
			return pInBytes.assetStage;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.STAGE_DECO)
		{
			return pInBytes.assetStageDeco;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.OUTRO)
		{
			return pInBytes.assetOutro;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.KIZUNA)
		{
			return pInBytes.assetKizuna;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.OPTIONAL)
		{
			return pInBytes.assetOptional;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.CHARA)
		{
			return pInBytes.packCharacterDataEx[sAssetId].assetCharacter;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.DATA_EX)
		{
			return pInBytes.packCharacterDataEx[sAssetId].assetDataEx;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.PERFORMANCE)
		{
			return pInBytes.packCharacterDataEx[sAssetId].assetPerformance;
		}
		return string.Empty;
	}

	/// <summary>
	/// Reload when nothing is loaded, or when the new path is non-empty and differs. Example: old
	/// "a" and new "b" with objects loaded gives true; new "" gives false and keeps "a" loaded;
	/// null objects give true even when the paths match.
	/// </summary>
	private static bool _IsAssetValidToLoad(string pAssetPathOld, string pAssetPathNew, UnityEngine.Object[] pOldObjs)
	{
		if (pOldObjs == null)
		{
			return true;
		}
		if (pAssetPathOld != pAssetPathNew && pAssetPathNew != string.Empty)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Copies only the one slot's path into inputBytes. For per-character slots, inputBytes must
	/// already hold an entry at sAssetId.
	/// </summary>
	private static void _SetNewAssetPath(HpDef.eLIVE_ASSETTYPE eAssetType, int sAssetId, HpOmniLiveBytes pNewInputByte)
	{
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.DATA)
		{
			inputBytes.assetData = pNewInputByte.assetData;
			return;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.STAGE)
		{
			inputBytes.assetStage = pNewInputByte.assetStage;
			return;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.STAGE_DECO)
		{
			inputBytes.assetStageDeco = pNewInputByte.assetStageDeco;
			return;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.OUTRO)
		{
			inputBytes.assetOutro = pNewInputByte.assetOutro;
			return;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.KIZUNA)
		{
			inputBytes.assetKizuna = pNewInputByte.assetKizuna;
			return;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.OPTIONAL)
		{
			inputBytes.assetOptional = pNewInputByte.assetOptional;
			return;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.CHARA)
		{
			inputBytes.packCharacterDataEx[sAssetId].assetCharacter = pNewInputByte.packCharacterDataEx[sAssetId].assetCharacter;
			return;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.DATA_EX)
		{
			inputBytes.packCharacterDataEx[sAssetId].assetDataEx = pNewInputByte.packCharacterDataEx[sAssetId].assetDataEx;
			return;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.PERFORMANCE)
		{
			inputBytes.packCharacterDataEx[sAssetId].assetPerformance = pNewInputByte.packCharacterDataEx[sAssetId].assetPerformance;
			return;
		}
	}

	/// <summary>
	/// Handles one slot: compares the stored path with the requested one, and if a load is needed,
	/// destroys the current objects, records the new path and queues its full path.
	/// </summary>
	private static void _DetermineAssetFunc(HpDef.eLIVE_ASSETTYPE eAssetType, int sAssetId, HpOmniLiveBytes pNewInputByte, ref System.Collections.Generic.List<string> pPathToLoad)
	{
		string pAssetPathOld = _GetAssetPathByAssetType(inputBytes, eAssetType, sAssetId);
		string pAssetPathNew = _GetAssetPathByAssetType(pNewInputByte, eAssetType, sAssetId);
		string pFolderPath = _GetAssetFilePathByAssetType(eAssetType);
		UnityEngine.Object[] pOldObjs = _GetAssetObjectsByAssetType(theAsset, eAssetType, sAssetId);
		if (_IsAssetValidToLoad(pAssetPathOld, pAssetPathNew, pOldObjs))
		{
			// The slot's old objects are destroyed first. The queued path is then built with
			// pNewInputByte's extension and folder flag.
			theAsset.DestroySpecific(eAssetType, sAssetId, true);
			_SetNewAssetPath(eAssetType, sAssetId, pNewInputByte);
			string text = _BuildAssetPath(pAssetPathNew, pFolderPath, pNewInputByte);
			pPathToLoad.Add(text);
		}
	}

	/// <summary>
	/// Walks the slots in a fixed order: data, stage, stage deco, then character, data-ex and
	/// performance for each character entry, then outro, kizuna and optional. The returned list
	/// follows that order and skips slots that need no load.
	/// </summary>
	private static System.Collections.Generic.List<string> _DetermineAssetLoading(HpOmniLiveBytes pNewInputByte, System.Collections.Generic.List<int> pKizunaIds)
	{
		Init();
		inputKizunaIds = pKizunaIds;
		System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
		_DetermineAssetFunc(HpDef.eLIVE_ASSETTYPE.DATA, 0, pNewInputByte, ref list);
		_DetermineAssetFunc(HpDef.eLIVE_ASSETTYPE.STAGE, 0, pNewInputByte, ref list);
		_DetermineAssetFunc(HpDef.eLIVE_ASSETTYPE.STAGE_DECO, 0, pNewInputByte, ref list);
		// The loop count comes from the new descriptor, so inputBytes needs at least that many
		// character entries or indexing fails.
		for (int i = 0; i < pNewInputByte.packCharacterDataEx.Count; i++)
		{
			_DetermineAssetFunc(HpDef.eLIVE_ASSETTYPE.CHARA, i, pNewInputByte, ref list);
			_DetermineAssetFunc(HpDef.eLIVE_ASSETTYPE.DATA_EX, i, pNewInputByte, ref list);
			_DetermineAssetFunc(HpDef.eLIVE_ASSETTYPE.PERFORMANCE, i, pNewInputByte, ref list);
		}
		_DetermineAssetFunc(HpDef.eLIVE_ASSETTYPE.OUTRO, 0, pNewInputByte, ref list);
		_DetermineAssetFunc(HpDef.eLIVE_ASSETTYPE.KIZUNA, 0, pNewInputByte, ref list);
		_DetermineAssetFunc(HpDef.eLIVE_ASSETTYPE.OPTIONAL, 0, pNewInputByte, ref list);
		return list;
	}

	/// <summary>
	/// Forwards the finished bundle together with the static state; theAsset goes by ref so the
	/// callee can fill or replace it.
	/// </summary>
	private static void _cbOnFinishLoadingAssetBundle(UnityEngine.AssetBundle pAssetBundle)
	{
		HpScreenOmniLiveAssetBundle.cbOnFinishLoadingAssetBundle(pAssetBundle, inputBytes, inputKizunaIds, inputLiveId, ref theAsset);
	}

	/// <summary>
	/// Same rule as _IsAssetValidToLoad, with the external path in the role of the new path.
	/// </summary>
	private static bool _IsExternalValidToLoad(string pExternalPath, string pSelfPath, UnityEngine.Object[] pSelfObjs)
	{
		if (pSelfObjs == null || (pExternalPath != pSelfPath && pExternalPath != string.Empty))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Shares this container's bundle and objects for one slot with the external container by
	/// reference. The pAssetCommon indices are data 0, stage 1, stage deco 2, kizuna 3, outro 4 and
	/// optional 5; per-character slots use sAssetId.
	/// </summary>
	private static void _SetAssetPointerIntoExternal(ref HpOmniLiveAssetInOut pExternalAsset, HpDef.eLIVE_ASSETTYPE eAssetType, int sAssetId)
	{
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.DATA)
		{
			pExternalAsset.pAssetCommon[0] = theAsset.pAssetCommon[0];
			pExternalAsset.pObjData = theAsset.pObjData;
			return;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.STAGE)
		{
			pExternalAsset.pAssetCommon[1] = theAsset.pAssetCommon[1];
			pExternalAsset.pObjStage = theAsset.pObjStage;
			return;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.STAGE_DECO)
		{
			pExternalAsset.pAssetCommon[2] = theAsset.pAssetCommon[2];
			pExternalAsset.pObjStageDeco = theAsset.pObjStageDeco;
			return;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.OUTRO)
		{
			pExternalAsset.pAssetCommon[4] = theAsset.pAssetCommon[4];
			pExternalAsset.pObjOutro = theAsset.pObjOutro;
			return;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.KIZUNA)
		{
			pExternalAsset.pAssetCommon[3] = theAsset.pAssetCommon[3];
			pExternalAsset.pObjKizuna = theAsset.pObjKizuna;
			return;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.OPTIONAL)
		{
			pExternalAsset.pAssetCommon[5] = theAsset.pAssetCommon[5];
			pExternalAsset.pObjOptional = theAsset.pObjOptional;
			return;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.CHARA)
		{
			pExternalAsset.pAssetChara[sAssetId] = theAsset.pAssetChara[sAssetId];
			pExternalAsset.pObjChara[sAssetId] = theAsset.pObjChara[sAssetId];
			return;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.DATA_EX)
		{
			pExternalAsset.pAssetDataEx[sAssetId] = theAsset.pAssetDataEx[sAssetId];
			pExternalAsset.pObjDataEx[sAssetId] = theAsset.pObjDataEx[sAssetId];
			return;
		}
		if (eAssetType == HpDef.eLIVE_ASSETTYPE.PERFORMANCE)
		{
			pExternalAsset.pAssetPerform[sAssetId] = theAsset.pAssetPerform[sAssetId];
			pExternalAsset.pObjPerform[sAssetId] = theAsset.pObjPerform[sAssetId];
		}
	}

	/// <summary>
	/// Lists the external path for loading if the external descriptor wants a different non-empty
	/// path, this side has nothing loaded, or bAddFlag forces it; this side's slot is destroyed
	/// first. Otherwise hands the loaded objects to the external container. Returns whether the
	/// slot was listed. inputBytes is not updated here.
	/// </summary>
	private static bool _CompareExternalFunc(HpDef.eLIVE_ASSETTYPE eAssetType, int sAssetId, HpOmniLiveBytes pExternal, ref HpOmniLiveAssetInOut pExternalAsset, ref System.Collections.Generic.List<string> pNotLoaded, bool bAddFlag = false)
	{
		string pAssetPathOld = _GetAssetPathByAssetType(pExternal, eAssetType, sAssetId);
		string pAssetPathNew = _GetAssetPathByAssetType(inputBytes, eAssetType, sAssetId);
		string pFolderPath = _GetAssetFilePathByAssetType(eAssetType);
		UnityEngine.Object[] pSelfObjs = _GetAssetObjectsByAssetType(theAsset, eAssetType, sAssetId);
		if (_IsExternalValidToLoad(pAssetPathOld, pAssetPathNew, pSelfObjs) || bAddFlag)
		{
			theAsset.DestroySpecific(eAssetType, sAssetId, true);
			string text = _BuildAssetPath(pAssetPathOld, pFolderPath, pExternal);
			pNotLoaded.Add(text);
			return true;
		}
		_SetAssetPointerIntoExternal(ref pExternalAsset, eAssetType, sAssetId);
		return false;
	}

	public static System.Collections.Generic.List<string> CompareExternalAssetBytes(HpOmniLiveBytes pExternal, ref HpOmniLiveAssetInOut pExternalAsset)
	{
		Init();
		System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
		// A data reload forces stage and stage deco to be listed too, even when their paths match;
		// the other slots are decided on their own.
		bool flag = _CompareExternalFunc(HpDef.eLIVE_ASSETTYPE.DATA, 0, pExternal, ref pExternalAsset, ref list);
		_CompareExternalFunc(HpDef.eLIVE_ASSETTYPE.STAGE, 0, pExternal, ref pExternalAsset, ref list, flag);
		_CompareExternalFunc(HpDef.eLIVE_ASSETTYPE.STAGE_DECO, 0, pExternal, ref pExternalAsset, ref list, flag);
		for (int i = 0; i < pExternal.packCharacterDataEx.Count; i++)
		{
			_CompareExternalFunc(HpDef.eLIVE_ASSETTYPE.CHARA, i, pExternal, ref pExternalAsset, ref list);
			_CompareExternalFunc(HpDef.eLIVE_ASSETTYPE.DATA_EX, i, pExternal, ref pExternalAsset, ref list);
			_CompareExternalFunc(HpDef.eLIVE_ASSETTYPE.PERFORMANCE, i, pExternal, ref pExternalAsset, ref list);
		}
		_CompareExternalFunc(HpDef.eLIVE_ASSETTYPE.OUTRO, 0, pExternal, ref pExternalAsset, ref list);
		_CompareExternalFunc(HpDef.eLIVE_ASSETTYPE.KIZUNA, 0, pExternal, ref pExternalAsset, ref list);
		_CompareExternalFunc(HpDef.eLIVE_ASSETTYPE.OPTIONAL, 0, pExternal, ref pExternalAsset, ref list);
		return list;
	}

	/// <summary>
	/// Determines the changed slots first, then starts loading them with the finish callback.
	/// </summary>
	public static void RegisterAndBeginLoading(HpOmniLiveBytes pNewBytes, System.Collections.Generic.List<int> pKizunaIds, int sMstLiveId)
	{
		System.Collections.Generic.List<string> pathToLoad = _DetermineAssetLoading(pNewBytes, pKizunaIds);
		inputLiveId = sMstLiveId;
		HpOmniLiveAssetHandler.Begin(pathToLoad, _cbOnFinishLoadingAssetBundle);
		pathToLoad.Clear();
		pathToLoad = null;
	}

	public static bool IsEnd()
	{
		return HpOmniLiveAssetHandler.IsEnd();
	}

	/// <summary>
	/// Releases the container, then resets every static so the next Init rebuilds both descriptor
	/// and container; bDeleteCompletely is passed through to Destroy.
	/// </summary>
	public static void DestroyAllAssets(bool bDeleteCompletely)
	{
		if (theAsset != null)
		{
			theAsset.Destroy(bDeleteCompletely);
		}
		theAsset = null;
		inputBytes = null;
		inputKizunaIds = new System.Collections.Generic.List<int>();
		inputLiveId = 0;
	}
}
