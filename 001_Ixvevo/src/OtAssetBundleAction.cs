/*
 * Turns the loaded contents of a data package, a stage package and a list of character packages
 * into one OtLiveInitParam. CreateLiveInitParam takes the first OtSettings object from the data
 * assets, looks up stage textures by the names those settings hold, and copies their CYALUME and
 * CHARA values. For each non-null character package it then takes the first Texture2D and builds
 * three OtCharaActionParam arrays from text assets whose names contain the performance, outro or
 * kizuna key, ordered by the number at the end of each name. Names are matched with the substrings
 * and regular expressions in OtAssetBundleDef. When kizuna ids are given, they are turned into
 * positions in the character lists.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public class OtAssetBundleDef
{
    /// <summary>
    /// Keys are matched as case-sensitive substrings anywhere in an asset name, both by the helpers
    /// here and by OtAssetBundleLoad.
    /// </summary>
    public const string c_pKEYNAME_PERFORMANCE = "perform_";
    public const string c_pKEYNAME_OUTRO = "outro_";
    public const string c_pKEYNAME_KIZUNA = "kizuna_";
    public const string c_pKEYNAME_INTRO = "intro_";

    /// <summary>
    /// Matches "ch" followed by one or more digits, and only the first match in a name is used, so
    /// "chara_ch07_a" yields "ch07".
    /// </summary>
    public static Regex s_REGEX_CHARA = new Regex(@"ch\d+");
    /// <summary>
    /// Matches the first run of digits anywhere in a name, so "stage012_b3" yields "012".
    /// </summary>
    public static Regex s_REGEX_DIGITNUM = new Regex(@"\d+");

    /// <summary>
    /// Returns true with the text of the first match, or false with an empty string when nothing
    /// matches.
    /// </summary>
    private static bool _ExtractStringByRegex(Regex pRegex, string pSourceStr, out string pOutResult)
    {
        pOutResult = string.Empty;
        Match match = pRegex.Match(pSourceStr);

        if(match.Success)
        {
            pOutResult = match.Value;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the digits as text, not as a number, so callers that compare two results treat "012"
    /// and "12" as different.
    /// </summary>
    public static string ExtractFromFileName_DigitNum(string pFileName)
    {
        string workStr = string.Empty;

        if(_ExtractStringByRegex(s_REGEX_DIGITNUM, pFileName, out workStr))
        {
            return workStr;
        }

        return string.Empty;
    }

    /// <summary>
    /// Worked: "chara_ch07" gives "ch07", then "07", then 7. A name without "ch" plus digits gives
    /// 0, which callers cannot tell apart from a real id of 0.
    /// </summary>
    public static int ExtractFromFileName_CharaId(string pFileName)
    {
        string workStr = string.Empty;

        if(_ExtractStringByRegex(s_REGEX_CHARA, pFileName, out workStr))
        {
            workStr = workStr.Replace("ch", string.Empty);
            return int.Parse(workStr);
        }       

        return 0;
    }

    /// <summary>
    /// Chooses the settings whose name has the same first digit run as the stage package name, so
    /// stage "stage_003" picks "settings_003". When the stage name has no digits or no name
    /// matches, the first element is used, and an empty array gives null.
    /// </summary>
    public static OtSettings DetermineValidSettings(OtSettings[] pSettings, string pAssetBundleName_STAGE)
    {
        string liveId_use = OtAssetBundleDef.ExtractFromFileName_DigitNum(pAssetBundleName_STAGE);

        if(liveId_use != string.Empty)
        {
            for(int i = 0; i < pSettings.Length; i++)
            {
                string liveId_setting = OtAssetBundleDef.ExtractFromFileName_DigitNum(pSettings[i].name);

                if(liveId_setting == liveId_use)
                {
                    return pSettings[i];
                }
            }
        }

        if(pSettings.Length > 0)
        {
            return pSettings[0];
        }

        return null;
    }
}

/// <summary>
/// Character ids, in the form ExtractFromFileName_CharaId returns, of the characters to pair; only
/// the first two that are found among the packages are used.
/// </summary>
public class OtAssetBundleKizunaParam
{
    public List<int> pKizunaCharaIds = new List<int>();
}

public class OtAssetBundleHandler
{
    /// <summary>
    /// Keeps only items whose runtime type is exactly T, so subclasses of T are left out, and skips
    /// null entries.
    /// </summary>
    private static List<T> _GetObjectByType<T>(Object[] pObjectArray) where T : Object
    {
        List<T> workList = new List<T>();

        for(int i = 0; i < pObjectArray.Length; i++)
        {
            if(pObjectArray[i] == null)
            {
                continue;
            }

            if(pObjectArray[i].GetType() == typeof(T))
            {
                workList.Add((T)pObjectArray[i]);
            }
        }

        return workList;
    }

    /// <summary>
    /// Filters by type first, then tests the asset name for the key as a substring; the result
    /// keeps the input order.
    /// </summary>
    private static List<T> _GetObjectContainingKey<T>(Object[] pObjectArray, string pKeyName) where T : Object
    {
        List<T> workList = _GetObjectByType<T>(pObjectArray);
        List<T> resultList = new List<T>();

        for(int i = 0; i < workList.Count; i++)
        {
            if(workList[i] == null)
            {
                continue;
            }

            if(workList[i].name.Contains(pKeyName))
            {
                resultList.Add(workList[i]);
            }
        }
        workList.Clear();

        return resultList;
    }

    /// <summary>
    /// Strips any folder and extension from the search name, so "tex/stage_a.png" matches an object
    /// named "stage_a". Returns the first object with that name whose type is exactly T, or null.
    /// </summary>
    private static T _GetObjectByName<T>(Object[] pObjectArray, string pNameToSearch) where T : Object
    {        
        string searchName = System.IO.Path.GetFileNameWithoutExtension(pNameToSearch);

        bool bNameExists = false;

        for(int i = 0; i < pObjectArray.Length; i++)
        {
            if(pObjectArray[i] == null)
            {
                continue;
            }           

            if(pObjectArray[i].name == searchName)
            {
                bNameExists = true;

                if(pObjectArray[i].GetType() == typeof(T))
                {
                    return ((T)pObjectArray[i]);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns a clone made with Object.Instantiate rather than the found object itself, or null
    /// when nothing matches.
    /// </summary>
    private static T _InstantiateObjectByName<T>(Object[] pObjectArray, string pNameToSearch) where T : Object
    {
        T thisObj = _GetObjectByName<T>(pObjectArray, pNameToSearch);

        if(thisObj != null)
        {
            return (T)Object.Instantiate(thisObj);
        }

        return null;
    }

    /// <summary>
    /// Orders texts by the integer after their last underscore. Texts whose last token is not an
    /// integer get ids after the largest parsed id, in input order.
    /// </summary>
    private static List<TextAsset> _SortActionTxtByNameID(List<TextAsset> pPerfTexts)
    {
        Dictionary<int, TextAsset> tblTextSorter = new Dictionary<int, TextAsset>();
        List<TextAsset> tblEmpty = new List<TextAsset>();

        List<int> tblIds = new List<int>();

        int maxId = -1;

        for(int i = 0; i < pPerfTexts.Count; i++)
        {
            // Empty tokens are dropped, so a trailing underscore does not leave an empty last
            // token: "perform__3_" still yields "3".
            string[] tokens = pPerfTexts[i].name.Split(new string[] { "_" }, System.StringSplitOptions.RemoveEmptyEntries);

            if (tokens.Length > 0)
            {
                int candId = -1;

                if(int.TryParse(tokens[tokens.Length - 1], out candId))
                {                   
                    tblTextSorter[candId] = pPerfTexts[i];
                    tblIds.Add(candId);

                    if(maxId < candId)
                    {
                        maxId = candId;
                    }

                    continue;
                }
            }

            tblEmpty.Add(pPerfTexts[i]);
        }

        // Worked: "perform_2", "perform_0" and "perform_x" give ids 2 and 0 with maxId 2, so
        // "perform_x" gets 3 and the output order is 0, 2, 3. With no parsed ids, nextId starts at
        // 0.
        int nextId = maxId + 1;

        for(int i = 0; i < tblEmpty.Count; i++)
        {
            tblTextSorter[nextId] = tblEmpty[i];
            tblIds.Add(nextId);
            nextId = nextId + 1;
        }

        // Exchange sort of the ids into ascending order; the dictionary then maps each id back to
        // its text.
        for(int i = 0; i < tblIds.Count - 1; i++)
        {
            for(int k = i + 1; k < tblIds.Count; k++)
            {
                if(tblIds[i] > tblIds[k])
                {
                    int tmp = tblIds[i];
                    tblIds[i] = tblIds[k];
                    tblIds[k] = tmp;
                }
            }
        }

        List<TextAsset> tblOutputs = new List<TextAsset>();

        for(int i = 0; i < tblIds.Count; i++)
        {
            int thisId = tblIds[i];
            tblOutputs.Add(tblTextSorter[thisId]);
        }

        tblIds.Clear();
        tblTextSorter.Clear();
        tblEmpty.Clear();

        return tblOutputs;
    }

    /// <summary>
    /// Returns null, not an empty array, when no text matches the key. Each text's bytes go through
    /// OtCharaActionTxt.Import and ConvertToActionParam, so array positions follow the sorted name
    /// order.
    /// </summary>
    private static OtCharaActionParam[] _ProcessCharaActionParams(Object[] pAssetsArray, string pTxtKeyName)
    {
        List<TextAsset> tblTextPerforms = _GetObjectContainingKey<TextAsset>(pAssetsArray, pTxtKeyName);
        tblTextPerforms = _SortActionTxtByNameID(tblTextPerforms);

        if(tblTextPerforms.Count > 0)
        {
            OtCharaActionParam[] pOutput = new OtCharaActionParam[tblTextPerforms.Count];

            for(int i = 0; i < tblTextPerforms.Count; i++)
            {
                OtCharaActionTxt workTxt = OtCharaActionTxt.Import(tblTextPerforms[i].bytes);
                pOutput[i] = workTxt.ConvertToActionParam();
            }

            tblTextPerforms.Clear();
            return pOutput;
        }

        return null;
    }

    /// <summary>
    /// For each requested id, in request order, adds the position of the first name whose extracted
    /// character id equals it. Ids with no matching name add nothing, and a null request gives an
    /// empty list.
    /// </summary>
    private static List<int> _ProcessCharaListId_KIZUNA(OtAssetBundleKizunaParam pParam_KIZUNA, List<string> pAssetName_CHARA)
    {
        List<int> pOutput = new List<int>();

        if(pParam_KIZUNA != null)
        {
            List<int> tblCharaIds = new List<int>();

            for(int i = 0; i < pAssetName_CHARA.Count; i++)
            {               
                tblCharaIds.Add(OtAssetBundleDef.ExtractFromFileName_CharaId(pAssetName_CHARA[i]));
            }

            for(int k = 0; k < pParam_KIZUNA.pKizunaCharaIds.Count; k++)
            {
                int iCharaId_LOOK = pParam_KIZUNA.pKizunaCharaIds[k];

                for(int j = 0; j < tblCharaIds.Count; j++)
                {
                    if(tblCharaIds[j] == iCharaId_LOOK)
                    {
                        // Index is the position in pAssetName_CHARA; the caller leaves out names of
                        // null packages, so it matches positions in tex_CHARA.
                        pOutput.Add(j); // add with the index in the asset bundle list
                        break;
                    }
                }
            }

            tblCharaIds.Clear();
        }

        return pOutput;
    }

    /// <summary>
    /// Returns null when the data assets hold no OtSettings of that exact type. pAssetName_CHARA
    /// must run parallel to pAssets_CHARA and be no longer than it, because the kizuna step indexes
    /// pAssets_CHARA with positions from the name list.
    /// </summary>
    public static OtLiveInitParam CreateLiveInitParam(Object[] pAssets_DATA, Object[] pAssets_STAGE,
        List<Object[]> pAssets_CHARA, List<string> pAssetName_CHARA, OtAssetBundleKizunaParam pParam_KIZUNA = null)
    {
        OtLiveInitParam pParam = new OtLiveInitParam();

        OtSettings pSettings = null;

        // When the data assets come from LoadDATA, they hold at most the settings chosen for the
        // stage, so taking the first one is enough.
        List<OtSettings> tblSettings = _GetObjectByType<OtSettings>(pAssets_DATA);

        if(tblSettings.Count > 0)
        {
            pSettings = tblSettings[0];
        }

        if(pSettings == null)
        {
            return null;
        }

        // --------------------------

        pParam.tex_STAGE = _GetObjectByName<Texture2D>(pAssets_STAGE, pSettings.tex_STAGE);
        pParam.color_CYALUME = pSettings.color_CYALUME;
        pParam.partDist_CYALUME = pSettings.partDist_CYALUME;
        pParam.partNum_CYALUME = pSettings.partNum_CYALUME;
        pParam.pos_CYALUME = pSettings.pos_CYALUME;
        pParam.tall_CYALUME = pSettings.tall_CYALUME;
        // As with tex_STAGE, the texture is looked up by the name stored in the settings, and a
        // name with no matching Texture2D leaves the field null.
        pParam.tex_CYALUME = _GetObjectByName<Texture2D>(pAssets_STAGE, pSettings.tex_CYALUME);
        pParam.pos_CHARA = pSettings.pos_CHARA;
        pParam.tall_CHARA = pSettings.tall_CHARA;

        // These four lists get one entry per non-null character package, in package order, so the
        // same index refers to the same character in each list.
        pParam.tex_CHARA = new List<Texture2D>();
        pParam.param_PERFORMANCE = new List<OtCharaActionParam[]>();
        pParam.param_OUTRO = new List<OtCharaActionParam[]>();
        pParam.param_KIZUNA = new List<OtCharaActionParam[]>();

        // --------------------------

        for(int i = 0; i < pAssets_CHARA.Count; i++)
        {
            // Null packages add nothing, so list positions count only non-null packages, not
            // positions in pAssets_CHARA.
            if(pAssets_CHARA[i] == null)
            {
                continue;
            }

            Object[] iAssets_CHARA = pAssets_CHARA[i];
            List<Texture2D> tblTex_CHARA = _GetObjectByType<Texture2D>(iAssets_CHARA);

            if (tblTex_CHARA.Count > 0)
            {
                pParam.tex_CHARA.Add(tblTex_CHARA[0]);
            }
            else
            {
                // A null placeholder keeps tex_CHARA aligned with the three action lists when a
                // package has no Texture2D.
                pParam.tex_CHARA.Add(null);
            }          

            // Each entry may be null when the package has no text with that key.
            pParam.param_PERFORMANCE.Add(_ProcessCharaActionParams(iAssets_CHARA, OtAssetBundleDef.c_pKEYNAME_PERFORMANCE));
            pParam.param_OUTRO.Add(_ProcessCharaActionParams(iAssets_CHARA, OtAssetBundleDef.c_pKEYNAME_OUTRO));
            pParam.param_KIZUNA.Add(_ProcessCharaActionParams(iAssets_CHARA, OtAssetBundleDef.c_pKEYNAME_KIZUNA));
        }

        if(pParam_KIZUNA != null)
        {
            // match the character ids
            List<string> tblName_VALID = new List<string>();

            // Rebuilds the name list with the same skips as the loop above, so the positions found
            // for names are positions in tex_CHARA and in the action lists.
            for(int i = 0; i < pAssetName_CHARA.Count; i++)
            {
                if(pAssets_CHARA[i] == null)
                {
                    continue;
                }

                tblName_VALID.Add(pAssetName_CHARA[i]);
            }

            List<int> tblKizunaIndex = _ProcessCharaListId_KIZUNA(pParam_KIZUNA, tblName_VALID);

            // Only the first two positions found are used; with fewer than two, the kizuna fields
            // are not set here.
            if(tblKizunaIndex.Count >= 2)
            {
                pParam.Kizuna_CharaListId_1 = tblKizunaIndex[0];
                pParam.Kizuna_CharaListId_2 = tblKizunaIndex[1];
            }

            tblKizunaIndex.Clear();
        }

        // --------------------------

        return pParam;
    }
}
