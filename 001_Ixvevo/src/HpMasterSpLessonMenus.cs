/*
 * Holds one special lesson menu row and turns two of its raw columns into typed values:
 * isLimitBreaking into a boolean, and the type key into HpDef.eSP_LESSON_TYPE through the constant
 * master table.
 */
using System.Collections.Generic;

/// <summary>
/// スペシャルレッスンメニュー情報を保持したクラス
/// </summary>
public class HpMasterSpLessonMenus : HpMasterData
{
    public int spLessonId;          //  スペシャルレッスンID
    public string type = string.Empty;              //  メニューの種類：メニュー毎に設定を変更するだけで同じメニューを使⽤していれば解放条件内のセルに適⽤されます。

    public int num;                 //  セル数
    public int conditionSetId;      //  スキルテーブル解放条件
    public int isLimitBreaking;     // 限界突破メニュー※1で実施する場合は１
    public int additionalValue;     // 加算値：0 → num の値で回数⽇が確定    0以上 → セル回数⽇に加算値が足されます。

    /// <summary>
    /// スキルテーブルが限界突破するかどうか
    /// </summary>
    /// <returns></returns>
    public bool CheckLimitBreakingMenu()
    {
        // Any nonzero isLimitBreaking counts as a limit-breaking menu, so 2 behaves like 1.
        var rLimitBreakingMenu = (isLimitBreaking == 0) ? false : true;
        return rLimitBreakingMenu;
    }

	//--------------------------------------------------------------
	// コンストラクタ
	//--------------------------------------------------------------
	public HpMasterSpLessonMenus()
    {
        // 処理無し
    }


    /// <summary>
    /// メニューの種類
    /// </summary>
    public HpDef.eSP_LESSON_TYPE GetLessonType()
    {
        // The constant table is fetched on every call. A type key missing from it throws
        // KeyNotFoundException, and the resulting int is cast to the enum without a range check.
        Dictionary<string, HpMasterConst> rConsts = HpMasterManager.GetMasterDataConst();

        return((HpDef.eSP_LESSON_TYPE)rConsts[this.type].GetValueToInt());
    }

    public override string ToString()
    {
        string sMessage = "[HpMasterSpLessonMenus] ";

        sMessage += "spLessonId=" + this.spLessonId + ", ";
        sMessage += "type=" + this.type + ", ";
        sMessage += "num=" + this.num + ", ";
        sMessage += "conditionSetId=" + this.conditionSetId + ", ";
        sMessage += "isLimitBreaking=" + this.isLimitBreaking + ", ";
        sMessage += "additionalValue=" + this.additionalValue + ", ";

        return(sMessage);
    }
}
