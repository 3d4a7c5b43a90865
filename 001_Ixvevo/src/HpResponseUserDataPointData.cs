/// <summary>
/// ユーザーのポイント (ジェム) の ID. Same numbering as HpDef.ePOINT_TYPE.
/// </summary>
public class HpResponseUserDataPointData
{
	public enum eID
	{
		FREE_GEM = (int)HpDef.ePOINT_TYPE.STONE_FREE,
		PAID_GEM = (int)HpDef.ePOINT_TYPE.STONE_PAID,
	}
}
