/*
 * Shows every kizuna set from the locally saved work data in a dialog with a close button, and
 * resets the list's scroll each frame until the pop-up finishes.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogWorkGroupKizunaList : MonoBehaviour {
	[SerializeField]
	private	GameObject	gameObjectKizunaListParent;
	[SerializeField]
	private HpDialog	dialogThis;
	[SerializeField]
	private HpButtonEX	buttonCloaseDialog;

	private HpKizunaList	mbrKizunaList;

	// ポップアップ終了時フラグ
	private bool			mbrIsPopUpEnd;
	
	private void Start() {
		buttonCloaseDialog.OnClickUp( () => {
			dialogThis.CloseDialog();
		} );

		mbrKizunaList = HpKizunaList.Instantiate(
			gameObjectKizunaListParent.transform,
			HpScreenWorkGroup.LoadKizunaModelsByLocal().GetKizunaSets()
		);

		dialogThis.SetOnPopUpEnd(
			() => {
				// ポップアップ後にリセット, その後以降ブロック
				mbrKizunaList.ResetScrollPosition();
				// After one last reset at pop-up end, this flag stops Update's per-frame resets.
				mbrIsPopUpEnd = true;
			}
		);
	}

	private void Update() {
		if( !mbrIsPopUpEnd ) {
			// リストの座標バグ治す
			mbrKizunaList.ResetScrollPosition();
		}
	}
}
