// 공연 마스터(무대)
public class HpMasterLiveStage : HpMasterData
{
    public string assetPath;				// 에셋 경로 
    public string asset2dPath;				// 에셋(2D) 경로 
	
	//--------------------------------------------------
	
	#region serialize

    /// <summary>
    /// 덤프
    /// </summary>
    public override string ToString()
    {
        string outstr = "[HpMasterLiveStage]";
        // ToString is called on both path strings, so each must be non-null before dumping or a
        // NullReferenceException is thrown.
        outstr += "assetPath=" + this.assetPath.ToString() + ", ";
        outstr += "asset2dPath=" + this.asset2dPath.ToString();
        return outstr;
    }
	#endregion
}
