using System;

//SAPI-688 期間限定ボーナス対応
// ==========================================
/// ResponseUpdateSongsByUserLevelクラス群
/// ==========================================
[Serializable]
public class HpResponseUpdateSongsByUserLevel
{
    // なし
}
