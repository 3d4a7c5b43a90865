using UnityEngine;

public partial class HpDef {
    #region 定数
    /// <summary>
    /// Frame rate for screens outside the live game. At 30 frames per second each frame gets about
    /// 33.3 ms (1000 / 30), so per-frame work in these screens should fit that budget. Raising it
    /// shortens the budget and draws more power; lowering it makes menus and animations less
    /// smooth. It is an int, so only whole frame rates can be expressed.
    /// </summary>
    public const int c_OUTGAME_FRAME_RATE = 30;

    /// <summary>
    /// Frame rate used while loading. The value is -1, not a rate. If it is assigned to Unity's
    /// Application.targetFrameRate, -1 means the platform's default rate with no explicit cap, not
    /// a request for a negative or zero rate. Code that reads this constant as a number, for
    /// example to divide by it or compare it with c_OUTGAME_FRAME_RATE, must treat -1 as a special
    /// case.
    /// </summary>
    public const int c_LOADING_FRAME_RATE = -1;
    #endregion


    #region 式定数

    // AP回復にかかる秒数
    public const double c_AP_RECOVERY_SEC = 180.0;

    // LP回復にかかる秒数
    public const double c_LP_RECOVERY_SEC = 1800.0;

    /// <summary>
    /// スクリプトリストファイル名.
    /// </summary>
    public const string c_SCRIPTLISTFILE = "sc_list";


    /// <summary>
    /// WebViewのURLテンプレート.
    /// </summary>
    public const string c_HELP_WEB_VIEW_URL_FORMAT = "{0}helps";

    /// <summary>
    /// 通常ログインボーナスのタイプ名.
    /// </summary>
    public const string c_FIXED_LOGIN_BONUS_TYPE = "LoginBonus::Normal";

    /// <summary>
    /// イベントログインボーナスのタイプ名.
    /// </summary>
    public const string c_EVENT_LOGIN_BONUS_TYPE = "LoginBonus::Event";

    /// <summary>
    /// 特別ログインボーナスのタイプ名.
    /// </summary>
    public const string c_TEMP_LOGIN_BONUS_TYPE = "LoginBonus::Temporary";

    /// <summary>
    /// カムバックログインボーナスのタイプ名.
    /// </summary>
    public const string c_COME_BACK_LOGIN_BONUS_TYPE = "LoginBonus::Comeback";

    /// <summary>
    /// 誕生日ログインボーナスのタイプ名.
    /// </summary>
    public const string c_BIRTHDAY_LOGIN_BONUS_TYPE = "LoginBonus::Birthday";

    #region held_card_parameter_default
    /// <summary>
    /// 口数重み.
    /// </summary>
    public const string c_MYDESK_SPEAKS_WEIGHT = "speaks_weight";


    /// <summary>
    /// 会話重み.
    /// </summary>
    public const string c_MYDESK_TALKS_WEIGHT = "talks_weight";

    /// <summary>
    /// ソロ重み.
    /// </summary>
    public const string c_MYDESK_SOLO_WEIGHT = "solo_weight";

    /// <summary>
    /// デュオ重み.
    /// </summary>
    public const string c_MYDESK_DUET_WEIGHT = "duet_weight";

    /// <summary>
    /// トリオ重み.
    /// </summary>
    public const string c_MYDESK_TRIO_WEIGHT = "trio_weight";

    /// <summary>
    /// 会話カード重み.
    /// </summary>
    public const string c_MYDESK_TALK_CARD_WEIGHT = "talks_cards_weight";

    /// <summary>
    /// 会話キャラ重み.
    /// </summary>
    public const string c_MYDESK_TALK_CHARACTER_WEIGHT = "talks_characters_weight";
    #endregion

    /// <summary>
    /// 外出AP消費時間(分).
    /// </summary>
    public const string c_OUTWORK_AP_CONSUME_MINUTES = "outwork_ap_consume_minutes";


    /// <summary>
    /// 外出AP消費数.
    /// </summary>
    public const string c_OUTWORK_AP_CONSUME_QUANTITY = "outwork_ap_consume_quantity";


