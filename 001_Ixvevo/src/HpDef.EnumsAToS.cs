/*
 * Holds shared enum definitions for assets, dialogs, items, lives, master tables and events, along
 * with a few static helpers. Two helpers show a loading indicator and fetch one asset path
 * asynchronously. When the fetch completes, they open the web-view information dialog with that
 * path and then invoke the caller's callback. The other helpers count text lines, build a
 * card-to-motivation map, instantiate a prefab and return one of its components, and lower the
 * severity of specific log messages. The motivation map comes either from locally saved work data
 * or from a work-end response. Many enums rely on implicit sequential values, so reordering or
 * inserting members changes the numbers of every member that follows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public partial class HpDef
{
	/// <summary>
	/// The test codes are negative and sit apart from the range that starts at 9000. MAX is one
	/// past the last real code (9002 + 1 = 9003), so a code from CHARAGEKI_SAMPLE up to but not
	/// including MAX is one of the three asset codes.
	/// </summary>
	public enum eASSETSCREENCODE
	{

		TEST_0 = -3,
		TEST_1 = -2,
		TEST_2 = -1,

		CHARAGEKI_SAMPLE		= 9000,	//!< シナリオサンプル
		CHARAGEKI_PROLOGUE		= 9001,	//!< チャラゲキ用アセット(オープニング用)
		CHARAGEKI_EPILOGUE		= 9002,	//!< チャラゲキ用アセット(エンディング用)

		MAX						= 9003,	//!< エラーハンドル

	};

	public enum eCANCEL_WORK_SCENE
	{
		PRODUCE_SELECT = 0,
		EVENT_TOP = 1,
		DECK_EDIT = 2,
		MISSION = 3,
		WORK = 4,
	};
	
	public enum eCARD_STATUS
	{
		STANDARD = 0,
		EVENT = 1,
	};

	public enum eCELL_COND_TYPE
	{
		NON = -1,
		LEVEL = 0,
		LIMITBREAKING = 1,
	}
	
	/// <summary>
	/// Values start at 1 and NORMAL is an alias of NOT_CHANGE, so the default value 0 names no
	/// member. Converting 1 to text is not guaranteed to give either particular name.
	/// </summary>
	public enum eCHANGE_STATE
	{
		NOT_CHANGE = 1,
		CHANGE = 2,
		NORMAL = NOT_CHANGE,
	}
	
	/// <summary>
	/// Members after MAIN_QUEST_BEFORE take consecutive values, so TUTORIAL_QUEST_AFTER is 10.
	/// Inserting a member shifts every later value.
	/// </summary>
	public enum eCHARAGEKI
	{
		MAIN_QUEST_BEFORE = 0,	// メインクエスト開始前
		MAIN_QUEST_AFTER,		// メインクエスト終了後
		MARATHON_QUEST_BEFORE,	// マラソンイベントクエスト開始前
		MARATHON_QUEST_AFTER,	// マラソンイベントクエスト終了後
		CYCLE_QUEST_BEFORE,		// 周回クエスト開始前
		CYCLE_QUEST_AFTER,		// 周回クエスト終了後

		LOGIN_EVENT,			// ログイン時
		ITEM_EVENT,				// アイテム入手時

		NORMAL_DRAMA,			// 特定のタイミングじゃなく流す場合

		TUTORIAL_OPENING,		// チュートリアル：オープニング
		TUTORIAL_QUEST_AFTER,	// チュートリアルクエスト終了後
	}

	/// <summary>
	/// Members run from 0 to 5. Names shared with eCHARAGEKI carry different numbers there
	/// (LOGIN_EVENT is 4 here but 6 in eCHARAGEKI), so casting between the two enums does not keep
	/// the meaning.
	/// </summary>
	public enum eCHARAGEKI_EVENT
	{
		MAIN_QUEST = 0,

		MARATHON_QUEST,

		CYCLE_QUEST,

		CHARACTER_TRUST,

		LOGIN_EVENT,

		ITEM_EVENT,
	}
	
	public enum eCHARATYPE
	{
		PHYSICAL = 0, //!< 体力
		MENTAL,       //!< 精神力
		INTELLI,      //!< 知力
	}
	
	/// <summary>
	/// eCLEAR_RANK, eCOMBO_RANK and eSCORE_RANK all number C through SS as 0 to 4, so a cast
	/// between any two of them keeps the same rank letter.
	/// </summary>
	public enum eCLEAR_RANK
	{
		C = 0, //!< Cランク
		B,     //!< Bランク
		A,     //!< Aランク
		S,     //!< Sランク
		SS,    //!< SSランク
	}
	
	public enum eCOMBO_RANK
	{
		C = 0, //!< Cランク
		B,     //!< Bランク
		A,     //!< Aランク
		S,     //!< Sランク
		SS,    //!< SSランク
	}
	
	/// <summary>
	/// Every member takes an implicit value counting up from ALBUM_SORT = 0, so a dialog's number
	/// depends only on its position. Adding a member in the middle renumbers all dialogs after it,
	/// which matters wherever these values are stored or compared as integers.
	/// </summary>
	public enum eDIALOGPATHTYPE
	{
		ALBUM_SORT,
		ALERT_CARD_IS_SAVED,
		BACK_TO_THE_SAIKO,
		CONFIRM_EXIT,
		CONFIRM_TO_LIVE_SETTING,
		CONFIRM_POSSESSION_STAR,
		CONFIRM_VOICE_DOWNLOAD,
		COMMENT_MEMORIAL,
		COMMENT_MEMORIAL_CONFIRM,
		COMMENT_MEMORIAL_SUCCESS,
		DECK_EDIT_CHARA_DETAIL,
		DECK_EDIT_EVENT_MOTIVATION_RESET_CONFIRM,
		DECK_EDIT_KIZUNA_DETAIL,
		DECK_EDIT_KIZUNA_LIST,
		DECK_EDIT_RECOMMEND_DIALOG,
		DECK_EDIT_UNIT_NAME_CHANGE,
		ERROR,
		ERROR_MESSAGE_WINDOW,
		EVENT_CHALLENGE_STAGE_CANCEL_CONFIRM,
		EVENT_ENCOUNTER_LIVE_REWARD,
		EXCHANGE_PREMIUM_COIN,
		FRIEND_LIST_SORT,
		FRIEND_REQUEST,
		FRIEND_REQUEST_DETAIL,
		FRIEND_SEARCH,
		FRIEND_SELECT_SORT,
		FULL_SCREEN_IMAGE,
		GASHA_AVAILABLE_IDOL,
		GASHA_CONFIRM,
		GASHA_NOT_ENOUGH,
		GASHA_REVIEW,
		GET_PRESENT,
		GLOBAL_MENU,
		GOT_REWARD,
		IDLE_CHANGE_DUMMY,
		IDLE_MULTI_SELECT_DUMMY,
		IDLE_REPLACE_DUMMY,
		IDOL_CHANGE,
		IDOL_LIST_SORT,
		IDOL_MEMORY_REWARD,
		IDOL_MULTI_SELECT,
		IDOL_REPLACE,
		IDOL_RESUME,
		ITEM_DETAIL,
		ITEM_LIST_ITEM_DETAIL,
		ITEM_LIST_USE_ITEM_CONFIRM,
		ITEM_LIST_USE_ITEM_RESULT,
		ITEM_LIST_WINDOW,
		ITEM_TRADE_CONFIRMATION,
		ITEM_PURCHASE_CONFIRMATION,
		ITEM_PURCHASE_NOT_ENOUGH,
		JOB_QUEST_DETAIL,
		LIVE_OPTION,
		LIVE_DEBUG_OPTION,
		LIMIT_BREAK_RESULT,
		PERFORMANCE_LIST,
		IMAGE_DESCRIPTION,
		IMAGE,
		MEDAL_SETTING,
		MENU,
		MESSAGE_WINDOW_SCROLL,
		MESSAGE_WINDOW_SCROLL_ONLY,
		MESSAGE_WINDOW_SL,
		MESSAGE_WINDOW_SM,
		MESSAGE_WINDOW_SS,
		OUTWORK_IDOL_LIST_SORT,
		SAIKO_LIVE_ALL_REWARDS,
		SAIKO_LIVE_RANK_IN_FRIENDS,
		SAIKO_LIVE_RANKING_SPECIFIED_RANK,
		SAIKO_LIVE_RANKING_UNIT_LIST,
		SAIKO_LIVE_REWARD_CONFIRMATION_REWARD_DETAIL,
		MUSIC_DETAIL,
		MUSIC_INFOMATION,
		MUSIC_SELECT_SORT,
		MEMORIAL_CARD,
		PRODUCER_REQUEST_CONFIRMATION,
		PRODUCER_USER_COMMENT_EDIT,
		PRODUCER_USER_NAME_EDIT,
		PRODUCER_LEVEL_UP,
		PRODUCER_REGIST,
		PURCHASE_AGE_INPUT_CONFIRM,
		PURCHASE_AGREE_CONFIRM,
		PURCHASE_BIRTHDAY_INPUT,
		PURCHASE_ERROR_OVER_PAID_MSTAR_LIMIT,
		PURCHASE_RESULT,
		QUEST_MISSION_DETAIL,
		QUESTION,
		RECEIVE_PRESENT,
		RECOMMEND,
		RESULT_CARD_SAVED_TO_ALBUM,
		REWARD_ACQUISITION,
		REWARD_ITEM_LIST_WINDOW,
		REWARD_SINGLE,
		RELEASED_FIRST_STORY,
		RELEASE_SONG,
		RELEASE_MV,
		RELEASE_MEMORIAL_CARD,
		RELEASE_STORY,
		RELEASE_LIVE_COSTUME,
		RELEASE_MEMORIAL,
		RESUME,
		SELECT_PRODUCE_CHARACTER,
		SIMPLE_LIVE_REWARD,
		SOLO_PERFORMANCE_LIST,
		SPECIAL_LESSON_BOARD,
		SPECIAL_LESSON_PRESENT,
		SPECIAL_LESSON_START_CONFIRM,
		SPECIAL_LESSON_BOARD_DETAIL,
		SPECIAL_LESSON_POSSESSION_MEMO,
		SPECIAL_LESSON_CHANGED_IDOL,
		SUPPORT_PRODUCER_INPUT_PRODUCER_NAME,
		SUPPORT_PRODUCER_CUNFIRM_PRODUCER_NAME,
		SUPPORT_PRODUCER_SUCCESS_INPUT_PRODUCER_NAME,
		SUPPORT_PRODUCER_ERROR_INPUT_PRODUCER_NAME,
		TITLE_MENU,
		USE_LIMIT_BREAK_ITEM,
		TERMS_OF_SERVICE_CONSENT,
		TERMS_OF_SERVICE,
		TUTORIAL_FIRST_IDOL_SELECT,
		SET_TIMING,
		SET_OPERATION_TYPE,
		STAMINA_CONSUMPTION,
		STAMINA_LP_RECOVERY,
		STAMINA_LP_RECOVERY_CUSTOM,
		STAMINA_LP_RECOVERY_USE_MSTSR,
		STAMINA_LP_RECOVERY_CONFIRM_USE_ITEM,
		STAMINA_LP_RECOVERY_COMPLETE,
		STORY_INFO,
		SYSTEM_SETTINGS,
		UNIT_IDLE_LIST,
		WEB_VIEW_INFORMATION,
		ANNOUNCEMENTS,
		ANNOUNCEMENTS_IDOL_SCOUT_DETAIL,
		PRESENT_BOX,
		PRESENT_BOX_RECEIVED_RESULT,
		CONFIRM_LIMITBREAK,
		FREEZE,
		WORK_MENU,
		WORK_KIZUNA_LIST,
		WORK_KIZUNA_LEVEL_UP,
		WORK_TRUST_LEVEL_UP,
		WORK_PRODUCE_MISSION,
		WORK_PRODUCE_SP_MISSION,
		TRANSFER,
		TRANSFER_SUCCESS,
		TRANSFER_SETTING,
		TRANSFER_CONFIRM,
		SELECTABLE_ITEM_LIST,
		SONG_MANAGEMENT,
		COMMON_ASSET_DOWNLOAD,
		PRESENT_BOX_RECEIVED_SINGLE,
		PRESENT_BOX_RECEIVED_MULTI,
		SP_PERFORMANCE_RELEASE,
		BEGINNER_MISSION_DETAIL,
		LIVE_RESUME,
		MISSION_ACHIEVE,
		MISSION_INFO,
		PICTURE_BOOK_KIZUNA_LIST,
		RECEIVE_GRATUITY,
		SEND_GRATUITY,
		EXCHANGE,
		MEMORIAL_DETAIL,
		MEDAL_DETAIL,
		MAX_PARAM_CARD_DETAIL,
		SINGLE_ITEM_RECEVED,
		TEST_DIALOG_001,
		TEST_DIALOG_002,
	};
	
	/// <summary>
	/// ガシャ排出カードの演出種別。0 は演出なし、0 より大きい値は反転演出.
	/// </summary>
	public enum eEFFECT_TYPE
	{
		NONE = 0,	// 演出なし
	}

	/// <summary>
	/// NORMAL_STAGE shares the value 0 with CHALLENGE_STAGE, and NONE is -1 even though it is
	/// declared last. CHALLENGE_STAGE through PARTY_LIVE run from 0 to 3.
	/// </summary>
	public enum eEVENT_STAGE_TYPE
	{
		CHALLENGE_STAGE = 0, //!< チャレンジステージ
		ENCORE_STAGE,        //!< アンコールステージ
		EVENT_STAGE,         //!< イベントステージ
		PARTY_LIVE,          //!< パーティーライブ
		NORMAL_STAGE = CHALLENGE_STAGE,
		NONE = -1,
	}
	
	public enum eEVENT_STATUS
	{
		OPEN = 0,       //!< オープン中
		AGGREGATING,    //!< 集計中
		ACCEPTING_REWARD,  //!< 報酬受取中
		CLOSE,          //!< クローズ
	}
	
	public enum eHEADER_TYPE
	{
		FULL = 0,
		STANDARD,
		SAIKO_LIVE,
		EVENT_TOP,
		EVENT,
		SHOP,
		PURCHASE,
		EXCHANGE,
	}
	
	public enum eIDOL_FEELING
	{
		NORMAL = 0,
		GOOD,
		SPECIAL,
	}
	
	/// <summary>
	/// ALL is -1, so it lies outside the real categories OTHER through LIMITBREAKING, which run
	/// from 0 to 5.
	/// </summary>
	public enum eITEM_CATEGORY
	{
		ALL = -1,
		OTHER = 0,
		CONSUME,
		SCOUT_TICKET,
		SUPPORT_PRODUCER_TICKET,
		COIN,
		LIMITBREAKING
	}
	
	/// <summary>
	/// IDs are grouped by ranges: coins in the 1000s, memory fragments in the 10000s, then one base
	/// value per ten thousand for each later kind. Fragment IDs encode the attribute in the
	/// hundreds digit (vocal 0, dance 1, visual 2, platinum 3) and the grade in the units digit.
	/// For example, MEMO_DANCE_S3 = 10000 + 1*100 + 2 = 10102. The vocal, dance, visual order
	/// matches ePARAM_ATTRIBUTE.
	/// </summary>
	public enum eITEM_TYPE
	{
		PREMIUM_COIN = 1000,  //!< プレミアムコイン
		TRADE_COIN = 1001,    //!< 交換コイン

		//思い出の欠片
		MEMO_VOCAL_S1 = 10000,
		MEMO_VOCAL_S2 = 10001,
		MEMO_VOCAL_S3 = 10002,
		
		MEMO_DANCE_S1 = 10100,
		MEMO_DANCE_S2 = 10101,
		MEMO_DANCE_S3 = 10102,
		
		MEMO_VISUAL_S1 = 10200,
		MEMO_VISUAL_S2 = 10201,
		MEMO_VISUAL_S3 = 10202,
		
		MEMO_PLATINUM  = 10300,
		
		//栞
		SHIORI = 20000, //!< 栞
		
		//衣装箱
		COSTUME = 30000,
		
		//SPパフォーマンス
		SP_PERFORMANCE = 40000,

		//ライブ着
		LIVE_COSTUME = 80000,
	}
	
	/// <summary>
	/// キット(eMAJOR_ITEM.KIT)のアイテムID.
	/// </summary>
	public enum eKIT_ITEM_ID
	{
		SPECIALLESSON_CHANGECOSTUME = 1,	// スペシャルレッスンの衣装替え
	}

	public enum eLANGUAGE
	{
		JA
	}
	
	/// <summary>
	/// CHARA is negative and MAX is 2, one past STAGE, so MAX counts only the non-negative types.
	/// </summary>
	public enum eLIVE2D_ASSETTYPE
	{
		CHARA = -1,
		DATA = 0,
		STAGE = 1,		//!< ステージ
		MAX = 2,		//!< エラー処理
	}
	
	/// <summary>
	/// The three negative members lie outside the 0-based range. DATA through OPTIONAL run from 0
	/// to 5, so MAX is 6 and counts only those six members.
	/// </summary>
	public enum eLIVE_ASSETTYPE
	{
		CHARA = -3,	//!< キャラクター

		DATA_EX = -2,	//!< DATA以外のライブバンドル

		PERFORMANCE = -1,	//!< パフォーマンス

		DATA	= 0,	//!< ライブバンドル
		STAGE,			//!< ステージバンドル
		STAGE_DECO,		//!< ステージデコバンドル

		KIZUNA,			// 絆撮影用
		OUTRO,			// ライブ終了演出用(ダンス終了後フェードアウトまでの演出)
		OPTIONAL,		// キャラ個別指定

		MAX,			//!< MAX
	}
	
	/// <summary>
	/// Values run from 0 to 7 and MAX is 8. RANK_B is 2, whereas eCLEAR_RANK.B is 1, so a clear
	/// rank cannot be cast directly into a reward type.
	/// </summary>
	public enum eLIVE_REWARD_TYPE
	{
		CLEAR,	//!< ライブクリア報酬
		WORK,	//!< 仕事報酬
		
		RANK_B, //!< Bランク報酬
		RANK_A, //!< Aランク報酬
		RANK_S, //!< Sランク報酬
		RANK_SS,//!< SSランク報酬
		
		RECOMMENDED_CHARACTER,	//!< おすすめキャラ報酬
		PICKUP_SONG_DIFFICULTY, //!< おすすめ難易度クリア報酬
		
		MAX,	//!< 最大
	}
	
	public enum eLIVE_TYPE
	{
		STANDARD = 0,   //!< 通常ライブ
		SAIKO_LIVE,     //!< 再王ライブ
		MARATHON_EVENT, //!< マラソンイベントライブ
		CYCLE_EVENT,    //!< 周回イベントライブ
		CYCLE_EVENT_AUTO,    //!< 周回イベントライブ自動プレイ．
		TRAINING,
	}
	
	public enum eLOADING_TIPS_TYPE
	{
		PRODUCE,
		TUTORIAL_WORK_AFTER,
		TUTORIAL_LIVE_BEFORE,
		TUTORIAL_LIVE_AFTER,
		MARATHON_EVENT,
	}
	
	/// <summary>
	/// ITEM through KIT run from 0 to 6, and NONE is -1 despite being declared last.
	/// </summary>
	public enum eMAJOR_ITEM
	{
		ITEM = 0,	// その他アイテム
		CARD,		// カード
		POINT,
		SONG,		// 曲解除
		MEMORIAL_CARD,	// 素敵なメモリカード解除
		MEDAL,		// メダル解除
		KIT,		// キット
		NONE = -1,	// 未設定
	}

	public enum eMARATHON_STAGE_STATUS
	{
		CHALLENGING = 0, //!< CHALLENGING
		DESTROYED   = 1, //!< DESTROYED
		CLEARED     = 2, //!< CLEARED
	}

	/// <summary>
	/// DUMMY holds 0, so the first real table, LEVEL, is 1. MAX follows the last table,
	/// ALBUM_CARDS, and every member in between takes the next implicit value, so inserting a table
	/// renumbers all later ones.
	/// </summary>
	public enum eMASTERTABLE
	{
		DUMMY = 0,
		
		// 汎用データ
		LEVEL,					// レベル一覧
		
		// ユニット
		UNIT,					// ユニット一覧

		// アセットリスト
		BIRTHDAY_CHIBI_CHARACTER_ASSETS,	// 誕生日ちびキャラアセットリスト

		// キャラクター
		CHARACTER,				// キャラクター一覧
		CHARACTER_WORK_TYPE,
		
		// カード
		CARD,					// カード一覧

		CHARACTER_TRUST_LEVEL,
		CHARACTER_TRUST_EVENT,

		CARD_LEVEL,				// カードレベル一覧

		CARD_COSTUME,			// カード衣装一覧
		CARD_LIVE_COSTUME,		// カードライブ衣装一覧

		// 定数データ
		CONST,
		POINTS,					// mst_points

		// 曲データ
		SONG,					// 曲一覧
		SONG_CHARACTER_MOTION,	// 曲毎のキャラクターモーション
		SONG_TIMING,			// mst_song_timing
		SONG_DIFFICULTY,		
		SONG_DIFFICULTY_MISSION,

		// プロダクションプラン
		CHARACTER_FRIENDSHIPS,
		CHARACTER_FRIENDSHIP_LEVELS,
		CHARACTER_FRIENDSHIP_EVENTS,
		CHARACTER_FRIENDSHIP_PERFORMANCE_COEFFICIENTS,
		CHARACTER_POSITIONS,
		
		CHARACTER_PROFILES, // mst_character_profile
		CHARACTER_VOICES, // mst_character_voice

		CYCLE_AUTO_LIVE_ROULETTE_DIFFICULTIES,
		CYCLE_AUTO_LIVE_ROULETTE_SUCCESS_PROB_PERCENTS,
		CYCLE_PARTY_LIVE_SCORE_RANK,
		CYCLE_CHARACTER_WORDS,
		CYCLE_POINTS,
		CYCLE_POINT_REWARDS,
		CYCLE_ITERATING_POINTS,
		CYCLE_ITERATING_POINT_REWARDS,
		CYCLE_RANKING_RANGES,
		CYCLE_RANKING_RANGE_REWARDS,
		CYCLE_FOCUS_CARDS,
		CYCLE_FOCUS_CARD_LEVEL,
		CYCLE_FOCUS_CARD_WORDS,
		CYCLE_SPECIAL_CARDS,
		CYCLE_SPECIAL_CARD_LIMIT_BREAKING,
		CYCLE_PERFORMANCE_COEFFICIENTS,
		CYCLE_LEVELS,
		CYCLE_BOOSTS,
		CYCLE_QUESTS,
		CYCLE_QUEST_MOTIVATIONS,
		CYCLE_QUEST_WORKS,
		CYCLE_REQUIRING_SONGS,

		EXCHANGE_CATEGORIES,
		EXCHANGE_LISTS,
		EXCHANGE_ITEMS,
		EXCHANGE_LIST_DISPLAY_ITEMS,

		// SPレッスン
		SP_LESSON_MENUS,
		SP_LESSON_CELLS,
		SP_LESSON_CELL_CONDITION_SETS,
		SP_LESSON_CELL_CONDITION_SET_RELATIONS,
		SP_LESSON_CELL_CONDITIONS,
		SP_LESSON_MENU_CONDITION_SETS,
		SP_LESSON_MENU_CONDITION_SET_RELATIONS,
		SP_LESSON_MENU_CONDITIONS,
		SP_LESSON_CELL_REWARDS,
		SP_LESSON_CHIBI_CHARACTER_MESSAGES,
		SP_LESSON_CHARACTER_MESSAGES,

		MAIN_AREA,
		MAIN_CHAPTER,
		MAIN_QUEST,
		MAIN_QUEST_CONDITION_MISSION,
		MAIN_QUEST_CONDITION_MISSION_REWARD_ITEM,
		MAIN_QUEST_MOTIVATIONS,
		MAIN_QUEST_RELEASE_CONDITION,
		MAIN_QUEST_REQUIRING_SONG,
		MAIN_QUEST_WORKS,

		MARATHON_CHARACTER_WORDS,
		MARATHON_POINTS,
		MARATHON_POINT_REWARDS,
		MARATHON_ITERATING_POINTS,
		MARATHON_ITERATING_POINT_REWARDS,
		MARATHON_RANKING_RANGES,
		MARATHON_RANKING_RANGE_REWARDS,
		MARATHON_FOCUS_CARDS,
		MARATHON_FOCUS_CARD_LEVEL,
		MARATHON_FOCUS_CARD_WORDS,
		MARATHON_SPECIAL_CARDS,
		MARATHON_SPECIAL_CARD_LIMIT_BREAKING,
		MARATHON_PERFORMANCE_COEFFICIENTS,
		MARATHON_LEVELS,
		MARATHON_BOOSTS,
		MARATHON_QUESTS,
		MARATHON_QUEST_MOTIVATIONS,
		MARATHON_QUEST_WORKS,
		MARATHON_REQUIRING_SONGS,

		MEMORIAL_CARD,				// 素敵なメモリカード一覧
		MEMORIAL_CARD_CATEGORY,

		OUTWORKS,	// 地方営業一覧
		OUTWORK_REWARD_CELLS,	// 地方営業報酬マス
		OUTWORK_REWARDS,		// 地方営業報酬内容

		MEDALS,						// メダル一覧
		TALKS,
		CHARACTER_WORDS,
		CARD_COSTUME_TALK_LAYOUTS,
		CARD_COSTUME_TALK_CUTINS,
		SPEAKS,

		ITEMS,
		DESCRIPTIONS,
		CARD_LIMIT_BREAKING_COUNTS,
		CARD_LIMIT_BREAKING_COUNT_REWARDS,

		ERROR_ACTION,

		PERFORMANCE,
		PERFORMANCES_EFFECT,
		FRIENDSHIP_PERFORMANCE_COEFFICIENT,
		DRAMA,
		DRAMA_CHARACTER,
		DRAMA_ASSETS,

		LIMIT_BREAKING_CONDITIONS,

		// 歌データ(リソース系)
		LIVE,
		LIVE_STAGE,
		LIVE_STAGE_DECO,
		LIVE_CHARACTER_EX,	
		LIVE_CHARACTER_VOICE,
		LIVE_CHARACTER_FRIENDSHIP,
		LIVE_CHARACTER_FRIENDSHIP_LEVEL,

		TIPS,						// ローディング中にでるTips
		TUTORIAL_MESSAGES,
		TUTORIAL_ASSETS,

		WORDS,						// 文言集

		BEGINNER_MISSIONS,			//!< 初心者ミッション
		BEGINNER_MISSION_CELLS,		//!< 初心者ミッション達成条件
		BEGINNER_MISSION_REWARD_SETS,	//!< 初心者ミッション報酬セット
		BEGINNER_MISSION_REWARD_ITEMS,	//!< 初心者ミッション報酬アイテム

		MISSION,					//!< ミッション
		MISSION_REWARD_ITEM,		//!< ミッション報酬アイテム

		SAIKO_LIVE_SEASON_ASSETS,
		SAIKO_LIVE_SEASON_CHARACTERS,
		
		ALBUM_CARDS,				//!< アルバムカード

		MAX,
	}
	
	//----------------------------------------------------
	//! HpDef.eORDER
	//----------------------------------------------------
	public enum eORDER
	{
		ASC = 0,    //!< Ascending
		DESC,   //!< Descending
	}
	
	public enum ePARAM_ATTRIBUTE
	{
		VOCAL = 0,
		DANCE,
		VISUAL,
	}
	
	/// <summary>
	/// PHYSICAL starts at 10, which makes INTELLI 11 and MENTAL 12. This order differs from
	/// eCHARATYPE, where MENTAL is 1 and INTELLI is 2, so subtracting 10 does not give the matching
	/// eCHARATYPE member.
	/// </summary>
	public enum ePERFORMANCE_TARGET
	{
		MY_SELF = 0,
		DECK_ALL,
		
		PHYSICAL = 10,
		INTELLI,
		MENTAL,
	}
	
	public enum ePERFORMANCE_TYPE
	{
		SCORE_UP_BY_PARAM = 0,
		SCORE_UP,
		VOLTAGE_UP,
	}
	
	public enum ePLATFORM
	{
		ANDROID = 0,
		IOS,
		MAC,
		WINDOWS,
	}
	
	/// <summary>
	/// ポイント返信の pointId。ePOINT_TYPE と同じ番号に、スタミナ(AP)を加えたもの.
	/// </summary>
	public enum ePOINT
	{
		/// <summary>
		/// STONE through STONE_PAID have the same numbers as in ePOINT_TYPE, so casting those five
		/// keeps their meaning. Casting AP gives 6, which names no ePOINT_TYPE member.
		/// </summary>
		STONE = 1,
		MONEY = 2,
		PRODUCE_POINT = 3,
		STONE_FREE = 4,
		STONE_PAID = 5,
		AP = 6,
	}

	public enum ePOINT_TYPE
	{
		STONE = 1,
		MONEY = 2,
		PRODUCE_POINT = 3,
		STONE_FREE = 4,
		STONE_PAID = 5,
	}
	
	public enum eQUEST_TYPE
	{
		NORMAL = 0, //!< 通常
		MARATHON,   //!< マラソンイベント
		CYCLE,      //!< 周回イベント
	}
	
	/// <summary>
	/// MAX is 4, the count of the rarities N through SSR.
	/// </summary>
	public enum eRARITY
	{
		N = 0,
		R,
		SR,
		SSR,
		MAX,
	}

	public enum eRECOVERY_TYPE
	{
		STAMINA = 0,
		LP,
	}

	//----------------------------------------------------
	// HpManagerResponseCache のリクエストパスの種類
	//----------------------------------------------------
	public enum eRESPONSE_CACHE
	{
		/// <summary>
		/// NONE is -1, so the real cache kinds keep their 0-based values starting at RESOURCEP.
		/// </summary>
		NONE = -1,       // 無効
		RESOURCEP = 0,   // ResourceP パケット
		SAIKO_LIVE,
		MARATHON,
		QUESTS,
		LOGIN_BONUS,
		QUEST_COEFFICIENTS,
	}

	//================================================================================
	// 報酬タイプ
	//================================================================================
	public enum eREWARD_TYPE
	{
		POINT_REWARD = 0,    // 報酬（得点）
		ITERATING_REWARD = 1,    // 報酬（周回数）
	}

	public enum eSAIKO_LIVE_CONDITION
	{
		NONE = -1,	// 条件なし
		GOOD = 0,	// 好条件
	}

	//----------------------------------------------------
	// ゲストクラス
	//----------------------------------------------------
	public enum eSAIKO_LIVE_GUEST_CLASS
	{
		FRIEND = 0, //!< フレンド
		GUEST   = 1, //!< ゲスト
	}
	
	
	public enum eSCORE_RANK
	{
		C = 0, //!< Cランク
		B,     //!< Bランク
		A,     //!< Aランク
		S,     //!< Sランク
		SS,    //!< SSランク
	}
	
	
	//--------------------------------------------------------------------------------
	//		資金決済法に基づく表示を表示する
	//--------------------------------------------------------------------------------
	public static void ReqPaymentServicesAct(Action cbSuccess)
	{
		//Loading表示
		HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
		
		// The loading indicator is shown before the asynchronous request and hidden only inside
		// its completion callback, so this method returns before the dialog appears. In the
		// callback, the first resolved path and a fixed page string are registered with the
		// web-view dialog before the dialog is requested. cbSuccess runs right after that request
		// rather than after the dialog closes, and a null cbSuccess is skipped.
		HpAssetDownloadManager.ReqAssets(new[] {s_PAYMENT_SERVICES_ACT_PATH}, (string[] pPaths) => {
			
			//Loading削除
			HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
			
			// ダイアログ情報登録
			HpDialogWebViewInformation.SetParameter(pPaths[0], "shop/fund_settlement_one_line", true);
			
			//ダイアログ展開
			HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.WEB_VIEW_INFORMATION );
			
			//コールバック
			if(cbSuccess != null)cbSuccess();
		});
	}
	
	
	//--------------------------------------------------------------------------------
	//		著作権表記を表示する
	//--------------------------------------------------------------------------------
	public static void ReqCopyRight( Action cbSuccess )
	{
		//Loading表示
		HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
		
		HpAssetDownloadManager.ReqAssets(new[] {s_COPYRIGHT_PATH}, (string[] pPaths) => {
			
			//Loading削除
			HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
			
			// ダイアログ情報登録
			HpDialogWebViewInformation.SetParameter(pPaths[0], "support/copyright", true);
			
			//ダイアログ展開
			HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.WEB_VIEW_INFORMATION );
			
			//コールバック
			if(cbSuccess != null)cbSuccess();
		});
	}
	
	/// <summary>
	/// Returns the number of lines, counted as newline characters plus one. For example, "a\nb"
	/// gives 2, an empty string gives 1, and "a\n" also gives 2 because a trailing newline starts a
	/// new line. Only '\n' is counted, so "\r\n" counts once and a lone '\r' not at all. pText must
	/// not be null, because foreach over null throws.
	/// </summary>
	public static int CountNewline(string pText)
	{
		int pCount = 0;
		
		foreach(char ch in pText)
		{
			if (ch == '\n')
			{
				pCount++;
			}
		}
		
		return pCount + 1;
	}
	
	/// <summary>
	/// Returns a map from card ID to motivation. Without a response, it reads the locally saved
	/// idol models. With a work-end response, it reads the locally saved deck and looks up each
	/// card's character among pResponse.characters.
	/// </summary>
	public static Dictionary<int, float> MakeMotivationDict( HpResponseWorkEnd pResponse = null )
	{
		if( pResponse == null )
		{
			var pIdolModelList = HpScreenWorkGroup.LoadIdolModelsByLocal();

			// ToDictionary throws ArgumentException if two idols share a card ID. The int-like
			// result of Get(false) is cast to float for the map.
			return pIdolModelList.ToDictionary(idol => idol.GetUserCard().cardId, idol => (float)idol.GetMotivation().Get( false ));
		}
		else
		{
			Dictionary<int, float> pDict = new Dictionary<int, float>();

			var pInputParamPack = HpScreenWorkGroup.LoadInputParamByLocal();
			var pUserDeck = pInputParamPack.FindUserDeck();
			
			// A card whose character is absent from pResponse.characters gets no entry, so the
			// result can hold fewer entries than the deck has cards.
			var userCards = pUserDeck.GetCards();
			for( int i = 0; i < userCards.Length; ++i )
			{
				var charaId = userCards[ i ].GetUserCharacter().characterId;
				var cardId  = userCards[ i ].cardId;
				
				// This is a linear scan for each card, and the break keeps only the first matching
				// character. With a 4-card deck and 10 response characters, at most 40 comparisons
				// run.
				for( int j = 0; j < pResponse.characters.Count; ++j )
				{
					if( charaId == pResponse.characters[ j ].id )
					{
						var motivation = pResponse.characters[ j ].motivation;
						
						// Dictionary.Add throws if the deck holds the same card ID twice.
						pDict.Add( cardId , motivation );
						
						break;
					}
				}
			}
			
			return pDict;
		}
	}
	
	/// <summary>
	/// Loads the GameObject resource at pPath, instantiates a copy and returns its T component.
	/// GetComponent searches only the root object, so the result is null when the root has no T.
	/// </summary>
	public static T LoadPrefab<T>(string pPath, Transform pParent=null) where T : MonoBehaviour
	{
		var prefab   = HpResourceManager.LoadResource<GameObject>( pPath );
		var instance = UnityEngine.Object.Instantiate( prefab );
		
		// Passing false for worldPositionStays keeps the prefab's local position, rotation and
		// scale relative to the new parent. Without a parent, the instance stays at the scene
		// root.
		if( pParent != null ) instance.transform.SetParent( pParent , false );

		return instance.GetComponent<T>();
	}
	
	/// <summary>
	/// Returns the log type, lowered from Error or Exception to Warning when the message contains
	/// either of the two CRIWARE error strings. Other messages and other log types pass through
	/// unchanged. The two checks run in sequence, so once the first lowers the type to Warning, the
	/// second sees Warning and leaves it.
	/// </summary>
	public static LogType IgnoreErrorHandling(string pLogString, LogType eLogType)
	{
		LogType pLogType = eLogType;
		
		pLogType = HackError("[CRIWARE] Error:E2015062223:", pLogString, pLogType);
		pLogType = HackError("[CRIWARE] Error:E2015062623:", pLogString, pLogType);
		
		return pLogType;
	}

	/// <summary>
	/// Only Error and Exception are lowered; Warning, Log and Assert are returned as given.
	/// Contains matches pIgnore anywhere in the message, not only at its start, and pLogString must
	/// not be null.
	/// </summary>
	static LogType HackError(string pIgnore, string pLogString, LogType eLogType)
	{
		LogType pLogType = eLogType;
		
		if (eLogType == LogType.Error ||
		    eLogType == LogType.Exception)
		{
			if (true == pLogString.Contains(pIgnore))
			{
				pLogType = LogType.Warning;
			}
		}
		
		return pLogType;
	}
}
