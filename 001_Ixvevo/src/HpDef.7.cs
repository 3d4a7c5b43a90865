using Ixvevo;
using UnityEngine;

// できればnamespaceは使いたくない
using Hp.Def;   // HPの定数はこれに移行していく
using Hp.Utility;

public partial class HpDef
{
	#region	シーン遷移用
	/// <summary>
	/// Screen identifiers passed to HpUIManager.ReqScreen. Only MY_PAGE is pinned to 0, so
	/// inserting or reordering members shifts every later value.
	/// </summary>
	public enum eSCREENPATHTYPE
	{
		MY_PAGE = 0,
		AREA_QUEST_SELECT,
		ALBUM,
		CARD_DETAIL,
		CHALLENGE_LIVE,
		CHAPTER_SELECT,
		CYCLE_TOP,
		CYCLE_EPISODE_SELECT,
		CYCLE_CONFIRM_PREPARE,
		CYCLE_EVENT_LIVE_TOP,
		CYCLE_AUTO_LIVE,
		EXCHANGE,
		IDOL_FILE_TOP,
		IDOL_FILE_DETAIL,
		IDOL_FILE_ALBUM,
		IDOL_FILE_STORY,
		VOICE_LIST,
		IDOL_FILE_KIZUNA,
		CHARAGEKI,
		CONFIRM_PREPARE,
		DEBUG_USER_DATA,
		DECK_EDIT,
		EVENT_LIMITED_APPEAL_TIME,
		EVENT_CHALLENGE_STAGE,
		EVENT_CHALLENGE_STAGE_PREPARATION,
		EVENT_CHALLENGE_STAGE_RESULT,
		EVENT_REWARD_LIST,
		EVENT_STAGE_OPENING,
		MARATHON_EVENT_STAGE,
		MARATHON_EVENT_STAGE_RESULT,
		FRIEND_LIST,
		FRIEND_SELECT,
		GASHA,
		GASHA_DRAWING,
		GASHA_RESULT,
		HI_SCORE_RANKING,
		IDOL_LIST,
		IDLE_LIST_DUMMY,
		IDOL_FILE,
		INITIAL_LOADING,
		KIZUNA_PICTURE_BOOK,
		LESSON_TOP,
		LIVE_TOP,
		MARATHON_TOP,
		MARATHON_EPISODE_SELECT,
		MARATHON_CONFIRM_PREPARE,
		MARATHON_START_PROMOTION,
		MEDAL_SETTING,
		SAIKO_LIVE_COLLABO_RANKING,
		SAIKO_LIVE_DECK_SELECT,
		SAIKO_LIVE_DECK_SELECT_FOR_MV,
		SAIKO_LIVE_GRADE_REWARD,
		SAIKO_LIVE_PAST_RANKING,
		SAIKO_LIVE_RANKING,
		SAIKO_LIVE_REWARD_CONFIRMATION,
		SAIKO_LIVE_TOP,
		TITLE,
		OMNI_LIVE,
		OMNI_LIVE2D,
		PRACTICE_LIVE,
		TRIM_CHECK_LIVE,
		PRODUCE_SELECT,
		PRODUCER,
		PURCHASE_SHOP,
		PURCHASE_SHOP_MAINTENANCE,
		RHYTHM_RESULT,
		RHYTHM_RESULT_FOR_MV,
		RHYTHM_TRIM,
		SPECIAL_LESSON,
		MARATHON_EVENT_LIVE_TOP,

		MARATHON_STAGE_OPENING,
		EVENT_AWARD,
		MEMORIAL_CARD,
		SUPPORT,
		STORY_FILE,
		MENU,
		ITEM_LIST,
		SYSTEM_CONFIG,
		WORK,
		OUTWORK,
		OUTWORK_START,
		OUTWORK_COMPLETION,
		OUTWORK_IDOL_SELECT_LIST,
		LOGIN_BONUS,
		BIRTHDAY_LOGIN_BONUS,
		NEW_CARD,
		TUTORIAL_EXPLANATION,
		TRANSFER,
		PLAY_MOVIE,
		ASSET_DOWNLOAD,
		EVENT_APPEAL_TIME,
		EVENT_STORY_SELECT,
		EVENT_STORY_EPISODE_SELECT,
		BEGINNER_MISSION,
		MISSION,
		SPECIAL_STORY_SELECT,
		PARTY_LIVE_OPENING,
		PARTY_LIVE_STARTING,
		PARTY_LIVE_TOP,
		MAINTENANCE,
		TEST_SCREEN_001,
		TEST_SCREEN_002,
		CHEAT_TOOL_SET_URL,
		CHARAGEKI_MAKER,
		BLANK,
		OMNI_DEBUG,
	};

	/// <summary>
	/// Header layouts a screen can use, from all parts down to the title alone.
	/// </summary>
	public enum eSCREEN_TITLE_TYPE
	{
		FULL,
		STANDARD,
		TITLE_AND_HELP,
		BACK_BUTTON_ONLY,
		TITLE_ONLY,
	};

	#endregion
	/// <summary>
	/// NON is -1 so that VOCAL starts at 0 and ALL is the last member.
	/// </summary>
	public enum eSP_LESSON_TYPE
	{
		NON = -1,
		VOCAL,
		DANCE,
		VISUAL,
		LIMITBREAK,
		ALL,
	};
	
	public enum eSUPPORTER_TYPE
	{
		FRIEND,
		GUEST,
	}
	
	/// <summary>
	/// User data tables. NONE is -1 so COMMON is 0, and MAX equals the number of real tables, which
	/// makes it usable as a count.
	/// </summary>
	public enum eUSERTABLE
	{
		NONE = -1,
		COMMON,
		CARD,
		DECK,
		ITEM,
		CHARACTER,
		KIZUNA,
		MAX
	}
	
	/// <summary>
	/// Ranks are ordered from low to high (B=0 ... SS=3), so numeric comparison follows rank order.
	/// </summary>
	public enum eVOLTAGE_RANK
	{
		B,
		A,
		S,
		SS,
	};

	/// <summary>
	/// Work result ranks are ordered from low to high, OK=0 up to MIRACLE=4.
	/// </summary>
	public enum eWORK_RESULT_RANK
	{
		OK,
		GOOD,
		GREAT,
		PERFECT,
		MIRACLE,
	};
}
