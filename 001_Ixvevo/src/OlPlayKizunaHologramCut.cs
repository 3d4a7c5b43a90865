/*
 * Serializable parameter containers for one cut. They hold per-character animation, facial clip,
 * position and skeleton size, as well as settings for a 2D text image and for an animated text
 * prefab. The cut-level settings cover display time, a camera prefab with bone names, prop
 * prefabs, sound keys, a 2D background and a 2D effect. These types hold data only and have no
 * behaviour.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class OlKizunaParamCharaPack
{
	public Animation				charaAnim = null;
	public AnimationClip			charaFacial = null;
	public Vector3					vPos = new Vector3();
    public float					fSkeletonSize = 1.0f;
}


[System.Serializable]
public class OlKizunaParamSerifPack
{
	public Texture2D				pTextTex = null;
	[Header("Show delay")]
    public float					fDelay = 0.0f;
	[Header("Fade animation")]
	public float					fFadeTime = 0.0f;
	public bool						bFadeIn = false;
	public float					fEase = 0.0f;
	public Vector2 					vPos2D = new Vector2();
	public float					fScale = 1.0f;
}


[System.Serializable]
public class OlKizunaParamSerifAnim
{
	public Texture2D				pTextTex = null;
	[Header("Animated Serif Prefab")]
	public Animation				pAnimPrefab = null;
    [Header("Show delay")]
    public float					fDelay = 0.0f;
	/// <summary>
	/// In type, these four fields match the arguments of OlDelayedAnimPrefab.Create: an Animation,
	/// a Texture, an object name and a delay.
	/// </summary>
	public string					pTextObjName = string.Empty;
}


[System.Serializable]
public class OlKizunaCutParam
{
	public float					fDurShow = 0.0f;
	public bool						bHideStageEtc = false;
	
	public Animation				pCamPrefab = null;
	public float					fCamPers = 60.0f;
	public string					pCamBoneName = "BoneCamera";
	public string					pFacialBoneName = "j_head";

    /// <summary>
    /// The lists start empty, not null, so a new parameter set can be iterated without null checks.
    /// </summary>
    public List<OlKizunaParamCharaPack>			pCharaPackList = new List<OlKizunaParamCharaPack>();
    public List<Animation>						pPropPrefabs = new List<Animation>();
	public OlKizunaParamSerifAnim			pSerifAnim = new OlKizunaParamSerifAnim();
    public List<OlAudioKey>						pSeKeys = new List<OlAudioKey>();
	public HpAudioAcb				pSeAcb = null;
	public Texture2D				pTexForBG2D = null;
	public Animation				pFx2D = null;
}
