/*
 * Holds HpDef's shared static settings. These are root paths for master data, asset bundles,
 * audio, live assets and sprites that start out null, fixed relative subfolders and format
 * strings, date formats with a ja-JP culture and a nine-hour offset from UTC, and lookup tables.
 * Master data resolves in two hops: a record class such as HpMasterCard maps through
 * s_MASTER_TABLETYPE to an eMASTERTABLE value, and s_MASTER_TABLENAME maps that value to its key
 * string, here "cards". Screen and dialog enums map to prefab paths, and three private
 * dictionaries turn string keys into item, live reward and performance enums. Every table is
 * filled by a collection initializer when the type initializer runs, which calls Add, so a
 * duplicated key throws there and later uses of HpDef throw TypeInitializationException. The
 * private tables can be read only by code inside HpDef's partial declarations.
 */
#region Namespace declaration

using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;
using System.Text.RegularExpressions;

#endregion


/// <summary>
/// 百妙アプリケーション定義クラス.
/// 汎用的なenum定義や、文字列として利用される定数を定義する。
/// </summary>
public partial class HpDef
{
    /// <summary>
    /// デバッグ用実行フラグ.
    /// </summary>
    public static bool isDebug = true;

    /// <summary>
    /// アニメデバッグ用実行フラグ.
    /// </summary>
    public static bool isDebugAnim = true;



    // アセットバンドルをロード
    public static string s_PATH_MASTERDATA = null;
    /// <summary>
    /// Starts as null, like every root path in this block. As a public static that is not readonly,
    /// it keeps one value for the whole process, so an assignment changes the location for every
    /// reader at once. A read that happens before any assignment gets null.
    /// </summary>
    public static string s_PATH_MASTERVERSION = null;
    /// <summary>
    /// Null until assigned. No initializer in this class derives it from s_PATH_MASTERDATA or any
    /// other root, so each root in this group is set on its own, and nothing here keeps them
    /// pointing at a common folder.
    /// </summary>
    public static string s_PATH_ASSETBUNDLE = null;
    /// <summary>
    /// Root counterpart to the fixed relative segments further down, such as s_PATH_AUDIO and
    /// s_PATH_BGM_DATA. Those hold literal values from the start, while this field holds null until
    /// assigned, so any string built from this field before the assignment starts from null rather
    /// than a folder.
    /// </summary>
    public static string s_PATH_ASSETAUDIO = null;
    /// <summary>
    /// Null until assigned, like the other roots. It is a separate variable from s_PATH_ASSETBUNDLE
    /// and s_PATH_ASSETAUDIO, so changing either of those leaves this one unchanged, and the
    /// reverse holds as well.
    /// </summary>
    public static string s_PATH_ASSETCHARAGEKI = null;

    /// <summary>
    /// Sits on its own between the asset roots and the three file-path fields. It also starts as
    /// null, and because it is public and writable, any code in the program can set or replace it
    /// at any time; nothing here serializes concurrent writes.
    /// </summary>
    public static string s_PATH_SPRITE = null;

    /// <summary>
    /// First of three parallel file-path fields, for assets, asset bundles and masters. All three
    /// start as null, and none is computed from another, so each gets a value only through its own
    /// assignment.
    /// </summary>
    public static string s_ASSETS_CST_FILE_PATH = null;
    /// <summary>
    /// Sibling of s_ASSETS_CST_FILE_PATH. Because it holds a separate value for asset bundles, the
    /// two files can be located independently. A null here only means this field has not been
    /// assigned; it says nothing about the other two.
    /// </summary>
    public static string s_ASSET_BUNDLES_CST_FILE_PATH = null;
    /// <summary>
    /// Third of the trio, covering masters. Whether it is null does not depend on whether
    /// s_ASSETS_CST_FILE_PATH or s_ASSET_BUNDLES_CST_FILE_PATH has been set.
    /// </summary>
    public static string s_MASTERS_CST_FILE_PATH = null;

    /// <summary>
    /// Relative segment with a trailing slash and no leading one, so a file name can be appended
    /// directly. For example, s_PATH_AUDIO + "se01" gives "Audio/se01". Any prefix placed in front
    /// of it has to supply its own separator.
    /// </summary>
    public static string s_PATH_AUDIO = "Audio/";
    /// <summary>
    /// Composite format string rather than a ready path, so it has to go through string.Format
    /// before use. The custom specifier "000" pads an integer to at least three digits without
    /// truncating it: 7 gives "Voice/007/", 123 gives "Voice/123/", 1234 gives "Voice/1234/", and
    /// -5 gives "Voice/-005/". Any literal brace added to this text would have to be doubled, or
    /// string.Format throws a FormatException.
    /// </summary>
    public static string s_PATH_VOICE_DATA = "Voice/{0:000}/";
    /// <summary>
    /// Plain literal, unlike s_PATH_VOICE_DATA. It contains no placeholder, so it needs no
    /// string.Format call, and its text is used exactly as written.
    /// </summary>
    public static string s_PATH_CALL_BY_NAME_DATA = "Kakeai/";
    /// <summary>
    /// Holds "Bgm/" with no placeholder. Because it is a public static field that is not readonly,
    /// rather than a const, its value can change at runtime, and it is read from the field at each
    /// use instead of being copied into callers at compile time.
    /// </summary>
    public static string s_PATH_BGM_DATA = "Bgm/";
    /// <summary>
    /// Sits under the same "Voice/" prefix as s_PATH_VOICE_DATA but is a fixed string. For integer
    /// arguments that format yields digit folders such as "Voice/007/", so this named folder sits
    /// beside them under the same parent.
    /// </summary>
    public static string s_PATH_SUPPORTER_DATA = "Voice/supporter/";

    /// <summary>
    /// Base of the 3D live group that follows. This field and the ten below it all start as null
    /// and are separate variables, so assigning this one does not fill in s_PATH_ASSETLIVE_CHARA or
    /// any other member of the group.
    /// </summary>
    public static string s_PATH_ASSETLIVE = null;
    /// <summary>
    /// Null until assigned. No initializer appends a subfolder to s_PATH_ASSETLIVE to produce this
    /// value, so any relation to that base exists only in what the assigning code writes.
    /// </summary>
    public static string s_PATH_ASSETLIVE_CHARA = null;
    /// <summary>
    /// Kept apart from s_PATH_ASSETLIVE_DATA two lines below. The two are independent fields, so
    /// setting one leaves the other null.
    /// </summary>
    public static string s_PATH_ASSETLIVE_DATAEX = null;
    /// <summary>
    /// Another independent 3D live location that starts as null. Because it is a plain static, a
    /// later assignment silently overwrites an earlier one, and readers see whichever value was
    /// written last.
    /// </summary>
    public static string s_PATH_ASSETLIVE_PERFORMANCE = null;
    /// <summary>
    /// Counterpart of s_PATH_ASSETLIVE_DATAEX and of the 2D field s_PATH_ASSETLIVE2D_DATA. All
    /// three are distinct variables, and each starts as null.
    /// </summary>
    public static string s_PATH_ASSETLIVE_DATA = null;
    /// <summary>
    /// Has a 2D counterpart, s_PATH_ASSETLIVE2D_STAGE, which is a different field. Setting the 3D
    /// one does not set the 2D one, so code that handles both modes needs both assigned.
    /// </summary>
    public static string s_PATH_ASSETLIVE_STAGE = null;
    /// <summary>
    /// Spelled with no underscore between STAGE and DECO, whereas the 2D counterpart is
    /// s_PATH_ASSETLIVE2D_STAGE_DECO. Any code that looks fields up by name, for example through
    /// reflection, has to use each exact spelling.
    /// </summary>
    public static string s_PATH_ASSETLIVE_STAGEDECO = null;
    /// <summary>
    /// 3D-only location. The 2D group below has no matching field, so nothing in this class
    /// provides an outro path for 2D lives.
    /// </summary>
    public static string s_PATH_ASSETLIVE_OUTRO = null;
    /// <summary>
    /// Null until assigned. Like the outro field, it has no 2D counterpart in this class.
    /// </summary>
    public static string s_PATH_ASSETLIVE_KIZUNA = null;
    /// <summary>
    /// Shares the s_PATH_ASSETLIVE_KIZUNA prefix in its name only. Its value is a separate
    /// null-initialized string, not one derived from the field above.
    /// </summary>
    public static string s_PATH_ASSETLIVE_KIZUNA_SERIF = null;
    /// <summary>
    /// Last field of the 3D live group. Like its ten siblings, it has no default value, so a read
    /// before assignment returns null.
    /// </summary>
    public static string s_PATH_ASSETLIVE_OPTIONAL = null;

    /// <summary>
    /// Base of the 2D live group, parallel to s_PATH_ASSETLIVE. This group has five fields
    /// including this one, against eleven in the 3D group, so several 3D categories, such as outro
    /// and kizuna, have no 2D field here.
    /// </summary>
    public static string s_PATH_ASSETLIVE2D = null;
    /// <summary>
    /// 2D counterpart of s_PATH_ASSETLIVE_CHARA. It is a separate variable that starts as null and
    /// is not computed from s_PATH_ASSETLIVE2D.
    /// </summary>
    public static string s_PATH_ASSETLIVE2D_CHARA = null;
    /// <summary>
    /// 2D counterpart of s_PATH_ASSETLIVE_DATA. Unlike the 3D group, the 2D group has no DATAEX
    /// variant, so this is the only 2D data location here.
    /// </summary>
    public static string s_PATH_ASSETLIVE2D_DATA = null;
    /// <summary>
    /// Null until assigned. It is independent of s_PATH_ASSETLIVE_STAGE, so the 3D and 2D stage
    /// locations can differ.
    /// </summary>
    public static string s_PATH_ASSETLIVE2D_STAGE = null;
    /// <summary>
    /// Written with an underscore in STAGE_DECO, unlike the 3D field s_PATH_ASSETLIVE_STAGEDECO.
    /// The difference is only in the identifiers; both fields start as null.
    /// </summary>
    public static string s_PATH_ASSETLIVE2D_STAGE_DECO = null;

    /// <summary>
    /// Last of the null-initialized locations. Its name has no PATH, unlike the s_PATH_ fields, but
    /// it is declared and initialized the same way and gets a value only by assignment.
    /// </summary>
    public static string s_RESOURCE_DATA = null;

