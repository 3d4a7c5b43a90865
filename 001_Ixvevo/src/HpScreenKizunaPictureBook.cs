/*
 * Drives a screen that shows a swipeable gallery of the friendship pairs that include one chosen
 * character, together with the level and experience of the pair in view. Awake registers
 * _CbScreenLoading as the loading step. That step picks a partner from a static per-character
 * cache or a default, builds the filtered pair list, sizes the inert list and jumps to the
 * partner's pair. It ends loading once the background sprite arrives. Buttons, horizontal swipes
 * and the list dialog all change the shown pair by index and write the choice back to the static
 * cache, so loading the same character again starts on that pair.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenKizunaPictureBook : MonoBehaviour
{
	// Variables
	private const int c_DEFAULT_PARTNER_CHARACTER_ID = 1;
	/// <summary>
	/// Minimum horizontal swipe length, in the units returned by GetMouseSwipeVector, before Update
	/// pages the gallery; shorter movements are ignored.
	/// </summary>
	private const float c_SWIPE_TOLERANCE = 6f;
	private const string c_BACKGROUND_NAME = "Kizuna/kizunaBG_001.png";

	[SerializeField][Header( "Screen" )]
	private HpScreen thisScreen = null;
	[SerializeField][Header( "Gauge" )]
	private HpUIGauge kizunaExpGauge = null;
	[SerializeField][Header( "IngertList" )]
	private HpInertList kizunaImageInertList = null;
	[SerializeField][Header( "Button" )]
	private HpButton openKizunaListButton = null;
	[SerializeField]
	private HpButton moveNextKizunaButton = null;
	[SerializeField]
	private HpButton movePrevKizunaButton = null;
	[SerializeField][Header( "Text" )]
	private Text imageUnlockConditionsText = null;
	[SerializeField]
	private Text kizunaLevelText = null;
	[SerializeField]
	private Text kizunaExpText = null;
	[SerializeField][Header( "GameObject" )]
	private GameObject imageUnlockConditionsObject = null;
	private bool mbrOpenDialogAtStart = false;
	/// <summary>
	/// Character whose pairs are listed; SetInputParams sets it before the screen loads, and being
	/// static it outlives each screen instance.
	/// </summary>
	private static int s_CHARACTER_ID = 0;
	/// <summary>
	/// Maps a character id to the partner id last shown for it; static, so it survives the screen
	/// being destroyed, and Awake creates it only once.
	/// </summary>
	private static Dictionary<int, int> s_SELECTED_PAIR_CACHE = null;
	private Sprite mbrBackgroundSprite = null;
	/// <summary>
	/// Pairs from master data that include s_CHARACTER_ID, in query order; gallery item indexes
	/// index directly into this list.
	/// </summary>
	private List<HpMasterCharacterFriendships> mbrFriendshipsList = null;
	public static HpScreenKizunaPictureBook I = null;

    //////////////////////////////////////////////////////////////////////
    // Function
    //////////////////////////////////////////////////////////////////////
	/// <summary>
    /// On Awake
    /// </summary>
	void Awake()
	{
		// Set first so item views created during loading can reach this screen's pair list and
		// background.
		I = this;

		if ( s_SELECTED_PAIR_CACHE == null )
		{
			s_SELECTED_PAIR_CACHE = new Dictionary<int, int>();
		}

		// Real setup is deferred to _CbScreenLoading, which calls EndLoading once the background
		// sprite has arrived.
		HpLoadingManager.SetLoadingProcessOnAwake( _CbScreenLoading, true );
	}
	
	//////////////////////////////////////////////////////////////////////
	/// <summary>
	/// On Start
	/// コンテンツの初期化処理
	/// </summary>
	void Start()
	{
        ErrorCheck();

		// Title
		string title = HpLocalizeManager.GetMessage( "picturebook/kizuna_picture_book" ).message;
		HpUIScreenTitle.Load(
			transform,
			title,
			delegate()
		    {
				_CbBack();
		    }
		);

		HpUIScreenHeader.Load( transform, HpDef.eHEADER_TYPE.SHOP, null );
		HpGlobalMenu.Load( transform, null );

		// Set callback
		openKizunaListButton.OnClickUp(
			delegate
			{
				_CbOpenKizunaList();
			}
		);

        moveNextKizunaButton.OnClickUp(
            delegate
            {
                _CbNextKizunaImage();
            }
        );

        movePrevKizunaButton.OnClickUp(
            delegate
            {
                _CbPrevKizunaImage();
            }
        );

		// Set in _CbScreenLoading only when no cached partner existed, so the first visit for a
		// character opens the pair-selection dialog.
		if ( mbrOpenDialogAtStart )
		{
			_CbOpenKizunaList();
		}
		
		// BGM
        HpUIAudioPlayer.PlayBgmAfterLoading(
            HpUIAudioPlayer.eBGM_TYPE.BGM,
            gameObject.name,
			HpAcbManager.eBGM_CUE_ID.BGM0007_PROFILE,
            true,
            0,
            0.3f
        );
	}
	
	//////////////////////////////////////////////////////////////////////
	/// <summary>
	/// On Update
	/// </summary>
	void Update()
	{
		// ダイアログが上がっている間は処理しない
		if ( HpUIManager.GetCurrentDialogs().Any() )
		{
			return;
		}

		Vector3 mouseSwipeVector = HpUIManager.GetMouseSwipeVector();
		
		// A swipe counts only if its horizontal part is at least c_SWIPE_TOLERANCE in either
		// direction and the pointer is over the gallery; e.g. x = 8 pages, x = -5 does nothing.
		// Positive x goes to the previous pair.
		if ( Mathf.Abs( mouseSwipeVector.x ) >= c_SWIPE_TOLERANCE &&
			kizunaImageInertList.IsMouseInsideScrollableArea( HpUIManager.GetMainCanvas() ) )
		{
			if ( mouseSwipeVector.x > 0 )
			{
				_CbPrevKizunaImage();
			}
			else
			{
				_CbNextKizunaImage();
			}
		}
	}

	void OnDestroy()
	{
		// Unloads the sprites of every master character, copying the values into a list first and
		// iterating that list.
		List<HpMasterCharacter> listCharacters = new List<HpMasterCharacter>( HpMasterManager.GetMasterData<HpMasterCharacter>().Values );

		for ( int i = 0; i < listCharacters.Count; ++i )
		{
			listCharacters[i].UnloadAllSprites();
		}

		I = null;
	}

	public static void SetInputParams( int sCharacterId )
	{
		s_CHARACTER_ID = sCharacterId;
	}

	public HpMasterCharacterFriendships GetMasterCharacterFriendships( int sItemIndex )
	{
		return mbrFriendshipsList[ sItemIndex ];
	}

	public Sprite GetKizunaBackgroundSprite()
	{
		return mbrBackgroundSprite;
	}

    //////////////////////////////////////////////////////////////////////
    // Controller
    //////////////////////////////////////////////////////////////////////
	/// <summary>
	/// 絆ステータスの更新
	/// </summary>
	private void UpdateKizunaStatus( HpMasterCharacterFriendships pFriendship )
	{
		// Looks up the user's bond data for the pair using its two character ids in the order
		// master data stores them.
		HpKizunaSet kizunaSet = new HpKizunaSets( pFriendship.character1Id ).GetKizunaSetBySubCharacterIds( pFriendship.character2Id );
		HpUserKizuna kizunaData = kizunaSet.GetUserData();
		int alllevelUpExp = kizunaData.CalcLevelUpExp();
		int allCurrentExp = kizunaData.CalcCurrentExp();
		int currentLevel = kizunaData.GetLevel();
		int maxLevel = kizunaData.CalcMaxLevel(); ;
		// At or above max level the gauge is full, the localized max label is shown and the unlock
		// hint is hidden; otherwise the gauge shows the ratio, e.g. 30 of 120 exp gives 0.25.
		bool isMaxLevel = currentLevel >= maxLevel;

		kizunaLevelText.text = string.Format( "{0}/{1}", currentLevel, maxLevel );
		
		if ( isMaxLevel )
		{
			kizunaExpGauge.UpdateGauge( 1f );
			imageUnlockConditionsObject.SetActive( false );
			kizunaExpText.text = HpLocalizeManager.GetMessage( "common/max" ).message;
		}
		else
		{
			kizunaExpGauge.UpdateGauge( ( float )allCurrentExp / ( float )alllevelUpExp );
			imageUnlockConditionsObject.SetActive( true );
			_SetUnlockConditionsText( currentLevel );
			kizunaExpText.text = string.Format( "{0}/{1}", allCurrentExp, alllevelUpExp );
		}
	}

	/// <summary>
	/// 開放条件ラベルの書き換え
	/// </summary>
	private void _SetUnlockConditionsText( int sLevel )
	{
		// Only levels 1 and 2 map to a message key; for any other level the key stays null when
		// passed to GetMessage.
		string unlockConditionId = null;
		
		switch( sLevel )
		{
			case 1: unlockConditionId = "picturebook/level_two_condition";   break;
			case 2: unlockConditionId = "picturebook/level_three_condition"; break;
		}

		imageUnlockConditionsText.text = HpLocalizeManager.GetMessage( unlockConditionId ).message;
	}

	/// <summary>
	/// 選択しているNPCのＩＤを更新
	/// </summary>
	private void UpdateSelectedPairCache( HpMasterCharacterFriendships pFriendships )
	{
		int characterId = pFriendships.character1Id;
		int partnerId = pFriendships.character2Id;

		// Pairs can store the screen's character on either side, so ids are swapped until the key
		// is that character; e.g. pair (5, 3) on character 3's screen stores 3 → 5.
		if ( characterId != s_CHARACTER_ID )
		{
			int temp = characterId;
			characterId = partnerId;
			partnerId = temp;
		}

		s_SELECTED_PAIR_CACHE[characterId] = partnerId;
	}
	
	/// <summary>
	/// ギャラリーに表示させる絆ペアをマスターデータからすべてリストアップ
	/// </summary>
	private void CreateCachedFriendshipsList()
	{
        // Keeps every pair where s_CHARACTER_ID appears on either side.
        mbrFriendshipsList =
			HpMasterManager.GetMasterData<HpMasterCharacterFriendships>()
				.Select( pData => pData.Value )
				.Where( pData => pData.character1Id == s_CHARACTER_ID || pData.character2Id == s_CHARACTER_ID )
				.ToList<HpMasterCharacterFriendships>();
	}

	/// <summary>
	/// 絆リストのダイアログで絆ペアが選択された時の処理
	/// </summary>
	private void _CbKizunaSetSelected( int sItemIndex )
	{
		HpMasterCharacterFriendships masterFriendships = mbrFriendshipsList[ sItemIndex ];

		// Moves the gallery to the chosen item, then refreshes the status and remembers the pair
		// for later visits.
		kizunaImageInertList.GoToIndex( false, sItemIndex );
		UpdateKizunaStatus( masterFriendships );
		UpdateSelectedPairCache( masterFriendships );
	}

    //////////////////////////////////////////////////////////////////////
    // Callback
    //////////////////////////////////////////////////////////////////////

    // - Loader -
	/// <summary>
	/// 画面ローディングの初期設定
	/// </summary>
	private void _CbScreenLoading()
	{
		int partnerId = c_DEFAULT_PARTNER_CHARACTER_ID;
		
		// キャッシュした絆情報があれば優先的にキャッシュデータを使う
		if ( s_SELECTED_PAIR_CACHE.ContainsKey( s_CHARACTER_ID ) )
		{
			partnerId = s_SELECTED_PAIR_CACHE[s_CHARACTER_ID];
		}
		else
		{
			// デフォルトパートナーとキャラクターのＩＤが同じならパートナーを次のキャラクターにする
			if ( s_CHARACTER_ID == partnerId )
			{
				++partnerId;
			}
			
			// なければデフォルトパターンに切り替える
			s_SELECTED_PAIR_CACHE.Add( s_CHARACTER_ID, partnerId );
			mbrOpenDialogAtStart = true;
		}

		// The list must exist before itemNum is set and Create runs, since items read their pair
		// by index.
		CreateCachedFriendshipsList();
		kizunaImageInertList.itemNum = mbrFriendshipsList.Count;
		kizunaImageInertList.Create();

		// Selects the first pair containing partnerId; if none matches, the gallery stays where
		// Create left it and the status is not filled in.
		for ( int i = 0, max = mbrFriendshipsList.Count; i < max; ++i )
		{
			HpMasterCharacterFriendships masterFriendships = mbrFriendshipsList[i];

			if ( masterFriendships.character1Id == partnerId ||
				masterFriendships.character2Id == partnerId )
			{
				kizunaImageInertList.GoToIndex( false, i );
				UpdateKizunaStatus( masterFriendships );
				break;
			}
		}

		// EndLoading runs only inside this callback, so loading finishes after the background is
		// stored for the item views.
		HpSpriteManager.RequestSprite(
			c_BACKGROUND_NAME,
			delegate( Sprite sprite )
			{
				mbrBackgroundSprite = sprite;
				HpLoadingManager.EndLoading();
			},
			gameObject.name,
			string.Empty,
			true
		);
	}

    // - GUI Event -
	/// <summary>
	/// 特定のキャラ同士の絆を選択するダイアログを開く
	/// </summary>
	private void _CbOpenKizunaList()
	{
		// ダイアログを開く
        HpDialogKizunaPictureBookKizunaList.SetInputParams(
			s_CHARACTER_ID,
			s_SELECTED_PAIR_CACHE[s_CHARACTER_ID],
			_CbKizunaSetSelected
		);
		
        // The dialog receives the character, its cached partner and _CbKizunaSetSelected as the
        // selection callback; the cache entry exists because _CbScreenLoading adds one when it is
        // missing.
        HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.PICTURE_BOOK_KIZUNA_LIST );
	}

    // 戻る
    private void _CbBack()
    {
            // Hands the character back so the idol file screen opens with it selected.
            HpScreenIdolFileGroup.SetSelectedCharacterId( s_CHARACTER_ID );
            HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.IDOL_FILE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
    }

	private void _CbNextKizunaImage()
	{
		// Input is ignored while the gallery animates, keeping the computed index in step with the
		// item shown.
		if ( kizunaImageInertList.IsTweening() )
		{
			return;
		}

		int currentIndex = kizunaImageInertList.GetCurrentItemIndex();

		// Wraps from the last index to 0, e.g. with 4 pairs index 3 goes to 0; status and cache
		// are updated for the target before the gallery moves.
		if ( currentIndex == mbrFriendshipsList.Count() - 1 )
		{
			currentIndex = 0;
		}
		else
		{
			++currentIndex;
		}

		HpMasterCharacterFriendships masterFriendships = mbrFriendshipsList[ currentIndex ];
		UpdateSelectedPairCache( masterFriendships );
		UpdateKizunaStatus( masterFriendships );

		kizunaImageInertList.GoToNextItem();
	}

	private void _CbPrevKizunaImage()
	{
		if ( kizunaImageInertList.IsTweening() )
		{
			return;
		}

		int currentIndex = kizunaImageInertList.GetCurrentItemIndex();
		
		// Wraps from the first item to the last, e.g. with 4 pairs index 0 goes to 3.
		if ( currentIndex == 0 )
		{
			currentIndex = mbrFriendshipsList.Count - 1;
		}
		else
		{
			--currentIndex;
		}

		HpMasterCharacterFriendships masterFriendships = mbrFriendshipsList[ currentIndex ];
		UpdateSelectedPairCache( masterFriendships );
		UpdateKizunaStatus( masterFriendships );

		kizunaImageInertList.GoToPrevItem();
	}

	//////////////////////////////////////////////////////////////////////
	/// <summary>
	/// エラーチェック
	/// </summary>
	void ErrorCheck()
	{
	}
}
