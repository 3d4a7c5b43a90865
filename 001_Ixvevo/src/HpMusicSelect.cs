using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 楽曲選択UI
/// </summary>
public class HpMusicSelect : MonoBehaviour
{
	/// <summary>
	/// Init sets its item count to the number of songs and calls Create; the prev and next buttons
	/// move it one item at a time.
	/// </summary>
	[SerializeField]
	private HpScrollLoop					musicScroll;						// 曲のスクロールリスト
	[SerializeField]
	private CanvasGroup						pickUpPanel;						// ピックアップ
	[SerializeField]
	private CanvasGroup						campaignPickUpIcon;					// キャンペーンピックアップアイコン
	[SerializeField]
	private CanvasGroup						missionSongIcon;					// ミッション対象曲アイコン
	[SerializeField]
	private GameObject						missionDifficultyIcon;				// ミッション対象曲の難易度アイコン
	[SerializeField]
	private GameObject						newPanel;							// NEWアイコン
	[SerializeField]
	private Text							scoreUpValue;						// スコアアップ対象ピックアップに表示する
	[SerializeField]
	private HpButtonEX						buttonJacket;						// ジャケット
	[SerializeField]
	private HpButtonEX						buttonPrev;							// 黒ボタン左
	[SerializeField]
	private HpButtonEX						buttonNext;							// 黒ボタン右
	[SerializeField]
	private HpButtonEX						buttonMusicDetail;					// 曲情報ボタン
	[SerializeField]
	private Image							imageJacket;						// ジャケットイメージ
    [SerializeField]
    private GameObject                      labelNotDownloadedYet;              // 未ダウンロードラベル
    [SerializeField]
	private Text							textMusicName;						// 曲名
	[SerializeField]
	private HpTicker 						tickerMusicName;					// ティッカー
	[SerializeField]
	private Transform						playTypeButtonsParent;				// HpMusicSelectPlayTypeButtons を生成するときの親
	
	[Header("Contents")]
	//--　ライブ難易度--
	[SerializeField]
	private GameObject						objLiveLevel;						// ライブ難易度 parant
	[SerializeField]
	private Text							textEventLiveLevel;					// ライブ難易度 text 

    [Space]
    //--　ハイスコア --
    [SerializeField]
	private GameObject						objHiScore;							// ハイスコア parent
	[SerializeField]
	private Text							textHiScore;						// ハイスコア

	//--　クリアランク --
	[SerializeField, Space]
	private GameObject						objRank;							// クリアランク parent
	[SerializeField]
	private Text							textNoRank;							// NORANK表示
	[SerializeField]
	private Image							imageRank;							// SSランク画像
	/// <summary>
	/// SetClearRank reads indices 1 to 4 (B, A, S, SS), so the list needs at least five sprites;
	/// index 0 is not read here.
	/// </summary>
	[SerializeField]
	private List<Sprite>					clearRankSprites = new List<Sprite>();
    
	//--　難易度 --
	[SerializeField, Space]
	private GameObject						objDifficulty;						// 難易度 parent
	[SerializeField]
	private Text							textMusicDifficulty;				// 難易度
	[SerializeField]
	private List<Image>						musicDifficultyStars	= new List<Image>();


	/// <summary>
	/// Set by Init, by the play-type buttons, and forced to PRO in CbOnChangedCurrentSongSet; read
	/// when filling scroll items and when checking campaign pickups.
	/// </summary>
	private			HpPlayType				mbrCurrentPlayType;					// 現在のプレーの種類（難易度など）
	private			System.Action<HpSongSet>mbrCbOnChangeSelected;				// 表示している曲が変わったときのコールバック
	private			System.Action<HpPlayType>mbrCbOnChangePlayType;				// 難易度が変わったときのコールバック
	/// <summary>
	/// Incremented once per finished sprite batch; the download callback fires when it reaches
	/// c_sPROGRESS_MAX.
	/// </summary>
	private			int						mbrLoadedSpriteCount;				// スプライトのロード数
	private			eMUSICINFO_UI_TYPE		mbrMusicInfoUiType;					// 曲情報を元に作るUIの種類
	/// <summary>
	/// Created on the first locked song as a child of the jacket image, then only shown or hidden
	/// for later songs.
	/// </summary>
	private			HpMusicSelectLockedItem	mbrLockedThumb;						// ロックされた曲画像
	private			GameObject				mbrLockedThumbObj;
	private			HpMusicSelectPlayTypeButtons	mbrPlayTypeButtons;			// 対象選択ボタン
	
	private	const 	string	c_PATH_PREFAB				= "Prefab/HpMusicSelect";	// プレハブパス
	private	const 	string	c_LOG_HEADER				= "[HpMusicSelect] ";		// ログのヘッダ
	private	const 	float	c_SCROLL_DURATION			= 0.2f;						// スクロールの速さ
	private const int 		c_MUSIC_DIFFICULTY_MAX 		= 12;						// 画像で星星として表示する数を超えないように
	private const string 	c_SPRITE_DIR_NAME 			= "HpMusicSelect";			// スプライトキャッシュディレクトリ名
	/// <summary>
	/// Delay before the first pickup fade starts in Init; later cycles are paced by the 3 second
	/// wait in CbPickupFadeEnd.
	/// </summary>
	private const float 	c_PICKUP_FADE_INTERVAL 		= 3.0f;						// ピックアップアニメーションが動き出すまでの間隔
	private const float 	c_PICKUP_FADE_DURATION 		= 0.0f;						// フェード時間
	/// <summary>
	/// Icons start alternating only when more than this many apply, and the same value is the
	/// offset from the current icon to the next. For example, with 3 icons and index 4, current is
	/// 4 % 3 = 1 and next is 5 % 3 = 2.
	/// </summary>
	private const int 		c_ENABLE_SWITCING_DISPLAY_ICON_COUNT 
														= 1;						// 表記を切り替えるのに必要なアイコン表示数
	/// <summary>
	/// Matches the two RequestSprites batches, jackets and backgrounds.
	/// </summary>
	private const int 		c_sPROGRESS_MAX 			= 2;						// 進捗計算用のダウンロード数最大値
	
