/*
 * Plays the card-reveal presentation for one drawn item by chaining Unity Animation components.
 * ShowCardEffect builds a queue from the gacha type, the rarity, the reversal flag and the card
 * element. It then shows the first animation and plays it a frame later. Update plays each next
 * queued animation once the previous one stops, and plays the first-scout voice when the queue
 * runs out. The end callback only runs from SkipCardEffect after the animations have finished, so
 * the caller must send a further tap to move on. SetIsStoneGasha must be called before
 * ShowCardEffect.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static HpAcbManager;

/// <summary>
/// カードオープン演出を取り扱うクラス
/// カードオープンエフェクトを複数取り扱っているので、窓口はこのクラスで行う
/// </summary>
public class HpScreenGashaOpenCardEffect : MonoBehaviour
{
	/// <summary>
	/// 終盤演出のスキップをさせないために空けておく間
	/// gachaEffectLibraryからとってくることができないため事前入力とする
	/// </summary>
	private const float c_TOUCH_BLOCK_TIME = 1.0f;

	/// <summary>石ガシャ1枚目：アニメーション</summary>
	public Animation comicSilhouette;

	/// <summary>石ガシャ2枚目へ＋SR反転演出：アニメーション</summary>
	public Animation comicSilhouetteReversalSR;

	/// <summary>SR反転演出：アニメーション</summary>
	public Animation reversalSR;

	/// <summary>Iサイン：アニメーション</summary>
	public Animation signI;

	/// <summary>Pサイン：アニメーション</summary>
	public Animation signP;

	/// <summary>Mサイン：アニメーション</summary>
	public Animation signM;

	/// <summary>キャラカットインSR：アニメーション</summary>
	public Animation cutInSR;

	/// <summary>キャラカットインSSR：アニメーション</summary>
	public Animation cutInSSR;

	/// <summary>ガシャカードN：アニメーション</summary>
	public Animation gashaCharaN;

	/// <summary>ガシャカードR：アニメーション</summary>
	public Animation gashaCharaR;

	/// <summary>ガシャカードSR：アニメーション</summary>
	public Animation gashaCharaSR;

	/// <summary>ガシャカードSSR：アニメーション</summary>
	public Animation gashaCharaSSR;

	/// <summary>カード詳細表示UI：管理クラス</summary>
	public HpScreenGashaOpenCardUI cardOpenUI;

	/// <summary>ガシャのSSR毎に出現する「影」を再生するタイミングがわかりやすいようにエフェクト化 </summary>
	public GameObject shilhouetteSSREffect;

	/// <summary> アイテム演出管理スクリプトリスト</summary>
	public HpScreenGashaIconEffect[] iconEffectManagers;

	/// <summary>再生するアニメーションのキュー</summary>
	private Queue<Animation> mbrEffectAnimationQueue = new Queue<Animation>();

	/// <summary>再生中のAnimation</summary>
	private Animation mbrPlayingAnimation;

	/// <summary>演出終了時のコールバック</summary>
	private Action mbrEndCallBack;

	/// <summary>演出再生中フラグ</summary>
	private bool mbrIsPlayingAnimation;

	/// <summary>演出終了時に非表示にさせないフラグ</summary>
	private bool mbrDontDisactiveOnFinish;

	/// <summary>反転フラグ</summary>
	private bool mbrIsReversal;

	/// <summary>取得してきたカード情報</summary>
	private HpResponseGashaDrawItem mbrDrawCardItem;

	/// <summary> カードマスタ情報</summary>
	private HpMasterCard mbrCard;

	/// <summary> スキップ可能かどうか</summary>
	private bool mbrSkipBlock;

	/// <summary> 石ガシャフラグ</summary>
	private bool mbrIsStoneGasha;

	/// <summary>
	/// Unity標準機能 初期化
	/// </summary>
	private void Start()
	{
		ErrorCheckPublicObject();
	}

	/// <summary>
	/// Unity標準機能 更新処理
	/// </summary>
	private void Update()
	{
		// Nothing runs until ShowCardEffect's delayed start sets the playing flag.
		if (!mbrIsPlayingAnimation)
		{
			return;
		}

		// 今再生しているアニメーションが終わったら
		if (!mbrPlayingAnimation.isPlaying)
		{
			// 全て再生していたら
			if (mbrEffectAnimationQueue.Count == 0)
			{
				// The animations ended on their own. The end callback still waits for a tap
				// through SkipCardEffect.
				mbrIsPlayingAnimation = false;
				PlayFirstScoutVoice();
			}
			else
			{
				// 次のアニメーションを再生する
				mbrPlayingAnimation.gameObject.SetActive(false);
				// The finished animation is hidden before the next one is shown and played.
				mbrPlayingAnimation = mbrEffectAnimationQueue.Dequeue();
				mbrPlayingAnimation.gameObject.SetActive(true);
				mbrPlayingAnimation.Play();
			}
		}
	}

	/// <summary>
	/// 石ガシャ演出フラグ設定
	/// </summary>
	/// <param name="isStoneGasha">true：石ガシャフラグ</param>
	public void SetIsStoneGasha(bool isStoneGasha)
	{
		mbrIsStoneGasha = isStoneGasha;
	}

	/// <summary>
	/// カードの演出を表示する
	/// </summary>
	/// <param name="card">カード</param>
	/// <param name="endCallBack">演出終了時のコールバック</param>
	/// <param name="dontDisactiveFlag">演出終了時に非表示にしないならtrue。外部で画像を追加したい場合に利用</param>
	public void ShowCardEffect(HpResponseGashaDrawItem card, Action endCallBack, bool dontDisactiveFlag = false)
	{
		cardOpenUI.InitializeUI(card);

		mbrEndCallBack = endCallBack;
		// The whole effect stays inactive for one frame. After the wait it is activated and the
		// first animation plays. The null check relies on Unity's destroyed-object comparison.
		gameObject.SetActive(false);
		// カードの演出アニメーションを作成する
		CreateCardOpenAnimationList(card);
		// アニメーションキューの先頭を取得する
		mbrPlayingAnimation = mbrEffectAnimationQueue.Dequeue();
		mbrPlayingAnimation.gameObject.SetActive(true);

		// When this is true, the last animation and this object stay active after the end
		// callback.
		mbrDontDisactiveOnFinish = dontDisactiveFlag;

		// カードの演出を表示する
		HpWait.WaitFrame(1, () =>
		{
			if (gameObject != null)
			{
				gameObject.SetActive(true);
				mbrPlayingAnimation.Play();
				mbrIsPlayingAnimation = true;
			}
		});
	}


	/// <summary>
	/// カード演出スキップ。アニメーション時間を終了時まで進める
	/// タップでスキップするのなら呼び出す
	/// </summary>
	public void SkipCardEffect()
	{
		//スキップ禁止状態なら即終了
		if (mbrSkipBlock)
		{
			// This blocks any skip during the one second after a first-scout voice starts.
			return;
		}
		// An empty queue means the last animation is playing or has already finished.
		if (mbrEffectAnimationQueue.Count == 0)
		{
			if (mbrIsPlayingAnimation)
			{
				// 再生中のアニメーションの全てのAnimationStateを停止する
				FinishAnimation(mbrPlayingAnimation);
				// The first tap on the last animation jumps it to its end and shows the icons. The
				// next tap takes the else branch and ends the card.
				mbrIsPlayingAnimation = false;
				PlayFirstScoutVoice();
			}
			else
			{
				// カードの演出が終わっていたら結果カードの表示
				if (mbrEndCallBack != null)
				{
					mbrEndCallBack();
				}

				if (!mbrDontDisactiveOnFinish)
				{
					mbrPlayingAnimation.gameObject.SetActive(false);
					gameObject.SetActive(false);
				}

				//演出をスキップした場合は音声を停止
				StopFirstScoutVoice();
			}
		}
		else
		{
			// SR以上と反転演出はスキップ禁止
			if (mbrCard.rarity >= (int)HpDef.eRARITY.SR || mbrIsReversal)
			{
				// A tap cannot shorten the middle animations of SR-and-above or reversal cards.
				// Their last animation can still be jumped once the queue is empty.
				return;
			}

			// 演出中のアニメーションを止める
			mbrPlayingAnimation.Stop();
			mbrPlayingAnimation.gameObject.SetActive(false);
			// 最後のアニメーションまで進める
			while (mbrEffectAnimationQueue.Count != 0)
			{
				// The queue is drained so that only its last animation plays. For a non-reversal N
				// card in a stone gacha, the tap stops comicSilhouette and plays gashaCharaN.
				mbrPlayingAnimation = mbrEffectAnimationQueue.Dequeue();
			}
			mbrPlayingAnimation.gameObject.SetActive(true);
			mbrPlayingAnimation.Play();
		}
	}

	#region Private

	/// <summary>
	/// カードの演出に必要なアニメーションのキューを作成する
	/// </summary>
	/// <param name="master">演出対象となるカード情報</param>
	private void CreateCardOpenAnimationList(HpResponseGashaDrawItem master)
	{
		mbrDrawCardItem = master;
		mbrCard = HpMasterManager.GetMasterDataCard()[master.cardId];

		mbrEffectAnimationQueue.Clear();
		// Any effectType above zero counts as a reversal.
		mbrIsReversal = master.effectType > 0;

		//初登場・Newアイコンの設定
		foreach (HpScreenGashaIconEffect iconEffect in iconEffectManagers)
		{
			// Every icon manager receives the same flags and hides its icons until ShowIcon.
			iconEffect.SetIconFlag(master.isNewCharacter, master.isNewCard);
		}

		//反転なしのSSRなら「影」演出を表示する
		shilhouetteSSREffect.SetActive((int)mbrCard.rarity == (int)HpDef.eRARITY.SSR && mbrDrawCardItem.effectType == (int)HpDef.eEFFECT_TYPE.NONE);

		//石演出の場合のみ
		if (mbrIsStoneGasha)
		{
			//反転演出でSRの場合だけ色違いを入れる
			if (mbrIsReversal && mbrCard.rarity == (int)HpDef.eRARITY.SR)
			{
				// Only a reversal SR card in a stone gacha opens with the variant silhouette.
				mbrEffectAnimationQueue.Enqueue(comicSilhouetteReversalSR);
			}
			else
			{
				mbrEffectAnimationQueue.Enqueue(comicSilhouette);
			}

			if (mbrIsReversal && mbrCard.rarity == (int)HpDef.eRARITY.SSR)
			{
				// Only a reversal SSR card in a stone gacha adds reversalSR.
				mbrEffectAnimationQueue.Enqueue(reversalSR);
			}
		}
		else
		{
			//メダルガシャはN,Rのみシルエット演出を入れる
			if ((int)mbrCard.rarity <= (int)HpDef.eRARITY.R)
			{
				// A medal gacha adds a silhouette only for rarity R and below.
				mbrEffectAnimationQueue.Enqueue(comicSilhouette);
			}
		}

		//反転表示じゃないかつSRUR
		if (!mbrIsReversal && mbrCard.rarity >= (int)HpDef.eRARITY.SR)
		{
			// Only non-reversal cards of rarity SR and above add a sign. A non-reversal SSR
			// physical card in a stone gacha therefore queues comicSilhouette, signP, cutInSSR and
			// gashaCharaSSR.
			RegisterSignAnimation(mbrCard);
		}

		RegisterCutInAnimation(mbrCard);
	}

	/// <summary>
	/// カードの属性に合わせたサインアニメーションの登録
	/// </summary>
	/// <param name="card">カード情報</param>
	private void RegisterSignAnimation(HpMasterCard card)
	{
		// An element outside the three known types adds no sign.
		switch ((HpDef.eCHARATYPE)card.FindElement())
		{
			case HpDef.eCHARATYPE.PHYSICAL:
				mbrEffectAnimationQueue.Enqueue(signP);
				break;
			case HpDef.eCHARATYPE.MENTAL:
				mbrEffectAnimationQueue.Enqueue(signM);
				break;
			case HpDef.eCHARATYPE.INTELLI:
				mbrEffectAnimationQueue.Enqueue(signI);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// カードのレアリティに応じたカットインアニメーションの登録
	/// </summary>
	/// <param name="card">カード情報</param>
	private void RegisterCutInAnimation(HpMasterCard card)
	{
		// SR and SSR cards get a cut-in before the card animation. A rarity outside these four
		// cases adds nothing.
		switch ((HpDef.eRARITY)card.rarity)
		{
			case HpDef.eRARITY.N:
				mbrEffectAnimationQueue.Enqueue(gashaCharaN);
				break;
			case HpDef.eRARITY.R:
				mbrEffectAnimationQueue.Enqueue(gashaCharaR);
				break;
			case HpDef.eRARITY.SR:
				mbrEffectAnimationQueue.Enqueue(cutInSR);
				mbrEffectAnimationQueue.Enqueue(gashaCharaSR);
				break;
			case HpDef.eRARITY.SSR:
				mbrEffectAnimationQueue.Enqueue(cutInSSR);
				mbrEffectAnimationQueue.Enqueue(gashaCharaSSR);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// アニメーションの終了時間に全体の時間を指定する
	/// </summary>
	/// <param name="animation">終了させるアニメーション</param>
	private void FinishAnimation(Animation animation)
	{
		// Setting each state's time to its length moves the animation to its final frame.
		foreach (AnimationState state in animation)
		{
			state.time = state.length;
		}

		//初登場・Newもついでに表示しておく
		foreach (HpScreenGashaIconEffect iconEffect in iconEffectManagers)
		{
			iconEffect.ShowIcon();
		}
	}

	/// <summary>
	/// 初登場なら音声を再生する
	/// 演出終了時に再生するようになっている
	/// </summary>
	private void PlayFirstScoutVoice()
	{
		// For a first-time character, the voice plays and skipping is blocked for one second.
		if (mbrDrawCardItem.isNewCharacter)
		{
			HpMasterCard masterCard = HpMasterManager.GetMasterDataCard()[mbrDrawCardItem.cardId];
			HpUIAudioPlayer.PlaySystemVoice(masterCard.characterId, eSYSTEM_VOICE_CUE_ID.SYSTEM04001_GASHA_INITIAL_SCOUT, false);

			//初登場演出時間1秒の間はスキップさせないようにする
			mbrSkipBlock = true;
			HpWait.WaitSeconds(1.0f, () =>
			{
				mbrSkipBlock = false;
			});
		}
	}

	/// <summary>
	/// 初登場音声を停止する
	/// </summary>
	private void StopFirstScoutVoice()
	{
		// All voices are stopped, not only the first-scout line.
		HpUIAudioPlayer.StopAllVoice(0.0f, HpAnimPlayer.eEASETYPE.EASE_IN);
	}

	/// <summary>
	/// pulic変数(インスペクタで指定するGameObject)の入力漏れチェック
	/// </summary>
	private void ErrorCheckPublicObject()
	{
	}
	#endregion
}
