//SAPI-160 シーン移行チュートリアル対応
//レスポンスクラス
public class HpResponseTutorial
{
    /// <summary>
    /// Tutorial state flag and step status.
    /// </summary>
    public bool isTutee;
    public int status;
}
