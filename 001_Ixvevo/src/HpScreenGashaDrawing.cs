/*
 * Runs the gacha draw presentation screen as a state machine driven from Update through
 * mbrAnimState. Awake gets the draw result, either from the fixed tutorial data or from a
 * GASHA_DRAW API request built from the static s_ fields, and then LoadAndCacheSpriteAndVoice
 * starts every asset load and counts the load callbacks against a total. CbLoadingScreen ends the
 * loading screen once that count is reached and the prefab builder reports done. Update then moves
 * through the title, the search, the optional contents list and card pick, one card-open pass per
 * item and the end effect, and finally hands the result to the result screen. The effect
 * controllers must be assigned through the Set...Controller methods before Start, because Start
 * and Update use them directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static HpAPIDef;
using static HpAnimPlayer;
using static HpAcbManager;

/// <summary>
/// ガシャ演出
/// </summary>
public class HpScreenGashaDrawing : MonoBehaviour
{
	/// <summary>
	/// Each *_WAIT state does nothing in Update while an effect plays. The effect's completion
	/// callback, or a button press for SEARCH_WAIT, moves the machine to the next state.
	/// </summary>
	private enum eANIM_STATE
	{
		WAIT,
		TITLE,

		SEARCH_WAIT,

		CONTENTS,
		CONTENTS_WAIT,

		ZOOMIN_CARD,
		ZOOMIN_CARD_WAIT,

		OPEN_CARD,
		OPEN_CARD_WAIT,

		END_EFFECT,
		END,
	}

	/// <summary>ガシャID</summary>
	public static int s_gashaID = 0;

	/// <summary>ガシャコースID</summary>
	public static int s_gashaCourse = 0;

	/// <summary>ガシャ通貨ID</summary>
	public static int s_gashaCurrencyID = 0;

	/// <summary>プラチナ演出</summary>
	public static bool s_isPlatinumEffect = false;

	/// <summary>石ガシャ背景のパス</summary>
	private const string c_STONE_GASHA_BG_PATH = "Gasha/Backgrounds/stone.png";

	/// <summary>石ガシャ背景のパス(ズームイン用)</summary>
	private const string c_STONE_GASHA_ZOOM_BG_PATH = "Gasha/Backgrounds/stone_zoom.png";

	/// <summary>メダルガシャ背景のパス</summary>
	private const string c_NORMAL_GASHA_BG_PATH = "Gasha/Backgrounds/normal.png";

	/// <summary>メダルガシャ背景のパス(ズームイン用)</summary>
	private const string c_NORMAL_GASHA_ZOOM_BG_PATH = "Gasha/Backgrounds/normal_zoom.png";

	/// <summary>
	/// ガシャチュートリアルで使用する設定ずみのレスポンスデータ
	/// ガシャチュートリアルのときのみ、この値を使う 
	/// </summary>
	public static HpResponseSelectFirstIdol s_tutorialScoutResult = null;

	/// <summary>
	/// 演出でスキップを有効にするボタン_次へ進む
	/// </summary>
	public HpButtonEX buttonToNext;

	/// <summary>
	/// 演出でスキップを有効にするボタン_全ての演出をスキップ
	/// </summary>
	public HpButtonEX buttonToSkip;

	/// <summary>タッチエフェクトオブジェクト</summary>
	public GameObject touchEffectObject;

	/// <summary>ガシャ演出画面のスクリーン情報</summary>
	public HpScreen thisScreen;

	/// <summary>演出Prefab生成スクリプト</summary>
	public HpGashaDrawingPrefabBuilder gashaEffectBuilder;

	/// <summary>演出タイプ</summary>
	private eANIM_STATE mbrAnimState = eANIM_STATE.WAIT;

	/// <summary>ガシャの結果を格納</summary>
	private HpResponseGashaDraw mbrGashaResult = null;

	/// <summary>演出中のカードインデックス</summary>
	private int mbrCardIndex = 0;

	/// <summary>リソースロードカウント</summary>
	private int mbrLoadSpriteCounter = 0;

	/// <summary>リソースロードの総数</summary>
	private int mbrTotalLoadResourceCount = 0;

	/// <summary>単発ガシャならTRUE</summary>
	private bool mbrIsSingleGasha = false;

	/// <summary>新規入手したキャラクターのIdList</summary>
	private List<int> mbrNewCharacterIds = null;

	/// <summary>ガシャで引いたキャラクターリスト</summary>
	private List<HpMasterCharacter> mbrGetCharacters = null;

	/// <summary>リソースロード完了フラグ</summary>
	private bool mbrIsFinishLoadingResoruce = false;

	/// <summary>タイトルエフェクトスクリプト</summary>
	private HpScreenGashaTitleEffect mbrTitleEffect;

	/// <summary>カードズームインエフェクトスクリプト</summary>
	private HpScreenGashaZoomInIdleEffect mbrZoomInEffect;

	/// <summary>複数枚ガシャリスト演出スクリプト</summary>
	private HpScreenGashaShowContentsEffect mbrContentsEffect;

	/// <summary>カードオープン演出スクリプト</summary>
	private HpScreenGashaOpenCardEffect mbrOpenCardEffect;

	/// <summary>演出終了スクリプト</summary>
	private HpUnityAnimation mbrEndEffect;

	/// <summary>自分自身</summary>
	public static HpScreenGashaDrawing I = null;

	/// <summary>
	/// Unity関数でAwakeが走った後一番最初に呼ばれる処理
	/// </summary>
	public void Awake()
	{
		// Exposes the live instance through the static I. OnDestroy clears it again.
		I = this;

		// The draw is requested in Awake so its result and the asset loads are under way while the
		// loading screen polls CbLoadingScreen.
		RequestDrawing();
		HpLoadingManager.SetLoadingProcessOnAwake(CbLoadingScreen, false);
	}

	/// <summary>
	/// Unity関数でAwakeとOnEnableが走った後に呼ばれる処理
	/// </summary>
	public void Start()
	{
		// TITLE makes the first Update start the title animation.
		mbrAnimState = eANIM_STATE.TITLE;

		//BGM再生
		HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.BGM, gameObject.name, eBGM_CUE_ID.BGM0026_GASHA_DRAW);

		//スキップボタンの登録
		buttonToNext.OnClickUp(CbSkipEffect);
		buttonToSkip.OnClickUp(CbSkipAllEffect);
		// The skip-all button stays hidden until the contents-list or card-pick phase shows it.
		buttonToSkip.gameObject.SetActive(false);
		buttonToNext.enabled = true;

		mbrZoomInEffect.SetGashaBackgroundSprite();

		// An empty handler means the back key does nothing on this screen.
		thisScreen.OnBackKeyPressed(() => { /*何もしない*/ });

		// IsStoneGasha is true in the tutorial or when s_isPlatinumEffect is set. It decides which
		// animations the card-open effect queues.
		mbrOpenCardEffect.SetIsStoneGasha(IsStoneGasha());
	}

	/// <summary>
	/// Unity関数でUpdateが走るたびに呼ばれる処理
	/// </summary>
	public void Update()
	{
		// Each active state first switches to a waiting or next state before starting its effect,
		// so the next frame does not start that effect a second time.
		switch (mbrAnimState)
		{
			case eANIM_STATE.WAIT:
			case eANIM_STATE.SEARCH_WAIT:
			case eANIM_STATE.CONTENTS_WAIT:
			case eANIM_STATE.OPEN_CARD_WAIT:
				break;

			case eANIM_STATE.TITLE:
				mbrAnimState = eANIM_STATE.WAIT;
				// The title's completion callback is ShowSearchAnimations.
				mbrTitleEffect.StartTitleAnimation(ShowSearchAnimations, HpTutorialManager.IsInTutorial());
				break;

			// This state is only reached for a multi-item stone gacha, from the zoom-in callback
			// in CbSkipEffect.
			case eANIM_STATE.CONTENTS:
				buttonToSkip.gameObject.SetActive(true);
				mbrAnimState = eANIM_STATE.CONTENTS_WAIT;
				mbrContentsEffect.InitializeObject(mbrGashaResult.gashaItems);
				mbrContentsEffect.StartContentsObject(() =>
				{
					mbrAnimState = eANIM_STATE.ZOOMIN_CARD;
				});
				break;

			// This state picks the next card from the list. In a stone gacha, OpenCardEffect's
			// callback returns here after every card except the last.
			case eANIM_STATE.ZOOMIN_CARD:
				buttonToSkip.gameObject.SetActive(true);
				mbrAnimState = eANIM_STATE.ZOOMIN_CARD_WAIT;
				mbrContentsEffect.ShowNextCardPickEffect(() =>
				{
					buttonToSkip.gameObject.SetActive(false);
					mbrAnimState = eANIM_STATE.OPEN_CARD;
				});
				break;

			case eANIM_STATE.OPEN_CARD:
				// OpenCardEffect sets OPEN_CARD_WAIT itself.
				OpenCardEffect();
				break;

			case eANIM_STATE.END_EFFECT:
				mbrAnimState = eANIM_STATE.WAIT;
				mbrEndEffect.gameObject.SetActive(true);
				mbrEndEffect.Play(
				() =>
				{
					mbrAnimState = eANIM_STATE.END;
				});
				break;

			// Switches to WAIT first so the result screen is requested only once. CbSkipAllEffect
			// can jump here from any state.
			case eANIM_STATE.END:
				mbrAnimState = eANIM_STATE.WAIT;
				HpScreenGashaResult.SetInputParam(s_gashaID,mbrGashaResult);
				HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.GASHA_RESULT,HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Unity関数でShutdown()が呼ばれる直前に呼ばれる処理
	/// </summary>
	public void OnDestroy()
	{
		//新規取得ボイスをアンロード
		if (mbrNewCharacterIds != null)
		{
			// Only the new characters' system voices were requested, so only those are unloaded
			// here.
			foreach (int id in mbrNewCharacterIds)
			{
				HpUIAudioPlayer.UnloadSystemVoice(id);
			}
		}

		//ゲットするキャラクターをアンロード
		if (mbrGetCharacters != null)
		{
			foreach (HpMasterCharacter character in mbrGetCharacters)
			{
				character.UnloadAllSprites(false);
			}
		}

		I = null;
	}

	#region Public
	/// <summary>
	/// 「真球画面」の画面表示演出を設定する
	/// </summary>
	/// <param name="effect">真球画面エフェクト</param>
	public void SetTitleEffectController(HpScreenGashaTitleEffect effect)
	{
		mbrTitleEffect = effect;
	}

	/// <summary>
	/// 「ズームイン」の画面表示演出を設定する
	/// </summary>
	/// <param name="effect">ズームインエフェクト</param>
	public void SetZoomInEffectController(HpScreenGashaZoomInIdleEffect effect)
	{
		mbrZoomInEffect = effect;
	}

	/// <summary>
	/// 「ガシャリスト演出」エフェクト部分を設定する
	/// </summary>
	/// <param name="effect">ガシャリスト演出エフェクト</param>
	public void SetContentsEffectController(HpScreenGashaShowContentsEffect effect)
	{
		mbrContentsEffect = effect;
	}

	/// <summary>
	/// 「カードオープン」エフェクト部分を設定する
	/// </summary>
	/// <param name="effect">カードオープン演出エフェクト</param>
	public void SetOpenCardEffectController(HpScreenGashaOpenCardEffect effect)
	{
		mbrOpenCardEffect = effect;
	}

	/// <summary>
	/// 終了演出エフェクト部分を設定する
	/// </summary>
	/// <param name="effect">ガシャ終了エフェクト</param>
	public void SetEndEffectController(HpUnityAnimation effect)
	{
		mbrEndEffect = effect;
	}
	#endregion

	#region Private

	/// <summary>
	/// 次へ進むボタンを押して表示中の演出をスキップする
	/// </summary>
	private void CbSkipEffect()
	{
		// SEARCH_WAIT is only left through this button. The zoom-in then leads to OPEN_CARD for a
		// single draw or a medal gacha, and to CONTENTS for a multi-item stone gacha. For example,
		// ten stone items go to CONTENTS, while ten medal items go straight to OPEN_CARD.
		if (mbrAnimState == eANIM_STATE.SEARCH_WAIT)
		{
			touchEffectObject.SetActive(false);

			HpUIAudioPlayer.StopSe(0.0f, eEASETYPE.EASE_IN);
			HpUIAudioPlayer.PlaySe(eSE_CUE_ID.UI_PUSH_001);

			mbrTitleEffect.FinishIdolSearchAnimation();
			mbrZoomInEffect.StartZoomInAnimation(() =>
			{
				if (mbrIsSingleGasha || !IsStoneGasha())
				{
					//シングルもしくはメダルガシャならカードをめくる演出へ
					mbrAnimState = eANIM_STATE.OPEN_CARD;
				}
				else
				{
					//複数枚 && 石ガシャならガシャリストを表示
					mbrAnimState = eANIM_STATE.CONTENTS;
				}
			}, (HpDef.eRARITY)mbrGashaResult.effectType);
		}

		// Both list phases forward the tap to the contents effect.
		if (mbrAnimState == eANIM_STATE.CONTENTS_WAIT)
		{
			mbrContentsEffect.SkipCurrentAnimation();
		}

		if (mbrAnimState == eANIM_STATE.ZOOMIN_CARD_WAIT)
		{
			mbrContentsEffect.SkipCurrentAnimation();
		}

		// The card effect decides for itself whether this tap may skip anything.
		if (mbrAnimState == eANIM_STATE.OPEN_CARD_WAIT)
		{
			mbrOpenCardEffect.SkipCardEffect();
		}
	}

	/// <summary>
	/// 全ての演出スキップを処理する
	/// </summary>
	private void CbSkipAllEffect()
	{
		mbrAnimState = eANIM_STATE.END;
	}

	/// <summary>
	/// ローディング処理
	/// </summary>
	private void CbLoadingScreen()
	{
		// The builder is advanced on every loading frame. Loading ends only when all counted
		// resources have arrived and the builder is done.
		gashaEffectBuilder.UpdateState();

		if (mbrIsFinishLoadingResoruce && gashaEffectBuilder.IsDone())
		{
			HpLoadingManager.EndLoading();
		}
	}

	/// <summary>
	/// ガシャを回す
	/// </summary>
	private void RequestDrawing()
	{
		//場合によっては通信を行わない
		if (HpTutorialManager.IsInTutorial())
		{
			//チュートリアル中は通信をせず固定データを使う
			mbrGashaResult = s_tutorialScoutResult;
			// The tutorial result is always treated as a single draw. The static field is cleared
			// so that the data is used only once.
			mbrIsSingleGasha = true;
			s_tutorialScoutResult = null;
			LoadAndCacheSpriteAndVoice();
		}
		else
		{
			HpRequestGashaDraw req = new HpRequestGashaDraw();
			req.user_id = HpDef.GetUserID();
			req.gashaID = s_gashaID;
			req.courseID = s_gashaCourse;
			req.currencyID = s_gashaCurrencyID;
			// CbRecieved handles a success and CbOnError handles a failure.
			HpAPIManager.ReqAPI<HpResponseGashaDraw>(eAPITYPE.GASHA_DRAW, CbRecieved, req, CbOnError);
		}
	}

	/// <summary>
	/// 受け取ったレスポンスを処理
	/// </summary>
	/// <param name="response">ガシャレスポンス</param>
	private void CbRecieved(HpResponseGashaDraw response)
	{
		mbrGashaResult = response;
		// The draw counts as single only when exactly one item came back.
		mbrIsSingleGasha = response.gashaItems.Count() == 1;

		//新規アイドルが存在するかどうか確認
		for (int i = 0; i < mbrGashaResult.gashaItems.Length; i++)
		{
			HpResponseGashaDrawItem item = mbrGashaResult.gashaItems[i];
			// The new-badge update runs at most once, even when several items are new characters.
			if (item.isNewCharacter)
			{
				HpDef.UpdateIdolMemoryNewBatch();
				break;
			}
		}

		LoadAndCacheSpriteAndVoice();
	}

	/// <summary>
	/// APIエラーのハンドリング
	/// </summary>
	/// <param name="error">エラー内容</param>
	/// <returns>自分が処理したらtrue。error_handler.csでの処理はスキップ</returns>
	private bool CbOnError(HpAPIError error)
	{
		// Only FORCE_RELOAD_SCREEN is handled here. It shows an error dialog whose OK button
		// reloads the gasha screen, and it returns true so the common handler is skipped. Any
		// other action returns false.
		if (error.action == "FORCE_RELOAD_SCREEN")
		{
			HpLoadingManager.InternalPause();
			HpDialogErrorMessageWindow.SetTexts(error.message);
			HpDialogCommonWindowBase.AddButton(false, "common/ok_button", () =>
			{
				HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.GASHA, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
			});
			HpDialogCommonWindowBase.SetOnPressBackKey(()=>{ /*何もしない*/ });

			HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW, null, false);

			return true;
		}

		return false;
	}

	/// <summary>
	/// 初期演出からアイドル探し演出へ移行する
	/// </summary>
	private void ShowSearchAnimations()
	{
		// The search animation's own callback only sets WAIT. Moving on from this phase happens in
		// CbSkipEffect while the state is still SEARCH_WAIT.
		mbrAnimState = eANIM_STATE.SEARCH_WAIT;
		mbrTitleEffect.StartIdolSearchAnimation(() =>
		{
			mbrAnimState = eANIM_STATE.WAIT;
		});

		// The touch effect and this sound are stopped again in the SEARCH_WAIT branch of
		// CbSkipEffect.
		touchEffectObject.gameObject.SetActive(true);

		HpUIAudioPlayer.PlayAnimationSe(eANIMATION_SE_CUE_ID.ANIM_GASHA_002, true);
	}

	/// <summary>
	/// スプライトのロードとキャッシュ
	/// </summary>
	private void LoadAndCacheSpriteAndVoice()
	{
		// Prefabを作る
		gashaEffectBuilder.Build(IsStoneGasha(), mbrIsSingleGasha);

		// ロードカウントの設定
		Dictionary<int, HpMasterCard> masterCards = HpMasterManager.GetMasterData<HpMasterCard>();
		Dictionary<int, HpMasterCharacter> masterCharacters = HpMasterManager.GetMasterData<HpMasterCharacter>();

		// ゲットするキャラクター一覧
		List<HpMasterCard> getCards = mbrGashaResult.gashaItems
			.Select(item => masterCards[item.cardId])
			.Distinct()
			.ToList();
		// Both lists are distinct, so repeated cards and characters are loaded once.
		mbrGetCharacters = getCards
			.Select(card => masterCharacters[card.characterId])
			.Distinct()
			.ToList();

		// ゲットするアイドルのうち初めて入手するアイドルのカードIDリスト
		List<int> newCharacterCardIds = mbrGashaResult.gashaItems
			.Where(item => item.isNewCharacter)
			.Select(item => item.cardId)
			.ToList();
		List<HpMasterCard> newCharacterCards = getCards
			.Where(card => newCharacterCardIds.Contains((int)card.keyId))
			.ToList();
		// Character keyIds of the first-time characters. The same ids drive voice loading here and
		// unloading in OnDestroy.
		mbrNewCharacterIds = newCharacterCards
			.Select(card => (int)masterCharacters[card.characterId].keyId)
			.Distinct()
			.ToList();

		// ゲットするキャラクター
		mbrTotalLoadResourceCount = mbrGetCharacters.Count + mbrNewCharacterIds.Count;
		// The total is raised while requests are already being issued. As an example, take ten
		// items with three characters, one of them new and one owning an SR card, two reversal
		// items and four distinct card/change pairs: the total is 3+1+1+2+4+1 = 12.
		mbrLoadSpriteCounter = 0;
		foreach (var character in mbrGetCharacters)
		{
			// ガシャ演出ではキャラクター１枚絵を使う
			character.DownloadAllSprites(() =>
			{
				LoadCount();
			});

			// ボイスのロード
			if (mbrNewCharacterIds.Contains((int)character.keyId))
			{
				// A voice is requested only for a first-time character. It was already counted in
				// the initial total.
				HpUIAudioPlayer.RequestSystemVoice((int)character.keyId, LoadCount, gameObject.name);
			}

			// ゲットするキャラクターがSRカードを含むならサインビデオをロードしておく
			if (getCards.Any(card => card.characterId == character.keyId && card.rarity >= (int)HpDef.eRARITY.SR))
			{
				// A character whose drawn cards include SR or higher also needs its sign sprite,
				// so the count goes up by one.
				mbrTotalLoadResourceCount++;
				character.GetSpriteSign((Sprite sprite) =>
				{
					LoadCount();
				});
			}
		}
		
		// 反転演出は反転用セリフスプライトが必要
		foreach (HpResponseGashaDrawItem item in mbrGashaResult.gashaItems)
		{
			// Every item with effectType above zero gets a reversal serif sprite. Duplicates are
			// counted again.
			if (item.effectType > 0)
			{
				mbrTotalLoadResourceCount++;
				int characterId = masterCards[item.cardId].characterId;
				masterCharacters[characterId].GetSpriteReversalSerif((Sprite sprite) =>
				{
					LoadCount();
				});
			}
		}

		// ゲットするカードは改二以降の１枚カットを読み込む
		IEnumerable<KeyValuePair<HpMasterCard, bool>> changeStatusPairs = mbrGashaResult.gashaItems
			.Select(item => new KeyValuePair<HpMasterCard, bool>(masterCards[item.cardId], item.IsChangeOnly()))
			.Distinct();

		// Pairs with the same master card and the same change flag collapse into one download.
		foreach (var changeStatusPair in changeStatusPairs)
		{
			mbrTotalLoadResourceCount++;

			// Items for which IsChangeOnly is true load the CHANGE costume. All others load
			// NORMAL.
			HpDef.eCHANGE_STATE state = changeStatusPair.Value ? HpDef.eCHANGE_STATE.CHANGE : HpDef.eCHANGE_STATE.NORMAL;
			HpDef.GetCardCostumeFromMasterCard(changeStatusPair.Key, state).DownloadAllSprites(LoadCount);
		}

		// 演出背景の読み込み
		mbrTotalLoadResourceCount++;
		List<string> paths = new List<string>();
		if (IsStoneGasha())
		{
			paths.Add(c_STONE_GASHA_BG_PATH);
			paths.Add(c_STONE_GASHA_ZOOM_BG_PATH);
		}
		else
		{
			paths.Add(c_NORMAL_GASHA_BG_PATH);
			paths.Add(c_NORMAL_GASHA_ZOOM_BG_PATH);
		}
		// Both backgrounds come back in one request and count as one resource: index 0 is the
		// effect background and index 1 is the zoom-in background.
		HpSpriteManager.RequestSprites(paths, (List<Sprite> sprites) =>
		{
			HpScreenGashaCommonUI.I.SetEffectBackground(sprites[0]);
			HpScreenGashaCommonUI.I.SetEffectZoomInBackgroud(sprites[1]);

			LoadCount();

		}, gameObject.name, string.Empty, true);
	}

	/// <summary>
	/// ロードカウント
	/// </summary>
	private void LoadCount()
	{
		// Progress is reported on every callback. The finished flag is set only when the counter
		// exactly equals the total.
		mbrLoadSpriteCounter++;
		HpLoadingManager.SetProgress(mbrLoadSpriteCounter, mbrTotalLoadResourceCount);
		if (mbrLoadSpriteCounter == mbrTotalLoadResourceCount)
		{
			mbrIsFinishLoadingResoruce = true;
		}
	}

	/// <summary>
	/// カードをめくる演出を表示する
	/// </summary>
	private void OpenCardEffect()
	{
		if (mbrContentsEffect != null)
		{
			// The contents list is hidden while a card opens. The callback shows it again before
			// the next pick.
			mbrContentsEffect.Hide();
		}

		mbrAnimState = eANIM_STATE.OPEN_CARD_WAIT;

		// isLastCard becomes dontDisactiveFlag, so the last card's effect stays visible after it
		// finishes.
		bool isLastCard = (mbrCardIndex + 1) == mbrGashaResult.gashaItems.Count();
		mbrOpenCardEffect.ShowCardEffect(mbrGashaResult.gashaItems[mbrCardIndex], () =>
		{
			// The index advances once per card. Example with three items: the callbacks take it to
			// 1 and 2 and loop, and at 3 the machine goes to END_EFFECT.
			mbrCardIndex++;
			if (mbrCardIndex == mbrGashaResult.gashaItems.Count())
			{
				//終了演出へ
				mbrAnimState = eANIM_STATE.END_EFFECT;
			}
			else if (IsStoneGasha() && !HpTutorialManager.IsInTutorial())
			{
				if (mbrContentsEffect != null)
				{
					mbrContentsEffect.Show();
				}

				//石ガシャならガシャリストを表示
				mbrAnimState = eANIM_STATE.ZOOMIN_CARD;
			}
			else
			{
				//メダルガシャならカード演出のループ
				mbrAnimState = eANIM_STATE.OPEN_CARD;
			}
		}, isLastCard);

		//メダルガシャは演出を省略する
		if (!IsStoneGasha())
		{
			// For a medal gacha the effect is skipped at once. SkipCardEffect still refuses for SR
			// and above or for reversal cards while animations remain queued.
			mbrOpenCardEffect.SkipCardEffect();
		}
	}

	/// <summary>
	/// 石ガシャ演出かどうか
	/// </summary>
	private bool IsStoneGasha()
	{
		//チュートリアルなら常に石ガシャ
		if (HpTutorialManager.IsInTutorial())
		{
			// The tutorial always uses the stone presentation.
			return true;
		}

		//プラチナ演出なら石ガシャ演出
		return s_isPlatinumEffect;
	}

	/// <summary>
	/// pulic変数(インスペクタで指定するGameObject)の入力漏れチェック
	/// </summary>
	private void ErrorCheckPublicObject()
	{
	}
	#endregion
}
