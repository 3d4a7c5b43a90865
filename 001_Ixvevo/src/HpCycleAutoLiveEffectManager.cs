/*
 * Drives the challenge live screen's staged presentation. Initialize loads one chibi image per
 * deck card from asset bundles and loads the song's background sprite. It counts these requests
 * and calls the caller's callback once every load has reported back. After that the caller steps
 * through ShowLiveTitle, StartLoopEffect, StartLotteryEffect and StartLotteryFinishEffect. Each of
 * these starts spotlights, the stage mask animation, the result effect or sound effects on the
 * serialized scene objects. The loaded bundles are kept so that UnloadAssetBundles can release
 * them at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 挑戦ライブ演出管理
/// </summary>
public class HpCycleAutoLiveEffectManager : MonoBehaviour
{
	private const int								c_BORDER_BIG_JUMP							= 120;
	private const int								c_BORDER_BANZAI_JUMP						= 100;

	[SerializeField]
	private HpCycleAutoLiveSpotLight				rightSpotLight;

	[SerializeField]
	private HpCycleAutoLiveSpotLight				leftSpotLight;

	[SerializeField]
	private HpAnimPlayer							maskAnimPlayer;

	[SerializeField]
	private GameObject								instructionTextObject;				// 「デッキをタップ」への指示テキスト

	[SerializeField]
	private HpScreenCycleAutoLiveResultEffect		percentDecisionEffect;

	[SerializeField]
	private Image									backgroundImage;

	[SerializeField]
	private GameObject								touchTextObject;

	/// <summary>
	/// Indexed by each card's position in the deck, so it needs at least as many entries as the
	/// deck has cards, or LoadChibiChara throws.
	/// </summary>
	[SerializeField]
	private List<Image>								chibicharaImageList;

	[SerializeField]
	private Animation								rouletteStartAnimation;

	[SerializeField]
	private HpScreenCycleAutoLiveTitle				liveTitle;

	private ulong									mbrDeckId;
	private Action									mbrOnInitialize;
	/// <summary>
	/// Number of load requests started; LoadCount compares the finished count against it to decide
	/// when to call mbrOnInitialize.
	/// </summary>
	private int										mbrTotalLoadCount;
	private int										mbrCurrentLoadCount;
	/// <summary>
	/// Maps each chibi bundle's file name without extension to the Image that shows it;
	/// AssetBundleLoadFinished looks the target up by the bundle's name, so bundle names must equal
	/// these keys.
	/// </summary>
	private Dictionary<string, Image>				mbrImageDictionary;
	private List<AssetBundle>						mbrLoadedAssetBundle;

	/// <summary>
	/// Center pivot for the sprites built from chibi textures.
	/// </summary>
	private readonly Vector2						c_SPRITE_PIVOT								= new Vector2(0.5f, 0.5f);

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(int sSongDifficultyId, ulong uDeckId, Action pOnFinish)
	{
		NullCheck();

		// Both collections are created before any load starts, because the load callbacks write
		// into them.
		mbrImageDictionary	= new Dictionary<string, Image>();
		mbrLoadedAssetBundle= new List<AssetBundle>();
		mbrDeckId			= uDeckId;
		mbrOnInitialize		= pOnFinish;

		// The chibi requests are counted and started before the background request is counted.
		LoadChibiChara();
		LoadBackground(sSongDifficultyId);
	}

	/// <summary>
	/// ライブタイトルを表示 演出
	/// </summary>
	public void ShowLiveTitle(HpMasterSongDifficulty pDifficulty, Action pOnFinish)
	{
		liveTitle.SetTitleInfo(pDifficulty);
		liveTitle.PlayEffect(pOnFinish);

		//	SE再生
		PlayLiveStartAnimationSe();
	}

	/// <summary>
	/// ループ演出開始
	/// </summary>
	public void StartLoopEffect()
	{
		rouletteStartAnimation.Play();
		rightSpotLight.FadeIn();
		leftSpotLight.FadeIn();

		// Stops the SEs already playing before the roulette SEs start.
		HpUIAudioPlayer.StopSe(0f, HpAnimPlayer.eEASETYPE.EASE_IN, 1f);

		//	SE再生
		PlayRouletteStartAnimationSe();
	}

	/// <summary>
	/// 抽選演出開始
	/// </summary>
	public void StartLotteryEffect()
	{
		//	SE再生
		PlayUserTapAnimationSe();

		// When each spotlight finishes fading out, it starts its own lottery sweep after its
		// configured delay.
		rightSpotLight.FadeOut();
		leftSpotLight.FadeOut();

		instructionTextObject.SetActive(false);

		PlayStageMaskAnim();
	}

	/// <summary>
	/// 抽選終了時演出開始
	/// </summary>
	public void StartLotteryFinishEffect(int sResult)
	{
		HpUIAudioPlayer.StopSe(0f, HpAnimPlayer.eEASETYPE.EASE_IN, 1f);

		percentDecisionEffect.ShowEffect(sResult);

		// Playing the same mask animation in reverse marks the end of the lottery.
		PlayStageMaskAnim(true);
	}

	public void ShowTouchText()
	{
		touchTextObject.SetActive(true);
	}

	/// <summary>
	/// AssetBundleのアンロード
	/// </summary>
	public void UnloadAssetBundles()
	{
		// Returns early when Initialize has never run, since the list is only created there.
		if(mbrLoadedAssetBundle == null)
		{
			return;
		}

		for (int ii = 0; ii < mbrLoadedAssetBundle.Count; ++ii)
		{
			// Unload(true) also destroys objects loaded from the bundle, including the chibi
			// textures that the Images' sprites use.
			mbrLoadedAssetBundle[ii].Unload(true);
		}
	}

	#region Privates

	/// <summary>
	/// 背景画像のロード
	/// </summary>
	private void LoadBackground(int sSongDifficultyId)
	{
		// Looks up the difficulty by its id, then that difficulty's song, whose background image
		// path is requested.
		HpMasterSongDifficulty difficulty = HpMasterManager.GetMasterData<HpMasterSongDifficulty>()[sSongDifficultyId];
		HpMasterSong song = HpMasterManager.GetMasterData<HpMasterSong>()[difficulty.songId];

		++mbrTotalLoadCount;
		HpSpriteManager.RequestSprite(song.autoLiveBackgroundImagePath, (Sprite pSprite) =>
		{
			// LoadCount runs before the sprite is assigned, so when this is the last load to
			// finish, the completion callback runs before the background is set.
			LoadCount();

			backgroundImage.sprite = pSprite;
			backgroundImage.SetNativeSize();
		}, string.Empty, string.Empty, true, SpriteMeshType.Tight, TextureWrapMode.Clamp);
	}

	/// <summary>
	/// 表示用ちびキャラのロード
	/// </summary>
	private void LoadChibiChara()
	{
		HpUserDeck userDeck = HpUserData.GetUserDecks().FindUserDeckById(mbrDeckId);
		HpUserCard[] cards = userDeck.GetCards();

		List<string> pathList = new List<string>();

		for (int ii = 0; ii < cards.Length; ++ii)
		{
			HpUserCard card = cards[ii];
			// Only the file name of the costume's 2D asset path is kept and rejoined under the
			// Live2D chara directory; for example, a path ending in "abc.png" becomes that
			// directory plus "/abc.png", keyed as "abc".
			string assetPath = Path.GetFileName(card.currentLiveCostume.GetMasterCardLiveCostume().asset2dPath);
			string filePath = HpDef.s_PATH_ASSETLIVE2D_CHARA + "/" + assetPath;
			
			pathList.Add(filePath);
			// Dictionary.Add throws if two cards resolve to the same file name.
			mbrImageDictionary.Add(Path.GetFileNameWithoutExtension(filePath), chibicharaImageList[ii]);
			++mbrTotalLoadCount;
		}

		HpOmniLiveAssetHandler.Begin(pathList, AssetBundleLoadFinished);
	}

	/// <summary>
	/// アセットバンドルのロード完了時のコールバック
	/// </summary>
	private void AssetBundleLoadFinished(AssetBundle pAssetBundle)
	{
		mbrLoadedAssetBundle.Add(pAssetBundle);

		//	Spriteの作成
		Texture texture		= pAssetBundle.LoadAllAssets<Texture>()[0];

		int width			= texture.width;
		int height			= texture.height;
		Image targetImage	= mbrImageDictionary[pAssetBundle.name];

		// The sprite covers the whole texture, and SetNativeSize then sizes the Image to the
		// texture's pixel size.
		targetImage.sprite	= Sprite.Create((Texture2D)texture, new Rect(0, 0, width, height), c_SPRITE_PIVOT);
		targetImage.SetNativeSize();

		//	ロード数をカウント
		LoadCount();
	}

	/// <summary>
	/// ロードカウンタ
	/// </summary>
	private void LoadCount()
	{
		++mbrCurrentLoadCount;

		//	ロード完了後のコールバックを実行
		if(mbrCurrentLoadCount == mbrTotalLoadCount)
		{
			if(mbrOnInitialize != null)
			{
				mbrOnInitialize();
			}
		}
	}

	/// <summary>
	/// ステージマスク演出再生
	/// </summary>
	/// <param name="bReverse">抽選完了演出かどうか</param>
	private void PlayStageMaskAnim(bool bReverse = false)
	{
		maskAnimPlayer.ResetAll();
		// Only the first anim key's direction is switched; it is set on every call, so a forward
		// play after a reverse one runs forward again.
		maskAnimPlayer.animKeys[0].isReverse = bReverse;
		maskAnimPlayer.PlayAll();
	}

	//	SE再生

	private void PlayLiveStartAnimationSe()
	{
		//	ライブスタート演出SE
		HpUIAudioPlayer.PlayAnimationSe(HpAcbManager.eANIMATION_SE_CUE_ID.UI_COMBISTART_003, true, false, 0f, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f);
	}

	private void PlayRouletteStartAnimationSe()
	{
		//	ルーレット開始演出SE
		HpUIAudioPlayer.PlayAnimationSe(HpAcbManager.eANIMATION_SE_CUE_ID.UI_COMBILIVE_001, false, false, 0f, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f);
		HpUIAudioPlayer.PlayAnimationSe(HpAcbManager.eANIMATION_SE_CUE_ID.UI_COMBILIVE_002, true, false, 0f, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f);
	}

	private void PlayUserTapAnimationSe()
	{
		//	デッキタップ演出
		HpUIAudioPlayer.PlayAnimationSe(HpAcbManager.eANIMATION_SE_CUE_ID.UI_COMBILIVE_003, false, false, 0f, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f);

	}

	private void NullCheck()
	{
	}
	#endregion
}
