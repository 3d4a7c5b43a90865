/// <summary>
/// Current outwork set and the period in which it runs.
/// </summary>
[System.Serializable]
public class HpResponseOutworkSet
{
	public int id;
	public long startAt;
	public long endAt;
	public bool isLimitedDisplayable;
}
