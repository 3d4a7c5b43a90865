/*
 * Plays the first stage of the costume-change sequence: shows the change line, loads the stairs
 * background and plays the cut-in and change-before animations together. The end of the animation
 * does not complete the stage on its own; it only sets a flag. Update then calls the completion
 * callback once the flag is set and no change voice is still playing. CbDisplaySerif starts that
 * voice, CbArrivalSkippableAnim marks the stage as skippable, and CbPlayAudienceSe starts the
 * audience sound and passes it to the owner. SkipEffect stops the voice and sets the flag at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HpScreenSpecialLessonChangeBeforeEffect
	: MonoBehaviour
{
	private const float c__FADE_IN_TIME = 0.5f;

	// ==================================================
	// Public Method(Unity)
	// ==================================================

	[SerializeField]
	public HpUnityAnimation changeCutInEffect;
	[SerializeField]
	public HpUnityAnimation changeBeforeEffect;
	[SerializeField]
	public Text changeBeforeText;
	[SerializeField]
	public Image backgroundStairs;

	[Header("Audience SE FadeTime")]
	[SerializeField]
	public float audienceSeFadeInTime = c__FADE_IN_TIME;

	/// <summary>
	/// Set by the animation end or by SkipEffect; together with the voice state it decides when
	/// Update reports completion.
	/// </summary>
	private bool mbrIsEffectAnimEnd = false;
	private System.Action<HpAudioSource> mbrOnPlayedAudienceSe;
	private System.Action mbrEffectCompleted;
	private bool mbrIsSkippable = false;
	private HpMasterWords mbrChangeWord;
	private HpAudioSource mbrChangeVoice;

	// ==================================================
	// Static Method
	// ==================================================
	static private int s_ONE_LINE_TEXT_NUM = 25;

	// ==================================================
	// Base Method(Unity)
	// ==================================================

	private void Start()
	{
		ErrorCheckObject();
	}

	void Update()
	{
		// Fires on every frame while true, so the owner must deactivate this object in the
		// callback, as the change effect does, to get a single call.
		if (mbrIsEffectAnimEnd && !IsPlayingVoice())
		{
			mbrEffectCompleted();
		}
	}

	// ==================================================
	// Public Method
	// ==================================================

	public void PlayEffect(HpMasterWords pChangeWord, System.Action cbCompleted, System.Action<HpAudioSource> cbOnPlayedAudienceSe)
	{
		// Resets state so a replayed stage starts unskippable and not yet finished.
		mbrIsSkippable = false;
		mbrIsEffectAnimEnd = false;
		mbrChangeWord = pChangeWord;
		mbrOnPlayedAudienceSe = cbOnPlayedAudienceSe;
		mbrEffectCompleted = cbCompleted;

		// Passes the per-line character count of 25 to the word's text lookup.
		changeBeforeText.text = mbrChangeWord.GetText(s_ONE_LINE_TEXT_NUM);

		HpSpriteManager.RequestSprites(new List<string>() { "SPLesson/BG_stairs.png" },
			(List<Sprite> sprites) =>
			{
				backgroundStairs.sprite = sprites[0];
			}, "HpScreenSpecialLesson", string.Empty, true, SpriteMeshType.FullRect, TextureWrapMode.Clamp);

		changeCutInEffect.Reset();
		changeCutInEffect.Play();

		changeBeforeEffect.Reset();
		changeBeforeEffect.Play
		(
			() =>
			{
				mbrIsEffectAnimEnd = true;
				// Stops the animation at its end so it does not keep running while Update waits
				// for the voice.
				changeBeforeEffect.Stop();
			}
		);
	}

	/// <summary>
	/// 有効なスキップボタンか
	/// </summary>
	/// <returns>有効な時にtrue</returns>
	public bool IsSkippable()
	{
		return mbrIsSkippable;
	}

	/// <summary>
	/// エフェクトスキップ
	/// </summary>
	public void SkipEffect()
	{
		// Stopping and clearing the voice makes IsPlayingVoice false, so the next Update completes
		// the stage.
		if (mbrChangeVoice != null)
		{
			mbrChangeVoice.Stop();
			mbrChangeVoice = null;
		}

		mbrIsEffectAnimEnd = true;
	}

	private void ErrorCheckObject()
	{
	}

	/// <summary>
	/// With no voice started yet, playback counts as finished, so a skip or an animation end before
	/// the line is spoken completes at once.
	/// </summary>
	private bool IsPlayingVoice()
	{
		if (mbrChangeVoice == null)
		{
			return false;
		}

		return
		(
			!mbrChangeVoice.IsPlayEndVoice()
		);
	}

	private void CbDisplaySerif()
	{
		mbrChangeVoice = HpUIAudioPlayer.PlayVoice(mbrChangeWord.fileName, mbrChangeWord.cueName);
	}

	public void CbArrivalSkippableAnim()
	{
		mbrIsSkippable = true;
	}

	public void CbPlayAudienceSe()
	{
		var se = HpUIAudioPlayer.PlayAnimationSe(
				HpAcbManager.eANIMATION_SE_CUE_ID.SE_ANI_CHANGE_05_A,
				true,
				false,
				audienceSeFadeInTime,
				HpAnimPlayer.eEASETYPE.EASE_IN
				);

		// Hands the new sound to the owner, which passes it to the second stage so it can be
		// stopped there; the callback must be set by PlayEffect first.
		mbrOnPlayedAudienceSe(se);
	}
}
