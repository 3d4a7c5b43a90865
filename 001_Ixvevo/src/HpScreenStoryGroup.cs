/*
 * Runs the story selection screen. On Awake it starts a data manager, which loads the player's
 * drama, voice drama, event, extra story and item drama responses into the public fields and pools
 * sprites, and it opens the switch list at the category passed to SetInputParam. Start loads the
 * header, global menu and schedule-filtered master data, and clears the new-memory and voice drama
 * unread markers. Scroll items call the public helpers to collect drama ids per chapter, area,
 * unit or character and turn them into a release percentage and a new flag. The back button walks
 * up the category tree, or leaves for the produce or idol file screen when a static return flag is
 * set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// カワウソストーリー選択画面.
/// </summary>
public class HpScreenStoryGroup : MonoBehaviour
{
#region 定数.

	/// <summary>
	/// ソーシャルログ画面名.
	/// </summary>
	public const string c_SCREEN_NAME = "Story";
	/// <summary>
	/// ソーシャルログ画面イベント名.
	/// </summary>
	public const string c_EVENT_NAME = "Story";

#endregion 定数.

#region 公開変数.

	/// <summary>
	/// 本クラスのインスタンス.
	/// </summary>
	public static HpScreenStoryGroup I;

	/// <summary>
	/// ヘッダー親
	/// </summary>
	public Transform		headerParent;
	/// <summary>
	/// スイッチリスト
	/// </summary>
	public HpSwitchList		switchList;
	/// <summary>
	/// Set by HpScreenStoryGroupDataManager's API callbacks during loading; responseDramas supplies
	/// the new and released id lists used by the helpers below, so those helpers need loading to
	/// have passed the API stage.
	/// </summary>
	public HpResponseUserDramas responseDramas;
	public HpResponseVoiceDramas responseVoiceDramas;
	public HpResponseEventsOpened responseEvents;
	public HpResponseExtraStories responseExtraStories;
	public HpResponseItemDramaEvents responseItemDramaEvents;

#endregion 公開変数.

#region 非公開変数.

	private HpUIScreenTitle mbrScreenTitle;
	private HpScreenStoryGroupDataManager mbrDataManager;
	private eSTORYTYPE mbrCurrentStoryType;

	/// <summary>
	/// Filled in Start; the quest list keeps only quests whose schedule contains the server time at
	/// that moment, so area drama ids skip quests outside their window.
	/// </summary>
	private List<HpMasterMainArea> mbrMainAreaMaster;
	private List<HpMasterMainQuest> mbrMainQuestMaster;

	/// <summary>
	/// These statics outlive a scene change: SetInputParam writes them before the screen is
	/// requested, Awake consumes the default type, and OnDestroy resets the return settings.
	/// </summary>
	private static eSTORYTYPE s_defaultStoryType;
	private static bool s_backToProduce;
	private static bool s_backToIdolFile;
	private static int s_IdolFileCharaId = -1;

	/// <summary>
	/// Sprites keyed by image path, filled through PoolSprite by the data manager's sprite request
	/// and emptied in OnDestroy.
	/// </summary>
	private Dictionary<string, Sprite> mbrSpritePool = new Dictionary<string, Sprite>();
#endregion 非公開変数.

#region 定数・列挙型定義.

	/// <summary>
	/// Values are cast to int and used as switch list page indices in Awake and SwitchContents, so
	/// their order must match the pages.
	/// </summary>
	public enum eSTORYTYPE
	{
		STORY_SELECT = 0,
		NORMAL,
		IDOL_MEMORY,
		EPISODE,
		IDOL_MEMORY_LIST,
		BACK_TO_THE_SAIKO,
	}



#endregion 定数・列挙型定義.

#region クラスメンバ関数

	void Awake()
	{
		I = this;
		mbrDataManager = new HpScreenStoryGroupDataManager();
		mbrDataManager.InitializeData();

		mbrCurrentStoryType = eSTORYTYPE.STORY_SELECT;

		// 最初に表示するカテゴリ
		switchList.SetIndex((int)s_defaultStoryType);

		mbrCurrentStoryType = s_defaultStoryType;
		// Reset so that the next entry opens at STORY_SELECT unless SetInputParam is called again.
		s_defaultStoryType = eSTORYTYPE.STORY_SELECT;
	}

	void OnDestroy()
	{
		mbrSpritePool.Clear();

		if (mbrDataManager != null)
		{
			mbrDataManager.UnLoadSpriteData();
		}

		// Return settings belong to a single visit; clearing them here keeps a later visit from
		// jumping back to produce or idol file.
		s_backToIdolFile = false;
		s_backToProduce = false;
		s_IdolFileCharaId = -1;

		I = null;
	}

	// Use this for initialization
	void Start()
	{
		ErrorCheckPublicObject();

		// 音楽再生.
		HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.BGM, gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0007_PROFILE, true, 0, 0.3f);

		// CbBack becomes the header's back handler; the empty title is replaced at once by
		// SetTitle from the current type.
		mbrScreenTitle = HpUIScreenTitle.Load(headerParent, string.Empty, CbBack);
		SetTitle();

		// グローバルメニュー.
		HpGlobalMenu.Load(transform, null);

		mbrMainAreaMaster = HpMasterManager.GetMasterDataMainAreas().Values.ToList();
		// Quests are filtered only once here, so a quest whose window opens while the screen is
		// shown is not picked up until the screen reloads.
		mbrMainQuestMaster = HpMasterManager.GetMasterDataMainQuests().Values.Where(quest => CheckQuestSchedule(quest)).ToList();

		// Shows the first-visit rule after the first switch-in ends, then unhooks itself;
		// SwitchContents replaces this handler with its own.
		switchList.OnSwitchInEnd = () =>
		{
			if (!HpTutorialManager.IsInTutorial())
			{
				HpCheckWhetherFirstVisit.ShowRuleIfFirstVisit(c_SCREEN_NAME, c_EVENT_NAME);
			}
			switchList.OnSwitchInEnd = null;
		};
		// The title follows each page switch because SwitchContents updates mbrCurrentStoryType
		// before it calls SwitchScreen.
		switchList.OnSwitchInStart = SetTitle;

		// NEW表示を全部消す
		HpLocalDataManager.Set("NEW_IDOL_MEMORY", false, "STORY_FILE");
		HpLocalDataManager.Save("STORY_FILE");

		// このシーンがされ見られた場合には音声ドラマ未開封カウンターを見たことにする.
		HpLocalDataManager.Set("VOICE_DRAMA_START_AT", HpAPIManager.GetServerTime(), string.Empty);
		HpLocalDataManager.Save(string.Empty);
	}

	/// <summary>
	/// Call before requesting this screen. Arguments left out fall back to false and -1, so each
	/// call overwrites all earlier return settings.
	/// </summary>
	public static void SetInputParam(eSTORYTYPE eDefaultStoryType, bool bBackToProduce = false, bool bBackToIdolFile = false, int sIdolFileCharaId = -1)
	{
		s_defaultStoryType = eDefaultStoryType;
		s_backToProduce = bBackToProduce;
		s_backToIdolFile = bBackToIdolFile;
		s_IdolFileCharaId = sIdolFileCharaId;
	}

	public static bool GetInputParam()
	{
		return s_backToProduce;
	}

	public static bool CheckQuestSchedule(HpMasterMainQuest pMstQuest)
	{
		long serverTime = HpAPIManager.GetServerTime();
		// Both ends are inclusive: with startAt 100 and endAt 200, server times 100 and 200 pass,
		// while 201 does not.
		return (pMstQuest.startAt <= serverTime) && (serverTime <= pMstQuest.endAt);
	}

#endregion クラスメンバ関数

#region 公開関数（SendMessageで呼ぶために公開にしています）

	public void SwitchContents(eSTORYTYPE type)
	{
		// The back button stays disabled until the switch-in end handler turns it on again.
		mbrScreenTitle.SetBackButtonEnabled(false);
		switchList.OnSwitchInEnd = () =>
		{
			mbrScreenTitle.SetBackButtonEnabled(true);
		};

		mbrCurrentStoryType = type;
		switchList.SwitchScreen((int)type);
	}

	public void PoolSprite(string imagePath, Sprite sprite)
	{
		// Dictionary.Add throws on a path that is already pooled; ReqSprite removes duplicates
		// from its list before pooling.
		mbrSpritePool.Add(imagePath, sprite);
	}

	public Sprite GetPooledSprite(string imagePath)
	{
		// Throws KeyNotFoundException for a path that was never pooled, so callers may only ask
		// for paths loaded in ReqSprite.
		return mbrSpritePool[imagePath];
	}

	// チャプターから全てのドラマIdを取得
	public List<int> GetDramaIdsFromChapterId(int chapterId)
	{
		// Needs Start to have filled the master lists. Ids from every area of the chapter are
		// concatenated in master order.
		List<HpMasterMainArea> subAreas = mbrMainAreaMaster.Where(area => area.chapterId == chapterId).ToList();

		List<int> dramaIds = new List<int>();
		foreach (var area in subAreas)
		{
			dramaIds.AddRange(GetDramaIdsFromAreaId((int)area.keyId));
		}

		return dramaIds;
	}

	public List<int> GetDramaIdsFromUnitId(int unitId)
	{
		// Concatenates the dramas of every character whose unitId matches.
		List<int> characterIds = HpMasterManager.GetMasterDataCharacter().Values.Where(chara => chara.unitId == unitId).Select(chara => chara.masterCharacterId).ToList();
		List<int> dramaIds = new List<int>();
		foreach (var characterId in characterIds)
		{
			dramaIds.AddRange(GetDramaIdsFromCharacterId(characterId));
		}

		return dramaIds;
	}

	public int GetReleaseRateFromCharacterId(int characterId)
	{
		return GetReleaseRateFromDramaId(GetDramaIdsFromCharacterId(characterId));
	}

	public bool HasNewDramaIds(List<int> dramaId)
	{
		// Returns true at the first id found in the new list; an empty input gives false.
		var newDramaIds = responseDramas.newDramaIds;

		foreach (int id in dramaId)
		{
			if (newDramaIds.Contains(id))
			{
				return true;
			}
		}

		return false;
	}

	public bool IsNewDramaId(int dramaId)
	{
		return responseDramas.newDramaIds.Contains(dramaId);
	}

	// エリアから全てのドラマIdを取得
	public List<int> GetDramaIdsFromAreaId(int areaId)
	{
		List<int> ids = new List<int>();
		List<long> subQuests = mbrMainQuestMaster.Where(q => q.areaId == areaId).Select(q => q.keyId).ToList();
		foreach (int id in subQuests)
		{
			// A quest with a drama always adds its before-drama id, and adds its after-drama id
			// only when the lookup is positive. Two such quests, one with no after drama, give
			// three ids.
			if (HpDef.CheckIfQuestHasDrama(id, HpDef.eCHARAGEKI_EVENT.MAIN_QUEST))
			{
				ids.Add(HpDef.FindDramaIdByQuestId(HpDef.eCHARAGEKI.MAIN_QUEST_BEFORE, id));
				int dramaToAdd = HpDef.FindDramaIdByQuestId(HpDef.eCHARAGEKI.MAIN_QUEST_AFTER, id);
				if (dramaToAdd > 0)
				{
					ids.Add(dramaToAdd);
				}
			}
		}

		return ids;
	}

	// 必要ID群から取得割合を求める
	public int GetReleaseRateFromDramaId(List<int> dramaIds)
	{
		// An empty list returns 0 instead of dividing by zero.
		if (dramaIds.Count == 0)
		{
			return 0;
		}

		var releasedDramaIds = responseDramas.dramaIds;
		int releasedRateNum = dramaIds.Count(id => releasedDramaIds.Contains(id));

		// The cast truncates: 2 released of 3 gives 66.66 and returns 66, so only a fully released
		// list reaches 100.
		return (int)(((float)releasedRateNum / (float)(dramaIds.Count)) * 100f);
	}
#endregion 公開関数（SendMessageで呼ぶために公開にしています）

#region 非公開関数

	/// @name	エラーチェック
	private void ErrorCheckPublicObject()
	{
	}

	void CbBack()
	{
		// Back goes up one level: NORMAL, IDOL_MEMORY and BACK_TO_THE_SAIKO go to selection,
		// EPISODE goes to NORMAL, IDOL_MEMORY_LIST goes to IDOL_MEMORY, and selection goes to the
		// menu. A set return flag overrides this and leaves the screen.
		switch (mbrCurrentStoryType)
		{
			case eSTORYTYPE.STORY_SELECT:
				HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MENU);
				break;
			case eSTORYTYPE.NORMAL:
			case eSTORYTYPE.IDOL_MEMORY:
				SwitchContents(eSTORYTYPE.STORY_SELECT);
				break;
			case eSTORYTYPE.EPISODE:
				if (s_backToProduce)
				{
					// Produce select reopens at its story page, and the flag is cleared so that it
					// is used once.
					HpScreenProduceSelectGroup.SetStartIndex(HpScreenProduceSelectGroup.eSCREEN_INDEX.STORY_SELECT);
					HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.PRODUCE_SELECT);
					s_backToProduce = false;
				}
				else
				{
					SwitchContents(eSTORYTYPE.NORMAL);
				}
				break;
			case eSTORYTYPE.IDOL_MEMORY_LIST:
				if (s_backToIdolFile)
				{
					// Idol file reopens on the character id saved by SetInputParam.
					HpScreenIdolFileGroup.SetSelectedCharacterId(s_IdolFileCharaId);
					HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.IDOL_FILE);
					s_backToIdolFile = false;
					s_IdolFileCharaId = -1;
				}
				else
				{
					SwitchContents(eSTORYTYPE.IDOL_MEMORY);
				}
				break;
			case eSTORYTYPE.BACK_TO_THE_SAIKO:
				SwitchContents(eSTORYTYPE.STORY_SELECT);
				break;
		}
	}
	private List<int> GetDramaIdsFromCharacterId(int characterId)
	{
		return HpDef.FindDramaByCharacterId(characterId).Select(drama => (int)drama.Value.keyId).ToList();
	}

	private void SetTitle()
	{
		// This default tag also covers any type the switch does not list.
		string titleTag = "menu/story";
		switch (mbrCurrentStoryType)
		{
			case eSTORYTYPE.STORY_SELECT:
				titleTag = "menu/story";
				break;
			case eSTORYTYPE.NORMAL:
				titleTag = "story/normal_story";
				break;
			case eSTORYTYPE.IDOL_MEMORY:
			case eSTORYTYPE.IDOL_MEMORY_LIST:
				titleTag = "story/idol_memory";
				break;
			case eSTORYTYPE.EPISODE:
				titleTag = "story/epicode";
				break;
			case eSTORYTYPE.BACK_TO_THE_SAIKO:
				titleTag = "back_to_the_saiko/title";
				break;
		}
		mbrScreenTitle.SetTitle(HpLocalizeManager.GetMessage(titleTag).message);
	}

#endregion 非公開関数

}
