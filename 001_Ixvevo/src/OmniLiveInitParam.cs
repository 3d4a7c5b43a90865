using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Everything the 3D live stage is built from: the stage, its decorations, the characters with
/// their motions and performances, the camera and the intro. OmniLiveAssetBundle fills it from
/// the loaded bundles and OmniLiveManager reads it when the live starts. Lists start empty so a
/// partly filled parameter still builds.
/// </summary>
public class OmniLiveInitParam
{
	//--	frame rate
	public bool						FixToFps30				= false;

	//--	timeline and camera
	public OlTimelineScript			timelineScript			= null;
	public string					cameraBoneName			= OlDef.s_CAMERABONENAME;
	public Animation				cameraPrefab			= null;

	//--	back screen
	public List<GameObject>			backScreen_FX			= new List<GameObject>();
	public List<Texture2D>			backScreen_LowTex		= new List<Texture2D>();
	public Animation				backScreen_CameraAnim	= null;

	//--	floor effects
	public float					floorYHeight			= 0f;
	public List<Texture2D>			circlingFX_Tex			= new List<Texture2D>();
	public List<Texture2D>			fallingFX_Tex			= new List<Texture2D>();

	//--	cyalume colour
	public bool						cyalumeColorOverride	= false;
	public Color					cyalumeColor			= Color.white;

	//--	stage prefabs (one list per stage controller type)
	public List<GameObject>			stagePrefab_BASE		= new List<GameObject>();
	public List<GameObject>			stagePrefab_LIGHT		= new List<GameObject>();
	public List<GameObject>			stagePrefab_UVANIM		= new List<GameObject>();
	public List<GameObject>			stagePrefab_SCREEN		= new List<GameObject>();
	public List<GameObject>			stagePrefab_CYALUME		= new List<GameObject>();
	public List<GameObject>			stagePrefab_ORDERLIGHT	= new List<GameObject>();

	//--	stage decorations
	public List<GameObject>			stageDeco_BASE			= new List<GameObject>();
	public List<GameObject>			stageDeco_LIGHT			= new List<GameObject>();
	public List<GameObject>			stageDeco_UVANIM		= new List<GameObject>();
	public List<GameObject>			stageDeco_SCREEN		= new List<GameObject>();
	public List<GameObject>			stageDeco_CYALUME		= new List<GameObject>();
	public List<GameObject>			stageDeco_ORDERLIGHT	= new List<GameObject>();

	//--	characters (index i is character slot i in every list)
	public bool						flipCharaPos			= false;
	public List<Vector3>			charaPosList			= new List<Vector3>();
	public List<GameObject>			charaPrefab				= new List<GameObject>();
	public List<float>				charaHeightScale		= new List<float>();
	public List<float>				charaSkeletonScale		= new List<float>();
	public string					charaFootLBoneName		= string.Empty;
	public string					charaFootRBoneName		= string.Empty;
	public string					charaFacialBoneName		= string.Empty;

	//--	character motions
	public List<AnimationClip>		charaMotion_DANCE		= new List<AnimationClip>();
	public List<AnimationClip>		charaMotion_FACIAL		= new List<AnimationClip>();
	public List<float>				charaMotionOffset_DANCE	= new List<float>();
	public List<float>				charaMotionOffset_FACIAL= new List<float>();
	public bool						motionOffsetEnable_DANCE	= false;
	public bool						motionOffsetEnable_FACIAL	= false;
	public OlDef.eANIMOFFSET_TYPE	motionOffsetType;

	//--	performances
	public List<OlPerformanceCut>[]	charaPerformance_OUTRO	= null;
	public List<OlPerformanceCut>[]	charaPerformance_SKILL	= null;
	public OlKizunaCut				charaPerformance_KIZUNA	= null;

	//--	intro
	public OmniLiveParam_Intro		info_INTRO				= null;
	public Ol2DEffect				effect_INTRO			= null;
}