    /// <summary>
    /// 外出アクティブデスク解放日.
    /// </summary>
    public const string c_OUTWORK_RELEASE_TIME = "outwork_release_time";


    /// <summary>
    /// 記念メダル所持履歴のユーザーデータのキー.
    /// </summary>
    public const string c_NEW_IDOL_MEMORY = "NEW_IDOL_MEMORY";

    /// <summary>
    /// AP回復で消費する星の数.
    /// </summary>
    public const string c_AP_RECOVERING_STONE = "ap_recovering_stone_quantity";


    /// <summary>
    /// LP回復で消費する星の数.
    /// </summary>
    public const string c_LP_RECOVERING_STONE = "lp_recovering_stone_quantity";

    /// <summary>
    /// 中間/ファイナル報酬記念メダル名.
    /// </summary>
    public const string c_COMMOON_COMPETITION_POINT_REWARD_MEDAL_NAME = "common_competition_point_reward_medal_name";

    /// <summary>
    /// スペシャル授業の成功率の最大値（100%）.
    /// </summary>
    public const int c_SPLESSON_MAX_PERCENT = 100;

    /// <summary>
    /// マラソンで使う実効果係数の基準値（100%）.
    /// </summary>
    public const float c_BASE_MARATHON_SPECIAL_PERCENT = 100.0f;

    /// <summary>
    /// サイクルで使う実効果係数の基準値（100%）.
    /// </summary>
    public const float c_BASE_CYCLE_SPECIAL_PERCENT = 100.0f;

    /// <summary>
    /// 実効果係数の基準値（1倍）.
    /// </summary>
    public const float c_BASE_SPECIAL_EFFECT_COEFFICIENT = 1.0f;

    /// <summary>
    /// マラソンで使われるオーバーキルポイントの天井値のKey.
    /// </summary>
    public const string c_MARATHON_VOLTAGE_BONUS_UPPER_POINT_KEY = "marathon_overkill_point_upper_limmit";

    /// <summary>
    /// やる気の最大値.
    /// 100固定.
    /// </summary>
    private const float c_MAX_MOTIVATION_NUM = 100.0f;

    /// <summary>
    /// 効果ID：効果無し.
    /// </summary>
    private const int c_NULL_PERFORMANCE_EFFECT_ID = 0;

    /// <summary>
    /// 他アイドルとの掛け合わせステ補正値.
    /// </summary>
    public const float c_FRIEND_MULTIPLE_TARGET_PERFORMANCE_COEFFICIENT = 5.0f / 6.0f;

    /// <summary>
    /// 変更時のプラス記号の文字.
    /// </summary>
    public const string c_CHANGED_PLUS_STRING = "+";
    #endregion

    #region 状態
    /// <summary>
    /// ライブのアセットの場所.
    /// </summary>
    public const string c_LIVE_ASSET_CST_NAME = "Resources";

    /// <summary>
    /// ソングライブのミッション種別.
    /// </summary>
    public const string c_SONG_MISSION_TYPE = "Main::Quest::ConditionMission::RequiringLiveSongDifficultyScore";

    /// <summary>
    /// ミッションの報酬数のフォーマット.
    /// フォーマット値 : int.
    /// </summary>
    public const string c_MISSION_REWARD_NUM_TEXT_FORMAT = "×<color=#0066ffff>{0}</color>";

    /// <summary>
    /// コスチュームの変更お着替えアニメ名
    /// </summary>
    public const string c_COSTUME_CHANGE_AFTER_ANIM_NAME = "cardchange_after";

    /// <summary>
    /// コスチュームの変更お着替えアニメ名
    /// </summary>
    public const string c_COSTUME_CHANGE_BEFORE_ANIM_NAME = "cardchange_before";

    /// <summary>
    /// BGM初期値.
    /// </summary>
    public const float c_DEFAULT_BGM_VOLUME = 0.7f;

    /// <summary>
    /// SE初期値.
    /// </summary>
    public const float c_DEFAULT_SE_VOLUME = 0.7f;

