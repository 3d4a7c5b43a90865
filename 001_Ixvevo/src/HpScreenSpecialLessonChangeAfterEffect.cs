/*
 * Plays the second stage of a card's costume-change sequence. PlayEffect keeps the audience sound
 * handed over from the first stage and fills in the name, flavor text, character and background
 * images for the target card. It then rewinds the "change_2" animation and plays it from the given
 * start time. When the animation finishes, it starts the training-menu BGM with a fade-in and then
 * calls the caller's completion callback. CbSwitchAudienceSe stops the kept audience sound and
 * plays a different animation sound effect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HpScreenSpecialLessonChangeAfterEffect
	: MonoBehaviour
{
	private const string c_ANIM_NAME = "change_2";
	private const int c_ELEMENT_COUNT = 3;

	// ==================================================
	// Public Method(Unity)
	// ==================================================

	[SerializeField]
	public HpUnityAnimation changeAfterEffect;
	[SerializeField]
	public RectTransform rarityIconParent;
	[SerializeField]
	public Image changeBeforeCharaImage;
	[SerializeField]
	public Image changeAfterCharaImage;
	[SerializeField]
	public Image changeBeforeBgImage;
	[SerializeField]
	public Image changeAfterBgImage;
	[SerializeField]
	public Image backgroundStairs;
	[SerializeField]
	public Text idolNameText;
	[SerializeField]
	public Text flavorText;

	[Header("BGM FadeIn Time")]
	[SerializeField]
	public float bgmFadeInTime = 0.5f;

	/// <summary>
	/// Audience sound from the first stage, stored so CbSwitchAudienceSe can stop it. It may be
	/// null, in which case only the new sound effect plays.
	/// </summary>
	private HpAudioSource mbrBeforeAudienceSe;

	// ==================================================
	// Base Method(Unity)
	// ==================================================
	void Start()
	{
		ErrorCheckObject();
	}

	// ==================================================
	// Public Method
	// ==================================================

	public void PlayEffect(HpUserCard pTargetCard, HpSpLessonCardChangeSet pChangeSet, HpAudioSource pAudienceSe, System.Action cbCompleted, float fAnimStartTime = 0.0f)
	{
		mbrBeforeAudienceSe = pAudienceSe;

		UpdateEffectUi(pTargetCard, pChangeSet);

		changeAfterEffect.Reset();
		// Setting the clip time after Reset lets the caller start part-way into the animation, for
		// example 0.12 seconds when the first stage was skipped.
		changeAfterEffect.objAnim[c_ANIM_NAME].time = fAnimStartTime;
		changeAfterEffect.Play
		(
			() =>
			{
				// bgmFadeInTime is read here, when the animation ends, so an Inspector change made
				// during playback still applies.
				float bgmFadeTime = bgmFadeInTime;

				HpUIAudioPlayer.PlayBgmAfterLoading
				(
					  HpUIAudioPlayer.eBGM_TYPE.BGM,
					  gameObject.name,
					  HpAcbManager.eBGM_CUE_ID.BGM0008_TRAININGMENU,
					  true,
					  0,
					  bgmFadeTime
				);

				// Runs after the BGM request, so the caller's next step starts with the music
				// already queued; cbCompleted must not be null.
				cbCompleted();
			}
		);
	}

	private void ErrorCheckObject()
	{
	}

	/// <summary>
	/// エフェクトUI更新
	/// </summary>
	/// <param name="pTargetCatd">育成するカード</param>
	private void UpdateEffectUi(HpUserCard pTargetCatd, HpSpLessonCardChangeSet pChangeSet)
	{
		HpMasterCard targetMasterCard = pTargetCatd.GetMasterCard();

		// Takes the second entry of the split name, so the card's name must split into at least
		// two parts.
		idolNameText.text = targetMasterCard.GetSplitNames(true)[1];

		HpMasterCardCostume cardCostume = HpDef.GetCardCostumeFromMasterCard(targetMasterCard, HpDef.eCHANGE_STATE.CHANGE);
		flavorText.text = cardCostume.flavorText;

		// Rarity below 2 shows separate character images over generated card backgrounds; a rarity
		// of 1 takes this path, while 2 or more puts the change sprites straight into the
		// background images.
		bool isRarityCard = targetMasterCard.rarity < 2;
		changeBeforeCharaImage.gameObject.SetActive(isRarityCard);
		changeAfterCharaImage.gameObject.SetActive(isRarityCard);
		if (isRarityCard)
		{
			// The plain background images are turned off because the HpCommonCardBg objects loaded
			// under their transforms supply the background, with false for the before side and
			// true for the after side.
			changeBeforeBgImage.enabled = false;
			changeAfterBgImage.enabled = false;

			HpCommonCardBg.Load(changeBeforeBgImage.transform)
				.SetBg(targetMasterCard, false);
			HpCommonCardBg.Load(changeAfterBgImage.transform)
				.SetBg(targetMasterCard, true);

			changeBeforeCharaImage.sprite = pChangeSet.changeBeforeCard;
			// Resizes each image to its sprite's pixel size, because the before and after sprites
			// can differ in size.
			changeBeforeCharaImage.SetNativeSize();

			changeAfterCharaImage.sprite = pChangeSet.changeAfterCard;
			changeAfterCharaImage.SetNativeSize();
		}
		else
		{
			changeBeforeBgImage.sprite = pChangeSet.changeBeforeCard;
			changeAfterBgImage.sprite = pChangeSet.changeAfterCard;
		}

		HpRarityIcon rarityIcon = HpRarityIcon.Load(rarityIconParent);
		rarityIcon.SetCardData(pTargetCatd);
		rarityIcon.SetNativeSize();

		// The stairs sprite arrives through a callback, so it may appear after the animation has
		// already started.
		HpSpriteManager.RequestSprites(new List<string>() { "SPLesson/BG_stairs.png" },
			(List<Sprite> sprites) =>
			{
				backgroundStairs.sprite = sprites[0];
			}, "HpScreenSpecialLesson", string.Empty, true, SpriteMeshType.FullRect, TextureWrapMode.Clamp);
	}

	public void CbSwitchAudienceSe()
	{
		// Stopping is skipped when no audience sound was handed over, but the new sound effect
		// still plays.
		if (mbrBeforeAudienceSe != null)
		{
			mbrBeforeAudienceSe.Stop();
		}

		HpUIAudioPlayer.PlayAnimationSe(
			  HpAcbManager.eANIMATION_SE_CUE_ID.SE_ANI_CHANGE_05_B
		);
	}
}
