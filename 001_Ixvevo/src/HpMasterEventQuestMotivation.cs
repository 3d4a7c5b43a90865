/// <summary>
/// Abstract quest motivation row that adds only a float upgrade probability percent.
/// </summary>
public abstract class HpMasterEventQuestMotivation : HpMasterQuestMotivaion
  {
    public float upgradeProbPercent;
  }
