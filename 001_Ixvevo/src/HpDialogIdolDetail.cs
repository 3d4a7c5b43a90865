/*
 * Shows one idol card's details in a dialog and lets the player switch its costume and live
 * costume before closing. A caller first runs the static SetInputParam, which stores the card, the
 * dialog state, the unload flag and the close callback in static fields. Awake may then queue a
 * loading step that fetches card detail and every full-screen costume sprite. Start wires the
 * buttons, fills texts and gauges through UpdateDialogUi and builds the live-costume tab. Costume
 * buttons only edit the card's current ids in memory; when the dialog closes, cbPopDownEnter
 * compares them with the ids captured on entry, and if either changed it sends two change requests
 * and counts their replies before running the close callback.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/*
 * エントリ条件  SetInputParam
 */
public class HpDialogIdolDetail : MonoBehaviour
{
	/// <summary>
	/// Refers to the live instance from Awake until OnDestroy, and is null otherwise.
	/// </summary>
	public static HpDialogIdolDetail I = null;

	//----------------------------------------
	// パブリック変数
	//----------------------------------------
	public HpButtonEX		closeButton = null;
	public HpButtonEX		changeCostumeButton = null;
	public HpButtonEX		limitBreakDetailButton = null;
	public HpButtonEX		kizunaCheckButton = null;
	public Transform		changeLiveCostumeTabParent = null;
	[Header("Card Status")]
	public ScrollRect		scrollRect = null;
	public Text				charaNameText = null;
	public Text				charaLevelText = null;
	public Text				charaVocalText = null;
	public Text				charaDanceText = null;
	public Text				charaVisualText = null;
	public Transform		changeBeforeChara	= null;
	public Transform		changeAfterChara	= null;
	public Text				charaFlavorText = null;
	public Text				soloPerformanceNameText = null;
	public Text				soloPerformanceDetailText = null;
	public GameObject		specialPerformanceUiParent = null;
	public Text				specialPerformanceNameText = null;
	public Text				specialPerformanceDetailText = null;
	public Text				trustLevelText = null;
	public Text				fanNumText = null;
	public Text				limitBreakLevelText = null;
	public Text				specialLessonProgressText = null;

	[Header("Exp Gauge Image")]
	public Text				charaLevelExpText = null;
	public Text				trustLevelExpText = null;

	[Header("Exp Gauge Gauge")]
	public HpUIGauge		charaLevelBaseExpGauge = null;
	public HpUIGauge		trustLevelBaseExpGauge = null;

	public Image			charaTypeImage = null;
	public Sprite[]			charaTypeIconSprites  = null;

	//----------------------------------------
	// プライベート変数
	//----------------------------------------
	// ダイアログ
	private HpDialog mbrThisDialogComponent = null;

	/// <summary>
	/// Assigned from s_UserCard in UpdateDialogUi; the status setters and the kizuna button read
	/// the card and its master data through these.
	/// </summary>
	private HpUserCard mbrUserCard = null;
	private HpMasterCard mbrMasterCard = null;

	/// <summary>
	/// Costume id captured when UpdateDialogUi runs; cbPopDownEnter compares the card's current id
	/// against it to decide whether the change must be sent to the server.
	/// </summary>
	private UInt64 mbrEnteringCostumeId = 0;

	// ダイアログを開いた時のライブ衣装
	private UInt64 mbrEnteringLiveCostumeId = 0;

	// Card表示用プレハブ
	private HpCardDetail mbrBeforeCardDetail = null;
	/// <summary>
	/// Card views are created lazily, one per parent: the before view for costume type id 1 and the
	/// after view for any other id. Each view is therefore loaded at most once for the life of the
	/// dialog.
	/// </summary>
	private HpCardDetail mbrAfterCardDetail = null;

	// 衣装アセットのダウンロードを進めるのに必要なデータ
	private int mbrloadCostumeCount = 0;

