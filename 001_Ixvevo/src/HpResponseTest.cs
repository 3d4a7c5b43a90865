/// ==========================================
/// ResponseTestクラス群
/// ==========================================
/// SAPI-160 シーン移行チュートリアル対応
//SAPI-160 シーン移行チュートリアル対応
public class HpResponseTest : HpResponseBase
{
    /// <summary>
    /// Float outcome, 0 unless assigned.
    /// </summary>
    public float result;
    /// <summary>
    /// Feedback text; starts empty, not null.
    /// </summary>
    public string feedback = string.Empty;
}
