/*
 * Shows the selected saiko live deck next to the helper friend or guest and the song and
 * difficulty chosen on the previous screen. The song, difficulty and friend come in as statics
 * through SetInputParam before the screen starts. Init restores the saved deck index, builds the
 * inert list and wires the tabs, arrows, swipe and buttons. ScrollUnitList is the one path that
 * changes mbrCurrentUnitIndex and saves it. The list hands the visible item back through
 * SetItemData. CbLiveStart checks LP, plays a pre-live performance and then calls StartLive, which
 * builds the live parameters and hands them to the live starter.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;				// DOTween

/// <summary>
/// ユニット選択画面.
/// </summary>
public class HpScreenSaikoLiveDeckSelect : MonoBehaviour {

	private const string		c_LOG_HEADER			= "[HpScreenSaikoLiveDeckSelect] ";
	private const int			c_CONSUMED_LP_AMOUNT	= 1;
	private const int			c_sPROGRESS_MAX			= 2;
	/// <summary>
	/// These statics outlive any one instance of the screen, so their values stay in place until
	/// SetInputParam is called again.
	/// </summary>
	private static OrDef.eDIFFICULTY	s_eCurrentDifficulty;
	private static HpFriendDataSet	s_pFriendSet		= null;

	public static HpScreenSaikoLiveDeckSelect	I		= null;

	/// <summary>
	/// Must run before Start, because Init reads s_pSongSet and s_eCurrentDifficulty through
	/// UpdateSongsUI.
	/// </summary>
	public static void SetInputParam( HpSongSet pSongSet, OrDef.eDIFFICULTY eCurrentDifficulty, HpFriendDataSet pFriendSet )
	{
		s_pSongSet			= pSongSet;
		s_eCurrentDifficulty = eCurrentDifficulty;
		s_pFriendSet		= pFriendSet;
	}

	public static HpFriendDataSet GetFriendData()
	{
		return s_pFriendSet;
	}

	public void Awake()
	{
		HpScreenSaikoLiveDeckSelect.I = this;
	}

	public void OnDestroy()
	{
		HpScreenSaikoLiveDeckSelect.I = null;
	}

	[SerializeField]
	private Text				textCurrentUnitName;
	[SerializeField]
	private Text				textTotal;
	[SerializeField]
	private Text				textVocal;
	[SerializeField]
	private Text				textDance;
	[SerializeField]
	private Text				textVisual;
	[SerializeField]
	private Text				textFan;
	[SerializeField]
	private Text				textFriendFan;
	[SerializeField]
	private Text				textFriendTotal;
	[SerializeField]
	private GameObject			iconFriend;
	[SerializeField]
	private GameObject			iconGuest;
	[SerializeField]
	private GameObject			objUI;
	[SerializeField]
	private Image				imageJacket		= null;
	[SerializeField]
	private HpTicker			tickerMusicName	= null;
	[SerializeField]
	private Text				textMusicName	= null;
	[SerializeField]
	private Text				textDifficulty	= null;
	[SerializeField]
	private Text				textDifficultylevel = null;
	[SerializeField]
	private List<UnityEngine.UI.Image>		musicDifficultyStars	= new List<UnityEngine.UI.Image>();
	[SerializeField]
	private Text				textHiScore			= null;
	[SerializeField]
	private Image				imagePassedRank		= null;
	[SerializeField]
	private Text				textNoRank			= null;
	[SerializeField]
	private List<Sprite>		clearRankSprites		= new List<Sprite>();
	[SerializeField]
	private List<Color>			textDifficultyColors	= new List<Color>();
	[SerializeField]
	private HpButtonEX			buttonPerformance	= null;
	[SerializeField]
	private HpButtonEX			buttonDeckEdit		= null;
	[SerializeField]
	private HpButtonEX			buttonLiveStart		= null;
	[SerializeField]
	private HpInertList			inertList			= null;
	[SerializeField]
	private List<HpButton>		tabButtons			= new List<HpButton>();
	[SerializeField]
	private HpButtonEX			nextUnitButton		= null;
	[SerializeField]
	private HpButtonEX			prevUnitButton		= null;
	[SerializeField]
	private Transform			parentFirendIcon	= null;
	[SerializeField]
	private float				swipeDistance		= 1;
	[SerializeField]
	private HpSwitchListItem	switchListItem		= null;
	private HpScreenSaikoLiveDeckSelectItem		mbrCurrentListItem		= null;
	private int					mbrCurrentUnitIndex = 0;
	private bool				mbrIsMouseInScrollableArea = false;
	private static HpSongSet	s_pSongSet			= null;
	[SerializeField]
	private UnityEngine.UI.Image	imageEffectBG	= null;
	[SerializeField]
	private GameObject			prefabPreLivePerformance	= null;
	[SerializeField]
	private Transform			performanceParent			= null;
	private int					mbrLoadedSpriteCount		= 0;

	void Start()
	{
		Init();
	}

	private void Init()
	{
		// The saved deck index under this key is written back by every ScrollUnitList call, so the
		// screen reopens on the last deck shown.
		mbrCurrentUnitIndex = HpLocalDataManager.Get<int>("DECK_INDEX_SAIKO_LIVE", 0);

		CheckInitObjects();

		inertList.itemNum = 5;
		inertList.Create(mbrCurrentUnitIndex);

		for (int i = 0; i < tabButtons.Count; ++i)
		{
			// The loop variable is copied so that each lambda keeps its own tab index. A tab to
			// the right of the current deck scrolls with isDirectionLeft true.
			int sIndex = i;
			tabButtons[sIndex].OnClickUp( () => {
					ScrollUnitList(sIndex, sIndex > mbrCurrentUnitIndex);
				} );
		}

		buttonPerformance.OnClickUp(CbPerformance);
		buttonDeckEdit.OnClickUp(CbDeckEdit);
		buttonLiveStart.OnClickUp(CbLiveStart);

		nextUnitButton.OnClickUp(() => ScrollUnitList(mbrCurrentUnitIndex + 1, true));
		prevUnitButton.OnClickUp(() => ScrollUnitList(mbrCurrentUnitIndex - 1, false));

		switchListItem.OnSwitchInStart = () => {
			int tabIndex = HpLocalDataManager.Get<int>("DECK_INDEX_SAIKO_LIVE", 0);
			if ( tabIndex != mbrCurrentUnitIndex )
			{
				ScrollUnitList( tabIndex, tabIndex > mbrCurrentUnitIndex );
				mbrCurrentUnitIndex = tabIndex;
			}
			CbSwitchInEnded();
		};

		// UpdateStatusUI returns at once while no list item has been handed over yet. The friend
		// totals stay 0 until UpdateFriendUI runs below.
		ScrollUnitList(mbrCurrentUnitIndex, true);

		// カードを取得
		mbrSaikoLiveDecks = HpUserData.GetUserDecks().saikoLiveDecks;

		mbrFriendFaceIcon = HpFaceIcon.LoadFaceIconXS(parentFirendIcon);

		UpdateFriendUI();
		UpdateSongsUI();
	}

	private void UpdateLoadingProgress()
	{
		mbrLoadedSpriteCount++;
		
		HpLoadingManager.SetProgress(mbrLoadedSpriteCount, c_sPROGRESS_MAX);
		if (c_sPROGRESS_MAX <= mbrLoadedSpriteCount)
		{
			HpLoadingManager.EndLoading();
		}
	}

	private void CheckInitObjects()
	{
	}

	void Update()
	{
		CheckSwipe();
	}
	
	/// <summary>
	/// スワイプチェック.
	/// </summary>
	private void CheckSwipe()
	{
		//本番ライブ中は動かないように
		if (mbrIsLiveInPreparation)
		{
			return;
		}

		// ダイアログ表示中はスワイプ無効
		if ( HpUIManager.IsDialogExistOnScreen() )
		{
			return;
		}

		Vector3 moveMouseVector = HpUIManager.GetMouseSwipeVector();

		// Only horizontal drags of at least swipeDistance count, and one swipe moves the list by a
		// single deck.
		if (Mathf.Abs(moveMouseVector.x) >= swipeDistance)
		{
			if (!mbrIsMouseInScrollableArea)
			{
				return;
			}

			// Dragging right (positive x) goes to the previous deck, and dragging left goes to the
			// next one.
			if (moveMouseVector.x > 0)
			{
				ScrollUnitList(mbrCurrentUnitIndex - 1, false);
			}
			else
			{
				ScrollUnitList(mbrCurrentUnitIndex + 1, true);
			}
		}

		// The flag is set on press and cleared on release. Because this check runs after the swipe
		// test, a press only affects swipes on later frames.
		if (Input.GetMouseButtonDown(0))
		{
			mbrIsMouseInScrollableArea = inertList.IsMouseInsideScrollableArea(HpUIManager.GetMainCanvas());
		}
		else if (Input.GetMouseButtonUp(0))
		{
			mbrIsMouseInScrollableArea = false;
		}
	}

	/// <summary>
	/// リストをスクロールする.
	/// </summary>
	/// <param name="index">スワイプ先のインデックス.</param>
	/// <param name="isDirectionLeft">if set to <c>true</c> 左に行く場合.</param>
	private void ScrollUnitList(int index, bool isDirectionLeft)
	{
		// While the list is still tweening or a dialog is open, the request is dropped. The index,
		// the saved value and the tabs are then left unchanged.
		if (inertList.IsTweening() || HpUIManager.IsDialogExistOnScreen()){
			return;
		}

		// The index wraps around the tab count: with 5 tabs, -1 gives (5 - 1) % 5 = 4 and 5 gives
		// 10 % 5 = 0. An index below -Count would stay negative.
		mbrCurrentUnitIndex = (tabButtons.Count + index) % tabButtons.Count;

		inertList.GoToIndex(isDirectionLeft, mbrCurrentUnitIndex);

		// The index is saved at once so Init and OnSwitchInStart can restore it.
		HpLocalDataManager.Set<int>("DECK_INDEX_SAIKO_LIVE", mbrCurrentUnitIndex);
		HpLocalDataManager.Save();

		for (int i = 0; i < tabButtons.Count; ++i)
		{
			tabButtons[i].SwitchToggle(i == mbrCurrentUnitIndex);
		}

		UpdateStatusUI();
	}

	/// <summary>
	/// StatusのUIを更新する.
	/// </summary>
	private void UpdateStatusUI()
	{
		// Nothing is shown until SetItemData has supplied the current item.
		if (null == mbrCurrentListItem)
		{
			return;
		}

		// ステータスのUI更新
		int nVocal		= mbrCurrentListItem.GetTotalVocal();
		int nDance		= mbrCurrentListItem.GetTotalDance();
		int nVisual		= mbrCurrentListItem.GetTotalVisual();
		int nTotal		= nVocal + nDance + nVisual;
		// The friend's parameter total is added on top of the deck's own total. A deck sum of 3000
		// with a friend total of 1200 shows "4200(+1200)".
		textTotal.text	= string.Format("{0}(+{1})", nTotal + mbrFriendParamTotal, mbrFriendParamTotal);

		textVocal.text	= nVocal.ToString();
		textDance.text	= nDance.ToString();
		textVisual.text	= nVisual.ToString();

		// ファンの表示
		int nFanNum		= mbrCurrentListItem.GetFanNumber();
		// The "(+n)" fan suffix appears only when the friend brings at least one fan.
		if (0 < mbrFriendFanCount)
		{
			textFan.text = string.Format("{0}(+{1})", HpDef.CreatePeopleNumString(nFanNum + mbrFriendFanCount, true), HpDef.CreatePeopleNumString(mbrFriendFanCount, true));
		}
		else
		{
			textFan.text = HpDef.CreatePeopleNumString(nFanNum, true);
		}

		HpUserDeck pUserDecks	= mbrSaikoLiveDecks[mbrCurrentUnitIndex];
		textCurrentUnitName.text = pUserDecks.name;
	}

	/// <summary>
	/// アイテムのセット処理を行う.
	/// </summary>
	/// <param name="sIndex">アイテムインデックス.</param>
	/// <param name="pItem">セットするアイテムのオブジェクト.</param>
	public void SetItemData(int sIndex, HpScreenSaikoLiveDeckSelectItem pItem)
	{
		// インデックスがmbrCurrentUnitIndex以外ならば無効に
		if (sIndex != mbrCurrentUnitIndex)
		{
			// Items handed over for any other index are hidden, so only the current deck's item is
			// visible and kept in mbrCurrentListItem.
			pItem.gameObject.SetActive(false);
			return;
		}

		mbrCurrentListItem		= pItem;
		HpUserDeck pUserDecks	= mbrSaikoLiveDecks[mbrCurrentUnitIndex];
		pItem.SetItemData(pUserDecks);

		UpdateStatusUI();
	}

	/// <summary>
	/// NPCフレンド周りの更新
	/// </summary>
	private void UpdateFriendUI()
	{
		if (s_pFriendSet != null)
		{
			mbrFriendFaceIcon.SetCardData(s_pFriendSet.pUserCard);
			HpResponseCharacter pUnitData = s_pFriendSet.pFriendInfo.centerCharacter;
			textFriendFan.text = HpDef.CreatePeopleNumString(pUnitData.fansCount);
			// The fan count and parameter total are cached here so UpdateStatusUI can add them to
			// every deck's figures.
			mbrFriendFanCount = pUnitData.fansCount;

			// ステータスを合算しておく
			HpUserCard pUserCard = new HpUserCard(s_pFriendSet.pFriendInfo.centerCard);
			int nVocal = 0;
			int nDance = 0;
			int nVisual = 0;
			// The friend's vocal, dance and visual values are computed at the center card's own
			// level and summed into one number.
			pUserCard.CalculateParam(pUserCard.level, out nVocal, out nDance, out nVisual);
			mbrFriendParamTotal = nVocal + nDance + nVisual;
			textFriendTotal.text = mbrFriendParamTotal.ToString();
			iconFriend.SetActive( s_pFriendSet.eClass == HpDef.eSAIKO_LIVE_GUEST_CLASS.FRIEND );
			iconGuest.SetActive( s_pFriendSet.eClass == HpDef.eSAIKO_LIVE_GUEST_CLASS.GUEST );
		}
		else
		{
			// ライブスタートボタンが押された時 s_pFriendSet == nullは起きない
			mbrFriendFaceIcon.SetEnabled(false);
		}
	}

	/// <summary>
	/// 楽曲関連の更新
	/// </summary>
	private void UpdateSongsUI()
	{
		textMusicName.text = s_pSongSet.pMaster.title;
		tickerMusicName.SetTickerMode(HpTicker.eTickerMode.Auto, true);

		imageJacket.sprite = s_pSongSet.pJacketSprite;

		// The difficulty comes from the static input and is used as the key into the song's
		// difficulty table.
		HpSongDifficlty pSongDifficlty = s_pSongSet.pDifficulties[HpScreenSaikoLiveDeckSelect.s_eCurrentDifficulty];

		//Difficulty
		int nDifficultyLevel = pSongDifficlty.pMaster.level;
		textDifficultylevel.text = nDifficultyLevel.ToString();

		for (int i = 0; i < musicDifficultyStars.Count; ++i)
		{
			// Stars at index 0 through level-1 are shown. Level 3 shows the first three stars and
			// hides the rest.
			musicDifficultyStars[i].gameObject.SetActive(i < nDifficultyLevel);
		}

		textDifficulty.text = pSongDifficlty.eDifficulty.ToString();

		// Each of the three difficulties maps to a fixed color slot. Any other value keeps the
		// text's previous color.
		switch (pSongDifficlty.eDifficulty)
		{
			case OrDef.eDIFFICULTY.DEBUT:
				textDifficulty.color = textDifficultyColors[0];
				break;

			case OrDef.eDIFFICULTY.REGULAR:
				textDifficulty.color = textDifficultyColors[1];
				break;

			case OrDef.eDIFFICULTY.PRO:
				textDifficulty.color = textDifficultyColors[2];
				break;
		}

		// BEST
		int nBestScore = pSongDifficlty.pData.bestScore;
		// A best score of 0 or less is shown as "-".
		textHiScore.text =	(0 < nBestScore)? nBestScore.ToString() : "-";

		// Ranking
		if (nBestScore >= pSongDifficlty.pMaster.rankSsMinScore)
		{
			// Thresholds are checked from SS down, so the highest rank whose minimum the best
			// score meets is shown. A score below the B minimum shows the no-rank text and hides
			// the rank image.
			textNoRank.gameObject.SetActive(false);
			this.SetClearRank(OrDef.eRANK_TYPE.RANK_SS);
		}
		else if (nBestScore >= pSongDifficlty.pMaster.rankSMinScore)
		{
			textNoRank.gameObject.SetActive(false);
			this.SetClearRank(OrDef.eRANK_TYPE.RANK_S);
		}
		else if (nBestScore >= pSongDifficlty.pMaster.rankAMinScore)
		{
			textNoRank.gameObject.SetActive(false);
			this.SetClearRank(OrDef.eRANK_TYPE.RANK_A);
		}
		else if (nBestScore >= pSongDifficlty.pMaster.rankBMinScore)
		{
			textNoRank.gameObject.SetActive(false);
			this.SetClearRank(OrDef.eRANK_TYPE.RANK_B);
		}
		else
		{
			textNoRank.gameObject.SetActive(true);
			imagePassedRank.gameObject.SetActive(false);
		}
	}

	private void SetClearRank(OrDef.eRANK_TYPE eRankType)
	{
		switch (eRankType)
		{
			case OrDef.eRANK_TYPE.RANK_SS:
				// Sprites are taken from slots 4 down to 1 for SS through B. RANK_C sets no
				// sprite, so the image keeps whatever it showed before.
				imagePassedRank.sprite = clearRankSprites[4];
				break;
			case OrDef.eRANK_TYPE.RANK_S:
				imagePassedRank.sprite = clearRankSprites[3];
				break;
			case OrDef.eRANK_TYPE.RANK_A:
				imagePassedRank.sprite = clearRankSprites[2];
				break;
			case OrDef.eRANK_TYPE.RANK_B:
				imagePassedRank.sprite = clearRankSprites[1];
				break;
			case OrDef.eRANK_TYPE.RANK_C:
				break;
		}

		imagePassedRank.gameObject.SetActive(true);
		// SetNativeSize runs after the sprite is set so the image takes the size of the new
		// sprite.
		imagePassedRank.SetNativeSize();
	}

	/// <summary>
	/// ライブを開始する.
	/// </summary>
	private void StartLive()
	{
		HpUserDecks pDecks = HpUserData.GetUserDecks();
		HpUserDeck pUserDeck = pDecks.saikoLiveDecks[mbrCurrentUnitIndex];

		// デッキの確認
		Dictionary<int, float> dicMotivation	= new Dictionary<int, float>();
		HpUserCard[] cards	= pUserDeck.GetCards();

		for (int i = 0; i < cards.Length; ++i)
		{
			// Every card in the deck gets a fixed motivation of 0. Dictionary.Add throws if the
			// same card ID appears twice.
			dicMotivation.Add( cards[i].cardId, 0f );

		}

		// ReqScreen用のパラメータを設定
		HpScreenOmniLiveParam		param		= new HpScreenOmniLiveParam();
		param.eLiveType				= HpDef.eLIVE_TYPE.SAIKO_LIVE;
		param.eLiveDifficulty		= HpScreenSaikoLiveDeckSelect.s_eCurrentDifficulty;
		param.pCurrentSong			= s_pSongSet.pMaster;
		param.pUserDeck				= pUserDeck;
		param.pMotivationDict		= dicMotivation;	// モチベーション画面を使えないため、パラーメータは固定値
		param.pUserKizunaList		= HpUserData.GetUserKizunas().kizunas;

		// TOPに帰る為の設定
		HpScreenRhythmResultGroup.SetLiveParameters(
			new HpRhythmResultLiveParams()
			{
				liveType		= HpDef.eLIVE_TYPE.SAIKO_LIVE,
				selectedSongSet	= HpScreenSaikoLiveDeckSelect.s_pSongSet,
				deck			= pUserDeck,
			});

		// 編成画面へ行く時にデッキ選択画面に戻るモードに設定
		HpScreenDeckEdit.SetCurrentUnitIndex(HpScreenDeckEdit.eSCREEN_MODE.SAIKO_LIVE, mbrCurrentUnitIndex);

		// 最後に遊んだ曲と、難易度をUSER DATAに挿入する.openingで使う
		// これを行わないと、前回プレイした楽曲で始まる
		HpScreenSaikoLiveTop.SetDefaultSelectSong(HpScreenSaikoLiveDeckSelect.s_pSongSet, HpPlayType.CreateDifficulty(s_eCurrentDifficulty));

		// ライブ終了後の行き先を設定
		HpScreenRhythmResultGroup.SetNextAction( () => HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.SAIKO_LIVE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT ) );

		// The live ID, friend user ID and friend card ID go to the starter together with param.
		// The friend data is read without a null check.
		int					live_id				= HpScreenSaikoLiveTop.GetSaikoLiveData().saikoLive.id;
		HpResponseFriendInfo	pFriendInfo			= s_pFriendSet.pFriendInfo;
		uint				friend_user_id		= pFriendInfo.id;
		ulong				card_id				= (ulong)pFriendInfo.centerCard.id;

		// Stored live-play data is deleted before a new live is started.
		HpDef.DeleteLivePlayingData();
		HpSaikoOmniLiveStarter		starter		= new HpSaikoOmniLiveStarter(param, live_id, friend_user_id, card_id);
		HpOmniLiveStarter.StartOmniLive(starter, HpLoadingManager.eLOADTYPE.SCREEN_LIVE_PREPARATION);
	}

	//-----------------------------------------------------------
	// ボタンイベント
	//-----------------------------------------------------------
	/// <summary>
	/// SwitchIn の終了.
	/// </summary>
	private void CbSwitchInEnded()
	{
		// カードを取得. 開花などで変化があるのが、ここで起こる
		mbrSaikoLiveDecks = HpUserData.GetUserDecks().saikoLiveDecks;

		// フレンド情報画面からのリターン対策で、表示部分をリフレッシュ
		HpUserDeck pUserDecks	= mbrSaikoLiveDecks[mbrCurrentUnitIndex];
		// The deck list is fetched again just above, and the name and list item are refreshed from
		// that new copy.
		textCurrentUnitName.text = pUserDecks.name;

		mbrCurrentListItem.UpdateItemData(pUserDecks);

		// The friend data is refreshed before UpdateStatusUI so the status totals use the new
		// friend values.
		UpdateFriendUI();
		UpdateSongsUI();

		// 更新したフレンドデータで、ユニット情報を再更新する
		UpdateStatusUI();
	}

	/// <summary>
	/// CallBacks the performance.
	/// </summary>
	private void CbPerformance()
	{
		HpDialogPerformanceList.SetDeckDara(
			mbrSaikoLiveDecks[mbrCurrentUnitIndex]);
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.PERFORMANCE_LIST);
	}

	/// <summary>
	/// CallBacks the deck edit.
	/// </summary>
	private void CbDeckEdit()
	{
		// 編成画面へ行く時にデッキ選択画面に戻るモードに設定
		HpScreenSaikoLiveGroup.I.SetScreenIndexBeforeDeckEdit(HpScreenSaikoLiveGroup.eSCREEN_INDEX.DECK_SELECT);
		HpScreenDeckEdit.SetInputParam(HpScreenDeckEdit.eSCREEN_MODE.SAIKO_LIVE, HpDef.eSCREENPATHTYPE.SAIKO_LIVE_TOP);
		// SetInputParam is called on the deck edit screen just before the switch.
		switchListItem.SwitchScreen(-1);
	}

	/// <summary>
	/// CallBacks the live start.
	/// </summary>
	private void CbLiveStart()
	{
		// ライブスタート時にLP確認を行う
		int nLP = HpUserData.GetUserDataCommon().lp;
		// With less than 1 LP, the LP recovery dialog opens and the live does not start.
		if (nLP < 1)
		{
			HpDialogStaminaLpRecovery.SetRecoveryType(HpDef.eRECOVERY_TYPE.LP);
			HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.STAMINA_LP_RECOVERY);
			return;
		}

		/// BGMフェードアウト
		HpUIAudioPlayer.StopBgm(0.3f); 
		imageEffectBG.gameObject.SetActive(true);

		// ヘッダー非表示
		HpScreenSaikoLiveGroup.I.HideHeader();
		// BackKeyを押せなくする
		HpScreenSaikoLiveGroup.I.SetOnBackKeyPressed(() => {});

		// This flag stops CheckSwipe from acting for the rest of this screen's life, and the main
		// UI is hidden.
		mbrIsLiveInPreparation = true;
		objUI.SetActive(false);

		// 演出の生成
		GameObject			prefab		= Object.Instantiate(prefabPreLivePerformance);
		HpScreenSaikoLivePerformancePlayer	pPlayer = prefab.GetComponent<HpScreenSaikoLivePerformancePlayer>();

		prefab.transform.SetParent( performanceParent, false );
		pPlayer.gameObject.SetActive(true);

		// Flow: when the performance player finishes Init, the code waits 0.3 s, hides the effect
		// background and calls Play with StartLive passed as its callback.
		pPlayer.Init( s_pFriendSet, () =>
			{
				HpWait.WaitSeconds(0.3f, () =>
					{
						// 背景フェードアウト開始
						imageEffectBG.gameObject.SetActive(false);
						pPlayer.Play( StartLive );
					} );
			});
	}

	public int GetCurrentUnitIndex() { return mbrCurrentUnitIndex; }

	/// <summary>
	/// The deck list is indexed by mbrCurrentUnitIndex. It is filled in Init and fetched again in
	/// CbSwitchInEnded.
	/// </summary>
	private List<HpUserDeck>			mbrSaikoLiveDecks	= null;
	private HpFaceIcon					mbrFriendFaceIcon   = null;
	private int							mbrFriendParamTotal = 0;
	private int							mbrFriendFanCount	= 0;
	private bool						mbrIsLiveInPreparation = false;
}