	/// <summary>
	/// 曲選択UIを内包するUIの種類
	/// </summary>
	public enum eMUSICINFO_UI_TYPE
	{
		/// <summary>
		/// DEFAULT hides live level and clear rank, SAIKO_LIVE hides only live level, and
		/// EVENT_LIVE hides high score and clear rank (see Init).
		/// </summary>
		DEFAULT = 0,
		SAIKO_LIVE,
		EVENT_LIVE,
	}


	/// <summary>
	/// -1 means nothing is selected yet; SetSelected uses it to skip the slide sound on the first
	/// selection. GetCurrentSong indexes the song list with this value, so it needs a selection
	/// first.
	/// </summary>
	private int			mbrCurrentSelectIndex	= -1;							// 現在、中央に何番目のスクロールアイテムがいるか
	/// <summary>
	/// Filled in response order by SetMusicList; the same index is used for the sprite lists, the
	/// scroll items and mbrCurrentSelectIndex.
	/// </summary>
	private List<HpSongSet>	mbrSongSetList = new List<HpSongSet>();				// サーバから取得したすべての曲データを格納するリスト
	private List<HpMusicSelectItem>
					mbrItemList = new List<HpMusicSelectItem>();				// プレハブから生成した曲選択要素を格納するリスト
	/// <summary>
	/// Upper bound returned by GetDisplayItemCount.
	/// </summary>
	[SerializeField]
	private			int						maxDisplayItemCount = 5;            // 曲選択スクロールの要素最大表示数
	
    private			List<CanvasGroup>		mbrPickUpIconList	= new List<CanvasGroup>();
	/// <summary>
	/// Its value drives the cross-fade between mbrCurrentIcon and mbrNextIcon each frame, and
	/// GetPickupFadeValue exposes it.
	/// </summary>
	private			HpValueAnimator 		mbrPickupFadeAnimatior = new HpValueAnimator();
	/// <summary>
	/// The tween runs from 0 to 1; the current icon gets the value and the next icon gets 1 minus
	/// it.
	/// </summary>
	private			float					mbrPickupFadeFrom	= 0.0f;
	private			float 					mbrPickupFadeTo		= 1.0f;
	/// <summary>
	/// Both icons are cleared by SetSelected and reassigned by SetIconToAnimate only when more than
	/// one icon applies.
	/// </summary>
	private 		CanvasGroup 			mbrCurrentIcon;							// フェードイン中のアイコン
	private			CanvasGroup				mbrNextIcon;							// フェードアウト中のアイコン
	/// <summary>
	/// Grows by one on each selection and each fade cycle; it is only ever used modulo the icon
	/// count.
	/// </summary>
	private			int 					mbrCurrentIconIndex;					// 現在のキャンペーンピックアップアイコン
	
	private			ZaldeTixAssetResolver 	mbrAssetResolver;
	private			List<HpMasterMainQuestConditionMission> mbrMissionList;			// ミッションデータ
	
	/// <summary>
	/// Local position on the difficulty button once SetMissionDifficultyIcon reparents the icon
	/// there.
	/// </summary>
	private readonly Vector3				c_MISSION_TARGET_DIFFICULTY_ICON_POS 	= new Vector3(17f,35f,0f);	// ミッション攻略する対象の難易度アイコンの座標

	/// <summary>
	/// Static handle to the live instance. It is set in Awake and cleared in OnDestroy, and a
	/// second instance overwrites it.
	/// </summary>
	public static HpMusicSelect I			= null;


	private void Awake()
	{
		I = this;
			
		// Created once and handed out by GetLiveAssetResolver, which RefreshDownloadState uses to
		// check local assets.
		mbrAssetResolver = new ZaldeTixAssetResolver();
	}
	
	
	// Use this for initialization
	private void Start()
	{
		// Selects the first song only when songs are loaded and a play type is already set, that
		// is, when Init has run before Start.
		if ( mbrSongSetList.Any() && mbrCurrentPlayType != null )
		{
			SetSelected(0);	// ScollListのコンストラクタが、所持しているListのGetterを勝手に使ってアイテムを生成してしまうので
		}
	}


	private void Update()
	{
		// Advances the fade tween and applies its alpha every frame.
		UpdateIconFadeAnimatior();
	}