    /// <summary>
    /// ボイス初期値.
    /// </summary>
    public const float c_DEFAULT_VOICE_VOLUME = 0.7f;

    /// <summary>
    /// BGM音量の見た目と挙動のズレ補正.
    /// </summary>
    public const float c_BGM_VOLUME_RATE = 1.0f;

    /// <summary>
    /// SE音量の見た目と挙動のズレ補正.
    /// </summary>
    public const float c_SE_VOLUME_RATE = 1.0f;

    /// <summary>
    /// ボイス音量の見た目と挙動のズレ補正.
    /// </summary>
    public const float c_VOICE_VOLUME_RATE = 1.0f;

    /// <summary>
    /// トラストレベルの最小値.
    /// </summary>
    public const int c_MIN_TRUST_LEVEL = 1;

    /// <summary>
    /// 絆レベルの最小値.
    /// </summary>
    public const int c_MIN_KIZUNA_LEVEL = 1;

    /// <summary>
    /// LPの上限値
    /// </summary>
    public const int c_MAX_LP_VALUE = 6;

    /// <summary>
    /// 色設定：新人.
    /// </summary>
    public const string c_COLOR_DEBUT = "#3a86ff";

    /// <summary>
    /// 色設定：レギュラー.
    /// </summary>
    public const string c_COLOR_REGULAR = "#fd8a03";

    /// <summary>
    /// 色設定：ベテラン.
    /// </summary>
    public const string c_COLOR_PRO = "#ed1b23";

    /// <summary>
    /// 色設定：青になるもの用.
    /// </summary>
    public const string c_COLOR_BLUE = "#0066ff";

    /// <summary>
    /// 色設定：赤になるもの用.
    /// </summary>
    public const string c_COLOR_RED = "#eb3d58";

    /// <summary>
    /// 色設定：黒になるもの用.
    /// </summary>
    public const string c_COLOR_BLACK = "#333333";

    /// <summary>
    /// 色設定：名前設定のアウトラインの色（Physical）.
    /// </summary>
    public const string c_OUTLINE_COLOR_PHYSICAL = "#9F050DFF";

    /// <summary>
    /// 色設定：名前設定のアウトラインの色（Mental）.
    /// </summary>
    public const string c_OUTLINE_COLOR_MENTAL = "#C46B1BFF";

    /// <summary>
    /// 色設定：名前設定のアウトラインの色（Intelli）.
    /// </summary>
    public const string c_OUTLINE_COLOR_INTELLI = "#0B46CCFF";

    /// <summary>
    /// 編成数の上限値.
    /// </summary>
    public const int c_MAX_CARD_NUM_ON_DECK = 5;

    /// <summary>
    /// 中央位置.
    /// </summary>
    public const int s_POS_CENTER = 2;

    /// <summary>
    /// ユニット名の表示文字数
    /// </summary>
    public const int s_UNITNAME_MAX_LENGTH = 10;

    /// <summary>
    /// 最小のローディング表示時間
    /// </summary>
    public const float c_MINIMUM_LOADING_WAIT_SECONDS = 0.3f;
    #endregion


    #region 共通ダイアログ
    /// <summary>
    /// OKボタンのテキスト.
    /// </summary>
    public const string c_COMMON_DIALOG_OK = "OK";


    /// <summary>
    /// キャンセルボタンのテキスト.
    /// </summary>
    public const string c_COMMON_DIALOG_CANCEL = "キャンセル";


    /// <summary>
    /// 閉じるボタンのテキスト.
    /// </summary>
    public const string c_COMMON_DIALOG_CLOSE = "閉じる";
    #endregion


    #region 終了ダイアログ
    /// <summary>
    /// タイトルテキスト.
    /// </summary>
    public const string c_EXIT_DIALOG_TITLE = "確認";


    /// <summary>
    /// メッセージテキスト.
    /// </summary>
    public const string c_EXIT_DIALOG_MESSAGE = "ゲームを終了しますか？";
    #endregion


    #region キー
    /// <summary>
    /// Authネームスペースキー.
    /// </summary>
    public const string c_NAMESPACE_AUTH = "Auth";


