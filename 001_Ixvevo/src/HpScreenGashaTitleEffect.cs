/*
 * Plays either the title clip or the idol-search loop on one Animation component and reports its
 * end through a stored callback. A start method sets the clip and the flags, and PlayAnimation
 * activates the object. Update then polls isPlaying each frame until it stops, and FinishAnimation
 * hides the object, clears both flags and invokes the callback. FinishIdolSearchAnimation ends the
 * clip early through the same path.
 */
using UnityEngine;
using System;
using DG.Tweening;

/// <summary>
/// hp screen gasha title effect.
/// </summary>
public class HpScreenGashaTitleEffect : MonoBehaviour
{
	public Animation thisAnimation;             // オブジェクトに対するアニメーション参照
	public AnimationClip titleAnimClip;         // タイトルのアニメーションクリップ
	public AnimationClip searchLoopAnimClip;    // アイドルサーチのアニメーションクリップ
	public GameObject[] titlePrefabs;           // タイトル表示に必要なオブジェクトの配列
	public UnityEngine.UI.Image background;     // タイトル背景

	private Action mbrAnimationEndCallBack;     // アニメーション終了後に使用するコールバック
	bool mbrIsPlayingIdolSearchAnimation;       // アイドルサーチ再生中フラグ(タイトルアニメーションも含む)
	private bool mbrIsPlayingAnimation;         // アニメーション再生中フラグ

	void Start()
	{
		background.sprite = HpScreenGashaCommonUI.I.GetEffectBackground();
	}

	// Update is called once per frame
	void Update()
	{
		if (mbrIsPlayingAnimation == false)
		{
			// 再生中でない場合は以下の処理を実行しない
			return;
		}

		if (!thisAnimation.isPlaying)
		{
			FinishAnimation();
		}
	}

	/// <summary>
	/// タイトルアニメーション開始
	/// </summary>
	/// <param name="endCallBack">アニメーション終了後のコールバック</param>
	public void StartTitleAnimation(Action endCallBack, bool isSkip = false)
	{
		// Skipping hides every title object and calls endCallBack at once, without storing it or
		// touching the animation flags.
		if (isSkip)
		{
			for (int i = 0; i < titlePrefabs.Length; i++)
			{
				titlePrefabs[i].SetActive(false);
			}

			endCallBack();
			return;
		}

		mbrAnimationEndCallBack = endCallBack;
		thisAnimation.clip = titleAnimClip;
		mbrIsPlayingIdolSearchAnimation = true;
		PlayAnimation();
	}

	/// <summary>
	/// アイドルサーチアニメーション開始
	/// </summary>
	/// <param name="endCallBack">アニメーション終了後のコールバック</param>
	public void StartIdolSearchAnimation(Action endCallBack)
	{
		mbrAnimationEndCallBack = endCallBack;
		thisAnimation.clip = searchLoopAnimClip;
		mbrIsPlayingIdolSearchAnimation = true;
		PlayAnimation();
	}

	/// <summary>
	/// アイドルサーチのアニメーションを終了させる
	/// </summary>
	public void FinishIdolSearchAnimation()
	{
		// Both start methods set this flag, so this also ends a title clip. After FinishAnimation
		// has run the flag is false, and further calls do nothing.
		if (mbrIsPlayingIdolSearchAnimation)
		{
			FinishAnimation();
		}
	}

	/// <summary>
	/// アニメーション再生
	/// </summary>
	void PlayAnimation()
	{
		// アニメーションさせるオブジェクトを初期化
		thisAnimation.gameObject.SetActive(true);
		mbrIsPlayingAnimation = true;
		thisAnimation.Play();
	}

	/// <summary>
	/// アニメーション終了処理
	/// </summary>
	void FinishAnimation()
	{
		// 後処理
		mbrIsPlayingIdolSearchAnimation = false;
		thisAnimation.gameObject.SetActive(false);
		mbrIsPlayingAnimation = false;

		// The callback stays stored after use, but mbrIsPlayingAnimation is already false, so
		// Update does not invoke it a second time.
		if (mbrAnimationEndCallBack != null)
		{
			mbrAnimationEndCallBack();
		}
	}
}
