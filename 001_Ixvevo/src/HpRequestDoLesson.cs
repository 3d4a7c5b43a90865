/*
 * Serializable request body with user ID, user-card ID and an integer produce point.
 */
using System;
using UnityEngine;

[Serializable]
public class HpRequestDoLesson
{
    public uint user_id;
    public ulong userCardId;
    public int producePoint;
}