	// 衣装、ライブ衣装の切り替え完了フラグ
	private int mbrTransitionRequestProgress = 0;
	/// <summary>
	/// cbPopDownEnter issues two requests, one for the costume and one for the live costume. The
	/// modal is hidden and the close callback runs only when the progress count reaches this value.
	/// </summary>
	private int mbrTransitionRequestMax = 2;

	[Multiline]
	[Header("Text Format")]
	public string changeCostumeAlertFormat = string.Empty;
	const string c_DivisionTextFormat = "{0}/{1}";
	const string c_MaxText = "MAX";
	const float c_MaxGaugeValue = 1f;
	const string c_ProgressFormat = "{0}%";
	/// <summary>
	/// Inputs written by SetInputParam before the dialog object exists; being static, they outlive
	/// each dialog instance.
	/// </summary>
	static HpUserCard s_UserCard = null;
	/// <summary>
	/// Starts as a default state so that Awake can read doReqDetail even if SetInputParam has not
	/// run.
	/// </summary>
	static HpIdolDetalDialogState s_IdolDetalDialogState = new HpIdolDetalDialogState();
	/// <summary>
	/// When true, OnDestroy releases the character and costume sprites. OnDestroy then sets it back
	/// to true, so a false passed to SetInputParam applies to one dialog only.
	/// </summary>
	static bool s_IsUnloadImage = false;
	/// <summary>
	/// Set to the face icon's Reload in SetInputParam and cleared after it is invoked, so it fires
	/// at most once per setup.
	/// </summary>
	static Action s_OnDialogClose = null;

	[Header("Animation")]
	public Animation	cardChangeAnim = null;

	const float c_IconBlinksTime = 2.0f;
	const string c_SEPARATE_SKILL = " / ";



	//----------------------------------------
	// Unity関数
	//----------------------------------------
	public void Awake()
	{
		I = this;
		// When the state asks for detail, RequestCardDetail is registered to run during loading;
		// it ends the loading itself once every costume sprite has arrived.
		if(s_IdolDetalDialogState.doReqDetail == true) {
			HpLoadingManager.SetLoadingProcessOnAwake(RequestCardDetail);
		}
	}

	public void OnDestroy()
	{
		if(s_IsUnloadImage)
		{
			// Releases the character's card sprites and each costume's full-screen sprite, the
			// same set that RequestCardDetail loads.
			s_IdolDetalDialogState.userCharacter.GetMasterCharacter().UnloadSpritesForCard();
			for(int i = 0; i < s_UserCard.costumes.Count;i++)
			{
				HpMasterCardCostume masterCostume = s_UserCard.costumes[i].GetMasterCardCostume();
				masterCostume.UnloadSpriteFullScreen();
			}
		}

		s_IsUnloadImage = true;
		I = null;
	}

	//=============================
	/*!	初期化 */
	//=============================
	public void Start()
	{
		// 自分の管理元HpDialog
		mbrThisDialogComponent = transform.GetComponent<HpDialog>();

		// ------------------ Public オブジェクトの Error Check ------------------
		ErrorCheckPublicObject();

		//----------------------------------------
		// 表示情報を更新
		//----------------------------------------
		SetVisiableButton();
		// Buttons are wired after SetVisiableButton, so hidden action buttons still carry
		// handlers.
		closeButton.OnClickUp(CbPressCloseButton);
		changeCostumeButton.OnClickUp(CbPressChangeCostumeButton);
		kizunaCheckButton.OnClickUp(CbDisplayKizunaCheckDialog);
		limitBreakDetailButton.OnClickUp(CbPressLimitBreakDetailButton);

		//	ダイアログをなくす時の処理
		mbrThisDialogComponent.SetOnPopDownEnter(cbPopDownEnter);

		// カード情報の表示更新
		UpdateDialogUi(s_IdolDetalDialogState.isDisplayMaxStatus);

		// Must run after UpdateDialogUi, because it reads mbrMasterCard, which UpdateDialogUi
		// assigns.
		CreateChangeTab();
	}

