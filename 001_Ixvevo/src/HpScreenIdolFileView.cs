/*
 * Passes calls from the idol file screen's controller on to four child views: the common header,
 * the footer list, the idol view and the detail view. ShowIdolTop and ShowIdolDetail set the
 * footer list, the detail screen kind, the idol view mode, the view change buttons and the catch
 * copy together, so the two screen states stay consistent.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class HpScreenIdolFileView : MonoBehaviour {
	[SerializeField]
	private HpScreenIdolFileCommonView commonView;
	[SerializeField]
	private HpScreenIdolFileFooterView footerView;
	[SerializeField]
	private HpScreenIdolFileIdolView idolView;
	[SerializeField]
	private HpScreenIdolFileIdolDetailView idolDetailView;

	#region pulbic

	void Start() {
		NullCheck();
	}

	public void InitializeCommonView(Action pOnBack, bool bInTutorial) {
		commonView.Initialize (pOnBack, bInTutorial);
	}

	public void InitialzieFooterView(List<HpMasterCharacter> pMasterCharacter, Action<int> pOnSelected, int sCharacterId, bool bInTutorial) {
		footerView.Initialize (pMasterCharacter, pOnSelected, sCharacterId, bInTutorial);
	}

	public void InitializeIdolView(HpScreenIdolFileIdolView.eIDOL_VIEW_MODE eViewMode, HpScreenIdolFileIdolViewButtonActionPayload pActions) {
		idolView.Initialize (eViewMode, pActions);
	}

	public void InitializeIdolDetailView(HpScreenIdolFileIdolDetailButtonActionPayload pActions, bool bInTutorial) {
		idolDetailView.Initialize (pActions);
		// In the tutorial, the detail view gets the TUTORIAL kind instead of DETAIL.
		idolDetailView.SetScreenKind (bInTutorial ? HpScreenIdolFileGroup.eSCREEN_TYPE.TUTORIAL : HpScreenIdolFileGroup.eSCREEN_TYPE.DETAIL);
	}

	public void SetIdol(HpMasterCharacter pCharacter, int sKizunaReleaseRate, int sIdolMemoryReleaseRate, int sVoiceReleaseNum, int sCardAlbumReleaseNum) {
		// The same character and release counts go to both the idol view and the detail view.
		idolView.SetIdol (pCharacter);
		idolDetailView.SetIdol (pCharacter, sKizunaReleaseRate, sIdolMemoryReleaseRate, sVoiceReleaseNum, sCardAlbumReleaseNum);
	}

	public void ShowIdolImage() {
		idolView.ChangeIdolViewMode (HpScreenIdolFileIdolView.eIDOL_VIEW_MODE.IMAGE);
	}

	public void ShowIdolChibiChara(HpMasterCharacter pCharacter) {
		// The load is started before the mode switch. An already loaded chibi is shown by the
		// switch itself, and a newly loaded one is shown by the load callback once the mode is
		// CHIBICHARA.
		idolView.SetIdolChibiChara (pCharacter);
		idolView.ChangeIdolViewMode (HpScreenIdolFileIdolView.eIDOL_VIEW_MODE.CHIBICHARA);
	}

	public void ChangeIdolChibiCharaAnim() {
		idolView.PlayNextChibiCharaAnim ();
	}

	public void ShowIdolDetail() {
		footerView.HideIdolList ();
		// The detail state always returns to the image mode and makes the image/chibi buttons
		// available.
		idolView.ChangeIdolViewMode (HpScreenIdolFileIdolView.eIDOL_VIEW_MODE.IMAGE);
		idolView.ShowIdolViewChangeButtons ();
		idolView.HideCatchCopy ();
		idolDetailView.SetScreenKind (HpScreenIdolFileGroup.eSCREEN_TYPE.DETAIL);
	}

	public void ShowIdolTop() {
		footerView.ShowIdolList ();
		idolDetailView.SetScreenKind (HpScreenIdolFileGroup.eSCREEN_TYPE.TOP);
		// The top state forces the image mode, hides the mode buttons and shows the catch copy.
		idolView.ChangeIdolViewMode (HpScreenIdolFileIdolView.eIDOL_VIEW_MODE.IMAGE);
		idolView.HideIdolViewChangeButtons ();
		idolView.ShowCatchCopy ();
	}

	public void DisablePlayVoiceButton() {
		idolView.DisablePlayVoiceButton ();
	}

	public void EnablePlayVoiceButton() {
		idolView.EnalbePlayVoiceButton ();
	}

	public void UpdateCommentText(string pComment) {
		// Both views show the same comment text.
		idolDetailView.SetIdolComment (pComment);
		idolView.SetIdolComment (pComment);
	}
	#endregion

	#region private

	void NullCheck() {
	}
	#endregion
}
