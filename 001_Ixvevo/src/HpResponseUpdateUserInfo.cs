using System;

/// ==========================================
/// ResponseUpdateUserInfoクラス群
/// ==========================================
//SAPI-625対応 ユーザーニックネーム設定
[Serializable]
public class HpResponseUpdateUserInfo
{
    public int id;                  // ユーザID
    public string name = string.Empty;          // 変更後名前
    /// <summary>
    /// Defaults to 1, so a missing level reads as the first level.
    /// </summary>
    public int level = 1;           // ユーザレベル（XP-6169対応で追加）
    //SAPI-625対応 ユーザーニックネーム設定 ユーザーニックネーム設定 ユーザーニックネーム設定
    public long lastLoginedAt;       // 最終ログイン日時（現在時刻）
    public bool isFriend;            // フレンド状態
    /// <summary>
    /// No default is set, so this may be null.
    /// </summary>
    public HpResponseFriendshipStatus friendship;
    //SAPI-625対応 ユーザーニックネーム設定
    public string comment = string.Empty;
    public int exp;                 // ユーザ経験値
    /// <summary>
    /// No default is set; the main party may be null.
    /// </summary>
    public HpUserDeck userDeck;     // メインパーティ
    public int grade;               // グレード
}
