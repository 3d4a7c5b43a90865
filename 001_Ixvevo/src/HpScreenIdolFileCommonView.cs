/*
 * Sets up the shared top bar and music for the idol file screen. Initialize loads a title bar
 * under headerParent, then starts the profile background music. In tutorial mode the title uses
 * the tutorial scout key and keeps its back button enabled. Otherwise a shop header and the global
 * menu are added.
 */
using System;
using UnityEngine;

public class HpScreenIdolFileCommonView : MonoBehaviour
{
	[SerializeField]
	private Transform headerParent;

	public void Initialize(Action pOnBack, bool bInTutorial)
	{
		this.NullCheck();
		this.LoadHeader(pOnBack, bInTutorial);
		this.PlayBGM();
	}

	private void LoadHeader(Action pOnBack, bool bInTutorial)
	{
		string pScreenTitleID = (!bInTutorial) ? "idolfile/title" : "tutorial/first_idol_scout";
		HpUIScreenTitle hpUIScreenTitle = HpUIScreenTitle.Load(this.headerParent, pScreenTitleID, pOnBack, HpDef.eSCREEN_TITLE_TYPE.STANDARD);
		if (bInTutorial)
		{
			hpUIScreenTitle.SetBackButtonEnabled(true);
		}
		else
		{
			HpUIScreenHeader.Load(this.headerParent, HpDef.eHEADER_TYPE.SHOP, null);
			HpGlobalMenu.Load(this.headerParent, null);
		}
	}

	private void PlayBGM()
	{
		HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.BGM, base.gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0007_PROFILE, true, 0L, 0.3f);
	}

	private void NullCheck()
	{
	}
}
