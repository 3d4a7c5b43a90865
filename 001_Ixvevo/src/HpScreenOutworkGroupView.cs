/*
 * Holds the header area and switch list of an outwork group screen. CreateHeader loads the screen
 * title with its back callback and the standard header. SetHeaderText then retitles it, so
 * CreateHeader must have run first.
 */
using System;
using UnityEngine;

public class HpScreenOutworkGroupView : MonoBehaviour
{
	private void Start()
	{
	}

	public HpSwitchList GetSwitchList()
	{
		return this.switchList;
	}

	public void CreateHeader(string pHeaderTitle, Action cbBack)
	{
		this.mbrUIScreenTitle = HpUIScreenTitle.Load(this.headerParent, pHeaderTitle, cbBack, HpDef.eSCREEN_TITLE_TYPE.STANDARD);
		HpUIScreenHeader.Load(this.headerParent, HpDef.eHEADER_TYPE.STANDARD, null);
	}

	public void CreateGlobalMenu()
	{
		HpGlobalMenu.Load(this.headerParent, null);
	}

	public void SetHeaderText(string pCode)
	{
		this.mbrUIScreenTitle.SetTitle(pCode);
	}

	public HpSwitchList switchList;

	public Transform headerParent;

	private HpUIScreenTitle mbrUIScreenTitle;
}
