/*
 * Hooks sound effects onto a dialog. In Awake it registers handlers for the start of the dialog's
 * pop-up and pop-down, and each handler plays its configured cue unless that cue is NONE.
 * selfDialog must be assigned, and these handlers replace any enter callbacks set earlier.
 */
using UnityEngine;

public class HpDialogSeAttachment : MonoBehaviour {
	public HpDialog selfDialog;
	public HpAcbManager.eSE_CUE_ID popUpSeCueId = HpAcbManager.eSE_CUE_ID.UI_WINDOW_001;
	public HpAcbManager.eSE_CUE_ID popDownSeCueId = HpAcbManager.eSE_CUE_ID.NONE;

	void Awake()
	{
		selfDialog.SetOnPopUpEnter(PlayPopUpSe);
		selfDialog.SetOnPopDownEnter(PlayPopDownSe);
	}

	void PlayPopUpSe()
	{
		if (popUpSeCueId != HpAcbManager.eSE_CUE_ID.NONE)
		{
			HpUIAudioPlayer.PlaySe(popUpSeCueId, false, false, 0f, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f);
		}
	}

	void PlayPopDownSe()
	{
		if (popDownSeCueId != HpAcbManager.eSE_CUE_ID.NONE)
		{
			HpUIAudioPlayer.PlaySe(popDownSeCueId, false, false, 0f, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f);
		}
	}
}
