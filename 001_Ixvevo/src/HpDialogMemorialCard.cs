/*
 * Shows a memorial card dialog: the card art is fetched while the loading screen is up, then the
 * card opens with an animation and can be flipped between front and back, and each side may play
 * its own voice line. The caller must store the response through SetInputParameter before the
 * dialog wakes, because the loading callback registered in Awake reads that static field.
 * cbLoading counts the image requests it starts, and UpdateLoadingProgress ends loading once that
 * many sprites have arrived. Update watches the playing voice so the voice button is enabled again
 * when playback ends, and OnDestroy stops and unloads the voice and unloads the card images.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HpDialogMemorialCard : MonoBehaviour
{
	public HpDialog thisDialog;

	public Image memorialCardFront;

	public Image memorialCardBack;

	public HpButtonEX switchButton;

	public HpButtonEX voiceButton;

	public HpButtonEX closeButton;

	public Text comment;

	public Text producerName;

	[Header("ANIMATION")]
	public Animation memorialCardAnimation;

	public string openAnimName;

	public string frontToBackAnimName;

	public string backToFrontAnimName;

	private HpMasterMemorialCard mbrMasterMemorialCard;

	private bool mbrHasBackImage;

	private bool mbrHasFrontVoice;

	private bool mbrHasBackVoice;

	/// <summary>
	/// Compared with mbrTotalDownloadCount in UpdateLoadingProgress; the total is the number of
	/// sprite requests started, which is 1, or 2 when there is a back image.
	/// </summary>
	private int mbrDownloadedCount;

	private int mbrTotalDownloadCount;

	private HpMasterWords mbrCurrentWord;

	private HpAudioSource mbrPlayingVoiceSource;

	/// <summary>
	/// Starts true because Start opens the card front-up; TurnOverCard flips it, and
	/// PlayMemorialVoice uses it to choose the front or the back word.
	/// </summary>
	private bool mbrIsCardFront = true;

    /// <summary>
    /// Static, so it holds only the card passed in most recently, and every new instance reads that
    /// same value.
    /// </summary>
    private static HpResponseMemorialCard s_MEMORIAL_CARD = null;

	private void Awake()
	{
		HpLoadingManager.SetLoadingProcessOnAwake((Action)cbLoading, true);
	}

	private void OnDestroy()
	{
		// A word is set only once a voice has been requested, so with no voice played there is
		// nothing to stop or unload.
		if (mbrCurrentWord != null) {
			StopVoice();
			HpUIAudioPlayer.UnloadVoice(mbrCurrentWord.fileName);
		}
		mbrMasterMemorialCard.UnloadCardImage();
	}

	private void Start()
	{
		ErrorCheck();
		RegisterButtonAction();
		DisplayCommentToCard();
		switchButton.gameObject.SetActive(mbrHasBackImage);
		// Sets the toggle to the front state, matching the initial value of mbrIsCardFront.
		switchButton.SwitchToggle(true);
		voiceButton.gameObject.SetActive(mbrHasFrontVoice);
		memorialCardAnimation.Play(openAnimName);
		HpScreenMemorialCardGroup.I.SetViewedMemorialCard((int)mbrMasterMemorialCard.keyId);
	}

	private void Update()
	{
		// Polls each frame only while a voice is playing; when it ends, the button is enabled
		// again so the line can be replayed.
		if (mbrPlayingVoiceSource == null) {
			return;
		}
		if (mbrPlayingVoiceSource.IsPlayEndVoice()) {
			mbrPlayingVoiceSource = null;
			SetVoiceButtonEnabled(true);
		}
	}

	public static void SetInputParameter(HpResponseMemorialCard pMemorialCard)
	{
        s_MEMORIAL_CARD = pMemorialCard;
	}

	private void cbLoading()
	{
		mbrMasterMemorialCard = s_MEMORIAL_CARD.GetMasterMemorialCard();
		mbrHasBackImage = !string.IsNullOrEmpty(mbrMasterMemorialCard.backImagePath);
		// A word id of 0 means that side has no voice, and the voice button is hidden for that
		// side.
		mbrHasFrontVoice = mbrMasterMemorialCard.frontWordId != 0;
		mbrHasBackVoice = mbrMasterMemorialCard.backWordId != 0;
		mbrTotalDownloadCount++;
		mbrMasterMemorialCard.RequestCardFront(delegate(Sprite pSprite)
		{
			// The sprite can arrive after the dialog is destroyed, so the Image is checked first;
			// the download still counts toward ending the loading.
			if (memorialCardFront != null) {
				memorialCardFront.sprite = pSprite;
				memorialCardFront.SetNativeSize();
			}
			UpdateLoadingProgress();
		});
		if (mbrHasBackImage) {
			mbrTotalDownloadCount++;
			mbrMasterMemorialCard.RequestCardBack(delegate(Sprite pSprite)
			{
				if (memorialCardBack != null) {
					memorialCardBack.sprite = pSprite;
					memorialCardBack.SetNativeSize();
				}
				UpdateLoadingProgress();
			});
		}
	}

	private void UpdateLoadingProgress()
	{
		mbrDownloadedCount++;
		// With a back image the total is 2: the first callback makes the count 1 and loading
		// continues, and the second makes it 2 and loading ends.
		if (mbrDownloadedCount >= mbrTotalDownloadCount) {
			HpLoadingManager.EndLoading();
		}
	}

	private void RegisterButtonAction()
	{
		closeButton.OnClickUp(thisDialog.CloseDialog);
		voiceButton.OnClickUp((Action)PlayMemorialVoice);
		switchButton.OnClickUp((Action)TurnOverCard);
	}

	private void DisplayCommentToCard()
	{
		string[] comments = s_MEMORIAL_CARD.comments;
		// Null or empty comments hide both the comment and the producer name.
		bool flag = comments != null && comments.Any();
		comment.gameObject.SetActive(flag);
		producerName.gameObject.SetActive(flag);
		if (flag) {
			producerName.transform.localPosition = new Vector2((float)mbrMasterMemorialCard.profileNamePositionRight, (float)mbrMasterMemorialCard.profileNamePositionTop);
			comment.transform.localPosition = new Vector2((float)mbrMasterMemorialCard.commentPositionRight, (float)mbrMasterMemorialCard.commentPositionTop);
			producerName.text = HpUserData.GetUserDataCommon().name;
			comment.text = CreateCommentText(comments);
		}
	}

	private string CreateCommentText(string[] pComments)
	{
		if (!pComments.Any()) {
			return string.Empty;
		}
		string text = pComments[0];
		// Joins the lines with the platform newline; for example, {"a", "b"} becomes "a", a
		// newline, then "b".
		for (int i = 1; i < pComments.Length; i++) {
			text = text + Environment.NewLine + pComments[i];
		}
		return text;
	}

	private void PlayMemorialVoice()
	{
		int pWordId = (!mbrIsCardFront) ? mbrMasterMemorialCard.backWordId : mbrMasterMemorialCard.frontWordId;
		PlayVoice(pWordId);
	}

	private void TurnOverCard()
	{
		// Without a back image the card never flips, and Start has hidden the switch button in
		// that case.
		if (mbrHasBackImage) {
			mbrIsCardFront = !mbrIsCardFront;
			SwitchMemorialCard(mbrIsCardFront);
		}
	}

	private void SwitchMemorialCard(bool bIsCardFront)
	{
		if (bIsCardFront) {
			memorialCardAnimation.Play(backToFrontAnimName);
			voiceButton.gameObject.SetActive(mbrHasFrontVoice);
			SetVoiceButtonEnabled(mbrHasFrontVoice);
		}
		else {
			memorialCardAnimation.Play(frontToBackAnimName);
			voiceButton.gameObject.SetActive(mbrHasBackVoice);
			SetVoiceButtonEnabled(mbrHasBackVoice);
		}
		// Stops any voice from the side being left; the button state set above shows whether the
		// new side has a voice.
		StopVoice();
		switchButton.SwitchToggle(bIsCardFront);
	}

	private void PlayVoice(int sMasterWordId)
	{
		HpMasterWords hpMasterWords = HpMasterManager.GetMasterData<HpMasterWords>()[sMasterWordId];
		if (mbrCurrentWord != null) {
			StopVoice();
			// The previous file is kept loaded when the new word uses the same file, because it is
			// still needed.
			if (!mbrCurrentWord.fileName.Equals(hpMasterWords.fileName)) {
				HpUIAudioPlayer.UnloadVoice(mbrCurrentWord.fileName);
			}
		}
		mbrCurrentWord = hpMasterWords;
		// The button stays disabled from the request until playback ends, and then Update enables
		// it again.
		SetVoiceButtonEnabled(false);
		HpUIAudioPlayer.RequestVoice(mbrCurrentWord.fileName, delegate
		{
			// The load can finish after the dialog is destroyed; Unity's overloaded null check
			// then skips the rest of the callback.
			if (this == null) {
				return;
			}
			// When another word was picked meanwhile, this stale load is dropped and its own file
			// is unloaded unless the current word shares it.
			if (sMasterWordId == mbrCurrentWord.keyId) {
				mbrPlayingVoiceSource = HpUIAudioPlayer.PlayVoice(mbrCurrentWord.fileName, mbrCurrentWord.cueName, false, 0L, 0f, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f);
			}
			else if (!hpMasterWords.fileName.Equals(mbrCurrentWord.fileName)) {
				HpUIAudioPlayer.UnloadVoice(hpMasterWords.fileName);
			}
		}, gameObject.name);
	}

	private void SetVoiceButtonEnabled(bool bActive)
	{
		voiceButton.enabled = bActive;
		voiceButton.SwitchToggle(bActive);
	}

	private void StopVoice()
	{
		HpUIAudioPlayer.StopVoice(0f, HpAnimPlayer.eEASETYPE.EASE_IN, 1f);
		mbrPlayingVoiceSource = null;
	}

	private void ErrorCheck()
	{
	}
}
