/*
 * Turns the object arrays loaded from asset bundles into the init parameters for a live
 * performance. CreateOmniLiveInitParam is the entry point. It picks an OlSettings asset matching
 * the stage size and finds the dance and facial clips by name. It turns each chara bundle into a
 * prefab clone plus OUTRO and SKILL cuts, then clones the camera, screen, stage and deco prefabs
 * the settings name. Last, it builds a KIZUNA cut from its own bundle, searching the chara bundles
 * that chara processing stored in a dictionary keyed by chara id, so chara processing must come
 * first. Most lookups go through _LoadTypeByName, which matches by exact name and exact type, or
 * _InstantiateTypeByName, which clones the match.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

/// <summary>
/// Holds only static members and no per-instance state, so each call works only on the arrays and
/// objects passed in.
/// </summary>
public class OmniLiveAssetBundle
{
    /// <summary>
    /// Matches "ch" followed by one or more digits; being static, one instance is shared by all
    /// callers.
    /// </summary>
    public static Regex c_REGEX_CHARAID = new Regex(@"ch\d+");

    /// <summary>
    /// Returns the first object in pObjArray whose name equals the search name in full and whose
    /// runtime type is exactly T. GetType is compared rather than using "is", so a subclass of T
    /// does not match. Returns null for an empty search name or when no object matches.
    /// </summary>
    public static T _LoadTypeByName<T>(UnityEngine.Object[] pObjArray, string pSearchName, bool bGetFileNameOnly = false) where T : UnityEngine.Object
    {
        // An empty name returns null before the array is touched, so callers can pass unset paths
        // without checking them first.
        if (pSearchName == string.Empty) return null;

        string _tmpSearchName = pSearchName;
        // Path.GetFileNameWithoutExtension drops the directories and the last extension, so
        // "fx/cut_a.prefab" searches for "cut_a".
        if (bGetFileNameOnly) _tmpSearchName = Path.GetFileNameWithoutExtension(_tmpSearchName);

        bool bFoundOne = false;

        // Animation is a component, not an object stored in the array, so for T == Animation the
        // search recurses for a GameObject of the same name and returns its Animation component,
        // or null if it has none.
        if (typeof(T) != typeof(Animation))
        {
            for (int i = 0; i < pObjArray.Length; ++i)
            {
                // An object with a matching name but another type does not end the scan, so a
                // texture and a clip that share one name can each be found by asking for its type.
                if (pObjArray[i].name == _tmpSearchName)
                {
                    bFoundOne = true;
                    if (pObjArray[i].GetType() == typeof(T)) return (T)pObjArray[i];
                }
            }
        }
        else
        {
            GameObject pLoadObj = _LoadTypeByName<GameObject>(pObjArray, pSearchName, bGetFileNameOnly);
            if (pLoadObj != null) return pLoadObj.GetComponent<Animation>() as T;
        }

        if (bFoundOne == true)
        {
            //Error case, name correct but wrong type returned
        }
        return null;
    }

    /// <summary>
    /// Looks up the asset with the same rules as _LoadTypeByName and, if found, returns a new
    /// instance from Object.Instantiate rather than the bundle object, so changes to the result
    /// leave the loaded asset as it was. For T == Animation, Unity clones the component's whole
    /// GameObject and returns the clone's Animation. Returns null when the lookup fails.
    /// </summary>
    public static T _InstantiateTypeByName<T>(UnityEngine.Object[] pObjArray, string pSearchName, bool bGetFileNameOnly = false) where T : UnityEngine.Object
    {
        T pLoadedAsset = OmniLiveAssetBundle._LoadTypeByName<T>(pObjArray, pSearchName, bGetFileNameOnly);
        if (pLoadedAsset != null)
        {
            T pInstance = UnityEngine.Object.Instantiate<T>(pLoadedAsset);
            // Unity appends "(Clone)" to instantiated names, and removing it restores the asset
            // name that later code reads, e.g. "model_a(Clone)" becomes "model_a" before
            // GetSkeletonSizeFromName reads it.
            pInstance.name = pInstance.name.Replace("(Clone)", string.Empty);

            return pInstance;
        }

        // Reached only when the lookup returned null, so this always returns null.
        return pLoadedAsset;
    }

    /// <summary>
    /// Builds one performance cut from a parsed text description. It clones the camera and 2D
    /// effect prefabs and loads the background texture the description names. Then, for each object
    /// slot, it clones a model, merges in its motion clip, reads its skeleton size and loads its
    /// facial clip. Everything goes through an OlPerformanceCutParam to OlPerformanceCut.Create.
    /// Returns null when pPerformTxt is null, as it is for the gaps _ProcessCollectOlPerformanceTxt
    /// leaves. Every lookup passes bGetFileNameOnly = true, so only the file-name part of each path
    /// counts.
    /// </summary>
    public static OlPerformanceCut _CreateOlPerformanceCut(UnityEngine.Object[] pAssetObjs, OlPerformanceTxt pPerformTxt, string pPerformName)
    {
        OlPerformanceCut pOutCut = null;

        if (pPerformTxt != null)
        {
            Animation pCamAnim = null;
            // An empty path is skipped and leaves that field null in the param.
            if (pPerformTxt.pPath_CamPrefab != string.Empty)
            {
                pCamAnim = _InstantiateTypeByName<Animation>(pAssetObjs, pPerformTxt.pPath_CamPrefab, true);
            }

            Animation pFx2D = null;
            if (pPerformTxt.pPath_2dPrefab != string.Empty)
            {
                pFx2D = _InstantiateTypeByName<Animation>(pAssetObjs, pPerformTxt.pPath_2dPrefab, true);
            }

            Texture2D pTexForBG2D = null;
            if (pPerformTxt.pPath_2dTexForBg != string.Empty)
            {
                pTexForBG2D = _LoadTypeByName<Texture2D>(pAssetObjs, pPerformTxt.pPath_2dTexForBg, true);
            }

            List<Animation> pObjAnim = new List<Animation>();
            List<float> pObjSkeletonSize = new List<float>();
            List<AnimationClip> pFacialAnimClip = new List<AnimationClip>();
            // The three per-object lists stay parallel: each gets one entry per index even when
            // the path is empty or the lookup fails, so index i refers to the same object slot in
            // all three. pPaths_ObjMotion and pPaths_FacialAnimClip are read with the same i, so
            // they must be at least as long as pPaths_ObjPrefab.
            for (int i=0;i<pPerformTxt.pPaths_ObjPrefab.Count;++i)
            {
                Animation pNewAnim = null;
                if (pPerformTxt.pPaths_ObjPrefab[i] != string.Empty)
                {
                    pNewAnim = _InstantiateTypeByName<Animation>(pAssetObjs, pPerformTxt.pPaths_ObjPrefab[i], true);
                }
                pObjAnim.Add(pNewAnim);

                AnimationClip pObjMotion = null;
                if (pPerformTxt.pPaths_ObjMotion[i] != string.Empty)
                {
                    pObjMotion = _LoadTypeByName<AnimationClip>(pAssetObjs, pPerformTxt.pPaths_ObjMotion[i], true);
                }

                // The clip is merged only when both the cloned model and the clip exist; otherwise
                // the model is left as it was cloned.
                if (pNewAnim != null && pObjMotion != null)
                {
                    OlDef.MergeModelAndClip(pNewAnim, pObjMotion);
                }

                // Skeleton size is read from the clone's name, which no longer carries "(Clone)";
                // an empty or failed slot gets 1.0.
                float fSkeletonSize = (pNewAnim != null) ? OlAssetBundleDef.GetSkeletonSizeFromName(pNewAnim.gameObject.name) : 1.0f;
                pObjSkeletonSize.Add(fSkeletonSize);

                AnimationClip pFacialClip = null;
                if (pPerformTxt.pPaths_FacialAnimClip[i] != string.Empty)
                {
                    pFacialClip = _LoadTypeByName<AnimationClip>(pAssetObjs, pPerformTxt.pPaths_FacialAnimClip[i], true);
                }

                pFacialAnimClip.Add(pFacialClip);
            }

            // Flags, timing, bone names and offsets are copied straight from the text, while the
            // three per-object lists are handed over by reference.
            OlPerformanceCutParam sParam = new OlPerformanceCutParam();
            sParam.bHideStage = pPerformTxt.bHideStagesEtc;
            sParam.bHideOtherChara = pPerformTxt.bHideOtherCharas;
            sParam.fDuration = pPerformTxt.fDuration;
            sParam.fCamPers = pPerformTxt.fCamPers;
            sParam.pCamAnim = pCamAnim;
            sParam.pFx2D = pFx2D;
            sParam.pTexForBG2D = pTexForBG2D;
            sParam.pCamBoneName = pPerformTxt.pName_BoneCam;
            sParam.pFacialBoneName = pPerformTxt.pName_BoneFacial;
            sParam.pObjAnim = pObjAnim;
            sParam.pObjSkeletonSize = pObjSkeletonSize;
            sParam.pFacialAnimClip = pFacialAnimClip;
            // When the sound bank loads, it supplies exactly one sound-effect key at time 0, using
            // the first cue in the bank. The bank must contain at least one cue.
            if (pPerformTxt.pPath_AcbFile != string.Empty)
            {
                // The text asset's raw bytes go to HpAudioManager.LoadAcbData under the asset's
                // name; if the asset is missing, pAudioAcb and pAudioKeyList are left unset.
                TextAsset pAcbText = _LoadTypeByName<TextAsset>(pAssetObjs, pPerformTxt.pPath_AcbFile, true);
                if (pAcbText != null)
                {
                    sParam.pAudioAcb = HpAudioManager.LoadAcbData(pAcbText.name, pAcbText.bytes, string.Empty);
                    OlAudioKey pAudioKey = new OlAudioKey();
                    pAudioKey.eType = OlAudioPlayer.eAUDIOTYPE.SE;
                    pAudioKey.fStartTime = 0.0f;
                    pAudioKey.pCueName = sParam.pAudioAcb.cueNameList[0];
                    sParam.pAudioKeyList = new List<OlAudioKey>();
                    sParam.pAudioKeyList.Add(pAudioKey);
                }
            }
            sParam.bCamOffsetEnable = pPerformTxt.bCamOffsetEnable;
            sParam.sCamOffsetObjId = pPerformTxt.sCamOffsetObjId;
            sParam.fCamOffsetHeightScale = pPerformTxt.fCamOffsetHeightScale;

            pOutCut = OlPerformanceCut.Create(sParam, pPerformName);
        }

        return pOutCut;
    }

    /// <summary>
    /// Builds the KIZUNA cut from the KIZUNA bundle, the chara bundles keyed by id, the serif asset
    /// and the parsed KIZUNA text. The chara ids decide which bundle each position reads. For each
    /// position with an id, a model and facial clip are found in that chara's bundle by substring
    /// match, the model is cloned, and the pack gets the position and skeleton size. Props, the
    /// serif animation, background, 2D effect and SE bank follow, and the cut is named from the
    /// ids. Returns null when the text or the serif asset is null.
    /// </summary>
    public static OlKizunaCut _CreateOlKizunaCut(UnityEngine.Object[] pObjs_KIZUNA, Dictionary<int, UnityEngine.Object[]> pDict_CHARA, OmniLiveAssetKizunaSerif pKIZUNASerif, OlKizunaTxt pTxt)
    {
        if (pTxt == null || pKIZUNASerif == null)
            return null;

        //Find charaIds supposed to be used for processing -- Using the charaIDs from the SERIF asset first.
        List<Int32> pCharaUsageIds = new List<int>();

        // Example: with three positions, a serif asset listing three or more ids uses its own
        // list, while one listing only two falls back to ids parsed from the serif texture name.
        // With neither, the list stays empty and no packs are made.
        if (pKIZUNASerif.pKizunaCharaIds.Count >= pTxt.pChara_Pos.Count)
            pCharaUsageIds = pKIZUNASerif.pKizunaCharaIds;
        else if (pKIZUNASerif.pSerifTexture != null)
            pCharaUsageIds = OlAssetBundleDef.GetCharaIdArrayFromName(pKIZUNASerif.pSerifTexture.name);
        else
        {
            //If serif asset does not have any charaIDs, then we can't process the KIZUNA anim
        }

        //Prepare params
        OlKizunaCutParam pKizunaParam = new OlKizunaCutParam();

        pKizunaParam.fDurShow = pTxt.fDuration;
        pKizunaParam.bHideStageEtc = pTxt.bHideStage;
        pKizunaParam.fCamPers = pTxt.fCamPers;
        pKizunaParam.pCamBoneName = pTxt.pCamBoneName;
        // The camera, props, serif animation and 2D effect are each cloned as a GameObject and
        // their Animation component taken afterwards; a missing object or component leaves the
        // field null.
        GameObject pLoadedObj = _InstantiateTypeByName<GameObject>(pObjs_KIZUNA, pTxt.pPath_CamAnim, true);
        pKizunaParam.pCamPrefab = (pLoadedObj != null) ? pLoadedObj.GetComponent<Animation>() : null;

        pKizunaParam.pCharaPackList = new List<OlKizunaParamCharaPack>();
        // Only positions that have an id get a pack. Skipping starts only once i reaches the id
        // count, so every pack that exists is at the same index as its position.
        for (int i = 0; i < pTxt.pChara_Pos.Count; ++i)
        {
            if (i < pCharaUsageIds.Count)
            {
                int sCharaId = pCharaUsageIds[i];

                OlKizunaParamCharaPack pCharaPack = new OlKizunaParamCharaPack();

                // An id missing from the dictionary still gets a pack, holding only the position
                // and a skeleton size of 1.0.
                if (pDict_CHARA.ContainsKey(sCharaId))
                {
                    //Process anim model and motion

                    UnityEngine.Object[] pObjs_CHARA = pDict_CHARA[sCharaId];
                    string pSearchNameAnim = pTxt.pChara_KeyName[i];

                    GameObject pLoadedChara = null;

                    // Unlike _LoadTypeByName, this search uses Contains, so the first GameObject
                    // whose name includes the key wins and array order decides between several
                    // matches. The model is cloned, while the facial clip below is used as stored.
                    for (int j = 0; j < pObjs_CHARA.Length; ++j)
                    {
                        if (pObjs_CHARA[j].GetType() != typeof(GameObject)) continue;
                        if (pObjs_CHARA[j].name.Contains(pSearchNameAnim))
                        {
                            pLoadedChara = (GameObject)UnityEngine.Object.Instantiate(pObjs_CHARA[j]);
                            break;
                        }
                    }

                    if (pLoadedChara != null)
                    {
                        pCharaPack.charaAnim = pLoadedChara.GetComponent<Animation>();
                    }
                    else
                    {
                    }

                    //Process motion

                    AnimationClip pLoadedClip_FACIAL = null;

                    string pSearchNameFacial = pTxt.pChara_KeyFacial[i];
                    if (pSearchNameFacial != string.Empty)
                    {
                        for (int j = 0; j < pObjs_CHARA.Length; ++j)
                        {
                            if (pObjs_CHARA[j].GetType() != typeof(AnimationClip)) continue;
                            if (pObjs_CHARA[j].name.Contains(pSearchNameFacial))
                            {
                                pLoadedClip_FACIAL = (AnimationClip)pObjs_CHARA[j];
                                break;
                            }
                        }

                        if (pLoadedClip_FACIAL != null)
                        {
                            pCharaPack.charaFacial = pLoadedClip_FACIAL;
                        }
                        else
                        {
                        }
                    }
                }
                else
                {
                }

                //Process pos

                pCharaPack.vPos = pTxt.pChara_Pos[i];
                // Skeleton size comes from the cloned model's name, or 1.0 when no model was
                // found.
                pCharaPack.fSkeletonSize = (pCharaPack.charaAnim != null) ? OlAssetBundleDef.GetSkeletonSizeFromName(pCharaPack.charaAnim.gameObject.name) : 1.0f;

                //Save
                pKizunaParam.pCharaPackList.Add(pCharaPack);
            }
        }

        // pPropPrefabs is appended to without being created here, so OlKizunaCutParam must create
        // it itself. One entry is added per prop path, null when the lookup fails, so indexes
        // match pPath_Props.
        for (int i=0;i<pTxt.pPath_Props.Count;++i)
        {
            pLoadedObj = _InstantiateTypeByName<GameObject>(pObjs_KIZUNA, pTxt.pPath_Props[i], true);
            Animation pPropAnim = (pLoadedObj != null) ? pLoadedObj.GetComponent<Animation>() : null;
            pKizunaParam.pPropPrefabs.Add(pPropAnim);
        }

        OlKizunaParamSerifAnim pSerifAnimParam = new OlKizunaParamSerifAnim();
        // The explicit cast requires the serif texture, when present, to really be a Texture2D.
        pSerifAnimParam.pTextTex = pKIZUNASerif.pSerifTexture != null ? (Texture2D)pKIZUNASerif.pSerifTexture : null;
        pLoadedObj = _InstantiateTypeByName<GameObject>(pObjs_KIZUNA, pTxt.pSerif.pAnimPath, true);
        pSerifAnimParam.pAnimPrefab = (pLoadedObj != null) ? pLoadedObj.GetComponent<Animation>() : null;
        pSerifAnimParam.pTextObjName = pTxt.pSerif.pSerifObjName;
        pSerifAnimParam.fDelay = pTxt.pSerif.fDelay;
        pKizunaParam.pSerifAnim = pSerifAnimParam;

        // These paths are passed without an empty check; an empty path makes _LoadTypeByName
        // return null, and _InstantiateTypeByName then returns null as well.
        pKizunaParam.pTexForBG2D = _LoadTypeByName<Texture2D>(pObjs_KIZUNA, pTxt.pPath_TexForBG2D, true);

        pLoadedObj = _InstantiateTypeByName<GameObject>(pObjs_KIZUNA, pTxt.pPath_Fx2D, true);
        pKizunaParam.pFx2D = (pLoadedObj != null) ? pLoadedObj.GetComponent<Animation>() : null;

        TextAsset pAcbText = _LoadTypeByName<TextAsset>(pObjs_KIZUNA, pTxt.pPath_SeAcb, true);
        pKizunaParam.pSeAcb = (pAcbText != null) ? HpAudioManager.LoadAcbData(pAcbText.name, pAcbText.bytes, string.Empty) : null;

        // Example: ids 1 and 23 give "KIZUNA_ch001_ch023_". D3 pads each id to three digits, and
        // every id, the last included, is followed by an underscore.
        string pAnimName = "KIZUNA_";
        for (int i = 0; i < pCharaUsageIds.Count; ++i)
        {
            pAnimName += ("ch" + pCharaUsageIds[i].ToString("D3")+"_");
        }

        return OlKizunaCut.Create(pKizunaParam, pAnimName);
    }

    /// <summary>
    /// Reads a size written with "p" as the decimal point: "1p05" becomes "1.05" and parses to
    /// 1.05. Any text that does not parse gives 1.0.
    /// </summary>
    private static float _ConvertSkelSizeString(string pSkelSize)
    {
        string newSkelSize = pSkelSize.Replace("p", ".");
        float fSkelSize = 1.0f;
        if (float.TryParse(newSkelSize, out fSkelSize) == false) fSkelSize = 1.0f;

        return fSkelSize;
    }

    /// <summary>
    /// Collects the TextAssets whose names contain the key, parses each with
    /// OlPerformanceTxt.Import, and orders them by the last four characters of the name. An entry
    /// whose suffix parses to N goes to index N - 1, and entries with non-numeric suffixes follow
    /// the largest number seen. Example: suffixes "0001", "0002" and "_abc" yield [txt1, txt2,
    /// txt_abc]. The list has one slot per distinct suffix.
    /// </summary>
    private static List<OlPerformanceTxt> _ProcessCollectOlPerformanceTxt(UnityEngine.Object[] pAssetBundleContents, string pTxtNameKey)
    {
        List<OlPerformanceTxt> pPerformTxtArray = new List<OlPerformanceTxt>();
        Dictionary<string, OlPerformanceTxt> pPerformNameMap = new Dictionary<string, OlPerformanceTxt>();

        for (int i = 0; i < pAssetBundleContents.Length; ++i)
        {
            if (pAssetBundleContents[i].GetType() == typeof(TextAsset) && pAssetBundleContents[i].name.Contains(pTxtNameKey))
            {
                //Extract only the numerical part from the file name.
                string pTxtNameOnly = pAssetBundleContents[i].name.Substring(pAssetBundleContents[i].name.Length - 4);
                OlPerformanceTxt pPerformEntry = OlPerformanceTxt.Import(((TextAsset)pAssetBundleContents[i]).bytes);
                // Two assets with the same four-character suffix share one key, so the later one
                // in the array replaces the earlier.
                pPerformNameMap[pTxtNameOnly] = pPerformEntry;
            }
        }

        //Fill in the list with amount of entries equal to the map. Entries will be null if no corresponding txt file was found)
        for (int loop = 0; loop < pPerformNameMap.Count; ++loop)
        {
            pPerformTxtArray.Add(null);
        }

        int largestTxtNo = 0;
        List<OlPerformanceTxt> pPerformTxtToAddLater = new List<OlPerformanceTxt>();

        //Place the entries in the list corresponding to their file name. For files with no identifiable names, they will be added on later
        foreach (KeyValuePair<string, OlPerformanceTxt> pairObj in pPerformNameMap)
        {
            int txtNoFromName = 0;
            if (Int32.TryParse(pairObj.Key, out txtNoFromName))
            {
                // largestTxtNo tracks the highest number found, so the entries with non-numeric
                // suffixes start right after it.
                largestTxtNo = largestTxtNo < txtNoFromName ? txtNoFromName : largestTxtNo;
                pPerformTxtArray[txtNoFromName - 1] = pairObj.Value;
            }
            else
            {
                pPerformTxtToAddLater.Add(pairObj.Value);
            }
        }

        //Place entries that don't have identifiable names at the end of the list
        for (int loop = 0; loop < pPerformTxtToAddLater.Count; ++loop)
        {
            pPerformTxtArray[largestTxtNo + loop] = pPerformTxtToAddLater[loop];
        }

        pPerformTxtToAddLater.Clear();
        pPerformNameMap.Clear();

        return pPerformTxtArray;
    }
    /// <summary>
    /// Takes the first TextAsset in array order whose name contains the key and parses it into a
    /// new OlKizunaTxt; later matches are ignored. Returns null when there is no such TextAsset.
    /// </summary>
    private static OlKizunaTxt _ProcessCollectOlKizunaTxt(UnityEngine.Object[] pAssetBundleContents, string pTxtNameKey)
    {
        TextAsset pTextObj = null;

        for (int i = 0; i < pAssetBundleContents.Length; ++i)
        {
            if (pAssetBundleContents[i].GetType() == typeof(TextAsset) && pAssetBundleContents[i].name.Contains(pTxtNameKey))
            {
                pTextObj = (TextAsset)pAssetBundleContents[i];
                break;
            }
        }


        if (pTextObj != null)
        {
            OlKizunaTxt pKizunaTxt = new OlKizunaTxt();
            pKizunaTxt.Import(pTextObj.bytes);
            return pKizunaTxt;
        }

        return null;
    }

    /// <summary>
    /// Turns one chara bundle into an OmniLiveAssetOut_Chara. It clones the prefab, reads id,
    /// skeleton type, skeleton size and height scale from the bundle name, and builds the OUTRO and
    /// SKILL cuts from the bundle's text assets. It then stores the array in the shared dictionary
    /// under the chara id so _CreateOlKizunaCut can search it. A null or empty array leaves
    /// pOutChara null and the dictionary unchanged. A later bundle with the same id replaces the
    /// earlier one.
    /// </summary>
    private static void _ProcessAssetBundle_CHARA(UnityEngine.Object[] pAssetArray, string pAssetBundleName, ref Dictionary<Int32, UnityEngine.Object[]> pInOut_DictCharaObj, out OmniLiveAssetOut_Chara pOutChara)
    {
        pOutChara = null;
        
        if (pAssetArray != null && pAssetArray.Length > 0)
        {
            //First go through every entry and look for prefabs. Since they will get generated locally, they will need to be cloned and saved.

            pOutChara = new OmniLiveAssetOut_Chara();

            for (int j = 0; j < pAssetArray.Length; ++j)
            {
                if (pAssetArray[j].GetType() == typeof(GameObject))
                {
                    // The name is split on "_" with empty parts dropped, so "prefab_body" and
                    // "_prefab_body" both start with "prefab". Every such GameObject is cloned,
                    // and when several match, pCharaPrefab holds the last one.
                    string[] hit = pAssetArray[j].name.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);

                    if (hit[0] == "prefab")
                    {
                        pOutChara.pCharaPrefab = (GameObject)GameObject.Instantiate(pAssetArray[j]);
                        pOutChara.pCharaPrefab.name = pOutChara.pCharaPrefab.name.Replace("(Clone)", string.Empty);
                    }
                }
            }

            pOutChara.sCharaId = OlAssetBundleDef.GetCharaIdFromName(pAssetBundleName);
            pOutChara.pSkelType = OlAssetBundleDef.GetSkeletonTypeFromName(pAssetBundleName);
            pOutChara.fSkelSize = OlAssetBundleDef.GetSkeletonSizeFromName(pAssetBundleName);
            pOutChara.fHeightScale = OlAssetBundleDef.GetHeightSizeFromName(pAssetBundleName);

            //Load OUTRO txts
            List<OlPerformanceTxt> pPerformTxtArray = new List<OlPerformanceTxt>();
            pPerformTxtArray = _ProcessCollectOlPerformanceTxt(pAssetArray, OlAssetBundleDef.s_pNAME_TXT_OUTRO);

            for (int loop = 0; loop < pPerformTxtArray.Count; ++loop)
            {
                // Example: chara id 7 at loop 2 gives "OUTRO_ch007_[2]". A null text still adds a
                // slot, holding a null cut, so cut index matches text position.
                string pPerformName = string.Format("OUTRO_ch{0:D3}_[{1}]", pOutChara.sCharaId, loop);

                OlPerformanceCut pNewCut = _CreateOlPerformanceCut(pAssetArray, pPerformTxtArray[loop], pPerformName);

                pOutChara.pPerformOutro.Add(pNewCut);
            }


            //Load SKILL txts
            List<OlPerformanceTxt> pPerformTxtArray2 = new List<OlPerformanceTxt>();
            pPerformTxtArray2 = _ProcessCollectOlPerformanceTxt(pAssetArray, OlAssetBundleDef.s_pNAME_TXT_SKILL);

            for (int loop = 0; loop < pPerformTxtArray2.Count; ++loop)
            {
                string pPerformName = string.Format("PERFORM_ch{0:D3}_[{1}]", pOutChara.sCharaId, loop);

                OlPerformanceCut pNewCut = _CreateOlPerformanceCut(pAssetArray, pPerformTxtArray2[loop], pPerformName);

                pOutChara.pPerformSkill.Add(pNewCut);
            }

            // Stored after the cuts are built; the KIZUNA step reads this entry to find models and
            // facial clips by chara id.
            pInOut_DictCharaObj[pOutChara.sCharaId] = pAssetArray;
        }
    }

    /// <summary>
    /// Returns the first settings whose name yields the same stage-size token as the stage name,
    /// both read through GetStageSizeFromLastSplitInName. If none matches it falls back to the
    /// first entry, and it returns null only for an empty list.
    /// </summary>
    public static OlSettings GetSettingsByStageSize(List<OlSettings> pMultiSettings, string pStageName)
    {
        string pStageSizeName = OlAssetBundleDef.GetStageSizeFromLastSplitInName(pStageName);

        for (int i = 0; i < pMultiSettings.Count; ++i)
        {
            string pSettingsStageSizeName = OlAssetBundleDef.GetStageSizeFromLastSplitInName(pMultiSettings[i].name);
            if (pSettingsStageSizeName == pStageSizeName)
            {
                return pMultiSettings[i];
            }
        }

        if (pMultiSettings.Count > 0)
        {
            return pMultiSettings[0];
        }

        return null;
    }

    /// <summary>
    /// Assembles the OmniLiveInitParam. Settings are chosen first because chara processing and
    /// every later step depend on them, and chara processing must precede the KIZUNA cut because it
    /// fills pDict_CharaObj. Returns null when DATA is null or holds no OlSettings, and then no
    /// chara bundle is processed and nothing is instantiated. Dance clips come from DATA and facial
    /// clips from the DATAEX arrays, by exact names from pManualData; index i of each list means
    /// chara i.
    /// </summary>
    public static OmniLiveInitParam CreateOmniLiveInitParam(UnityEngine.Object[] pArray_DATA, string pAssetName_STAGE, UnityEngine.Object[] pArray_STAGE, UnityEngine.Object[] pArray_STAGEDECO, List<string> pAssetName_CHARA, List<UnityEngine.Object[]> pArray_CHARA, List<UnityEngine.Object[]> pArray_DATAEX, UnityEngine.Object[] pArray_KIZUNA, OmniLiveAssetKizunaSerif pKIZUNASerif, OlManualInputData pManualData)
    {
        //Process SETTINGS asset

        OlSettings pSettings = null;

        if (pArray_DATA != null)
        {
            List<OlSettings> pMultiSettings = new List<OlSettings>();

            for (int i = 0; i < pArray_DATA.Length; ++i)
            {
                // Only assets whose runtime type is exactly OlSettings are gathered; the stage
                // name then picks one of them.
                if (pArray_DATA[i].GetType() == typeof(OlSettings))
                {
                    pMultiSettings.Add((OlSettings)pArray_DATA[i]);
                }
            }

            if (pMultiSettings.Count > 0)
            {
                pSettings = GetSettingsByStageSize(pMultiSettings, pAssetName_STAGE);
            }
            else
            {
            }
        }



        //Process MOTIONS

        AnimationClip[] charaMotions_DANCE = null;

        List<string> charaKeyNameList_DANCE = pManualData.pDanceMotionNames;

        // Sized by the chara bundle count while filled from the dance name list, so that list must
        // not be longer than the bundle list.
        charaMotions_DANCE = new AnimationClip[pArray_CHARA.Count];

        //Load clips from DATA file
        if (pArray_DATA != null)
        {
            for (int i = 0; i < charaKeyNameList_DANCE.Count; ++i)
            {
                string motionName = charaKeyNameList_DANCE[i];
                charaMotions_DANCE[i] = null;
                for (int j = 0; j < pArray_DATA.Length; ++j)
                {
                    if (pArray_DATA[j].GetType() != typeof(AnimationClip)) continue;
                    // The match is exact, and the first clip with that name in DATA wins; a name
                    // with no clip leaves its slot null.
                    if (pArray_DATA[j].name == motionName)
                    {
                        charaMotions_DANCE[i] = (AnimationClip)pArray_DATA[j];

                        break;
                    }
                }
            }
        }
        else
        {
        }


        //Load clips from DATAEX files
        AnimationClip[] charaMotions_FACIAL = new AnimationClip[pArray_CHARA.Count];

        List<string> charaKeyNameList_FACIAL = pManualData.pFacialMotionNames;

        // Array i is searched for facial name i; a null array skips that chara and leaves its slot
        // null. The name is read before the null check, so the facial name list needs an entry for
        // every DATAEX index.
        for (int i = 0; i < pArray_DATAEX.Count; ++i)
        {
            string motionName = charaKeyNameList_FACIAL[i];

            if (pArray_DATAEX[i] == null) continue;

            UnityEngine.Object[] pLoadedObj_DATAEX = pArray_DATAEX[i];

            bool bNameWasFound = false;

            for (int j = 0; j < pLoadedObj_DATAEX.Length; ++j)
            {
                if (pLoadedObj_DATAEX[j].GetType() != typeof(AnimationClip)) continue;
                if (pLoadedObj_DATAEX[j].name == motionName)
                {
                    charaMotions_FACIAL[i] = (AnimationClip)pLoadedObj_DATAEX[j];

                    bNameWasFound = true;

                    break;
                }
            }
        }




        //Process CHARA bundles

        OmniLiveAssetOut_Chara[] pChara2 = null; //only 1P or 2P
        Dictionary<Int32, UnityEngine.Object[]> pDict_CharaObj = new Dictionary<int, UnityEngine.Object[]>();

        //Generation of chara model and other data are done per-chara
        if (pSettings != null && pArray_CHARA.Count == pSettings.charaPackList.Count)
        {
            pChara2 = new OmniLiveAssetOut_Chara[pArray_CHARA.Count];
            for (int i = 0; i < pArray_CHARA.Count; ++i)
            {
                // pChara2[i] stays null when bundle i is null or empty; pAssetName_CHARA must be
                // as long as pArray_CHARA.
                _ProcessAssetBundle_CHARA(pArray_CHARA[i], pAssetName_CHARA[i], ref pDict_CharaObj, out pChara2[i]);
            }
        }
        else
        { 
        }




        //Assemble OmniLiveInitParam

        OmniLiveInitParam pInitParam = null;

        if (pSettings != null)
        {
            pInitParam = new OmniLiveInitParam();

            pInitParam.FixToFps30 = pSettings.fixToFps30;
            pInitParam.flipCharaPos = pSettings.flipCharaPos;
            pInitParam.floorYHeight = pSettings.floorYHeight;

            // Each settings path is resolved by file name inside DATA; the timeline script is
            // loaded as stored, while the camera and effect prefabs are cloned.
            pInitParam.timelineScript = _LoadTypeByName<OlTimelineScript>(pArray_DATA, pSettings.timelineScriptPath, true);

            pInitParam.cameraBoneName = pSettings.cameraBoneName;
            pInitParam.cameraPrefab = _InstantiateTypeByName<Animation>(pArray_DATA, pSettings.cameraPrefabPath, true);

            pInitParam.backScreen_FX = new List<GameObject>();
            // Each list gets one entry per configured path, null when the lookup fails, so
            // positions match the settings lists.
            for (int i = 0; i < pSettings.BackScreen_FXPath.Count; ++i)
            {
                pInitParam.backScreen_FX.Add(_InstantiateTypeByName<GameObject>(pArray_DATA, pSettings.BackScreen_FXPath[i], true));
            }

            pInitParam.backScreen_LowTex = new List<Texture2D>();
            for (int i = 0; i < pSettings.BackScreen_TexPath.Count; ++i)
            {
                pInitParam.backScreen_LowTex.Add(_LoadTypeByName<Texture2D>(pArray_DATA, pSettings.BackScreen_TexPath[i], true));
            }

            pInitParam.backScreen_CameraAnim = _InstantiateTypeByName<Animation>(pArray_DATA, pSettings.BackScreen_CamAnimPath, true);

            pInitParam.circlingFX_Tex = new List<Texture2D>();
            for (int i = 0; i < pSettings.circlingFX_Tex.Count; ++i)
            {
                pInitParam.circlingFX_Tex.Add(_LoadTypeByName<Texture2D>(pArray_DATA, pSettings.circlingFX_Tex[i], true));
            }

            pInitParam.fallingFX_Tex = new List<Texture2D>();
            for (int i = 0; i < pSettings.fallingFX_Tex.Count; ++i)
            {
                pInitParam.fallingFX_Tex.Add(_LoadTypeByName<Texture2D>(pArray_DATA, pSettings.fallingFX_Tex[i], true));
            }

            // The intro effect is created only when its path is set and the prefab is found, with
            // bUseDuration set true and start time and duration copied from settings.
            if (pSettings.effect_INTRO.pPrefab2D_Path != string.Empty)
            {
                GameObject pEffectPrefab = _InstantiateTypeByName<GameObject>(pArray_DATA, pSettings.effect_INTRO.pPrefab2D_Path, true);

                if (pEffectPrefab != null)
                {
                    pInitParam.effect_INTRO = new Ol2DEffect();

                    pInitParam.effect_INTRO.pTheEffect = pEffectPrefab;
                    pInitParam.effect_INTRO.bUseDuration = true;
                    pInitParam.effect_INTRO.fStartTime = pSettings.effect_INTRO.fStartTime;
                    pInitParam.effect_INTRO.fDuration = pSettings.effect_INTRO.fDuration;
                }
            }

            // Without animOffset the motion offset fields keep their defaults.
            if(pSettings.animOffset != null)
            {
                pInitParam.motionOffsetEnable_DANCE = pSettings.animOffset.enable_DANCE;
                pInitParam.motionOffsetEnable_FACIAL = pSettings.animOffset.enable_FACIAL;
                pInitParam.motionOffsetType = pSettings.animOffset.offsetType;
            }



            if (pChara2 != null)
            {
                pInitParam.charaPrefab = new List<GameObject>();
                pInitParam.charaHeightScale = new List<float>();
                pInitParam.charaSkeletonScale = new List<float>();

                // Indexed by chara slot: a slot with no output gets a null prefab, scales of 1.0
                // and null cut lists, so index i still means chara i.
                pInitParam.charaPerformance_OUTRO = new List<OlPerformanceCut>[pChara2.Length];

                pInitParam.charaPerformance_SKILL = new List<OlPerformanceCut>[pChara2.Length];

                for (int i = 0; i < pChara2.Length; ++i)
                {
                    if (pChara2[i] != null)
                    {
                        pInitParam.charaPrefab.Add(pChara2[i].pCharaPrefab);
                        pInitParam.charaHeightScale.Add(pChara2[i].fHeightScale);
                        pInitParam.charaSkeletonScale.Add(pChara2[i].fSkelSize);
                        pInitParam.charaPerformance_OUTRO[i] = pChara2[i].pPerformOutro;
                        pInitParam.charaPerformance_SKILL[i] = pChara2[i].pPerformSkill;
                    }
                    else
                    {
                        pInitParam.charaPrefab.Add(null);
                        pInitParam.charaHeightScale.Add(1.0f);
                        pInitParam.charaSkeletonScale.Add(1.0f);
                        pInitParam.charaPerformance_OUTRO[i] = null;
                        pInitParam.charaPerformance_SKILL[i] = null;
                    }
                }
            }

            if (pChara2 != null)
            {
                pInitParam.charaFootLBoneName = pSettings.charaFootLBoneName;
                pInitParam.charaFootRBoneName = pSettings.charaFootRBoneName;
                pInitParam.charaFacialBoneName = pSettings.charaFacialBoneName;




                pInitParam.charaPosList = new List<Vector3>();
                for (int i = 0; i < pSettings.charaPackList.Count; ++i)
                {
                    pInitParam.charaPosList.Add(pSettings.charaPackList[i].vPos);
                }

                pInitParam.charaMotion_DANCE = new List<AnimationClip>();
                pInitParam.charaMotion_FACIAL = new List<AnimationClip>();
                // By the count check above, this loop runs once per entry of pChara2. A dance clip
                // is used only when that chara produced output, but a found facial clip is used
                // even when it did not.
                for (int i = 0; i < pSettings.charaPackList.Count; ++i)
                {
                    AnimationClip singleMotion_DANCE = null;

                    if (pChara2[i] != null)
                    {
                        singleMotion_DANCE = charaMotions_DANCE[i];
                    }

                    if (singleMotion_DANCE != null)
                    {
                        pInitParam.charaMotion_DANCE.Add(singleMotion_DANCE);
                    }
                    else
                    {
                        pInitParam.charaMotion_DANCE.Add(null);
                    }

                    if (charaMotions_FACIAL[i] != null)
                    {
                        pInitParam.charaMotion_FACIAL.Add(charaMotions_FACIAL[i]);
                    }
                    else
                    {
                        pInitParam.charaMotion_FACIAL.Add(null);
                    }

                    // These offset lists are appended to without being created here, so
                    // OmniLiveInitParam must create them itself.
                    pInitParam.charaMotionOffset_DANCE.Add(pSettings.charaPackList[i].fMotionFrameOffset_DANCE);
                    pInitParam.charaMotionOffset_FACIAL.Add(pSettings.charaPackList[i].fMotionFrameOffset_FACIAL);
                }
            }

            // Stage prefabs are cloned from the STAGE array, one entry per configured path, null
            // when not found.
            if (pSettings != null)
            {
                pInitParam.stagePrefab_BASE = new List<GameObject>();
                for (int i = 0; i < pSettings.stagePrefab_BASE.Count; ++i)
                {
                    pInitParam.stagePrefab_BASE.Add(_InstantiateTypeByName<GameObject>(pArray_STAGE, pSettings.stagePrefab_BASE[i], true));
                }

                pInitParam.stagePrefab_LIGHT = new List<GameObject>();
                for (int i = 0; i < pSettings.stagePrefab_LIGHT.Count; ++i)
                {
                    pInitParam.stagePrefab_LIGHT.Add(_InstantiateTypeByName<GameObject>(pArray_STAGE, pSettings.stagePrefab_LIGHT[i], true));
                }

                pInitParam.stagePrefab_UVANIM = new List<GameObject>();
                for (int i = 0; i < pSettings.stagePrefab_UVANIM.Count; ++i)
                {
                    pInitParam.stagePrefab_UVANIM.Add(_InstantiateTypeByName<GameObject>(pArray_STAGE, pSettings.stagePrefab_UVANIM[i], true));
                }

                pInitParam.stagePrefab_SCREEN = new List<GameObject>();
                for (int i = 0; i < pSettings.stagePrefab_SCREEN.Count; ++i)
                {
                    pInitParam.stagePrefab_SCREEN.Add(_InstantiateTypeByName<GameObject>(pArray_STAGE, pSettings.stagePrefab_SCREEN[i], true));
                }

                pInitParam.stagePrefab_CYALUME = new List<GameObject>();
                for (int i = 0; i < pSettings.stagePrefab_CYALUME.Count; ++i)
                {
                    pInitParam.stagePrefab_CYALUME.Add(_InstantiateTypeByName<GameObject>(pArray_STAGE, pSettings.stagePrefab_CYALUME[i], true));
                }

                pInitParam.stagePrefab_ORDERLIGHT = new List<GameObject>();
                for (int i = 0; i < pSettings.stagePrefab_ORDERLIGHT.Count; ++i)
                {
                    pInitParam.stagePrefab_ORDERLIGHT.Add(_InstantiateTypeByName<GameObject>(pArray_STAGE, pSettings.stagePrefab_ORDERLIGHT[i], true));
                }
            }

            // Deco prefabs come from the STAGEDECO array under the same one-entry-per-path rule.
            if (pSettings != null)
            {
                pInitParam.stageDeco_BASE = new List<GameObject>();
                for (int i = 0; i < pSettings.stageDeco_BASE.Count; ++i)
                {
                    pInitParam.stageDeco_BASE.Add(_InstantiateTypeByName<GameObject>(pArray_STAGEDECO, pSettings.stageDeco_BASE[i], true));
                }

                pInitParam.stageDeco_LIGHT = new List<GameObject>();
                for (int i = 0; i < pSettings.stageDeco_LIGHT.Count; ++i)
                {
                    pInitParam.stageDeco_LIGHT.Add(_InstantiateTypeByName<GameObject>(pArray_STAGEDECO, pSettings.stageDeco_LIGHT[i], true));
                }

                pInitParam.stageDeco_UVANIM = new List<GameObject>();
                for (int i = 0; i < pSettings.stageDeco_UVANIM.Count; ++i)
                {
                    pInitParam.stageDeco_UVANIM.Add(_InstantiateTypeByName<GameObject>(pArray_STAGEDECO, pSettings.stageDeco_UVANIM[i], true));
                }

                pInitParam.stageDeco_SCREEN = new List<GameObject>();
                for (int i = 0; i < pSettings.stageDeco_SCREEN.Count; ++i)
                {
                    pInitParam.stageDeco_SCREEN.Add(_InstantiateTypeByName<GameObject>(pArray_STAGEDECO, pSettings.stageDeco_SCREEN[i], true));
                }

                pInitParam.stageDeco_CYALUME = new List<GameObject>();
                for (int i = 0; i < pSettings.stageDeco_CYALUME.Count; ++i)
                {
                    pInitParam.stageDeco_CYALUME.Add(_InstantiateTypeByName<GameObject>(pArray_STAGEDECO, pSettings.stageDeco_CYALUME[i], true));
                }

                pInitParam.stageDeco_ORDERLIGHT = new List<GameObject>();
                for (int i = 0; i < pSettings.stageDeco_ORDERLIGHT.Count; ++i)
                {
                    pInitParam.stageDeco_ORDERLIGHT.Add(_InstantiateTypeByName<GameObject>(pArray_STAGEDECO, pSettings.stageDeco_ORDERLIGHT[i], true));
                }
            }

            // The KIZUNA cut is built only when its array is given and holds a matching text. It
            // searches the chara bundles stored above, so when no chara was processed its packs
            // carry only positions.
            if (pArray_KIZUNA != null)
            {
                OlKizunaTxt pKizunaTxt = _ProcessCollectOlKizunaTxt(pArray_KIZUNA, OlAssetBundleDef.s_pNAME_TXT_KIZUNA);
                if (pKizunaTxt != null)
                {
                    pInitParam.charaPerformance_KIZUNA = _CreateOlKizunaCut(pArray_KIZUNA, pDict_CharaObj, pKIZUNASerif, pKizunaTxt);
                }
            }
        }

        // The dictionary was needed only by the KIZUNA step; clearing it drops its references to
        // the chara bundle arrays.
        pDict_CharaObj.Clear();

        return pInitParam;
    }

    /// <summary>
    /// Finds the first GameObject in the OPTIONAL array whose name contains the chara attachment
    /// key but not "fbx", and returns sCharaNum fresh clones of it. The list is empty when the
    /// array is null, nothing matches, or sCharaNum is zero or less. Unlike the other helpers, the
    /// clones keep the "(Clone)" suffix in their names.
    /// </summary>
    public static List<GameObject> LoadOptionalCharaAttachments(UnityEngine.Object[] pArray_OPTIONAL, int sCharaNum)
    {
        List<GameObject> pOutList = new List<GameObject>();


        if (pArray_OPTIONAL != null)
        {
            GameObject pLoadedObj = null;

            //Find the CHARA_ATTACHMENT entry
            for (int i = 0; i < pArray_OPTIONAL.Length; ++i)
            {
                if (pArray_OPTIONAL[i].GetType() == typeof(GameObject))
                {
                    string pObjName = pArray_OPTIONAL[i].name;

                    if (!pObjName.Contains("fbx") && pObjName.Contains(OlAssetBundleDef.s_pNAME_OPT_CHARA_ATTACHMENT))
                    {
                        pLoadedObj = (GameObject)pArray_OPTIONAL[i];
                        break;
                    }
                }
            }


            //Instantiate it at a number equal to sCharaNum.
            if (pLoadedObj != null)
            {
                for (int i = 0; i < sCharaNum; ++i)
                {
                    var prefabObj = GameObject.Instantiate(pLoadedObj);
                    pOutList.Add(prefabObj);
                }
            }
            else
            {
            }
        }

        return pOutList;
    }
}