    /// <summary>
    /// 国際化マスターデータファイルパス
    /// </summary>
    public static string s_LOCALIZE_MASTER_PATH = "/../../LocalizeData/LocalizeMaster.json";
    /// <summary>
    /// ローカライズXMLファイル出力パス
    /// </summary>
    public static string s_LOCALIZE_OUTPUT_PATH = "/HYAKUPRO/Resources/Localize";

    //特定商取引法に基づく表記
    public static string s_ACT_ON_STC_PATH = "System/Corporate/ActOnSpecifiedCommercialTransactions_Android.html";
    //決済サービス法に基づく表記
    public static string s_PAYMENT_SERVICES_ACT_PATH = "System/Corporate/PaymentServicesAct_Android.html";
    //著作権情報表記
    public static string s_COPYRIGHT_PATH = "System/Corporate/CopyRight_Android.html";

    /// <summary>
    /// 日付のアプリ標準フォーマット.
    /// </summary>
    public static string s_DATE_FORMAT_DEFAULT = "M/d HH:mm(ddd)";

    /// <summary>
    /// 日付の詳細フォーマット
    /// </summary>
    public static string s_DATE_FORMAT_DETAIL = "yyyy/M/d HH:mm";

    /// <summary>
    /// 曜日フォーマット
    /// </summary>
    public static string s_DATE_FORMAT_WEEK = "ddd";

    /// <summary>
    /// 時刻データのリクエスト時のフォーマット
    /// </summary>
    public static string s_DATE_FORMAT_REQUEST = "yyyy-MM-ddTHH:mm:ss";

    /// <summary>
    /// リアルくじの期間表示アプリ標準フォーマット.
    /// </summary>
    public static string s_DATE_FORMAT_GASHA_PERIOD = "M/d HH:mm";

    /// <summary>
    /// 残り時間表示「時」「分」フォーマット.
    /// </summary>
    public static string s_DATE_FORMAT_REMAIN_HOUR = "HH:mm";

    /// <summary>
    /// 残り時間表示「分」「秒」フォーマット.
    /// </summary>
    public static string s_DATE_FORMAT_REMAIN_SEC = "mm:ss";

    /// <summary>
    /// 基準UNIX時刻
    /// </summary>
    public static DateTime s_UNIX_EPOCH_TIME = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// カルチャ.
    /// </summary>
    public static CultureInfo pCulture = new CultureInfo("ja-JP", false);

    // 時差
    public static System.TimeSpan s_TIME_DIFFERENCE = new System.TimeSpan(9, 0, 0);          // UTCと日本時間

    //
    // マスターデータ関連
    //

    /// <summary>
    /// マスターデータファイル名
    /// </summary>
    public static List<eMASTERTABLE> s_INITIAL_LOAD_MASTERDATA_DIRS = new List<eMASTERTABLE>() {
        eMASTERTABLE.CARD,
        eMASTERTABLE.CHARACTER,
    };

    /// <summary>
    /// マスターデータのアクセスキー名
    /// </summary>
    public static Dictionary<eMASTERTABLE, string> s_MASTER_TABLENAME
            = new Dictionary<eMASTERTABLE, string>
    {
        { eMASTERTABLE.DUMMY, "dummies" },
        { eMASTERTABLE.LEVEL, "levels" },
        { eMASTERTABLE.UNIT, "units" },
        { eMASTERTABLE.BIRTHDAY_CHIBI_CHARACTER_ASSETS, "birthday_chibi_character_assets" },
        { eMASTERTABLE.CHARACTER, "characters" },
        { eMASTERTABLE.CHARACTER_WORK_TYPE, "character_work_types" },
        { eMASTERTABLE.CARD, "cards" },
        { eMASTERTABLE.CHARACTER_TRUST_LEVEL, "character_trust_levels" },
        { eMASTERTABLE.CHARACTER_TRUST_EVENT, "character_trust_events" },
        { eMASTERTABLE.CHARACTER_POSITIONS, "character_positions" },
        { eMASTERTABLE.CHARACTER_PROFILES, "character_profiles" },
        { eMASTERTABLE.CARD_LEVEL, "card_levels" },
        { eMASTERTABLE.CARD_COSTUME, "card_costumes" },
        { eMASTERTABLE.CONST, "consts" },
        { eMASTERTABLE.POINTS, "points" },
        { eMASTERTABLE.SONG, "songs" },
        { eMASTERTABLE.SONG_CHARACTER_MOTION, "song_character_motions" },
        { eMASTERTABLE.SONG_TIMING, "song_timings" },
        { eMASTERTABLE.SONG_DIFFICULTY, "song_difficulties" },
        { eMASTERTABLE.SONG_DIFFICULTY_MISSION, "song_difficulties_missions" },
        { eMASTERTABLE.SP_LESSON_MENUS, "sp_lesson_menus" },
        { eMASTERTABLE.SP_LESSON_CELLS, "sp_lesson_cells" },
        { eMASTERTABLE.SP_LESSON_CELL_CONDITION_SETS, "sp_lesson_cell_condition_sets" },
        { eMASTERTABLE.SP_LESSON_CELL_CONDITION_SET_RELATIONS, "sp_lesson_cell_condition_set_relations" },
        { eMASTERTABLE.SP_LESSON_CELL_CONDITIONS, "sp_lesson_cell_conditions" },
        { eMASTERTABLE.SP_LESSON_MENU_CONDITION_SETS, "sp_lesson_menu_condition_sets" },
        { eMASTERTABLE.SP_LESSON_MENU_CONDITION_SET_RELATIONS, "sp_lesson_menu_condition_set_relations" },
        { eMASTERTABLE.SP_LESSON_MENU_CONDITIONS, "sp_lesson_menu_conditions" },
        { eMASTERTABLE.SP_LESSON_CELL_REWARDS, "sp_lesson_cell_rewards" },
        { eMASTERTABLE.SP_LESSON_CHIBI_CHARACTER_MESSAGES, "sp_lesson_chibi_character_messages" },
        { eMASTERTABLE.SP_LESSON_CHARACTER_MESSAGES, "sp_lesson_character_messages" },
        { eMASTERTABLE.MAIN_AREA, "main_areas" },
        { eMASTERTABLE.MAIN_CHAPTER, "main_chapters" },
        { eMASTERTABLE.MAIN_QUEST, "main_quests" },
        { eMASTERTABLE.MAIN_QUEST_CONDITION_MISSION, "main_quest_condition_missions" },
        { eMASTERTABLE.MAIN_QUEST_CONDITION_MISSION_REWARD_ITEM, "main_quest_condition_mission_reward_items" },
        { eMASTERTABLE.MAIN_QUEST_MOTIVATIONS, "main_quest_motivations" },
        { eMASTERTABLE.MAIN_QUEST_RELEASE_CONDITION, "main_quest_release_conditions" },
        { eMASTERTABLE.MAIN_QUEST_REQUIRING_SONG, "main_quest_requiring_songs" },
        { eMASTERTABLE.MAIN_QUEST_WORKS, "main_quest_works" },
        { eMASTERTABLE.MARATHON_CHARACTER_WORDS, "marathon_character_words" },
        { eMASTERTABLE.MARATHON_POINTS, "marathon_points" },
        { eMASTERTABLE.MARATHON_POINT_REWARDS, "marathon_point_rewards" },
        { eMASTERTABLE.MARATHON_ITERATING_POINTS, "marathon_iterating_points" },
        { eMASTERTABLE.MARATHON_ITERATING_POINT_REWARDS, "marathon_iterating_point_rewards" },
        { eMASTERTABLE.MARATHON_RANKING_RANGES, "marathon_ranking_ranges" },
        { eMASTERTABLE.MARATHON_RANKING_RANGE_REWARDS, "marathon_ranking_range_rewards" },
        { eMASTERTABLE.MARATHON_FOCUS_CARDS, "marathon_focus_cards" },
        { eMASTERTABLE.MARATHON_FOCUS_CARD_LEVEL, "marathon_focus_card_levels" },
        { eMASTERTABLE.MARATHON_FOCUS_CARD_WORDS, "marathon_focus_card_words" },
        { eMASTERTABLE.MARATHON_SPECIAL_CARDS, "marathon_special_cards" },
        { eMASTERTABLE.MARATHON_SPECIAL_CARD_LIMIT_BREAKING, "marathon_special_card_limit_breakings" },
        { eMASTERTABLE.MARATHON_PERFORMANCE_COEFFICIENTS, "marathon_performance_coefficients" },
        { eMASTERTABLE.MARATHON_LEVELS, "marathon_levels" },
        { eMASTERTABLE.MARATHON_BOOSTS, "marathon_boosts" },
        { eMASTERTABLE.MARATHON_QUESTS, "marathon_quests" },
        { eMASTERTABLE.MARATHON_QUEST_MOTIVATIONS, "marathon_quest_motivations" },
        { eMASTERTABLE.MARATHON_QUEST_WORKS, "marathon_quest_works" },
        { eMASTERTABLE.MARATHON_REQUIRING_SONGS, "marathon_requiring_songs" },
        { eMASTERTABLE.MEMORIAL_CARD, "memorial_cards" },
        { eMASTERTABLE.MEMORIAL_CARD_CATEGORY, "memorial_card_categories" },
        { eMASTERTABLE.OUTWORKS, "outworks" },
        { eMASTERTABLE.OUTWORK_REWARD_CELLS, "outwork_reward_cells" },
        { eMASTERTABLE.OUTWORK_REWARDS, "outwork_rewards" },
        { eMASTERTABLE.MEDALS, "medals" },
        { eMASTERTABLE.TALKS, "talks" },
        { eMASTERTABLE.CHARACTER_WORDS, "character_words" },
        { eMASTERTABLE.CARD_COSTUME_TALK_LAYOUTS, "card_costume_talk_layouts" },
        { eMASTERTABLE.CARD_COSTUME_TALK_CUTINS, "card_costume_talk_cutins" },
        { eMASTERTABLE.CHARACTER_FRIENDSHIPS, "character_friendships" },
        { eMASTERTABLE.CHARACTER_FRIENDSHIP_EVENTS, "character_friendship_events" },
        { eMASTERTABLE.CHARACTER_FRIENDSHIP_LEVELS, "character_friendship_levels" },
        { eMASTERTABLE.CHARACTER_FRIENDSHIP_PERFORMANCE_COEFFICIENTS, "character_friendship_performance_coefficients" },
        { eMASTERTABLE.CHARACTER_VOICES, "voice_book_items" },
        { eMASTERTABLE.CYCLE_AUTO_LIVE_ROULETTE_DIFFICULTIES, "cycle_auto_live_roulette_difficulties" },
        { eMASTERTABLE.CYCLE_AUTO_LIVE_ROULETTE_SUCCESS_PROB_PERCENTS, "cycle_auto_live_roulette_success_prob_percents" },
        { eMASTERTABLE.CYCLE_PARTY_LIVE_SCORE_RANK, "cycle_party_live_score_ranks" },
        { eMASTERTABLE.CYCLE_CHARACTER_WORDS, "cycle_character_words" },
        { eMASTERTABLE.CYCLE_POINTS, "cycle_points" },
        { eMASTERTABLE.CYCLE_POINT_REWARDS, "cycle_point_rewards" },
        { eMASTERTABLE.CYCLE_ITERATING_POINTS, "cycle_iterating_points" },
        { eMASTERTABLE.CYCLE_ITERATING_POINT_REWARDS, "cycle_iterating_point_rewards" },
        { eMASTERTABLE.CYCLE_RANKING_RANGES, "cycle_ranking_ranges" },
        { eMASTERTABLE.CYCLE_RANKING_RANGE_REWARDS, "cycle_ranking_range_rewards" },
        { eMASTERTABLE.CYCLE_FOCUS_CARDS, "cycle_focus_cards" },
        { eMASTERTABLE.CYCLE_FOCUS_CARD_LEVEL, "cycle_focus_card_levels" },
        { eMASTERTABLE.CYCLE_FOCUS_CARD_WORDS, "cycle_focus_card_words" },
        { eMASTERTABLE.CYCLE_SPECIAL_CARDS, "cycle_special_cards" },
        { eMASTERTABLE.CYCLE_SPECIAL_CARD_LIMIT_BREAKING, "cycle_special_card_limit_breakings" },
        { eMASTERTABLE.CYCLE_PERFORMANCE_COEFFICIENTS, "cycle_performance_coefficients" },
        { eMASTERTABLE.CYCLE_LEVELS, "cycle_levels" },
        { eMASTERTABLE.CYCLE_BOOSTS, "cycle_boosts" },
        { eMASTERTABLE.CYCLE_QUESTS, "cycle_quests" },
        { eMASTERTABLE.CYCLE_QUEST_MOTIVATIONS, "cycle_quest_motivations" },
        { eMASTERTABLE.CYCLE_QUEST_WORKS, "cycle_quest_works" },
        { eMASTERTABLE.CYCLE_REQUIRING_SONGS, "cycle_requiring_songs" },
        { eMASTERTABLE.EXCHANGE_CATEGORIES, "exchange_categories" },
        { eMASTERTABLE.EXCHANGE_LISTS, "exchange_lists" },
        { eMASTERTABLE.EXCHANGE_ITEMS, "exchange_items" },
        { eMASTERTABLE.EXCHANGE_LIST_DISPLAY_ITEMS, "exchange_list_display_items" },
        { eMASTERTABLE.SPEAKS, "speaks" },
        { eMASTERTABLE.ITEMS, "items" },
        { eMASTERTABLE.DESCRIPTIONS, "descriptions" },
        { eMASTERTABLE.CARD_LIMIT_BREAKING_COUNTS, "card_limit_breaking_counts" },
        { eMASTERTABLE.CARD_LIMIT_BREAKING_COUNT_REWARDS, "card_limit_breaking_count_rewards" },
        { eMASTERTABLE.ERROR_ACTION, "error_actions" },
        { eMASTERTABLE.PERFORMANCE, "performances" },
        { eMASTERTABLE.PERFORMANCES_EFFECT, "performance_effects" },
        { eMASTERTABLE.FRIENDSHIP_PERFORMANCE_COEFFICIENT, "character_friendship_performance_coefficients" },
        { eMASTERTABLE.DRAMA, "dramas" },
        { eMASTERTABLE.DRAMA_CHARACTER, "drama_characters" },
        { eMASTERTABLE.DRAMA_ASSETS, "drama_assets" },
        { eMASTERTABLE.LIMIT_BREAKING_CONDITIONS, "limit_breaking_conditions" },
        { eMASTERTABLE.LIVE, "lives" },
        { eMASTERTABLE.LIVE_STAGE, "live_stages" },
        { eMASTERTABLE.LIVE_STAGE_DECO, "live_stage_decos" },
        { eMASTERTABLE.LIVE_CHARACTER_VOICE, "live_character_voices" },
        { eMASTERTABLE.CARD_LIVE_COSTUME, "card_live_costumes" },
        { eMASTERTABLE.LIVE_CHARACTER_EX, "live_character_exs" },
        { eMASTERTABLE.LIVE_CHARACTER_FRIENDSHIP, "live_character_friendships" },
        { eMASTERTABLE.LIVE_CHARACTER_FRIENDSHIP_LEVEL, "live_character_friendship_levels" },
        { eMASTERTABLE.TIPS, "tips" },
        { eMASTERTABLE.TUTORIAL_MESSAGES, "tutorial_messages" },
        { eMASTERTABLE.TUTORIAL_ASSETS, "tutorial_assets" },
        { eMASTERTABLE.WORDS, "words" },
        { eMASTERTABLE.BEGINNER_MISSIONS, "beginner_missions" },
        { eMASTERTABLE.BEGINNER_MISSION_CELLS, "beginner_mission_cells" },
        { eMASTERTABLE.BEGINNER_MISSION_REWARD_SETS, "beginner_mission_reward_sets" },
        { eMASTERTABLE.BEGINNER_MISSION_REWARD_ITEMS, "beginner_mission_reward_items" },
        { eMASTERTABLE.MISSION, "missions" },
        { eMASTERTABLE.MISSION_REWARD_ITEM, "mission_reward_items" },
        { eMASTERTABLE.SAIKO_LIVE_SEASON_ASSETS, "saiko_live_season_assets" },
        { eMASTERTABLE.SAIKO_LIVE_SEASON_CHARACTERS, "saiko_live_season_characters" },
        { eMASTERTABLE.ALBUM_CARDS, "album_cards" },
    };


