// 本家マスターのメインチャプターテーブル
public class HpMasterMainChapter : HpMasterData
{
	/// <summary>
	/// This is an ordering value only; the class does no sorting of its own.
	/// </summary>
	public int priority;								// 優先度
    public string name = string.Empty;					// チャプター名  
    public string logoPath = string.Empty;				// ロゴ画像  
    public string imagePath = string.Empty;				// 背景画像  
    public int unitId;									// ユニットID(master:units.id)
	
	//--------------------------------------------------
	
	#region serialize

    /// <summary>
    /// 덤프
    /// </summary>
    public override string ToString()
    {
        // unitId is not part of the dump, so lines from this method cannot show which unit a
        // chapter belongs to.
        string outstr = "[HpMasterMainChapter] ";
        outstr += "priority=" + this.priority.ToString() + ", ";
        outstr += "name=" + this.name + ", ";
        outstr += "logoPath=" + this.logoPath + ", ";
        outstr += "imagePath=" + this.imagePath;
        return outstr;
    }
	#endregion
}
