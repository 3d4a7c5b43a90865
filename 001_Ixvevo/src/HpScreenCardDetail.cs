/*
 * Drives the card detail screen: it shows a card's stats, level and bond gauges, performances and
 * costume image, and lets the player switch costumes locally before moving on. Callers set the
 * static card, character and return screen with SetInputParam before the screen loads. Awake
 * registers a loading step that requests card detail and preloads each costume's full-screen
 * sprite, and Start copies the statics into members, wires the buttons and fills the UI. Costume
 * switches only edit s_UserCard; ScreenTransition compares the ids with those recorded on entry
 * and, if either differs, sends both change requests and runs the pending transition once both
 * have answered.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class HpScreenCardDetail : MonoBehaviour {
	private const string c_DivisionTextFormat   = "{0}/{1}";		// 分子と分母のフォーマット
	private const string c_MaxText				= "MAX";			// 最大レベルのテキスト
	private const float  c_MaxGaugeValue		= 1f;				// 最大時100％
	private const string c_ProgressFormat		= "{0}%";			// プログレス用のフォーマット
	private const float  c_IconBlinksTime		= 2f;				// メダルアイコンがちらつく時間
	private const string c_SEPARATE_SKILL		= " / ";			// （スキルとスキルの間）

	/// <summary>
	/// Set in Awake and cleared in OnDestroy.
	/// </summary>
	public static HpScreenCardDetail I;		// シングルトン

	/// <summary>
	/// Static inputs filled by SetInputParam before the screen is requested; Start and the
	/// callbacks read them, and costume switches write into s_UserCard directly.
	/// </summary>
	private static HpUserCard						s_UserCard;		// カード情報
	private static HpUserCharacter					s_UserCharacter;// キャラクター情報
	private static bool								s_IsActionButtonVisiable;	// アクションボタン表示フラグ

	public HpButtonEX					changeCostumeButton;		// 衣装変更ボタン
	public HpButtonEX					fullScreenButton;			// フル画像の表示ボタン
	public HpButtonEX					kizunaCheckButton;			// 絆チェックボタン
	public HpButtonEX					saveCardToAlbumButton;		// アルバムに登録機能
	public HpButtonEX					specialLessonButton;		// 特別レッスンボタン
	public HpButtonEX					lessonButton;				// 通常レッスンボタン
	public HpButtonEX					limitBreakingDetailButton;	// 限界突破の詳細ボタン
	public HpButtonEX					openUseLimitBreakItemDialog;// 限界突破ダイアログを開く
	public Transform					changeLiveCostumeTabParent; // ライブ衣装変更タブ

	[Header("Card Status")]
	public ScrollRect					scrollRect;
	public Text							charaNameText;				// キャラクター名
	public Text							charaLevelText;				// キャラクターレベル
	public Text							charaVocalText;				// ボーカル
	public Text							charaDanceText;				// ダンス
	public Text							charaVisualText;			// ビジュアル
	public Text							charaSkillNameText;			// スキル名
	public Text							charaSkillDetailText;		// スキル詳細
	public Transform					changeBeforeChara;			// 通常衣装のカード
	public Transform					changeAfterChara;			// 星4衣装のカード
	public Text							charaFlavorText;			// 説明文
	public Text							soloPerformanceNameText;	// パフォーマンス名
	public Text							soloPerformanceDetailText;	// パフォーマンスの説明
	public GameObject					specialPerformanceUiParent;	// スペパフ部分の親タブ
	public Text							specialPerformanceNameText;	// スペパフ名
	public Text							specialPerformanceDetailText;	// スペパフの説明
	public Text							trustLevelText;				// 絆レベル
	public Text							fanNumText;					// ファン数
	public Text							limitBreakingLevelText;		// 限界突破レベル
	public Text							specialLessonProgressText;	// 特別レッスン進行度

	[Header("Exp Gauge Text")]
	public Text							charaLevelExpText;			// キャラクターレベルのEXP
	public Text							trustLevelExpText;			// 絆レベルの上限EXP

	[Header("Exp  Gauge Image")]
	public HpUIGauge					charaLevelBaseExpGauge;				// キャラクターレベルのgauge
	public HpUIGauge					trustLevelBaseExpGauge;				// 絆レベルのgauge
	public Image						charaTypeImage;				// 属性のイメージ
	public Sprite[]						charaTypeIconSprites;		// 属性のイメージ

	[Header("Animation")]
	public Animation					cardChangeAnim;				//! 衣装変更アニメーション

	private HpUserCard					mbrUserCard;				// 変更後のカード情報
	private HpMasterCard				mbrMasterCard;				// マスターデータ
	/// <summary>
	/// Ids recorded on entry; ScreenTransition compares the current ids with these to decide
	/// whether change requests must be sent.
	/// </summary>
	private ulong						mbrEnteringCostumeId;		// この詳細画面に入った時のID
	private ulong						mbrEnteringLiveCostumeId;	// この詳細画面に入った時のライブ衣装変更ID
	/// <summary>
	/// True while the two change requests are pending; ScreenTransition returns at once while it is
	/// set, so a second press cannot start another pair.
	/// </summary>
	private bool						mbrSendingRequest;			// 通信中はtrue
	private HpCardDetail				mbrBeforeCardDetail;		// カード詳細
	private HpCardDetail				mbrAfterCardDetail;			// カード詳細
	/// <summary>
	/// Counts finished full-screen sprite loads in RequestCardDetail; loading ends once this
	/// reaches the costume count.
	/// </summary>
	private int							mbrloadCostumeCount;		// スプライトをロードした回数

	[Multiline]
	[Header("Text Format")]
	public string										changeCostumeAlertFormat = string.Empty;   // 衣装変更ダイアログの本文のフォーマット
	/// <summary>
	/// Counts change-request completions; when it reaches mbrTransitionRequestMax (2: one for the
	/// costume, one for the live costume), the deferred transition runs.
	/// </summary>
	private int											mbrTransitionRequestProgress;		// 画面遷移時に発行したリクエストがいくつあるか
	private int											mbrTransitionRequestMax = 2;		// 画面遷移時に発行するリクエストの数


	#region Menu Screen Callback


	//! IDをセットする
	static HpDef.eSCREENPATHTYPE	s_BackScreenType = HpDef.eSCREENPATHTYPE.IDOL_LIST;
	/// <summary>
	/// Must be called before the screen is created; passing false for bIsActionButtonVisiable hides
	/// the action buttons and the live costume tabs.
	/// </summary>
	public static void SetInputParam(HpUserCard pUserCard, HpUserCharacter pUserCharacter, HpDef.eSCREENPATHTYPE eBackScreentType, bool bIsActionButtonVisiable = true)
	{
		s_UserCard = pUserCard;
		s_UserCharacter = pUserCharacter;
		s_BackScreenType = eBackScreentType;
		s_IsActionButtonVisiable = bIsActionButtonVisiable;
	}

	//! カードを更新する
	public static void SetUserCard(HpUserCard pUserCard)
	{
		// Replaces only the static card; the member copies taken in Start are left as they are.
		s_UserCard = pUserCard;
	}

	#endregion

	#region MonoBehaviour コールバック

	//! Awake
	public void Awake()
	{
		I = this;

		// Registers RequestCardDetail as the loading step, so card data and costume sprites are
		// fetched while loading is shown.
		HpLoadingManager.SetLoadingProcessOnAwake(RequestCardDetail);
	}

	public void OnDestroy()
	{
		// Unloads the sprites of the character and of every costume of the card, the same costumes
		// whose sprites RequestCardDetail loads.
		s_UserCharacter.GetMasterCharacter().UnloadAllSprites();

		for(int i = 0; i < s_UserCard.costumes.Count; i++)
		{
			HpMasterCardCostume eachCostume = s_UserCard.costumes[i].GetMasterCardCostume();
			eachCostume.UnloadAllSprites();
		}

		I = null;
	}

	//! Start
	public void Start()
	{
		ErrorCheckPublicObject();

		HpUIAudioPlayer.PlayBgmAfterLoading( HpUIAudioPlayer.eBGM_TYPE.BGM, gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0008_TRAININGMENU);

		// Order matters: SetInitialValue fills mbrUserCard and mbrMasterCard, which
		// SetVisiableButton, UpdateDialogUi and CreateChangeTab all read.
		SetInitialValue();
		SetClickEvent();
		SetVisiableButton();
		UpdateDialogUi();
		CreateChangeTab();

		HpGlobalMenu.Load(transform,
		                  (HpDef.eSCREENPATHTYPE eScreenType, Action cbGlobalMenuProcess) =>
		                  {
			// Leaving through the global menu runs ScreenTransition with no follow-up action, so
			// pending costume changes are still sent; cbGlobalMenuProcess is not used.
			ScreenTransition();
			return true;
		});

		string title = HpLocalizeManager.GetMessage("carddetail/title").message;
		HpUIScreenTitle.Load(transform, title, 
							() => 
							{
			                    // The back button sends any pending costume changes first and then
			                    // returns to s_BackScreenType.
			                    ScreenTransition(cbBackToScreen);
							},
							HpDef.eSCREEN_TITLE_TYPE.STANDARD);

		HpUIScreenHeader.Load(transform, HpDef.eHEADER_TYPE.SHOP);
	}

	//! Update
	public void Update()
	{
		// Vertical scrolling is allowed only while the scrollbar is active; this is checked every
		// frame.
		scrollRect.vertical = scrollRect.verticalScrollbar.IsActive();
	}

	#endregion

	#region public メソッド

	//! ダイアログのUIを更新します。
	public void UpdateDialogUi()
	{
		charaNameText.text = mbrMasterCard.GetFormattedOneLinedName(mbrUserCard.isChanged);
		// The type icon is taken from charaTypeIconSprites at the index FindElement returns.
		charaTypeImage.sprite = charaTypeIconSprites[mbrMasterCard.FindElement()];

		// レベル
		int level = mbrUserCard.level;
		charaLevelText.text = string.Format(c_DivisionTextFormat, level.ToString(), mbrUserCard.CalculateMaxLevel());

		// 経験値ゲージと数値
		int currentLevelExp = mbrUserCard.CalculateCurrentExp();
		int nextLevelExp	= mbrUserCard.CalculateNextLevelExp();
		// Example: 30 exp into a level that needs 120 shows "30/120" and a gauge of 0.25; the
		// float casts keep the division from truncating to 0. A next value of 0 or less means max
		// level, shown as MAX with a full gauge.
		if (nextLevelExp > 0)
		{
			charaLevelExpText.text = string.Format(c_DivisionTextFormat, currentLevelExp, nextLevelExp);
			float value = ((float)currentLevelExp / (float)nextLevelExp);
			charaLevelBaseExpGauge.UpdateGauge(value);
		}
		else
		{
			// 最大レベルの場合
			charaLevelExpText.text = c_MaxText;
			charaLevelBaseExpGauge.UpdateGauge(c_MaxGaugeValue);
		}

		// ステータス
		charaVocalText.text = mbrUserCard.CalculateVocal(level).ToString();
		charaDanceText.text = mbrUserCard.CalculateDance(level).ToString();
		charaVisualText.text = mbrUserCard.CalculateVisual(level).ToString();

		//! ソロパフォーマンス
		HpMasterPerformance pSoloPerformance = HpDef.SearchPerformance (mbrMasterCard.soloPerformanceId);
		// If no solo performance is found, its texts are left unchanged; a second effect is
		// appended after " / ", giving for example "A / B".
		if(pSoloPerformance != null)
		{
			HpMasterPerformanceEffect pEffect = HpDef.FindPerformanceEffect(pSoloPerformance.effect1Id);

			soloPerformanceNameText.text   = pSoloPerformance.name;
			soloPerformanceDetailText.text = pEffect.description;

			HpMasterPerformanceEffect pEffect2 = HpDef.FindPerformanceEffect(pSoloPerformance.effect2Id);
			
			if( pEffect2 != null)
			{
				soloPerformanceDetailText.text += c_SEPARATE_SKILL;
				soloPerformanceDetailText.text += pEffect2.description;
			}
		}

		//! スペシャルパフォーマンス
		HpMasterPerformance pSpPerformance = HpDef.SearchPerformance (mbrMasterCard.spPerformanceId);

		// Unlike the solo performance, the whole special performance block is hidden when none is
		// found.
		specialPerformanceUiParent.SetActive(pSpPerformance != null);
		if(pSpPerformance != null)
		{
			HpMasterPerformanceEffect pEffect = HpDef.FindPerformanceEffect(pSpPerformance.effect1Id);

			specialPerformanceNameText.text   = pSpPerformance.name;
			specialPerformanceDetailText.text = pEffect.description;
			
			HpMasterPerformanceEffect pEffect2 = HpDef.FindPerformanceEffect(pSpPerformance.effect2Id);
			
			if( pEffect2 != null)
			{
				specialPerformanceDetailText.text += c_SEPARATE_SKILL;
				specialPerformanceDetailText.text += pEffect2.description;
			} 
		}

		// 絆レベル
		trustLevelText.text = s_UserCharacter.GetTrustLevel().ToString();

		// 絆経験値
		int currentTrustExp = s_UserCharacter.CalculateCurrentTrustExp();
		int nextTrustLevelExp = s_UserCharacter.CalculateNextTrustLevelExp();
		// Same rule as the level gauge: a positive next value shows current/next; otherwise MAX
		// with a full gauge.
		if (nextTrustLevelExp > 0)
		{
			trustLevelExpText.text = string.Format(c_DivisionTextFormat, currentTrustExp, nextTrustLevelExp);
			float value = ((float)currentTrustExp / (float)nextTrustLevelExp);
			trustLevelBaseExpGauge.UpdateGauge(value);
		}
		else
		{
			// 最大レベルの場合
			trustLevelExpText.text = c_MaxText;
			trustLevelBaseExpGauge.UpdateGauge(c_MaxGaugeValue);
		}

		// 限界突破レベル
		limitBreakingLevelText.text = string.Format(c_DivisionTextFormat, mbrUserCard.limitBreakingsCount, mbrMasterCard.limitBreakingsMaxCount);

		// ファン数
		fanNumText.text = HpDef.CreatePeopleNumString(s_UserCharacter.fansCount);

		// 特別レッスンの進行度
		specialLessonProgressText.text = string.Format(c_ProgressFormat, mbrUserCard.CalculateLessonProgress());
		
		// 衣装変更可能な場合のみボタン有効
		changeCostumeButton.SwitchToggle(s_UserCard.isChanged && !mbrMasterCard.IsChangeOnly());
		// Costume switching is offered only when the card isChanged and its master is not
		// change-only; the toggle look and the enabled state use the same condition.
		changeCostumeButton.enabled = s_UserCard.isChanged && !mbrMasterCard.IsChangeOnly();
		
		// The item dialog stays enabled while breakthroughs remain: at 2/4 it is enabled, at 4/4
		// it is disabled.
		openUseLimitBreakItemDialog.enabled = mbrUserCard.limitBreakingsCount < mbrMasterCard.limitBreakingsMaxCount;
		openUseLimitBreakItemDialog.SwitchToggle(mbrUserCard.limitBreakingsCount < mbrMasterCard.limitBreakingsMaxCount);

		// Called here without the effect, so the first fill shows the image with no animation.
		UpdateCostumeImage();
	}

	//! カード名を設定する
	public void SetCardName(HpDialogConfirmSaveCardToAlbum dialogCofirmSaveCardToAlbum)
	{
		dialogCofirmSaveCardToAlbum.SetCardNameString(charaNameText.text);
	}

	//! カード保存処理
	public void SaveCardToAlbum()
	{
	}

	//! カード情報を更新する
	public void UpdateCardDetail()
	{
		// Each holder exists only once its costume type has been shown, hence the null checks;
		// both reload from s_UserCard.
		if (mbrAfterCardDetail != null)
		{
			mbrAfterCardDetail.ReloadLimitBreakIcon(s_UserCard);						// 限界突破状況を更新
		}

		if (mbrBeforeCardDetail != null)
		{
			mbrBeforeCardDetail.ReloadLimitBreakIcon(s_UserCard);
		}
	}
	#endregion


	#region Private メソッド

	//! 共通オブジェクトのエラーチェック
	private  void ErrorCheckPublicObject()
	{

	}

	//! ボタンのイベント設定
	private void SetClickEvent()
	{
		// The kizuna, full-screen and limit break item buttons open their dialogs directly. The
		// lesson, special lesson and limit break detail buttons go through ScreenTransition, so
		// costume changes are sent first.
		changeCostumeButton	.OnClickUp(cbPressChangeCostumeButton);
		fullScreenButton	.OnClickUp(cbDispFullScreenCharaImage);
		kizunaCheckButton	.OnClickUp(cbDispKizunaCheckScreen);
		specialLessonButton.OnClickUp(cbDispSpecialLessonScreen);
		lessonButton		.OnClickUp(cbDispLessonScreen);
		limitBreakingDetailButton.OnClickUp(cbDispConfirmLimitBreakDialog);
		openUseLimitBreakItemDialog.OnClickUp(cbOpenUseLimitBreakDialogButton);
	}

	//! 初期値設定
	private void SetInitialValue()
	{
		mbrUserCard				= s_UserCard;
		// The master record is looked up by cardId, and the costume ids are recorded for the
		// comparison in ScreenTransition.
		mbrMasterCard 			= HpMasterManager.GetMasterDataCard()[mbrUserCard.cardId];
		mbrEnteringCostumeId	= mbrUserCard.currentCostume.id;
		mbrEnteringLiveCostumeId = mbrUserCard.currentLiveCostume.id;
	}

	//! ボタンの表示・非表示処理
	private void SetVisiableButton()
	{
		changeCostumeButton.gameObject			.SetActive (s_IsActionButtonVisiable);
		kizunaCheckButton.gameObject			.SetActive (s_IsActionButtonVisiable);
		specialLessonButton.gameObject			.SetActive (s_IsActionButtonVisiable);
		lessonButton.gameObject					.SetActive (s_IsActionButtonVisiable);
		limitBreakingDetailButton.gameObject	.SetActive (s_IsActionButtonVisiable);
		
		// The limit break item button also needs CanLimitBreaking, which is false for rarity 0.
		openUseLimitBreakItemDialog.gameObject	.SetActive (s_IsActionButtonVisiable && CanLimitBreaking());	// Rcardが持つ限界突破UIをなくすので、Rcard判別フラグを使うべきではない
	}


	private bool CanLimitBreaking()
	{
		return mbrMasterCard.rarity != 0;
	}



	// 衣装を作成
	private void CreateChangeTab()
	{
		// Tabs are built only when action buttons are visible and IsNotMultipleLiveCostume is
		// false.
		if(s_IsActionButtonVisiable && !mbrMasterCard.IsNotMultipleLiveCostume())
		{
			List<HpCardDetailSwitchTabButtonParameter> pParameter = new List<HpCardDetailSwitchTabButtonParameter>();

			// タブを２つ作成（通常・ヘッドドレス）
			HpCardDetailSwitchTabButtonParameter pNormalLiveParameter = new HpCardDetailSwitchTabButtonParameter();
			pNormalLiveParameter.buttonName	= HpLocalizeManager.GetMessage("common/live_costume_normal").message;
			pNormalLiveParameter.isLock		= false;
			// Each tab's action switches the live costume in s_UserCard. The normal tab is never
			// locked; the special tab stays locked until IsReleasedLiveCostume is true.
			pNormalLiveParameter.cbPushAction = () => cbPressChangeLiveCostumeButton(HpDef.eCHANGE_STATE.NOT_CHANGE);
			pParameter.Add(pNormalLiveParameter);

			HpCardDetailSwitchTabButtonParameter pSpecialLiveParameter = new HpCardDetailSwitchTabButtonParameter();
			pSpecialLiveParameter.buttonName	= HpLocalizeManager.GetMessage("common/live_costume_special").message;
			pSpecialLiveParameter.isLock		= !s_UserCard.IsReleasedLiveCostume();
			pSpecialLiveParameter.cbPushAction = () => cbPressChangeLiveCostumeButton(HpDef.eCHANGE_STATE.CHANGE);
			pParameter.Add(pSpecialLiveParameter);

			// A current live costume of type id 1 selects the first (normal) tab; any other type
			// selects the second.
			int sSelectTabIndex = (s_UserCard.currentLiveCostume.GetMasterCardLiveCostume().GetCostumeTypeId() == 1)? 0 : 1;
			string strTitle	= HpLocalizeManager.GetMessage("common/live_costume").message;

			// No reference to the tab row is kept; its presses reach this screen only through the
			// lambdas above.
			HpCardDetailSwitchTab.Load(changeLiveCostumeTabParent, strTitle, pParameter, sSelectTabIndex);
		}
	}

	//! 衣装の変更処理
	private void UpdateCostumeImage(bool bPlayEffect = false)
	{
		// Type id 1 uses the changeBeforeChara holder and any other type the changeAfterChara
		// holder; each HpCardDetail is created once and reused on later switches.
		HpMasterCardCostume masterCostume = HpDef.GetCardCostumeFromUserCard(s_UserCard);
		
		// 衣装を変更する前
		if(masterCostume.GetCostumeTypeId() == 1)
		{
			if(mbrBeforeCardDetail == null)
			{
				mbrBeforeCardDetail = SetCardDetailImage(changeBeforeChara);
			}
		}
		else
		{
			if (mbrAfterCardDetail == null)
			{
				mbrAfterCardDetail = SetCardDetailImage(changeAfterChara);
			}
		}

		if(bPlayEffect)
		{
			// Only the costume switch passes true; the animation name is chosen from the costume
			// type id.
			cardChangeAnim.Play(HpDef.GetChangeCostumeEffectAnimName(masterCostume.GetCostumeTypeId()));
		}

		//! フレーバーテキスト
		charaFlavorText.text = masterCostume.flavorText;
	}
	
	private HpCardDetail SetCardDetailImage(Transform pParent)
	{ 
		// Loads a card detail object under pParent and fills it from the static card and
		// character.
		HpCardDetail pObj = HpCardDetail.Load(pParent);
        pObj.SetData(s_UserCard, s_UserCharacter);
		
		return pObj;
	}

	//! 各画面へ遷移する前に共通で行われる処理
	private void ScreenTransition(Action cbTransitionAction = null)
	{
		// 通信中は切り替わらないように
		if(mbrSendingRequest)
		{
			return;
		}

		// 衣装の設定が変わったときのみ、サーバに通知
		if(s_UserCard.currentCostume.id != mbrEnteringCostumeId || s_UserCard.currentLiveCostume.id != mbrEnteringLiveCostumeId)
		{
			HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
			mbrSendingRequest = true;
			mbrTransitionRequestProgress = 0;
			s_UserCard.RequestChangeCurrentCostume(() => cbEndProcessingScreenTransition(cbTransitionAction));
			s_UserCard.RequestChangeCurrentLiveCostume(() => cbEndProcessingScreenTransition(cbTransitionAction));
		}
		else
		{
			if (cbTransitionAction != null)
			{
				// Nothing changed, so the action runs at once, with no loading and no requests.
				cbTransitionAction();
			}
		}
	}

	//! カード詳細
	void RequestCardDetail()
	{
		// After the server answers, every costume's full-screen sprite is requested. Each
		// completion increments mbrloadCostumeCount, and loading ends when it reaches
		// costumes.Count; with three costumes, this is the third callback, in whatever order they
		// arrive.
		s_UserCard.RequestCardDetail(() =>
		{
			// Resources内の画像をすべてロード（衣装が切り替わっても対応しきる）
			for (int i = 0; i < s_UserCard.costumes.Count; ++i)
			{
				HpMasterCardCostume pCostume = s_UserCard.costumes[i].GetMasterCardCostume();
				pCostume.GetSpriteFullScreen((Sprite sprite)=>{
					mbrloadCostumeCount++;
					if(mbrloadCostumeCount >= s_UserCard.costumes.Count)
					{
						//ローディング終了
						HpLoadingManager.SetProgress(1.0f);
						HpLoadingManager.EndLoading();
					}
				});
			}

		});
	}


	#region コールバック関数

	//! 表示していた画面に戻る
	private void cbBackToScreen ()
	{
		HpUIManager.ReqScreen(s_BackScreenType);
	}

	//! 衣装を切り替えるボタンが押された時の処理
	private void cbPressChangeCostumeButton()
	{
		// 衣装を切り替えたカードを作成
		HpUserCardCostume	switchedCostume  = s_UserCard.GetSwitchingCostume();
		// Copying the switched ids into currentCostume makes ScreenTransition see a change on
		// leaving; the image is then redrawn with the animation.
		s_UserCard.currentCostume.id = switchedCostume.id;
		s_UserCard.currentCostume.cardCostumeId = switchedCostume.cardCostumeId;

		// キャラクター立ち絵を変更
		UpdateCostumeImage(true);

	}

	//! ライブ衣装変更ボタンが押された時の処理
	private void cbPressChangeLiveCostumeButton(HpDef.eCHANGE_STATE eState)
	{
		// ライブ衣装を切り替えたカードを作成
		HpUserCardLiveCostume switchedLiveCostume = s_UserCard.ChangeLiveCostume(eState);
		// Only the live costume ids change here; nothing is redrawn, and the change is sent on
		// leaving.
		s_UserCard.currentLiveCostume.id = switchedLiveCostume.id;
		s_UserCard.currentLiveCostume.cardLiveCostumeId = switchedLiveCostume.cardLiveCostumeId;
	}

	//! フル画像表示ダイアログを表示する
	private void cbDispFullScreenCharaImage()
	{
		// Opens as a dialog without ScreenTransition, so pending costume changes are not sent
		// first.
		HpDialogFullScreenImage.SetFullScreenImage(mbrUserCard, s_UserCharacter.GetMasterCharacter());
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.FULL_SCREEN_IMAGE);   // 立ち絵をダイアログで最大化する
	}

	// 絆一覧ダイアログを表示
	void cbDispKizunaCheckScreen()
	{
		HpDialogKizunaList.SetInputParam(mbrMasterCard.characterId);
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.DECK_EDIT_KIZUNA_LIST);
	}

	//! 特別レッスン画面を表示する
	private void cbDispSpecialLessonScreen()
	{
		ScreenTransition(()=>{
			HpScreenSpecialLesson.SetInputParam(s_UserCard);
			HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.SPECIAL_LESSON);
		});
	}

	//! 通常のレッスン画面の表示
	void cbDispLessonScreen()
	{
		ScreenTransition(()=>{
			HpScreenLessonTop.SetInputParam(s_UserCard);
			HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.LESSON_TOP);
		});
	}


	//! 限界突破のダイアログを表示
	void cbDispConfirmLimitBreakDialog()
	{
		ScreenTransition(()=>{
			HpDialogConfirmLimitBreakList.SetUserCard(s_UserCard);
			HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.CONFIRM_LIMITBREAK);
		});

	}

	//! 限界突破ダイアログを開く
	void cbOpenUseLimitBreakDialogButton()
	{
		HpDialogUseLimitBreakItem.SetInputParam(mbrMasterCard, mbrUserCard);
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.USE_LIMIT_BREAK_ITEM);
	}

	//! 画面遷移前の処理を完了する
	private void cbEndProcessingScreenTransition(Action cbTransitionAction = null)
	{
		// Called once by each change request. Only the second call hides loading, runs the action
		// and then clears mbrSendingRequest, so the guard stays set while the action runs.
		mbrTransitionRequestProgress++;
		if (mbrTransitionRequestProgress >= mbrTransitionRequestMax)
		{
			HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);

			if (cbTransitionAction!= null)
			{
				cbTransitionAction();
			}

			mbrSendingRequest = false;
		}
	}

	#endregion

	#endregion
}