    /// <summary>
    /// マスターデータのクラスとアクセスキー名の対応表
    /// </summary>
    public static readonly Dictionary<System.Type, eMASTERTABLE> s_MASTER_TABLETYPE
            = new Dictionary<Type, eMASTERTABLE>
    {
        { typeof(HpMasterDummy), eMASTERTABLE.DUMMY },
        { typeof(HpMasterLevel), eMASTERTABLE.LEVEL },
        { typeof(HpMasterUnit), eMASTERTABLE.UNIT },
        { typeof(HpMasterBirthdayChibicharaAssets), eMASTERTABLE.BIRTHDAY_CHIBI_CHARACTER_ASSETS },
        { typeof(HpMasterCharacter), eMASTERTABLE.CHARACTER },
        { typeof(HpMasterCharacterWorkType), eMASTERTABLE.CHARACTER_WORK_TYPE },
        { typeof(HpMasterCard), eMASTERTABLE.CARD },
        { typeof(HpMasterCharacterTrustLevel), eMASTERTABLE.CHARACTER_TRUST_LEVEL },
        { typeof(HpMasterCharacterTrustEvent), eMASTERTABLE.CHARACTER_TRUST_EVENT },
        { typeof(HpMasterCharacterPositions), eMASTERTABLE.CHARACTER_POSITIONS },
        { typeof(HpMasterCharacterProfiles), eMASTERTABLE.CHARACTER_PROFILES },
        { typeof(HpMasterVoiceBookItem), eMASTERTABLE.CHARACTER_VOICES },
        { typeof(HpMasterCardLevel), eMASTERTABLE.CARD_LEVEL },
        { typeof(HpMasterCardCostume), eMASTERTABLE.CARD_COSTUME },
        { typeof(HpMasterCardLiveCostume), eMASTERTABLE.CARD_LIVE_COSTUME },
        { typeof(HpMasterPoints), eMASTERTABLE.POINTS },
        { typeof(HpMasterSong), eMASTERTABLE.SONG },
        { typeof(HpMasterSongCharacterMotion), eMASTERTABLE.SONG_CHARACTER_MOTION },
        { typeof(HpMasterSongTiming), eMASTERTABLE.SONG_TIMING },
        { typeof(HpMasterSongDifficulty), eMASTERTABLE.SONG_DIFFICULTY },
        { typeof(HpMasterSpLessonMenus), eMASTERTABLE.SP_LESSON_MENUS },
        { typeof(HpMasterSpLessonCells), eMASTERTABLE.SP_LESSON_CELLS },
        { typeof(HpMasterSpLessonCellCondSets), eMASTERTABLE.SP_LESSON_CELL_CONDITION_SETS },
        { typeof(HpMasterSpLessonCellCondSetRelations), eMASTERTABLE.SP_LESSON_CELL_CONDITION_SET_RELATIONS },
        { typeof(HpMasterSpLessonCellCond), eMASTERTABLE.SP_LESSON_CELL_CONDITIONS },
        { typeof(HpMasterSpLessonMenuCondSets), eMASTERTABLE.SP_LESSON_MENU_CONDITION_SETS },
        { typeof(HpMasterSpLessonMenuCondSetRelations), eMASTERTABLE.SP_LESSON_MENU_CONDITION_SET_RELATIONS },
        { typeof(HpMasterSpLessonMenuCond), eMASTERTABLE.SP_LESSON_MENU_CONDITIONS },
        { typeof(HpMasterSpLessonCellRewards), eMASTERTABLE.SP_LESSON_CELL_REWARDS },
        { typeof(HpMasterSpLessonCharaMessages), eMASTERTABLE.SP_LESSON_CHARACTER_MESSAGES },
        { typeof(HpMasterspLessonChibiCharaMessages), eMASTERTABLE.SP_LESSON_CHIBI_CHARACTER_MESSAGES },
        { typeof(HpMasterMainArea), eMASTERTABLE.MAIN_AREA },
        { typeof(HpMasterMainChapter), eMASTERTABLE.MAIN_CHAPTER },
        { typeof(HpMasterMainQuest), eMASTERTABLE.MAIN_QUEST },
        { typeof(HpMasterMainQuestConditionMission), eMASTERTABLE.MAIN_QUEST_CONDITION_MISSION },
        { typeof(HpMasterMainQuestConditionMissionRewardItem), eMASTERTABLE.MAIN_QUEST_CONDITION_MISSION_REWARD_ITEM },
        { typeof(HpMasterMainQuestMotivation), eMASTERTABLE.MAIN_QUEST_MOTIVATIONS },
        { typeof(HpMasterMainQuestReleaseCondition), eMASTERTABLE.MAIN_QUEST_RELEASE_CONDITION },
        { typeof(HpMasterMainQuestRequiringSong), eMASTERTABLE.MAIN_QUEST_REQUIRING_SONG },
        { typeof(HpMasterMainQuestWork), eMASTERTABLE.MAIN_QUEST_WORKS },
        { typeof(HpMasterMarathonCharacterWords), eMASTERTABLE.MARATHON_CHARACTER_WORDS },
        { typeof(HpMasterMarathonPoints), eMASTERTABLE.MARATHON_POINTS },
        { typeof(HpMasterMarathonPointRewards), eMASTERTABLE.MARATHON_POINT_REWARDS },
        { typeof(HpMasterMarathonIteratingPoints), eMASTERTABLE.MARATHON_ITERATING_POINTS },
        { typeof(HpMasterMarathonIteratingPointsRewards), eMASTERTABLE.MARATHON_ITERATING_POINT_REWARDS },
        { typeof(HpMasterMarathonRankingRanges), eMASTERTABLE.MARATHON_RANKING_RANGES },
        { typeof(HpMasterMarathonRankingRangesRewards), eMASTERTABLE.MARATHON_RANKING_RANGE_REWARDS },
        { typeof(HpMasterMarathonFocusCard), eMASTERTABLE.MARATHON_FOCUS_CARDS },
        { typeof(HpMasterMarathonFocusCardLevel), eMASTERTABLE.MARATHON_FOCUS_CARD_LEVEL },
        { typeof(HpMasterMarathonFocusCardWords), eMASTERTABLE.MARATHON_FOCUS_CARD_WORDS },
        { typeof(HpMasterMarathonSpecialCards), eMASTERTABLE.MARATHON_SPECIAL_CARDS },
        { typeof(HpMasterMarathonSpecialCardLimitBreaking), eMASTERTABLE.MARATHON_SPECIAL_CARD_LIMIT_BREAKING },
        { typeof(HpMasterMarathonPerformanceCoefficients), eMASTERTABLE.MARATHON_PERFORMANCE_COEFFICIENTS },
        { typeof(HpMasterMarathonLevel), eMASTERTABLE.MARATHON_LEVELS },
        { typeof(HpMasterMarathonBoosts), eMASTERTABLE.MARATHON_BOOSTS },
        { typeof(HpMasterMarathonQuest), eMASTERTABLE.MARATHON_QUESTS },
        { typeof(HpMasterMarathonQuestMotivation), eMASTERTABLE.MARATHON_QUEST_MOTIVATIONS },
        { typeof(HpMasterMarathonQuestWork), eMASTERTABLE.MARATHON_QUEST_WORKS },
        { typeof(HpMasterMarathonRequiringSongs), eMASTERTABLE.MARATHON_REQUIRING_SONGS },
        { typeof(HpMasterMemorialCard), eMASTERTABLE.MEMORIAL_CARD },
        { typeof(HpMasterMemorialCardCategory), eMASTERTABLE.MEMORIAL_CARD_CATEGORY },
        { typeof(HpMasterOutwork), eMASTERTABLE.OUTWORKS },
        { typeof(HpMasterOutworkRewardCell), eMASTERTABLE.OUTWORK_REWARD_CELLS },
        { typeof(HpMasterOutworkReward), eMASTERTABLE.OUTWORK_REWARDS },
        { typeof(HpMasterMedals), eMASTERTABLE.MEDALS },
        { typeof(HpMasterTalks), eMASTERTABLE.TALKS },
        { typeof(HpMasterCyclePartyLiveScoreRank), eMASTERTABLE.CYCLE_PARTY_LIVE_SCORE_RANK },
        { typeof(HpMasterCycleAutoLiveRouletteDifficulties), eMASTERTABLE.CYCLE_AUTO_LIVE_ROULETTE_DIFFICULTIES },
        { typeof(HpMasterCycleAutoLiveRouletteSuccessProbPercents), eMASTERTABLE.CYCLE_AUTO_LIVE_ROULETTE_SUCCESS_PROB_PERCENTS },
        { typeof(HpMasterCharacterWords), eMASTERTABLE.CHARACTER_WORDS },
        { typeof(HpMasterCardTalkLayouts), eMASTERTABLE.CARD_COSTUME_TALK_LAYOUTS },
        { typeof(HpMasterCardCostumeTalkCutins), eMASTERTABLE.CARD_COSTUME_TALK_CUTINS },
        { typeof(HpMasterCharacterFriendships), eMASTERTABLE.CHARACTER_FRIENDSHIPS },
        { typeof(HpMasterCharacterFriendshipEvents), eMASTERTABLE.CHARACTER_FRIENDSHIP_EVENTS },
        { typeof(HpMasterCharacterFriendshipLevels), eMASTERTABLE.CHARACTER_FRIENDSHIP_LEVELS },
        { typeof(HpMasterCycleCharacterWords), eMASTERTABLE.CYCLE_CHARACTER_WORDS },
        { typeof(HpMasterCyclePoints), eMASTERTABLE.CYCLE_POINTS },
        { typeof(HpMasterCyclePointRewards), eMASTERTABLE.CYCLE_POINT_REWARDS },
        { typeof(HpMasterCycleIteratingPoints), eMASTERTABLE.CYCLE_ITERATING_POINTS },
        { typeof(HpMasterCycleIteratingPointsRewards), eMASTERTABLE.CYCLE_ITERATING_POINT_REWARDS },
        { typeof(HpMasterCycleRankingRanges), eMASTERTABLE.CYCLE_RANKING_RANGES },
        { typeof(HpMasterCycleRankingRangesRewards), eMASTERTABLE.CYCLE_RANKING_RANGE_REWARDS },
        { typeof(HpMasterCycleFocusCard), eMASTERTABLE.CYCLE_FOCUS_CARDS },
        { typeof(HpMasterCycleFocusCardLevel), eMASTERTABLE.CYCLE_FOCUS_CARD_LEVEL },
        { typeof(HpMasterCycleFocusCardWords), eMASTERTABLE.CYCLE_FOCUS_CARD_WORDS },
        { typeof(HpMasterCycleSpecialCards), eMASTERTABLE.CYCLE_SPECIAL_CARDS },
        { typeof(HpMasterCycleSpecialCardLimitBreaking), eMASTERTABLE.CYCLE_SPECIAL_CARD_LIMIT_BREAKING },
        { typeof(HpMasterCyclePerformanceCoefficients), eMASTERTABLE.CYCLE_PERFORMANCE_COEFFICIENTS },
        { typeof(HpMasterCycleLevel), eMASTERTABLE.CYCLE_LEVELS },
        { typeof(HpMasterCycleBoosts), eMASTERTABLE.CYCLE_BOOSTS },
        { typeof(HpMasterCycleQuest), eMASTERTABLE.CYCLE_QUESTS },
        { typeof(HpMasterCycleQuestMotivation), eMASTERTABLE.CYCLE_QUEST_MOTIVATIONS },
        { typeof(HpMasterCycleQuestWork), eMASTERTABLE.CYCLE_QUEST_WORKS },
        { typeof(HpMasterCycleRequiringSongs), eMASTERTABLE.CYCLE_REQUIRING_SONGS },
        { typeof(HpMasterExchangeCategories), eMASTERTABLE.EXCHANGE_CATEGORIES },
        { typeof(HpMasterExchangeLists), eMASTERTABLE.EXCHANGE_LISTS },
        { typeof(HpMasterExchangeItems), eMASTERTABLE.EXCHANGE_ITEMS },
        { typeof(HpMasterExchangeListDisplayItems), eMASTERTABLE.EXCHANGE_LIST_DISPLAY_ITEMS },
        { typeof(HpMasterSpeaks), eMASTERTABLE.SPEAKS },
        { typeof(HpMasterItems), eMASTERTABLE.ITEMS },
        { typeof(HpMasterDescriptions), eMASTERTABLE.DESCRIPTIONS },
        { typeof(HpMasterCardLimitBreakingCounts), eMASTERTABLE.CARD_LIMIT_BREAKING_COUNTS },
        { typeof(HpMasterCardLimitBreakingCountRewards), eMASTERTABLE.CARD_LIMIT_BREAKING_COUNT_REWARDS },
        { typeof(HpMasterLimitBreakingCondition), eMASTERTABLE.LIMIT_BREAKING_CONDITIONS },
        { typeof(HpMasterPerformance), eMASTERTABLE.PERFORMANCE },
        { typeof(HpMasterPerformanceEffect), eMASTERTABLE.PERFORMANCES_EFFECT },
        { typeof(HpMasterFriendShipPerformanceCoefficient), eMASTERTABLE.FRIENDSHIP_PERFORMANCE_COEFFICIENT },
        { typeof(HpMasterDrama), eMASTERTABLE.DRAMA },
        { typeof(HpMasterDramaCharacters), eMASTERTABLE.DRAMA_CHARACTER },
        { typeof(HpMasterDramaAssets), eMASTERTABLE.DRAMA_ASSETS },
        { typeof(HpMasterLive), eMASTERTABLE.LIVE },
        { typeof(HpMasterLiveStage), eMASTERTABLE.LIVE_STAGE },
        { typeof(HpMasterLiveStageDeco), eMASTERTABLE.LIVE_STAGE_DECO },
        { typeof(HpMasterLiveCharacterVoice), eMASTERTABLE.LIVE_CHARACTER_VOICE },
        { typeof(HpMasterLiveCharacterEx), eMASTERTABLE.LIVE_CHARACTER_EX },
        { typeof(HpMasterLiveCharacterFriendship), eMASTERTABLE.LIVE_CHARACTER_FRIENDSHIP },
        { typeof(HpMasterLiveCharacterFriendshipLevel), eMASTERTABLE.LIVE_CHARACTER_FRIENDSHIP_LEVEL },
        { typeof(HpMasterTips), eMASTERTABLE.TIPS },
        { typeof(HpMasterTutorialMessages), eMASTERTABLE.TUTORIAL_MESSAGES },
        { typeof(HpMasterTutorialAssets), eMASTERTABLE.TUTORIAL_ASSETS },
        { typeof(HpMasterWords), eMASTERTABLE.WORDS },
        { typeof(HpMasterConst), eMASTERTABLE.CONST },
        { typeof(HpMasterBeginnerMission), eMASTERTABLE.BEGINNER_MISSIONS },
        { typeof(HpMasterBeginnerMissionCells), eMASTERTABLE.BEGINNER_MISSION_CELLS },
        { typeof(HpMasterBeginnerMissionRewardSets), eMASTERTABLE.BEGINNER_MISSION_REWARD_SETS },
        { typeof(HpMasterBeginnerMissionRewardItems), eMASTERTABLE.BEGINNER_MISSION_REWARD_ITEMS },
        { typeof(HpMasterMission), eMASTERTABLE.MISSION },
        { typeof(HpMasterMissionRewardItem), eMASTERTABLE.MISSION_REWARD_ITEM },
        { typeof(HpMasterSaikoLiveSeasonAsset), eMASTERTABLE.SAIKO_LIVE_SEASON_ASSETS },
        { typeof(HpMasterSaikoLiveSeasonCharacter), eMASTERTABLE.SAIKO_LIVE_SEASON_CHARACTERS },
        { typeof(HpMasterAlbumCards), eMASTERTABLE.ALBUM_CARDS },
    };


