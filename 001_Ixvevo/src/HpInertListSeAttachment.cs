/*
 * Plays the configured sound cues when the referenced HpInertList starts and finishes a slide; a
 * cue of NONE is skipped.
 */
using UnityEngine;

public class HpInertListSeAttachment : MonoBehaviour {

	public HpInertList		thisInertList;
	public HpAcbManager.eSE_CUE_ID		scrollEnterSe = HpAcbManager.eSE_CUE_ID.UI_SLIDE_001;
	public HpAcbManager.eSE_CUE_ID		scrollEndSe = HpAcbManager.eSE_CUE_ID.NONE;

	void Awake ()
	{
		// Replaces any callbacks already set, since each setter holds one delegate.
		thisInertList.SetScrollEnter( PlayScrollEnterSe );
		thisInertList.SetScrollEnd( PlayScrollEndSe );
	}

	private void PlayScrollEnterSe()
	{
		if ( scrollEnterSe != HpAcbManager.eSE_CUE_ID.NONE )
		{
			HpUIAudioPlayer.PlaySe( scrollEnterSe );
		}
	}

	private void PlayScrollEndSe()
	{
		if ( scrollEndSe != HpAcbManager.eSE_CUE_ID.NONE )
		{
			HpUIAudioPlayer.PlaySe( scrollEndSe );
		}
	}
}
