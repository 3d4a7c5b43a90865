// 라이브 캐릭터 친밀도 레벨에 대한 마스터 데이터를 표현합니다.
public class HpMasterLiveCharacterFriendshipLevel : HpMasterData
{
    /// <summary>
    /// Level value this record describes; the record carries only the level and the path of the
    /// asset used for it.
    /// </summary>
    public int level;								// 레벨

	public string assetPath;						// 에셋 패스
	
	//--------------------------------------------------
	
	#region serialize

    /// <summary>
    /// 덤프
    /// </summary>
    public override string ToString()
    {
        // A null assetPath throws here, because ToString is called on it.
        string outstr = "[HpMasterLiveCharacterFriendshipLevel]";
        outstr += "level=" + this.level.ToString() + ", ";
        outstr += "assetPath=" + this.assetPath.ToString();
        return outstr;
    }
	#endregion
}