    /// <summary>
    /// ユーザーIDキー.
    /// </summary>
    public const string c_KEY_USER_ID = "UserId";


    /// <summary>
    /// クライアントIDキー.
    /// </summary>
    public const string c_KEY_CLIENT_ID = "ClientId";

    /// <summary>
    /// UUIDキー.
    /// </summary>
    public const string c_KEY_UUID = "UUID";


    /// <summary>
    /// 広告識別子キー.
    /// </summary>
    public const string c_KEY_ADVERTISING = "Advertising";


    /// <summary>
    /// LIVEネームスペースキー.
    /// </summary>
    public const string c_NAMESPACE_LIVE = "LIVE";

    /// <summary>
    /// OUTGAMEネームスペースキー.
    /// </summary>
    public const string c_NAMESPACE_OUTGAME = "OUTGAME";

    /// <summary>
    /// BGM 音量.
    /// </summary>
    public const string c_BGM_VOLUME = "BGM_VOLUME";

    /// <summary>
    /// SE 音量.
    /// </summary>
    public const string c_SE_VOLUME = "SE_VOLUME";

    /// <summary>
    /// 音声 音量.
    /// </summary>
    public const string c_VOICE_VOLUME = "VOICE_VOLUME";

    /// <summary>
    /// PRODUCEキー.
    /// </summary>
    public const string c_NAMESPACE_PRODUCE = "PRODUCE";

    /// <summary>
    /// ユニットIDキー.
    /// </summary>
    public const string c_KEY_UNIT_ID = "UNIT_ID";


    /// <summary>
    /// チャプター名キー.
    /// </summary>
    public const string c_KEY_CHAPTER_NAME = "CHAPTER_NAME";


    /// <summary>
    /// エピソード名キー.
    /// </summary>
    public const string c_KEY_EPISODE_NAME = "EPISODE_NAME";


    /// <summary>
    /// デッキのインデックスのキー.
    /// </summary>
    public const string c_KEY_NORMAL_DECK_INDEX = "DECK_INDEX_NORMAL";
    /// <summary>
    /// 最高ライブデッキのインデックスのキー.
    /// </summary>
    public const string c_KEY_SAIKO_LIVE_DECK_INDEX = "DECK_INDEX_SAIKO_LIVE";

    /// <summary>
    /// announce_at のキー.
    /// </summary>
    public const string c_KEY_ANNOUNCE_LAST_ACCESSED_TIME = "ANNOUNCE_LAST_ACCESSED_TIME";


    /// <summary>
    /// campaign_at のキー.
    /// </summary>
    public const string c_KEY_CAMPAIGN_LAST_ACCESSED_TIME = "CAMPAIGN_LAST_ACCESSED_TIME";

    /// <summary>
    /// gasha_at のキー.
    /// </summary>
    public const string c_KEY_GASHA_LAST_ACCESSED_TIME = "GASHA_LAST_ACCESSED_TIME";

    /// <summary>
    /// ボイスドラマの起動日時キー.
    /// </summary>
    public const string c_KEY_VOICE_DRAMA_START_AT = "VOICE_DRAMA_START_AT";

    /// <summary>
    /// 購入商品一覧の更新データキー.
    /// </summary>
    public const string c_KEY_ITEM_PURCHASE_UPDATE_AT = "ITEM_PURCHASE_UPDATE_AT";

    /// <summary>
    /// スタミナ回復通知のキーです.
    /// </summary>
    public const string c_KEY_STAMINA_NOTIFICATION = "STAMINA_NOTIFICATION";

    /// <summary>
    /// LP通知のキーです.
    /// </summary>
    public const string c_KEY_LP_NOTIFICATION = "LP_NOTIFICATION";

    /// <summary>
    /// ルール既読フラグのキー
    /// </summary>
    public const string c_KEY_RULE_READ_FLAG = "HAVE_READ_RULE";


    /// <summary>
    /// チュートリアルネームスペースキー.
    /// </summary>
    public const string c_NAMESPACE_TUTORIAL = "TUTORIAL";