    //
    // 画面、ダイアログ関連
    //

    /// <summary>
    /// 画面名→プレハブパスの対応表
    /// </summary>
    private static Dictionary<eSCREENPATHTYPE, string> s_ScreenPathMap
            = new Dictionary<eSCREENPATHTYPE, string> {
        { eSCREENPATHTYPE.AREA_QUEST_SELECT, "Screen/ScreenAreaQuestSelect" },
        { eSCREENPATHTYPE.ALBUM, "Screen/ScreenAlbum" },
        { eSCREENPATHTYPE.CARD_DETAIL, "Screen/ScreenCardDetail" },
        { eSCREENPATHTYPE.CHALLENGE_LIVE, "Screen/ScreenChallengeLive" },
        { eSCREENPATHTYPE.CHAPTER_SELECT, "Screen/ScreenChapterSelect" },
        { eSCREENPATHTYPE.CYCLE_TOP, "Screen/ScreenCycleEvent" },
        { eSCREENPATHTYPE.CYCLE_EPISODE_SELECT, "Screen/ScreenCycleEpisodeSelectGroup" },
        { eSCREENPATHTYPE.CYCLE_CONFIRM_PREPARE, "Screen/ScreenCycleConfirmPrepare" },
        { eSCREENPATHTYPE.CYCLE_EVENT_LIVE_TOP, "Screen/ScreenCycleEventLiveTop" },
        { eSCREENPATHTYPE.CYCLE_AUTO_LIVE, "Screen/ScreenCycleAutoLive" },
        { eSCREENPATHTYPE.EXCHANGE, "Screen/ScreenExchange" },
        { eSCREENPATHTYPE.IDOL_FILE_TOP, "Screen/ScreenIdolFileTop" },
        { eSCREENPATHTYPE.IDOL_FILE_DETAIL, "Screen/ScreenIdolFileDetail" },
        { eSCREENPATHTYPE.IDOL_FILE_ALBUM, "Screen/ScreenIdolFileAlbum" },
        { eSCREENPATHTYPE.IDOL_FILE_STORY, "Screen/ScreenIdolFileStory" },
        { eSCREENPATHTYPE.VOICE_LIST, "Screen/ScreenVoiceList" },
        { eSCREENPATHTYPE.IDOL_FILE_KIZUNA, "Screen/ScreenIdolFileKizuna" },
        { eSCREENPATHTYPE.CHARAGEKI, "Screen/ScreenCharageki" },
        { eSCREENPATHTYPE.CONFIRM_PREPARE, "Screen/ScreenConfirmPrepare" },
        { eSCREENPATHTYPE.DEBUG_USER_DATA, "Screen/ScreenDebugUserData" },
        { eSCREENPATHTYPE.DECK_EDIT, "Screen/ScreenDeckEditGroup" },
        { eSCREENPATHTYPE.EVENT_LIMITED_APPEAL_TIME, "Screen/ScreenEventLimitedAppealTime" },
        { eSCREENPATHTYPE.EVENT_CHALLENGE_STAGE, "Screen/ScreenChallengeStage" },
        { eSCREENPATHTYPE.EVENT_CHALLENGE_STAGE_PREPARATION, "Screen/ScreenChallengeStagePreparation" },
        { eSCREENPATHTYPE.EVENT_CHALLENGE_STAGE_RESULT, "Screen/ScreenChallengeStageResultGroup" },
        { eSCREENPATHTYPE.EVENT_REWARD_LIST, "Screen/ScreenEventRewardList" },
        { eSCREENPATHTYPE.EVENT_STAGE_OPENING, "Screen/ScreenEventStageOpening" },
        { eSCREENPATHTYPE.MARATHON_EVENT_STAGE, "Screen/ScreenMarathonEventStage" },
        { eSCREENPATHTYPE.MARATHON_EVENT_STAGE_RESULT, "Screen/ScreenMarathonEventStageResultGroup" },
        { eSCREENPATHTYPE.FRIEND_LIST, "Screen/ScreenFriendList" },
        { eSCREENPATHTYPE.FRIEND_SELECT, "Screen/ScreenFriendSelect" },
        { eSCREENPATHTYPE.GASHA, "Screen/ScreenGasha" },
        { eSCREENPATHTYPE.GASHA_DRAWING, "Screen/ScreenGashaDrawing" },
        { eSCREENPATHTYPE.GASHA_RESULT, "Screen/ScreenGashaResult" },
        { eSCREENPATHTYPE.HI_SCORE_RANKING, "Screen/ScreenHiScoreRanking" },
        { eSCREENPATHTYPE.IDOL_LIST, "Screen/ScreenIdolList" },
        { eSCREENPATHTYPE.IDLE_LIST_DUMMY, "Screen/ScreenIdleList_Dummy" },
        { eSCREENPATHTYPE.IDOL_FILE, "Screen/ScreenIdolFileGroup" },
        { eSCREENPATHTYPE.INITIAL_LOADING, "Screen/ScreenInitialLoading" },
        { eSCREENPATHTYPE.KIZUNA_PICTURE_BOOK, "Screen/ScreenKizunaPictureBook" },
        { eSCREENPATHTYPE.LESSON_TOP, "Screen/ScreenLessonTop" },
        { eSCREENPATHTYPE.LIVE_TOP, "Screen/ScreenLiveTop" },
        { eSCREENPATHTYPE.MARATHON_TOP, "Screen/ScreenMarathonEvent" },
        { eSCREENPATHTYPE.MARATHON_EPISODE_SELECT, "Screen/ScreenMarathonEpisodeSelectGroup" },
        { eSCREENPATHTYPE.MARATHON_CONFIRM_PREPARE, "Screen/ScreenMarathonConfirmPrepare" },
        { eSCREENPATHTYPE.MARATHON_EVENT_LIVE_TOP, "Screen/ScreenMarathonEventLiveTop" },
        { eSCREENPATHTYPE.MARATHON_STAGE_OPENING, "Screen/ScreenMarathonStageOpening" },
        { eSCREENPATHTYPE.MARATHON_START_PROMOTION, "Screen/ScreenEventStartEffect" },
        { eSCREENPATHTYPE.EVENT_AWARD, "Screen/ScreenEventAwards" },
        { eSCREENPATHTYPE.MEDAL_SETTING, "Screen/ScreenMedalSetting" },
        { eSCREENPATHTYPE.MEMORIAL_CARD, "Screen/ScreenMemorialCardGroup" },
        { eSCREENPATHTYPE.SAIKO_LIVE_COLLABO_RANKING, "Screen/ScreenSaikoLiveCollaboRanking" },
        { eSCREENPATHTYPE.SAIKO_LIVE_DECK_SELECT, "Screen/ScreenSaikoLiveDeckSelect" },
        { eSCREENPATHTYPE.SAIKO_LIVE_DECK_SELECT_FOR_MV, "Screen/ScreenSaikoLiveDeckSelectForMV" },
        { eSCREENPATHTYPE.SAIKO_LIVE_GRADE_REWARD, "Screen/ScreenSaikoLiveGradeReward" },
        { eSCREENPATHTYPE.SAIKO_LIVE_PAST_RANKING, "Screen/ScreenSaikoLivePastRanking" },
        { eSCREENPATHTYPE.SAIKO_LIVE_RANKING, "Screen/ScreenSaikoLiveRanking" },
        { eSCREENPATHTYPE.SAIKO_LIVE_REWARD_CONFIRMATION, "Screen/ScreenSaikoLiveRewardConfirmation" },
        { eSCREENPATHTYPE.SAIKO_LIVE_TOP, "Screen/ScreenSaikoLiveGroup" },
        { eSCREENPATHTYPE.TITLE, "Screen/ScreenTitle" },
        { eSCREENPATHTYPE.MY_PAGE, "Screen/ScreenMyPage" },
        { eSCREENPATHTYPE.OMNI_LIVE, "Screen/ScreenOmniLive" },
        { eSCREENPATHTYPE.OMNI_LIVE2D, "Screen/ScreenOmniLive2D" },
        { eSCREENPATHTYPE.PRACTICE_LIVE, "Screen/ScreenPracticeLive" },
        { eSCREENPATHTYPE.TRIM_CHECK_LIVE, "Screen/ScreenTrimCheckLive" },
        { eSCREENPATHTYPE.PRODUCE_SELECT, "Screen/ScreenProduceSelectGroup" },
        { eSCREENPATHTYPE.PRODUCER, "Screen/ScreenProducer" },
        { eSCREENPATHTYPE.PURCHASE_SHOP, "Screen/ScreenPurchaseShop" },
        { eSCREENPATHTYPE.PURCHASE_SHOP_MAINTENANCE, "Screen/ScreenPurchaseShopMaintenance" },
        { eSCREENPATHTYPE.RHYTHM_RESULT, "Screen/ScreenRhythmResultGroup" },
        { eSCREENPATHTYPE.RHYTHM_RESULT_FOR_MV, "Screen/ScreenRhythmResultForMV" },
        { eSCREENPATHTYPE.RHYTHM_TRIM, "Screen/ScreenRhythmTrim" },
        { eSCREENPATHTYPE.SPECIAL_LESSON, "Screen/ScreenSpecialLesson" },
        { eSCREENPATHTYPE.SUPPORT, "Screen/ScreenSupport" },
        { eSCREENPATHTYPE.STORY_FILE, "Screen/ScreenStoryFileGroup" },
        { eSCREENPATHTYPE.MENU, "Screen/ScreenMenu" },
        { eSCREENPATHTYPE.ITEM_LIST, "Screen/ScreenItemList" },
        { eSCREENPATHTYPE.SYSTEM_CONFIG, "Screen/ScreenSystemConfig" },
        { eSCREENPATHTYPE.WORK, "Screen/ScreenWorkGroup" },
        { eSCREENPATHTYPE.OUTWORK, "Screen/ScreenOutworkGroup" },
        { eSCREENPATHTYPE.OUTWORK_START, "Screen/ScreenOutworkStart" },
        { eSCREENPATHTYPE.OUTWORK_COMPLETION, "Screen/ScreenOutworkCompletion" },
        { eSCREENPATHTYPE.LOGIN_BONUS, "Screen/ScreenLoginBonus" },
        { eSCREENPATHTYPE.BIRTHDAY_LOGIN_BONUS, "Screen/ScreenBirthdayLoginBonus" },
        { eSCREENPATHTYPE.NEW_CARD, "Screen/ScreenNewCard" },
        { eSCREENPATHTYPE.TUTORIAL_EXPLANATION, "Screen/ScreenTutorialExplanation" },
        { eSCREENPATHTYPE.TRANSFER, "Screen/ScreenTransfer" },
        { eSCREENPATHTYPE.PLAY_MOVIE, "Screen/ScreenPlayMovie" },
        { eSCREENPATHTYPE.ASSET_DOWNLOAD, "Screen/ScreenAssetDownload" },
        { eSCREENPATHTYPE.EVENT_APPEAL_TIME, "Screen/ScreenMarathonAppealTime" },
        { eSCREENPATHTYPE.EVENT_STORY_SELECT, "Screen/ScreenEventStorySelect" },
        { eSCREENPATHTYPE.EVENT_STORY_EPISODE_SELECT, "Screen/ScreenEventStoryEpisodeSelect" },
        { eSCREENPATHTYPE.BEGINNER_MISSION, "Screen/ScreenBeginnerMission" },
        { eSCREENPATHTYPE.MISSION, "Screen/ScreenMission" },
        { eSCREENPATHTYPE.SPECIAL_STORY_SELECT, "Screen/ScreenSpecialStorySelect" },
        { eSCREENPATHTYPE.PARTY_LIVE_OPENING, "Screen/ScreenPartyLiveOpening" },
        { eSCREENPATHTYPE.PARTY_LIVE_STARTING, "Screen/ScreenPartyLiveStarting" },
        { eSCREENPATHTYPE.PARTY_LIVE_TOP, "Screen/ScreenCycleLiveTopGroup" },
        { eSCREENPATHTYPE.MAINTENANCE, "Screen/ScreenMaintenance" },
        { eSCREENPATHTYPE.TEST_SCREEN_001, "Screen/ScreenTest001" },
        { eSCREENPATHTYPE.TEST_SCREEN_002, "Screen/ScreenTest002" },
        { eSCREENPATHTYPE.CHEAT_TOOL_SET_URL, "Prefab/CheatTool/Screen/CheatToolURL" },
        { eSCREENPATHTYPE.CHARAGEKI_MAKER, "HpCharagekiMaker" },
        { eSCREENPATHTYPE.BLANK, "Screen/ScreenBlank" },
        { eSCREENPATHTYPE.OMNI_DEBUG, "Screen/ScreenOmniDebug" },
    };

