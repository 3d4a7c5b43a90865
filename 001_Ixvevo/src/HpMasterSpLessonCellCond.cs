/*
 * Holds one special lesson cell condition as a type key and a required value, and converts the
 * type key into HpDef.eCELL_COND_TYPE through the constant master table.
 */
using System.Collections.Generic;

/// <summary>
/// スペシャルレッスン解放条件データクラス
/// </summary>
public class HpMasterSpLessonCellCond : HpMasterData
{
    public int requiringValue;  // 達成に必要な値
    public string type = string.Empty;


    public HpMasterSpLessonCellCond ()
    {
        // 処理無し
    }

    public HpDef.eCELL_COND_TYPE GetCellConditionsType()
    {
        Dictionary<string, HpMasterConst> rConsts = HpMasterManager.GetMasterDataConst();

        // A type missing from the dictionary throws KeyNotFoundException, and the int is cast to
        // the enum without a range check.
        return((HpDef.eCELL_COND_TYPE)rConsts[this.type].GetValueToInt());
    }

    public override string ToString()
    {
        string sMessage = "[HpMasterSpLessonCellCond] ";

        sMessage += "type=" + this.type + ", ";
        sMessage += "requiringValue=" + this.requiringValue;

        return(sMessage);
    }
}
