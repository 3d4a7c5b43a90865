/*
 * Shows one character either as a standing sprite (with a shadow copy and a catch-copy image) or
 * as a chibi character model, and ChangeIdolViewMode switches between the two. Initialize wires
 * the button callbacks and sets the starting mode. SetIdol swaps the sprites, destroys any loaded
 * chibi and records the new character id. SetIdolChibiChara loads a chibi asynchronously under
 * chibiCharaTempParent. The flags mbrIsLoadingChibiChara and mbrIsCharaChangedOnLoading are shared
 * between SetIdol and the load callback, so that a result arriving for a character that is no
 * longer current can be dropped.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenIdolFileIdolView : MonoBehaviour {
	/// <summary>
	/// Each enum value is also the index of the matching entry in changeIdolViewModeButtons,
	/// changeIdolViewModeTexts and changeIdolViewModeTextOutlines. MAX gives the mode count, which
	/// is 2.
	/// </summary>
	public enum eIDOL_VIEW_MODE {
		IMAGE,
		CHIBICHARA,
		MAX
	}

	[HeaderAttribute("Images")]
	[SerializeField]
	private Image idolImage;
	[SerializeField]
	private Image idolShadowImage;
	[SerializeField]
	private Image catchCopyImage;

	[HeaderAttribute("ChibiChara")]
	[SerializeField]
	private GameObject chibiCharaParent;
	[SerializeField]
	private GameObject chibiCharaTempParent;
	[SerializeField]
	private eCHIBICHARA_ANIM[] chibiCharaAnimTypes;
	private HpChibiChara mbrChibiChara;
	private int mbrChibiCharaAnimIndex;

	[HeaderAttribute("Text")]
	[SerializeField]
	private Text idolCommentText;
	[SerializeField]
	private Text[] changeIdolViewModeTexts;
	[HeaderAttribute("Color")]
	[SerializeField]
	private Color buttonTextColorDark = Color.black;
	[SerializeField]
	private Color buttonTextColorLight = Color.white;

	[HeaderAttribute("Outline")]
	[SerializeField]
	private Outline[] changeIdolViewModeTextOutlines;

	[SerializeField]
	[HeaderAttribute("Button")]
	private HpButtonEX playVoiceButton;
	[SerializeField]
	private HpButtonEX[] changeIdolViewModeButtons;
	[SerializeField]
	private HpButtonEX changeChibiCharaAnimButton;

	[SerializeField]
	[HeaderAttribute("GameObject")]
	private GameObject idolSerif;

	/// <summary>
	/// Starting at MAX means the first ChangeIdolViewMode call, with either IMAGE or CHIBICHARA,
	/// always gets past the equality check.
	/// </summary>
	private eIDOL_VIEW_MODE mbrCurrentViewMode = eIDOL_VIEW_MODE.MAX;

	private long mbrCurrentCharaId;
	private bool mbrIsLoadingChibiChara;
	private bool mbrIsCharaChangedOnLoading;

	#region pulbic

	public void Initialize(eIDOL_VIEW_MODE eViewMode, HpScreenIdolFileIdolViewButtonActionPayload pActions) {
		NullCheck();
		// The play voice button runs the updateComment callback.
		playVoiceButton.OnClickUp(pActions.updateComment);
		changeIdolViewModeButtons[(int)eIDOL_VIEW_MODE.IMAGE].OnClickUp (pActions.showIdolImage);
		changeIdolViewModeButtons[(int)eIDOL_VIEW_MODE.CHIBICHARA].OnClickUp (pActions.showIdolChibiChara);
		changeChibiCharaAnimButton.OnClickUp (pActions.chibiCharaAnimChange);
		ChangeIdolViewMode(eViewMode);
		HideIodlSerif ();
		HideIdolViewChangeButtons ();
	}

	public void SetIdol (HpMasterCharacter pCharacter) {
		// The same sprite goes to both the idol image and its shadow. Each image is resized to the
		// sprite's native size and then activated.
		pCharacter.GetSpriteStanding(delegate(Sprite pSprite) {
			if (idolImage != null) {
				idolImage.sprite = pSprite;
				idolImage.SetNativeSize();
				idolImage.gameObject.SetActive(true);
			}

			if (idolShadowImage != null) {
				idolShadowImage.sprite = pSprite;
				idolShadowImage.SetNativeSize();
				idolShadowImage.gameObject.SetActive(true);
			}
		}, false);

		pCharacter.GetSpriteCatchCopy (delegate(Sprite pSprite) {
			if (catchCopyImage != null) {
				catchCopyImage.sprite = pSprite;
				catchCopyImage.SetNativeSize();
				catchCopyImage.gameObject.SetActive(true);
			}
		}, false);

		// The old chibi is destroyed, so mbrChibiChara is null and the next SetIdolChibiChara call
		// loads again.
		UnloadChibiChara();
		// Example: a load is running for id 5 and SetIdol is called with id 7, so the flag becomes
		// true. If SetIdol is called with id 5 instead, the flag becomes false.
		mbrIsCharaChangedOnLoading = mbrIsLoadingChibiChara && (mbrCurrentCharaId != pCharacter.keyId);
		mbrIsLoadingChibiChara = false;
		mbrCurrentCharaId = pCharacter.keyId;
	}

	public void ChangeIdolViewMode(eIDOL_VIEW_MODE eViewMode) {
		if (mbrCurrentViewMode == eViewMode) {
			return;
		}

		switch (eViewMode) {
		case eIDOL_VIEW_MODE.IMAGE:
			ShowIdolImage ();
			HideIdolChibiChara ();
			break;
		case eIDOL_VIEW_MODE.CHIBICHARA:
			HideIdolImage ();
			ShowIdolChibiChara ();
			break;
		default:
			return;
		}

		ChangeViewModeButtonState (eViewMode);
		mbrCurrentViewMode = eViewMode;
	}

	public void SetIdolChibiChara(HpMasterCharacter pCharacter) {
		var uiService = HpServiceLocator.GetOrCreateInstance().pUIService;

		bool bLoadChibiCharaFlg = (mbrChibiChara == null);
		// No load starts when a chibi is already held. No load starts when one is already running
		// for a character that has not changed since.
		if (mbrIsLoadingChibiChara && (mbrIsCharaChangedOnLoading == false)) {
			bLoadChibiCharaFlg = false;
		}

		if (bLoadChibiCharaFlg == false) {
			return;
		}
		long lCharaId = pCharacter.keyId;
		mbrIsLoadingChibiChara = true;
		uiService.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
		HpChibiChara.Load (chibiCharaTempParent, pCharacter, delegate(HpChibiChara pObj) {
			// ローディング中にキャラが変わってた場合は破棄する
			if (mbrIsCharaChangedOnLoading && (lCharaId != mbrCurrentCharaId)) {
				uiService.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
				Destroy(pObj);
				return;
			}
			uiService.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
			mbrIsCharaChangedOnLoading = false;
			mbrIsLoadingChibiChara = false;
			mbrChibiChara = pObj;

			// The mode may have changed while loading. Also, the ShowIdolChibiChara call made from
			// ChangeIdolViewMode did nothing while mbrChibiChara was null, so the current mode is
			// applied here.
			if (mbrCurrentViewMode == eIDOL_VIEW_MODE.CHIBICHARA) {
				ShowIdolChibiChara();
			} else {
				HideIdolChibiChara();
			}
		}, true, true);
	}

	public void PlayDefaultChibiCharaAnim() {
		PlayChibiCharaAnim (0);
	}

	public void PlayNextChibiCharaAnim() {
		PlayChibiCharaAnim (mbrChibiCharaAnimIndex + 1);
	}

	public void PlayChibiCharaAnim(int sAnimIndex) {
		if (mbrChibiChara != null) {
			// The index wraps. With 3 types, index 2 plus 1 gives 0. chibiCharaAnimTypes must not
			// be empty, because a modulo by zero throws.
			mbrChibiCharaAnimIndex = sAnimIndex % chibiCharaAnimTypes.Length;
			mbrChibiChara.Stop(true);
			// Play runs one frame after Stop. The delegate reads mbrChibiCharaAnimIndex when it
			// runs, so the last index set before that frame is the one played.
			HpWait.WaitFrame(1, delegate() {
				mbrChibiChara.Play (chibiCharaAnimTypes [mbrChibiCharaAnimIndex], null, WrapMode.Loop);
			});
		}
	}

	public void SetIdolComment(string pComment) {
		idolCommentText.text = pComment;
	}

	/// <summary>
	/// カテゴリートップ表示時タブに立ち絵の説明情報を表示する
	/// </summary>
	public void ShowCatchCopy() {
		catchCopyImage.gameObject.SetActive (true);
	}

	/// <summary>
	/// カテゴリートップ表示時タブに立ち絵の説明情報を表示を見えなくする
	/// </summary>
	public void HideCatchCopy() {
		catchCopyImage.gameObject.SetActive (false);
	}

	/// <summary>
	/// 再生ボタンを押せるようにする
	/// </summary>
	public void EnalbePlayVoiceButton() {
		playVoiceButton.enabled = true;
	}

	/// <summary>
	/// 再生ボタンを押せないようにする
	/// </summary>
	public void DisablePlayVoiceButton() {
		playVoiceButton.enabled = false;
	}

	/// <summary>
	/// Idolのセリフを表示する
	/// </summary>
	public void ShowIdolSerif() {
		idolSerif.SetActive(true);
	}

	/// <summary>
	/// Idolのセリフを非表示にする
	/// </summary>
	public void HideIodlSerif() {
		idolSerif.SetActive (false);
	}
	#endregion

	/// <summary>
	/// Idolのカテゴリートップ表示時以外の画像/ちび化切り替えボタンを表示する
	/// </summary>
	public void ShowIdolViewChangeButtons() {
		// Loops over both modes, so the button array must hold at least two entries.
		for (int i = 0; i < (int)eIDOL_VIEW_MODE.MAX; ++i) {
			changeIdolViewModeButtons [i].gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Idolのカテゴリートップ表示時以外の画像/ちび化切り替えボタンを非表示にする
	/// </summary>
	public void HideIdolViewChangeButtons() {
		for (int i = 0; i < (int)eIDOL_VIEW_MODE.MAX; ++i) {
			changeIdolViewModeButtons [i].gameObject.SetActive (false);
		}
	}
	#region private

	private void NullCheck() {
	}

	/// <summary>
	/// 選択中の画像/ちび化切り替えボタンの状態を変更し「選択中」を表示する
	/// </summary>
	private void ChangeViewModeButtonState(eIDOL_VIEW_MODE eMode) {
		for (int i = 0; i < (int)eIDOL_VIEW_MODE.MAX; ++i) {
			// The selected button gets light text with a dark outline. The other button gets the
			// reverse.
			bool bIsSelected = ((int)eMode == i);
			changeIdolViewModeButtons [i].SwitchToggle (bIsSelected);
			if (bIsSelected) {
				changeIdolViewModeTexts [i].color = buttonTextColorLight;
				changeIdolViewModeTextOutlines [i].effectColor = buttonTextColorDark;
			} else {
				changeIdolViewModeTexts [i].color = buttonTextColorDark;
				changeIdolViewModeTextOutlines [i].effectColor = buttonTextColorLight;
			}
		}
	}

	/// <summary>
	/// 画像を表示する
	/// </summary>
	private void ShowIdolImage() {
		idolImage.gameObject.SetActive (true);
		idolShadowImage.gameObject.SetActive (true);
	}

	/// <summary>
	/// 画像を非表示にする
	/// </summary>
	private void HideIdolImage() {
		idolImage.gameObject.SetActive (false);
		idolShadowImage.gameObject.SetActive (false);
	}

	/// <summary>
	/// ちびキャラを表示する
	/// </summary>
	private void ShowIdolChibiChara() {
		if (mbrChibiChara != null) {
			mbrChibiChara.gameObject.SetActive(true);
			PlayDefaultChibiCharaAnim();
			HpWait.WaitFrame(3, delegate () {
				// The `this != null` check uses Unity's destroyed-object comparison, so nothing is
				// touched if the view was destroyed during the three frames.
				if (this != null && gameObject != null) {
					// バトル前に非アクティブに遷移しているとボタンがGameObject参照エラーになるので、ここで表示
					changeChibiCharaAnimButton.gameObject.SetActive(true);
					// チビキャラのParent設定(遅延再生中に情報画面離脱すると参照落ちするため、この段階でParent設定)
					mbrChibiChara.gameObject.transform.SetParent(chibiCharaParent.transform, false);
				}
			});
		}
	}

	/// <summary>
	/// ちびキャラを非表示にする
	/// </summary>
	private void HideIdolChibiChara() {
		if (mbrChibiChara != null) {
			// Moving the chibi back under the temp parent undoes the reparenting done three frames
			// after it was shown.
			mbrChibiChara.gameObject.transform.SetParent(chibiCharaTempParent.transform, false);
			mbrChibiChara.Stop (true);
			mbrChibiChara.gameObject.SetActive (false);
		}

		// The anim button is hidden even when no chibi is loaded.
		changeChibiCharaAnimButton.gameObject.SetActive (false);
	}

	/// <summary>
	/// ちびキャラを破棄する
	/// </summary>
	void UnloadChibiChara() {
		if (mbrChibiChara != null) {
			// Hiding first returns the chibi to the temp parent and stops it before its game
			// object is destroyed.
			HideIdolChibiChara();
			Destroy (mbrChibiChara.gameObject);
			mbrChibiChara = null;
		}
	}
	#endregion
}
