/*
 * Coordinates the two-stage costume-change sequence for a card. PlayChangeEffect shows the skip
 * button, creates both stage objects from prefabs on first use, stores the card and change set,
 * and starts the before stage. When that stage completes, it is hidden and the after stage plays
 * with the audience sound the before stage reported, starting 0.12 seconds in if a skip was
 * requested. The after stage's completion only sets a flag: the sequence ends on the next
 * skip-button press, which hides the button, destroys both stage objects and calls the caller's
 * callback.
 */
using UnityEngine;

/// <summary>
/// Data passed through both stages: the before and after card sprites and the word spoken in the
/// before stage.
/// </summary>
public class HpSpLessonCardChangeSet
{
	public Sprite changeBeforeCard = null;
	public Sprite changeAfterCard = null;
	public HpMasterWords changeWord = null;
}

public class HpScreenSpecialLessonChangeEffect
	: MonoBehaviour
{
	private const float c_DEFAULT_AFTER_EFFECT_START_TIME = 0.0f;
	/// <summary>
	/// Start offset, in seconds, for the after animation once the before stage has been skipped.
	/// </summary>
	private const float c_SKIPPED_AFTER_EFFECT_START_TIME = 0.12f;

	// ==================================================
	// Public Method(Unity)
	// ==================================================

	[Header("Change Effects Prefab")]
	[SerializeField]
	public HpScreenSpecialLessonChangeBeforeEffect changeBeforeEffectPrefab;
	[SerializeField]
	public HpScreenSpecialLessonChangeAfterEffect changeAfterEffectPrefab;

	[Header("Skip Button")]
	[SerializeField]
	public HpButtonEX skipButton;

	private HpScreenSpecialLessonChangeBeforeEffect mbrChangeBeforeEffect;
	private HpScreenSpecialLessonChangeAfterEffect mbrChangeAfterEffect;

	private HpUserCard mbrTargetCard;
	private HpSpLessonCardChangeSet mbrChangeSet;

	/// <summary>
	/// Set by a skip press; chooses the after animation's start time in CbEndChangeBeforeEffect.
	/// </summary>
	private bool mbrSkipEffect = false;
	/// <summary>
	/// While false, the skip button requests a skip; once true, it closes the whole sequence.
	/// </summary>
	private bool mbrEndChangeAfterEffect = false;

	private HpAudioSource mbrAudienceSe;

	private System.Action mbrEffectCompleted;

	// ==================================================
	// Base Method(Unity)
	// ==================================================
	private void Start()
	{
		ErrorCheckObject();

		// The button stays hidden until PlayChangeEffect starts a sequence.
		skipButton.OnClickUp(CbPressSkipButton);
		skipButton.gameObject.SetActive(false);
	}

	// ==================================================
	// Public Method
	// ==================================================

	public void PlayChangeEffect(HpUserCard pTargetCard, HpSpLessonCardChangeSet pChangeSet, System.Action cbEffectCompleted)
	{
		// スキップボタンを有効にする
		skipButton.gameObject.SetActive(true);

		// Destroyed Unity objects compare equal to null, so a sequence closed by CbPressSkipButton
		// makes the next call create fresh stage objects.
		if (mbrChangeBeforeEffect == null || mbrChangeAfterEffect == null)
		{
			// エフェクトが無いので、作る
			GenerateChangeEffect();
		}

		mbrTargetCard = pTargetCard;
		mbrChangeSet = pChangeSet;
		mbrEffectCompleted = cbEffectCompleted;

		// Cleared so a skip press during the new sequence is not taken as the final close.
		mbrEndChangeAfterEffect = false;

		mbrChangeBeforeEffect.gameObject.SetActive(true);
		mbrChangeBeforeEffect.PlayEffect(pChangeSet.changeWord, CbEndChangeBeforeEffect, CbOnPlayedAudienceSeFromChangeBefore);
	}

	// ==================================================
	// private Method
	// ==================================================
	private void ErrorCheckObject()
	{
	}

	/// <summary>
	/// エフェクト生成
	/// </summary>
	private void GenerateChangeEffect()
	{
		// 着替え前
		mbrChangeBeforeEffect = Instantiate(changeBeforeEffectPrefab);
		// Parents the instance here, then resets its local position and scale so it sits at this
		// object's origin at unit size.
		mbrChangeBeforeEffect.transform.SetParent(transform);
		mbrChangeBeforeEffect.transform.localPosition = Vector3.zero;
		mbrChangeBeforeEffect.transform.localScale = Vector3.one;
		// Hidden until its stage plays; the skip logic reads activeSelf to tell which stage is
		// running.
		mbrChangeBeforeEffect.gameObject.SetActive(false);

		// 着替え後
		mbrChangeAfterEffect = Instantiate(changeAfterEffectPrefab);
		mbrChangeAfterEffect.transform.SetParent(transform);
		mbrChangeAfterEffect.transform.localPosition = Vector3.zero;
		mbrChangeAfterEffect.transform.localScale = Vector3.one;
		mbrChangeAfterEffect.gameObject.SetActive(false);
	}

	private void CbEndChangeBeforeEffect()
	{
		// Deactivating the before stage also stops its Update, so its completion callback fires
		// only once.
		mbrChangeBeforeEffect.gameObject.SetActive(false);

		mbrChangeAfterEffect.gameObject.SetActive(true);

		// For example, after a skip the after animation starts at 0.12 seconds instead of 0.
		float fAnimStartTime = c_DEFAULT_AFTER_EFFECT_START_TIME;
		if (mbrSkipEffect)
		{
			fAnimStartTime = c_SKIPPED_AFTER_EFFECT_START_TIME;
		}
		
		mbrChangeAfterEffect.PlayEffect(mbrTargetCard, mbrChangeSet, mbrAudienceSe, CbEndChangeAfterEffect, fAnimStartTime);
	}

	private void CbOnPlayedAudienceSeFromChangeBefore(HpAudioSource pAudienceSe)
	{
		this.mbrAudienceSe = pAudienceSe;
	}

	/// <summary>
	/// 着替えエフェクト終了
	/// </summary>
	private void CbEndChangeAfterEffect()
	{
		mbrEndChangeAfterEffect = true;
	}

	private void CbPressSkipButton()
	{
		// The after stage has finished, so this press closes the sequence.
		if (mbrEndChangeAfterEffect)
		{
			// アニメ終了後
			skipButton.gameObject.SetActive(false);

			Destroy(mbrChangeBeforeEffect.gameObject);
			Destroy(mbrChangeAfterEffect.gameObject);

			mbrEffectCompleted();
		}
		else
		{
			// Skipping is ignored during the tutorial.
			if (HpTutorialManager.IsInTutorial())
			{
				return;
			}

			// A skip is accepted only when the before stage has reached its skippable point and
			// the after stage is not yet active. For example, an active before stage that is not
			// yet skippable ignores the press, and so does any press while the after stage plays.
			bool isPlayingBeforeEffect = mbrChangeBeforeEffect.gameObject.activeSelf && (!mbrChangeBeforeEffect.IsSkippable());
			bool isPlayingAfterEffect = mbrChangeAfterEffect.gameObject.activeSelf;

			if (isPlayingBeforeEffect || isPlayingAfterEffect)
			{
				return;
			}

			// Skipping makes the before stage complete on its next Update, which starts the after
			// stage at the skipped start time.
			mbrSkipEffect = true;
			mbrChangeBeforeEffect.SkipEffect();
		}
	}
}