    /// <summary>
    /// ダイアログ名→プレハブパスの対応表
    /// </summary>
    private static Dictionary<eDIALOGPATHTYPE, string> s_DialogPathMap
            = new Dictionary<eDIALOGPATHTYPE, string> {
        { eDIALOGPATHTYPE.ALBUM_SORT, "Dialog/DialogAlbumSort" },
        { eDIALOGPATHTYPE.BACK_TO_THE_SAIKO, "Dialog/DialogBackToTheSaiko" },
        { eDIALOGPATHTYPE.CONFIRM_EXIT, "Dialog/DialogConfirmExit" },
        { eDIALOGPATHTYPE.CONFIRM_TO_LIVE_SETTING, "Dialog/DialogConfirmToLiveSetting" },
        { eDIALOGPATHTYPE.CONFIRM_POSSESSION_STAR, "Dialog/DialogConfirmPossessionStar" },
        { eDIALOGPATHTYPE.CONFIRM_VOICE_DOWNLOAD, "Dialog/DialogConfirmVoiceDownload" },
        { eDIALOGPATHTYPE.COMMENT_MEMORIAL, "Dialog/DialogCommentMemorial" },
        { eDIALOGPATHTYPE.COMMENT_MEMORIAL_CONFIRM, "Dialog/DialogCommentMemorialConfirm" },
        { eDIALOGPATHTYPE.COMMENT_MEMORIAL_SUCCESS, "Dialog/DialogCommentMemorialSuccess" },
        { eDIALOGPATHTYPE.DECK_EDIT_CHARA_DETAIL, "Dialog/DialogIdolDetail" },
        { eDIALOGPATHTYPE.DECK_EDIT_EVENT_MOTIVATION_RESET_CONFIRM, "Dialog/DialogMotivationResetConfirm" },
        { eDIALOGPATHTYPE.DECK_EDIT_KIZUNA_DETAIL, "Dialog/DialogKizunaDetail" },
        { eDIALOGPATHTYPE.DECK_EDIT_KIZUNA_LIST, "Dialog/DialogKizunaList" },
        { eDIALOGPATHTYPE.DECK_EDIT_RECOMMEND_DIALOG, "Dialog/DialogRecommendDeckEdit" },
        { eDIALOGPATHTYPE.DECK_EDIT_UNIT_NAME_CHANGE, "Dialog/DialogUnitNameEdit" },
        { eDIALOGPATHTYPE.ERROR, "Dialog/DialogError" },
        { eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW, "Dialog/DialogErrorMessageWindow" },
        { eDIALOGPATHTYPE.EVENT_CHALLENGE_STAGE_CANCEL_CONFIRM, "Dialog/DialogChallengeStageCancelConfirm" },
        { eDIALOGPATHTYPE.EVENT_ENCOUNTER_LIVE_REWARD, "Dialog/DialogEventEncounterLiveReward" },
        { eDIALOGPATHTYPE.EXCHANGE_PREMIUM_COIN, "Dialog/DialogExchangePremiumCoin" },
        { eDIALOGPATHTYPE.FRIEND_LIST_SORT, "Dialog/DialogFriendListSort" },
        { eDIALOGPATHTYPE.FRIEND_REQUEST, "Dialog/DialogFriendRequest" },
        { eDIALOGPATHTYPE.FRIEND_REQUEST_DETAIL, "Dialog/DialogFriendRequestDetail" },
        { eDIALOGPATHTYPE.FRIEND_SEARCH, "Dialog/DialogFriendSearch" },
        { eDIALOGPATHTYPE.FRIEND_SELECT_SORT, "Dialog/DialogFriendSelectSort" },
        { eDIALOGPATHTYPE.FULL_SCREEN_IMAGE, "Dialog/DialogFullScreenImage" },
        { eDIALOGPATHTYPE.GASHA_AVAILABLE_IDOL, "Dialog/DialogGashaAvailableIdol" },
        { eDIALOGPATHTYPE.GASHA_CONFIRM, "Dialog/DialogGashaConfirm" },
        { eDIALOGPATHTYPE.GASHA_NOT_ENOUGH, "Dialog/DialogGashaNotEnough" },
        { eDIALOGPATHTYPE.GASHA_REVIEW, "Dialog/DialogGashaReview" },
        { eDIALOGPATHTYPE.GET_PRESENT, "Dialog/DialogGetPresent" },
        { eDIALOGPATHTYPE.GLOBAL_MENU, "Dialog/DialogGlobalMenu" },
        { eDIALOGPATHTYPE.GOT_REWARD, "Dialog/DialogGotReward" },
        { eDIALOGPATHTYPE.IDLE_CHANGE_DUMMY, "Dialog/DialogIdleChange_Dummy" },
        { eDIALOGPATHTYPE.IDLE_MULTI_SELECT_DUMMY, "Dialog/DialogIdleMultiSelect_Dummy" },
        { eDIALOGPATHTYPE.IDLE_REPLACE_DUMMY, "Dialog/DialogIdleReplace_Dummy" },
        { eDIALOGPATHTYPE.IDOL_CHANGE, "Dialog/DialogIdolChange" },
        { eDIALOGPATHTYPE.IDOL_LIST_SORT, "Dialog/DialogIdolListSort" },
        { eDIALOGPATHTYPE.IDOL_MEMORY_REWARD, "Dialog/DialogIdolMemoryReward" },
        { eDIALOGPATHTYPE.IDOL_MULTI_SELECT, "Dialog/DialogIdolMultiSelect" },
        { eDIALOGPATHTYPE.IDOL_REPLACE, "Dialog/DialogIdolReplace" },
        { eDIALOGPATHTYPE.IDOL_RESUME, "Dialog/DialogIdolResume" },
        { eDIALOGPATHTYPE.ITEM_DETAIL, "Dialog/DialogItemDetail" },
        { eDIALOGPATHTYPE.ITEM_LIST_ITEM_DETAIL, "Dialog/DialogItemListItemDetail" },
        { eDIALOGPATHTYPE.ITEM_LIST_USE_ITEM_CONFIRM, "Dialog/DialogItemListUseItemConfirm" },
        { eDIALOGPATHTYPE.ITEM_LIST_USE_ITEM_RESULT, "Dialog/DialogItemListUseItemResult" },
        { eDIALOGPATHTYPE.ITEM_LIST_WINDOW, "Dialog/DialogItemListWindow" },
        { eDIALOGPATHTYPE.ITEM_TRADE_CONFIRMATION, "Dialog/DialogItemTradeConfirmation" },
        { eDIALOGPATHTYPE.ITEM_PURCHASE_CONFIRMATION, "Dialog/DialogItemPurchaseConfirm" },
        { eDIALOGPATHTYPE.ITEM_PURCHASE_NOT_ENOUGH, "Dialog/DialogItemPurcheNotEnough" },
        { eDIALOGPATHTYPE.JOB_QUEST_DETAIL, "Dialog/DialogJobQuestDetail" },
        { eDIALOGPATHTYPE.LIVE_OPTION, "Dialog/DialogLiveSetting" },
        { eDIALOGPATHTYPE.LIVE_DEBUG_OPTION, "Dialog/DialogDebugMenu" },
        { eDIALOGPATHTYPE.LIMIT_BREAK_RESULT, "Dialog/DialogLimitBreakResult" },
        { eDIALOGPATHTYPE.PERFORMANCE_LIST, "Dialog/DialogPerformanceList" },
        { eDIALOGPATHTYPE.IMAGE_DESCRIPTION, "Dialog/DialogImageDescription" },
        { eDIALOGPATHTYPE.IMAGE, "Dialog/DialogImage" },
        { eDIALOGPATHTYPE.MEDAL_SETTING, "Dialog/DialogMedalSetting" },
        { eDIALOGPATHTYPE.MENU, "Dialog/DialogMenu" },
        { eDIALOGPATHTYPE.MESSAGE_WINDOW_SCROLL, "Dialog/DialogMessageWindowScroll" },
        { eDIALOGPATHTYPE.MESSAGE_WINDOW_SCROLL_ONLY, "Dialog/DialogMessageWindowScrollOnly" },
        { eDIALOGPATHTYPE.MESSAGE_WINDOW_SL, "Dialog/DialogMessageWindowSL" },
        { eDIALOGPATHTYPE.MESSAGE_WINDOW_SM, "Dialog/DialogMessageWindowSM" },
        { eDIALOGPATHTYPE.MESSAGE_WINDOW_SS, "Dialog/DialogMessageWindowSS" },
        { eDIALOGPATHTYPE.SET_OPERATION_TYPE, "Dialog/DialogSetOperationType" },
        { eDIALOGPATHTYPE.SET_TIMING, "Dialog/DialogSetTiming" },
        { eDIALOGPATHTYPE.SAIKO_LIVE_ALL_REWARDS, "Dialog/DialogSaikoLiveAllRewards" },
        { eDIALOGPATHTYPE.SAIKO_LIVE_RANK_IN_FRIENDS, "Dialog/DialogSaikoLiveRankInFriends" },
        { eDIALOGPATHTYPE.SAIKO_LIVE_RANKING_SPECIFIED_RANK, "Dialog/DialogSaikoLiveRankingSpecifiedRank" },
        { eDIALOGPATHTYPE.SAIKO_LIVE_RANKING_UNIT_LIST, "Dialog/DialogSaikoLiveRankingUnitList" },
        { eDIALOGPATHTYPE.SAIKO_LIVE_REWARD_CONFIRMATION_REWARD_DETAIL, "Dialog/DialogSaikoLiveRewardConfirmationRewardDetail" },
        { eDIALOGPATHTYPE.MUSIC_DETAIL, "Dialog/DialogMusicDetail" },
        { eDIALOGPATHTYPE.MUSIC_INFOMATION, "Dialog/DialogMusicInfomation" },
        { eDIALOGPATHTYPE.MUSIC_SELECT_SORT, "Dialog/DialogMusicSelectSort" },
        { eDIALOGPATHTYPE.MEMORIAL_CARD, "Dialog/DialogMemorialCard" },
        { eDIALOGPATHTYPE.OUTWORK_IDOL_LIST_SORT, "Dialog/DialogOutworkIdolListSort" },
        { eDIALOGPATHTYPE.PRODUCER_REQUEST_CONFIRMATION, "Dialog/DialogProducerRequestConfirmation" },
        { eDIALOGPATHTYPE.PRODUCER_USER_COMMENT_EDIT, "Dialog/DialogProducerUserCommentEdit" },
        { eDIALOGPATHTYPE.PRODUCER_USER_NAME_EDIT, "Dialog/DialogProducerUserNameEdit" },
        { eDIALOGPATHTYPE.PRODUCER_LEVEL_UP, "Dialog/DialogProducerLvUp" },
        { eDIALOGPATHTYPE.PRODUCER_REGIST, "Dialog/DialogProducerRegist" },
        { eDIALOGPATHTYPE.PURCHASE_AGE_INPUT_CONFIRM, "Dialog/DialogPurchaseAgeInputConfirm" },
        { eDIALOGPATHTYPE.PURCHASE_AGREE_CONFIRM, "Dialog/DialogPurchaseAgreeConfirm" },
        { eDIALOGPATHTYPE.PURCHASE_BIRTHDAY_INPUT, "Dialog/DialogPurchaseBirthdayInput" },
        { eDIALOGPATHTYPE.PURCHASE_ERROR_OVER_PAID_MSTAR_LIMIT, "Dialog/DialogPurchaseErrorOverPaidMStarLimit" },
        { eDIALOGPATHTYPE.PURCHASE_RESULT, "Dialog/DialogPurchaseResult" },
        { eDIALOGPATHTYPE.QUEST_MISSION_DETAIL, "Dialog/DialogQuestMissionDetail" },
        { eDIALOGPATHTYPE.QUESTION, "Dialog/DialogQuestion" },
        { eDIALOGPATHTYPE.RECOMMEND, "Dialog/DialogRecommend" },
        { eDIALOGPATHTYPE.RECEIVE_PRESENT, "Dialog/DialogReceivePresent" },
        { eDIALOGPATHTYPE.RESULT_CARD_SAVED_TO_ALBUM, "Dialog/DialogResultCardSavedToAlbum" },
        { eDIALOGPATHTYPE.REWARD_ACQUISITION, "Dialog/DialogRewardAcquisition" },
        { eDIALOGPATHTYPE.REWARD_ITEM_LIST_WINDOW, "Dialog/DialogRewardItemListWindow" },
        { eDIALOGPATHTYPE.REWARD_SINGLE,  "Dialog/DialogRewardSingle" },
        { eDIALOGPATHTYPE.RELEASED_FIRST_STORY,  "Dialog/DialogReleasedFirstStory" },
        { eDIALOGPATHTYPE.RELEASE_SONG,  "Dialog/DialogReleaseSong" },
        { eDIALOGPATHTYPE.RELEASE_MV, "Dialog/DialogReleaseMV" },
        { eDIALOGPATHTYPE.RELEASE_MEMORIAL_CARD, "Dialog/DialogReleasedMemorialCard" },
        { eDIALOGPATHTYPE.RELEASE_STORY, "Dialog/DialogReleaseStory" },
        { eDIALOGPATHTYPE.RELEASE_LIVE_COSTUME, "Dialog/DialogReleaseLiveCostume" },
        { eDIALOGPATHTYPE.RELEASE_MEMORIAL, "Dialog/DialogReleaseMemorial" },
        { eDIALOGPATHTYPE.RESUME, "Dialog/DialogResume" },
        { eDIALOGPATHTYPE.SELECT_PRODUCE_CHARACTER, "Dialog/DialogSelectProduceCharacter" },
        { eDIALOGPATHTYPE.SIMPLE_LIVE_REWARD, "Dialog/DialogSimpleLiveReward" },
        { eDIALOGPATHTYPE.SOLO_PERFORMANCE_LIST, "Dialog/DialogSoloPerformanceList" },
        { eDIALOGPATHTYPE.SPECIAL_LESSON_BOARD, "Dialog/DialogSpecialLessonBoard" },
        { eDIALOGPATHTYPE.SPECIAL_LESSON_PRESENT, "Dialog/DialogSpecialLessonPresent" },
        { eDIALOGPATHTYPE.SPECIAL_LESSON_START_CONFIRM, "Dialog/DialogSpecialLessonStartConfirm" },
        { eDIALOGPATHTYPE.SPECIAL_LESSON_BOARD_DETAIL, "Dialog/DialogSpecialLessonBoardDetail" },
        { eDIALOGPATHTYPE.SPECIAL_LESSON_POSSESSION_MEMO, "Dialog/DialogSpecialLessonPossessionMemo" },
        { eDIALOGPATHTYPE.SPECIAL_LESSON_CHANGED_IDOL, "Dialog/DialogSpecialLessonChangedIdol" },
        { eDIALOGPATHTYPE.TITLE_MENU, "Dialog/DialogTitleMenu" },
        { eDIALOGPATHTYPE.USE_LIMIT_BREAK_ITEM, "Dialog/DialogUseLimitBreakItem" },
        { eDIALOGPATHTYPE.TERMS_OF_SERVICE_CONSENT, "Dialog/DialogTermsOfServiceConsent" },
        { eDIALOGPATHTYPE.TERMS_OF_SERVICE, "Dialog/DialogTermsOfService" },
        { eDIALOGPATHTYPE.TUTORIAL_FIRST_IDOL_SELECT, "Dialog/DialogTutorialFirstIdolSelect" },
        { eDIALOGPATHTYPE.STAMINA_CONSUMPTION, "Dialog/DialogStaminaConsumption" },
        { eDIALOGPATHTYPE.STAMINA_LP_RECOVERY, "Dialog/DialogStaminaLpRecovery" },
        { eDIALOGPATHTYPE.STAMINA_LP_RECOVERY_CUSTOM, "Dialog/DialogCustomStaminaLpRecovery" },
        { eDIALOGPATHTYPE.STAMINA_LP_RECOVERY_USE_MSTSR, "Dialog/DialogRecoveryUseMStarConfirm" },
        { eDIALOGPATHTYPE.STAMINA_LP_RECOVERY_CONFIRM_USE_ITEM, "Dialog/DialogConfirmUseRecoveryItem" },
        { eDIALOGPATHTYPE.STAMINA_LP_RECOVERY_COMPLETE, "Dialog/DialogStaminaLpRecoveryComplete" },
        { eDIALOGPATHTYPE.STORY_INFO, "Dialog/DialogStoryInfo" },
        { eDIALOGPATHTYPE.SUPPORT_PRODUCER_INPUT_PRODUCER_NAME, "Dialog/DialogInputSupportProducerName" },
        { eDIALOGPATHTYPE.SUPPORT_PRODUCER_CUNFIRM_PRODUCER_NAME, "Dialog/DialogConfirmSupportProducerName" },
        { eDIALOGPATHTYPE.SUPPORT_PRODUCER_SUCCESS_INPUT_PRODUCER_NAME, "Dialog/DialogSuccessSupportProducerName" },
        { eDIALOGPATHTYPE.SUPPORT_PRODUCER_ERROR_INPUT_PRODUCER_NAME, "Dialog/DialogErrorSupportProducerName" },
        { eDIALOGPATHTYPE.SYSTEM_SETTINGS, "Dialog/DialogSystemSettings" },
        { eDIALOGPATHTYPE.UNIT_IDLE_LIST, "Dialog/DialogUnitIdleList" },
        { eDIALOGPATHTYPE.WEB_VIEW_INFORMATION, "Dialog/DialogWebViewInformation" },
        { eDIALOGPATHTYPE.ANNOUNCEMENTS, "Dialog/DialogAnnouncements" },
        { eDIALOGPATHTYPE.ANNOUNCEMENTS_IDOL_SCOUT_DETAIL, "Dialog/DialogIdolScoutAnnoucements" },
        { eDIALOGPATHTYPE.PRESENT_BOX, "Dialog/DialogPresentBox" },
        { eDIALOGPATHTYPE.PRESENT_BOX_RECEIVED_RESULT, "Dialog/DialogPresentBoxReceivedResult" },
        { eDIALOGPATHTYPE.CONFIRM_LIMITBREAK, "Dialog/DialogConfirmLimitBreak" },
        { eDIALOGPATHTYPE.FREEZE, "Dialog/DialogFreeze" },
        { eDIALOGPATHTYPE.WORK_MENU, "Dialog/DialogWorkGroupMenu" },
        { eDIALOGPATHTYPE.WORK_KIZUNA_LIST, "Dialog/DialogWorkGroupKizunaList" },
        { eDIALOGPATHTYPE.WORK_KIZUNA_LEVEL_UP, "Dialog/DialogWorkGroupKizunaLevelUp" },
        { eDIALOGPATHTYPE.WORK_TRUST_LEVEL_UP, "Dialog/DialogWorkGroupTrustLevelUp" },
        { eDIALOGPATHTYPE.WORK_PRODUCE_MISSION, "Dialog/DialogWorkGroupProduceMission" },
        { eDIALOGPATHTYPE.WORK_PRODUCE_SP_MISSION, "Dialog/DialogWorkGroupProduceSpMission" },
        { eDIALOGPATHTYPE.TRANSFER, "Dialog/DialogTransfer" },
        { eDIALOGPATHTYPE.TRANSFER_SUCCESS, "Dialog/DialogTransferSettingSuccess" },
        { eDIALOGPATHTYPE.TRANSFER_SETTING, "Dialog/DialogTransferSetting" },
        { eDIALOGPATHTYPE.TRANSFER_CONFIRM, "Dialog/DialogTransferConfirm" },
        { eDIALOGPATHTYPE.SELECTABLE_ITEM_LIST, "Dialog/DialogSelectableItemList" },
        { eDIALOGPATHTYPE.SONG_MANAGEMENT, "Dialog/DialogSongManagement" },
        { eDIALOGPATHTYPE.COMMON_ASSET_DOWNLOAD, "Dialog/DialogCommonAssetDownload" },
        { eDIALOGPATHTYPE.PRESENT_BOX_RECEIVED_SINGLE, "Dialog/DialogPresentBoxSingleReceived" },
        { eDIALOGPATHTYPE.PRESENT_BOX_RECEIVED_MULTI, "Dialog/DialogPresentBoxMultiReceived" },
        { eDIALOGPATHTYPE.SP_PERFORMANCE_RELEASE, "Dialog/DialogSpPerformanceRelease" },
        { eDIALOGPATHTYPE.BEGINNER_MISSION_DETAIL, "Dialog/DialogMissionDetail" },
        { eDIALOGPATHTYPE.LIVE_RESUME, "Dialog/DialogLiveResume" },
        { eDIALOGPATHTYPE.MISSION_ACHIEVE, "Dialog/DialogAchieveMission" },
        { eDIALOGPATHTYPE.MISSION_INFO, "Dialog/DialogMissionInfo" },
        { eDIALOGPATHTYPE.PICTURE_BOOK_KIZUNA_LIST, "Dialog/DialogKizunaPictureBookKizunaList" },
        { eDIALOGPATHTYPE.RECEIVE_GRATUITY, "Dialog/DialogReceiveGratuity" },
        { eDIALOGPATHTYPE.SEND_GRATUITY, "Dialog/DialogSendGratuity" },
        { eDIALOGPATHTYPE.EXCHANGE, "Dialog/DialogExchange" },
        { eDIALOGPATHTYPE.MEMORIAL_DETAIL,  "Dialog/DialogMemorialDetail" },
        { eDIALOGPATHTYPE.MEDAL_DETAIL, "Dialog/DialogMedalDetail" },
        { eDIALOGPATHTYPE.MAX_PARAM_CARD_DETAIL, "Dialog/DialogIdolDetailMaxParam" },
        { eDIALOGPATHTYPE.SINGLE_ITEM_RECEVED, "Dialog/DialogSingleItemReceived" },
        { eDIALOGPATHTYPE.TEST_DIALOG_001, "Dialog/DialogTest001" },
        { eDIALOGPATHTYPE.TEST_DIALOG_002, "Dialog/DialogTest002" },
    };

