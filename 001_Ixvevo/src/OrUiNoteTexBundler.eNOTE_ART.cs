/// <summary>
/// Index of each note's art in pNoteTexList. The order follows OrDef.eNOTE_TYPE: the short notes
/// first, then the long note heads.
/// </summary>
public partial class OrUiNoteTexBundler
{
	public enum eNOTE_ART : int
	{
		NORMAL = 0,
		FLICK_UP,
		FLICK_DOWN,
		FLICK_LEFT,
		FLICK_RIGHT,
		FLICK_UP_DOUBLE,
		FLICK_LEFT_RIGHT,
		DOUBLE,
		TRIPLE,
		LONG,
		DOUBLE_LONG,
	}
}
