/*
 * Carries a list of drama ids, empty by default.
 */
using System.Collections.Generic;

[System.Serializable]
public class HpResponseLoginDramaEvents
{
    public List<int> dramaIds = new List<int>();
}