    /// <summary>
    /// Holds bare prefab names without the "Screen/" folder used in s_ScreenPathMap; for example,
    /// "Screen/ScreenGashaDrawing" there appears here as "ScreenGashaDrawing".
    /// List&lt;string&gt;.Contains compares with ordinal, case-sensitive equality, so if a prefab
    /// path in that map is renamed, this entry must change with it or it stops matching. readonly
    /// fixes only the reference; items can still be added or removed at runtime.
    /// </summary>
    public static readonly List<string> c_TUTORIAL_DONT_OVERWRITE_BACKKEY_SCREENS
        = new List<string> {
        "ScreenGashaDrawing",
        "ScreenIdolFileGroup",
        "ScreenCharageki",
    };

    /// <summary>
    /// Same bare-name form as the list above, and this list shares no names with it. Matching by
    /// Contains is exact, so "ScreenOmniLive" matches the OMNI_LIVE prefab but not
    /// "ScreenOmniLive2D", the OMNI_LIVE2D prefab. A 2D live screen therefore falls outside this
    /// list unless its name is added. As with the previous list, readonly does not stop the
    /// contents from changing.
    /// </summary>
    public static readonly List<string> c_TUTORIAL_DO_NOT_ANY_BACKKEY_ACTION_SCREENS
        = new List<string> {
        "ScreenPracticeLive",
        "ScreenOmniLive",
        "ScreenSpecialLesson",
    };
    
