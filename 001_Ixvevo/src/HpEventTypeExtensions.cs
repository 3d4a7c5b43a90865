/*
 * Extension methods that test an event type and map it to a quest type.
 */
using static OrDef;

public static class HpEventTypeExtensions
{
    private const string c_ASSERT_PREFIX = "[HpQuestTypeExtensions] ";

    public static bool IsMarathon(this eEVENT_TYPE eEventType)
    {
        return eEventType == eEVENT_TYPE.MARATHON;
    }

    public static bool IsCycle(this eEVENT_TYPE eEventType)
    {
        return eEventType == eEVENT_TYPE.CYCLE;
    }

    public static HpDef.eQUEST_TYPE GetQuestType(this eEVENT_TYPE eEventType)
    {
        if (eEventType.IsMarathon()) return HpDef.eQUEST_TYPE.MARATHON;
        if (eEventType.IsCycle()) return HpDef.eQUEST_TYPE.CYCLE;

        // Event types that are neither marathon nor cycle also fall back to the marathon quest
        // type.
        return HpDef.eQUEST_TYPE.MARATHON;
    }
}
