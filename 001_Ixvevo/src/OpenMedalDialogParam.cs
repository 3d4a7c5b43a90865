/*
 * Holds the values for opening a medal dialog: the selected medal index, the dialog name, the
 * master medal and the button style; the constructor sets them all.
 */
using UnityEngine;

/// <summary>
/// メダルダイアログを開く
/// </summary>
public class OpenMedalDialogParam
{
	/// <summary>
	/// Selects which button, if any, the dialog shows.
	/// </summary>
	public enum ButtonDisplayType
	{
		NON_BUTTON,
		DISPLAY_UNSELECT_BUTTON,
		DISPLAY_SELECT_BUTTON
	}

	public int configuredMedalSelectIndex;
	public string dialogName = string.Empty;
	public HpMasterMedals medal;
	public ButtonDisplayType buttonDisplayType;

	public OpenMedalDialogParam(int index, string name, HpMasterMedals masterMedal, ButtonDisplayType type)
	{
		configuredMedalSelectIndex = index;
		dialogName = name;
		medal = masterMedal;
		buttonDisplayType = type;
	}
}
