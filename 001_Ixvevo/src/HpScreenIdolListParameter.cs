using System;

/// <summary>
/// Settings passed when opening the idol picking list.
/// </summary>
public class HpScreenIdolListParameter
{
	/// <summary> 表示モード </summary>
	public HpScreenIdolList.eSCREEN_MODE		eScreenMode;

	/// <summary> 戻る先の画面 </summary>
	public HpDef.eSCREENPATHTYPE				eBackScreen;


	/// <summary>
	/// -1 is the default when no card slot is given.
	/// </summary>
	public int									sCardIndex = -1;
	/// <summary>
	/// Defaults to clearing cached data when the list opens.
	/// </summary>
	public bool									bClearCached = true;
	public HpUserDeck							pCurrentUserDeck;

	/// <summary> 確定コールバック </summary>
	public Action<HpUserCard>					cbIdolDecided;
}
