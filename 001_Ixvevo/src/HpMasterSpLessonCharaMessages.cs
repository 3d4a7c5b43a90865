/// <summary>
/// スペシャルレッスンのキャラクターのメッセージ情報
/// </summary>
public class HpMasterSpLessonCharaMessages : HpMasterData
{
    /// <summary>
    /// There is no ToString override here, unlike the neighbouring tables, so the inherited one is
    /// used.
    /// </summary>
    public int id;
    public int characterId;
    public string message = string.Empty;

    public HpMasterSpLessonCharaMessages ()
    {
        // 処理無し
    }
}
