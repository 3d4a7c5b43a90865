/// <summary>
/// イベント種別. The order follows HpDef.eQUEST_TYPE; lists of opened events put the larger value
/// first when end time and id are equal.
/// </summary>
public enum eEVENT_TYPE
{
	NONE = 0,		//!< イベントなし
	MARATHON,		//!< マラソンイベント
	CYCLE,			//!< 周回イベント
}
