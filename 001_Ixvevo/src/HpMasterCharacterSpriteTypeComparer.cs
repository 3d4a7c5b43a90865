/*
 * An equality comparer for character sprite types that compares the enum values directly and
 * hashes them with the enum's own hash code.
 */
using UnityEngine;
using System.Collections.Generic;

public class HpMasterCharacterSpriteTypeComparer : IEqualityComparer<HpMasterCharacter.eSPRITE_TYPE>
{
    public bool Equals(HpMasterCharacter.eSPRITE_TYPE x, HpMasterCharacter.eSPRITE_TYPE y)
    {
        return (x == y);
    }

    public int GetHashCode(HpMasterCharacter.eSPRITE_TYPE obj)
    {
        return obj.GetHashCode();
    }
}
