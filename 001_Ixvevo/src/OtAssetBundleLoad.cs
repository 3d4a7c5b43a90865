/*
 * Loads the raw assets that CreateLiveInitParam later sorts through. LoadDATA returns only the
 * OtSettings chosen for the stage, LoadSTAGE returns all textures, and LoadCHARA returns a
 * character package's textures plus its performance, outro and kizuna text assets. LoadINTRO uses
 * the same settings choice to pair an instantiated intro prefab with its start time and duration.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Result of LoadINTRO; prefabIntro is already an instantiated copy, not the package asset.
/// </summary>
public class OtAssetBundleIntro
{
    public GameObject prefabIntro;
    public float startTime;
    public float duration;
}

public class OtAssetBundleLoad
{
    /// <summary>
    /// Tests only the file-name part of each path, extension included, for the key. Assets that
    /// fail to load as T are skipped, so the result can be shorter than the number of matching
    /// paths.
    /// </summary>
    public static List<T> LoadAssetsContainingKey<T>(AssetBundle pAssetBundle, string[] pAssetsPaths, string pKeyName)
        where T : Object
    {
        List<T> tblAssets = new List<T>();

        for(int i = 0; i < pAssetsPaths.Length; i++)
        {
            string onlyFileName = System.IO.Path.GetFileName(pAssetsPaths[i]);

            if(onlyFileName.Contains(pKeyName))
            {
                T asset = pAssetBundle.LoadAsset<T>(pAssetsPaths[i]);

                if(asset != null)
                {
                    tblAssets.Add(asset);
                }
            }
        }

        return tblAssets;
    }

    /// <summary>
    /// Appends only non-null items, and a null sequence adds nothing.
    /// </summary>
    public static void AddRange<T>(ref List<Object> pResult, IEnumerable<T> pAdd) where T : Object
    {
        if(pAdd != null)
        {
            foreach(var add in pAdd)
            {
                if(add != null)
                {
                    pResult.Add(add as Object);
                }
            }
        }      
    }

    /// <summary>
    /// Returns null unless both a settings object and an intro prefab exist. When several paths
    /// contain the key, the first in GetAllAssetNames order is instantiated.
    /// </summary>
    public static OtAssetBundleIntro LoadINTRO(AssetBundle pAssetBundleDATA, string pAssetBundleName_STAGE)
    {
        OtSettings[] tblSettings = pAssetBundleDATA.LoadAllAssets<OtSettings>();
        OtSettings settingUse = OtAssetBundleDef.DetermineValidSettings(tblSettings, pAssetBundleName_STAGE);

        GameObject prefabIntro = null;

        string[] assetsPaths = pAssetBundleDATA.GetAllAssetNames();
        List<GameObject> tblPrefabIntro = LoadAssetsContainingKey<GameObject>(
            pAssetBundleDATA, assetsPaths, OtAssetBundleDef.c_pKEYNAME_INTRO);

        if (tblPrefabIntro.Count > 0)
        {
            prefabIntro = Object.Instantiate(tblPrefabIntro[0]);
        }

        if(prefabIntro != null && settingUse != null)
        {
            return new OtAssetBundleIntro()
            {
                prefabIntro = prefabIntro,
                startTime = settingUse.intro_startTime,
                duration = settingUse.intro_duration
            };
        }

        return null;
    }

    /// <summary>
    /// The array holds one element, or none when the package has no OtSettings.
    /// </summary>
    public static Object[] LoadDATA(AssetBundle pAssetBundleDATA, string pAssetBundleName_STAGE)
    {
        List<Object> tblResult = new List<Object>();

        OtSettings[] tblSettings = pAssetBundleDATA.LoadAllAssets<OtSettings>();
        OtSettings settingUse = OtAssetBundleDef.DetermineValidSettings(tblSettings, pAssetBundleName_STAGE);

        if(settingUse != null)
        {
            tblResult.Add(settingUse);
        }

        return tblResult.ToArray();
    }

    /// <summary>
    /// Returns every texture, so CreateLiveInitParam can later find stage textures by name.
    /// </summary>
    public static Object[] LoadSTAGE(AssetBundle pAssetBundleSTAGE)
    {
        List<Object> tblResult = new List<Object>();

        Texture[] tblTextures = pAssetBundleSTAGE.LoadAllAssets<Texture>();
        AddRange<Texture>(ref tblResult, tblTextures);

        return tblResult.ToArray();
    }

    /// <summary>
    /// Textures come first, then texts gathered key by key in the order performance, outro, kizuna.
    /// </summary>
    public static Object[] LoadCHARA(AssetBundle pAssetBundleCHARA)
    {
        List<Object> tblAssets = new List<Object>();

        string[] assetsPaths = pAssetBundleCHARA.GetAllAssetNames();

        Texture[] tblTexture = pAssetBundleCHARA.LoadAllAssets<Texture>();
        AddRange<Texture>(ref tblAssets, tblTexture);

        List<TextAsset> tblText = LoadAssetsContainingKey<TextAsset>(pAssetBundleCHARA, assetsPaths, OtAssetBundleDef.c_pKEYNAME_PERFORMANCE);
        AddRange<TextAsset>(ref tblAssets, tblText);

        tblText = LoadAssetsContainingKey<TextAsset>(pAssetBundleCHARA, assetsPaths, OtAssetBundleDef.c_pKEYNAME_OUTRO);
        AddRange<TextAsset>(ref tblAssets, tblText);

        tblText = LoadAssetsContainingKey<TextAsset>(pAssetBundleCHARA, assetsPaths, OtAssetBundleDef.c_pKEYNAME_KIZUNA);
        AddRange<TextAsset>(ref tblAssets, tblText);
        tblText.Clear();

        assetsPaths = null;

        return tblAssets.ToArray();
    }
}
