/*
 * Central table for talking to the game server over HTTP: header names, the server base address,
 * one HTTP method and relative path per API type, and lists of API types exempt from master/asset
 * sync or tied to login. GetRequestURL looks up the path in s_REQUEST_METHOD_AND_URL and hands it
 * to ConvertBracketsInRequestURL. That method fills each {name} placeholder from the public field
 * of the same name on the request object, and the result is prefixed with the s_SERVER entry
 * picked by eSERVERTYPE. GetParamMethod reads the HTTP method from the same table. s_ACCESS_TOKEN
 * and c_pASSET_BASE_URL are mutable statics shared with callers. s_SERVER and s_PATH_USER_ID are
 * indexed by eSERVERTYPE, so their order must match that enum.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// APIの通信に関する定義
/// </summary>
public class HpAPIDef
{
	/// <summary>
	/// 認証ヘッダー名
	/// </summary>
	public const string c_AUTHORIZATION_HEADER = "Authorization";
	/// <summary>
	/// クライアントバージョン
	/// </summary>
	public const string c_CLIENT_VERSION_HEADER = "X-ClientVersion";
	/// <summary>
	/// クライアントバージョンシークレット
	/// </summary>
	public const string c_CLIENT_VERSION_SECRET_HEADER = "X-ClientVersionSecret";
	/// <summary>
	/// プラットフォーム
	/// </summary>
	public const string c_PLATFORM_HEADER = "X-Platform";
	/// <summary>
	/// リクエストトークン
	/// </summary>
	public const string c_REQUEST_TOKEN_HEADER = "X-RequestToken";

	/// <summary>
	/// Asset and master version header names are lower case, unlike the mixed-case header constants
	/// above. HTTP header names are case-insensitive, so both spellings name the same header on the
	/// wire.
	/// </summary>
	public const string c_HEADER_KEY_ASSET_VERSION = "x-assetversion";
	public const string c_HEADER_KEY_MASTER_VERSION = "x-masterversion";

	/// <summary>
	/// Standard HTTP header names. The two MIME type constants below are the values a Content-Type
	/// header built from c_HEADER_KEY_CONTENT_TYPE would carry.
	/// </summary>
	public const string c_HEADER_KEY_CONTENT_TYPE = "Content-Type";
	public const string c_HEADER_KEY_CONTENT_LENGTH = "Content-Length";

	/// <summary>
	/// Only the header name is defined here; no code in this class assigns a value to it.
	/// </summary>
	public const string c_HEADER_KEY_UNIQUE_ID = "X-Unique-Id";

	/// <summary>
	/// These are header values, not names: octet-stream marks a raw byte body and JSON marks a text
	/// body, each paired with c_HEADER_KEY_CONTENT_TYPE.
	/// </summary>
	public const string c_CONTENT_TYPE_OCTET_STREAM = "application/octet-stream";
	public const string c_CONTENT_TYPE_JSON = "application/json";

	/// <summary> 識別情報の保存するファイルのパス </summary>
	public static readonly string c_IDENTIFIER_PATH = HpDefinedPathSetter.s_PERSISTENT_DATA_PATH + "/identifier.txt";
	/// <summary>
	/// アセットのベースURL
	/// </summary>
	public static string c_pASSET_BASE_URL = string.Empty;

	/// <summary>
	/// アクセストークン
	/// </summary>
	public static string s_ACCESS_TOKEN = string.Empty;

	/// <summary>
	/// 選択サーバー
	/// </summary>
	public enum eSERVERTYPE { PRODUCTION }
	/// <summary>
	/// サーバー一覧にアクセスするURL
	/// </summary>
	public static string[] s_SERVER = new string[] { "https://game-server.example/" };

	/// <summary>userIDのファイルパス</summary>
	public static string[] s_PATH_USER_ID = new string[] {
		HpDefinedPathSetter.s_PERSISTENT_DATA_PATH + "/user_id_production.txt"
	};

	/// <summary>
	/// マスターデータの同期が不要なAPIのリスト
	/// </summary>
	static public readonly List<eAPITYPE> s_UNNECESSARY_SYNC_MASTER_API_LIST = new List<eAPITYPE>(){
		// ログインに関係しない
		// ただし、Masterデータの再取得を要求されるケースがあり、それを防ぐために必要な理由
		// →マスターデータの情報を取得する以上のリスエストがあった場合は、
		//　　２重でAPIを呼び出す必要が出てくるため、それを防ぐ
		eAPITYPE.CHECK_MASTER,
		eAPITYPE.CHECK_ASSETBUNDLE,
        eAPITYPE.ASSET_BASE_URL_GET,
        // その他で再取得が必要ないと判断したもの
        eAPITYPE.RESOURCE,
		eAPITYPE.RESOURCEP,
		// ログイン・初回起動以外に実行されないリクエスト
		eAPITYPE.SIGN_UP,
		eAPITYPE.LOGIN,
		eAPITYPE.SAFETYNET_GET_NONCE,
		eAPITYPE.SAFETYNET_AUTH,
		// アセットバンドルの更新の必要が無い処理
		eAPITYPE.PRODUCT_IPHONE,
		eAPITYPE.PRODUCT_ANDROID,
		eAPITYPE.PAYMENT_IPHONE,
		eAPITYPE.PAYMENT_ANDROID,
	};

	/// <summary>
	/// アセットの同期が不要なAPIのリスト
	/// </summary>
	static public readonly List<eAPITYPE> s_UNNECESSARY_SYNC_ASSET_API_LIST = new List<eAPITYPE>(){
        //----- マスターバージョン取得済みなので管理対象外-----
        //マスターの処理中に変更する可能性があるので管理対象外
        // ログインに関係しない
        // ただし、Masterデータの再取得を要求されるケースがあり、それを防ぐために必要な理由
        // →マスターデータの情報を取得する以上のリスエストがあった場合は、
        //　　２重でAPIを呼び出す必要が出てくるため、それを防ぐ
        eAPITYPE.CHECK_MASTER,
        eAPITYPE.CHECK_ASSETBUNDLE,
        eAPITYPE.ASSET_BASE_URL_GET,
        // その他で再取得が必要ないと判断したもの
        eAPITYPE.RESOURCE,
        eAPITYPE.RESOURCEP,
        // ログイン・初回起動以外に実行されないリクエスト
        eAPITYPE.SIGN_UP,
		eAPITYPE.LOGIN,
		eAPITYPE.SAFETYNET_GET_NONCE,
		eAPITYPE.SAFETYNET_AUTH,
		// アセットバンドルの更新の必要が無い処理
		eAPITYPE.PRODUCT_IPHONE,
		eAPITYPE.PRODUCT_ANDROID,
		eAPITYPE.PAYMENT_IPHONE,
		eAPITYPE.PAYMENT_ANDROID,
	};

    /// <summary>
    /// ログインまわりのリスト
    /// </summary>
    static public readonly List<eAPITYPE> s_LOGIN_API_LIST = new List<eAPITYPE>(){
		eAPITYPE.SIGN_UP,
		eAPITYPE.LOGIN,
	};

	/// <summary>
	/// APIの定義一覧
	/// </summary>
	public enum eAPITYPE
	{
		/// <summary>
		/// The explicit 0 fixes the start of the numbering, and every later member takes the
		/// previous value plus one. Inserting or reordering members therefore shifts the numeric
		/// value of everything after the change. The lookup table keys on the enum value itself, so
		/// it keeps working; only stored or transmitted integers would shift.
		/// </summary>
		TEST = 0,
		CHECK_CHANGE_SERVER,
		SECRET,
		/// <summary>
		/// SIGN_UP and LOGIN are the only members of s_LOGIN_API_LIST, and both also appear in the
		/// master and asset sync skip lists.
		/// </summary>
		SIGN_UP,
		LOGIN,
		REGITER_ADVERTISING_ID,
		/// <summary>
		/// Appears in both sync skip lists, so the version-check request does not itself trigger
		/// the sync that its own result decides on.
		/// </summary>
		CHECK_MASTER,
		RESOURCE,
		RESOURCEP,
		/// <summary>
		/// CHECK_ASSETBUNDLE and ASSET_BASE_URL_GET are both GET requests and are both exempt from
		/// master and asset sync.
		/// </summary>
		CHECK_ASSETBUNDLE,
        ASSET_BASE_URL_GET,
        /// <summary>
        /// The SafetyNet nonce and auth calls are both POST and sit in both skip lists next to the
        /// login calls.
        /// </summary>
        SAFETYNET_GET_NONCE,
		SAFETYNET_AUTH,
		SECURITY_LOGS,
		PRE_DRAMA,
		DRAMA_STARTING,
		DRAMA_ENDING,
		DEFAULT_LIVE_SETTING,
		JOB_RESULT,
		GET_CARD,
		GET_CARDS,
		GET_CHARACTERS,
		/// <summary>
		/// DECK_GET and DECK_EDIT share the path api/user/decks; only the HTTP method returned by
		/// GetParamMethod (GET versus PUT) tells them apart.
		/// </summary>
		DECK_GET,
		DECK_EDIT,
		DECK_SET_MAIN,
		DECK_SET_MY_DESK,
		MYDESK,
		BANNERS,
		/// <summary>
		/// Both friendship paths start with a slash and use snake_case placeholders, so the request
		/// object needs public fields named exactly user_id and character_id for substitution to
		/// work.
		/// </summary>
		CHARACTER_FRIENDSHIP_GET_ALL,
		CHARACTER_FRIENDSHIP_GET,
		CURRENT_LIVE,
		CYCLES,
		CYCLE_ENTRY,
		CYCLE_DETAIL,
		CYCLE_RANKING_TOP,
		CYCLE_RANKING_MYSELF,
		CYCLE_RANKING_BORDER,
		CYCLE_RANKING_FRIEND,
		CYCLE_RANKING_REWARD_COLLECT,
		/// <summary>
		/// The challenge-stage POST, PATCH and DELETE entries share one path with a {cycleId}
		/// placeholder and differ only in method.
		/// </summary>
		CYCLE_CHALLENGE_STAGE_POST,
		CYCLE_CHALLENGE_STAGE_PATCH,
        CYCLE_CHALLENGE_STAGE_DELETE,
        CYCLE_ENCORE_STAGE_PATCH,
        CYCLE_ENCORE_STAGE_DELETE,
        CYCLE_EVENT_LIVE_STARTING,
        CYCLE_EVENT_LIVE_ENDING,
        CYCLE_AUTO_LIVE,
        CYCLE_APPEAL_TIME_RESET,
        CYCLE_AWARDS,
		CYCLE_SEND_GRATUITIES,
		CYCLE_RECEIVE_GRATUITIES,
		CYCLE_PARTY_LIVE_ENTRY,
		EXCHANGE,
		EXCHANGE_ITEMS,
		EXCHANGE_TRADE,
		UPDATE_PRODUCER_INFO,
		/// <summary>
		/// Path begins with a slash. GetRequestURL concatenates paths without trimming, so the
		/// leading slash lands right after the trailing slash of the server base.
		/// </summary>
		UPDATE_SONG_BY_USER_LEVEL,
		RECOVERY_AP,
		RECOVERY_LP,
		SONG_GET,
		GET_ITEMS,
		USE_ITEM,
		USE_LIMIT_BREAK_ITEM,
		EXCHANGE_PREMIUM_COIN,
		GET_POINTS,
		GET_USER_MEDAL,
		SET_USER_MEDAL,
		GET_LESSON,
		DO_LESSON,
		/// <summary>
		/// Two placeholders, {userCardId} and {type}. ConvertBracketsInRequestURL resolves each one
		/// separately from the request object's fields.
		/// </summary>
		DO_SP_LESSON,
		CHANGE_COSTUME,
		CHANGE_LIVE_COSTUME,
		LIVE_ASSETS,
		USER_DRAMAS,
		RELEASE_DRAMAS,
		QUEST_COEFFICIENTS,
		QUESTS,
		CHAPTERS,
		AREAS,
		/// <summary>
		/// The four CURRENT_QUEST entries map to one path that ends in a slash, with GET, POST,
		/// PATCH and DELETE respectively.
		/// </summary>
		CURRENT_QUEST_GET,
		CURRENT_QUEST_POST,
		CURRENT_QUEST_PATCH,
		CURRENT_QUEST_DELETE,
		CURRENT_MARATHON_QUEST_GET,
		CURRENT_MARATHON_QUEST_POST,
		CURRENT_MARATHON_QUEST_PATCH,
		CURRENT_MARATHON_QUEST_DELETE,
		BREAKTIME,
		/// <summary>
		/// The four store product and payment entries are in both sync skip lists. The two
		/// validation entries that follow are not, so they take part in version sync.
		/// </summary>
		PRODUCT_IPHONE,
		PRODUCT_ANDROID,
		PAYMENT_IPHONE,
		PAYMENT_ANDROID,
		PRODUCT_VALIDATION_IPHONE,
		PRODUCT_VALIDATION_ANDROID,
		PACKAGE_PRODUCTS,
		PURCHASE_PACKAGE_PRODUCTS,
		GASHA_GASHA_LIST,
		/// <summary>
		/// GASHA_DRAW and GASHA_ITEMS use {gashaID}, while GASHA_ITEMS_FEATURE uses {gasha_id}.
		/// Field-name matching is exact, so each needs a request class with the matching spelling.
		/// </summary>
		GASHA_DRAW,
        GASHA_ITEMS,
        GASHA_ITEMS_FEATURE,
        SAIKO_LIVE_GET,
		SAIKO_LIVE_RANKING_GET,
		SAIKO_LIVE_START,
		SAIKO_LIVE_END,
		SAIKO_LIVE_GUEST_GET,
		SAIKO_LIVE_DELETE,
		FRIEND_GET,
		FRIEND_DELETE,
		FRIEND_ACCEPT,
		FRIEND_REQUEST,
		FRIEND_REQUESTED_COUNT,
		USER_SEARCH,
		MARATHONS,
		EVENT_OPENED,
		MARATHON_ENTRY,
		MARATHON_DETAIL,
		/// <summary>
		/// MARATHON_REWARD carries a {type} segment between rewards and accepting.
		/// MARATHON_REWARD_COLLECT uses the same prefix without it.
		/// </summary>
		MARATHON_REWARD,
		MARATHON_REWARD_COLLECT,
		MARATHON_RANKING_TOP,
		MARATHON_RANKING_MYSELF,
		MARATHON_RANKING_BORDER,
		MARATHON_RANKING_FRIEND,
		MARATHON_RANKING_REWARD_COLLECT,
		MARATHON_CHALLENGE_STAGE_POST,
		MARATHON_CHALLENGE_STAGE_GET,
		MARATHON_CHALLENGE_STAGE_PATCH,
		MARATHON_CHALLENGE_STAGE_DELETE,
		MARATHON_ENCORE_STAGE_GET,
		MARATHON_ENCORE_STAGE_PATCH,
		MARATHON_ENCORE_STAGE_DELETE,
		MARATHON_EVENT_STAGE,
		MARATHON_LIVES,
		MARATHON_EVENT_LIVE_STARTING,
		MARATHON_EVENT_LIVE_ENDING,
		MARATHON_LIVE_DELETE,
		MARATHON_APPEAL_TIME_RESET,
		MARATHON_AWARDS,
		/// <summary>
		/// PRESENT_LIST reads with GET and PRESENT_RECEIVE updates with PATCH on a sub-path.
		/// </summary>
		PRESENT_LIST,
		PRESENT_RECEIVE,

		/// <summary>
		/// The main-quest live entries have no placeholders, so their URLs come out the same
		/// whether or not a request object is passed.
		/// </summary>
		LIVE_DECK,
		LIVE_STARTING,
		LIVE_ENDING,
		TUTORIAL_LIVE_STARTING,
		TUTORIAL_LIVE_ENDING,
		LIVE_RESUME,
		MV_STARTING,

		GET_REVIEW,
		DO_REVIEW,

		VOICE_DRAMAS_GET,
		VOICE_DRAMA_SHOW,
		LOGIN_DRAMA_EVENTS,
		ITEM_DRAMA_EVENTS,
		EXTRA_STORIES,

		WORK_START,
		WORK_UPDATE,
		WORK_END,
		/// <summary>
		/// WORK_CONFIRM maps to the same GET path as CURRENT_QUEST_GET, and WORK_CANCEL to the same
		/// DELETE as CURRENT_QUEST_DELETE. They are distinct enum values with identical requests.
		/// </summary>
		WORK_CONFIRM,
		WORK_CANCEL,

		/// <summary>
		/// The marathon work paths use {eventId}, while most other marathon entries use
		/// {marathonId]. A request object meant for these calls must expose a public field named
		/// eventId, or the segment becomes -9999.
		/// </summary>
		MARATHON_WORK_START,
		MARATHON_WORK_UPDATE,
		MARATHON_WORK_END,
		MARATHON_WORK_CONFIRM,
		MARATHON_WORK_CANCEL,

		/// <summary>
		/// The cycle work paths also use {eventId} instead of the {cycleId} that most other cycle
		/// entries use, so the same naming caveat applies.
		/// </summary>
		CYCLE_WORK_START,
		CYCLE_WORK_UPDATE,
		CYCLE_WORK_END,
		CYCLE_WORK_CONFIRM,
		CYCLE_WORK_CANCEL,

		TUTORIAL_WORK_START,
		TUTORIAL_WORK_END,
		TUTORIAL_WORK_CANCEL,

		// アウトワークAPI系
		OUTWORK_LIST_GET,
		/// <summary>
		/// OUTWORK_START_POST and OUTWORK_LIST_GET share api/user/outworks and differ only by POST
		/// versus GET.
		/// </summary>
		OUTWORK_START_POST,
		/// <summary>
		/// The {id} placeholder needs a public field literally named id on the request object.
		/// </summary>
		OUTWORK_RECEIVE,

		MEMORIAL_CARDS,
		MEMORIAL_CARD_COMMENT,
		RELEASE_MEMORIAL_CARDS,

		// 引き継ぎ
		TRANSFER,
		/// <summary>
		/// ISSUE_TRANSFER_CODE posts to api/auth/link_codes, and VALIDATE_TRANSFER_CODE does a GET
		/// on its validate sub-path.
		/// </summary>
		ISSUE_TRANSFER_CODE,
        VALIDATE_TRANSFER_CODE,
        // ログインボーナス
        LOGIN_BONUS,
		// プロモーション
		PROMOTIONS,
        /// <summary>
        /// Marathon and cycle promotions are separate GET paths under their own prefixes, next to
        /// the general PROMOTIONS entry.
        /// </summary>
        MARATHON_PROMOTIONS,
        CYCLE_PROMOTIONS,

        // チュートリアル
        TUTORIAL_GET,
		/// <summary>
		/// TUTORIAL_GET and TUTORIAL_PUT share api/user/tutorials with GET and PUT.
		/// </summary>
		TUTORIAL_PUT,
		TUTORIAL_SELECT_FIRST_IDOL,
		TUTORIAL_GASHA,
		TUTORIAL_DECK_EDIT,
		TUTORIAL_USER_REGISTRATION,
		/// <summary>
		/// Unlike DO_SP_LESSON with its {type} placeholder, the two tutorial SP lesson paths have
		/// their last segment fixed in the string, and only {userCardId} is substituted.
		/// </summary>
		TUTORIAL_SP_LESSON_FIRST,
		TUTORIAL_SP_LESSON_SECOND,
		/// <summary>
		/// Maps to a path under cheat/ rather than api/, and is not in either sync skip list.
		/// </summary>
		TUTORIAL_SKIP,

		/// <summary>
		/// Both beginner mission entries use PUT, on the current sub-path and on the collection
		/// path.
		/// </summary>
		BEGINNER_MISSION_CURRENT,
		BEGINNER_MISSIONS,

		/// <summary>
		/// The three mission entries all use PATCH; MISSIONS_MYDESK lives under api/my_desk instead
		/// of api/user.
		/// </summary>
		MISSIONS,
		MISSIONS_MYDESK,
		MISSIONS_REWARDS,

        /// <summary>
        /// Last member. Any member added after it needs its own entry in s_REQUEST_METHOD_AND_URL,
        /// or GetRequestURL and GetParamMethod throw KeyNotFoundException for it.
        /// </summary>
        CONFIRM_SUPPORT_PRODUCER,
    };

    /// <summary>
    /// リクエスト送信生成時に利用するリクエストメソッドと、リクエストを送信するURLのペアを指定した辞書
    /// </summary>
    public static Dictionary<eAPITYPE, HpApiMthUrlPair> s_REQUEST_METHOD_AND_URL =
        new Dictionary<eAPITYPE, HpApiMthUrlPair>()
    {
        { eAPITYPE.TEST, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PUT, "api/test" )},
        { eAPITYPE.CHECK_CHANGE_SERVER, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/ping" )},
        { eAPITYPE.SECRET, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/secret" )},
        { eAPITYPE.SIGN_UP, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/auth/registers" )},
        { eAPITYPE.LOGIN, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/auth/login" )},
        { eAPITYPE.REGITER_ADVERTISING_ID, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/ad" )},
        { eAPITYPE.CHECK_MASTER, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/master" )},
        { eAPITYPE.RESOURCE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/resource" )},
        { eAPITYPE.RESOURCEP, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/resource/p" )},
        { eAPITYPE.CHECK_ASSETBUNDLE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/assets" )},
        { eAPITYPE.ASSET_BASE_URL_GET, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/assets/base_url" )},
        { eAPITYPE.SAFETYNET_GET_NONCE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/safety_net/nonce" )},
        { eAPITYPE.SAFETYNET_AUTH, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/safety_net/auth" )},
        { eAPITYPE.SECURITY_LOGS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/security_logs" )},
        { eAPITYPE.PRE_DRAMA, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/characters/{charaId}/dramas" )},
        { eAPITYPE.DRAMA_STARTING, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/dramas/starting" )},
        { eAPITYPE.DRAMA_ENDING, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/dramas/ending" )},
        { eAPITYPE.DEFAULT_LIVE_SETTING, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/device_settings" )},
        { eAPITYPE.JOB_RESULT, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/jobs/result" )},
        { eAPITYPE.GET_CARDS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/user/cards" )},
        { eAPITYPE.GET_CARD, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/user/cards/{userCardId}" )},
        { eAPITYPE.GET_CHARACTERS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/user/characters" )},
        { eAPITYPE.DECK_GET, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/user/decks" )},
        { eAPITYPE.DECK_EDIT, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PUT, "api/user/decks" )},
        { eAPITYPE.DECK_SET_MAIN, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PUT, "api/user/deck_main" )},
        { eAPITYPE.DECK_SET_MY_DESK, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PUT, "api/user/deck_my_desk" )},
        { eAPITYPE.MYDESK, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/my_desk" )},
        { eAPITYPE.BANNERS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/banners" )},
        { eAPITYPE.CURRENT_LIVE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/main/quests/current/live" )},
        { eAPITYPE.CYCLES, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/cycles" )},
        { eAPITYPE.CYCLE_ENTRY, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/cycles/{cycleId}/entry" )},
        { eAPITYPE.CYCLE_DETAIL, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/cycles/{cycleId}" )},
        { eAPITYPE.CYCLE_RANKING_TOP, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/cycles/{cycleId}/rankings/top" )},
        { eAPITYPE.CYCLE_RANKING_MYSELF, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/cycles/{cycleId}/rankings/myself" )},
        { eAPITYPE.CYCLE_RANKING_BORDER, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/cycles/{cycleId}/rankings/border" )},
        { eAPITYPE.CYCLE_RANKING_FRIEND, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/cycles/{cycleId}/rankings/friend" )},
        { eAPITYPE.CYCLE_RANKING_REWARD_COLLECT, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/cycles/rewards/ranking/accepting" )},
        { eAPITYPE.CYCLE_CHALLENGE_STAGE_POST, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/cycles/{cycleId}/quests/current/stages/challenge" )},
        { eAPITYPE.CYCLE_CHALLENGE_STAGE_PATCH, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PATCH, "api/cycles/{cycleId}/quests/current/stages/challenge" )},
        { eAPITYPE.CYCLE_CHALLENGE_STAGE_DELETE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.DELETE, "api/cycles/{cycleId}/quests/current/stages/challenge" )},
        { eAPITYPE.CYCLE_ENCORE_STAGE_PATCH, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PATCH, "api/cycles/{cycleId}/quests/current/stages/encore" )},
        { eAPITYPE.CYCLE_ENCORE_STAGE_DELETE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.DELETE, "api/cycles/{cycleId}/quests/current/stages/encore" )},
        { eAPITYPE.CYCLE_EVENT_LIVE_STARTING, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/cycles/{cycleId}/live/starting" )},
        { eAPITYPE.CYCLE_EVENT_LIVE_ENDING, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/cycles/{cycleId}/live/ending" )},
        { eAPITYPE.CYCLE_AUTO_LIVE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/cycles/{cycleId}/auto_live" )},
        { eAPITYPE.CYCLE_APPEAL_TIME_RESET, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PATCH, "api/cycles/{cycleId}/quests/current/appeal_time" )},
        { eAPITYPE.CYCLE_AWARDS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/cycles/{cycleId}/awards" )},
        { eAPITYPE.CYCLE_SEND_GRATUITIES, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/cycles/{cycleId}/gratuities" )},
        { eAPITYPE.CYCLE_RECEIVE_GRATUITIES, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/cycles/gratuities/receive" )},
        { eAPITYPE.CYCLE_PARTY_LIVE_ENTRY, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/cycles/{cycleId}/party_live/entry" )},
        { eAPITYPE.EXCHANGE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/exchange" )},
        { eAPITYPE.EXCHANGE_ITEMS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PATCH, "api/user/exchange/{listId}/items" )},
        { eAPITYPE.EXCHANGE_TRADE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/user/exchange/trade" )},
        { eAPITYPE.UPDATE_PRODUCER_INFO, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PUT, "api/user" )},
        { eAPITYPE.UPDATE_SONG_BY_USER_LEVEL, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "/api/user/status/level/reward_songs" )},
        { eAPITYPE.RECOVERY_AP, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/user/status/ap/recovering" )},
        { eAPITYPE.RECOVERY_LP, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/user/status/lp/recovering" )},
        { eAPITYPE.CHARACTER_FRIENDSHIP_GET_ALL, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "/api/users/{user_id}/character/friendships" )},
        { eAPITYPE.CHARACTER_FRIENDSHIP_GET, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "/api/users/{user_id}/characters/{character_id}/friendships" )},
        { eAPITYPE.SONG_GET, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/user/songs" )},
        { eAPITYPE.GET_ITEMS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/user/items" )},
        { eAPITYPE.USE_ITEM, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PATCH, "api/user/items/{userItemId}" )},
        { eAPITYPE.USE_LIMIT_BREAK_ITEM, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/user/cards/{userCardId}/limit_break" )},
        { eAPITYPE.EXCHANGE_PREMIUM_COIN, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PATCH, "api/user/status/premium_coin")},
        { eAPITYPE.GET_USER_MEDAL, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "/api/user/medals" )},
        { eAPITYPE.SET_USER_MEDAL, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PUT, "/api/user/medals" )},
        { eAPITYPE.GET_POINTS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/user/points" )},
        { eAPITYPE.GET_LESSON, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/user/cards/{userCardId}/lesson" )},
        { eAPITYPE.DO_LESSON, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/user/cards/{userCardId}/lesson" )},
        { eAPITYPE.DO_SP_LESSON, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/user/cards/{userCardId}/sp_lesson/{type}" )},
        { eAPITYPE.CHANGE_COSTUME, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PUT, "api/user/cards/{userCardId}/costumes/current" )},
        { eAPITYPE.CHANGE_LIVE_COSTUME, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PUT, "api/user/cards/{userCardId}/live_costumes/current" )},
        { eAPITYPE.LIVE_ASSETS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/lives/{livesId}/assets" )},
        { eAPITYPE.USER_DRAMAS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PATCH, "api/user/dramas" )},
        { eAPITYPE.RELEASE_DRAMAS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/user/dramas" )},
        { eAPITYPE.QUEST_COEFFICIENTS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/quest/coefficients" )},
        { eAPITYPE.QUESTS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/user/main/quests" )},
        { eAPITYPE.CHAPTERS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/main/chapters" )},
        { eAPITYPE.AREAS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/main/chapters/{chapterId}/areas" )},
        { eAPITYPE.CURRENT_QUEST_GET, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/main/quests/current/" )},
        { eAPITYPE.CURRENT_QUEST_POST, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/main/quests/current/" )},
        { eAPITYPE.CURRENT_QUEST_PATCH, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PATCH, "api/main/quests/current/" )},
        { eAPITYPE.CURRENT_QUEST_DELETE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.DELETE, "api/main/quests/current/" )},
        { eAPITYPE.CURRENT_MARATHON_QUEST_GET, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/marathons/{eventId}/quests/current/" )},
        { eAPITYPE.CURRENT_MARATHON_QUEST_POST, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/marathons/{eventId}/quests/current/" )},
        { eAPITYPE.CURRENT_MARATHON_QUEST_PATCH, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PATCH, "api/marathons/{eventId}/quests/current/" )},
        { eAPITYPE.CURRENT_MARATHON_QUEST_DELETE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.DELETE, "api/marathons/{eventId}/quests/current/" )},
        { eAPITYPE.BREAKTIME, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/main/quests/current/break_time" )},
        { eAPITYPE.PRODUCT_IPHONE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/iap/itunes_products" )},
        { eAPITYPE.PRODUCT_ANDROID, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/iap/googleplay_products" )},
        { eAPITYPE.PAYMENT_IPHONE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/iap/itunes_payment_orders" )},
        { eAPITYPE.PAYMENT_ANDROID, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/iap/googleplay_payment_orders" )},
        { eAPITYPE.PRODUCT_VALIDATION_IPHONE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/iap/itunes_products/validate" )},
        { eAPITYPE.PRODUCT_VALIDATION_ANDROID, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/iap/googleplay_products/validate" )},
        { eAPITYPE.PACKAGE_PRODUCTS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/package_products" )},
        { eAPITYPE.PURCHASE_PACKAGE_PRODUCTS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/user/package_products/purchase" )},
        { eAPITYPE.GASHA_GASHA_LIST, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/gashas" )},
        { eAPITYPE.GASHA_DRAW, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/gashas/{gashaID}/courses/{courseID}/draw" )},
        { eAPITYPE.GASHA_ITEMS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/gashas/{gashaID}/items" )},
        { eAPITYPE.GASHA_ITEMS_FEATURE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/gashas/{gasha_id}/items/featured" )},
        { eAPITYPE.SAIKO_LIVE_GET, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/saiko_lives/current" )},
        { eAPITYPE.SAIKO_LIVE_RANKING_GET, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/saiko_lives/current/rankings" )},
        { eAPITYPE.SAIKO_LIVE_START, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/saiko_lives/current/live/starting" )},
        { eAPITYPE.SAIKO_LIVE_END, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/saiko_lives/current/live/ending" )},
        { eAPITYPE.SAIKO_LIVE_GUEST_GET, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/saiko_lives/current/guests" )},
        { eAPITYPE.SAIKO_LIVE_DELETE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.DELETE, "api/saiko_lives/current" )},
        { eAPITYPE.FRIEND_GET, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/user/friendships" )},
        { eAPITYPE.FRIEND_DELETE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.DELETE, "api/user/friendships/{friendship_id}" )},
        { eAPITYPE.FRIEND_ACCEPT, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PUT, "api/user/friendships/{friendship_id}" )},
        { eAPITYPE.FRIEND_REQUEST, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/user/friendships" )},
        { eAPITYPE.FRIEND_REQUESTED_COUNT, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/user/friendships/requested/count" )},
        { eAPITYPE.USER_SEARCH, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/users/{id}" )},
        { eAPITYPE.MARATHONS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/marathons" )},
        { eAPITYPE.EVENT_OPENED, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/competitions/opened" )},
        { eAPITYPE.MARATHON_ENTRY, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/marathons/{marathonId}/entry" )},
        { eAPITYPE.MARATHON_DETAIL, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/marathons/{marathonId}" )},
        { eAPITYPE.MARATHON_REWARD, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/marathons/{marathonId}/rewards/{type}/accepting" )},
        { eAPITYPE.MARATHON_REWARD_COLLECT, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/marathons/{marathonId}/rewards/accepting" )},
        { eAPITYPE.MARATHON_RANKING_TOP, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/marathons/{marathonId}/rankings/top" )},
        { eAPITYPE.MARATHON_RANKING_MYSELF, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/marathons/{marathonId}/rankings/myself" )},
        { eAPITYPE.MARATHON_RANKING_BORDER, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/marathons/{marathonId}/rankings/border" )},
        { eAPITYPE.MARATHON_RANKING_FRIEND, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/marathons/{marathonId}/rankings/friend" )},
        { eAPITYPE.MARATHON_RANKING_REWARD_COLLECT, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/marathons/rewards/ranking/accepting" )},
        { eAPITYPE.MARATHON_CHALLENGE_STAGE_POST, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/marathons/{marathonId}/quests/current/stages/challenge" )},
        { eAPITYPE.MARATHON_CHALLENGE_STAGE_GET, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/marathons/{marathonId}/quests/current/stages/challenge" )},
        { eAPITYPE.MARATHON_CHALLENGE_STAGE_PATCH, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PATCH, "api/marathons/{marathonId}/quests/current/stages/challenge" )},
        { eAPITYPE.MARATHON_CHALLENGE_STAGE_DELETE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.DELETE, "api/marathons/{marathonId}/quests/current/stages/challenge" )},
        { eAPITYPE.MARATHON_ENCORE_STAGE_GET, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/marathons/{marathonId}/quests/current/stages/encore" )},
        { eAPITYPE.MARATHON_ENCORE_STAGE_PATCH, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PATCH, "api/marathons/{marathonId}/quests/current/stages/encore" )},
        { eAPITYPE.MARATHON_ENCORE_STAGE_DELETE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.DELETE, "api/marathons/{marathonId}/quests/current/stages/encore" )},
        { eAPITYPE.MARATHON_EVENT_STAGE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PATCH, "api/marathons/{marathonId}/quests/current/stages/event" )},
        { eAPITYPE.MARATHON_LIVES, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/marathons/{marathonId}/quests/current/lives" )},
        { eAPITYPE.MARATHON_EVENT_LIVE_STARTING, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/marathons/{marathonId}/live/starting" )},
        { eAPITYPE.MARATHON_EVENT_LIVE_ENDING, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/marathons/{marathonId}/live/ending" )},
        { eAPITYPE.MARATHON_LIVE_DELETE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.DELETE, "api/marathons/{marathonId}/live" )},
        { eAPITYPE.MARATHON_APPEAL_TIME_RESET, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PATCH, "api/marathons/{marathonId}/quests/current/appeal_time" )},
        { eAPITYPE.MARATHON_AWARDS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/marathons/{marathonId}/awards" )},
        { eAPITYPE.PRESENT_LIST, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/user/presents" )},
        { eAPITYPE.PRESENT_RECEIVE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PATCH, "api/user/presents/receive" )},
        { eAPITYPE.LIVE_DECK, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/main/quests/current/live/deck" )},
        { eAPITYPE.LIVE_STARTING, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/main/quests/current/live/starting" )},
        { eAPITYPE.LIVE_ENDING, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/main/quests/current/live/ending" )},
        { eAPITYPE.TUTORIAL_LIVE_STARTING, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/tutorials/quests/current/live/starting" )},
        { eAPITYPE.TUTORIAL_LIVE_ENDING, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/tutorials/quests/current/live/ending" )},
        { eAPITYPE.LIVE_RESUME, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/lives/resume" )},
        { eAPITYPE.MV_STARTING, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/mv/starting" )},
        { eAPITYPE.GET_REVIEW, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/user/reviews/current" )},
        { eAPITYPE.DO_REVIEW, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/user/reviews" )},
        { eAPITYPE.VOICE_DRAMAS_GET, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/user/voice_dramas" )},
        { eAPITYPE.VOICE_DRAMA_SHOW, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/user/voice_dramas" )},
        { eAPITYPE.LOGIN_DRAMA_EVENTS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/user/login_dramas" )},
        { eAPITYPE.ITEM_DRAMA_EVENTS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/item_drama_events" )},
        { eAPITYPE.EXTRA_STORIES, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/extra_stories" )},
        { eAPITYPE.WORK_START, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/main/quests/current/starting" )},
        { eAPITYPE.WORK_UPDATE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/main/quests/current/working" )},
        { eAPITYPE.WORK_END, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/main/quests/current/ending" )},
        { eAPITYPE.WORK_CONFIRM, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/main/quests/current/" )},
        { eAPITYPE.WORK_CANCEL, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.DELETE, "api/main/quests/current/" )},
        { eAPITYPE.MARATHON_WORK_START, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/marathons/{eventId}/quests/current/starting" )},
        { eAPITYPE.MARATHON_WORK_UPDATE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/marathons/{eventId}/quests/current/working" )},
        { eAPITYPE.MARATHON_WORK_END, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/marathons/{eventId}/quests/current/ending" )},
        { eAPITYPE.MARATHON_WORK_CONFIRM, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/marathons/{eventId}/quests/current/" )},
        { eAPITYPE.MARATHON_WORK_CANCEL, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.DELETE, "api/marathons/{eventId}/quests/current/" )},
        { eAPITYPE.CYCLE_WORK_START, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/cycles/{eventId}/quests/current/starting" )},
        { eAPITYPE.CYCLE_WORK_UPDATE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/cycles/{eventId}/quests/current/working" )},
        { eAPITYPE.CYCLE_WORK_END, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/cycles/{eventId}/quests/current/ending" )},
        { eAPITYPE.CYCLE_WORK_CONFIRM, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/cycles/{eventId}/quests/current/" )},
        { eAPITYPE.CYCLE_WORK_CANCEL, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.DELETE, "api/cycles/{eventId}/quests/current/" )},
        { eAPITYPE.TUTORIAL_WORK_START, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/tutorials/quests/current/starting" )},
        { eAPITYPE.TUTORIAL_WORK_END, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/tutorials/quests/current/ending" )},
        { eAPITYPE.TUTORIAL_WORK_CANCEL, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.DELETE, "api/tutorials/quests/current/" )},
        { eAPITYPE.OUTWORK_LIST_GET, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/user/outworks" )},
        { eAPITYPE.OUTWORK_START_POST, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/user/outworks" )},
        { eAPITYPE.OUTWORK_RECEIVE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/user/outworks/{id}/receive" )},
        { eAPITYPE.MEMORIAL_CARDS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/user/memorial_cards" )},
        { eAPITYPE.MEMORIAL_CARD_COMMENT, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PUT, "api/user/memorial_cards/{id}" )},
        { eAPITYPE.RELEASE_MEMORIAL_CARDS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/user/memorial_cards" )},
        { eAPITYPE.TRANSFER, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/auth/transfers/link_code" )},
        { eAPITYPE.ISSUE_TRANSFER_CODE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/auth/link_codes" )},
        { eAPITYPE.VALIDATE_TRANSFER_CODE, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/auth/link_codes/validate" )},
        { eAPITYPE.LOGIN_BONUS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PATCH, "api/user/login_bonuses" )},
        { eAPITYPE.PROMOTIONS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/promotions" )},
        { eAPITYPE.MARATHON_PROMOTIONS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/marathons/promotions" )},
        { eAPITYPE.CYCLE_PROMOTIONS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/cycles/promotions" )},
        { eAPITYPE.TUTORIAL_GET, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.GET, "api/user/tutorials" )},
        { eAPITYPE.TUTORIAL_PUT, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PUT, "api/user/tutorials" )},
        { eAPITYPE.TUTORIAL_SELECT_FIRST_IDOL, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/tutorials/cards/getting" )},
        { eAPITYPE.TUTORIAL_GASHA, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/tutorials/gashas/drawing" )},
        { eAPITYPE.TUTORIAL_DECK_EDIT, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PUT, "api/tutorials/decks" )},
        { eAPITYPE.TUTORIAL_USER_REGISTRATION, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PUT, "api/tutorials/user" )},
        { eAPITYPE.TUTORIAL_SP_LESSON_FIRST, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/tutorials/user/cards/{userCardId}/sp_lesson/vocal" )},
        { eAPITYPE.TUTORIAL_SP_LESSON_SECOND, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/tutorials/user/cards/{userCardId}/sp_lesson/change" )},
        { eAPITYPE.TUTORIAL_SKIP, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "cheat/user/tutorials/skip" )},
        { eAPITYPE.BEGINNER_MISSION_CURRENT, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PUT, "api/user/beginner_missions/current" )},
        { eAPITYPE.BEGINNER_MISSIONS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PUT, "api/user/beginner_missions" )},
        { eAPITYPE.MISSIONS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PATCH, "api/user/missions" )},
        { eAPITYPE.MISSIONS_MYDESK, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PATCH, "api/my_desk/missions" )},
        { eAPITYPE.MISSIONS_REWARDS, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.PATCH, "api/user/missions/rewards" )},
        { eAPITYPE.CONFIRM_SUPPORT_PRODUCER, new HpApiMthUrlPair( HpWeb.ePARAMMETHOD.POST, "api/user/support_events" )},
    };

	/// <summary>
	/// バリッドのUserIdのパスを取得
	/// アプリ起動中にInstanceが変化しない前提
	/// </summary>
	/// <returns></returns>
	public static string GetValidUserIdPath()
	{
		// HpAPIManager.I is the gate: with no instance the server type cannot be read, so an empty
		// path is returned instead of indexing the array.
		if( HpAPIManager.I != null )
		{
			// The server type's integer value is used as an array index. PRODUCTION is 0 and
			// selects the single entry, the production user id file under the persistent data
			// path.
			int TargetIndex = (int) HpAPIManager.GetServerType();
			// s_PATH_USER_ID must hold one entry per eSERVERTYPE value in enum order. A server
			// type beyond the array length would throw IndexOutOfRangeException.
			return s_PATH_USER_ID[TargetIndex];
		}
		else
		{
			// Callers get an empty string, not null, when no manager exists, so they must check
			// for emptiness before using the result as a file path.
			return string.Empty;
		}
	}

    /// <summary>
    /// リクエストURLの中にある{hogehoge}を置き換える
    /// </summary>
    /// <param name="pOriginalRequestURL"></param>
    /// <param name="pRequestClass"></param>
    /// <returns></returns>
    public static string ConvertBracketsInRequestURL(string pOriginalRequestURL, object pRequestClass)
    {
        // First pass collects each placeholder name between braces, in order. For
        // api/cycles/{cycleId}/entry the list becomes ["cycleId"].
        List<string> checkList = new List<string>();

        string checkElem = string.Empty;
        bool IsCounting = false;
        // The order of the three checks matters. '}' is tested first so it stops collection before
        // it could be appended. '{' is tested last so it turns collection on only after the append
        // step, leaving both braces out of the collected name.
        for (int i = 0; i < pOriginalRequestURL.Length; i++)
        {
            if (pOriginalRequestURL[i] == '}')
            {
                IsCounting = false;
                // The name is added even if no '{' came before, in which case checkElem is empty.
                // Repeated placeholders are added once per occurrence.
                checkList.Add(checkElem);
                checkElem = string.Empty;
            }

            if (IsCounting)
            {
                checkElem += pOriginalRequestURL[i];
            }

            if (pOriginalRequestURL[i] == '{')
            {
                IsCounting = true;
            }
        }

        // With no placeholders, the path is returned as is and reflection is skipped entirely.
        if (checkList.Count <= 0)
        {
            return pOriginalRequestURL;
        }
        else if (checkList.Count > 0 && pRequestClass == null)
        {
            // With placeholders but no request object, the braces are left in the returned path
            // untouched rather than replaced with -9999.
            return pOriginalRequestURL;
        }


        Type classType = pRequestClass.GetType();
        // GetFields with no binding flags returns only public fields. Properties and non-public
        // fields are not consulted, so a placeholder backed only by a property ends up as -9999.
        FieldInfo[] Fields = classType.GetFields();

        string retString = pOriginalRequestURL;
        // Each collected name is resolved independently against the fields; matching uses ordinal
        // string equality, so case and underscores must match exactly.
        for (int i = 0; i < checkList.Count; i++)
        {
            string value = string.Empty;
            for (int j = 0; j < Fields.Length; j++)
            {
                if (checkList[i] == Fields[j].Name)
                {
                    // The field value is converted with ToString, so the field must not hold null
                    // at this point. An int field holding 42 yields "42".
                    value = Fields[j].GetValue(pRequestClass).ToString();
                    break;
                }
            }

            // An empty value covers two cases: no field matched the name, or the field's ToString
            // produced an empty string. Both fall through to the -9999 branch.
            if (value != string.Empty)
            {
                // String.Replace substitutes every occurrence of that placeholder at once. A name
                // that appears twice is replaced on its first pass, and the second pass finds
                // nothing left to change.
                retString = retString.Replace("{" + checkList[i] + "}", value);
            }
            else
            {
                // Unresolved placeholders become the literal -9999. For example,
                // api/cycles/{cycleId} with no cycleId field becomes api/cycles/-9999, so the
                // request still goes out with that segment.
                retString = retString.Replace("{" + checkList[i] + "}", "-9999");
            }
        }

        return retString;
    }

    /// <summary>
    /// 定義されたURLを追加したフルパスURLを作成するメソッド
    /// </summary>
    /// <param name="eServer">サーバー種別</param>
    /// <param name="eType">API種別</param>
    /// <param name="pRequestClass">リクエストクラス</param>
    /// <returns>実行URL</returns>
    public static string GetRequestURL( eSERVERTYPE eServer, eAPITYPE eType, object pRequestClass)
	{
		// The dictionary indexer throws KeyNotFoundException if eType has no entry in the table,
		// so every API type passed here must be mapped.
		string TargetUrl = s_REQUEST_METHOD_AND_URL[eType].pRequestUrl;
        // pRequestClass may be null. Placeholder paths then keep their braces, as handled in
        // ConvertBracketsInRequestURL.
        string converterTargetUrl = ConvertBracketsInRequestURL(TargetUrl, pRequestClass);
        // The server base is indexed by the enum's integer value and joined by plain
        // concatenation. CYCLE_DETAIL with cycleId 7 on PRODUCTION gives s_SERVER[0] followed by
        // api/cycles/7.
        return s_SERVER[(int)eServer] + converterTargetUrl;
	}

	/// <summary>
	/// 定義されたパラム付加メソッドを取得するメソッド
	/// </summary>
	/// <param name="eType">API種別</param>
	/// <returns>パラム付加メソッド</returns>
	public static HpWeb.ePARAMMETHOD GetParamMethod(eAPITYPE eType)
	{
        // Reads the same table entry as GetRequestURL, so a type's method and path always come
        // from one pair. An unmapped type throws KeyNotFoundException here too.
        return s_REQUEST_METHOD_AND_URL[eType].eRequestMethod;
    }

	/// <summary>
	/// Returns whatever SetBaseURL last stored. Before any call to SetBaseURL, this is the initial
	/// empty string.
	/// </summary>
	public static string GetBaseURL()
	{
		return c_pASSET_BASE_URL;
	}
	/// <summary>
	/// Overwrites the shared static with no validation, so null or an empty string is stored as
	/// given and returned by later GetBaseURL calls.
	/// </summary>
	public static void SetBaseURL(string pUrl)
	{
		c_pASSET_BASE_URL = pUrl;
	}
    public static void AddCustomHeader(HpWebViewObject pWebviewObj)
    {
        // The token is read at call time and wrapped as MACid="<token>". If s_ACCESS_TOKEN is
        // still empty, the header is sent as MACid="".
        pWebviewObj.AddCustomHeader(c_AUTHORIZATION_HEADER, "MACid=\"" + s_ACCESS_TOKEN + "\"");
        // The remaining three headers carry the platform, the application version and the constant
        // version secret. All four headers are added to the web view on every call.
        pWebviewObj.AddCustomHeader(c_PLATFORM_HEADER, HpDeviceInfo.Platform());
        pWebviewObj.AddCustomHeader(c_CLIENT_VERSION_HEADER, HpDef.GetApplicationVersion());
        pWebviewObj.AddCustomHeader(c_CLIENT_VERSION_SECRET_HEADER, c_CLIENT_VERSION_SECRET);
    }
	public static bool DoShowDownloadingOnRetry()
	{
		// Only the current screen is inspected; screens further back in any stack play no part in
		// the decision.
		var CurrentScreen = HpUIManager.GetCurrentScreen();
		// A null current screen does not count as the download screen, so the method falls through
		// and returns true.
		if (CurrentScreen != null && CurrentScreen.GetComponent<HpScreenAssetDownload>() != null)
		{
			//アセットダウンロード画面でリトライをする場合は表示しない
			return false;
		}

		// True on every screen except one that carries an HpScreenAssetDownload component.
		return true;
	}

	/// <summary>
	/// Sent as the X-ClientVersionSecret header value by AddCustomHeader.
	/// </summary>
	public const string c_CLIENT_VERSION_SECRET = "CLIENT_VERSION_SECRET_PLACEHOLDER";

	/// <summary>
	/// A 62-character alphabet of digits, lower-case letters and upper-case letters, listed in that
	/// order.
	/// </summary>
	public const string c_REQUEST_TOKEN_VALID = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
	/// <summary>
	/// A count of 16 named alongside the request token alphabet; neither constant is read by any
	/// method in this class.
	/// </summary>
	public const int c_REQUEST_TOKEN_NUM = 16;

	/// <summary>
	/// タイムアウト発生時に表示するメッセージ
	/// API、DLともに同一の文言を出したいため共通の文言として定義する
	/// </summary>
	public const string c_TIMEOUT_MESSAGE = "\n\n※正しく処理が反映されている可能性があります。";
	/// <summary>
	/// APIのタイムアウト時間（秒）
	/// </summary>
	public const float c_API_TIMEOUT = 30f;
	/// <summary>
	/// DLのタイムアウト時間（秒）
	/// </summary>
	public const float c_DL_TIMEOUT = 120f;
}
