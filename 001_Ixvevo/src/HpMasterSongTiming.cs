/// <summary>
/// 楽曲に伴うイベントのタイミング情報
/// </summary>
public class HpMasterSongTiming : HpMasterData
{
    /// <summary>
    /// Six float time marks: three groove starts, two performance starts and one groove end.
    /// Nothing here checks that they increase.
    /// </summary>
    public float ttGroove1StartSecond;
    public float ttPerformance1StartSecond;
    public float ttGroove2StartSecond;
    public float ttPerformance2StartSecond;
    public float ttGroove3StartSecond;
    public float ttGroove3EndSecond;

	public HpMasterSongTiming ()
    {
        // 処理無し
    }

    public override string ToString()
    {
        string sMessage = "[HpMasterSongTiming] ";

        // The labels are padded with leading spaces so the names line up in a log, and the floats
        // print through the current culture.
        sMessage += "     ttGroove1StartSecond = " + this.ttGroove1StartSecond + ",";
        sMessage += "ttPerformance1StartSecond = " + this.ttPerformance1StartSecond + ",";
        sMessage += "     ttGroove2StartSecond = " + this.ttGroove2StartSecond + ",";
        sMessage += "ttPerformance2StartSecond = " + this.ttPerformance2StartSecond + ",";
        sMessage += "     ttGroove3StartSecond = " + this.ttGroove3StartSecond + ",";
        sMessage += "       ttGroove3EndSecond = " + this.ttGroove3EndSecond;

        return(sMessage);
    }
}