	//=============================
	/*!	更新 */
	//=============================
	public void Update()
	{
		// Vertical scrolling is allowed only while the vertical scrollbar is active.
		scrollRect.vertical	= scrollRect.verticalScrollbar.IsActive();
	}

	//=============================
	/*!	表示情報を更新 */
	//=============================
	public void UpdateDialogUi( bool bIsDisplayMaxLevel = false )
	{
		// Copies the static card into instance fields and records both costume ids as they are on
		// entry; cbPopDownEnter later compares against them.
		mbrUserCard = s_UserCard;
		mbrMasterCard = mbrUserCard.GetMasterCard();
		mbrEnteringCostumeId = mbrUserCard.currentCostume.id;
		mbrEnteringLiveCostumeId = mbrUserCard.currentLiveCostume.id;

		// 1行で表示出来る名前
		charaNameText.text	= mbrMasterCard.GetFormattedOneLinedName( s_UserCard.isChanged );

		// PerformanceData取得
		HpMasterPerformance ap_data = HpDef.SearchPerformance( mbrMasterCard.soloPerformanceId );
		// If the solo performance is missing, the solo texts are left as they were. effect1 must
		// exist, and effect2 is optional: when present it is appended after the separator, for
		// example 'A / B'.
		if ( ap_data != null )
		{
			HpMasterPerformanceEffect effect1 = HpDef.FindPerformanceEffect( ap_data.effect1Id );
			soloPerformanceNameText.text	= ap_data.name;
			soloPerformanceDetailText.text = effect1.description;
			HpMasterPerformanceEffect effect2 = HpDef.FindPerformanceEffect( ap_data.effect2Id);
			if( effect2 != null ){
				soloPerformanceDetailText.text += c_SEPARATE_SKILL;
				soloPerformanceDetailText.text += effect2.description;
			}
		}
		// PerformanceData取得
		HpMasterPerformance spap_data = HpDef.SearchPerformance( mbrMasterCard.spPerformanceId );
		// The whole special performance block is hidden when the card has none.
		specialPerformanceUiParent.SetActive( spap_data != null );
		if ( spap_data != null )
		{
			HpMasterPerformanceEffect effect1 = HpDef.FindPerformanceEffect( spap_data.effect1Id );
			specialPerformanceNameText.text		= spap_data.name;
			specialPerformanceDetailText.text	= effect1.description;
			HpMasterPerformanceEffect effect2 = HpDef.FindPerformanceEffect( spap_data.effect2Id );
			if( effect2 != null ){
				specialPerformanceDetailText.text += c_SEPARATE_SKILL;
				specialPerformanceDetailText.text += effect2.description;
			}
		}
		//----------------------------------------
		// アイドルタイプは変わらないのであとでとる
		//----------------------------------------
		charaTypeImage.sprite		= charaTypeIconSprites[mbrMasterCard.FindElement()];

		// 現在ステータスをセット
		if( !bIsDisplayMaxLevel) {
			// Either branch fills the same texts and gauges, from the card's actual progress or
			// from master-data maxima.
			SetCurrentStatus( mbrMasterCard );
		}
		// レベルマックス時ステータスをセット
		else {
			SetLevelMaxStatus( mbrMasterCard );
		}

		// Active only for cards that have been changed and are not change-only; the toggle look
		// and enabled are both set from the same condition.
		changeCostumeButton.SwitchToggle( s_UserCard.isChanged && !mbrMasterCard.IsChangeOnly() );
		changeCostumeButton.enabled = s_UserCard.isChanged && !mbrMasterCard.IsChangeOnly();

		// Ensures the card view for the current costume exists and refreshes the flavor text,
		// without playing the change effect.
		UpdateCostumeImage();
	}
		
