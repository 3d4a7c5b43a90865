/*
 * Work result extended with a reward list; each reward carries item ID, type, quantity and a level
 * that defaults to 1.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class HpResponseWorkUpdate : HpResponseWorkResult
{
    //報酬のみ
    public List<HpResponseWorkUpdateReward> rewards = new List<HpResponseWorkUpdateReward>();
}

[Serializable]
public class HpResponseWorkUpdateReward
{
    public int itemId;
    public string itemType = string.Empty;        // 更新
    public int quantity;
    public int level = 1;
}
