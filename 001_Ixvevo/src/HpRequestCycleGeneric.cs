/// <summary>
/// Subclass of the generic request that adds one field, a cycle id.
/// </summary>
public class HpRequestCycleGeneric : HpRequestGeneric
{
	public int cycleId;
}
