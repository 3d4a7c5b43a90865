/// <summary>
/// Holds a single deck id, which the empty constructor leaves at zero.
/// </summary>
public class HpUserDecksId
{
    public ulong id;

    public HpUserDecksId()
    {
    }
}
