// 本家マスターのメインエリアテーブル
public class HpMasterMainArea : HpMasterData
{
	public int chapterId;								// 章ID(master:main_chapters.id)
    public string name = string.Empty;					// エリア名  
    public string imagePath = string.Empty;				// バナー画像  
    public string description = string.Empty;			// エリア説明文  

	public int prevId;									// 前提エリアID(master:main_areas.id)
	/// <summary>
	/// These counts are stored as the master data gives them; nothing in this class recomputes them
	/// from the quest tables.
	/// </summary>
	public int questsCount;								// エリア内のクエスト数
	public int questMissionsCount;						// エリア内のクエストミッション数
	
	//--------------------------------------------------
	
	#region serialize

    /// <summary>
    /// 덤프
    /// </summary>
    public override string ToString()
    {
        // The dump order differs from the declaration order, with prevId right after chapterId.
        // The string fields need no null check, because + concatenation renders a null string as
        // empty.
        string outstr = "[HpMasterMainArea] ";
        outstr += "chapterId=" + this.chapterId.ToString() + ", ";
        outstr += "prevId=" + this.prevId.ToString() + ", ";
        outstr += "name=" + this.name + ", ";
        outstr += "imagePath=" + this.imagePath + ", ";
        outstr += "description=" + this.description + ", ";
        outstr += "questsCount=" + this.questsCount.ToString() + ", ";
        outstr += "questMissionsCount=" + this.questMissionsCount.ToString();
        return outstr;
    }
	#endregion
}
