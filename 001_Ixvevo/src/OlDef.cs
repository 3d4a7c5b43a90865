/*
 * A static toolbox for the live-performance code. It holds stage-wide enums and tuning values such
 * as layer names, camera clip planes, resource paths, shader names and parameters, and Kizuna
 * layout numbers. Its helpers cover timing, string and path conversion, hierarchy searches,
 * renderer bounds, colour conversion and list handling. No helper keeps state of its own; the
 * mutable data are the public static fields, which the floor-height methods and the derived
 * performance and frustum fields read. Two helpers ask OmniLiveManager for the flipped character
 * layout and the hardware spec mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OlDef
{
	public enum eANIMOFFSET_TYPE
	{
		FIXED = 0,
		SHUFFLE = 1,
		SHUFFLE_BUT_KEEPCENTER = 2
	}

	public enum eEFFECT2D_TYPE
	{
		INTRO = 0,
		PERFORMANCE = 1
	}

	public enum ePERFORMSTATE
	{
		EMPTY = 0,
		DANCE = 1,
		INTRO = 2,
		OUTRO = 3,
		PERFORMANCE = 4,
		KIZUNA = 5,
		/// <summary>
		/// MAX sits one past the last real state, so it equals the count of states.
		/// </summary>
		MAX = 6
	}

	public enum eSPEC_MODE
	{
		FULL_60 = 0,
		FULL_30 = 1,
		LOW_60 = 2,
		LOW_30 = 3
	}

	/// <summary>
	/// BASE, NORMAL_LIGHT, UVANIM and SCREEN share values with the first four members, so a switch
	/// cannot list both names of a pair; MAX stays 6 as the count of distinct types.
	/// </summary>
	public enum eSTAGETYPE
	{
		STANDARD = 0,
		LIGHT = 1,
		UV_ANIM = 2,
		BACKSCREEN = 3,
		ORDER_LIGHT = 4,
		CYALUME = 5,
		MAX = 6,
		BASE = STANDARD,
		NORMAL_LIGHT = LIGHT,
		UVANIM = UV_ANIM,
		SCREEN = BACKSCREEN
	}

	public static string s_RENDERTARGET_LAYERNAME = "Water";

	public static string s_RENDERFILTER_LAYERNAME = "Ignore Raycast";

	/// <summary>
	/// Read by the three floor-height methods below, so changing it at runtime moves the shadow,
	/// circle and circling effect together.
	/// </summary>
	public static float s_FLOOR_YHEIGHT = 0f;

	public static float s_FLOORCIRCLE_INITSIZE = 4.5f;

	public static string s_CAMERABONENAME = "BoneCamera";

	public static float s_CAMERAPERS = 12.6f;

	public static Vector2 s_CAMERA_PERS_NEARFAR = new Vector2(0.15f, 150f);

	public static Vector2 s_CAMERA_ORTHO_NEARFAR = new Vector2(0.3f, 50f);

	public static float s_CAMERA_ORTHO_SIZE = 10f;

	public static Vector3 s_CAMERA_RT_POS = new Vector3(100f, 0f, -10f);

	public static string s_LIVEMANAGER_PREFABPATH = "Prefab/OmniLive_System";

	public static string s_FRUSTUMBOARD_PATH = "Prefab/FrustumBoard";

	public static string s_SPRITESHEET_MATERIAL_PATH = "Material/matSpriteSheet";

	public static float s_MODELSHADOW_QUADSCALE = 1f;

	public static Vector2 s_BACKSCREEN_CAMERADIST_MINMAX = new Vector2(5f, 15f);

	public static Vector2 s_BACKSCREEN_MASKBRIGHT_MINMAX = new Vector2(0.6f, 0.8f);

	public static float s_BACKSCREEN_FILTER_TILING_MULTIPLIER = 0.5263158f;

	public static string s_SHADERPARAM_COLOR = "_GlobalColor";

	public static string s_SHADERPARAM_MASKBRIGHT = "_MaskBright";

	public static string s_SHADERPARAM_MAINTEX = "_MainTex";

	public static string s_SHADERPARAM_UVOFFSET_X = "_UV_OffsetX";

	public static string s_SHADERPARAM_UVOFFSET_Y = "_UV_OffsetY";

	public static string s_SHADERNAME_BACKSCREEN = "SIDE-M/Stage/Omni SideM Backscreen";

	public static string s_SHADERNAME_FALLINGPARTICLE_ADDITIVE = "SIDE-M/Effect_Light/Omni SideM Additive +Z";

	public static string s_SHADERNAME_FALLINGPARTICLE_ALPHABLEND = "SIDE-M/Effect_Light/Omni SideM AlphaBlend +Z";

	public static string s_SHADERNAME_EFFECT_ADDITIVE = "SIDE-M/Effect_Light/Omni SideM Additive";

	public static string s_SHADERNAME_EFFECT_ALPHABLEND = "SIDE-M/Effect_Light/Omni SideM AlphaBlend";

	public static string s_SHADERTYPE_STAGE_BASE = "SIDE-M/Stage/";

	public static string s_SHADERTYPE_STAGE_LIGHT = "SIDE-M/Effect_Light/";

	public static string s_SHADERTYPE_STAGE_UVANIM = "SIDE-M/UV Anim/";

	public static int s_OUTRO_RANKMAX = 5;

	public static int s_PERFORMANCE_HEIGHT = 1000;

	/// <summary>
	/// Static fields initialise in textual order, so s_PERFORMANCE_HEIGHT must stay above this
	/// line; placed below it, this would read 0 and put the position at the origin.
	/// </summary>
	public static Vector3 s_PERFORMANCE_POS = new Vector3(0f, (float)s_PERFORMANCE_HEIGHT, 0f);

	/// <summary>
	/// Derived from the perspective far plane: 150 × 0.95 = 142.5, which keeps the board inside the
	/// 150 far clip distance; like the line above, it depends on declaration order.
	/// </summary>
	public static float s_FRUSTUMBOARD_DIST = s_CAMERA_PERS_NEARFAR.y * 0.95f;

	public static int s_FACIALANIMLAYER = 3;

	public static float s_fKIZUNA_CAMERAPERS = 60f;

	public static Vector3 s_vKIZUNA_CAMERAPOS = new Vector3(0f, 0f, -5.5f);

	public static Vector3 s_vKIZUNA_SPRITEPOS_INIT = new Vector3(0f, 0f, 0f);

	public static Vector3 s_vKIZUNA_SPRITESCALE_INIT = new Vector3(6.4f, 6.4f, 1f);

	public static float s_fKIZUNA_POSZ_A = 0f;

	/// <summary>
	/// ComputeKizunaPos gives character B a z base 0.001 further than A.
	/// </summary>
	public static float s_fKIZUNA_POSZ_B = 0.001f;

	public static Vector3 s_vHACKMESHBOUND_SCALE = new Vector3(2f, 4f, 2f);

	/// <summary>
	/// The lifts above the floor are 0.015 for the circle, 0.03 for the circling effect and 0.04
	/// for the shadow, so the three stack in that order. They are methods so that they follow later
	/// changes to s_FLOOR_YHEIGHT.
	/// </summary>
	public static float s_MODELSHADOW_YHEIGHT()
	{
		return s_FLOOR_YHEIGHT + 0.04f;
	}

	public static float s_FLOORCIRCLE_YHEIGHT()
	{
		return s_FLOOR_YHEIGHT + 0.015f;
	}

	public static float s_FLOORCIRCLINGFX_YHEIGHT()
	{
		return s_FLOOR_YHEIGHT + 0.03f;
	}

	/// <summary>
	/// Snaps a time to the nearest whole frame: 1.02 s at 30 fps gives 30.6 frames, which rounds to
	/// 31 and returns 1.0333 s.
	/// </summary>
	public static float DigitalizeTimeByFps(float fRawTime, float fFPS)
	{
		float fRawFrames = fRawTime * fFPS;
		int nFrames = Mathf.RoundToInt(fRawFrames);
		return (float)nFrames / fFPS;
	}

	/// <summary>
	/// Empty pieces are dropped: "a,,b" split on "," gives ["a","b"].
	/// </summary>
	public static string[] SeparateString(string pSrc, string pSeparator)
	{
		return pSrc.Split(new string[1] { pSeparator }, StringSplitOptions.RemoveEmptyEntries);
	}

	public static void SetFontToUIText(UnityEngine.UI.Text pTarget, Font pFont)
	{
		if (pTarget != null)
		{
			pTarget.font = pFont;
		}
	}

	public static void SetStringToUIText(UnityEngine.UI.Text pTarget, string pString)
	{
		if (pTarget != null)
		{
			pTarget.text = pString;
		}
	}

	/// <summary>
	/// Integer halving picks the middle slot: 5 characters give 2, and 4 give 2, the upper of the
	/// two middle slots.
	/// </summary>
	public static int GetCenterCharaId(int sAllCharaNum)
	{
		return sAllCharaNum / 2;
	}

	/// <summary>
	/// SetActive is called only when the state differs; pObj must not be null.
	/// </summary>
	public static void GameObjectSetActive(GameObject pObj, bool bVisible)
	{
		if (pObj.activeSelf != bVisible)
		{
			pObj.SetActive(bVisible);
		}
	}

	/// <summary>
	/// Returns the existing component if one is present and adds one only when none is found, so
	/// repeated calls never stack duplicates.
	/// </summary>
	public static T GameObjectAddComponent<T>(GameObject pObj) where T : Component
	{
		T val = pObj.GetComponent<T>();
		if ((UnityEngine.Object)(object)val == (UnityEngine.Object)null)
		{
			val = pObj.AddComponent<T>();
		}
		return val;
	}

	/// <summary>
	/// With dataPath "/p/Assets", the path "/p/Assets/Tex/a.png" splits into ["Tex/a.png"] and
	/// becomes "Assets/Tex/a.png"; paths outside dataPath come back unchanged.
	/// </summary>
	public static string FixAssetPath(string pFullPath)
	{
		if (pFullPath.Contains(Application.dataPath))
		{
			string[] array = pFullPath.Split(new string[1] { Application.dataPath + "/" }, StringSplitOptions.RemoveEmptyEntries);
			string text = "Assets/" + array[0];
			return text;
		}
		return pFullPath;
	}

	/// <summary>
	/// Goes the other way from FixAssetPath: "Assets/Tex/a.png" becomes dataPath + "/Tex/a.png".
	/// </summary>
	public static string AssetPathToFullPath(string pAssetPath)
	{
		return Application.dataPath + "/" + pAssetPath.Replace("Assets/", string.Empty);
	}

	/// <summary>
	/// "X/Resources/ui/icon" splits to ["X/","ui/icon"] and returns "ui/icon"; "Resources/ui/icon"
	/// loses its empty first piece, leaving ["ui/icon"], and returns that single entry.
	/// </summary>
	public static string FullPathToResourcePath(string pFullPath_noExtension)
	{
		string[] array = pFullPath_noExtension.Split(new string[1] { "Resources/" }, StringSplitOptions.RemoveEmptyEntries);
		if (array.Length > 0)
		{
			if (array.Length > 1)
			{
				return array[1];
			}
			return array[0];
		}
		return pFullPath_noExtension;
	}

	/// <summary>
	/// A depth-first, pre-order walk that appends to the caller's list without clearing it, so the
	/// results of several calls add up.
	/// </summary>
	public static void FindComponentRecursive<T>(Transform pParent, ref List<T> pOutList) where T : UnityEngine.Object
	{
		T component = pParent.GetComponent<T>();
		if ((UnityEngine.Object)component != (UnityEngine.Object)null)
		{
			pOutList.Add(component);
		}
		for (int i = 0; i < pParent.childCount; i++)
		{
			FindComponentRecursive(pParent.GetChild(i), ref pOutList);
		}
	}

	/// <summary>
	/// Depth-first pre-order search; the parent itself can match, the first hit wins, and a null
	/// parent yields null.
	/// </summary>
	private static GameObject _FindRecursive(GameObject pParent, string pSearchName)
	{
		if (pParent != null)
		{
			if (pParent.name == pSearchName)
			{
				return pParent;
			}
			for (int i = 0; i < pParent.transform.childCount; i++)
			{
				GameObject gameObject = pParent.transform.GetChild(i).gameObject;
				GameObject gameObject2 = _FindRecursive(gameObject, pSearchName);
				if (gameObject2 != null)
				{
					return gameObject2;
				}
			}
		}
		return null;
	}

	public static GameObject GameObjectFind(GameObject pParent, string pSearchName)
	{
		GameObject result = _FindRecursive(pParent, pSearchName);
		return result;
	}

	/// <summary>
	/// Puts the command's trigger time in front of the message as "second : &lt;time&gt;" followed
	/// by a newline.
	/// </summary>
	public static string CommandErrorMessage(string pMessage, OlCommandItem pItem)
	{
		string text = "second : " + pItem.fTriggerTime + "\n";
		return text + pMessage;
	}

	private static void _GetAABBFromBounds(Bounds pBound, out Vector3 vOutMin, out Vector3 vOutMax)
	{
		Vector3 center = pBound.center;
		Vector3 extents = pBound.extents;
		vOutMin = center - extents * 0.5f;
		vOutMax = center + extents * 0.5f;
	}

	/// <summary>
	/// Two passes. The first builds one box that encloses every renderer's bounds, using local
	/// bounds for skinned meshes and world bounds for the rest. The second rewrites the local
	/// bounds of every skinned mesh renderer to share that box's centre, with extents of the box
	/// size times the given per-axis scales.
	/// </summary>
	public static void HackMeshBounds(List<Renderer> pRenderList, float fScaleX, float fScaleY, float fScaleZ)
	{
		// Sentinels that any real bounds within ±10000 replace. With an empty list they remain,
		// but the second loop then has nothing to change.
		Vector3 vOutMin = new Vector3(10000f, 10000f, 10000f);
		Vector3 vOutMax = new Vector3(-10000f, -10000f, -10000f);
		for (int i = 0; i < pRenderList.Count; i++)
		{
			SkinnedMeshRenderer component = pRenderList[i].gameObject.GetComponent<SkinnedMeshRenderer>();
			Bounds pBound = ((!(component != null)) ? pRenderList[i].bounds : component.localBounds);
			Vector3 vOutMin2;
			vOutMin2 = new Vector3();
			Vector3 vOutMax2;
			vOutMax2 = new Vector3();
			_GetAABBFromBounds(pBound, out vOutMin2, out vOutMax2);
			if (vOutMin.x > vOutMin2.x)
			{
				vOutMin.x = vOutMin2.x;
			}
			if (vOutMin.y > vOutMin2.y)
			{
				vOutMin.y = vOutMin2.y;
			}
			if (vOutMin.z > vOutMin2.z)
			{
				vOutMin.z = vOutMin2.z;
			}
			if (vOutMax.x < vOutMax2.x)
			{
				vOutMax.x = vOutMax2.x;
			}
			if (vOutMax.y < vOutMax2.y)
			{
				vOutMax.y = vOutMax2.y;
			}
			if (vOutMax.z < vOutMax2.z)
			{
				vOutMax.z = vOutMax2.z;
			}
		}
		// The centre and full size of the merged box, for example a min of (-1,0,-1) and a max of
		// (1,2,1) give centre (0,1,0) and size (2,2,2).
		Vector3 vector = 0.5f * (vOutMin + vOutMax);
		Vector3 vector2 = vOutMax - vOutMin;
		for (int j = 0; j < pRenderList.Count; j++)
		{
			SkinnedMeshRenderer component2 = pRenderList[j].gameObject.GetComponent<SkinnedMeshRenderer>();
			// Renderers without a SkinnedMeshRenderer count toward the merged box but are not
			// rewritten.
			if (!(component2 == null))
			{
				Bounds localBounds = component2.localBounds;
				Vector3 center = localBounds.center;
				Vector3 extents = localBounds.extents;
				center = vector;
				// Extents come from the full size, not half of it, scaled per axis: a size y of 2
				// with fScaleY 4 gives extents.y 8.
				extents.x = vector2.x * fScaleX;
				extents.y = vector2.y * fScaleY;
				extents.z = vector2.z * fScaleZ;
				localBounds.extents = extents;
				localBounds.center = center;
				component2.localBounds = localBounds;
			}
		}
	}

	/// <summary>
	/// Maps '0'–'9' to 0–9 and 'A'–'F' to 10–15 after upper-casing, then weights each digit by a
	/// power of 16: "80" gives 8·16 + 0 = 128.
	/// </summary>
	private static int _HexadecimalToDecimal(string hex)
	{
		hex = hex.ToUpper();
		int length = hex.Length;
		double result = 0.0;
		for (int i = 0; i < length; i++)
		{
			byte digit = (byte)hex[i];
			if (digit >= 48 && digit <= 57)
			{
				digit -= 48;
			}
			else if (digit >= 65 && digit <= 70)
			{
				digit -= 55;
			}
			result += (double)(int)digit * Math.Pow(16.0, length - i - 1);
		}
		return (int)result;
	}

	/// <summary>
	/// Expects RRGGBBAA, with at least 8 hex digits after any '#' is removed. For example
	/// "#FF800040" gives 255, 128, 0 and 64, which become (1, 0.502, 0, 0.251).
	/// </summary>
	public static Color HexStringToColor(string hexColor)
	{
		hexColor = hexColor.Replace("#", string.Empty);
		int num = _HexadecimalToDecimal(hexColor.Substring(0, 2));
		int num2 = _HexadecimalToDecimal(hexColor.Substring(2, 2));
		int num3 = _HexadecimalToDecimal(hexColor.Substring(4, 2));
		int num4 = _HexadecimalToDecimal(hexColor.Substring(6, 2));
		return new Color((float)num / 255f, (float)num2 / 255f, (float)num3 / 255f, (float)num4 / 255f);
	}

	/// <summary>
	/// Each channel is truncated rather than rounded, so 0.5 × 255 = 127.5 becomes 127, written
	/// "7F". The output has no '#' and reads back through HexStringToColor.
	/// </summary>
	public static string ColorToHexString(Color color)
	{
		int num = (int)(color.r * 255f);
		int num2 = (int)(color.g * 255f);
		int num3 = (int)(color.b * 255f);
		int num4 = (int)(color.a * 255f);
		return num.ToString("X2") + num2.ToString("X2") + num3.ToString("X2") + num4.ToString("X2");
	}

	public static Color Vec4ToColor(Vector4 vVec)
	{
		return new Color(vVec.x, vVec.y, vVec.z, vVec.w);
	}

	public static Vector4 ColorToVec4(Color pCol)
	{
		return new Vector4(pCol.r, pCol.g, pCol.b, pCol.a);
	}

	/// <summary>
	/// True when either the renderer or the material is null; false only when both are present.
	/// </summary>
	public static bool CheckNullMaterial(Renderer pRender, Material pMat)
	{
		bool result = false;
		if (pRender != null)
		{
			if (pMat == null)
			{
				result = true;
			}
		}
		else
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Renderers on objects that carry a ParticleSystem are skipped, but their children are still
	/// visited.
	/// </summary>
	private static void _GetRendererRecursive(GameObject pParent, List<Renderer> pInOutResult)
	{
		if (pParent.GetComponent<ParticleSystem>() == null)
		{
			Renderer component = pParent.GetComponent<Renderer>();
			if (component != null)
			{
				pInOutResult.Add(component);
			}
		}
		for (int i = 0; i < pParent.transform.childCount; i++)
		{
			Transform child = pParent.transform.GetChild(i);
			_GetRendererRecursive(child.gameObject, pInOutResult);
		}
	}

	public static List<Renderer> ListUpRendererInsideGameObject(GameObject pParent)
	{
		List<Renderer> list = new List<Renderer>();
		_GetRendererRecursive(pParent, list);
		return list;
	}

	/// <summary>
	/// Same pre-order walk as the renderer search, collecting every OlClothManager including one on
	/// pObj itself.
	/// </summary>
	private static void _GetClothManagerRecurse(GameObject pObj, ref List<OlClothManager> pInOutResult)
	{
		OlClothManager component = pObj.GetComponent<OlClothManager>();
		if (component != null)
		{
			pInOutResult.Add(component);
		}
		Transform transform = pObj.transform;
		for (int i = 0; i < transform.childCount; i++)
		{
			_GetClothManagerRecurse(transform.GetChild(i).gameObject, ref pInOutResult);
		}
	}

	public static List<OlClothManager> CollectClothManagerInsideGameObject(GameObject pParent)
	{
		List<OlClothManager> list = new List<OlClothManager>();
		_GetClothManagerRecurse(pParent, ref list);
		return list;
	}

	/// <summary>
	/// ORs one bit per layer: layers 0 and 4 give 1 | 16 = 17. The &amp; 0x1F keeps the shift
	/// within 0–31, so a name NameToLayer returns -1 for lands on bit 31.
	/// </summary>
	public static int ComputeCameraCullingMask(string[] pLayerNamesToBeShown)
	{
		int num = 0;
		for (int i = 0; i < pLayerNamesToBeShown.Length; i++)
		{
			num |= 1 << (LayerMask.NameToLayer(pLayerNamesToBeShown[i]) & 0x1F);
		}
		return num;
	}

	/// <summary>
	/// With bIsRecursive set, every descendant gets the same layer as well.
	/// </summary>
	public static void GameObjectSetLayer(GameObject pTarget, string pLayerName, bool bIsRecursive)
	{
		pTarget.layer = LayerMask.NameToLayer(pLayerName);
		if (bIsRecursive)
		{
			for (int i = 0; i < pTarget.transform.childCount; i++)
			{
				GameObjectSetLayer(pTarget.transform.GetChild(i).gameObject, pLayerName, true);
			}
		}
	}

	/// <summary>
	/// Renames the clip objects themselves. The first clip with a name keeps it; a later one takes
	/// its own list index as a suffix, so a second "Idle" at index 3 becomes "Idle-_-DUPLICATE(3)".
	/// </summary>
	public static void FixAnimationNameDuplicates(List<AnimationClip> pInOutAllAnimClips)
	{
		List<string> list = new List<string>();
		for (int i = 0; i < pInOutAllAnimClips.Count; i++)
		{
			if (!list.Contains(pInOutAllAnimClips[i].name))
			{
				list.Add(pInOutAllAnimClips[i].name);
				continue;
			}
			string text = pInOutAllAnimClips[i].name + "-_-DUPLICATE(" + i + ")";
			pInOutAllAnimClips[i].name = text;
			list.Add(pInOutAllAnimClips[i].name);
		}
	}

	public static Vector3 ComputeKizunaPos(Vector2 vPosXY, float fZOffset, bool bIsCharaA)
	{
		// A and B get different z bases so their sprites sit at different depths; fZOffset adds on
		// top of either base.
		float num = ((!bIsCharaA) ? s_fKIZUNA_POSZ_B : s_fKIZUNA_POSZ_A);
		return new Vector3(vPosXY.x, vPosXY.y, num + fZOffset);
	}

	/// <summary>
	/// Replaces every clip on the Animation with pTheClip alone, makes it the default clip, and
	/// starts playback if the component plays automatically. Both arguments must be non-null, or
	/// nothing changes.
	/// </summary>
	public static void MergeModelAndClip(Animation pModel, AnimationClip pTheClip)
	{
		if (pModel != null && pTheClip != null)
		{
			pModel.clip = null;
			// Clips are gathered first and removed in a second loop so that RemoveClip does not
			// alter the states being enumerated; the Contains check keeps a clip shared by several
			// states from being removed twice.
			List<AnimationClip> list = new List<AnimationClip>();
			foreach (AnimationState item in pModel)
			{
				if (item.clip != null && !list.Contains(item.clip))
				{
					list.Add(item.clip);
				}
			}
			for (int i = 0; i < list.Count; i++)
			{
				pModel.RemoveClip(list[i]);
			}
			pModel.AddClip(pTheClip, pTheClip.name);
			pModel.clip = pTheClip;
			if (pModel.playAutomatically)
			{
				pModel.Play();
			}
		}
	}

	/// <summary>
	/// Works on a copy, so the original list is left unchanged. Each slot in turn swaps with a
	/// random index anywhere in the list.
	/// </summary>
	public static List<T> ShuffleList<T>(List<T> pOriginList)
	{
		List<T> list = new List<T>();
		for (int i = 0; i < pOriginList.Count; i++)
		{
			list.Add(pOriginList[i]);
		}
		for (int j = 0; j < list.Count; j++)
		{
			// The integer overload of Random.Range excludes its upper bound, so index stays within
			// 0..Count-1.
			int index = UnityEngine.Random.Range(0, list.Count);
			T value = list[j];
			list[j] = list[index];
			list[index] = value;
		}
		return list;
	}

	/// <summary>
	/// For example, 90 frames at the default 60 fps give 1.5 s.
	/// </summary>
	public static float FrameToTime(float fFrame, float fFPS = 60f)
	{
		return fFrame / fFPS;
	}

	/// <summary>
	/// When positions are flipped, ids mirror across the model list: with 5 models, id 0 maps to 4
	/// and id 4 maps to 0.
	/// </summary>
	public static int GetCorrectCharaIdForCommand(int sOriginalId)
	{
		if (OmniLiveManager.IsCharaPosFlipped())
		{
			int count = OmniLiveManager.I.InternalGetModelControllers().Count;
			int num = count - 1 - sOriginalId;
			return num;
		}
		return sOriginalId;
	}

	public static bool IsHardwareSpec_LOW()
	{
		// Both LOW_30 and LOW_60 count as low spec; the FULL modes do not.
		if (OmniLiveManager.GetHardwareSpecMode() == OlDef.eSPEC_MODE.LOW_30 || OmniLiveManager.GetHardwareSpecMode() == OlDef.eSPEC_MODE.LOW_60)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// StringReader.ReadLine splits on \n, \r\n and \r. Blank lines in the middle are kept, and a
	/// trailing newline adds no empty last entry.
	/// </summary>
	public static string[] ReadLinesFromBytes(byte[] pBytes)
	{
		List<string> list = new List<string>();
		string @string = System.Text.Encoding.UTF8.GetString(pBytes);
		System.IO.StringReader stringReader = new System.IO.StringReader(@string);
		string item = stringReader.ReadLine();
		while (item != null)
		{
			list.Add(item);
			item = stringReader.ReadLine();
		}
		return list.ToArray();
	}

	/// <summary>
	/// Each pass searches from just past the last hit and stops once a pass adds nothing. The
	/// indices come out in ascending order, and an empty or valid path gives an empty list.
	/// </summary>
	public static List<int> SearchIllegalCharsInPath(string pPath)
	{
		List<int> list = new List<int>();
		int num = -1;
		int num2 = 0;
		while (num != list.Count)
		{
			num = list.Count;
			int num3 = pPath.IndexOfAny(System.IO.Path.GetInvalidPathChars(), num2);
			if (num3 >= 0)
			{
				num2 = num3 + 1;
				list.Add(num3);
			}
		}
		return list;
	}

	public static void FixIllegalCharsInPath(ref string pPath)
	{
		List<int> list = SearchIllegalCharsInPath(pPath);
		// Removing from the highest index down keeps the lower indices pointing at the same
		// characters: for hits at 1 and 3, index 3 goes first and 1 is still valid.
		for (int num = list.Count - 1; num >= 0; num--)
		{
			pPath = pPath.Remove(list[num], 1);
		}
	}
}
