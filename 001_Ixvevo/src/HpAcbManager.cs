/*
 * Keeps loaded CRI ACB audio banks in three string-keyed caches (BGM, SE and voice) on one live
 * MonoBehaviour, and maps the game's enum cue IDs to the cue-name strings inside those banks.
 * Banks enter the caches by four routes: Resources text assets, copies made from StreamingAssets
 * into a persistent folder, asset-download requests that return ACB/AWB paths, and animation SE
 * files already on disk. Each route checks its cache first and skips loading when the key is
 * already there. The static API reaches the caches through the instance pointer I, so Awake must
 * have run before any static call that touches a cache. Every frame Update passes the current
 * screen's name to the screen tracker, and a change of screen drops null entries from the voice
 * cache.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class HpAcbManager : MonoBehaviour
{
    private const int c_MAX_DOWNLOAD_COUNT = 2;
    /// <summary>
    /// UpdateScreenName ignores this name just as it ignores an empty one. A move from screen A
    /// through the loading screen to screen B is therefore seen as a single change from A to B, and
    /// the loading screen never causes a prune by itself.
    /// </summary>
    private const string c_INITIAL_SCREEN_NAME = "ScreenInitialLoading";
    /// <summary>
    /// This is the default screen name for RequestAudio. Because it is empty, UpdateScreenName
    /// ignores it, so a call that passes no screen name leaves the tracked screen unchanged.
    /// </summary>
    private const string c_NULL_SCREEN_NAME = "";

    private const string c_HASH_FILE_EXTENSION = ".hash";
    private const string c_BYTES_FILE_EXTENSION = ".bytes";
    /// <summary>
    /// This folder sits between an audio root and an SE bank name whenever a path is built. For
    /// example, MoveTitleSeToPersistent forms s_PATH_AUDIO + "Se/" + "titleSE" + ".acb".
    /// </summary>
    public const string c_RESOURCE_SE_ACB_PATH = "Se/";
    /// <summary>
    /// LoadAcbData compares this exactly against the result of Path.GetExtension, which keeps the
    /// leading dot and the original letter case. A file ending in ".ACB" would therefore not be
    /// recognised as an ACB.
    /// </summary>
    public const string c_ACB_FILE_EXTENSION = ".acb";
    /// <summary>
    /// Every loader here treats the AWB as optional. When none is found, the loader passes an empty
    /// string as its path and the bank loads from the ACB alone.
    /// </summary>
    public const string c_AWB_FILE_EXTENSION = ".awb";
    /// <summary>
    /// This is the same string as entry 1 of s_ANIMATION_SE_ACB_NAMES, the bank that the three
    /// SE_ANI_TITLE_* animation cues point at.
    /// </summary>
    public const string c_TITLE_SE_FILE_NAME = "titleSE";

    /// <summary>
    /// Holds the last screen name that was neither empty nor the loading screen. It starts empty,
    /// so the first real screen is recorded without pruning the voice cache.
    /// </summary>
    private string mbrCurrentScreenName = string.Empty;

    /// <summary> キャッシュBGMテーブル </summary>
    private Dictionary<string, HpAudioAcb> mbrAudioBgmAcbCache = new Dictionary<string, HpAudioAcb>();

    /// <summary> キャッシュSEテーブル </summary>
    private Dictionary<string, HpAudioAcb> mbrAudioSeAcbCache = new Dictionary<string, HpAudioAcb>();

    /// <summary> キャッシュVoiceテーブル </summary>
    private Dictionary<string, HpAudioAcb> mbrAudioVoiceAcbCache = new Dictionary<string, HpAudioAcb>();


    /// <summary>
    /// Each member is a key into s_ANIM_SE_TABLE, which gives the bank (animationSE, titleSE or
    /// eventSE) and the cue to play. Values follow declaration order from 0, so inserting a member
    /// in the middle shifts the number of every later member. The member names do not always match
    /// the cue names; SE_ANI_FGASHA_01, for example, maps to "se_ani_fgasya_01".
    /// </summary>
    public enum eANIMATION_SE_CUE_ID
    {
        ANIM_001,
        ANIM_002,
        ANIM_003,
        ANIM_004,
        ANIM_005,
        ANIM_006,
        ANIM_007,
        ANIM_008,
        ANIM_009,
        ANIM_010,
        ANIM_011,
        ANIM_012,
        ANIM_013,
        ANIM_GASHA_001,
        ANIM_GASHA_002,
        ANIM_GASHA_003,
        ANIM_GASHA_004,
        ANIM_GASHA_005,
        ANIM_GASHA_006,
        /// <summary>
        /// Its table entry has an empty cue name, as does ANIM_GASHA_008's. GetAnimSeAcbCueNameData
        /// therefore returns non-null data that names no cue.
        /// </summary>
        ANIM_GASHA_007,
        ANIM_GASHA_008,
        ANIM_GASHA_009,
        ANIM_GASHA_010,
        ANIM_GASHA_011,
        ANIM_GASHA_012,
        ANIM_GASHA_013,
        /// <summary>
        /// This maps to the same cue, "se_ani_gas_013", as ANIM_GASHA_013, so both members play the
        /// same sound from the animationSE bank.
        /// </summary>
        ANIM_GASHA_013_SSR,
        ANIM_GASHA_014,
        ANIM_GASHA_015,
        ANIM_GASHA_016,
        ANIM_GASHA_017,
        ANIM_GASHA_018,
        ANIM_GASHA_019,
        ANIM_GASHA_020,
        ANIM_GASHA_021,
        ANIM_GASHA_023,
        ANIM_GEN_001,
        ANIM_GEN_002,
        ANIM_GEN_003,
        ANIM_GEN_004,
        ANIM_GEN_005,
        ANIM_GEN_006,
        ANIM_GEN_007,
        ANIM_GEN_008,
        ANIM_GEN_009,
        ANIM_GEN_010,
        ANIM_GEN_011,
        ANIM_GASHA_004_2,
        ANIM_GASHA_005_2,
        ANIM_GASHA_006_2,
        ANIM_GASHA_013_2,
        ANIM_008_2,
        ANIM_GASHA_014_2,
        ANIM_GASHA_012_2,
        ANIM_GASHA_001_2,
        ANIM_GASHA_015_2,
        SE_ANI_LOGB_01,
        SE_ANI_LOGB_02,
        SE_ANI_LOGB_03,
        SE_ANI_LOGB_04,
        SE_ANI_CARD_01,
        SE_ANI_CARD_02,
        SE_ANI_SPLS_003,
        SE_ANI_SPLS_004,
        SE_ANI_SPLS_005,
        SE_ANI_SPLS_006,
        SE_ANI_SPLS_001,
        SE_ANI_SPLS_002,
        SE_ANI_LESP_01,
        SE_ANI_LESP_02,
        SE_ANI_LESP_03,
        SE_ANI_LESP_04,
        SE_ANI_CHCOUNT_01,
        SE_ANI_CHANGE_03,
        SE_ANI_CHANGE_04,
        SE_ANI_CHANGE_01,
        SE_ANI_CHANGE_02_A,
        /// <summary>
        /// The three SE_ANI_TITLE_* entries are the only ones that point at the titleSE bank. Every
        /// other entry points at animationSE or eventSE.
        /// </summary>
        SE_ANI_TITLE_01,
        SE_ANI_TITLE_02,
        SE_ANI_TITLE_03,
        SE_ANI_IDROP_02,
        SE_ANI_PARTICLE_01,
        SE_ANI_PARTICLE_02,
        SE_ANI_PARTICLE_03,
        SE_ANI_RANK_01,
        SE_ANI_RANK_02,
        SE_ANI_RANK_03,
        SE_ANI_RANK_04,
        SE_ANI_RES_01,
        SE_ANI_RES_02,
        SE_ANI_RES_03,
        SE_ANI_RES_04,
        SE_ANI_RES_05,
        SE_ANI_BEFORELIVE_01,
        SE_ANI_BEFORELIVE_02,
        SE_ANI_BEFORELIVE_03,
        SE_ANI_BEFORELIVE_04,
        SE_ANI_BEFORELIVE_05,
        /// <summary>
        /// Its table entry points at the eventSE bank, while SE_ANI_CLEAR_01 uses animationSE.
        /// Playing the pair needs both banks loaded.
        /// </summary>
        SE_ANI_CLEAR_01,
        SE_ANI_CLEAR_02,
        SE_ANI_COMB_01,
        SE_ANI_HAPPY_01,
        SE_ANI_HAPPY_02,
        SE_ANI_COMB_02,
        SE_ANI_COMB_03,
        SE_ANI_FGASHA_01,
        SE_ANI_FGASHA_02,
        SE_ANI_IDROP_01,
        SE_ANI_CHANGE_05_A,
        SE_ANI_CHANGE_05_B,
        SE_ANI_GAS_024,
        SE_ANI_GAS_003_B,
        SE_ANI_CHANGE_01_2,
        SE_ANI_CHANGE_03_2,
        SE_ANI_SPLS_005_2,
        SE_ANI_SPLS_005_3,
        SE_ANI_GEN_007_2,
        SE_ANI_CHANGE_02_B,
        SE_ANI_CHANGE_02_C,
        SE_ANI_KIZUNA_ICON,
        SE_ANI_LIVE_RSLT_001,
        SE_ANI_LIVE_RSLT_002,
        SE_ANI_LIVE_RSLT_003,
        SE_ANI_LIVE_RSLT_004,
        /// <summary>
        /// The table entry for this member has an empty cue name. Callers receive data whose
        /// cueName is empty.
        /// </summary>
        SE_ANI_PLUS15P,
        /// <summary>
        /// From this member through UI_EVEND_012_2, every table entry points at the eventSE bank.
        /// SE_ANI_CRACKER_01, which follows, goes back to animationSE.
        /// </summary>
        SE_ANI_LASTPER_08,
        SE_ANI_LASTPER_07,
        SE_ANI_LASTPER_06,
        SE_ANI_LASTPER_05,
        SE_ANI_LASTPER_04,
        SE_ANI_LASTPER_03,
        SE_ANI_LASTPER_02,
        SE_ANI_LASTPER_01,
        SE_ANI_EVRESULT_05,
        SE_ANI_EVRESULT_04,
        SE_ANI_EVRESULT_03,
        SE_ANI_EVRESULT_02,
        SE_ANI_EVRESULT_01,
        SE_ANI_ENCORESTART_04,
        SE_ANI_ENCORESTART_03,
        SE_ANI_ENCORESTART_02,
        SE_ANI_ENCORESTART_01,
        SE_ANI_CHSTAGESTART_06,
        SE_ANI_CHSTAGESTART_05,
        SE_ANI_CHSTAGESTART_04,
        SE_ANI_CHSTAGESTART_03,
        SE_ANI_CHSTAGESTART_02,
        SE_ANI_CHSTAGESTART_01,
        SE_ANI_CHSTAGE_13,
        SE_ANI_CHSTAGE_12,
        SE_ANI_CHSTAGE_11,
        SE_ANI_CHSTAGE_10,
        SE_ANI_CHSTAGE_09,
        SE_ANI_CHSTAGE_08,
        SE_ANI_CHSTAGE_07,
        SE_ANI_CHSTAGE_06,
        SE_ANI_CHSTAGE_05,
        SE_ANI_CHSTAGE_04,
        SE_ANI_CHSTAGE_03,
        SE_ANI_CHSTAGE_02,
        SE_ANI_CHSTAGE_01,
        SE_ANI_APPTIME_08,
        SE_ANI_APPTIME_06,
        SE_ANI_APPTIME_05,
        SE_ANI_APPTIME_04,
        SE_ANI_APPTIME_03,
        SE_ANI_APPTIME_02,
        SE_ANI_APPTIME_01,
        /// <summary>
        /// This is one of the five table entries with an empty cue name; UI_EVSTART_003 is another.
        /// </summary>
        SE_ANI_EVRESULT_05_2,
        SE_ANI_LASTPER_06_2,
        SE_ANI_CHSTAGE_12_2,
        SE_ANI_APPTIME_01_2,
        UI_EVSTART_001,
        UI_EVSTART_002,
        UI_EVSTART_003,
        UI_EVSTART_004,
        UI_EVSTART_005,
        UI_EVSTART_006,
        UI_EVSTART_007,
        UI_EVSTART_008,
        UI_EVSTART_009,
        UI_EVSTART_010,
        UI_EVSTART_011,
        UI_EVEND_012,
        UI_EVEND_013,
        UI_EVEND_014,
        UI_EVEND_015,
        UI_EVEND_016,
        UI_EVEND_017,
        UI_COMBISTART_001,
        UI_COMBISTART_002,
        UI_COMBISTART_003,
        UI_COMBISONG_001,
        UI_COMBILIVE_001,
        UI_COMBILIVE_002,
        UI_COMBILIVE_003,
        UI_COMBILIVE_004,
        UI_COMBILIVE_005,
        UI_COMBILIVE_006,
        UI_COMBILIVE_007,
        UI_COMBIRESULT_001,
        UI_COMBIRESULT_002,
        UI_COMBISONG_002,
        UI_COMBISONG_003,
        UI_COMBISONG_004,
        UI_COMBISONG_005,
        UI_COMBISONG_006,
        UI_EVEND_012_2,
        SE_ANI_CRACKER_01
    }

    /// <summary>
    /// The values start at 0 and the enum has no NONE or MAX member, unlike the other cue enums
    /// here.
    /// </summary>
    public enum eSUPPORTER_VOICE_CUE_ID
    {
        SUPPORTER_TITLE,
        SUPPORTER_TIELEONSTAGE,
        SUPPORTER_COMPANYNAME,
        SUPPORTER_LOGINBONUS,
        SUPPORTER_NEXTLOGINBONUS,
        SUPPORTER_SHOP,
        SUPPORTER_BIRTHDAY01,
        SUPPORTER_BIRTHDAY02,
        SUPPORTER_BIRTHDAY03,
        SUPPORTER_SUPPORT,
        SUPPORTER_MOVIE,
    }

    /// <summary>
    /// NONE is -1, so the first real cue is 0. The values follow member order, not the numbers in
    /// the names; LIVE_01005 is 0 and LIVE_01001 is 5.
    /// </summary>
    public enum eLIVE_VOICE_CUE_ID
    {
        NONE = -1,

        LIVE_01005,
        LIVE_03002,
        LIVE_03003,
        LIVE_03004,
        LIVE_02012,
        LIVE_01001,
        LIVE_01002,
        LIVE_01003,
        LIVE_01004,
    }

    /// <summary>
    /// The values follow member order, not the numbers in the names. SYSTEM03003_MOTIVATION_MAX
    /// comes after SYSTEM10003_LIVE_RESULT_BEST, so its value is 12 (NONE is -1 and the first real
    /// member is 0).
    /// </summary>
    public enum eSYSTEM_VOICE_CUE_ID
    {
        NONE = -1,

        /// <summary> プレゼンターより挨拶。(タイトル画面） </summary>
        SYSTEM01002_TITLEONSTAGE,
        /// <summary> プロデューサーへの依頼(イベント）</summary>
        SYSTEM02002_REQUEST_EVENT_TO_PRODUCE,
        /// <summary> プロデューサーへの依頼(宣伝）</summary>
        SYSTEM02003_REQUEST_PROMOTION_TO_PRODUCE,
        /// <summary> プロデューサーへの依頼(営業）</summary>
        SYSTEM02004_REQUEST_SALES_TO_PRODUCE,
        /// <summary> プロデューサーへの依頼(打ち合わせ）</summary>
        SYSTEM02005_REQUEST_MEETING_TO_PRODUCE,
        /// <summary> スカウト画面ボイス</summary>
        SYSTEM04001_GASHA_INITIAL_SCOUT,
        /// <summary> オリジナルメンバー追加スカウト</summary>
        SYSTEM04008_GASHA_SCOUT_GENERAL,
        /// <summary> 限界突破完了(限界アイドル研鑚完了ボイス？）</summary>
        SYSTEM05001_LIMITBREAKING,
        /// <summary> CmnScreenUnitProfile02ボイス</summary>
        SYSTEM07002_PROFILE_02,
        /// <summary> ライブリザルト判定・小</summary>
        SYSTEM10001_LIVE_RESULT_NORMAL,
        /// <summary> ライブリザルト判定・中</summary>
        SYSTEM10002_LIVE_RESULT_GOOD,
        /// <summary> ライブリザルト判定・大</summary>
        SYSTEM10003_LIVE_RESULT_BEST,
        /// <summary> 総合評価ランク達成ボイス</summary>
        SYSTEM03003_MOTIVATION_MAX,
        /// <summary> 絆レベル上限ボイス</summary>
        SYSTEM05002,
        /// <summary> デッキ編成(再生１)</summary>
        SYSTEM05003_DECK_SELECT,
        /// <summary> レアリティ変更(再再生１)</summary>
        SYSTEM05004,
        /// <summary> プロデュースカード選択ボイス</summary>
        SYSTEM08001_PRODUCE_SELECT
    }

    /// <summary>
    /// NONE (-1) and MAX bracket the real cues. The real members run from 0 to 39, so MAX is 40.
    /// All 40 real members have entries in s_SE_TABLE, so GetSeCueName returns an empty string only
    /// for NONE, MAX or an integer cast outside that range.
    /// </summary>
    public enum eSE_CUE_ID
    {
        /// <summary> SE名なし</summary>
        NONE = -1,

        /// <summary> UI_Window_002</summary>
        UI_WINDOW_002,

        /// <summary> UI_Window_003</summary>
        UI_WINDOW_003,

        /// <summary> UI_count_001</summary>
        UI_COUNT_001,

        /// <summary> UI_Cutin_001</summary>
        UI_CUTIN_001,

        /// <summary> UI_Gasya_001</summary>
        UI_GASYA_001,

        /// <summary> UI_Gasya_002</summary>
        UI_GASYA_002,

        /// <summary> UI_Gasya_003</summary>
        UI_GASYA_003,

        /// <summary> UI_Lvup_001</summary>
        UI_LVUP_001,

        /// <summary> UI_Mini_001</summary>
        UI_MINI_001,

        /// <summary> UI_Mini_002</summary>
        UI_MINI_002,

        /// <summary> UI_Mini_003</summary>
        UI_MINI_003,

        /// <summary> UI_Produ_002</summary>
        UI_PRODU_002,

        /// <summary> UI_Produ_003</summary>
        UI_PRODU_003,

        /// <summary> UI_Produ_004</summary>
        UI_PRODU_004,

        /// <summary> UI_Produ_005</summary>
        UI_PRODU_005,

        /// <summary> UI_Produ_006</summary>
        UI_PRODU_006,

        /// <summary> UI_Push_001</summary>
        UI_PUSH_001,

        /// <summary> UI_Push_002</summary>
        UI_PUSH_002,

        /// <summary> UI_Push_003</summary>
        UI_PUSH_003,

        /// <summary> UI_Push_004</summary>
        UI_PUSH_004,

        /// <summary> UI_Push_005</summary>
        UI_PUSH_005,

        /// <summary> UI_Push_006</summary>
        UI_PUSH_006,

        /// <summary> UI_Scroll_001</summary>
        UI_SCROLL_001,

        /// <summary> UI_Scroll_002</summary>
        UI_SCROll_002,

        /// <summary> UI_Slide_001</summary>
        UI_SLIDE_001,

        /// <summary> UI_Slide_002</summary>
        UI_SLIDE_002,

        /// <summary> UI_Window_001</summary>
        UI_WINDOW_001,

        /// <summary> Ui_Fukidashi_001</summary>
        UI_FUKIDASHI_001,

        /// <summary> UI_Window_004</summary>
        UI_WINDOW_004,

        /// <summary> Ui_Produ_004_A</summary>
        UI_PRODU_004_A,

        /// <summary>  Ui_Produ_012</summary>
        UI_PRODU_012,

        UI_PRODU_001,

        /// <summary> Ui_Lvup_003</summary>
        UI_LVUP_003,

        UI_LVUP_002,

        /// <summary> UI_PRODU_013</summary>
        UI_PRODU_013,

        /// <summary> UI_CHANGE1</summary>
        UI_CHANGE1,

        /// <summary> UI_UNLOCK_001</summary>
        UI_UNLOCK_001,

        /// <summary> Ui_Result_002 </summary>
        UI_RESULT_002,

        UI_RESULT_003,

        /// <summary>
        /// This is the last real SE cue at value 39. A new cue added here must also get an entry in
        /// s_SE_TABLE, or its lookups return an empty string.
        /// </summary>
        UI_COMBI_LP_001,

        /// <summary> 数終了判定用 </summary>
        MAX
    }

    /// <summary>
    /// The real members run from 0 to 16 and MAX is 17. All 17 real members have entries in
    /// s_BGM_TABLE, so only NONE, MAX or an out-of-range cast gives an empty cue name.
    /// </summary>
    public enum eBGM_CUE_ID
    {
        /// <summary> NONE </summary>
        NONE = -1,

        /// <summary> BGM0004_LOGBO </summary>
        BGM0004_LOGBO,

        /// <summary> BGM0005_MYDESK_01 </summary>
        BGM0005_MYDESK_01,

        /// <summary> BGM0007_PROFILE </summary>
        BGM0007_PROFILE,

        /// <summary> BGM0008_TRAININGMENU </summary>
        BGM0008_TRAININGMENU,

        /// <summary> BGM0013_GACHA_01 </summary>
        BGM0013_GACHA_01,

        /// <summary> BGM0015_STORY </summary>
        BGM0015_STORY,

        /// <summary> BGM0017_JOBSELECTION </summary>
        BGM0017_JOBSELECTION,

        /// <summary> BGM0018_JOBRESULT </summary>
        BGM0018_JOBRESULT,

        /// <summary> BGM0019_SHOP </summary>
        BGM0019_SHOP,

        /// <summary> BGM0021_EVENT_01 </summary>
        BGM0021_EVENT_01,

        /// <summary> BGM0024_JOBEND </summary>
        BGM0024_JOBEND,

        /// <summary> BGM0026_GASHA_DRAW </summary>
        BGM0026_GASHA_DRAW,

        /// <summary> LOADAUDIENCE1 </summary>
        UI_LOADAUDIENCE1,

        /// <summary> LOADAUDIENCE2 </summary>
        UI_LOADAUDIENCE2,

        BGM0027_EVENTLIVE,

        BGM9006_BACKSTAGE,
        BGM9008_PRODUCTION,

        /// <summary> 数終了判定用 </summary>
        MAX,
    }

    //初回ロード曲名enum
    public enum eINITIAL_BGM_CUE_ID
    {
        /// <summary> NONE </summary>
        NONE = -1,

        /// <summary> Title </summary>
        TITLE,

        /// <summary> AssetDownload </summary>
        ASSET_DOWNLOAD,
    }

    /// <summary> ダウンロードタイプ </summary>
    public enum eDOWNDLOAD_TYPE
    {
        /// <summary> ダウンロードタイプ:ACB </summary>
        TYPE_ACB,

        /// <summary> ダウンロードタイプ:AWB </summary>
        TYPE_AWB,

        /// <summary> 値の数 </summary>
        MAX
    }

    /// <summary>
    /// Selects which of the three caches GetAudioAcbDic returns. No file path in this class is
    /// built from this value.
    /// </summary>
    public enum eLOADING_AUDIO_TYPE
    {
        /// <summary> タイプ:BGM </summary>
        TYPE_BGM,

        /// <summary> タイプ:ボイス </summary>
        TYPE_VOICE,

        /// <summary> タイプ:SE </summary>
        TYPE_SE
    }

    public enum eSTATE
    {
        API_REQ,
        API_WAIT,
        API_RESPONSE,

        DOWNLOAD_REQ,
        DOWNLOAD_WAIT,
        DOWNLOAD_SUCESS,

        LOAD_LOCAL,
        LOAD_END,
        END,
    }

    //アニメーションSEのACB名保存用
    public static string[] s_ANIMATION_SE_ACB_NAMES = new string[] { "animationSE", "titleSE" ,"eventSE" };

    /// <summary>
    /// Pairs a bank name with a cue name, so one table entry says both which ACB must be loaded and
    /// which cue to play in it. s_ANIM_SE_TABLE builds its entries from s_ANIMATION_SE_ACB_NAMES.
    /// That array must stay declared above the table, because static field initializers run in
    /// textual order. If the array were declared later, it would still be null when the table is
    /// built, and type initialization would fail.
    /// </summary>
    public class HpAcbCueNameData
    {
        public string acbName = string.Empty;
        public string cueName = string.Empty;

        /// <summary>
        /// The fields stay public and writable after construction. The table hands out these same
        /// instances, so nothing stops a caller from changing them.
        /// </summary>
        public HpAcbCueNameData(string pAcbName, string pCueName)
        {
            this.acbName = pAcbName;
            this.cueName = pCueName;
        }
    }

    // UniqueId <-> CueName のテーブル
    private static Dictionary<eSE_CUE_ID, string> s_SE_TABLE = new Dictionary<eSE_CUE_ID, string>
    {
        //outgameSEに相当する従来のデータ
        { eSE_CUE_ID.UI_WINDOW_002,		                "ui_window_002" },
        { eSE_CUE_ID.UI_WINDOW_003,		                "ui_window_003" },
        { eSE_CUE_ID.UI_COUNT_001, 		                "ui_count_001" },
        { eSE_CUE_ID.UI_CUTIN_001,                      "ui_cutin_001" },
        { eSE_CUE_ID.UI_GASYA_001,		                "ui_gasya_001" },
        { eSE_CUE_ID.UI_GASYA_002,		                "ui_gasya_002" },
        { eSE_CUE_ID.UI_GASYA_003,		                "ui_gasya_003" },
        { eSE_CUE_ID.UI_LVUP_001, 		                "ui_lvup_001" },
        { eSE_CUE_ID.UI_MINI_001, 		                "ui_mini_001" },
        { eSE_CUE_ID.UI_MINI_002, 		                "ui_mini_002" },
        { eSE_CUE_ID.UI_MINI_003, 		                "ui_mini_003" },
        { eSE_CUE_ID.UI_PRODU_002,                      "ui_produ_002" },
        { eSE_CUE_ID.UI_PRODU_003, 		                "ui_produ_003" },
        { eSE_CUE_ID.UI_PRODU_004, 		                "ui_produ_004_b" },
        { eSE_CUE_ID.UI_PRODU_005,		                "ui_produ_005" },
        { eSE_CUE_ID.UI_PRODU_006,                      "ui_produ_006" },
        { eSE_CUE_ID.UI_PUSH_001,		                "ui_push_001" },
        { eSE_CUE_ID.UI_PUSH_002,                       "ui_push_002" },
        { eSE_CUE_ID.UI_PUSH_003,		                "ui_push_003" },
        { eSE_CUE_ID.UI_PUSH_004,		                "ui_push_004" },
        { eSE_CUE_ID.UI_PUSH_005,       	            "ui_push_005" },
        { eSE_CUE_ID.UI_PUSH_006,                       "ui_push_006" },
        { eSE_CUE_ID.UI_SCROLL_001,                     "ui_scroll_001" },
        { eSE_CUE_ID.UI_SCROll_002,    	                "ui_scroll_002" },
        { eSE_CUE_ID.UI_SLIDE_001,  	                "ui_slide_001" },
        { eSE_CUE_ID.UI_SLIDE_002,                      "ui_slide_002" },
        { eSE_CUE_ID.UI_WINDOW_001,		                "ui_window_001" },
        { eSE_CUE_ID.UI_FUKIDASHI_001,                  "ui_fukidashi_001" },
        { eSE_CUE_ID.UI_WINDOW_004,		                "ui_window_004" },
        { eSE_CUE_ID.UI_PRODU_004_A,                    "ui_produ_004_a" },
        { eSE_CUE_ID.UI_PRODU_012,		                "ui_produ_012" },
        { eSE_CUE_ID.UI_PRODU_001,                      "ui_produ_001"},
        { eSE_CUE_ID.UI_LVUP_003,		                "ui_lvup_003" },
        { eSE_CUE_ID.UI_LVUP_002,                       "ui_lvup_002"},
        { eSE_CUE_ID.UI_PRODU_013,                      "ui_produ_013"},
        { eSE_CUE_ID.UI_CHANGE1,                        "ui_change1"},
        { eSE_CUE_ID.UI_UNLOCK_001,		                "ui_unlock_001" },
        { eSE_CUE_ID.UI_RESULT_002,		                "ui_result_002" },
        { eSE_CUE_ID.UI_RESULT_003,                     "ui_result_003" },
        { eSE_CUE_ID.UI_COMBI_LP_001,                   "ui_combi_lp_001" },
    };

    /// <summary> アニメーションSE acb </summary>
    private static Dictionary<eANIMATION_SE_CUE_ID, HpAcbCueNameData> s_ANIM_SE_TABLE = new Dictionary<eANIMATION_SE_CUE_ID, HpAcbCueNameData>
    {
        //AnimationSEに相当する従来のデータ
        { eANIMATION_SE_CUE_ID.ANIM_001,                        new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "ui_anime_001") },
        { eANIMATION_SE_CUE_ID.ANIM_002,                        new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "ui_anime_002") },
        { eANIMATION_SE_CUE_ID.ANIM_003,                        new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "ui_anime_003") },
        { eANIMATION_SE_CUE_ID.ANIM_004,                        new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "ui_anime_004") },
        { eANIMATION_SE_CUE_ID.ANIM_005,		                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "ui_anime_005") },
        { eANIMATION_SE_CUE_ID.ANIM_006,                        new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "ui_anime_006") },
        { eANIMATION_SE_CUE_ID.ANIM_007,                        new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "ui_anime_007") },
        { eANIMATION_SE_CUE_ID.ANIM_008,                        new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "ui_anime_008") },
        { eANIMATION_SE_CUE_ID.ANIM_009,                        new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "ui_anime_009") },
        { eANIMATION_SE_CUE_ID.ANIM_010,                        new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "ui_anime_010") },
        { eANIMATION_SE_CUE_ID.ANIM_011,		                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "ui_anime_011") },
        { eANIMATION_SE_CUE_ID.ANIM_012,		                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "ui_anime_012") },
        { eANIMATION_SE_CUE_ID.ANIM_013,		                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "ui_anime_013") },
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_001,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_001") },
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_002,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_002") },
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_003,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_003") },
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_004,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_004") },
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_005,		            new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_005") },
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_006,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_006") },
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_007,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],    string.Empty)},
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_008,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],    string.Empty)},
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_009,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_009") },
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_010,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_010") },
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_011,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_011") },
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_012,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_012") },
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_013,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_013") },
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_013_SSR,              new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_013") },
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_014,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_014") },
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_015,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_015") },
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_016,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_016") },
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_017,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_017") },
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_018,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_018") },
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_019,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_019") },
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_020,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_020") },
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_021,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_021") },
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_023,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_023")},
        { eANIMATION_SE_CUE_ID.ANIM_GEN_001,                    new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gen_001") },
        { eANIMATION_SE_CUE_ID.ANIM_GEN_002,                    new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gen_002") },
        { eANIMATION_SE_CUE_ID.ANIM_GEN_003,                    new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gen_003") },
        { eANIMATION_SE_CUE_ID.ANIM_GEN_004,                    new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gen_004") },
        { eANIMATION_SE_CUE_ID.ANIM_GEN_005,                    new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gen_005") },
        { eANIMATION_SE_CUE_ID.ANIM_GEN_006,                    new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gen_006") },
        { eANIMATION_SE_CUE_ID.ANIM_GEN_007,                    new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gen_007") },
        { eANIMATION_SE_CUE_ID.ANIM_GEN_008,                    new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gen_008") },
        { eANIMATION_SE_CUE_ID.ANIM_GEN_009,                    new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gen_009") },
        { eANIMATION_SE_CUE_ID.ANIM_GEN_010,                    new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gen_010") },
        { eANIMATION_SE_CUE_ID.ANIM_GEN_011,                    new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gen_011") },
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_004_2,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_004_2")},
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_005_2,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_005_2")},
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_006_2,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_006_2")},
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_013_2,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_013_2")},
        { eANIMATION_SE_CUE_ID.ANIM_008_2,                      new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],    "ui_anime_008_2")},
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_014_2,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_014_2")},
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_012_2,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_012_2")},
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_001_2,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_001_2")},
        { eANIMATION_SE_CUE_ID.ANIM_GASHA_015_2,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_015_2")},
        { eANIMATION_SE_CUE_ID.SE_ANI_LOGB_01,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_LogB_01")},
        { eANIMATION_SE_CUE_ID.SE_ANI_LOGB_02,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_LogB_02")},
        { eANIMATION_SE_CUE_ID.SE_ANI_LOGB_03,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_LogB_03")},
        { eANIMATION_SE_CUE_ID.SE_ANI_LOGB_04,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_LogB_04")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CARD_01,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_Card_01")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CARD_02,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_Card_02")},
        { eANIMATION_SE_CUE_ID.SE_ANI_SPLS_003,                 new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_spls_003")},
        { eANIMATION_SE_CUE_ID.SE_ANI_SPLS_004,                 new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_spls_004")},
        { eANIMATION_SE_CUE_ID.SE_ANI_SPLS_005,                 new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_spls_005")},
        { eANIMATION_SE_CUE_ID.SE_ANI_SPLS_006,                 new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_spls_006")},
        { eANIMATION_SE_CUE_ID.SE_ANI_SPLS_001,                 new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_spls_001")},
        { eANIMATION_SE_CUE_ID.SE_ANI_SPLS_002,                 new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_spls_002")},
        { eANIMATION_SE_CUE_ID.SE_ANI_LESP_01,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_LesP_01")},
        { eANIMATION_SE_CUE_ID.SE_ANI_LESP_02,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_LesP_02")},
        { eANIMATION_SE_CUE_ID.SE_ANI_LESP_03,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_LesP_03")},
        { eANIMATION_SE_CUE_ID.SE_ANI_LESP_04,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_LesP_04")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHCOUNT_01,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_ChCount_01")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHANGE_03,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_change_03")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHANGE_04,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_change_04")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHANGE_01,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_change_01")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHANGE_02_A,              new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_change_02_a")},
        { eANIMATION_SE_CUE_ID.SE_ANI_TITLE_01,                 new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[1],   "se_ani_title_01")},
        { eANIMATION_SE_CUE_ID.SE_ANI_TITLE_02,                 new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[1],   "se_ani_title_02")},
        { eANIMATION_SE_CUE_ID.SE_ANI_TITLE_03,                 new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[1],   "se_ani_title_03")},
        { eANIMATION_SE_CUE_ID.SE_ANI_IDROP_02,                 new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_idrop_02")},
        { eANIMATION_SE_CUE_ID.SE_ANI_PARTICLE_01,              new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_particle_01")},
        { eANIMATION_SE_CUE_ID.SE_ANI_PARTICLE_02,              new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_particle_02")},
        { eANIMATION_SE_CUE_ID.SE_ANI_PARTICLE_03,              new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_particle_03")},
        { eANIMATION_SE_CUE_ID.SE_ANI_RANK_01,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_rank_01")},
        { eANIMATION_SE_CUE_ID.SE_ANI_RANK_02,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_rank_02")},
        { eANIMATION_SE_CUE_ID.SE_ANI_RANK_03,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_rank_03")},
        { eANIMATION_SE_CUE_ID.SE_ANI_RANK_04,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_rank_04")},
        { eANIMATION_SE_CUE_ID.SE_ANI_RES_01,                   new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_res_01")},
        { eANIMATION_SE_CUE_ID.SE_ANI_RES_02,                   new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_res_02")},
        { eANIMATION_SE_CUE_ID.SE_ANI_RES_03,                   new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_res_03")},
        { eANIMATION_SE_CUE_ID.SE_ANI_RES_04,                   new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_res_04")},
        { eANIMATION_SE_CUE_ID.SE_ANI_RES_05,                   new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_res_05")},
        { eANIMATION_SE_CUE_ID.SE_ANI_BEFORELIVE_01,            new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_beforelive_01")},
        { eANIMATION_SE_CUE_ID.SE_ANI_BEFORELIVE_02,            new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_beforelive_02")},
        { eANIMATION_SE_CUE_ID.SE_ANI_BEFORELIVE_03,            new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_beforelive_03")},
        { eANIMATION_SE_CUE_ID.SE_ANI_BEFORELIVE_04,            new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_beforelive_04")},
        { eANIMATION_SE_CUE_ID.SE_ANI_BEFORELIVE_05,            new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_beforelive_05")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CLEAR_01,                 new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_clear_01")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CLEAR_02,                 new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_clear_02")},
        { eANIMATION_SE_CUE_ID.SE_ANI_COMB_01,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_comb_01")},
        { eANIMATION_SE_CUE_ID.SE_ANI_HAPPY_01,                 new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_happy_01")},
        { eANIMATION_SE_CUE_ID.SE_ANI_HAPPY_02,                 new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_happy_02")},
        { eANIMATION_SE_CUE_ID.SE_ANI_COMB_02,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_comb_02")},
        { eANIMATION_SE_CUE_ID.SE_ANI_COMB_03,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_comb_03")},
        { eANIMATION_SE_CUE_ID.SE_ANI_FGASHA_01,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_fgasya_01")},
        { eANIMATION_SE_CUE_ID.SE_ANI_FGASHA_02,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_fgasya_02")},
        { eANIMATION_SE_CUE_ID.SE_ANI_IDROP_01,                 new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_idrop_01")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHANGE_05_A,              new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_change_05_a")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHANGE_05_B,              new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_change_05_b")},
        { eANIMATION_SE_CUE_ID.SE_ANI_GAS_024,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_024")},
        { eANIMATION_SE_CUE_ID.SE_ANI_GAS_003_B,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gas_003_b")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHANGE_01_2,              new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_change_01_2")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHANGE_03_2,              new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_change_03_2")},
        { eANIMATION_SE_CUE_ID.SE_ANI_SPLS_005_2,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_spls_005_2")},
        { eANIMATION_SE_CUE_ID.SE_ANI_SPLS_005_3,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_spls_005_3")},
        { eANIMATION_SE_CUE_ID.SE_ANI_GEN_007_2,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_gen_007_2")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHANGE_02_B,              new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_change_02_b")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHANGE_02_C,              new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_change_02_c")},
        { eANIMATION_SE_CUE_ID.SE_ANI_KIZUNA_ICON,              new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_kizunaicon")},
        { eANIMATION_SE_CUE_ID.SE_ANI_LIVE_RSLT_001,            new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_live_rslt_001")},
        { eANIMATION_SE_CUE_ID.SE_ANI_LIVE_RSLT_002,            new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_live_rslt_002")},
        { eANIMATION_SE_CUE_ID.SE_ANI_LIVE_RSLT_003,            new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_live_rslt_003")},
        { eANIMATION_SE_CUE_ID.SE_ANI_LIVE_RSLT_004,            new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_live_rslt_004")},
        { eANIMATION_SE_CUE_ID.SE_ANI_PLUS15P,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],    string.Empty)},

        { eANIMATION_SE_CUE_ID.SE_ANI_LASTPER_08,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_lastper_08")},
        { eANIMATION_SE_CUE_ID.SE_ANI_LASTPER_07,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_lastper_07")},
        { eANIMATION_SE_CUE_ID.SE_ANI_LASTPER_06,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_lastper_06")},
        { eANIMATION_SE_CUE_ID.SE_ANI_LASTPER_05,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_lastper_05")},
        { eANIMATION_SE_CUE_ID.SE_ANI_LASTPER_04,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_lastper_04")},
        { eANIMATION_SE_CUE_ID.SE_ANI_LASTPER_03,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_lastper_03")},
        { eANIMATION_SE_CUE_ID.SE_ANI_LASTPER_02,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_lastper_02")},
        { eANIMATION_SE_CUE_ID.SE_ANI_LASTPER_01,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_lastper_01")},
        { eANIMATION_SE_CUE_ID.SE_ANI_EVRESULT_05,              new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_evresult_05")},
        { eANIMATION_SE_CUE_ID.SE_ANI_EVRESULT_04,              new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_evresult_04")},
        { eANIMATION_SE_CUE_ID.SE_ANI_EVRESULT_03,              new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_evresult_03")},
        { eANIMATION_SE_CUE_ID.SE_ANI_EVRESULT_02,              new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_evresult_02")},
        { eANIMATION_SE_CUE_ID.SE_ANI_EVRESULT_01,              new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_evresult_01")},
        { eANIMATION_SE_CUE_ID.SE_ANI_ENCORESTART_04,           new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_encorestart_04")},
        { eANIMATION_SE_CUE_ID.SE_ANI_ENCORESTART_03,           new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_encorestart_03")},
        { eANIMATION_SE_CUE_ID.SE_ANI_ENCORESTART_02,           new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_encorestart_02")},
        { eANIMATION_SE_CUE_ID.SE_ANI_ENCORESTART_01,           new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_encorestart_01")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHSTAGESTART_06,          new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_chstagestart_06")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHSTAGESTART_05,          new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_chstagestart_05")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHSTAGESTART_04,          new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_chstagestart_04")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHSTAGESTART_03,          new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_chstagestart_03")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHSTAGESTART_02,          new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_chstagestart_02")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHSTAGESTART_01,          new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_chstagestart_01")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHSTAGE_13,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_chstage_13")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHSTAGE_12,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_chstage_12")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHSTAGE_11,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_chstage_11")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHSTAGE_10,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_chstage_10")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHSTAGE_09,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_chstage_09")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHSTAGE_08,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_chstage_08")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHSTAGE_07,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_chstage_07")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHSTAGE_06,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_chstage_06")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHSTAGE_05,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_chstage_05")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHSTAGE_04,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_chstage_04")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHSTAGE_03,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_chstage_03")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHSTAGE_02,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_chstage_02")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHSTAGE_01,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_chstage_01")},
        { eANIMATION_SE_CUE_ID.SE_ANI_APPTIME_08,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_apptime_08")},
        { eANIMATION_SE_CUE_ID.SE_ANI_APPTIME_06,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_apptime_06")},
        { eANIMATION_SE_CUE_ID.SE_ANI_APPTIME_05,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_apptime_05")},
        { eANIMATION_SE_CUE_ID.SE_ANI_APPTIME_04,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_apptime_04")},
        { eANIMATION_SE_CUE_ID.SE_ANI_APPTIME_03,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_apptime_03")},
        { eANIMATION_SE_CUE_ID.SE_ANI_APPTIME_02,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_apptime_02")},
        { eANIMATION_SE_CUE_ID.SE_ANI_APPTIME_01,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_apptime_01")},
        { eANIMATION_SE_CUE_ID.SE_ANI_EVRESULT_05_2,            new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],    string.Empty)},
        { eANIMATION_SE_CUE_ID.SE_ANI_LASTPER_06_2,             new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_lastper_06_2")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CHSTAGE_12_2,             new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_chstage_12_2")},
        { eANIMATION_SE_CUE_ID.SE_ANI_APPTIME_01_2,             new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "se_ani_apptime_01_2")},
        { eANIMATION_SE_CUE_ID.UI_EVSTART_001,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_evstart_001")},
        { eANIMATION_SE_CUE_ID.UI_EVSTART_002,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_evstart_002")},
        { eANIMATION_SE_CUE_ID.UI_EVSTART_003,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],    string.Empty)},
        { eANIMATION_SE_CUE_ID.UI_EVSTART_004,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_evstart_004")},
        { eANIMATION_SE_CUE_ID.UI_EVSTART_005,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_evstart_005")},
        { eANIMATION_SE_CUE_ID.UI_EVSTART_006,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_evstart_006")},
        { eANIMATION_SE_CUE_ID.UI_EVSTART_007,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_evstart_007")},
        { eANIMATION_SE_CUE_ID.UI_EVSTART_008,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_evstart_008")},
        { eANIMATION_SE_CUE_ID.UI_EVSTART_009,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_evstart_009")},
        { eANIMATION_SE_CUE_ID.UI_EVSTART_010,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_evstart_010")},
        { eANIMATION_SE_CUE_ID.UI_EVSTART_011,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_evstart_011")},
        { eANIMATION_SE_CUE_ID.UI_EVEND_012,                    new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_evend_012")},
        { eANIMATION_SE_CUE_ID.UI_EVEND_013,                    new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_evend_013")},
        { eANIMATION_SE_CUE_ID.UI_EVEND_014,                    new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_evend_014")},
        { eANIMATION_SE_CUE_ID.UI_EVEND_015,                    new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_evend_015")},
        { eANIMATION_SE_CUE_ID.UI_EVEND_016,                    new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_evend_016")},
        { eANIMATION_SE_CUE_ID.UI_EVEND_017,                    new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_evend_017")},
        { eANIMATION_SE_CUE_ID.UI_COMBISTART_001,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_combistart_001")},
        { eANIMATION_SE_CUE_ID.UI_COMBISTART_002,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_combistart_002")},
        { eANIMATION_SE_CUE_ID.UI_COMBISTART_003,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_combistart_003")},
        { eANIMATION_SE_CUE_ID.UI_COMBISONG_001,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_combisong_001")},
        { eANIMATION_SE_CUE_ID.UI_COMBILIVE_001,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_combilive_001")},
        { eANIMATION_SE_CUE_ID.UI_COMBILIVE_002,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_combilive_002")},
        { eANIMATION_SE_CUE_ID.UI_COMBILIVE_003,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_combilive_003")},
        { eANIMATION_SE_CUE_ID.UI_COMBILIVE_004,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_combilive_004")},
        { eANIMATION_SE_CUE_ID.UI_COMBILIVE_005,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_combilive_005")},
        { eANIMATION_SE_CUE_ID.UI_COMBILIVE_006,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_combilive_006")},
        { eANIMATION_SE_CUE_ID.UI_COMBILIVE_007,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_combilive_007")},
        { eANIMATION_SE_CUE_ID.UI_COMBIRESULT_001,              new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_combiresult_001")},
        { eANIMATION_SE_CUE_ID.UI_COMBIRESULT_002,              new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_combiresult_002")},
        { eANIMATION_SE_CUE_ID.UI_COMBISONG_002,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_combisong_002")},
        { eANIMATION_SE_CUE_ID.UI_COMBISONG_003,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_combisong_003")},
        { eANIMATION_SE_CUE_ID.UI_COMBISONG_004,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_combisong_004")},
        { eANIMATION_SE_CUE_ID.UI_COMBISONG_005,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_combisong_005")},
        { eANIMATION_SE_CUE_ID.UI_COMBISONG_006,                new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_combisong_006")},
        { eANIMATION_SE_CUE_ID.UI_EVEND_012_2,                  new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[2],   "ui_evend_012_2")},
        { eANIMATION_SE_CUE_ID.SE_ANI_CRACKER_01,               new HpAcbCueNameData(s_ANIMATION_SE_ACB_NAMES[0],   "se_ani_cracker_01")},
    };

    // UniqueId <-> CueName のテーブル
    private static Dictionary<eBGM_CUE_ID, string> s_BGM_TABLE = new Dictionary<eBGM_CUE_ID, string>
    {
        { eBGM_CUE_ID.BGM0004_LOGBO,		        "bgm0004_logbo" },
            { eBGM_CUE_ID.BGM0005_MYDESK_01,		"bgm0005_mydesk_01" },
            { eBGM_CUE_ID.BGM0007_PROFILE,			"bgm0007_profile" },
            { eBGM_CUE_ID.BGM0008_TRAININGMENU,		"bgm0008_trainingmenu" },
            { eBGM_CUE_ID.BGM0013_GACHA_01,			"bgm0013_gacha_01" },
            { eBGM_CUE_ID.BGM0015_STORY,			"bgm0015_story" },
            { eBGM_CUE_ID.BGM0017_JOBSELECTION,		"bgm0017_jobselection" },
            { eBGM_CUE_ID.BGM0018_JOBRESULT,		"bgm0018_jobresult" },
            { eBGM_CUE_ID.BGM0019_SHOP,				"bgm0019_shop" },
            { eBGM_CUE_ID.BGM0021_EVENT_01,			"bgm0021_event_01" },
            { eBGM_CUE_ID.BGM0024_JOBEND,			"bgm0024_jobend" },
            { eBGM_CUE_ID.BGM0026_GASHA_DRAW,		"bgm0026_gasha" },
            { eBGM_CUE_ID.UI_LOADAUDIENCE1,          "ui_loadaudience1" },
            { eBGM_CUE_ID.UI_LOADAUDIENCE2,          "ui_loadaudience2" },
            { eBGM_CUE_ID.BGM0027_EVENTLIVE,        "bgm0027_eventlive" },
            { eBGM_CUE_ID.BGM9006_BACKSTAGE,        "bgm9006_backstage" },
            { eBGM_CUE_ID.BGM9008_PRODUCTION,       "bgm9008_production" },
    };

    /// <summary>
    /// Singleton pointer that every cache-touching static member dereferences. It is null before
    /// Awake and after OnDestroy, and those members then throw NullReferenceException. The pure
    /// table lookups, such as GetSeCueName, do not use it.
    /// </summary>
    public static HpAcbManager I = null;
    /// <summary>
    /// Resources-relative path of the out-game SE bank. LoadSeData uses it both to find the asset
    /// and as the bank's key in the SE cache. GetSeAudioAcb and UnloadAcbData must therefore be
    /// given this exact string to reach that bank.
    /// </summary>
    public static string s_SE_ACB_NAME = "Se/outgameSE";
    public static string s_ANIMATION_SE_NAME = "Se/animationSE";
    public static string s_RHYTHM_SE_NAME = "Se/RhythmSE";

    private void Awake()
    {
        // When more than one instance exists, the one whose Awake runs last becomes I.
        I = this;
    }

    private void OnDestroy()
    {
        // Clears the pointer whenever any instance is destroyed, even one that is not I. That can
        // leave the static API with no instance while another manager still exists.
        I = null;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Because the screen is polled each frame, a switch is noticed on the next Update after
        // HpUIManager reports the new screen. Voice entries that have become null are pruned at
        // that point.
        UpdateScreenName(GetCurrentScreenName());
    }

    public static void RequestAudio(eLOADING_AUDIO_TYPE eType,
                                    string pAudioKey,
                                    System.Action pCbSuccess,
                                    string pScreenName = c_NULL_SCREEN_NAME)
    {
        //ダウンロード
        I.UpdateScreenName(pScreenName);
        // The lambda captures pAudioKey, eType and pCbSuccess. The paths it receives are the ones
        // HpAssetDownloadManager passes back, not the list DownloadAudio built.
        DownloadAudio(pAudioKey, (pPaths) =>
        {
            // LoadAcbData calls pCbSuccess even when no ACB path came back. Being called back does
            // not prove the bank is cached; IsCheckLoadData or GetXxxAudioAcb does.
            I.LoadAcbData(pPaths, pAudioKey, eType, pCbSuccess);
        });
    }

    /// <summary>
    /// ダウンロード.
    /// </summary>
    /// <param name="pAudioKey">ロードするオーディオの名前</param>
    /// <param name="pCbSuccess">ダウンロード成功後の処理.</param>
    public static void DownloadAudio(string pAudioKey, System.Action<string[]> pCbSuccess)
    {
        // Only files that HpAssetDownloadManager reports as existing are requested. For example,
        // key "bgm0005" with only its ACB listed gives a one-element array holding s_PATH_AUDIO +
        // "bgm0005.acb".
        List<string> dPathList = new List<string>();
        //● ダウンロード:acb
        string dAcbPath = HpDef.s_PATH_AUDIO + pAudioKey + HpAcbManager.c_ACB_FILE_EXTENSION;
        // The ACB and AWB are checked separately. LoadAcbData needs the ACB, while the AWB is
        // optional.
        if (HpAssetDownloadManager.IsAssetExists(dAcbPath))
        {
            dPathList.Add(dAcbPath);
        }

        //● ダウンロード:awb
        string dAwbPath = HpDef.s_PATH_AUDIO + pAudioKey + HpAcbManager.c_AWB_FILE_EXTENSION;
        if (HpAssetDownloadManager.IsAssetExists(dAwbPath))
        {
            dPathList.Add(dAwbPath);
        }

        // Either path may be absent, so the array can hold zero, one or two entries. Its order is
        // always ACB before AWB, though LoadAcbData sorts the paths by extension and does not
        // depend on order.
        HpAssetDownloadManager.ReqAssets(dPathList.ToArray(), pCbSuccess);
    }

    //SE Resources/Seから読み込む
    public static void LoadSeData()
    {
        // The SE bank's path doubles as its cache key, and the bank returned by
        // LoadAcbResourceFile is discarded. Callers fetch the bank later with
        // GetSeAudioAcb(s_SE_ACB_NAME). A second call finds the key and loads nothing.
        string dPath = HpAcbManager.s_SE_ACB_NAME;
        I.LoadAcbResourceFile(dPath, eLOADING_AUDIO_TYPE.TYPE_SE);
    }

    //Animation でAttachしたイベント用:leakが起こらないようにオブジェクトごとのロードは呼ばないように
    public static void LoadAnimationSeFromPersistentDataPath(string pAcbName)
    {
        // Builds the on-disk path from the asset-audio root, the "Se/" folder and the bank name.
        // For example, "eventSE" gives s_PATH_ASSETAUDIO + "/Se/eventSE.acb". No AWB path is
        // built, so the bank always loads from the ACB alone.
        string dPath = HpDef.s_PATH_ASSETAUDIO + "/" + c_RESOURCE_SE_ACB_PATH + pAcbName + HpAcbManager.c_ACB_FILE_EXTENSION;
        // A missing file is skipped without any message, and the key stays absent from the SE
        // cache. GetSeAudioAcb(pAcbName) then returns null.
        if (System.IO.File.Exists(dPath) == true)
        {
            // The key is the bare bank name, matching the acbName in HpAcbCueNameData, rather than
            // the path. LoadAcbData's cache check means later calls with the same name reuse the
            // cached bank instead of loading it again.
            I.LoadAcbData( new string[] {dPath},pAcbName, eLOADING_AUDIO_TYPE.TYPE_SE, null);
        }
    }

    /// <summary> ロード済みBGM情報を返す </summary>
    public static HpAudioAcb GetBgmAudioAcb(string pKeyName)
    {
        // Returns null when the key is not cached. The key must be the string the bank was
        // registered under (the audio key or Resources path), not a cue name from s_BGM_TABLE.
        if (I.mbrAudioBgmAcbCache.ContainsKey(pKeyName) == true)
        {
            return I.mbrAudioBgmAcbCache[pKeyName];
        }

        return null;
    }

    /// <summary> CueIDからCue名を返す </summary>
    public static string GetBgmCueName(eBGM_CUE_ID eCueId)
    {
        // Static table lookup that needs no instance. Some cue names differ from the enum names;
        // BGM0026_GASHA_DRAW, for example, maps to "bgm0026_gasha".
        if (s_BGM_TABLE.ContainsKey(eCueId) == true)
        {
            return s_BGM_TABLE[eCueId];
        }

        return string.Empty;
    }

    /// <summary> ロード済みSE情報を返す </summary>
    public static HpAudioAcb GetSeAudioAcb(string pKeyName)
    {
        // Like the BGM lookup, this returns null for an unknown key. The bank loaded by LoadSeData
        // sits under "Se/outgameSE", while animation SE banks sit under their bare names, such as
        // "animationSE".
        if (I.mbrAudioSeAcbCache.ContainsKey(pKeyName) == true)
        {
            return I.mbrAudioSeAcbCache[pKeyName];
        }

        return null;
    }

    /// <summary> CueIDからCue名を返す </summary>
    public static string GetSeCueName(eSE_CUE_ID eCueId)
    {
        // UI_PRODU_004 gives "ui_produ_004_b", and UI_PRODU_004_A gives "ui_produ_004_a". The enum
        // names are not a reliable guide to cue names, so read s_SE_TABLE.
        if (s_SE_TABLE.ContainsKey(eCueId) == true)
        {
            return s_SE_TABLE[eCueId];
        }

        return string.Empty;
    }

    /// <summary> CueIDからCue名を返す </summary>
    public static HpAcbCueNameData GetAnimSeAcbCueNameData(eANIMATION_SE_CUE_ID eCueId)
    {
        // Returns the shared instance held in the table. Writing to its acbName or cueName changes
        // the entry for every later caller. Five entries have an empty cueName (ANIM_GASHA_007,
        // ANIM_GASHA_008, SE_ANI_PLUS15P, SE_ANI_EVRESULT_05_2 and UI_EVSTART_003), so a non-null
        // result can still name no cue.
        if (s_ANIM_SE_TABLE.ContainsKey(eCueId) == true)
        {
            return s_ANIM_SE_TABLE[eCueId];
        }

        // Every named member of eANIMATION_SE_CUE_ID has a table entry. Null therefore comes only
        // from a value cast from an integer outside the enum.
        return null;
    }

    /// <summary> ロード済みVoice情報を返す </summary>
    public static HpAudioAcb GetVoiceAudioAcb(string pKeyName)
    {
        // CheckMemoryLeak removes voice keys whose value is null when the screen changes. A key
        // that was present earlier can be gone after a screen switch.
        if (I.mbrAudioVoiceAcbCache.ContainsKey(pKeyName) == true)
        {
            return I.mbrAudioVoiceAcbCache[pKeyName];
        }

        return null;
    }

    /// <summary>
    /// Reports whether a key is registered for the type, without loading anything. A key whose
    /// stored value is null still counts as loaded until a screen change prunes it (voice only) or
    /// it is unloaded.
    /// </summary>
    public static bool IsCheckLoadData(string pKeyName, eLOADING_AUDIO_TYPE eAudioType)
    {
        // GetAudioAcbDic returns null for a value outside the three defined types, and the next
        // line would then throw.
        Dictionary<string, HpAudioAcb> dAudioAcbDic = I.GetAudioAcbDic(eAudioType);
        return dAudioAcbDic.ContainsKey(pKeyName);
    }

    /// <summary> 曲IDからACBのCue名を返します </summary>
    public static string GetSongCueName(HpAudioAcb pAudioAcb, int sSongId)
    {
        // Searches the bank's cue names for the song ID written as decimal text. Since the
        // matching element is returned, the result is either sSongId.ToString() itself or an empty
        // string. For example, 1001 gives "1001" when a cue of that name exists.
        if (pAudioAcb.cueNameList.Contains(sSongId.ToString()) == true)
        {
            int dSearchIndex = pAudioAcb.cueNameList.IndexOf(sSongId.ToString());
            return pAudioAcb.cueNameList[dSearchIndex];
        }

        return string.Empty;
    }

    /// <summary>
    /// Treats sCueId as a position in cueNameList, not as a CRI cue ID. With three names, 2 returns
    /// the third name and 3 returns an empty string.
    /// </summary>
    public static string GetCueName(HpAudioAcb pAudioAcb, int sCueId)
    {
        if (sCueId < pAudioAcb.cueNameList.Count)
        {
            return pAudioAcb.cueNameList[sCueId];
        }

        return string.Empty;
    }

    //----- 関数 -----

    //--------------------------------
    // Outgame
    //--------------------------------

    /// <summary>
    /// Resources/*.acbを読み込んで再生できるよう、HpAcbManagerに登録する
    /// </summary>
    /// <param name="pPath">Resources/*/ファイル名(拡張子は不要)</param>
    /// <param name="eAudioType">フォルダの指定: SE/ Voice/ BGM/</param>
    /// <returns>HpAudioAcbインスタンス</returns>
    public HpAudioAcb LoadAcbResourceFile(string pPath, eLOADING_AUDIO_TYPE eAudioType)
    {
        // The cache check comes first, so a bank already registered under pPath is returned
        // without touching Resources or HpAudioManager. The cache is chosen by eAudioType, while
        // the Resources path comes from pPath alone.
        Dictionary<string, HpAudioAcb> dAudioAcbDic = this.GetAudioAcbDic(eAudioType);

        //リストに無い場合
        if (dAudioAcbDic.ContainsKey(pPath) == false)
        {
            //Acb Ctrl
            TextAsset dTextAsset = HpResourceManager.LoadResource<TextAsset>(HpDef.s_PATH_AUDIO + pPath);

            //初回ボリュームロード(初回分なので決め打ち。以降は追加ダウンロード対応して管理）
            string dAwbPath = string.Empty;
            // The AWB is looked for on the file system under s_RESOURCE_DATA, not through
            // Resources. For example, pPath "Se/outgameSE" gives s_RESOURCE_DATA + "/" +
            // s_PATH_AUDIO + "Se/outgameSE.awb". If that file is absent, dAwbPath stays empty and
            // the bank loads from the ACB alone.
            string dAwbStreamingPath = HpDef.s_RESOURCE_DATA + "/" + HpDef.s_PATH_AUDIO + pPath + HpAcbManager.c_AWB_FILE_EXTENSION;
            if (File.Exists(dAwbStreamingPath) == true)
            {
                dAwbPath = dAwbStreamingPath;
            }


            //CRI ACBデータを登録
            HpAudioAcb dHpAudio = null;
            // When the TextAsset is missing, nothing is cached and null is returned, so a later
            // call tries the Resources load again.
            if (dTextAsset != null)
            {
                // The ACB is passed as bytes under the asset's name, while the AWB, if present, is
                // passed as a file path.
                dHpAudio = HpAudioManager.LoadAcbData(dTextAsset.name, dTextAsset.bytes, dAwbPath);
                // Registered under pPath, the string later callers pass to the lookups and to
                // UnloadAcbData. Dictionary.Add would throw on a duplicate, but the ContainsKey
                // check above rules that out within this method.
                dAudioAcbDic.Add(pPath, dHpAudio);
            }

            //戻り値
            return dHpAudio;
        }
        //リストにある場合
        else
        {
            // Returns whatever is cached under pPath, even a bank registered by a different
            // loading route that happened to use the same key.
            return dAudioAcbDic[pPath];
        }

    }


    /// <summary>
    /// 永続メモリから読み込み.
    /// </summary>
    public HpAudioAcb LoadAcbStreamingAssets(string pPath, eLOADING_AUDIO_TYPE eAudioType)
    {
        // On first use, copies a bank from StreamingAssets into the persistent folder under
        // HpDef.s_ASSETS_CST_FILE_PATH, then loads it from the copy. The bank is cached under
        // pPath, so later calls skip both the copy and the load.
        Dictionary<string, HpAudioAcb> dAudioAcbDic = this.GetAudioAcbDic(eAudioType);

        //リストに無い場合
        if (dAudioAcbDic.ContainsKey(pPath) == false)
        {
            //Acb Ctrl
            var dStreamingPath = Application.streamingAssetsPath;                           //StreamingAssetsのパス
            // Source and destination share the relative part s_PATH_AUDIO + pPath + extension. For
            // example, pPath "Se/titleSE" maps StreamingAssets/…/Se/titleSE.acb to the same
            // relative path under the persistent root.
            var dAcbPath = Path.Combine(dStreamingPath, HpDef.s_PATH_AUDIO + pPath + c_ACB_FILE_EXTENSION); //パスと取得したいリソース名をCombineする
            var dAwbPath = Path.Combine(dStreamingPath, HpDef.s_PATH_AUDIO + pPath + c_AWB_FILE_EXTENSION);

            var dDestAcbPath = Path.Combine(HpDef.s_ASSETS_CST_FILE_PATH, HpDef.s_PATH_AUDIO + pPath + c_ACB_FILE_EXTENSION);  //移送先は永続メモリ
            var dDestAwbPath = Path.Combine(HpDef.s_ASSETS_CST_FILE_PATH, HpDef.s_PATH_AUDIO + pPath + c_AWB_FILE_EXTENSION);
            //移済していない場合は、StreamingAssetsからデータをCopyする
            if(File.Exists(dDestAcbPath) == false)
            {
                // Whether to copy depends only on the ACB. Both files are read only while the ACB
                // copy is missing, so once the ACB exists, a missing AWB copy is not attempted
                // again and the bank loads without it.
                byte[] pBytes = ReadStreamingAsset(dAcbPath);
                byte[] pAwbBytes = ReadStreamingAsset(dAwbPath);
                
                // The AWB destination differs from the ACB's only by extension, so creating the
                // ACB's directory covers both files. Directory.CreateDirectory does nothing when
                // the folder already exists.
                var dDir = Path.GetDirectoryName(dDestAcbPath);
                Directory.CreateDirectory(dDir);                //ディレクトリがなければ作る

                // Each write is skipped when its bytes are null or empty. A missing source file
                // therefore leaves no destination file, and the existence check below then fails
                // for the ACB.
                CopyDataToPersistent(dDestAcbPath, pBytes);
                CopyDataToPersistent(dDestAwbPath, pAwbBytes);
            }


            //CRI ACBデータを登録
            HpAudioAcb dHpAudio = null;
            // Checks the copy, not the source. A bank with no StreamingAssets source and no
            // earlier copy returns null and stays uncached, so the next call tries again.
            if (File.Exists(dDestAcbPath) == true)
            {
                // The AWB is checked on its own, so a bank with only an ACB loads with an empty
                // AWB path, the same convention the other loaders use.
                if (File.Exists(dDestAwbPath))
                {
                    dHpAudio = HpAudioManager.LoadAcbData(dDestAcbPath, dDestAwbPath);
                }
                else
                {
                    dHpAudio = HpAudioManager.LoadAcbData(dDestAcbPath, string.Empty);
                }

                // Cached under pPath, not under the persistent path, so lookups use the same short
                // key the caller passed in.
                dAudioAcbDic.Add(pPath, dHpAudio);
            }

            //戻り値
            return dHpAudio;
        }
        //リストにある場合
        else
        {
            return dAudioAcbDic[pPath];
        }

    }

    /// <summary> 指定Acbデータを破棄 </summary>
    public static void UnloadAcbData(string pKeyName, eLOADING_AUDIO_TYPE eAudioType)
    {
        // Releases the bank through HpAudioManager and then removes the key, so the cache never
        // keeps a key whose bank this method has already released. Unknown keys are ignored.
        Dictionary<string, HpAudioAcb> dAudioAcbDic = I.GetAudioAcbDic(eAudioType);

        if (dAudioAcbDic.ContainsKey(pKeyName) == true)
        {
            HpAudioAcb dAcbInfo = dAudioAcbDic[pKeyName];
            HpAudioManager.UnloadAudioData(dAcbInfo);
            dAudioAcbDic.Remove(pKeyName);
        }
    }

    /// <summary> 全てのAcbのデータを破棄 </summary>
    public static void UnloadAllAcbData(eLOADING_AUDIO_TYPE eAudioType)
    {
        // Releases every bank of one type and empties that type's cache. The other two caches are
        // left as they are.
        Dictionary<string, HpAudioAcb> dAudioAcbDic = I.GetAudioAcbDic(eAudioType);

        foreach (var dKeyName in dAudioAcbDic.Keys)
        {
            // The dictionary is only read inside the loop, and Clear runs after it. Removing
            // entries while enumerating Keys would throw InvalidOperationException.
            HpAudioManager.UnloadAudioData(dAudioAcbDic[dKeyName]);
        }

        dAudioAcbDic.Clear();
    }



    /// <summary> キャッシュされたキュー情報から指定のキュー情報を取得し指定の情報を返します </summary>
    public static long GetCueLength(string pKey, string pCueName, eLOADING_AUDIO_TYPE eAudioType)
    {
        // Returns 0 when the key is not cached and when the cue is not in that bank. A cue whose
        // length really is 0 also gives 0, so a zero result does not tell the three cases apart.
        Dictionary<string, HpAudioAcb> dAudioAcbDic = I.GetAudioAcbDic(eAudioType);

        if (dAudioAcbDic.ContainsKey(pKey) == true)
        {
            HpAudioAcb dHpAudioAcb = dAudioAcbDic[pKey];
            // The new CueInfo is only a starting value; GetCueInfo overwrites it through the out
            // argument.
            CriAtomEx.CueInfo info = new CriAtomEx.CueInfo();
            // pCueName is looked up by name in the cached bank's theAcb. Pass a cue-name string,
            // such as one from the tables above, not an enum value.
            if (dHpAudioAcb.theAcb.GetCueInfo(pCueName, out info) == true)
            {
                return info.length;
            }
        }

        return 0;
    }

    /// <summary>
    /// StreamingAssets/Se/titleSE.acbをPersistentDataPathに移動させる
    /// </summary>
    public void MoveTitleSeToPersistent()
    {
        // The relative path s_PATH_AUDIO + "Se/titleSE.acb" is used at both ends, so the copy
        // mirrors the StreamingAssets layout under s_ASSETS_CST_FILE_PATH. Only the ACB is copied,
        // and nothing is loaded into a cache.
        string dSePath = HpDef.s_PATH_AUDIO + c_RESOURCE_SE_ACB_PATH + c_TITLE_SE_FILE_NAME + HpAcbManager.c_ACB_FILE_EXTENSION;

        var dDestAcbPath = Path.Combine(HpDef.s_ASSETS_CST_FILE_PATH, dSePath);  //移送先は永続メモリ
        var dStreamingAcbPath = Path.Combine(Application.streamingAssetsPath, dSePath);

        //移済していない場合は、StreamingAssetsからデータをCopyする
        if (File.Exists(dDestAcbPath) == false)
        {
            // The copy is made once. After a successful write the destination exists, so later
            // calls do nothing. If the source read returns null or empty, nothing is written and
            // the next call tries again.
            byte[] pBytes = ReadStreamingAsset(dStreamingAcbPath);

            var dDir = Path.GetDirectoryName(dDestAcbPath);
            Directory.CreateDirectory(dDir);                //ディレクトリがなければ作る

            CopyDataToPersistent(dDestAcbPath, pBytes);
        }
    }

    /// <summary>
    /// ダウンロードされたファイルパスを使用してリソースを要求する.
    /// </summary>
    /// <param name="pFilePaths">ファイルパス配列.</param>
    /// <param name="pAudioKey">読み込むオーディオ名.</param>
    /// <param name="eLoadType">ロードするオーディオのタイプ.</param>
    /// <param name="pCbSucsess">成功時の処理.</param>
    private void LoadAcbData(string[] pFilePaths, string pAudioKey, eLOADING_AUDIO_TYPE eLoadType, System.Action pCbSucsess = null)
    {
        // Sorts the given paths by extension. If several paths share an extension, the last one
        // wins, and paths with any other extension are ignored.
        string dAcbPath = string.Empty;
        string dAwbPath = string.Empty;
        for (int i = 0; i < pFilePaths.Length; i++)
        {
            if(System.IO.Path.GetExtension(pFilePaths[i]).Equals(HpAcbManager.c_ACB_FILE_EXTENSION))
            {
                dAcbPath = pFilePaths[i];
            }
            else if(System.IO.Path.GetExtension(pFilePaths[i]).Equals(HpAcbManager.c_AWB_FILE_EXTENSION))
            {
                dAwbPath = pFilePaths[i];
            }
        }

        // The cache is chosen by eLoadType and keyed by pAudioKey, not by the file path. This is
        // why the RequestAudio and animation SE routes store bare names.
        Dictionary<string, HpAudioAcb> dAudioAcbDic = GetAudioAcbDic(eLoadType);
        HpAudioAcb dHpAudio = null;

        //すでにロードしているかどうかの確認
        if (dAudioAcbDic.ContainsKey(pAudioKey) == false)
        {
            // With no ACB path, nothing is loaded or cached, yet the callback below still runs.
            if (dAcbPath.Equals(string.Empty) == false)
            {
                // An empty dAwbPath here means no AWB was among the paths, and the bank loads from
                // the ACB alone.
                dHpAudio = HpAudioManager.LoadAcbData(dAcbPath, dAwbPath);
                dAudioAcbDic.Add(pAudioKey, dHpAudio);
            }
        } else
        {
            // When the key is already cached, the existing bank stays and no second load happens,
            // even if newer paths were passed.
            dHpAudio = dAudioAcbDic[pAudioKey];
        }

        // Runs in every case: a new load, an already cached bank, or no ACB found.
        if (pCbSucsess != null)
        {
            pCbSucsess();
        }
    }

    /// <summary>
    /// Each of the three enum values has its own dictionary. Any other value returns null, and
    /// every caller dereferences the result without checking it.
    /// </summary>
    private Dictionary<string, HpAudioAcb> GetAudioAcbDic(eLOADING_AUDIO_TYPE eAudioType)
    {
        if (eAudioType == eLOADING_AUDIO_TYPE.TYPE_BGM)
        {
            return mbrAudioBgmAcbCache;
        }
        else if (eAudioType == eLOADING_AUDIO_TYPE.TYPE_SE)
        {
            return mbrAudioSeAcbCache;
        }
        else if (eAudioType == eLOADING_AUDIO_TYPE.TYPE_VOICE)
        {
            return mbrAudioVoiceAcbCache;
        }

        return null;
    }

    /// <summary>
    /// データを移行するために読み込む
    /// </summary>
    private byte[] ReadStreamingAsset(string pStreamingPath)
    {
        // In the macOS editor, the file is fetched through WWW; on every other platform it is read
        // directly from disk.
        if(Application.platform == RuntimePlatform.OSXEditor)
        {
            WWW www = new WWW(pStreamingPath);
            // Loops until the request finishes, blocking the calling thread for the whole read.
            while (www.isDone == false)
            {
                //ロードが終わるのを待つ
            }
            return www.bytes;
        }
        else
        {
            // A missing file gives null, which CopyDataToPersistent treats as nothing to write.
            if (System.IO.File.Exists(pStreamingPath) == true)
            {
                return System.IO.File.ReadAllBytes(pStreamingPath);
            }else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// データをデバイスに記録する
    /// </summary>
    private void CopyDataToPersistent(string pPersistentPath, byte[] pBytes)
    {
        // Null or zero-length data is skipped. An empty source therefore never produces an empty
        // destination file, which the callers' File.Exists checks would otherwise treat as a
        // finished copy.
        if (pBytes != null && pBytes.Length > 0)
        {
            // File.WriteAllBytes creates or overwrites the file. The folder must already exist,
            // which both callers ensure beforehand with Directory.CreateDirectory.
            System.IO.File.WriteAllBytes(pPersistentPath, pBytes);
        }
    }

    /// <summary>
    /// Records the latest screen name and prunes the voice cache when it changes. For example, with
    /// "A" tracked, "ScreenInitialLoading" is ignored, then "B" causes one prune and "B" becomes
    /// tracked. A second call with "B" does nothing.
    /// </summary>
    private void UpdateScreenName(string pScreenName)
    {
        if (pScreenName != string.Empty
            && pScreenName != c_INITIAL_SCREEN_NAME)
        {
            // The first real screen, recorded while the tracked name is still empty, does not
            // cause a prune.
            if (mbrCurrentScreenName != string.Empty
                && mbrCurrentScreenName != pScreenName)
            {
                //画面が変わったら破棄済みのボイスをキャッシュから取り除く
                CheckMemoryLeak(mbrAudioVoiceAcbCache);
            }
            mbrCurrentScreenName = pScreenName;
        }
    }

    /// <summary>
    /// Gives an empty string when HpUIManager reports no current screen. UpdateScreenName ignores
    /// that value, so the tracked screen stays as it was.
    /// </summary>
    private string GetCurrentScreenName()
    {
        HpScreen dScreen = HpUIManager.GetCurrentScreen();
        if (dScreen != null)
        {
            return dScreen.name;
        }
        return string.Empty;
    }

    /// <summary>
    /// Removes only entries whose value compares equal to null. Non-null banks stay cached and
    /// loaded, and no unload call is made for the removed keys.
    /// </summary>
    private void CheckMemoryLeak(Dictionary<string, HpAudioAcb> mbrAudioAcbCache)
    {
        // Keys are collected first and removed in a second pass, because removing from a
        // Dictionary while enumerating it throws InvalidOperationException.
        List<string> dNullKeyList = new List<string>();
        foreach (var dPair in mbrAudioAcbCache)
        {
            var dAcbData = dPair.Value;
            var dIsNull = (dAcbData == null);

            if (dIsNull)
            {
                dNullKeyList.Add(dPair.Key);
            }
        }

        for (int i = 0; i < dNullKeyList.Count; ++i)
        {
            var dKey = dNullKeyList[i];
            mbrAudioAcbCache.Remove(dKey);
        }
    }
}
