// 본가 마스터의 메인퀘스트 테이블
public class HpMasterMainQuest : HpMasterQuest
{
    public int areaId;                      // エリアID(master:main_areas.id)
    /// <summary>
    /// This flag is read only as a raw int; unlike isTutorial, it has no helper method in this
    /// class.
    /// </summary>
    public int isReview;                    // クエスト開放条件に「復習可能」指定があるか(0: ない, 1: ある)
    /// <summary>
    /// IsTutorial tests for exactly 1, so a stored 2 would count as a normal quest.
    /// </summary>
    public int isTutorial;                  // チュートリアルクエスト指定があるか(0: 通常クエスト, 1: チュートリアル)
    public string releaseConditionText = string.Empty;          // クエスト開放条件補足テキスト

    public float specialFeelingProbPercent; // 祭事フィールイベント発生確率補正
    public float goodFeelingProbPercent;    // 良事フィールイベント発生確率補正
    public float rewardDropProbPercent;     // 報酬ドロップ率(0 - 100)
    public int miracleWorkRewardTableId;    // Performance.Success.M報酬テーブルID
    public int perfectWorkRewardTableId;    // Performance.Success.P報酬テーブルID
    public int greatWorkRewardTableId;      // Performance.Success.G報酬テーブルID
    public int goodWorkRewardTableId;       // Performance.Success.F報酬テーブルID
    public int songDifficultyCoefficientSetId;      // 曲難易度補正ID

    public int liveStageId;

    /// <summary>
    /// These are raw unix timestamps kept as long; this class never compares them with the clock,
    /// and the dump prints the unconverted numbers.
    /// </summary>
    public long startAt;                    // 開始日時(unixtime)
    public long endAt;                      // 終了日時(unixtime)

	//--------------------------------------------------

	/// <summary>
	/// チュートリアルか？
	/// </summary>
	/// <returns>true チュートリアル, false チュートリアル以外</returns>
	public bool IsTutorial()				{ return this.isTutorial == 1; }
	
	#region serialize

    /// <summary>
    /// 덤프
    /// </summary>
    public override string ToString()
    {
        // The dump starts with whatever HpMasterQuest.ToString produces and appends this class's
        // fields after a comma and space; isTutorial is not among them.
        string outstr = base.ToString() + ", ";
        outstr += "areaId=" + this.areaId.ToString() + ", ";
        outstr += "isReview=" + this.isReview.ToString() + ", ";
        outstr += "releaseConditionText=" + this.releaseConditionText + ", ";
        // Floats are concatenated without a format, so the output follows the current culture; for
        // example, 12.5 may print as 12,5 under a comma-decimal locale.
        outstr += "specialFeelingProbPercent=" + this.specialFeelingProbPercent + ", ";
        outstr += "goodFeelingProbPercent=" + this.goodFeelingProbPercent + ", ";
        outstr += "rewardDropProbPercent=" + this.rewardDropProbPercent + ", ";
        outstr += "miracleWorkRewardTableId=" + this.miracleWorkRewardTableId + ", ";
        outstr += "perfectWorkRewardTableId=" + this.perfectWorkRewardTableId + ", ";
        outstr += "greatWorkRewardTableId=" + this.greatWorkRewardTableId + ", ";
        outstr += "goodWorkRewardTableId=" + this.goodWorkRewardTableId + ", ";
        outstr += "songDifficultyCoefficientSetId=" + this.songDifficultyCoefficientSetId + ", ";
        outstr += "liveStageId=" + this.liveStageId + ", ";
        outstr += "startAt=" + this.startAt.ToString() + ", ";
        outstr += "endAt=" + this.endAt.ToString();
        return outstr;
    }
	#endregion
}