	//=============================
	/*!	publicオブジェクトチェック */
	//=============================
	private void ErrorCheckPublicObject()
	{
	}

	//=============================
	/*!	ボタンの表示状態ctrl */
	//=============================
	private void SetVisiableButton()
	{
		// One flag controls all three action buttons, and CreateChangeTab also uses it to skip the
		// live-costume tab.
		bool bActionButtonVisiable = s_IdolDetalDialogState.isActionButtonVisiable;

		changeCostumeButton.gameObject.SetActive( bActionButtonVisiable );
		limitBreakDetailButton.gameObject.SetActive( bActionButtonVisiable );
		kizunaCheckButton.gameObject.SetActive( bActionButtonVisiable );
	}

	//=============================
	/*!切り替えタブを作成 */
	//=============================
	private void CreateChangeTab()
	{
		// The tab is built only when action buttons are visible and the card has more than one
		// live costume.
		if(s_IdolDetalDialogState.isActionButtonVisiable && !mbrMasterCard.IsNotMultipleLiveCostume())
		{
			List<HpCardDetailSwitchTabButtonParameter> tabButtonParamterList = new List<HpCardDetailSwitchTabButtonParameter>();

			var normalLiveCostumeParam = new HpCardDetailSwitchTabButtonParameter();
			normalLiveCostumeParam.buttonName = HpLocalizeManager.GetMessage("common/live_costume_normal").message;
			normalLiveCostumeParam.isLock = false;
			normalLiveCostumeParam.cbPushAction = () => {
				cbPressChangeLiveCostumeButton(HpDef.eCHANGE_STATE.NOT_CHANGE);
			};

			var specialLiveCostumeParam = new HpCardDetailSwitchTabButtonParameter();
			specialLiveCostumeParam.buttonName = HpLocalizeManager.GetMessage("common/live_costume_special").message;
			// The special tab stays locked until the card's special live costume is released; the
			// normal tab is never locked.
			specialLiveCostumeParam.isLock = !s_UserCard.IsReleasedLiveCostume();
			specialLiveCostumeParam.cbPushAction = () => {
				cbPressChangeLiveCostumeButton(HpDef.eCHANGE_STATE.CHANGE);
			};

			tabButtonParamterList.Add(normalLiveCostumeParam);
			tabButtonParamterList.Add(specialLiveCostumeParam);

			// Selects the initial tab from the current live costume. Type id 1 selects index 0,
			// the normal tab added first; any other id selects index 1, the special tab.
			int costumeType = s_UserCard.currentLiveCostume.GetMasterCardLiveCostume().GetCostumeTypeId();

			var loadData = HpCardDetailSwitchTab.Load(changeLiveCostumeTabParent, HpLocalizeManager.GetMessage("common/live_costume").message, tabButtonParamterList, costumeType == 1 ? 0 : 1);

			loadData.SetScale(0.93f);
		}
	}