	private void OnDestroy()
	{
		I = null;
		
		// Each song set releases its own sprites when the UI is destroyed.
		if ( mbrSongSetList != null )
		{
			for ( int jj = 0; jj < mbrSongSetList.Count; jj++ )
			{
				mbrSongSetList[jj].DestroySprite();
			}
		}
	}

	
	/// <summary>
	/// 初期化。それぞれ小要素をイベントに登録し、スクロールリストをつくる
	/// </summary>
	private void Init( HpSongSet pSelectedSongSet, HpPlayType pSelectedPlayType )
	{
		CheckInitObjects();
		
		// Resets the shared filter, sort and order cache values to 1, 0, 0 every time Init runs.
		HpParamCache.s_MUSIC_SELECT_FILTER	= 1;
		HpParamCache.s_MUSIC_SELECT_SORT	= 0;
		HpParamCache.s_MUSIC_SELECT_ORDER	= 0;
		
		switch( mbrMusicInfoUiType )
		{
		case eMUSICINFO_UI_TYPE.DEFAULT:
			objLiveLevel.SetActive(false);						// ライブ難易度 (イベントライブ、最高難易度ライブ以外では非表示)
			objRank.SetActive(false);							// クリアランク (通常ではクリア後の表示なので)
			break;
		case eMUSICINFO_UI_TYPE.SAIKO_LIVE:
			objLiveLevel.SetActive(false);						// ライブ難易度 (イベントライブ、最高難易度ライブ以外では非表示)
			break;
		case eMUSICINFO_UI_TYPE.EVENT_LIVE:
			objHiScore.SetActive(false);						// ハイスコア (イベントライブでは非表示)
			objRank.SetActive(false);							// クリアランク (表示しない)
			break;
		default:
			break;
		}

		// The buttons are built for the current UI type; a click stores the new play type and then
		// runs the same refresh as an internal change.
		mbrPlayTypeButtons = HpMusicSelectPlayTypeButtons.Load( mbrMusicInfoUiType, playTypeButtonsParent );
		mbrPlayTypeButtons.OnClickUp ( ( HpPlayType pPlayType ) =>
		{
			mbrCurrentPlayType = pPlayType;
			CbOnChangedCurrentPlayType( pPlayType );
		});

		// Stores the play type passed in by the caller, after the button handler has been
		// registered.
		mbrCurrentPlayType = pSelectedPlayType;
		
		buttonJacket.OnClickUp ( CbMusicInfomation );
		buttonPrev.OnClickUp( CbScrollPrev );
		buttonNext.OnClickUp( CbScrollNext );
		buttonMusicDetail.OnClickUp( CbMusicDetail );

		
		// One scroll item per song.
		musicScroll.itemNumPerGroup = mbrSongSetList.Count;
		musicScroll.Create();

		if ( musicScroll.itemNumPerGroup == 1 )		// 候補が 1 だったら回転しないように
		{
			musicScroll.theScrollRect.enabled = false;
			buttonNext.gameObject.SetActive(false);
			buttonPrev.gameObject.SetActive(false);
		}

		// キャンペーンピックアップアイコン点滅アニメーション開始（最初少し開けて）
		HpWait.WaitSeconds( c_PICKUP_FADE_INTERVAL, () =>
		{
			// Starts the first fade cycle; each later cycle is started from CbPickupFadeEnd.
			mbrPickupFadeAnimatior.Animate( mbrPickupFadeFrom, mbrPickupFadeTo, c_PICKUP_FADE_DURATION, HpAnimPlayer.eEASETYPE.EASE_OUT, 4f );
		} );
		// Registered right away, before the delayed first Animate runs, so the end of the first
		// tween keeps the loop going.
		mbrPickupFadeAnimatior.SetOnEndTween( CbPickupFadeEnd );


		// 指定された曲にスクロールを移動させる
		if ( pSelectedSongSet == null )	{ return; }

		// Searches for the requested song by ID and shifts the content 140 units per item to bring
		// it to the centre; for example, index 3 moves the content up by 420. Only the first match
		// is used.
		for ( int ii = 0; ii < mbrSongSetList.Count; ii++ )
		{
			if ( mbrSongSetList[ii].sSongID == pSelectedSongSet.sSongID )
			{
				Transform pScrollTrans = musicScroll.theScrollRect.content.transform;
				Vector3 pOldPos = pScrollTrans.localPosition;
				
				pScrollTrans.localPosition = new Vector3(pOldPos.x, pOldPos.y + ii * 140f, pOldPos.z);
				break;
			}
		}
	}
	
	
	/// <summary> チェックしたいオブジェクトは抽出しておくとか　ほんとは Init とは用途違うけどさ </summary>
	private void CheckInitObjects()
	{
		
	}

	
	/// <summary>
	/// ジャケットとバックグラウンドをインターネットからロードする。
	/// </summary>
	/// <param name="pJacketURLList">The p jacket URL list.</param>
	/// <param name="pBGURLList">The p BGURL list.</param>
	/// <param name="cbDownLoadFinished">読み込み終了時コールバック</param>
	private void RequestSprites( List<string> pJacketURLList, List<string> pBGURLList, System.Action cbDownLoadFinished )
	{
		// 2回リクエストを投げて、すべて帰ってきたら読み込み終了時コールバックを呼ぶ

		// ジャケットをダウンロード
		HpSpriteManager.RequestSprites( pJacketURLList, ( List<Sprite> pSpriteList ) =>
		{
			// Sprites are matched to songs by position, so the returned list must be in the same
			// order as the URL list and at least as long as the song list.
			for ( int ii = 0; ii < mbrSongSetList.Count; ii++ )
			{
				mbrSongSetList[ii].pJacketSprite = pSpriteList[ii];
			}
			
			// Each batch counts once; the caller's callback runs only after both batches have
			// arrived.
			UpdateLoadingProgress( cbDownLoadFinished );
		},
		c_SPRITE_DIR_NAME
		);
		
		// 背景をダウンロード
		HpSpriteManager.RequestSprites( pBGURLList, ( List<Sprite> pSpriteList ) =>
		{
			for ( int ii = 0; ii < mbrSongSetList.Count; ii++ )
			{
				mbrSongSetList[ii].pBackgroundSprite = pSpriteList[ii];
			}
			
			UpdateLoadingProgress( cbDownLoadFinished );
		},
		c_SPRITE_DIR_NAME
		);
	}
	
	
	private void UpdateLoadingProgress( System.Action cbDownLoadFinished )
	{
		// Because the check is `>=`, any increment past the maximum would run the callback again.
		mbrLoadedSpriteCount++;
		
		if ( c_sPROGRESS_MAX <= mbrLoadedSpriteCount && cbDownLoadFinished != null )
		{
			cbDownLoadFinished();
		}
	}

