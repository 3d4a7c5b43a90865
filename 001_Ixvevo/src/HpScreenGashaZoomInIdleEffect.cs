using UnityEngine;
using System;
using DG.Tweening;

/// <summary>
/// hp screen gasha zoom in.
/// </summary>
public class HpScreenGashaZoomInIdleEffect : MonoBehaviour
{
	public Animation zoomInN;                       // Nジャスト乗算演出
	public Animation zoomInR;                       // Rジャスト乗算演出
	public Animation zoomInSR;                      // SRジャスト乗算演出
	public Animation zoomInSSR;                     // SSRジャスト乗算演出
	public UnityEngine.UI.Image[] backgrounds;      // ジャスト乗算演出背景イメージ
	public UnityEngine.UI.Image[] zoomInBackgrounds;// ジャスト乗算演出ズームインイメージ

	private Action mbrAnimationEndCallBack;         // アニメーション終了後の処理
	private Animation mbrPlayingAnimation;          // 再生中のアニメーション
	private GameObject mbrPlayingAnimationObject;   // 再生中のアニメーションが適用されているオブジェクト

	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		if (mbrPlayingAnimation == null)
		{
			// アニメーションがnullである場合は以下の処理を実行しない
			return;
		}

		// アニメーションが終了したならアニメーション格納変数をnullにして以下の処理を実行しない
		if (!mbrPlayingAnimation.isPlaying)
		{
			// The state is cleared before the callback runs, so a new zoom started from inside it
			// is kept.
			GameObject endedObject = mbrPlayingAnimationObject;
			mbrPlayingAnimation = null;
			if (mbrAnimationEndCallBack != null)
			{
				mbrAnimationEndCallBack();
			}

			// DoTweenなどとともに使うとアニメーションが最後に戻るので、1フレーム遅らせて、それでも戻るなら2フレームにする
			HpWait.WaitFrame(1, () =>
			{
				// This hides the ended object unless a zoom started since then is playing on it.
				if (mbrPlayingAnimation == null || mbrPlayingAnimationObject != endedObject)
				{
					endedObject.SetActive(false);
				}
			});
		}
	}

	/// <summary>
	/// ズームインアニメーションをスキップ
	/// </summary>
	public void SkipZoomInAnimation()
	{
		// The null check makes a skip after completion do nothing, so the callback fires only
		// once.
		if (mbrPlayingAnimation == null)
		{
			// アニメーションがnullである場合は以下の処理を実行しない
			return;
		}

		mbrPlayingAnimation = null;
		// 再生中のアニメーションを終了させる
		mbrPlayingAnimationObject.SetActive(false);

		if (mbrAnimationEndCallBack != null)
		{
			mbrAnimationEndCallBack();
		}
	}
	/// <summary>
	/// ジャスト乗算演出の開始
	/// </summary>
	/// <param name="endCallBack">ジャスト乗算演出終了後の処理</param>
	/// <param name="rarity">カードのレアリティ</param>
	public void StartZoomInAnimation(Action endCallBack, HpDef.eRARITY rarity)
	{
		mbrAnimationEndCallBack = endCallBack;
		// A rarity with no case leaves the previous animation, or null, which throws on the next
		// line.
		switch (rarity)
		{
			case HpDef.eRARITY.N:
				mbrPlayingAnimation = zoomInN;
				break;
			case HpDef.eRARITY.R:
				mbrPlayingAnimation = zoomInR;
				break;
			case HpDef.eRARITY.SR:
				mbrPlayingAnimation = zoomInSR;
				break;
			case HpDef.eRARITY.SSR:
				mbrPlayingAnimation = zoomInSSR;
				break;
			default:
				break;
		}
		mbrPlayingAnimationObject = mbrPlayingAnimation.gameObject;
		// The object is activated before Play, since an Animation on an inactive object does not
		// play.
		mbrPlayingAnimationObject.SetActive(true);
		mbrPlayingAnimation.Play();
	}

	/// <summary>
	/// Must be called before a zoom starts so that the backgrounds are not blank.
	/// </summary>
	public void SetGashaBackgroundSprite()
	{
		// バックグラウンドオブジェクトにスプライトをセット
		Sprite backgroundSprite = HpScreenGashaCommonUI.I.GetEffectBackground();
		foreach (UnityEngine.UI.Image image in backgrounds)
		{
			image.sprite = backgroundSprite;
		}

		Sprite zoomInViSprite = HpScreenGashaCommonUI.I.GetEffectZoomInBackground();
		foreach (UnityEngine.UI.Image image in zoomInBackgrounds)
		{
			image.sprite = zoomInViSprite;
		}
	}
}