	//=============================
	/*!	ステータスをカードの現在値に合わせる */
	//=============================
	private void SetCurrentStatus( HpMasterCard pMasterCard )
	{
		// レベル
		charaLevelText.text = string.Format( c_DivisionTextFormat,
											mbrUserCard.level.ToString(),
											mbrUserCard.CalculateMaxLevel() );

		// ステータス
		HpDef.eCARD_STATUS type = HpDef.eCARD_STATUS.STANDARD;
		// With the marathon special flag set, the event-adjusted stats are shown instead of the
		// standard ones.
		if (s_IdolDetalDialogState.isMarathonSpecialVisiable) type = HpDef.eCARD_STATUS.EVENT;
		charaVocalText.text = mbrUserCard.GetVocal(type).ToString();
		charaDanceText.text = mbrUserCard.GetDance(type).ToString();
		charaVisualText.text = mbrUserCard.GetVisual(type).ToString();

		//------------------------------
		//	カードExp
		//------------------------------
		int level_current = mbrUserCard.CalculateCurrentExp();
		int level_max = mbrUserCard.CalculateNextLevelExp();
		// A next-level requirement of zero or less means the card is at max: the text shows MAX
		// and the gauge is full. Otherwise, for example, 150 of 600 exp shows '150/600' and a
		// gauge of 0.25.
		if ( level_max > 0 )
		{
			charaLevelExpText.text = string.Format( c_DivisionTextFormat, level_current, level_max );
			float level_gauge_percentage = ( float )level_current / ( float )level_max;
			charaLevelBaseExpGauge.UpdateGauge( level_gauge_percentage );
		}
		else
		{
			charaLevelExpText.text = c_MaxText;
			charaLevelBaseExpGauge.UpdateGauge( c_MaxGaugeValue );
		}

		//------------------------------
		//　アイドル信頼度Exp
		//------------------------------
		HpUserCharacter user_character = s_IdolDetalDialogState.userCharacter;
		int trust_level_current = user_character.CalculateCurrentTrustExp();
		int trust_level_next = user_character.CalculateNextTrustLevelExp();
		// The same rule applies to trust. For example, 40 of 80 shows '40/80' and a half gauge,
		// and a non-positive next value shows MAX.
		if ( trust_level_next > 0 )
		{
			trustLevelExpText.text = string.Format( c_DivisionTextFormat, trust_level_current, trust_level_next );
			float trust_gauge_percentage = ( float )trust_level_current / ( float )trust_level_next;
			trustLevelBaseExpGauge.UpdateGauge( trust_gauge_percentage );
		}
		else
		{
			trustLevelExpText.text = c_MaxText;
			trustLevelBaseExpGauge.UpdateGauge( c_MaxGaugeValue );
		}
		// 限界突破と学習完了率は画像差し替えではないのであとでとる
		//------------------------------
		//　限界突破レベル
		//------------------------------
		limitBreakLevelText.text = string.Format( c_DivisionTextFormat, mbrUserCard.limitBreakingsCount, pMasterCard.limitBreakingsMaxCount );
		//------------------------------
		//　アイドル信頼度レベル
		//------------------------------
		trustLevelText.text = user_character.GetTrustLevel().ToString();
		//------------------------------
		//　ファン数
		//------------------------------
		fanNumText.text = HpDef.CreatePeopleNumString( user_character.fansCount );
		//------------------------------
		//　特訓進捗率
		//------------------------------
		specialLessonProgressText.text = String.Format(c_ProgressFormat, mbrUserCard.CalculateLessonProgress());
		UpdateCostumeImage();
	}
	//=============================
	/*!	ステータスをカードのレベルマックス時の値に合わせる */
	//=============================
	private void SetLevelMaxStatus( HpMasterCard pMasterCard )
	{
		// 以下はマスターから参照してレベルマックス時の値の計算する
		// レベル
		// 限界突破前のレベルマックス
		int character_level_mas = pMasterCard.levelMax + pMasterCard.limitBreakingLevelUp * pMasterCard.limitBreakingsMaxCount;

		// The max level is the base cap plus the level gained per limit break times the maximum
		// break count. For example, 40 + 10 × 4 shows '80/80'.
		charaLevelText.text = string.Format( c_DivisionTextFormat, character_level_mas, character_level_mas );

		//　カードExp
		charaLevelExpText.text = c_MaxText;

		// The level and trust gauges show full and MAX whatever the card's real progress is.
		charaLevelBaseExpGauge.UpdateGauge( c_MaxGaugeValue );

		//　ステータス
		charaVocalText.text = pMasterCard.vocalMax.ToString();
		charaDanceText.text = pMasterCard.danceMax.ToString();
		charaVisualText.text = pMasterCard.visualMax.ToString();

		//　アイドル信頼度Exp
		trustLevelExpText.text = c_MaxText; 
		trustLevelBaseExpGauge.UpdateGauge( c_MaxGaugeValue );

		//　限界突破レベル
		limitBreakLevelText.text = string.Format( c_DivisionTextFormat, pMasterCard.limitBreakingsMaxCount, pMasterCard.limitBreakingsMaxCount );

		// カードショップ遷移リンクの状態を変更
		CbChangeShopCostumeState();
	}


