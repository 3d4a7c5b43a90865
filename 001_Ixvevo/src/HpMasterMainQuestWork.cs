// 메인 퀘스트 작품 마스터
public class HpMasterMainQuestWork : HpMasterQuestWork
{
    /// <summary>
    /// Relative weight for weighted selection among works.
    /// </summary>
    public int weight;                              // 重み付け

#region create

#endregion

#region serialize
#endregion

}
