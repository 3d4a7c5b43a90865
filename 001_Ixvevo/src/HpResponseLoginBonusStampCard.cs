/*
 * Holds one stamp card's number, cell counts and item list; cellsCountPerLine starts at 5 and
 * currentStampNumber at 1.
 */
using System.Collections.Generic;

[System.Serializable]
public class HpResponseLoginBonusStampCard
{
    public int number;

    public int cellsCountPerCard;

    public int cellsCountPerLine = 5;

    public int currentStampNumber = 1;

    public List<HpResponseLoginBonusItem> items = new List<HpResponseLoginBonusItem>();
}