	//=============================
	/*!	カード画像を切り替える */
	//=============================
	void UpdateCostumeImage(bool bPlayEffect = false)
	{
		// The costume is resolved from the card's current costume, so it must be updated before
		// this runs. Its type id picks both the view parent and the effect animation name.
		HpMasterCardCostume masterCardCostume = HpDef.GetCardCostumeFromUserCard(s_UserCard);

		if (masterCardCostume.GetCostumeTypeId() == 1)
		{
			if (mbrBeforeCardDetail == null)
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

		if (bPlayEffect)
		{
			// Only the costume button passes true, so the change effect plays on a player press
			// and not while the dialog is first filled.
			cardChangeAnim.Play(HpDef.GetChangeCostumeEffectAnimName(masterCardCostume.GetCostumeTypeId()));
		}

		charaFlavorText.text = masterCardCostume.flavorText;
	}

	HpCardDetail SetCardDetailImage(Transform pParent)
	{
		// Loads a card detail view under the given parent and fills it from the static card and
		// character. Condition and special icons are added only when the state flags ask for them.
		HpCardDetail cardDetail = HpCardDetail.Load(pParent);
		cardDetail.SetData(s_UserCard, s_IdolDetalDialogState.userCharacter);

		if(s_IdolDetalDialogState.isSaikoLiveConditionVisiable == true)
		{
			// The character's condition is read from cached API data, not requested here.
			var condition = HpAPICacheData.GetSaikoLiveCache().GetConditionByCharaID(s_IdolDetalDialogState.userCharacter.characterId);
			cardDetail.SetConditionIcon(condition);
		}

		if (s_IdolDetalDialogState.isMarathonSpecialVisiable)
		{
			cardDetail.SetSpecialIcon();
		}

		return cardDetail;
	}

	/// <summary>
	/// 衣装イメージを取得する
	/// </summary>
	void RequestCardDetail()
	{
		// After the card detail arrives, a full-screen sprite load starts for every costume. Each
		// sprite callback increments mbrloadCostumeCount, and the callback that brings it up to
		// the costume count sets progress to full and ends loading. With three costumes, loading
		// ends on the third callback in whatever order they arrive.
		s_UserCard.RequestCardDetail(() =>
		{
			for (int i = 0; i < s_UserCard.costumes.Count; i++)
			{
				HpMasterCardCostume masterCostume = s_UserCard.costumes[i].GetMasterCardCostume();
				masterCostume.GetSpriteFullScreen(	( sprite ) =>
													{
														mbrloadCostumeCount++;
														if(mbrloadCostumeCount >= s_UserCard.costumes.Count)
                                                        {
															HpLoadingManager.SetProgress(1.0f, 1.0f);
															HpLoadingManager.EndLoading();
                                                        }
													});
			}
		});
	}

	/// <summary>
	/// 着せ替えボタンを押した処理
	/// </summary>
	private void CbPressChangeCostumeButton()
	{
		// Copies the switching costume's ids into currentCostume. Nothing is sent to the server
		// until the dialog closes.
		HpUserCardCostume costume = s_UserCard.GetSwitchingCostume();

		s_UserCard.currentCostume.id				= costume.id;
		s_UserCard.currentCostume.cardCostumeId		= costume.cardCostumeId;
		UpdateCostumeImage( true );
	}

	/// <summary>
	/// ライブ衣装切り替えボタンを押した処理
	/// </summary>
	private void cbPressChangeLiveCostumeButton(HpDef.eCHANGE_STATE eState)
	{
		// Like the costume button, this only changes the card's current live costume in memory;
		// cbPopDownEnter sends the change.
		HpUserCardLiveCostume costume = s_UserCard.ChangeLiveCostume(eState);
		s_UserCard.currentLiveCostume.id = costume.id;
		s_UserCard.currentLiveCostume.cardLiveCostumeId = costume.cardLiveCostumeId;
	}
	/// <summary>
	/// 限界突破内容確認ボタンを押した処理
	/// </summary>
	private void CbPressLimitBreakDetailButton()
	{
		// The limit break dialog reads the card set here, so it must be set before the dialog
		// request.
		HpDialogConfirmLimitBreakList.SetUserCard( s_UserCard );
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.CONFIRM_LIMITBREAK );
	}
	/// <summary>
	/// 着せ替え画面遷移有効状態変更
	/// </summary>
	private void CbChangeShopCostumeState()
	{
	}

