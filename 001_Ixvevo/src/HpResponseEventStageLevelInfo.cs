/// <summary>
/// Holds a stage level, its required score and the competition exp.
/// </summary>
[System.Serializable]
public class HpResponseEventStageLevelInfo
{
	public int level;
	public int requiringScore;

	// コンペの獲得Exp. 通常イベントでは返ってこない.
	public int acquireCompetitionExp;
}