    //
    // 特殊アイテムデータ関連
    //
    
    // それぞれの大項目を管理するEnum.
    private static Dictionary<string, eMAJOR_ITEM> s_ItemMajorTypeDict
            = new Dictionary<string, eMAJOR_ITEM> {
        { "Point", eMAJOR_ITEM.POINT },
        { "Card", eMAJOR_ITEM.CARD },
        { "Item", eMAJOR_ITEM.ITEM },
        { "Song", eMAJOR_ITEM.SONG },
        { "MemorialCard", eMAJOR_ITEM.MEMORIAL_CARD },
        { "Medal", eMAJOR_ITEM.MEDAL },
        { "Kit", eMAJOR_ITEM.KIT },
    };

    // 報酬タイプの文字列と対応する定数の連想配列.
    private static Dictionary<string, eLIVE_REWARD_TYPE> s_rewardTypeDict
            = new Dictionary<string, eLIVE_REWARD_TYPE> {
        { "live_reward_clear", eLIVE_REWARD_TYPE.CLEAR },
        { "live_reward_work", eLIVE_REWARD_TYPE.WORK },
        { "live_reward_rank_b", eLIVE_REWARD_TYPE.RANK_B },
        { "live_reward_rank_a", eLIVE_REWARD_TYPE.RANK_A },
        { "live_reward_rank_s", eLIVE_REWARD_TYPE.RANK_S },
        { "live_reward_rank_ss", eLIVE_REWARD_TYPE.RANK_SS },
        { "live_reward_recommended_character", eLIVE_REWARD_TYPE.RECOMMENDED_CHARACTER },
        { "live_reward_pickup_song_difficulty", eLIVE_REWARD_TYPE.PICKUP_SONG_DIFFICULTY }
    };