	/// <summary>
	/// 絆一覧ボタンを押した処理
	/// </summary>
	private void CbDisplayKizunaCheckDialog()
	{
		// Passes only the character id, so the kizuna list opens without a deck.
		HpDialogKizunaList.SetInputParam( mbrMasterCard.characterId );
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.DECK_EDIT_KIZUNA_LIST );
	}

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	void CbPressCloseButton()
	{
		// Closing triggers the pop-down, which runs cbPopDownEnter and saves any costume change.
		mbrThisDialogComponent.CloseDialog();
	}

	private void cbPopDownEnter()
	{
		// If either id differs from its entry value, both change requests are sent under a modal
		// even when only one changed, because cbEndProcessingScreenTransition waits for two
		// replies. Otherwise the close callback runs at once.
		if( s_UserCard.currentCostume.id != mbrEnteringCostumeId ||
			s_UserCard.currentLiveCostume.id != mbrEnteringLiveCostumeId )
		{
			// 処理中常設モーダル表示
			HpLoadingManager.ShowLoading( HpLoadingManager.eLOADTYPE.DIALOG );

			// 衣装
			s_UserCard.RequestChangeCurrentCostume( cbEndProcessingScreenTransition );

			// ライブ衣装
			s_UserCard.RequestChangeCurrentLiveCostume( cbEndProcessingScreenTransition );
		}
		else
		{
			if(s_OnDialogClose != null)
			{
				s_OnDialogClose();
			}
			// Cleared so that a later close cannot invoke the same callback again.
			s_OnDialogClose = null;
		}
	}

	private void cbEndProcessingScreenTransition()
	{
		//	衣装、ライブ衣装の切り替えが完了したらモーダルを解除
		mbrTransitionRequestProgress++;

		// When the second reply arrives, the modal is hidden and the close callback runs.
		if( mbrTransitionRequestProgress >= mbrTransitionRequestMax )
		{
			// 処理中常設モーダル非表示
			HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);

			if(s_OnDialogClose != null)
			{
				s_OnDialogClose();
			}
			s_OnDialogClose = null;
		}
	}

	//	開いたらコールするちょっと面倒な処理
	public static void SetInputParam(HpFaceIcon pFaceIcon , HpIdolDetalDialogState pState = null, bool bIsUnloadImage = true  )
	{
		// A null state is replaced with a default one, so every display flag takes its default
		// value.
		if (pState == null)
		{
			pState = new HpIdolDetalDialogState();
		}

		// The card comes from the face icon, and the character is taken from the card when the
		// state has none.
		s_UserCard = pFaceIcon.GetUserCard();
		s_IdolDetalDialogState = pState;
		s_IsUnloadImage = bIsUnloadImage;

		if(pState.userCharacter == null)
		{
			s_IdolDetalDialogState.userCharacter = s_UserCard.GetUserCharacter();
		}

		// The face icon reloads only after the dialog has closed and any costume change has been
		// answered.
		s_OnDialogClose = pFaceIcon.Reload;
	}
}