	/// <summary>
	/// Full refresh for a newly centred song: common fields, jacket and title, download label,
	/// ticker, mission and pickup icons, score-up text and lock overlay.
	/// </summary>
	private void UpdateGuiOnSongSetChanged( HpSongSet pSongSet, HpPlayType pPlayType )
	{
		UpdateCommonGUI( pSongSet, pPlayType );
		
		// 曲名とジャケットを変える
		imageJacket.sprite	= pSongSet.pJacketSprite;
		textMusicName.text	= pSongSet.pMaster.title;
		// Reads GetCurrentSong rather than pSongSet, which works because SetSelected updates the
		// index before this runs.
		RefreshDownloadState();
		
		// 曲名をループさせていたら止める
		textMusicName.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		tickerMusicName.SetTickerMode(HpTicker.eTickerMode.Auto);

		// Shows the mission badge at full alpha for any song that a mission names, whatever the
		// difficulty.
		missionSongIcon.gameObject.SetActive( IsMissionTargetSong( pSongSet.sSongID ) );
		missionSongIcon.alpha = 1;
		SetMissionDifficultyIcon( pSongSet.sSongID );
		
		UpdatePickupIcon( pSongSet );

		// スコアアップ対象のテキスト表記とロック状態
		HpLocalizeMessage locPickup	= HpLocalizeManager.GetMessage( "musicselect/format_pickup" );
		// Turns the score multiplier into a percentage: fScoreEnhance 1.5 gives RoundToInt(0.5 *
		// 100) = 50, shown through the localized format string.
		int scoreUp					= Mathf.RoundToInt( ( pSongSet.fScoreEnhance - 1f ) * 100f );
		scoreUpValue.text			= string.Format( locPickup.message, scoreUp );
		
		
		// Locked songs show the overlay with the release condition text; unlocked songs hide it if
		// it exists.
		if ( pSongSet.bIsLocked )
		{
			if ( mbrLockedThumb == null )
			{
				mbrLockedThumb		= HpMusicSelectLockedItem.LoadLarge( imageJacket.transform );
				mbrLockedThumbObj	= mbrLockedThumb.gameObject;
			}
			
			if ( mbrLockedThumbObj.activeSelf == false )
			{
				mbrLockedThumbObj.SetActive( true );
			}
			
			mbrLockedThumb.SetConditionText( pSongSet.pMaster.releaseConditionText );
		}
		else
		{
			if ( mbrLockedThumbObj != null && mbrLockedThumbObj.activeSelf )
			{
				mbrLockedThumbObj.SetActive( false );
			}
		}

	}
    
	/// <summary>
	/// A play-type change keeps the jacket and title but updates the common fields, every
	/// registered scroll item and the pickup icons.
	/// </summary>
	private void UpdateGuiOnPlayTypeChanged( HpSongSet pSongSet, HpPlayType pPlayType )
	{
		UpdateCommonGUI( pSongSet, pPlayType );
		for ( int ii = 0; ii < mbrItemList.Count; ii++ )
		{
			mbrItemList[ii].SetPlayType(pPlayType);
		}

		UpdatePickupIcon( pSongSet );
	}
    
    
    /// <summary>
    /// 曲変更時、または再生タイプ変更時に更新する情報を更新する
    /// </summary>
	private void UpdateCommonGUI( HpSongSet pSongSet, HpPlayType pPlayType )
	{
		// Keeps the play-type toggle state in step with the song and play type.
		mbrPlayTypeButtons.SwitchToggle( pSongSet, pPlayType );

		// NEWパネル
		UpdateNewPanelGUI( pSongSet, pPlayType );
		
		// 難易度 (星一杯 = 12)
		UpdateDifficultyStarsGUI( pSongSet, pPlayType );
		
		// ハイスコア
		UpdateHighScroreGUI( pSongSet, pPlayType );
		
		// クリアランク
		UpdateClearRankGUI( pSongSet, pPlayType );
	}
	

	/// <summary> NEWパネル </summary>
	private void UpdateNewPanelGUI( HpSongSet pSongSet, HpPlayType pPlayType )
	{
		// MV再生は機能ないのでNEW表示は行わない
		if ( pPlayType.IsMV() )
		{
			newPanel.SetActive(false);
			return;
		}
        
		// pDifficulties is indexed by the play type's difficulty number.
		HpSongDifficlty pSongDifficulty = pSongSet.pDifficulties[ pPlayType.GetDifficulty() ];

		// A locked song never shows NEW, even when its difficulty is flagged new.
		bool bIsNew = ( !pSongSet.bIsLocked && pSongDifficulty.bIsNew );
		newPanel.SetActive( bIsNew );
	}


	/// <summary> 難易度表示 </summary>
	private void UpdateDifficultyStarsGUI( HpSongSet pSongSet, HpPlayType pPlayType )
	{
		// MV再生
		if ( pPlayType.IsMV() )
		{
			textMusicDifficulty.text = " -";

			foreach ( var starImage in  musicDifficultyStars )
			{
				starImage.gameObject.SetActive( false );
			}

			return;
		}
		
		
		HpSongDifficlty	pSongDifficulty = pSongSet.pDifficulties[ pPlayType.GetDifficulty() ];
		int nStarNum					= pSongDifficulty.pMaster.level;
		
		textMusicDifficulty.text		= nStarNum.ToString();
		
		// For a level higher than the number of star images, all stars are shown.
		for ( int ii = 0; ii < musicDifficultyStars.Count; ii++ )
		{
			musicDifficultyStars[ii].gameObject.SetActive( ii < nStarNum );
		}
	}


	/// <summary> 最高得点表示 </summary>
	private void UpdateHighScroreGUI( HpSongSet pSongSet, HpPlayType pPlayType )
	{
		// MV再生
		if ( pPlayType.IsMV() )
		{
			textHiScore.text = " -";

			return;
		}
		
		HpSongDifficlty pSongDifficulty = pSongSet.pDifficulties[ pPlayType.GetDifficulty() ];
		int nHiScore = pSongDifficulty.pData.bestScore;
		
		// A best score of 0 or below shows " -" instead of a number.
		textHiScore.text = ( nHiScore > 0 ) ? nHiScore.ToString() : " -";
	}


