/*
 * Serialized settings asset that holds the configuration values read elsewhere, mostly asset
 * paths, bone names and lists of prefab paths. Per-character entries, intro settings and animation
 * offset settings are nested serializable classes stored inside the asset. The class holds data
 * only and has no logic.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OlSettings : ScriptableObject
{
    // ================================================================
    // const variables and enums.
    // ================================================================
    // none.





    // ================================================================
    // static variables.
    // ================================================================
    // none.





    // ================================================================
    // instance variables.
    // ================================================================
    public bool fixToFps30;
    public bool flipCharaPos;

    public float floorYHeight;


    public string timelineScriptPath = string.Empty;


    /// <summary>
    /// Defaults to "BoneCamera"; the other name and path strings default to empty.
    /// </summary>
    public string cameraBoneName = "BoneCamera";
    public string cameraPrefabPath = string.Empty;

    public string charaFootLBoneName = string.Empty;
    public string charaFootRBoneName = string.Empty;

    public string charaFacialBoneName = string.Empty;



    /// <summary>
    /// One OlSettingsChara entry per character, each with its own position and motion paths.
    /// </summary>
    public List<OlSettingsChara> charaPackList = new List<OlSettingsChara>();



    public string stagePackDirectory = string.Empty;

    /// <summary>
    /// Prefab path lists grouped by stage category; each name has a matching stageDeco list below.
    /// </summary>
    public List<string> stagePrefab_BASE = new List<string>();
    public List<string> stagePrefab_LIGHT = new List<string>();
    public List<string> stagePrefab_UVANIM = new List<string>();
    public List<string> stagePrefab_SCREEN = new List<string>();
    public List<string> stagePrefab_CYALUME = new List<string>();
    public List<string> stagePrefab_ORDERLIGHT = new List<string>();

    public string stageDecoPackDir = string.Empty;
    /// <summary>
    /// Same categories as the stagePrefab lists, read against stageDecoPackDir.
    /// </summary>
    public List<string> stageDeco_BASE = new List<string>();
    public List<string> stageDeco_LIGHT = new List<string>();
    public List<string> stageDeco_UVANIM = new List<string>();
    public List<string> stageDeco_SCREEN = new List<string>();
    public List<string> stageDeco_CYALUME = new List<string>();
    public List<string> stageDeco_ORDERLIGHT = new List<string>();


    public List<string> BackScreen_FXPath = new List<string>();
    public List<string> BackScreen_TexPath = new List<string>();
    public string BackScreen_CamAnimPath = string.Empty;
    public List<string> circlingFX_Tex = new List<string>();
    public List<string> fallingFX_Tex = new List<string>();


    /// <summary>
    /// Created with the asset so these fields are never null in a fresh instance.
    /// </summary>
    public OlSettingsIntro effect_INTRO = new OlSettingsIntro();
    public OlSettingsAnimOffset animOffset = new OlSettingsAnimOffset();
}



/// <summary>
/// Serializable so Unity saves it inside OlSettings' list and shows it in the inspector.
/// </summary>
[Serializable]
public class OlSettingsChara
{
    public Vector3 vPos = default(Vector3);

    /// <summary>
    /// Each motion path comes with its own frame offset, one pair for dance and one for facial.
    /// </summary>
    public float fMotionFrameOffset_DANCE;
    public string pMotionFbxPath_DANCE = string.Empty;
    public float fMotionFrameOffset_FACIAL;
    public string pMotionFbxPath_FACIAL = string.Empty;
}

/// <summary>
/// Serializable so it is stored inline in the settings asset.
/// </summary>
[Serializable]
public class OlSettingsIntro
{
    public float fStartTime;
    public float fDuration;

    public string pPrefab2D_Path = string.Empty;
}

/// <summary>
/// Serializable so it is stored inline in the settings asset.
/// </summary>
[Serializable]
public class OlSettingsAnimOffset
{
    public bool enable_DANCE;
    public bool enable_FACIAL;

    /// <summary>
    /// The offset type uses the enum defined in OlDef.
    /// </summary>
    public OlDef.eANIMOFFSET_TYPE offsetType;
}
