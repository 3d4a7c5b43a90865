/*
 * A live-only costume row for a card, holding asset paths and solo and SP performance indices,
 * both of which default to -1. GetCostumeTypeId turns the type string into a number through the
 * constant table.
 */
using System.Linq;

/// <summary>
/// ライブ専用の衣装マスタデータ収容クラス
/// </summary>
public class HpMasterCardLiveCostume : HpMasterData
{
    public int cardId;
    public string type = string.Empty;
    public string modelAssetPath;
    public string outroAssetPath;
    public string asset2dPath;
    public string performanceAssetPath;
    public int soloPerformanceIndex = -1;
    public int spPerformanceIndex = -1;

    //コンストラクタ
    public HpMasterCardLiveCostume() { }

    public int GetCostumeTypeId()
    {
        var setting = HpMasterManager.GetMasterDataConst();
        // Scans the constant pairs linearly and returns the integer value of the first one whose
        // key equals type. If no key matches, the method returns 0.
        HpMasterConst data = setting.FirstOrDefault(pConst => type.Equals(pConst.Key)).Value;
        if (data != null) return data.GetValueToInt();

        return 0;
    }

    public override string ToString()
    {
        string sMsg = "[HpMasterCardLiveCostume]";
        sMsg = sMsg + "cardCostumeId=" + cardId.ToString() + ", ";
        sMsg = sMsg + "type=" + type.ToString() + ", ";
        sMsg = sMsg + "modelAssetPath=" + modelAssetPath.ToString() + ", ";
        sMsg = sMsg + "outroAssetPath=" + outroAssetPath.ToString() + ", ";
        sMsg = sMsg + "asset2dPath=" + asset2dPath.ToString();
        return sMsg;
    }
}