    /// <summary>
    /// Maps full performance-effect type strings, with their "::" separators, to ePERFORMANCE_TYPE.
    /// The default string comparer is ordinal and case-sensitive, so only exact text matches.
    /// "Performance::Effect::ScoreUp" and "Performance::Effect::ScoreUpByParameter" are distinct
    /// keys with no prefix matching, and "performance::effect::scoreup" matches neither. Adding a
    /// duplicate key makes the collection initializer throw while HpDef is being initialized.
    /// </summary>
    private static Dictionary<string, ePERFORMANCE_TYPE> performanceTypeDict = new Dictionary<string, ePERFORMANCE_TYPE> {
        { "Performance::Effect::ScoreUpByParameter", ePERFORMANCE_TYPE.SCORE_UP_BY_PARAM },
        { "Performance::Effect::ScoreUp", ePERFORMANCE_TYPE.SCORE_UP },
        { "Performance::Effect::VoltageUp", ePERFORMANCE_TYPE.VOLTAGE_UP },
    };
    
    // カードの最低レベル.
    public static int s_CARD_MIN_LEVEL = 1;


    /// <summary>
    /// 英数字利用許可用の正規表現.
    /// </summary>
    private static Regex s_ALPHANUMERIC_REGEX = new Regex("^[a-zA-Z0-9]+$");

    /// <summary>
    /// チャレ劇チート通信のデータ区切り文字列.
    /// </summary>
    public static string s_CHARAGEKI_AUDIOCODE_SEPARATOR = "#";

    /// <summary>
    /// マスターデータの単語分割文字.
    /// </summary>
    public static string s_WORD_SPLIT_CHAR = "|";

    /// <summary>
    /// 情報停止で使われるEmサイズ.
    /// </summary>
    public static int s_WORD_EM_SIZE = 2;
    
    //
    // Live演出用のオム太郎システムのプレハブパス.
    //
    
    // オム太郎システム(3Dライブ、練習)で用いられるプレハブパス.
    public static string s_OMNILIVE_PREFAB_PATH = "Prefab/OmniLive/OmniLiveRhythmPack";
    // オム太郎システム(2Dライブ)で用いられるプレハブパス.
    public static string s_OMNILIVE2D_PREFAB_PATH = "Prefab/OmniLive2D/OmniLiveRhythmPack2D";

    // リズムシステムのプレハブ名.
    public static string s_OMNI_RHYTHM_SYSTEM_PREFAB_PATH = "OmniRhythmSystem";
    // or2.0のプレファブ名.
    public static string s_OR_RHYTHM_VIEW_PREFAB_PATH = "OrRhythmViewEx";
    

    // PracticeLiveController.csのプレハブが配置されたパス.
    public static string s_PRACTICELIVECONTROLLER_PREFAB_PATH = "Prefab/OmniLive/PracticeLiveController";
}
