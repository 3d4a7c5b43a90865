/*
 * Shows the outcome of a gasha draw and plays its follow-up effects. SetInputParam stores the draw
 * response in static fields before the screen loads. The loading callback registered in Awake then
 * builds one data set per drawn card and counts the sprite, voice and review callbacks through
 * EndProcess until loading may end. Init, run from Start, reads those data sets to fill the scroll
 * list. Update then runs a per-frame state machine: the limit-break effect first, then dialogs
 * whose close callbacks advance the state, and finally the back button and a delayed review
 * dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Linq;

/// <summary>
/// ガチャ画面
/// </summary>
public class HpScreenGashaResult : MonoBehaviour {
	/// <summary>
	/// Set in Awake and cleared in OnDestroy.
	/// </summary>
	public static HpScreenGashaResult I;
	public ScrollRect scrollRect;
	public Scrollbar scrollbar;
	public HpScrollList scrollListSingle;
	public HpButton buttonRedraw;
	public HpButton buttonBack;
	public Transform header;
	public Transform globalMenuParent;
	public HpScreenGashaTutorial gashaResultTutorial;
	/// <summary>エフェクト　リミットブレイク</summary>
	[Header("LimitBreakEffect")]
	public Animation whiteOutAnimation;

#region 　エフェクト　プレミアムコイン

	[Header("PremiumCoin")]
	public GameObject premiumCoinObject;
	public GameObject premiumCoinBody;
	public HpAnimPlayer premiumCoinAnimPlayer;
	public Text displayPremiumLabel;
	public Text possesionCount;
	public Text rewardedCount;
	public readonly Vector3 c_PREMIUM_COIN_UI_POS = new Vector3(-360f, -326f, 0f);
	
#endregion

	/// <summary>レビューレスポンス</summary>
	HpResponseGetReview mbrReviewResult;
	
	/// <summary>アイドルなどのリスト</summary>
	List<HpScreenGashaResultIdolDataSet> mbrIdolDataSets;
	
	/// <summary>新しく開放された分析リスト</summary>
	List<int> mbrNewCharacterIds = new List<int>();
	
	/// <summary>新カードリスト</summary>
	List<int> mbrNewCardIds = new List<int>();
	
	/// <summary>リミットブレイク上昇カード情報</summary>
	List<HpLimitBreakCardData> mbrLimitBreakCards = new List<HpLimitBreakCardData>();
	
	/// <summary>リミットブレイク上昇カード情報(オーバーリミットブレイク)</summary>
	List<HpLimitBreakCardData> mbrOverLimitBreakCards = new List<HpLimitBreakCardData>();
	
	/// <summary>レビュー出現：遅延</summary>
	public float reviewDialogSpawnDelay = 2.0f;
	
	/// <summary>レビュー出現：カウント</summary>
	float mbrReviewDialogSpawnCount = 0.0f;
	
	/// <summary>リミットブレイク以降の出現遅延時間</summary>
	public float limitBreakDelay = 2.0f;
	
	/// <summary>リミットブレイク以降の出現遅延相互計算</summary>
	float mbrLimitBreakDelayCount = 0.0f;

	/// <summary>
	/// These fields are static so the draw is kept across screen loads; SetInputParam sets them.
	/// s_gashaDrawn marks a fresh draw and is cleared when loading ends, so the limit-break caches
	/// and the review timer are built once per draw.
	/// </summary>
	public static HpResponseGashaDraw s_gashaResult;
	public static bool s_gashaDrawn;
	static int s_gashaId = -1;
	/// <summary>
	/// Null unless Init saw the premium coin quantity change; SetInputParam resets it for each new
	/// draw.
	/// </summary>
	static HpGetPremiumCoinGashaEffectData s_premiumCoinData;

	/// <summary>
	/// リミットブレイク用アニメーションクラス
	/// </summary>
	HpLimitBreakAnimation mbrLimitBreakAnimation;
	
	/// <summary>
	/// ダウンロードの最大値
	/// </summary>
	int mbrMaxDownloadCount;
	
	/// <summary>
	/// ダウンロードカウント
	/// </summary>
	int mbrDownloadCount;
	
	/// <summary>
	/// 実行工程
	/// </summary>
	eEFFECT_PROCESS mbrProcess;
	/// <summary>
	/// The dialog WAIT_ states have no branch in Update. Each stays until its dialog's close
	/// callback sets the next request state, giving the chain limit break, bonus items, released
	/// story, premium coin, END.
	/// </summary>
	enum eEFFECT_PROCESS {
		WAIT,							// 待機
		LIMITBREAK_START,				// リミットブレイク
		WAIT_LIMITBREAK_START,			// リミットブレイク演出終了待ち
		LIMITBREAK,						// リミットブレイク演出開始
		WAIT_LIMITBREAK,				// リミットブレイク終了待ち
		REQ_LIMIT_BREAK_DIALOG,			// リミットブレイクダイアログ演出開始
		WAIT_LIMIT_BREAK_DIALOG,		// リミットブレイクダイアログ演出終了待ち
		REQ_RELEASED_STORY_DIALOG,		// 開放ストーリーダイアログ要求
		WAIT_RELEASED_STORY_DIALOG,		// 開放ストーリーダイアログ終了待ち
		REQ_OMAKE_DIALOG,				// おまけダイアログ要求
		WAIT_OMAKE_DIALOG,				// おまけダイアログ終了待ち
		REQ_PREMIUM_COIN_GET_UI,		// プレミアムコインゲットUI要求
		WAIT_PREMIUM_COIN_GET_UI,		// プレミアムコインゲットUI終了待ち
		END								// 終了
	}


	/// <summary>
	/// ローディング実行工程
	/// </summary>
	eLOADING_PROCESS mbrLoadingProcess;
	/// <summary>
	/// REQ_LOADING issues the requests once; WAIT_LOADING lasts until EndProcess has counted every
	/// expected callback; END lets cbLoadingScreen finish loading.
	/// </summary>
	enum eLOADING_PROCESS {
		REQ_LOADING,	// ローディングリクエスト
		WAIT_LOADING,	// ローディング終了待ち
		END				// 終了
	}
	

	public void Awake()
	{
		I = this;
		// The branches of cbLoadingScreen assume repeated calls: the first call issues requests
		// and a later call ends loading.
		HpLoadingManager.SetLoadingProcessOnAwake(this.cbLoadingScreen, false);
	}
	public void OnDestroy()
	{
		// The data sets exist only after the loading callback has run, so a null list is skipped.
		if(mbrIdolDataSets != null){
			for(int i = 0; i < mbrIdolDataSets.Count; ++i){
				HpUIAudioPlayer.UnloadSystemVoice(mbrIdolDataSets[i].userCard.GetMasterCard().characterId);
			}
		}
		I = null;
	}

	// Use this for initialization
	void Start ()
	{
		Init ();
	}

	// Update is called once per frame
	void Update ()
	{
		// WAIT picks the first step, checked in this order: limit-break animation, limit-break
		// dialog, bonus items, new characters outside the tutorial, premium coin, else END. The
		// back button stays disabled until END.
		if (mbrProcess == eEFFECT_PROCESS.WAIT) {
			this.buttonBack.SwitchToggle(false);
			
			// リミットブレイクあるよ
			if(mbrLimitBreakAnimation != null && mbrLimitBreakAnimation.IsAnimation()) {
				// With limitBreakDelay 2.0 at 60 frames per second, the effect starts after about
				// 120 frames.
				mbrLimitBreakDelayCount += Time.deltaTime;
				if(mbrLimitBreakDelayCount >= this.limitBreakDelay) {
					mbrProcess = eEFFECT_PROCESS.LIMITBREAK_START;
				}
			} else if(mbrLimitBreakCards.Count > 0 || mbrOverLimitBreakCards.Count > 0) {
				mbrProcess = eEFFECT_PROCESS.REQ_LIMIT_BREAK_DIALOG;
			} else if(s_gashaResult.gashaRewardItems.Any()) {
				mbrProcess = eEFFECT_PROCESS.REQ_OMAKE_DIALOG;
			} else if(mbrNewCharacterIds.Count > 0 && !HpTutorialManager.IsInTutorial()) {
				mbrProcess = eEFFECT_PROCESS.REQ_RELEASED_STORY_DIALOG;
			} else if(s_premiumCoinData != null) {
				mbrProcess = eEFFECT_PROCESS.REQ_PREMIUM_COIN_GET_UI;
			} else {
				mbrProcess = eEFFECT_PROCESS.END;
			}
		} else if (mbrProcess == eEFFECT_PROCESS.LIMITBREAK_START) {
			// The list-item light animations and the white-out play together; the next state waits
			// for both to finish.
			for(int i = 0; i < mbrIdolDataSets.Count; i++) {
				mbrIdolDataSets[i].PlayLightAnimation();
			}
			this.whiteOutAnimation.gameObject.SetActive(true);
			whiteOutAnimation.Play();
			mbrProcess = eEFFECT_PROCESS.WAIT_LIMITBREAK_START;
		} else if (mbrProcess == eEFFECT_PROCESS.WAIT_LIMITBREAK_START) {
			if(this.IsEndLimitBreakStartAnim())
			{
				mbrProcess = eEFFECT_PROCESS.LIMITBREAK;
			}
		} else if (mbrProcess == eEFFECT_PROCESS.LIMITBREAK) {
			for(int i = 0; i < mbrIdolDataSets.Count; i++) {
				mbrIdolDataSets[i].DisableAnimation();
			}
			this.whiteOutAnimation.gameObject.SetActive(false);
			mbrLimitBreakAnimation.InitAnimation(true, null);
			mbrLimitBreakAnimation.Play();
			mbrProcess = eEFFECT_PROCESS.WAIT_LIMITBREAK;
		} else if (mbrProcess == eEFFECT_PROCESS.WAIT_LIMITBREAK) {
			if(mbrLimitBreakAnimation.IsEndAnimation()) {
				mbrProcess = eEFFECT_PROCESS.REQ_LIMIT_BREAK_DIALOG;
			}
		// -----------------
		// ★ダイアログ
		// -----------------
		} else if (mbrProcess == eEFFECT_PROCESS.REQ_LIMIT_BREAK_DIALOG) {
			// チュートリアル中はダイアログを出さない
			if(HpTutorialManager.IsInTutorial()) {
				// In the tutorial the chain ends here, so the bonus, story and coin steps are
				// skipped as well.
				mbrProcess = eEFFECT_PROCESS.END;
			} else {
				mbrProcess = eEFFECT_PROCESS.WAIT_LIMIT_BREAK_DIALOG;
				HpDialogLimitBreakResult.SetInputParameter(mbrLimitBreakCards, mbrOverLimitBreakCards, () => {
					mbrProcess = eEFFECT_PROCESS.REQ_OMAKE_DIALOG;
				});
				HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.LIMIT_BREAK_RESULT, null, true);
			}
		}
		else if (mbrProcess == eEFFECT_PROCESS.REQ_OMAKE_DIALOG) {
			
			// At the end of this step the static reward items are emptied, so loading this screen
			// again for the same draw does not repeat the bonus dialog.
			mbrProcess = eEFFECT_PROCESS.WAIT_OMAKE_DIALOG;
			
			// Items with itemId 1000 are neither counted nor listed. Example: ids 1000, 5 and 7
			// add two items and show the dialog; id 1000 alone goes straight to the story step.
			int iLen = s_gashaResult.gashaRewardItems.Count(item => item.itemId != 1000);
			for (int j = 0; j < s_gashaResult.gashaRewardItems.Length; j++)
			{
                int iIdHpDef     = s_gashaResult.gashaRewardItems[j].itemId;
                int iQuantity    = s_gashaResult.gashaRewardItems[j].quantity;
                String sItemType = s_gashaResult.gashaRewardItems[j].itemType;
				if(iIdHpDef != 1000)
				{
					HpDialogRewardItemListWindow.AddItem(iIdHpDef, sItemType, iQuantity, HpDialogRewardItemListWindow.eITEM_TYPE.COMMON);
				}
			}

			if (iLen > 0)
			{
                HpDialogRewardItemListWindow.SetParam(HpLocalizeManager.GetMessage("bunus/omake").message, HpLocalizeManager.GetMessage ("bunus/reward_message").message, () =>
				{
					mbrProcess = eEFFECT_PROCESS.REQ_RELEASED_STORY_DIALOG;
				});
				HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.REWARD_ITEM_LIST_WINDOW, null, true);
			} else {
				mbrProcess = eEFFECT_PROCESS.REQ_RELEASED_STORY_DIALOG;
			}
			//オマケを見たら空に戻す
			s_gashaResult.gashaRewardItems = new HpResponseGashaRewardItem[0];
		} else if (mbrProcess == eEFFECT_PROCESS.REQ_RELEASED_STORY_DIALOG) {
			// Unlike the WAIT branch, this step does not check the tutorial flag.
			if(mbrNewCharacterIds.Count > 0) {
				mbrProcess = eEFFECT_PROCESS.WAIT_RELEASED_STORY_DIALOG;
				HpDialogReleasedStoryBase.SetInputParams(mbrNewCharacterIds, () => {
					mbrProcess = eEFFECT_PROCESS.REQ_PREMIUM_COIN_GET_UI;
				});
				HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.RELEASED_FIRST_STORY, null, true);
			} else {
				mbrProcess = eEFFECT_PROCESS.REQ_PREMIUM_COIN_GET_UI;
			}
		} else if (mbrProcess == eEFFECT_PROCESS.REQ_PREMIUM_COIN_GET_UI) {
			mbrProcess = eEFFECT_PROCESS.WAIT_PREMIUM_COIN_GET_UI;
			// If the coin animation has already played for this draw, the panel is set at its
			// final position and the chain ends. Otherwise END waits for the animation's end
			// callback, which also marks the animation as played.
			if (s_premiumCoinData != null) {
				EnablePremiumCoinLabel(s_premiumCoinData);
				if(s_premiumCoinData.playedAnimation) {
					premiumCoinBody.transform.localPosition = c_PREMIUM_COIN_UI_POS;
					mbrProcess = eEFFECT_PROCESS.END;
				} else {
					premiumCoinAnimPlayer.SetOnEndAll(()=>{
						s_premiumCoinData.playedAnimation = true;
						mbrProcess = eEFFECT_PROCESS.END;
					});
					premiumCoinAnimPlayer.PlayAll();
				}
			} else {
				mbrProcess = eEFFECT_PROCESS.END;
			}
		} else if (mbrProcess == eEFFECT_PROCESS.END) {
			// END runs every frame. A review counter above zero acts as a flag; it grows by frame
			// time and resets to zero at reviewDialogSpawnDelay (2.0 s by default). The review
			// dialog is therefore requested once, and only if the review is unanswered.
			this.buttonBack.SwitchToggle(true);
			// レビュー状態
			if(mbrReviewDialogSpawnCount > 0.0f) {
				mbrReviewDialogSpawnCount += Time.deltaTime;
				if(mbrReviewDialogSpawnCount >= reviewDialogSpawnDelay) {
					mbrReviewDialogSpawnCount = 0.0f;
					if(!mbrReviewResult.isAnswered) {
						HpDialogReview.SetInputParam(mbrReviewResult.review.gashaImagePath, mbrReviewResult.review.gashaDescription);
						HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.GASHA_REVIEW, null, true);
					}
				}
			}
		}
	}

	void Init ()
	{
		ErrorCheckPublicObject ();
		HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.BGM, name, HpAcbManager.eBGM_CUE_ID.BGM0026_GASHA_DRAW, true, 0L, 0.3f);
		HpGlobalMenu.Load (globalMenuParent, null);
		HpUIScreenTitle.Load (header, "gasha/gasha_result_title", () => {
			this.CbBackToScreenByButton();
		}, HpDef.eSCREEN_TITLE_TYPE.STANDARD);
		HpUIScreenHeader.Load (header ,HpDef.eHEADER_TYPE.SHOP, null);
		buttonRedraw.OnClickUp (() => {
			this.CbConfirm();
		});
		// In the tutorial the back button gets no click handler.
		if(!HpTutorialManager.IsInTutorial()) {
			buttonBack.OnClickUp (() => {
				this.CbBackToScreenByButton();
			});
		}
		// New card ids must be collected before CreateIdolList, which reads them for the NEW
		// badge.
		CreateNewCardList();
		CreateIdolList();
		gashaResultTutorial.TutorialCheck();

		// The cached quantity (0 when the item is not held) is read before UpdateUserItem
		// overwrites it. Example: 3 held and a response of 5 give effect data from 3 to 5; equal
		// quantities create no effect.
		if (s_gashaResult.user.item != null && s_gashaResult.user.item.IsValid())
		{
           HpResponseGashaDrawUserItem respItem = s_gashaResult.user.item;
            HpUserItems        userItems = HpUserData.GetUserItems();
			HpUserItem         cachedPremiumCoin = userItems.NullableFind(respItem.itemId);

			int oldPremiumCoinQty = GetQuantityPossession(cachedPremiumCoin);
			int newPremiumCoinQty = respItem.quantity;
			if(oldPremiumCoinQty != newPremiumCoinQty)
			{
				s_premiumCoinData = new HpGetPremiumCoinGashaEffectData() {
					quantityFrom = oldPremiumCoinQty,
					quantityTo = newPremiumCoinQty,
				};
				UpdateUserItem(userItems, respItem);
			}
		}

		whiteOutAnimation.gameObject.SetActive (false);
	}

	int GetQuantityPossession(HpUserItem premiumCoin) {
		int result = 0;
		if (premiumCoin != null) {
			result = premiumCoin.GetQuantity();
		}
		return result;
	}

	/// <summary>
	/// カード詳細をリクエスト
	/// </summary>
	/// <param name="item">Item.</param>
	void ReqCardDetail(HpScreenGashaResultListItem item)
	{
		HpUserCard card = item.GetCardData();
		// The user's stored card with the same cardId, not the list item's own copy, is passed to
		// the card detail screen.
		HpUserCard userCard = HpUserData.GetUserCards().cards.FirstOrDefault(_=>_.cardId == card.cardId);
		HpScreenCardDetail.SetInputParam(userCard, userCard.GetUserCharacter(), HpDef.eSCREENPATHTYPE.GASHA_RESULT, false);
		HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.CARD_DETAIL, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}

	/// <summary>
	/// 公開オブジェクトのエラーチェック
	/// </summary>
	void ErrorCheckPublicObject ()
	{

	}

	
	/// <summary>
	/// リミットブレイクの結果を保存する
	/// </summary>
	void GenerateLimitBreakCaches()
	{
		// Each drawn card is compared with the cached tables as they stood before this draw; the
		// response's characters are appended only after the loop.
		HpUserCards cards = (HpUserData.GetUserTable(HpDef.eUSERTABLE.CARD) as HpUserCards);
		List<HpUserCard> prevCard = cards.cards;
		HpUserCharacters characters = HpUserData.GetUserCharacters();
		List<HpUserCharacter> prevCharacter = characters.characters;

		for (int i = 0; i < mbrIdolDataSets.Count; i++)
		{
			var idolDataSet = mbrIdolDataSets[i];

			{
				// A character missing from the table joins the released story list.
				var hasCharacter = prevCharacter.Any(character => character.characterId == idolDataSet.masterCard.characterId);
				if (!hasCharacter) this.CreateNewCharacterList(idolDataSet.masterCard.characterId);
			}

			int index = prevCard.FindIndex(card => card.cardId == idolDataSet.userCard.cardId);

			// リミットブレイクがあるか
			if (idolDataSet.userCard.limitBreakingsCount > 0) {
				// The before count is 0 for an unowned card. Example: stored count 1 and drawn
				// count 2 log a change from 1 to 2.
				int beforeCount = 0;
				if(index > -1) {
					beforeCount = prevCard[index].limitBreakingsCount;
				}
				CreateLimitBreakLog(idolDataSet.userCard, beforeCount, idolDataSet.userCard.limitBreakingsCount);
			}
			// インデックスがなければ作る
			// インデックスがあれば上書き
			if (index == -1) {
				// Unowned cards are added as clones; owned cards take the new count and logs, so
				// later readers of the table see the merged state.
				prevCard.Add(idolDataSet.userCard.Clone());
			} else {
				prevCard[index].limitBreakingsCount = idolDataSet.userCard.limitBreakingsCount;
				prevCard[index].limitBreakingLogs = idolDataSet.userCard.limitBreakingLogs;
			}
		}
		// Only the normal limit-break list is passed to the animation.
		mbrLimitBreakAnimation.AddLimitBreakDatas(mbrLimitBreakCards);
		if (s_gashaResult.user.characters != null)
		{
			foreach (var respCharacter in s_gashaResult.user.characters)
			{
				HpUserData.GetUserCharacters ().characters.Add(new HpUserCharacter(respCharacter));
			}
		}
	}

	/// <summary>
	/// 分析開放リストをを作成
	/// </summary>
	/// <param name="sMasterCharacterId">Master character id.</param>
	void CreateNewCharacterList(int sMasterCharacterId)
	{
		mbrNewCharacterIds.Add(sMasterCharacterId);
	}

	/// <summary>
	/// リミットブレイクリスト作成
	/// </summary>
	/// <param name="pUserCard">P user card.</param>
	/// <param name="sBeforeCount">S before count.</param>
	/// <param name="sAfterCount">S after count.</param>
	void CreateLimitBreakLog(HpUserCard pUserCard, int sBeforeCount, int sAfterCount)
	{
		List<HpLimitBreakCardData> llist = new List<HpLimitBreakCardData>();
		// Before counts below the master maximum go to the normal list, others to the over-limit
		// list. Example: maximum 4 and before 4 pick the over-limit list.
		if(sBeforeCount < pUserCard.GetMasterCard().limitBreakingsMaxCount)
		{
			llist = this.mbrLimitBreakCards;
		} else {
			llist = this.mbrOverLimitBreakCards;
		}
		
		// A card already listed keeps its first before count; only its after count is updated.
		int index = llist.FindIndex(pData => pUserCard.cardId == pData.GetUserCard().cardId);
		if(index == -1) {
			HpLimitBreakCardData pData = new HpLimitBreakCardData(pUserCard , sBeforeCount, sAfterCount);
			llist.Add (pData);
		} else {
			llist[index].SetLimitBreakCount(sAfterCount);
		}
	}

	/// <summary>
	/// アイドルリスト作成
	/// </summary>
	void CreateIdolList()
	{
		// One group holds one scroll item per data set, in the same order.
		scrollListSingle.itemNumPerGroup = this.mbrIdolDataSets.Count;
		scrollListSingle.Create (0);

		for (int i = 0; i < scrollListSingle.itemNumPerGroup; i++)
		{
			HpScrollItem scrollItem = scrollListSingle.GetScrollItems()[i];
			HpScreenGashaResultListItem resultItem = scrollItem.GetComponent<HpScreenGashaResultListItem>();
			HpScreenGashaResultIdolDataSet dataSet = mbrIdolDataSets[i];
			int maxBreaking = HpDef.GetMasterCardByCardID(dataSet.userCard.cardId).limitBreakingsMaxCount;
			if(dataSet.userCard.limitBreakingsCount > 0)
			{
				resultItem.SetLimitBreak(dataSet.userCard.limitBreakingsCount, maxBreaking);
			}
			if(mbrNewCardIds.Contains(dataSet.userCard.cardId))
			{
				resultItem.SetNew();
			}

			resultItem.SetCardData(dataSet.userCard);
			// Binding lets the data set drive this item's light animation and its end check.
			dataSet.AddBindComponent(resultItem);
		}
		
		// 数値の計算幅を取得
		float targetScrollListWidth = (scrollListSingle.itemToClone.widthX + scrollListSingle.spacePerItem) * scrollListSingle.itemNumPerGroup;
		// スクロール値が少なかったら表示を消す
		if(scrollRect.GetComponent<RectTransform>().sizeDelta.x > targetScrollListWidth) {
			// Example: item width 200, spacing 20 and 3 cards give 660; a wider viewport hides the
			// scrollbar and disables scrolling.
			scrollbar.gameObject.SetActive(false);
			scrollRect.enabled = false;
		}

		scrollListSingle.theScrollRect.horizontalNormalizedPosition = 0;
	}

	void EnablePremiumCoinLabel(HpGetPremiumCoinGashaEffectData data) {
		string premiumCoinName = HpMasterItems.FindMasterItem(s_gashaResult.user.item.itemId).name;
		// The absolute difference shows the gain as positive. The possession label shows the old
		// quantity.
		int getQuantity = Mathf.Abs(data.quantityTo - data.quantityFrom);
		
		premiumCoinObject.SetActive(true);
		displayPremiumLabel.text = string.Format(HpLocalizeManager.GetMessage ("premiumcoin/user_possesion").message, premiumCoinName);
		possesionCount.text = data.quantityFrom.ToString ();
		rewardedCount.text = string.Format(HpLocalizeManager.GetMessage ("premiumcoin/gasha_reward").message, s_gashaResult.user.item.quantity.ToString (), getQuantity.ToString ());
	}

	void UpdateUserItem(HpUserItems userItems, HpResponseGashaDrawUserItem item) {
		userItems.SetItemQuantity(item.id, item.itemId, item.quantity, item.endAt, true);
	}
	
	void CreateNewCardList ()
	{
		for (int i = 0; i < s_gashaResult.gashaItems.Length; i++) {
			if(s_gashaResult.gashaItems[i].isNewCard){
				mbrNewCardIds.Add(s_gashaResult.gashaItems[i].cardId);
			}
		}
	}

	/// <summary>
	/// リミットブレイクスタート演出が終わったかどうか
	/// </summary>
	/// <returns><c>true</c>, if anim was ended, <c>false</c> otherwise.</returns>
	bool IsEndLimitBreakStartAnim()
	{
		// True only when every active bound item has finished and the white-out has stopped.
		for(int i = 0; i < mbrIdolDataSets.Count; i++) {
			if(!mbrIdolDataSets[i].IsEndAnimation()) {
				return false;
			}
		}
		// ホワイトアウト再生中
		if(whiteOutAnimation.isPlaying) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// リソースダウンロード終了管理
	/// </summary>
	private void cbLoadingScreen()
	{
		// リクエスト
		if (mbrLoadingProcess == eLOADING_PROCESS.REQ_LOADING)
		{
			// Set first so the requests below are issued on one call only.
			mbrLoadingProcess = eLOADING_PROCESS.WAIT_LOADING;

			// レビューの有無によって抽選
			if(s_gashaResult.isReview)
			{
				HpAPIManager.ReqAPI<HpResponseGetReview>(HpAPIDef.eAPITYPE.GET_REVIEW, cbRecieved, new HpRequestGeneric(), null, null);
				// Expected callbacks: 1 for the review, 1 per card, and 1 more for each card with
				// rarity 2 or higher and a limit break, which waits for both a sprite and a voice.
				// Example: review on and 3 cards with one qualifying give 5.
				mbrMaxDownloadCount++;
			}
			
			// IdolList作成
			mbrIdolDataSets = s_gashaResult.user.cards.Select(result => {
				var card = new HpUserCard(result, null);
				return new HpScreenGashaResultIdolDataSet(card);
			}).ToList();
			mbrMaxDownloadCount += mbrIdolDataSets.Count;
			
			for(int i = 0; i < mbrIdolDataSets.Count; i++) {
				// ★以上かつ限界突破の状態
				if(mbrIdolDataSets[i].masterCard.rarity >= 2 && mbrIdolDataSets[i].userCard.limitBreakingsCount > 0) {
					int lTempI = i;
					HpDef.GetCardCostumeFromUserCard(mbrIdolDataSets[lTempI].userCard).GetSpriteMydesk(sSprite => {
						this.EndProcess();
					});
					HpUIAudioPlayer.RequestSystemVoice(
						mbrIdolDataSets[lTempI].userCard.GetMasterCard().characterId,
						() => EndProcess(),
						name
					);
					mbrMaxDownloadCount ++;
				} else {
					this.EndProcess();
				}
			}
		}
		// ローディング終了待ち
		else if (mbrLoadingProcess == eLOADING_PROCESS.END && HpUIManager.I.InternalIsIdle ())
		{
			// リミットブレイクが終了してから実行しないといけない
			
			if(s_gashaDrawn)
			{
				// Runs once every callback is counted and the UI is idle. A fresh draw builds the
				// caches and the animation, and with a review sets the timer to 0.001. Otherwise
				// mbrLimitBreakAnimation stays null and Update skips the effect.
				mbrLimitBreakAnimation =  HpLimitBreakAnimation.Create(base.transform);
				GenerateLimitBreakCaches();
			}
			// レビュー状態比較
			if (s_gashaResult.isReview && s_gashaDrawn) {
				// 演出終了後にレビューを出すためカウントを開始
				mbrReviewDialogSpawnCount += 0.001f;
			}
			
			// スタート
			s_gashaDrawn = false;
			HpLoadingManager.EndLoading();
		}
	}

	private void cbRecieved(HpResponseGetReview response)
	{
		// The review response counts as one expected callback.
		mbrReviewResult = response;
		EndProcess();
	}

	/// <summary>
	/// 処理終了
	/// </summary>
	void EndProcess()
	{
		mbrDownloadCount ++;
		HpLoadingManager.SetProgress(mbrDownloadCount, mbrMaxDownloadCount);
		// Loading may end once the count reaches the expected total.
		if(mbrDownloadCount >= mbrMaxDownloadCount) {
			mbrLoadingProcess = eLOADING_PROCESS.END;
		}
	}

	private void CbBackToScreenByButton()
	{
		// Ignored while the review timer runs; otherwise returns to the gasha screen for the
		// stored gasha id.
		if (mbrReviewDialogSpawnCount > 0f)
		{
			return;
		}
		HpScreenGasha.SetInputParam (s_gashaId);
		HpUIManager.ReqScreen (HpDef.eSCREENPATHTYPE.GASHA, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}

	private void CbConfirm ()
	{
		// Ignored while the review timer runs.
		if (mbrReviewDialogSpawnCount > 0f)
		{
			return;
		}
		HpDialogGashaConfirm.OpenSuitableDialog ();
	}

	public void HoldItem (HpScreenGashaResultListItem pItem)
	{
		ReqCardDetail (pItem);
	}

    /// <summary>
    /// Must be called before this screen loads, since the loading callback and Init read
    /// s_gashaResult.
    /// </summary>
    public static void SetInputParam(int gashaId, HpResponseGashaDraw response)
    {
		s_gashaId     = gashaId;
		s_gashaResult = response;
        s_gashaDrawn  = true;
		s_premiumCoinData = null;
    }
}

/// <summary>
/// playedAnimation is set when the coin animation ends, so a later visit shows the final state
/// without replaying.
/// </summary>
public class HpGetPremiumCoinGashaEffectData {
	public int quantityFrom;
	public int quantityTo;
	public bool playedAnimation;
}