    /// <summary>
    /// チャプターIDキー.
    /// </summary>
    public const string c_KEY_CHAPTER_ID = "CHAPTER_ID";


    /// <summary>
    /// スカウトカードIDのキー.
    /// </summary>
    public const string c_KEY_FIRST_SCOUT_CARD_ID = "FIRST_SCOUT_CARD_ID";


    /// <summary>
    /// スカウトキャラクターIDのキー.
    /// </summary>
    public const string c_KEY_FIRST_SCOUT_CHARACTER_ID = "FIRST_SCOUT_CHARACTER_ID";


    /// <summary>
    /// ストーリー参照ファイルのネームスペースキー.
    /// </summary>
    public const string c_NAMESPACE_STORY_FILE = "STORY_FILE";

    /// <summary>
    /// やることリストのネームスペースキー.
    /// </summary>
    public const string c_NAMESPACE_MISSION = "MISSION";


    /// <summary>
    /// デイリーやることリストの最終アクセス日時キー.
    /// </summary>
    public const string c_KEY_DAILY_LAST_ACCESS = "DAILY_LAST_ACCESS";


    /// <summary>
    /// ウィークリーやることリストの最終アクセス日時キー.
    /// </summary>
    public const string c_KEY_WEEKLY_LAST_ACCESS = "WEEKLY_LAST_ACCESS";


    /// <summary>
    /// ノーマルやることリストの最終アクセス日時キー.
    /// </summary>
    public const string c_KEY_NORMAL_LAST_ACCESS = "NORMAL_LAST_ACCESS";


    /// <summary>
    /// 期間限定やることリストの最終アクセス日時キー.
    /// </summary>
    public const string c_KEY_LIMITED_LAST_ACCESS = "LIMITED_LAST_ACCESS";


    /// <summary>
    /// 登録解除せずに保存する、最高ライブのネームスペースキー.
    /// </summary>
    public const string c_NAMESPACE_CYCLE_LIVE_TOP = "CYCLE_LIVE_TOP";

    /// <summary>
    /// 登録解除せずに保存する、最高ライブの表示画面番号キー.
    /// </summary>
    public const string c_KEY_SCREEN_INDEX = "CYCLE_LIVE_TOP_INDEX";

    /// <summary>
    /// 登録解除せずに保存する、最高ライブで選択中の楽曲IDキー.
    /// </summary>
    public const string c_KEY_SELECTED_SONG_ID = "SELECTED_SONG_ID";

    /// <summary>
    /// 登録解除せずに保存する、最高ライブで選択中の楽曲の難易度キー.
    /// </summary>
    public const string c_KEY_SELECTED_SONG_DIFFICULTY = "SELECTED_SONG_DIFFICULTY";

    /// <summary>
    /// マイページバッチフラグのネームスペースキー.
    /// </summary>
    public const string c_NAMESPACE_MYPAGE_BATCH_FLAGS = "MYPAGE_NEW_BATCH_FLAGS";

    /// <summary>
    /// 取得済みメダルがユーザーデータにあるかどうかのキー.
    /// </summary>
    public const string c_KEY_NEW_MEDAL_ACHIEVED = "NEW_MEDAL_ACHIEVED";

    /// <summary>
    /// 記念メダルが取得済みかを確認するためのキー.
    /// </summary>
    public const string c_KEY_NEW_MEMORIAL_ACHIEVED = "NEW_MEMORIAL_ACHIEVED";
    #endregion


    #region パス
    /// <summary>
    /// マイページ背景テクスチャのパス.
    /// </summary>
    private const string c_MYPAGE_BACKGROUND_PATH = "MyPage/background.png";
    #endregion

    #region 引き継ぎパスワードの長さ
    /// <summary>
    /// 引き継ぎパスワードの最小値
    /// </summary>
    public const int c_TRANSFER_PASSWORD_LENGTH_MIN = 8;
    /// <summary>
    /// 引き継ぎパスワードの最大値
    /// </summary>
    public const int c_TRANSFER_PASSWORD_LENGTH_MAX = 16;
    #endregion
}
