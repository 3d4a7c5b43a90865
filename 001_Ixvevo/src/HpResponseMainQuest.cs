/*
 * Holds two lists of cleared ids; neither has an initializer, so both stay null until set.
 */
using System.Collections.Generic;

[System.Serializable]
public class HpResponseMainQuest
{
    public List<int> clearedIds;

    public List<int> clearedConditionMissionIds;
}
