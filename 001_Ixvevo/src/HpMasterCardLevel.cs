/// <summary>
/// A card level row holding level, exp and rarity. GetLevelType reports the rarity, so rarity
/// serves as this row's level type.
/// </summary>
public class HpMasterCardLevel : HpMasterLevelBase
{
    public int rarity;
    
    public override int GetLevelType()
    {
        return rarity;
    }

    public override string ToString()
    {
        string sMsg = "[HpMasterCardLevel] ";
        sMsg = sMsg + "level=" + level.ToString() + ", ";
        sMsg = sMsg + "exp=" + exp.ToString() + ", ";
        sMsg = sMsg + "rarity=" + rarity.ToString();
        return sMsg;
    }
}