	/// <summary> クリアランク表示 </summary>
	private void UpdateClearRankGUI( HpSongSet pSongSet, HpPlayType pPlayType )
	{
		// MV再生 or ランク外
		if ( pPlayType.IsMV() )
		{
			textNoRank.gameObject.SetActive(true);
			imageRank.gameObject.SetActive(false);
			
			return;
		}

		HpSongDifficlty pSongDifficulty = pSongSet.pDifficulties[ pPlayType.GetDifficulty() ];
		int nBestScore = pSongDifficulty.pData.bestScore;

		// Thresholds are checked from SS downward and the first one reached wins. For example,
		// with SS at 950000 and S at 900000, a best score of 920000 shows S.
		if ( nBestScore >= pSongDifficulty.pMaster.rankSsMinScore )
		{
			textNoRank.gameObject.SetActive(false);
			SetClearRank(OrDef.eRANK_TYPE.RANK_SS);
		}
		else if ( nBestScore >= pSongDifficulty.pMaster.rankSMinScore )
		{
			textNoRank.gameObject.SetActive(false);
			SetClearRank(OrDef.eRANK_TYPE.RANK_S);
		}
		else if ( nBestScore >= pSongDifficulty.pMaster.rankAMinScore )
		{
			textNoRank.gameObject.SetActive(false);
			SetClearRank(OrDef.eRANK_TYPE.RANK_A);
		}
		else if ( nBestScore >= pSongDifficulty.pMaster.rankBMinScore )
		{
			textNoRank.gameObject.SetActive(false);
			SetClearRank(OrDef.eRANK_TYPE.RANK_B);
		}
		else
		{
			textNoRank.gameObject.SetActive(true);	// Dやランク表記なしもここ
			imageRank.gameObject.SetActive(false);
		}
	}


	private void UpdateIconFadeAnimatior()
	{
		mbrPickupFadeAnimatior.MainUpdate();

		// Returns only when both icons are null, which is the state SetSelected leaves when one or
		// no icon applies.
		if( mbrCurrentIcon == null && mbrNextIcon == null ) { return; } 

		// Cross-fade: a tween value of 0.25 gives the current icon alpha 0.25 and the next icon
		// 0.75.
		float fNewAlpha = mbrPickupFadeAnimatior.GetResultFloat();
		mbrCurrentIcon.alpha = fNewAlpha;
		mbrNextIcon.alpha = 1 - fNewAlpha;
	}


	private void SetIconToAnimate()
	{
		// Candidates are added in a fixed order: pickup panel, campaign pickup, mission icon.
		List<CanvasGroup> IconList = new List<CanvasGroup>();

		// フェードインさせたいアイコンのリストを作成
		if ( GetCurrentSong ().bIsPickup )
		{
			IconList.Add( pickUpPanel );
		}
		// Needs both the general pickup flag and a campaign that covers the current play type.
		if ( IsPickupFadeTarget ( GetCurrentSong () ) )
		{
			IconList.Add( campaignPickUpIcon );
		}
		if ( IsMissionTargetSong ( GetCurrentSongID () ) )
		{
			IconList.Add( missionSongIcon );
		}
		
		// 表示するアイコンが2つ以上ある場合、表示を切り替える
		if ( IconList.Count > c_ENABLE_SWITCING_DISPLAY_ICON_COUNT )
		{
			mbrCurrentIcon = IconList[ mbrCurrentIconIndex % IconList.Count ];
			mbrNextIcon = IconList[ ( mbrCurrentIconIndex + c_ENABLE_SWITCING_DISPLAY_ICON_COUNT ) % IconList.Count ];
		
			// 表示すべきアイコン以外は フェードから除外して隠す
			// (曲やプレーカテゴリを変えると，表示すべき数が変わることがあり，リストの数も変わるので，修正しとく)
			for ( int i = 0; i < IconList.Count; i++ )
			{
				// Sets alpha to 0 for each entry whose position differs from mbrCurrentIconIndex
				// and whose alpha is not already 0; the current and next icons are rewritten every
				// frame by UpdateIconFadeAnimatior.
				if ( mbrCurrentIcon == null || mbrNextIcon == null ||
						i == mbrCurrentIconIndex ||
						IconList[ i ].alpha == 0 )
				{ continue; }
				
				IconList[ i ].alpha = 0;
			}
		}
	}


