/// <summary>
/// 画面・ダイアログ間の受け渡し用パラメーターを一時的にcacheする.
/// 数値はIdに関する値しか想定していません(IdにはStringを積んでいる場合もありますが)
/// ※ 正確には使い切り入力パラメーターではなく、最後に指定した値を保持し、いつでも取られるように保存するパラメーター
/// </summary>
public class HpParamCache {
    /// <summary>
    /// 初回ワーク報酬受け取り
    /// </summary>
    public static int s_JOBWEEKNUM = 0;
    /// <summary>
    /// トータルのワーク週数
    /// </summary>
    public static int s_TOTAL_JOBWEEKNUM = 0;
    /// <summary>
    /// プロローグ再生済みフラグ
    /// </summary>
    public static bool s_PROLOGUEPLAYED = false;
    /// <summary>
    /// ライブ楽曲選択画面で選択していた楽曲のID
    /// </summary>
    public static int s_MUSIC_ID = 0;
    /// <summary>
    /// プレイしていた譜面の種別
    /// </summary>
    public static OrDef.eDIFFICULTY s_eDIFFICULTY;
    /// <summary>
    /// アイドル一覧 並び替えトグルの状態
    /// </summary>
    public static bool s_IDOL_LIST_SCROLL_TOGGLE = false;
    /// <summary>
    /// アイドル一覧 1カラムタイプ 表示位置保存用
    /// </summary>
    public static int s_IDOL_LIST_SINGLE_INDEX = 0;
    /// <summary>
    /// アイドル一覧 2カラムタイプ 表示位置保存用
    /// </summary>
    public static int s_IDOL_LIST_2ROW_INDEX = 0;
    /// <summary>
    /// アイドル一覧 フィルター条件状態保存用
    /// </summary>
    public static int s_IDOL_LIST_FILTER = 1;
    /// <summary>
    /// アイドル一覧 ソート条件状態保存用
    /// </summary>
    public static int s_IDOL_LIST_SORT = 4;
    /// <summary>
    /// アイドル一覧 オーダー条件状態保存用
    /// </summary>
    public static int s_IDOL_LIST_ORDER = 1;
    /// <summary>
    /// アウトワーク選択 フィルター条件状態保存用
    /// </summary>
    public static int s_OUTWORK_FILTER = 1;
    /// <summary>
    /// アウトワーク選択 ユニットフィルター条件状態保存用
    /// </summary>
    public static int s_OUTWORK_UNIT_FILTER = 1;
    /// <summary>
    /// アウトワーク選択 ソート条件状態保存用
    /// </summary>
    public static int s_OUTWORK_SORT = 4;
    /// <summary>
    /// アウトワーク選択 オーダー条件状態保存用
    /// </summary>
    public static int s_OUTWORK_ORDER = 1;
    /// <summary>
    /// ライブ楽曲選択条件状態保存用
    /// </summary>
    public static int s_MUSIC_SELECT_FILTER = 1;
    /// <summary>
    /// ライブ楽曲選択ソート条件状態保存用
    /// </summary>
    public static int s_MUSIC_SELECT_SORT = 0;
    /// <summary>
    /// ライブ楽曲選択オーダー条件状態保存用
    /// </summary>
    public static int s_MUSIC_SELECT_ORDER = 0;
    /// <summary>
    /// フレンド 一覧 オーダー条件保存用
    /// </summary>
    public static int s_FRIEND_LIST_ORDER = 0;
    /// <summary>
    /// フレンド 一覧 ソート条件保存用
    /// </summary>
    public static int s_FRIEND_LIST_SORT = 1;
    /// <summary>
    /// フレンド選択条件状態保存用
    /// </summary>
    public static int s_FRIEND_SELECT_FILTER = 1;
    /// <summary>
    /// フレンド選択ソート条件状態保存用
    /// </summary>
    public static int s_FRIEND_SELECT_SORT = 0;
    /// <summary>
    /// フレンド選択オーダー条件状態保存用
    /// </summary>
    public static int s_FRIEND_SELECT_ORDER = 0;
    /// <summary>
    /// アルバム条件条件状態保存用
    /// </summary>
    public static int s_ALBUM_FILTER = 1;
    /// <summary>
    /// アルバムソート条件状態保存用
    /// </summary>
    public static int s_ALBUM_SORT = 0;
    /// <summary>
    /// アルバムオーダー条件状態保存用
    /// </summary>
    public static int s_ALBUM_ORDER = 0;

    /// <summary>
    /// アイドル一覧のパラメーターをクリアする
    /// </summary>
    public static void ClearIdolListCached() {
        // Only the scroll positions reset; the idol list filter, sort and order keep their last
        // values.
        s_IDOL_LIST_SINGLE_INDEX = 0;
        s_IDOL_LIST_2ROW_INDEX = 0;
    }

    /// <summary>
    /// アルバムのパラメーターをクリアする
    /// </summary>
    public static void ClearAlbumCached() {
        // These reset values match the field initialisers, so the album view returns to its start
        // state.
        s_ALBUM_FILTER = 1;
        s_ALBUM_SORT = 0;
        s_ALBUM_ORDER = 0;
    }
}
