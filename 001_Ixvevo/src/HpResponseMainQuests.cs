/// <summary>
/// Wraps a single main quest entry, null until assigned.
/// </summary>
[System.Serializable]
public class HpResponseMainQuests
{
    public HpResponseMainQuest quest;
}
