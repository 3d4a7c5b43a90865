/// <summary>
/// Main quest motivation row that adds one upgrade probability to its inherited fields.
/// </summary>
public class HpMasterMainQuestMotivation : HpMasterQuestMotivaion
{
	public float upgradeProbPercent;			// ストーリードロップイベント発生確率
	
	//--------------------------------------------------
	
	#region serialize
	#endregion
}