	private void SetClearRank(OrDef.eRANK_TYPE eRankType)
	{
		switch(eRankType)
		{
			// UpdateClearRankGUI passes only SS to B; RANK_C leaves the previous sprite in place.
			case OrDef.eRANK_TYPE.RANK_SS:	imageRank.sprite = clearRankSprites[4];	break;
			case OrDef.eRANK_TYPE.RANK_S:	imageRank.sprite = clearRankSprites[3];	break;
			case OrDef.eRANK_TYPE.RANK_A:	imageRank.sprite = clearRankSprites[2];	break;
			case OrDef.eRANK_TYPE.RANK_B:	imageRank.sprite = clearRankSprites[1];	break;
			case OrDef.eRANK_TYPE.RANK_C:	break;
		}
		
		imageRank.gameObject.SetActive(true);
		// Resizes the image to the chosen sprite, since rank sprites can differ in size.
		imageRank.SetNativeSize();
	}
	
	
	private void SetMissionDifficultyIcon( int sSongId )
	{
		// With no mission data, the difficulty badge stays hidden.
		if ( mbrMissionList == null || mbrMissionList.Count <= 0 )
		{
			missionDifficultyIcon.SetActive( false );
			return;
		}
		
		// 表示しているアイテムが、ミッションクリアに必要な対象曲を指しているかをチェック
		for ( int ii = 0; ii < mbrMissionList.Count; ii++ )
		{
			HpRequiringLiveSongDifficulty pRL = mbrMissionList[ii].GetCondition();
			
			// A difficulty of -1 means the mission names no specific difficulty. The badge's
			// visibility is set on each pass, so when no mission matches, the last mission checked
			// decides; a match ends the loop.
			bool bIsMissionTarget = ( pRL.difficulty != -1 );
			bool bIsTargetSong = ( pRL.songId == sSongId );
			missionDifficultyIcon.SetActive( bIsMissionTarget && bIsTargetSong );
			
			if ( !bIsTargetSong || !bIsMissionTarget ) { continue; }
			
			// mbrMissionList.condition には難易度番号なのでEnumに変換
			OrDef.eDIFFICULTY eDIFF		= (OrDef.eDIFFICULTY)pRL.difficulty;
				
			// 対象難易度をつくる
			HpPlayType	pTargetType		= HpPlayType.CreateDifficulty( eDIFF );
			// 対象難易度を選択するボタンを探す
			Transform 	pBtnTrans		= mbrPlayTypeButtons.FindButton( pTargetType ).transform;
			// ボタンの子にアイコンを設定
			missionDifficultyIcon.transform.SetParent( pBtnTrans );
			// ボタン上のアイコン座標を調整
			missionDifficultyIcon.transform.localPosition = c_MISSION_TARGET_DIFFICULTY_ICON_POS;
			break;
		}
	}


	private void UpdatePickupIcon( HpSongSet pSongSet )
	{
		// Alpha is reset to 1 so that a fade left over from the previous song does not hide a
		// newly shown icon.
		pickUpPanel.gameObject.SetActive( pSongSet.bIsPickup );
		pickUpPanel.alpha = 1;

		// Uses the stored play type, which both callers have already updated.
		var bIsCampaignPickup = pSongSet.IsCampaignTargetPlayType( mbrCurrentPlayType );
		campaignPickUpIcon.gameObject.SetActive( bIsCampaignPickup );
		campaignPickUpIcon.alpha = 1;
	}


