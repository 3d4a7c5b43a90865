/*
 * Breaktime response with a character drama ID and numbered text options.
 */
using System;
using System.Collections.Generic;

//SAPI-626
[Serializable]
public class HpResponseQuestsBreaktime
{
    public int characterDramaId = -1;
    public List<HpResponseQuestsOption> options = new List<HpResponseQuestsOption>();

    // 登場人物SPドラマIDの取得
    public bool GetIsBreaktimeExist()
    {
        // Both the -1 default and 0 mean no breaktime; only positive IDs count.
        return characterDramaId > 0;
    }
}

//SAPI-626
[Serializable]
public class HpResponseQuestsOption
{
    public int num;
    public string text = string.Empty;
}
