// 공연 마스터(스테이지 장식)
public class HpMasterLiveStageDeco : HpMasterData
{
    /// <summary>
    /// Same shape as the stage record: a 3D asset path plus a 2D one.
    /// </summary>
    public string assetPath;				// 에셋 경로 
    public string asset2dPath;				// 에셋(2D) 경로 
	
	//--------------------------------------------------
	
	#region serialize

    /// <summary>
    /// 덤프
    /// </summary>
    public override string ToString()
    {
        // ToString is called on both paths, so either being null throws.
        string outstr = "[HpMasterLiveStageDeco]";
        outstr += "assetPath=" + this.assetPath.ToString();
        outstr += "asset2dPath=" + this.asset2dPath.ToString();

        return outstr;
    }
	#endregion
}