	private void CbMusicInfomation()
	{
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.MUSIC_INFOMATION );
	}
	
	/// <summary> 黒ボタン左 </summary>
	private void CbScrollPrev()
	{
		// Moves one item over c_SCROLL_DURATION seconds; the scroll's own selection change then
		// reaches SetSelected.
		musicScroll.MovePrevItem ( c_SCROLL_DURATION );
	}

	/// <summary> 黒ボタン右 </summary>
	private void CbScrollNext()
	{
		musicScroll.MoveNextItem ( c_SCROLL_DURATION );
	}

	private void CbMusicDetail()
	{
		// The song must be handed to the dialog before it is requested.
		HpDialogMusicDetail.SetMusicParam( GetCurrentSong() );
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.MUSIC_DETAIL );
	}
	
	
	/// <summary>
	/// 曲が変わったときのコールバック
	/// </summary>
	private void CbOnChangedCurrentSongSet( HpSongSet pSongSet )
	{
		// BGMを変える
		HpUIAudioPlayer.PlayBgm( pSongSet.sSongID );
		
		// Redraws using the stored play type, which may be replaced just below.
		UpdateGuiOnSongSetChanged ( pSongSet, mbrCurrentPlayType );
		
		// The external callback runs before any forced play-type change, so at that moment it
		// still sees the old play type.
		if ( mbrCbOnChangeSelected != null )
		{
			mbrCbOnChangeSelected ( pSongSet );
		}
		
		
		// 遊べない種類の難易度になっていたら、本編を選ばせる
		if ( IsNecessaryToChangePlayType( pSongSet, mbrCurrentPlayType ) )
		{
			// An unlocked song that cannot be played in the current play type falls back to PRO,
			// and the play-type refresh runs.
			mbrCurrentPlayType = HpPlayType.CreateDifficulty( OrDef.eDIFFICULTY.PRO );
			CbOnChangedCurrentPlayType ( mbrCurrentPlayType );
		}
	}

	
	/// <summary>
	/// プレー難易度が変わったときのコールバック
	/// </summary>
	private void CbOnChangedCurrentPlayType( HpPlayType pPlayType )
	{
		// The play type only changes for the song already selected, so the current index gives the
		// song.
		HpSongSet pSongSet = GetCurrentSong();
		
		UpdateGuiOnPlayTypeChanged( pSongSet, pPlayType );
		
		
		// Lets the owner react, for example to update its own display.
		if ( mbrCbOnChangePlayType != null )
		{
			mbrCbOnChangePlayType ( pPlayType );
		}
	}
    
    
	private bool IsNecessaryToChangePlayType( HpSongSet pSongSet, HpPlayType pPlayType )
	{
		// Locked songs keep their play type, because they cannot be played in any case.
		if ( pSongSet.bIsLocked ) { return false; }
		
		// Checks the stored play type; the only caller passes that same value as pPlayType.
		return !pSongSet.IsPossibleToPlay( mbrCurrentPlayType );
	}


	private void CbPickupFadeEnd()
	{
		// After a 3 second pause, picks the icons again, advances the index and restarts the
		// tween. The tween's end calls this again, so the cycle keeps running while the component
		// exists.
		HpWait.WaitSeconds( 3.0f, () =>
        {
            SetIconToAnimate();
            mbrCurrentIconIndex++;
            mbrPickupFadeAnimatior.Animate( mbrPickupFadeFrom, mbrPickupFadeTo, c_PICKUP_FADE_DURATION, HpAnimPlayer.eEASETYPE.EASE_OUT, 4f );
        });
	}

	
	/// <summary>
	/// スクロールリストから来たGetterで、HpMusicSelectItem プレハブのアイテムを更新する
	/// </summary>
	public void SetItem( int sIndex, HpMusicSelectItem pItem )
	{
		// Negative indices are ignored.
		if ( sIndex < 0 ) { return; }
		
		pItem.SetItemData( mbrSongSetList[sIndex], mbrCurrentPlayType );
		
		// The same item object may be refilled many times, so it is added only once.
		if ( ! mbrItemList.Contains( pItem ) )
		{
			mbrItemList.Add( pItem );
		}
	}
	

	// 新しい曲が選ばれた
	public void SetSelected( int sIndex )
	{
		// Reporting the same index again does nothing, so no sound plays and nothing is redrawn.
		if ( mbrCurrentSelectIndex == sIndex )	{ return; }

		if ( mbrCurrentSelectIndex != -1 )	// 初回は音を出さない
		{
			HpUIAudioPlayer.PlaySe ( HpAcbManager.eSE_CUE_ID.UI_SLIDE_001 );
		}

		mbrCurrentSelectIndex = sIndex;
		// Clears the fading icons so that icons from the previous song stop fading before the new
		// ones are picked.
		mbrCurrentIcon = null;
		mbrNextIcon = null;
		
		SetIconToAnimate();
		mbrCurrentIconIndex++;

		// Sends the new song through the shared refresh path: BGM, GUI, the caller's callback and
		// the play-type fallback.
		CbOnChangedCurrentSongSet( GetCurrentSong() );
	}
	
	/// <summary>
	/// HpMusicFilterWindow.cs から使用。スクロールアイテムが初期化されるタイミングでのフェード値を取得する
	/// </summary>
	/// <returns>アニメーションのフェード値（0.0-1.0）</returns>
	public float GetPickupFadeValue()
	{
		// Returns the current tween value, for syncing icon fades on items as they are set up.
		return mbrPickupFadeAnimatior.GetResultFloat();
	}

	public int GetCurrentIconIndex()
	{
		return mbrCurrentIconIndex;
	}

	public bool IsPickupFadeTarget( HpSongSet pSongSet )
	{
		// Both conditions must hold; campaign coverage alone is not enough.
		var bIsCampaignPickup = pSongSet.IsCampaignTargetPlayType( mbrCurrentPlayType );
		return pSongSet.bIsPickup && bIsCampaignPickup;
	}

	/// <summary>
	/// 曲リストを設定し、スプライトのロード完了後に初期化する
	/// </summary>
	public void SetMusicList( HpResponseSong pResSong, HpSongSet pSelectedSongSet, HpPlayType pSelectedPlayType, System.Action cbDownLoadFinished = null )
	{
		// Forwards to the full overload with no list of required song IDs.
		SetMusicList( pResSong, pSelectedSongSet, pSelectedPlayType, null, cbDownLoadFinished );
	}
	
	public void SetMusicList( HpResponseSong pResUserSong, HpSongSet pSelectedSongSet, HpPlayType pSelectedPlayType, List<int> pRequiringSongIds = null, System.Action cbDownLoadFinished = null )
	{
		// サーバから受け取った曲情報を元に曲選択UI作成用Listを作る。URLからのスプライトリクエストのためにURLリストを用意しておく
		List<string> pJacketList	= new List<string>();
		List<string> pBackgroundList = new List<string>();
		
		// Appends to mbrSongSetList and collects URLs in the same order, which keeps song and
		// sprite indices aligned.
		foreach ( var pSong in pResUserSong.songs )
		{
			HpSongSet pSongSet = new HpSongSet( pSong );
			mbrSongSetList.Add( pSongSet );
			pJacketList.Add( pSongSet.pMaster.jacketImagePath );
			pBackgroundList.Add( pSongSet.pMaster.backgroundImagePath );
		}
		
		// The caller's callback runs first and Init second, both only after every sprite batch is
		// in.
		RequestSprites( pJacketList, pBackgroundList, () =>
		{
			if ( cbDownLoadFinished != null )
			{
				cbDownLoadFinished();
			}
			
			Init( pSelectedSongSet, pSelectedPlayType );
		} );
	}
	
	/// <summary>
	/// 曲が切り替わったときのコールバック設定
	/// </summary>
	public void SetOnSongChanged( System.Action<HpSongSet> pCallback )
	{
		// Replaces any earlier callback; only one listener is kept.
		mbrCbOnChangeSelected = pCallback;
	}

	
	/// <summary>
	/// プレー難易度が切り替わったときのコールバック設定
	/// </summary>
	public void SetOnPlayTypeChanged( System.Action<HpPlayType> pCallback )
	{
		// Replaces any earlier callback; only one listener is kept.
		mbrCbOnChangePlayType = pCallback;
	}


	/// <summary>　ハイスコアの表示/非表示　</summary>
	public  void SetHiScoreVisible ( bool bIsVisible )
	{
		// Toggles the parent of the high score text, so any label next to it is hidden along with
		// it.
		textHiScore.transform.parent.gameObject.SetActive( bIsVisible );
	}
	

	/// <summary>　キャンペーンピックアップの対象曲を設定する　</summary>
	public void SetCampaignPickupSongDifficulties ( List<HpResponsePickupSongDifficulties> pCampaignPickupList )
	{
		// 曲目のエンティティは難易度の集まりで、難易度の情報が選べる。
		var difficultyData = HpMasterManager.GetMasterData<HpMasterSongDifficulty> ();

		for ( int i = 0; i < pCampaignPickupList.Count; i++ )
		{
			// A campaign counts as active from startAt (inclusive) to endAt (exclusive) by client
			// time.
			var nowTime = HpDef.GetCurrentClientTime();
			var isNowCampaign = pCampaignPickupList [ i ].startAt <= nowTime && nowTime < pCampaignPickupList [ i ].endAt;
			
			// 楽曲がすべて対象のパターン：songID=0:songDifficultyId=0
			if ( pCampaignPickupList[ i ].songId == 0 && pCampaignPickupList[ i ].songDifficultyId == 0 )
			{
				if ( isNowCampaign )
				{
					for ( int j = 0; j < mbrSongSetList.Count; j++ )
					{
						mbrSongSetList[ j ].pCampaignTargetDifficultyList.Add(0);
						mbrSongSetList[ j ].pCampaignTargetDifficultyList.Add(1);
						mbrSongSetList[ j ].pCampaignTargetDifficultyList.Add(2);
					}
				}
				break;
			}

			// 曲と難易度が対象のパターン
			var pMasterSong = mbrSongSetList.FirstOrDefault (pSong => pSong.sSongID == pCampaignPickupList [ i ].songId );

			// Entries for songs not in the current list are skipped.
			if ( pMasterSong == null ) { continue; }

			if ( isNowCampaign )
			{
				// Adds the difficulty number from the master table for that entry's
				// songDifficultyId.
				var difficulty = difficultyData [ pCampaignPickupList [ i ].songDifficultyId ].difficulty;
				pMasterSong.pCampaignTargetDifficultyList.Add( difficulty );
			}
		}
	}
	
	/// <summary>　曲情報を元に作成するUIの種類を設定　</summary>
	public void SetMusicInfoUi ( eMUSICINFO_UI_TYPE eUiType )
	{
		// Init reads this to decide which panels to hide, so it must be set before the sprite
		// downloads finish.
		mbrMusicInfoUiType = eUiType;
	}

	/// <summary>　イベントライブの曲目表示に使用するライブ難易度をセット　</summary>
	public void SetEventLiveLevel ( int sLiveLevel )
	{
		// Only visible in UI types that keep objLiveLevel active.
		textEventLiveLevel.text = sLiveLevel.ToString();
	}


	public void SetMissionData( List<HpMasterMainQuestConditionMission> pMissionList )
	{
		// Stored as given; IsMissionTargetSong and SetMissionDifficultyIcon read it later.
		mbrMissionList = pMissionList;
	}
	
	
	/// <summary>
	/// スクロールアイテムの中央にあるアイテム（＝選択されているアイテム）を取得する
	/// </summary>
	public HpSongSet GetCurrentSong()
	{
		// Needs mbrCurrentSelectIndex to be set by SetSelected first.
		return mbrSongSetList[mbrCurrentSelectIndex];
	}
	
	public int GetCurrentSongID()
	{
		return GetCurrentSong().sSongID;
	}


	/// <summary>
	/// 選択されている再生タイプ (難易度・MV)
	/// </summary>
	public HpPlayType GetCurrentPlayType()
	{
		return mbrCurrentPlayType;
	}
	
	/// <summary>
	/// スクロールリストに表示するアイテムの最大数を取得する
	/// </summary>
	public int GetDisplayItemCount()
	{
		// Smaller of the song count and maxDisplayItemCount: 3 songs with a maximum of 5 gives 3,
		// and 20 songs gives 5.
		return ( musicScroll.itemNumPerGroup > maxDisplayItemCount ) ? maxDisplayItemCount : musicScroll.itemNumPerGroup;
	}


	public ZaldeTixAssetResolver GetLiveAssetResolver()
	{
		return mbrAssetResolver;
	}
	

	/// <summary>
	/// ミッション対象曲かどうか判定する
	/// </summary>
	public bool IsMissionTargetSong( int sSongId )
	{
		// Matches on song ID alone, so a mission with difficulty -1 still counts here, unlike in
		// SetMissionDifficultyIcon.
		if ( mbrMissionList == null || mbrMissionList.Count <= 0 )
		{
			return false;
		}
		
		
		for ( int ii = 0; ii < mbrMissionList.Count; ii++ )
		{
			HpRequiringLiveSongDifficulty pRL = mbrMissionList[ii].GetCondition();

			if ( pRL.songId == sSongId )
			{
				return true;
			}
		}

		return false;
	}
	
	
	/// <summary>
	/// ドラッグ中に他の画面に行ったとき、スワイプを継続するとエラーが出ることがあるので、それを防止する
	/// </summary>
	public void FreezeScrollList()
	{
		// Stops scroll input and the arrow buttons; nothing in this class turns them back on.
		if ( musicScroll != null && musicScroll.theScrollRect != null )
		{
			musicScroll.theScrollRect.enabled = false;
		}
		
		buttonPrev.enabled = false;
		buttonNext.enabled = false;
	}
    
    /// <summary>
    /// "Not Downloaded Yet" 表記の表示・非表示更新
    /// </summary>
    public void RefreshDownloadState()
    {
        // The label shows only outside the tutorial and when the current song's assets are not
        // found locally.
        labelNotDownloadedYet.SetActive( ! HpTutorialManager.IsInTutorial() && ! GetCurrentSong().IsAssetExistentInLocal ( GetLiveAssetResolver() ) );
    }
	
	
	public static HpMusicSelect Load( Transform pParent, System.Action<HpSongSet> pCallback = null )
	{
		// Loads the prefab from Resources, parents it without keeping world position, centres its
		// anchors, and registers the optional song-changed callback.
		var  original			= (GameObject)Resources.Load( c_PATH_PREFAB );
		var  go					= (GameObject)Instantiate( original );
		
		go.transform.SetParent( pParent, false );

		var rectTransfrom 		= go.GetComponent<RectTransform>();
		rectTransfrom.anchorMin = new Vector2(0.5f, 0.5f);
		rectTransfrom.anchorMax = new Vector2(0.5f, 0.5f);

		var musicSelectWindow	= go.GetComponent< HpMusicSelect >();
		musicSelectWindow.SetOnSongChanged ( pCallback );

		return musicSelectWindow;
	}
}
