/// <summary>
/// Abstract quest work row that adds only an integer weight.
/// </summary>
public abstract class HpMasterEventQuestWork : HpMasterQuestWork
  {
    public int weight;
  }
