/*
 * Holds asset bundles and the object arrays that go with them, and releases them by type or all at
 * once. Common assets sit in a six-slot array indexed by the asset-type enum, each paired with its
 * own object-array field. Per-character assets sit in parallel lists indexed by character
 * position. Init sizes those lists with null placeholders, CombineCharaPack merges outro and
 * performance objects into the character arrays, and Destroy or DestroySpecific unloads bundles
 * and nulls their slots. Init must run before any indexed call, since the lists start empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class HpOmniLiveAssetInOut
{
    /// <summary>
    /// DestroySpecific indexes this with the asset type cast to int, so every common type it uses
    /// must have a value below 6, the same count Destroy loops over.
    /// </summary>
    public AssetBundle[]			pAssetCommon	   = new AssetBundle[6];
	/// <summary>
	/// Init fills this with one null per character so DestroySpecific can index it by character
	/// position.
	/// </summary>
	public List<AssetBundle>		pAssetChara		   = new List<AssetBundle>();
	public List<AssetBundle>		pAssetDataEx	   = new List<AssetBundle>();
	public List<AssetBundle>		pAssetPerform	   = new List<AssetBundle>();

	public Object[]					pObjData;
	public Object[]					pObjStage;
    public Object[]					pObjStageDeco;
    public Object[]					pObjOutro;
	public Object[]					pObjKizuna;
    public Object[]					pObjOptional;
	/// <summary>
	/// Parallel to pAssetChara by index. After CombineCharaPack runs, an entry may also hold outro
	/// and performance objects.
	/// </summary>
	public List<Object[]>			pObjChara		   = new List<Object[]>();
	public List<Object[]>			pObjDataEx		   = new List<Object[]>();
	public List<Object[]>			pObjPerform		   = new List<Object[]>();

	public OlSettings				pSettings;

	//------------------------------------------------------------------------------
	//	呼ばれる関数
	//------------------------------------------------------------------------------
	public void CombineCharaPack(int sCharaCenterId)
	{
		//	2016.1.12	箱推し用中央キャラのみOutro読み込む
		if((pObjChara[sCharaCenterId] != null) &&
            (pObjOutro != null))
		{
			// Only the centre index gets the outro objects merged in, and the loop below then adds
			// its performance objects as well. sCharaCenterId must be a valid index of pObjChara.
			pObjChara[sCharaCenterId] = HpScreenOmniLiveAssetBundle.CombineArray(pObjChara[sCharaCenterId], pObjOutro);
		}

		for(int i = 0; i < pObjChara.Count; i++)
		{
			// pObjPerform is read with the same index, so it needs at least as many entries as
			// pObjChara. An index where either side is null keeps its character array unchanged.
			if((pObjChara[i] != null) && (pObjPerform[i] != null))
			{
				pObjChara[i] = HpScreenOmniLiveAssetBundle.CombineArray(pObjChara[i], pObjPerform[i]);
			}
		}
	}
	

    //------------------------------------------------------------------------------
    //	オムライブで使用される、HpOmniLiveManagerが所持する容れ物
    //------------------------------------------------------------------------------
	public void Init(HpOmniLiveBytes pAssetBytes)
	{
		// The DataEx pack count sets the length of every per-character list. For example, a count
		// of 3 gives three null entries in each list, which DestroySpecific and CombineCharaPack
		// later index.
		int sLenCharaDataEx = pAssetBytes.packCharacterDataEx.Count;

		pAssetChara		= new List<AssetBundle>();
		pAssetDataEx	= new List<AssetBundle>();
		pAssetPerform	= new List<AssetBundle>();
		for(int i = 0; i < sLenCharaDataEx; i++)
		{
			pAssetChara.Add(null);
			pAssetDataEx.Add(null);
			pAssetPerform.Add(null);
		}
		// Only drops references without calling Unload, so a bundle still held here is no longer
		// reachable through this object.
		for(int i = 0; i < pAssetCommon.Length; i++)
		{
			pAssetCommon[i] = null;
		}

		pObjChara		= new List<Object[]>();
		pObjDataEx		= new List<Object[]>();
		for(int i = 0; i < sLenCharaDataEx; i++)
		{
			pObjChara.Add(null);
			pObjDataEx.Add(null);
			pObjPerform.Add(null);
		}

		// While pObjOutro stays null, CombineCharaPack skips the outro merge.
		pObjData		= null;
		pObjStage		= null;
        pObjStageDeco   = null;
        pObjKizuna		= null;
        pObjOutro       = null;
        pObjOptional    = null;
		pSettings		= null;
	}

	//------------------------------------------------------------------------------
	//	メモリ解放
	//------------------------------------------------------------------------------
	public void Destroy(bool bDeleteCompletely)
	{
        // 全アセットのメモリを解放
		for(int i = 0; i < 6; i++)
		{
			// Each index from 0 to 5 is cast to the asset type and released with id 0. Only the
			// list-backed branches read the id.
			HpDef.eLIVE_ASSETTYPE	eAssetType = (HpDef.eLIVE_ASSETTYPE)i;
			DestroySpecific(eAssetType, 0, bDeleteCompletely);
		}

		// Each slot is released before Clear, because DestroySpecific reads the list by index and
		// clearing first would skip every unload.
		for(int i = 0; i < pAssetChara.Count; i++)
		{
			DestroySpecific(HpDef.eLIVE_ASSETTYPE.CHARA, i, bDeleteCompletely);
		}

		pAssetChara.Clear();

		for(int i = 0; i < pAssetDataEx.Count; i++)
		{
			DestroySpecific(HpDef.eLIVE_ASSETTYPE.DATA_EX, i, bDeleteCompletely);
		}

		pAssetDataEx.Clear();		

		for (int i = 0; i < pAssetPerform.Count; i++)
		{
			DestroySpecific(HpDef.eLIVE_ASSETTYPE.PERFORMANCE, i, bDeleteCompletely);
		}

		pAssetPerform.Clear();

		// The object lists become empty, not null-filled, so Init must run again before
		// CombineCharaPack or an indexed DestroySpecific. Otherwise index 0 throws.
		pObjChara		  = new List<Object[]>();
		pObjDataEx		  = new List<Object[]>();
		pObjPerform		  = new List<Object[]>();
	}

    //	お掃除専用ログ
    private void _DebugUnload(bool bDeleteCompletely, string pLogs)
    {
        string  sColor = "#FA8072";//!< 強制解放、使うと弊害多いらしい
        if(!bDeleteCompletely)
        {
            sColor = "#FFFACD";//!< 安全な解放
        }
    }

	//------------------------------------------------------------------------------
	//	指定したメモリを解放
	//------------------------------------------------------------------------------
	public void DestroySpecific(HpDef.eLIVE_ASSETTYPE eAssetType, int sAssetId, bool bDeleteCompletely)
	{
        // Every branch follows the same steps: drop the object array, unload the bundle with the
        // caller's flag, then null the slot. A second call for the same asset then finds nothing
        // and does nothing, and a type that matches no branch is ignored.
        if(eAssetType == HpDef.eLIVE_ASSETTYPE.DATA)
        {
            if(pObjData != null) pObjData = null;
            if(pAssetCommon[(int)HpDef.eLIVE_ASSETTYPE.DATA] != null)
            {
                _DebugUnload(bDeleteCompletely, "[HpOmniLiveAssetInOut] Unloaded Asset : "+ pAssetCommon[(int)HpDef.eLIVE_ASSETTYPE.DATA].name);
                // With true, Unity's AssetBundle.Unload also destroys the objects loaded from the
                // bundle. With false, those objects stay alive and only the bundle data is freed.
                pAssetCommon[(int)HpDef.eLIVE_ASSETTYPE.DATA].Unload(bDeleteCompletely);
                pAssetCommon[(int)HpDef.eLIVE_ASSETTYPE.DATA] = null;
            }
        }
        else if(eAssetType == HpDef.eLIVE_ASSETTYPE.STAGE)
        {
            if(pObjStage != null) pObjStage = null;
            if(pAssetCommon[(int)HpDef.eLIVE_ASSETTYPE.STAGE] != null)
            {
                _DebugUnload(bDeleteCompletely, "[HpOmniLiveAssetInOut] Unloaded Asset : "+ pAssetCommon[(int)HpDef.eLIVE_ASSETTYPE.STAGE].name);
                pAssetCommon[(int)HpDef.eLIVE_ASSETTYPE.STAGE].Unload(bDeleteCompletely);
                pAssetCommon[(int)HpDef.eLIVE_ASSETTYPE.STAGE] = null;
            }
        }
        else if(eAssetType == HpDef.eLIVE_ASSETTYPE.STAGE_DECO)
        {
            if(pObjStageDeco != null) pObjStageDeco = null;
            if(pAssetCommon[(int)HpDef.eLIVE_ASSETTYPE.STAGE_DECO] != null)
            {
                _DebugUnload(bDeleteCompletely, "[HpOmniLiveAssetInOut] Unloaded Asset : "+ pAssetCommon[(int)HpDef.eLIVE_ASSETTYPE.STAGE_DECO].name);
                pAssetCommon[(int)HpDef.eLIVE_ASSETTYPE.STAGE_DECO].Unload(bDeleteCompletely);
                pAssetCommon[(int)HpDef.eLIVE_ASSETTYPE.STAGE_DECO] = null;
            }
        }
		else if(eAssetType == HpDef.eLIVE_ASSETTYPE.OUTRO)
		{
			if(pObjOutro != null) pObjOutro = null;
			if(pAssetCommon[(int)HpDef.eLIVE_ASSETTYPE.OUTRO] != null)
			{
                _DebugUnload(bDeleteCompletely, "[HpOmniLiveAssetInOut] Unloaded Asset : "+ pAssetCommon[(int)HpDef.eLIVE_ASSETTYPE.OUTRO].name);
				pAssetCommon[(int)HpDef.eLIVE_ASSETTYPE.OUTRO].Unload(bDeleteCompletely);
				pAssetCommon[(int)HpDef.eLIVE_ASSETTYPE.OUTRO] = null;
			}
		}
		else if(eAssetType == HpDef.eLIVE_ASSETTYPE.KIZUNA)
		{
			if(pObjKizuna != null) pObjKizuna = null;
			if(pAssetCommon[(int)HpDef.eLIVE_ASSETTYPE.KIZUNA] != null)
			{
                _DebugUnload(bDeleteCompletely, "[HpOmniLiveAssetInOut] Unloaded Asset : "+ pAssetCommon[(int)HpDef.eLIVE_ASSETTYPE.KIZUNA].name);
				pAssetCommon[(int)HpDef.eLIVE_ASSETTYPE.KIZUNA].Unload(bDeleteCompletely);
				pAssetCommon[(int)HpDef.eLIVE_ASSETTYPE.KIZUNA] = null;
			}
		}
        else if(eAssetType == HpDef.eLIVE_ASSETTYPE.OPTIONAL)
        {
            if(pObjOptional != null) pObjOptional = null;
            if(pAssetCommon[(int)HpDef.eLIVE_ASSETTYPE.OPTIONAL] != null)
            {
                _DebugUnload(bDeleteCompletely, "[HpOmniLiveAssetInOut] Unloaded Asset : "+ pAssetCommon[(int)HpDef.eLIVE_ASSETTYPE.OPTIONAL].name);
                pAssetCommon[(int)HpDef.eLIVE_ASSETTYPE.OPTIONAL].Unload(bDeleteCompletely);
                pAssetCommon[(int)HpDef.eLIVE_ASSETTYPE.OPTIONAL] = null;
            }
        }
		else if(eAssetType == HpDef.eLIVE_ASSETTYPE.CHARA)
		{
			// sAssetId must lie within the lists built by Init, otherwise the indexer throws
			// ArgumentOutOfRangeException.
			if(pObjChara[sAssetId] != null) pObjChara[sAssetId] = null;
			if(pAssetChara[sAssetId] != null)
			{
                _DebugUnload(bDeleteCompletely, "[HpOmniLiveAssetInOut] Unloaded Asset : "+ pAssetChara[sAssetId].name);
				pAssetChara[sAssetId].Unload(bDeleteCompletely);
				pAssetChara[sAssetId] = null;
			}
		}
		else if(eAssetType == HpDef.eLIVE_ASSETTYPE.DATA_EX)
		{
			if(pObjDataEx[sAssetId] != null) pObjDataEx[sAssetId] = null;
			if(pAssetDataEx[sAssetId] != null)
			{
                _DebugUnload(bDeleteCompletely, "[HpOmniLiveAssetInOut] Unloaded Asset : "+ pAssetDataEx[sAssetId].name);
				pAssetDataEx[sAssetId].Unload(bDeleteCompletely);
				pAssetDataEx[sAssetId] = null;
			}
		}
		else if (eAssetType == HpDef.eLIVE_ASSETTYPE.PERFORMANCE)
		{
			if (pObjPerform[sAssetId] != null) pObjPerform[sAssetId] = null;
			if (pAssetPerform[sAssetId] != null)
			{
                _DebugUnload(bDeleteCompletely, "[HpOmniLiveAssetInOut] Unloaded Asset : "+ pAssetPerform[sAssetId].name);
				pAssetPerform[sAssetId].Unload(bDeleteCompletely);
				pAssetPerform[sAssetId] = null;
			}
		}
	}
}

/// <summary>
/// Pairs an asset type with an index, the same two values DestroySpecific takes to pick one slot.
/// </summary>
public class HpOmniLiveLoadedInfo
{
    public HpDef.eLIVE_ASSETTYPE    eAssetType;
    public int                      sAssetId;
}
