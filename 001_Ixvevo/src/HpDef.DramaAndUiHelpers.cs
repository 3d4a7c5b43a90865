/*
 * Static helpers on HpDef: looking up drama ids in the master data by quest, marathon, cycle or
 * character, plus dialog, UI-placement, transform, random and marathon-event utilities. The drama
 * lookups turn two enums into the type and eventType strings stored on each HpMasterDrama, then
 * filter HpMasterManager.GetMasterDramas() by those strings and by eventId. The marathon and cycle
 * collectors call CheckIfQuestHasDrama first, then FindDramaIdByQuestId for the before and after
 * drama of each quest. Dialog helpers set texts and buttons on static dialog classes before
 * HpUIManager.ReqDialog opens the window. Marathon checks compare cached event timestamps with the
 * client clock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public partial class HpDef
{
	public static bool HasNetworkConnection()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	/// <summary>
	/// Maps a drama slot to the string compared against HpMasterDrama.type; any other enum value
	/// yields string.Empty, so a lookup with it compares type against an empty string.
	/// </summary>
	public static string ConvertCharagekiTypeToString(HpDef.eCHARAGEKI eCharageki)
	{
		if (eCharageki == HpDef.eCHARAGEKI.MAIN_QUEST_BEFORE)
		{
			return "Drama::Main::Quest::Before";
		}
		if (eCharageki == HpDef.eCHARAGEKI.MAIN_QUEST_AFTER)
		{
			return "Drama::Main::Quest::After";
		}
		if (eCharageki == HpDef.eCHARAGEKI.MARATHON_QUEST_BEFORE)
		{
			return "Drama::Marathon::Quest::Before";
		}
		if (eCharageki == HpDef.eCHARAGEKI.MARATHON_QUEST_AFTER)
		{
			return "Drama::Marathon::Quest::After";
		}
		if (eCharageki == HpDef.eCHARAGEKI.CYCLE_QUEST_BEFORE)
		{
			return "Drama::Cycle::Quest::Before";
		}
		if (eCharageki == HpDef.eCHARAGEKI.CYCLE_QUEST_AFTER)
		{
			return "Drama::Cycle::Quest::After";
		}
		if (eCharageki == HpDef.eCHARAGEKI.LOGIN_EVENT)
		{
			return "Drama::LoginEvent";
		}
		if (eCharageki == HpDef.eCHARAGEKI.ITEM_EVENT)
		{
			return "Drama::ItemEvent";
		}
		if (eCharageki == HpDef.eCHARAGEKI.NORMAL_DRAMA)
		{
			return "Drama::NormalEvent";
		}
		return string.Empty;
	}

	/// <summary>
	/// Maps an event category to the string compared against HpMasterDrama.eventType; values not
	/// listed yield string.Empty.
	/// </summary>
	public static string ConvertCharagekiEventTypeToString(HpDef.eCHARAGEKI_EVENT eEvent)
	{
		if (eEvent == HpDef.eCHARAGEKI_EVENT.MAIN_QUEST)
		{
			return "Main::Quest";
		}
		if (eEvent == HpDef.eCHARAGEKI_EVENT.MARATHON_QUEST)
		{
			return "Marathon::Quest";
		}
		if (eEvent == HpDef.eCHARAGEKI_EVENT.CYCLE_QUEST)
		{
			return "Cycle::Quest";
		}
		if (eEvent == HpDef.eCHARAGEKI_EVENT.CHARACTER_TRUST)
		{
			return "Character::Trust::Event::Drama";
		}
		if (eEvent == HpDef.eCHARAGEKI_EVENT.LOGIN_EVENT)
		{
			return "LoginDramaEvent";
		}
		if (eEvent == HpDef.eCHARAGEKI_EVENT.ITEM_EVENT)
		{
			return "ItemDramaEvent";
		}
		return string.Empty;
	}

	/// <summary>
	/// Derives the event category from the slot: both MARATHON values map to MARATHON_QUEST, both
	/// CYCLE values map to CYCLE_QUEST, and every other slot (including LOGIN_EVENT, ITEM_EVENT and
	/// NORMAL_DRAMA) keeps MAIN_QUEST. For example, CYCLE_QUEST_AFTER with quest 12 searches
	/// eventType "Cycle::Quest", type "Drama::Cycle::Quest::After" and eventId 12.
	/// </summary>
	public static int FindDramaIdByQuestId(HpDef.eCHARAGEKI eCharageki, int sQuestId, int sDefault = -1)
	{
		HpDef.eCHARAGEKI_EVENT eEvent = HpDef.eCHARAGEKI_EVENT.MAIN_QUEST;
		if (eCharageki == HpDef.eCHARAGEKI.MARATHON_QUEST_BEFORE || eCharageki == HpDef.eCHARAGEKI.MARATHON_QUEST_AFTER)
		{
			eEvent = HpDef.eCHARAGEKI_EVENT.MARATHON_QUEST;
		}
		else if (eCharageki == HpDef.eCHARAGEKI.CYCLE_QUEST_BEFORE || eCharageki == HpDef.eCHARAGEKI.CYCLE_QUEST_AFTER)
		{
			eEvent = HpDef.eCHARAGEKI_EVENT.CYCLE_QUEST;
		}
		return HpDef.FindDramaIdByQuestId(eEvent, eCharageki, sQuestId, sDefault);
	}

	public static int FindDramaIdByQuestId(HpDef.eCHARAGEKI_EVENT eEvent, HpDef.eCHARAGEKI eCharageki, int sQuestId, int sDefault = -1)
	{
		string pEventType = HpDef.ConvertCharagekiEventTypeToString(eEvent);
		string pType = HpDef.ConvertCharagekiTypeToString(eCharageki);
		// Filters by eventType, then by type, then takes the first entry whose eventId matches;
		// with several matches, the dictionary's enumeration order decides which one wins.
		KeyValuePair<int, HpMasterDrama> keyValuePair = (from drama in from drama in HpMasterManager.GetMasterDramas()
		where drama.Value.eventType == pEventType
		select drama
		where drama.Value.type == pType
		select drama).FirstOrDefault((KeyValuePair<int, HpMasterDrama> drama) => drama.Value.eventId == sQuestId);
		// FirstOrDefault on a KeyValuePair returns a default pair whose Key is 0 and Value is
		// null, so the test uses Value; testing Key would mistake "not found" for drama id 0.
		if (keyValuePair.Value == null)
		{
			return sDefault;
		}
		return keyValuePair.Key;
	}

	public static bool TryCreateCharagekiParamByQuestId(HpDef.eCHARAGEKI eCharageki, int sQuestId, out HpCharagekiInputParam pCharagekiParam)
	{
		// -1 is the not-found sentinel passed as the default, so a drama whose key really is -1
		// would be treated as absent.
		int noDramaId = -1;
		int dramaId = HpDef.FindDramaIdByQuestId(eCharageki, sQuestId, noDramaId);
		if (dramaId != noDramaId)
		{
			HpCharagekiInputParam hpCharagekiInputParam = new HpCharagekiInputParam();
			hpCharagekiInputParam.charagekiType = HpScreenCharageki.eCHARAGEKITYPE.DRAMA_ID;
			hpCharagekiInputParam.characterId = -1;
			hpCharagekiInputParam.dramaId = dramaId;
			hpCharagekiInputParam.nextScreen = HpDef.eSCREENPATHTYPE.PRODUCE_SELECT;
			// Reads voice availability from GetMasterData<HpMasterDrama>() indexed by the id found
			// in GetMasterDramas(); the id must also be present in this collection.
			hpCharagekiInputParam.hasVoice = HpMasterManager.GetMasterData<HpMasterDrama>()[dramaId].HasVoice();
			hpCharagekiInputParam.disableSkipButton = false;
			hpCharagekiInputParam.checkIsNew = true;
			hpCharagekiInputParam.breaktimeInfo = null;
			pCharagekiParam = hpCharagekiInputParam;
		}
		else
		{
			pCharagekiParam = null;
		}
		// Returns true exactly when a param was built; on false the out value is null.
		return pCharagekiParam != null;
	}

	/// <summary>
	/// Matches only eventType and eventId, not the before/after type, so true means at least one
	/// drama of that category refers to the quest.
	/// </summary>
	public static bool CheckIfQuestHasDrama(int questId, HpDef.eCHARAGEKI_EVENT eCharagekiEvent = HpDef.eCHARAGEKI_EVENT.MAIN_QUEST)
	{
		string eventType = HpDef.ConvertCharagekiEventTypeToString(eCharagekiEvent);
		HpMasterDrama value = (from drama in HpMasterManager.GetMasterDramas()
		where drama.Value.eventType == eventType
		select drama).FirstOrDefault((KeyValuePair<int, HpMasterDrama> drama) => drama.Value.eventId == questId).Value;
		return value != null;
	}

	public static Dictionary<int, HpMasterDrama> FindDramaByCharacterId(int characterId)
	{
		string eventType = HpDef.ConvertCharagekiEventTypeToString(HpDef.eCHARAGEKI_EVENT.CHARACTER_TRUST);
		// Collects the keyId of every trust event for the character; the dramas are then matched
		// on eventId against these ids.
		List<int> eventIds = (from te in HpMasterManager.GetMasterDataCharacterTrustEvent().Values
		where te.characterId == characterId
		select (int)te.keyId).ToList<int>();
		// Builds a new dictionary keyed by drama id; it is empty when the character has no trust
		// events or none of them has a drama.
		return (from drama in HpMasterManager.GetMasterDramas()
		where drama.Value.eventType == eventType && eventIds.Contains(drama.Value.eventId)
		select drama).ToDictionary((KeyValuePair<int, HpMasterDrama> kvp) => kvp.Key, (KeyValuePair<int, HpMasterDrama> kvp) => kvp.Value);
	}

	/// <summary>
	/// Returns drama ids in quest order, with each quest's before drama ahead of its after drama,
	/// for example quests 5 and 6 giving [before5, after5, before6, after6] when all exist.
	/// </summary>
	public static List<int> FindDramaIdsByMarathonId(int marathonId)
	{
		List<int> questIds = (from q in HpMasterManager.GetMasterData<HpMasterMarathonQuest>().Values
		where q.marathonId == marathonId
		select (int)q.keyId).ToList<int>();
		List<int> dramaIds = new List<int>();
		foreach (int current in questIds)
		{
			if (HpDef.CheckIfQuestHasDrama(current, HpDef.eCHARAGEKI_EVENT.MARATHON_QUEST))
			{
				int beforeDramaId = HpDef.FindDramaIdByQuestId(HpDef.eCHARAGEKI.MARATHON_QUEST_BEFORE, current, -1);
				// Only positive ids are added, which drops the -1 not-found result and any id of 0
				// or below.
				if (beforeDramaId > 0)
				{
					dramaIds.Add(beforeDramaId);
				}
				int afterDramaId = HpDef.FindDramaIdByQuestId(HpDef.eCHARAGEKI.MARATHON_QUEST_AFTER, current, -1);
				if (afterDramaId > 0)
				{
					dramaIds.Add(afterDramaId);
				}
			}
		}
		return dramaIds;
	}

	/// <summary>
	/// Same flow as FindDramaIdsByMarathonId, over cycle quests and the CYCLE before/after slots.
	/// </summary>
	public static List<int> FindDramaIdsByCycleId(int cycleId)
	{
		List<int> questIds = (from q in HpMasterManager.GetMasterData<HpMasterCycleQuest>().Values
		where q.cycleId == cycleId
		select (int)q.keyId).ToList<int>();
		List<int> dramaIds = new List<int>();
		foreach (int current in questIds)
		{
			if (HpDef.CheckIfQuestHasDrama(current, HpDef.eCHARAGEKI_EVENT.CYCLE_QUEST))
			{
				int beforeDramaId = HpDef.FindDramaIdByQuestId(HpDef.eCHARAGEKI.CYCLE_QUEST_BEFORE, current, -1);
				if (beforeDramaId > 0)
				{
					dramaIds.Add(beforeDramaId);
				}
				int afterDramaId = HpDef.FindDramaIdByQuestId(HpDef.eCHARAGEKI.CYCLE_QUEST_AFTER, current, -1);
				if (afterDramaId > 0)
				{
					dramaIds.Add(afterDramaId);
				}
			}
		}
		return dramaIds;
	}

	public static HpMasterLive FindMasterLiveBySongId(int sMasterSongId)
	{
		// Returns the first live whose songId matches, or the type's default when none does.
		HpMasterLive hpMasterLive = HpMasterManager.GetMasterLives().Values.FirstOrDefault((HpMasterLive pLive) => pLive.songId == sMasterSongId);
		return hpMasterLive;
	}

	/// <summary>
	/// Removes the file at OrDef.GetSerializePath(), if one exists there.
	/// </summary>
	public static void DeleteLivePlayingData()
	{
		string serializePath = OrDef.GetSerializePath();
		if (File.Exists(serializePath))
		{
			File.Delete(serializePath);
		}
	}

	public static void ShowGameQuitDialog()
	{
		// Texts and both buttons are set on the static dialog classes before ReqDialog is called:
		// Cancel only closes the dialog, and OK quits the application.
		HpDialogMessageWindow.SetTexts(HpDef.c_EXIT_DIALOG_TITLE, HpDef.c_EXIT_DIALOG_MESSAGE);
		HpDialogCommonWindowBase.AddButton(false, HpDef.c_COMMON_DIALOG_CANCEL, delegate
		{
			HpDialogCommonWindowBase.Close();
		});
		HpDialogCommonWindowBase.AddButton(true, HpDef.c_COMMON_DIALOG_OK, delegate
		{
			Application.Quit();
		});
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS, null, true);
	}

	public static void ShowOpenAppStoreDialog(string pBody, bool bFreeze = false)
	{
		// With bFreeze, the back-key handler is replaced by an empty delegate, so pressing back
		// runs nothing through it.
		if (bFreeze)
		{
			HpDialogCommonWindowBase.SetOnPressBackKey(delegate
			{
			});
		}
		HpDialogErrorMessageWindow.SetTexts(pBody);
		HpDialogCommonWindowBase.AddButton(true, "system/go_to_store", new Action(UniStoreOpener.Open));
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW, null, true);
	}

	/// <summary>
	/// Count() walks the whole sequence unless it is a collection, so a large lazy sequence is
	/// fully enumerated just to test emptiness.
	/// </summary>
	public static bool IsNullOrEmpty<T>(IEnumerable<T> pEnumerable)
	{
		return pEnumerable == null || pEnumerable.Count<T>() == 0;
	}

	/// <summary>
	/// True only for a non-null sequence with exactly one element; null gives false, as do zero or
	/// two or more elements.
	/// </summary>
	public static bool IsOnlyOne<T>(IEnumerable<T> pEnumerable)
	{
		return pEnumerable != null && pEnumerable.Count<T>() == 1;
	}

	/// <summary>
	/// Wraps a typed callback as Action&lt;object&gt;; a null callback stays null. The cast inside
	/// throws when the object isn't a T.
	/// </summary>
	public static Action<object> ConvertAction<T>(Action<T> myActionT)
	{
		if (myActionT == null)
		{
			return null;
		}
		return delegate(object o)
		{
			myActionT((T)((object)o));
		};
	}

	/// <summary>
	/// The dictionary is cast with 'as', so any IDictionary that isn't a Dictionary&lt;int, T&gt;
	/// reaches the callback as null.
	/// </summary>
	public static Action<IDictionary> ConvertCallbackActionType<T>(Action<Dictionary<int, T>> pCallbackAction)
	{
		return (IDictionary pDictionary) => pCallbackAction(pDictionary as Dictionary<int, T>);
	}

	/// <summary>
	/// Writes into pOriginalDic and returns it, creating a new dictionary only when it is null;
	/// keys from pAdditionalDic overwrite existing ones. For example, {1:a} merged with {1:b, 2:c}
	/// becomes {1:b, 2:c}.
	/// </summary>
	public static Dictionary<TKey, TValue> MergeDictionary<TKey, TValue>(Dictionary<TKey, TValue> pOriginalDic, Dictionary<TKey, TValue> pAdditionalDic, bool bChekcOverwrite = false)
	{
		if (pOriginalDic == null)
		{
			pOriginalDic = new Dictionary<TKey, TValue>();
		}
		if (pAdditionalDic == null)
		{
			return pOriginalDic;
		}
		foreach (KeyValuePair<TKey, TValue> current in pAdditionalDic)
		{
			pOriginalDic[current.Key] = current.Value;
		}
		return pOriginalDic;
	}

	/// <summary>
	/// Appends to any given builder with no separator before the first pair; pairs are joined by
	/// "\n" with no trailing newline. For example, {1:"x", 2:"y"} adds "Key : 1, Value : x\nKey :
	/// 2, Value : y".
	/// </summary>
	public static StringBuilder CreateLogText<TKey, TValue>(Dictionary<TKey, TValue> pDic, StringBuilder pTextBuilder = null)
	{
		if (pTextBuilder == null)
		{
			pTextBuilder = new StringBuilder();
		}
		if (pDic == null)
		{
			return pTextBuilder;
		}
		bool flag = true;
		foreach (KeyValuePair<TKey, TValue> current in pDic)
		{
			if (flag)
			{
				flag = false;
			}
			else
			{
				pTextBuilder.Append("\n");
			}
			pTextBuilder.Append("Key : ");
			pTextBuilder.Append(current.Key.ToString());
			pTextBuilder.Append(", Value : ");
			pTextBuilder.Append(current.Value.ToString());
		}
		return pTextBuilder;
	}

	/// <summary>
	/// Parses each pair of hex digits as one byte, for example "0aFF" giving {0x0A, 0xFF}; the
	/// length must be even, or Substring throws on the last single character.
	/// </summary>
	public static byte[] ConvertHexStringToByteArray(string strToConvert)
	{
		byte[] array = new byte[strToConvert.Length / 2];
		for (int i = 0; i < strToConvert.Length; i += 2)
		{
			array[i / 2] = Convert.ToByte(strToConvert.Substring(i, 2), 16);
		}
		return array;
	}

	public static string GetScreenPath(HpDef.eSCREENPATHTYPE eScreenPathType)
	{
		return HpDef.s_ScreenPathMap[eScreenPathType];
	}

	public static string GetDialogPath(HpDef.eDIALOGPATHTYPE eDialogPathType)
	{
		return HpDef.s_DialogPathMap[eDialogPathType];
	}

	/// <summary>
	/// Reverse lookup by linear search over the path map. When no path matches, the enum's default
	/// (zero) value comes back, which can't be told apart from a real entry with that value.
	/// </summary>
	public static HpDef.eSCREENPATHTYPE GetScreenPassType(string pScreenPass)
	{
		return (from x in HpDef.s_ScreenPathMap
		where x.Value == pScreenPass
		select x).FirstOrDefault<KeyValuePair<HpDef.eSCREENPATHTYPE, string>>().Key;
	}

	/// <summary>
	/// Same reverse lookup over the dialog map, with the same zero-value result when nothing
	/// matches.
	/// </summary>
	public static HpDef.eDIALOGPATHTYPE GetDialogPassType(string pDialogPass)
	{
		return (from x in HpDef.s_DialogPathMap
		where x.Value == pDialogPass
		select x).FirstOrDefault<KeyValuePair<HpDef.eDIALOGPATHTYPE, string>>().Key;
	}

	/// <summary>
	/// Strips every "(Clone)" occurrence, the suffix Unity appends to the names of instantiated
	/// objects.
	/// </summary>
	public static string FixCloneName(string nameClone)
	{
		return nameClone.Replace("(Clone)", string.Empty);
	}

	/// <summary>
	/// Searches only the direct children of the manager's rootPrefab for the canvas name; the
	/// result is null when the manager is absent or no child matches.
	/// </summary>
	public static GameObject CharagekiGetCanvasObject(Ixvevo.CommonDef.eBASEID eCharagekiBaseId)
	{
		if (Ixvevo.CharagekiManager.I != null)
		{
			GameObject rootPrefab = Ixvevo.CharagekiManager.I.rootPrefab;
			string canvasName = Ixvevo.CommonDef.GetCanvasName(eCharagekiBaseId);
			for (int i = 0; i < rootPrefab.transform.childCount; i++)
			{
				Transform child = rootPrefab.transform.GetChild(i);
				if (child.name == canvasName)
				{
					return child.gameObject;
				}
			}
			return null;
		}
		return null;
	}

	public static Vector3 ConvertPos2DinUISpaceToPos3D(Vector3 vPos2DGlobal)
	{
		Vector3 vector = new Vector3();
		// Converts the UI position to a viewport point through the UI canvas camera; its z is the
		// distance from that camera.
		vector = HpUIManager.GetMainCanvas().worldCamera.WorldToViewportPoint(vPos2DGlobal);
		Camera main = Camera.main;
		// Uses the game's own main camera when HpGameSuperior exists, otherwise falls back to
		// Camera.main.
		if (HpGameSuperior.I != null)
		{
			main = HpGameSuperior.I.mainCamera;
		}
		// ViewportToWorldPoint treats z as the distance from the camera, so the 3D point lies as
		// far from the 3D camera as the UI point was from the UI camera.
		vector = main.ViewportToWorldPoint(vector);
		return vector;
	}

	public static void SetObject3Dinto2DUISpace(GameObject pObj3D, Vector3 vPos2DGlobal, float fScale = 1f)
	{
		Vector3 position = HpDef.ConvertPos2DinUISpaceToPos3D(vPos2DGlobal);
		pObj3D.transform.position = position;
		// Multiplies the current local scale rather than setting it, so repeated calls compound; a
		// factor of exactly 1 leaves the scale alone.
		if (fScale != 1f)
		{
			Vector3 localScale = pObj3D.transform.localScale;
			pObj3D.transform.localScale = localScale * fScale;
		}
	}

	public static Vector3 ConvertMousePositionIntoCameraSpace(Camera theCamera)
	{
		Vector3 position = theCamera.transform.position;
		Vector3 mousePosition = Input.mousePosition;
		// The screen point's z is the depth from the camera. Using minus the camera's z places the
		// point on the z=0 plane when the camera sits on negative z and looks along +z: a camera
		// at z=-10 gives depth 10.
		mousePosition.z = -position.z;
		mousePosition = theCamera.ScreenToWorldPoint(mousePosition);
		Vector3 vector = theCamera.WorldToViewportPoint(mousePosition);
		Vector3 result = theCamera.ViewportToWorldPoint(vector);
		return result;
	}

	/// <summary>
	/// Applies the layer to the object and, when isRecursive is set, to its whole subtree.
	/// </summary>
	public static void SetGameObjectLayer(GameObject pObj, string pLayerName, bool isRecursive = true)
	{
		if (pObj != null)
		{
			pObj.layer = LayerMask.NameToLayer(pLayerName);
		}
		if (isRecursive)
		{
			for (int i = 0; i < pObj.transform.childCount; i++)
			{
				HpDef.SetGameObjectLayer(pObj.transform.GetChild(i).gameObject, pLayerName, true);
			}
		}
	}

	public static void SetGameObjectSortingLayer(GameObject pObj, string pSortingLayerName, bool isRecursive = true)
	{
		// Only objects that carry a Renderer are changed; others are passed through to reach their
		// children.
		Renderer component = pObj.GetComponent<Renderer>();
		if (component != null)
		{
			component.sortingLayerName = pSortingLayerName;
		}
		if (isRecursive)
		{
			for (int i = 0; i < pObj.transform.childCount; i++)
			{
				HpDef.SetGameObjectSortingLayer(pObj.transform.GetChild(i).gameObject, pSortingLayerName, true);
			}
		}
	}

	/// <summary>
	/// Multiplies every object's local scale by 0.65 down the tree. Child scales are relative to
	/// their parents, so a direct child ends up at about 0.65 × 0.65 ≈ 0.42 of its former world
	/// scale; repeated calls compound.
	/// </summary>
	public static void SetGameObjectScaleInCharageki(GameObject pObj, bool isRecursive = true)
	{
		if (pObj != null)
		{
			Vector3 localScale = pObj.transform.localScale;
			localScale *= 0.65f;
			pObj.transform.localScale = localScale;
		}
		if (isRecursive)
		{
			for (int i = 0; i < pObj.transform.childCount; i++)
			{
				HpDef.SetGameObjectScaleInCharageki(pObj.transform.GetChild(i).gameObject, true);
			}
		}
	}

	public static int[] ShuffleIntArray(int[] pArray)
	{
		// Shuffles a copy, so the input array is left untouched.
		int[] array = new int[pArray.Length];
		for (int i = 0; i < pArray.Length; i++)
		{
			array[i] = pArray[i];
		}
		int length = array.Length;
		for (int j = 0; j < array.Length; j++)
		{
			// Fisher–Yates step: Random.Range(int, int) excludes its maximum, so the swap index
			// falls in [j, length-1]. For length 3 and j=0 it is 0, 1 or 2.
			int swapIndex = j + UnityEngine.Random.Range(0, length - j);
			int swapped = array[swapIndex];
			array[swapIndex] = array[j];
			array[j] = swapped;
		}
		return array;
	}

	public static void GetAABBMinMaxFromRect(RectTransform pRect, out Vector3 vOutMin, out Vector3 vOutMax)
	{
		vOutMin = new Vector3();
		vOutMax = new Vector3();
		Vector3[] array = new Vector3[4];
		// GetWorldCorners fills the four world-space corners; taking the componentwise min and max
		// yields a box that encloses the rect even when it is rotated.
		pRect.GetWorldCorners(array);
		vOutMin = array[0];
		vOutMax = array[0];
		for (int i = 0; i < 4; i++)
		{
			if (array[i].x < vOutMin.x)
			{
				vOutMin.x = array[i].x;
			}
			if (array[i].y < vOutMin.y)
			{
				vOutMin.y = array[i].y;
			}
			if (array[i].z < vOutMin.z)
			{
				vOutMin.z = array[i].z;
			}
			if (array[i].x > vOutMax.x)
			{
				vOutMax.x = array[i].x;
			}
			if (array[i].y > vOutMax.y)
			{
				vOutMax.y = array[i].y;
			}
			if (array[i].z > vOutMax.z)
			{
				vOutMax.z = array[i].z;
			}
		}
	}

	/// <summary>
	/// Builds count-up data from the values before a live to the values after it: the "from" values
	/// are read from HpUserData at call time, and the "to" values come from the live-ending
	/// response. If HpUserData already holds the post-live values, from equals to and nothing
	/// counts up.
	/// </summary>
	public static HpRhythmResultExpParams CreateExpParams(HpResponseLiveEnding pLiveEndingData, HpUserDeck pUserDeck)
	{
		if (pLiveEndingData == null)
		{
			return null;
		}
		HpRhythmResultExpParams hpRhythmResultExpParams = new HpRhythmResultExpParams();
		float num = 1f;
		int exp = HpUserData.GetUserDataCommon().exp;
		int exp2 = pLiveEndingData.user.exp;
		hpRhythmResultExpParams.pProducerExpCounter = new HpCountUpLvAndExp<HpMasterLevel>(exp, exp2, num);
		hpRhythmResultExpParams.pProducerPointCounter = new HpFromToValue();
		hpRhythmResultExpParams.pProducerPointCounter.sFrom = HpUserData.GetUserDataCommon().producePoint;
		hpRhythmResultExpParams.pProducerPointCounter.sTo = pLiveEndingData.user.producePoint;
		hpRhythmResultExpParams.pProducerPointCounter.sNow = HpUserData.GetUserDataCommon().producePoint;
		hpRhythmResultExpParams.pProducerPointCounter.fDuration = num;
		// Reset is called only after sFrom, sTo, sNow and fDuration are all set, and every counter
		// uses the same 1f duration.
		hpRhythmResultExpParams.pProducerPointCounter.Reset();
		hpRhythmResultExpParams.pIdolExpCounterList = new List<HpCountUpLvAndExp<HpMasterCardLevel>>();
		hpRhythmResultExpParams.pIdolFansCounterList = new List<HpFromToValue>();
		HpUserCard[] cards = pUserDeck.GetCards();
		for (int i = 0; i < cards.Length; i++)
		{
			HpUserCard pUserCard = cards[i];
			// Assumes each deck card and its character appear in the response; Find returns null
			// otherwise, and reading exp or fansCount from that null throws.
			HpResponseCard hpResponseCard = pLiveEndingData.user.cards.Find((HpResponseCard pCard) => pCard.cardId == pUserCard.cardId);
			int exp3 = pUserCard.exp;
			int exp4 = hpResponseCard.exp;
			int rarity = pUserCard.GetMasterCard().rarity;
			int lvMax = pUserCard.CalculateMaxLevel();
			HpLvAndExp<HpMasterCardLevel> pLvAndExp = new HpLvAndExp<HpMasterCardLevel>(exp3, rarity, lvMax);
			// Both lists follow deck card order, so index i in the exp list and in the fans list
			// refers to the same card.
			hpRhythmResultExpParams.pIdolExpCounterList.Add(new HpCountUpLvAndExp<HpMasterCardLevel>(pLvAndExp, exp4, num));
			HpUserCharacter pUserChara = pUserCard.GetUserCharacter();
			HpResponseCharacter hpResponseCharacter = pLiveEndingData.user.characters.Find((HpResponseCharacter pChara) => pChara.characterId == pUserChara.characterId);
			HpFromToValue hpFromToValue = new HpFromToValue();
			hpFromToValue.sFrom = pUserChara.fansCount;
			hpFromToValue.sNow = pUserChara.fansCount;
			hpFromToValue.sTo = hpResponseCharacter.fansCount;
			hpFromToValue.fDuration = num;
			hpFromToValue.Reset();
			hpRhythmResultExpParams.pIdolFansCounterList.Add(hpFromToValue);
		}
		return hpRhythmResultExpParams;
	}

	public static void SortTransformOrderByZPosLocal(List<Transform> pTransformToSort, bool bDescending)
	{
		// Exchange sort by local z. The pivot z is taken again from the element swapped into slot
		// i, so each pass leaves the smallest (descending) or largest z at slot i.
		for (int i = 0; i < pTransformToSort.Count - 1; i++)
		{
			Vector3 localPosition = pTransformToSort[i].localPosition;
			for (int j = i + 1; j < pTransformToSort.Count; j++)
			{
				Vector3 localPosition2 = pTransformToSort[j].localPosition;
				if (bDescending)
				{
					if (localPosition.z > localPosition2.z)
					{
						Transform item = pTransformToSort[i];
						pTransformToSort[i] = pTransformToSort[j];
						pTransformToSort[j] = item;
						localPosition = localPosition2;
					}
				}
				else if (localPosition.z < localPosition2.z)
				{
					Transform item2 = pTransformToSort[i];
					pTransformToSort[i] = pTransformToSort[j];
					pTransformToSort[j] = item2;
					localPosition = localPosition2;
				}
			}
		}
		if (pTransformToSort.Count > 0)
		{
			// Moving elements to first sibling from last to first leaves the list's order at the
			// front of the sibling order: [A, B, C] ends as A, B, C.
			for (int k = pTransformToSort.Count - 1; k >= 0; k--)
			{
				pTransformToSort[k].SetAsFirstSibling();
			}
		}
	}

	/// <summary>
	/// Rolls 0 to 9999 and hits when the roll reaches (1 - percent) × 10000. For 0.25 the threshold
	/// is 7500, so 2500 of 10000 rolls hit; 0 never hits, 1 always hits, and the resolution is
	/// 0.01%.
	/// </summary>
	public static bool CheckHitByPercentage(float fPercent)
	{
		float percent = Mathf.Clamp(fPercent, 0f, 1f);
		int rollRange = 10000;
		int roll = UnityEngine.Random.Range(0, rollRange);
		float threshold = (1f - percent) * rollRange;
		return roll >= (int)threshold;
	}

	/// <summary>
	/// Open on the half-open range [startAt, openCloseEndAt) of the client clock; a marathon
	/// missing from the cache counts as closed.
	/// </summary>
	public static bool CheckAccessibleMarathonEvent(int sMarathonsId)
	{
		HpResponseMarathonData hpResponseMarathonData = HpAPICacheData.GetMarathonCache().SearchMarathonData(sMarathonsId);
		if (hpResponseMarathonData == null)
		{
			return false;
		}
		long currentClientTime = HpDef.GetCurrentClientTime();
		long startAt = hpResponseMarathonData.startAt;
		long openCloseEndAt = hpResponseMarathonData.openCloseEndAt;
		return currentClientTime >= startAt && currentClientTime < openCloseEndAt;
	}

	/// <summary>
	/// Same check as CheckAccessibleMarathonEvent, but it ends at endAt instead of openCloseEndAt.
	/// </summary>
	public static bool CheckHoldingMarathonEvent(int sMarathonId)
	{
		HpResponseMarathonData hpResponseMarathonData = HpAPICacheData.GetMarathonCache().SearchMarathonData(sMarathonId);
		if (hpResponseMarathonData == null)
		{
			return false;
		}
		long currentClientTime = HpDef.GetCurrentClientTime();
		long startAt = hpResponseMarathonData.startAt;
		long endAt = hpResponseMarathonData.endAt;
		return currentClientTime >= startAt && currentClientTime < endAt;
	}

	/// <summary>
	/// Zero or negative end times mean there is no expiry and yield an empty string; otherwise the
	/// formatted local date fills the localized format's {0}.
	/// </summary>
	public static string CreateItemExpirationDateString(long lEndAt)
	{
		if (0L >= lEndAt)
		{
			return string.Empty;
		}
		string text = HpDef.FormatDateToString(HpDef.ConvertUnixTimeToLocalTime(lEndAt), HpDef.s_DATE_FORMAT_DETAIL);
		return string.Format(HpLocalizeManager.GetMessage("common/expiration_date_format").message, text);
	}

	/// <summary>
	/// Checks every currently held marathon. Each match assigns num instead of adding to it, so the
	/// result comes from the last held marathon that lists this card, or 0 when none does.
	/// </summary>
	public static int GetAllMarathonSpecial(HpUserCard pUserCard)
	{
		List<HpResponseMarathonData> pMarathonDatas = HpAPICacheData.GetMarathonCache().FindHoldingMarathonData();
		Dictionary<int, HpMasterMarathonSpecialCards> masterDataMarathonSpecialCards = HpMasterManager.GetMasterDataMarathonSpecialCards();
		int num = 0;
		for (int i = 0; i < pMarathonDatas.Count; i++)
		{
			// The lambda reads i while FirstOrDefault runs inside the same loop pass, so it always
			// sees that pass's marathon.
			HpMasterMarathonSpecialCards hpMasterMarathonSpecialCards = masterDataMarathonSpecialCards.Values.FirstOrDefault((HpMasterMarathonSpecialCards pData) => pData.marathonId == pMarathonDatas[i].id && pData.cardId == pUserCard.cardId);
			if (hpMasterMarathonSpecialCards != null)
			{
				num = hpMasterMarathonSpecialCards.additionalPercent;
				// The limit-break bonus for the entry's setId is added only when the card has been
				// limit-broken at least once.
				if (pUserCard.limitBreakingsCount > 0)
				{
					num += HpDef.FindMarathonSpecialCardLimitBreakng(hpMasterMarathonSpecialCards.setId, pUserCard.limitBreakingsCount);
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Same bonus calculation as GetAllMarathonSpecial, for a single given marathon; it returns 0
	/// when the card has no entry there.
	/// </summary>
	public static int GetMarathonSpecialEffectPercent(HpUserCard pUserCard, int sMarathonId)
	{
		Dictionary<int, HpMasterMarathonSpecialCards> masterDataMarathonSpecialCards = HpMasterManager.GetMasterDataMarathonSpecialCards();
		int num = 0;
		HpMasterMarathonSpecialCards hpMasterMarathonSpecialCards = masterDataMarathonSpecialCards.Values.FirstOrDefault((HpMasterMarathonSpecialCards pData) => pData.marathonId == sMarathonId && pData.cardId == pUserCard.cardId);
		if (hpMasterMarathonSpecialCards != null)
		{
			num = hpMasterMarathonSpecialCards.additionalPercent;
			if (pUserCard.limitBreakingsCount > 0)
			{
				num += HpDef.FindMarathonSpecialCardLimitBreakng(hpMasterMarathonSpecialCards.setId, pUserCard.limitBreakingsCount);
			}
		}
		return num;
	}

	/// <summary>
	/// Turns a percentage bonus into a multiplier: 25 gives 1.25, 0 gives 1.0, and negative values
	/// give less than 1.
	/// </summary>
	public static float CalcEventSpecialEffectCoefficient(int sAdditional)
	{
		return 1f + (float)sAdditional / 100f;
	}
}
