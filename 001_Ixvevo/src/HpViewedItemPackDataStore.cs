/*
 * Serializable holder for the int IDs kept in viewedItemPackIds.
 */
using System;

[Serializable]
public class HpViewedItemPackDataStore
{
    // 閲覧済み課金アイテムパックID一覧
    public int[] viewedItemPackIds;
}
