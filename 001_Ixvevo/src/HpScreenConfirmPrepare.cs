/*
 * Drives the quest preparation screen from a quest id set statically before it loads. It lists the
 * quest's condition missions as song or generic rows and shows the AP cost. The player pages
 * through deck units by tabs, arrow buttons or horizontal swipes. The chosen unit index is saved
 * locally and feeds the status totals, the performance and deck edit actions, and the start
 * button. That button checks for a full five-card deck and enough AP before handing the deck and
 * quest to the work screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class HpScreenConfirmPrepare : MonoBehaviour
{
	/// <summary>
	/// Cost text color used when the coefficient cache reports a halved AP cost.
	/// </summary>
	private const string c_COLOR_AP_HALF = "#00CEDB";
	/* -- Static Field -- */
	private static int s_questId;
	/* -- Serialized Field -- */
	[SerializeField]
	private List<HpButton> tabButtons = new List<HpButton>( );
	[SerializeField]
	private HpSwitchListItem switchListItem = null;
	/// <summary>
	/// Minimum absolute horizontal component of the swipe vector that pages the unit list in
	/// CheckSwipe.
	/// </summary>
	[SerializeField, Space( )]
	private float swipeDistance										= 0.01f;
	[SerializeField, Space( )]
	private Text textProduceMission													= null;
	[SerializeField]
	private Image imageSpecialMission												= null;
	[SerializeField]
	private GameObject contentMissionParent											= null;
	[SerializeField]
	private GameObject contentMissionSong											= null;
	[SerializeField]
	private GameObject contentMissionOther											= null;
	[SerializeField]
	private HpTextLocalization textMissionInfo										= null;
	[SerializeField, Space( )]
	private Text textCurrentUnitName												= null;
	[SerializeField]
	private Text textTotal															= null;
	[SerializeField]
	private Text textVocal															= null;
	[SerializeField]
	private Text textDance															= null;
	[SerializeField]
	private Text textVisual															= null;
	[SerializeField]
	private Text textFan															= null;
	[SerializeField]
	private HpButtonEX buttonPerformance											= null;
	[SerializeField]
	private HpButtonEX buttonDeckEdit												= null;
	[SerializeField]
	private HpInertList inertList													= null;
	[SerializeField]
	private HpButtonEX nextUnitButton												= null;
	[SerializeField]
	private HpButtonEX prevUnitButton												= null;
	[SerializeField]
	private Text	textCost														= null;
	[SerializeField]
	private HpButton buttonStartProduceByAP											= null;
	[SerializeField, Space( )]
	private HpScreenTutorialConfirmPrepare tutorialConfirmPrepareManager			= null;
	/* -- Private Field -- */
	private bool mbrIsMouseInScrorableArea                                          = false;
	/// <summary>
	/// Item view of the current unit; it is null until that item calls SetItemData, and
	/// UpdateStatusUI does nothing while it is null.
	/// </summary>
	private HpScreenConfirmPrepareItem mbrCurrentListItem							= null;
	/// <summary>
	/// Index shared by tabButtons and mbrUserDecks, wrapped by ScrollUnitList and persisted as
	/// DECK_INDEX_NORMAL.
	/// </summary>
	private int mbrCurrentUnitIndex													= 0;
	private KeyValuePair< int, HpMasterMainArea > mbrMasterArea						= default( KeyValuePair< int, HpMasterMainArea > );
	private KeyValuePair< int, HpMasterMainQuest > mbrMasterQuest					= default( KeyValuePair< int, HpMasterMainQuest > );
	/// <summary>
	/// Loaded at the end of Reset; the first ScrollUnitList in Reset runs before this is set, but
	/// UpdateStatusUI returns early then because no item has reported yet.
	/// </summary>
	private List< HpUserDeck > mbrUserDecks											= null;
	/* -- Static Accessor -- */
	public static HpScreenConfirmPrepare I = null;
	/* -- Static Function -- */
	public static void SetInputParam( int sQuestId )
	{
		// Must be called before this screen's Start, since Reset reads the id to pick the quest,
		// area and missions.
		s_questId = sQuestId;
	}
	/* -- MonoBehaviour Event -- */
	public void Awake( )
	{
		// Static handle through which each HpScreenConfirmPrepareItem reports itself back; it is
		// cleared in OnDestroy.
		I = this;
	}
	public void OnDestroy( )
	{
		// Clears the quest id and drops the PRODUCE group that StartProduce writes chapter and
		// episode names into.
		s_questId = 0;
		HpLocalDataManager.Unload( "PRODUCE" );
		I = null;
	}
	private void Start( )
	{
		// Init wires the callbacks once; Reset fills the screen here and again each time the
		// switch list switches this screen in.
		Init( );
		Reset( );
		// The tutorial check runs only after the screen content exists.
		tutorialConfirmPrepareManager.TutorialCheck( );
	}

	public void Update( )
	{
		CheckSwipe( );

		//MEMO:ステージ情報画面に遷移後にAP消費が変わっていた場合に起動
		if(HpTutorialManager.IsInTutorial() == false
		&& HpAPICacheData.GetQuestCoefficientsCache().CheckUpdate() == true)
		{
			// Outside the tutorial, a reported change resets the cache and then redraws the cost
			// with the new coefficient.
			HpAPICacheData.GetQuestCoefficientsCache().ResetData( );
			CostAPUI( );
		}
	}
	/* -- Private Function -- */
	private void Init( )
	{
		buttonStartProduceByAP.OnClickUp(									// プロデュース開始ボタン押下
				CbStartProduceByAP );
		for( int i = 0; i < tabButtons.Count; ++i )
		{
			// Per-iteration copy so each lambda captures its own tab number rather than the loop's
			// final value.
			var iCopy = i;
			// The direction comes from comparing the tab with the current unit, e.g. from unit 1,
			// tab 3 passes true and tab 0 passes false.
			tabButtons[ iCopy ].OnClickUp( () =>
				ScrollUnitList( iCopy, iCopy > mbrCurrentUnitIndex ) );
		}
		buttonPerformance.OnClickUp( CbPerformance );
		buttonDeckEdit.OnClickUp( CbDeckEdit );
		// Next and previous wrap around through the modulo in ScrollUnitList, e.g. +1 from the
		// last unit lands on 0.
		nextUnitButton.OnClickUp( () => ScrollUnitList( mbrCurrentUnitIndex + 1, true ) );
		prevUnitButton.OnClickUp( () => ScrollUnitList( mbrCurrentUnitIndex - 1, false ) );
		// Reset reruns whenever the switch list starts switching this screen in.
		switchListItem.OnSwitchInStart = Reset;
	}
	private void Reset( )
	{
		// FirstOrDefault yields a default pair if no quest key equals s_questId.
		mbrMasterQuest = HpMasterManager.GetMasterDataMainQuests( )
							.FirstOrDefault( quest =>
								quest.Key == s_questId );
		mbrMasterArea = HpMasterManager.GetMasterDataMainAreas( )
							.FirstOrDefault( area =>
								area.Key == mbrMasterQuest.Value.areaId );
		CostAPUI( );

		// Removes the rows of an earlier Reset, including song-release parts added beside special
		// missions, so rows are not duplicated.
		foreach( Transform child in contentMissionParent.transform )
		{
			GameObject.Destroy( child.gameObject );
		}

		HpMasterMainQuestConditionMission[] pConditionMissions = HpScreenProduceSelectGroup.I.GetConditionMissionsByQuestId( s_questId );
		// Sorts in place by the missions' own IComparable order; Array.Sort without a comparer
		// throws if the element type lacks one.
		Array.Sort( pConditionMissions );
		for( int iMission = 0; iMission < pConditionMissions.Length; ++iMission )
		{
			GameObject obj = null;
			// Both prefabs carry a component derived from HpMissionContentBase, so the
			// SetParameter call below dispatches to the song or generic override.
			if( pConditionMissions[ iMission ].IsMissionTypeSong( ) == true )
			{
				//楽曲パーツを表示する
				obj = UnityEngine.Object.Instantiate( contentMissionSong );
			}
			else
			{
				//汎用パーツを表示する
				obj = UnityEngine.Object.Instantiate( contentMissionOther );
			}
			// false keeps the prefab's local layout values under the list parent.
			obj.transform.SetParent( contentMissionParent.transform, false );

			HpMissionContentBase pContentBase = obj.GetComponent<HpMissionContentBase>( );
			bool bIsCleared = HpScreenProduceSelectGroup.I.CheckConditionMissionCleared( pConditionMissions[ iMission ].keyId );

			pContentBase.SetParameter( pConditionMissions[ iMission ], bIsCleared );

			// Only the first sorted mission sets the info text code and chooses between the
			// produce-mission label and the special image.
			if( iMission == 0 )
			{
				//ソートを行っているため0がスペシャル
				if( pConditionMissions[ iMission ].IsSpecialMission( ) == true )
				{
					//ミッションがスペシャルミッションの場合
					textMissionInfo.SetCode( "produce/special_mission_info" );
					textProduceMission.gameObject.SetActive( false );
					imageSpecialMission.gameObject.SetActive( true );
				}
				else
				{
					textMissionInfo.SetCode( "produce/normal_mission_info" );
					textProduceMission.gameObject.SetActive( true );
					imageSpecialMission.gameObject.SetActive( false );
				}
			}
		}
		HpUIAudioPlayer.PlayBgmAfterLoading(
				HpUIAudioPlayer.eBGM_TYPE.PRODUCE,
				name,
				HpAcbManager.eBGM_CUE_ID.BGM0015_STORY,
				true );

		// Restores the unit chosen on an earlier visit, defaulting to 0 when none was saved.
		mbrCurrentUnitIndex = HpLocalDataManager.Get<int>( "DECK_INDEX_NORMAL", 0 );
		inertList.itemNum = 5; // 現状、最大総数が5までなので5固定でよい
		inertList.Create( mbrCurrentUnitIndex );
		// Also re-saves the index and updates the tab toggles, unless the list is already
		// animating.
		ScrollUnitList( mbrCurrentUnitIndex, true );
		mbrUserDecks = HpUserData.GetUserDecks( ).mainQuestDecks;
	}

	/// <summary>
	/// In the tutorial the master AP is shown unchanged. Otherwise ApplyCoefficient outputs the
	/// adjusted cost and returns the halved flag, which picks c_COLOR_AP_HALF or white.
	/// </summary>
	private void CostAPUI()
	{
		if (HpTutorialManager.IsInTutorial() == true)
		{
			textCost.text = mbrMasterQuest.Value.ap.ToString();
		}
		else
		{
			int iAP = 0;
			bool bIsHalf = HpAPICacheData.GetQuestCoefficientsCache().ApplyCoefficient(mbrMasterQuest.Value, out iAP);
			textCost.text = iAP.ToString();
			if(bIsHalf == true)
			{
				textCost.color = HpDef.CreateColorFromHtmlString(c_COLOR_AP_HALF);
			}
			else
			{
				textCost.color = Color.white;
			}
		}
	}

	private void CheckSwipe( )
	{
		var vector = HpUIManager.GetMouseSwipeVector( );
		// A swipe counts only if its horizontal component reaches swipeDistance, the press began
		// over the list, and no dialog is open. Positive x pages to the previous unit and negative
		// x to the next.
		if( Mathf.Abs( vector.x ) >= this.swipeDistance )
		{
			if( !this.mbrIsMouseInScrorableArea || HpUIManager.IsDialogExistOnScreen( ) )
				return;
			if( vector.x > 0.0f )
			{
				ScrollUnitList( mbrCurrentUnitIndex - 1, false );
			}
			else
			{
				ScrollUnitList( mbrCurrentUnitIndex + 1, true );
			}
		}

		// マウスがこのスクリーン上がアクティブエリア内(つまり主にスクロールリスト上)にあるかどうかをチェック
		if( Input.GetMouseButtonDown( 0 ) )
		{
			// Sampled once per press and after this frame's swipe test, so that test uses the flag
			// from the earlier press state.
			this.mbrIsMouseInScrorableArea = this.inertList.IsMouseInsideScrollableArea( HpUIManager.GetMainCanvas( ) );

		}
		else if( Input.GetMouseButtonUp( 0 ) )
		{
			this.mbrIsMouseInScrorableArea = false;
		}
	}

	private void ScrollUnitList( int index, bool isDirectionLeft )
	{
		// Requests during an animation are dropped, and the index is left unchanged.
		if( inertList.IsTweening( ) == true )
		{
			return;
		}
		// Wraps one step out of range, e.g. with 5 tabs, index -1 gives (5 - 1) % 5 = 4 and index
		// 5 gives 10 % 5 = 0.
		mbrCurrentUnitIndex = ( tabButtons.Count + index ) % tabButtons.Count;
		inertList.GoToIndex( isDirectionLeft, mbrCurrentUnitIndex );
		// Saved right away so the chosen unit is restored on the next visit.
		HpLocalDataManager.Set( "DECK_INDEX_NORMAL", mbrCurrentUnitIndex );
		HpLocalDataManager.Save( );

		for( int i = 0; i < tabButtons.Count; ++i )
		{
			// Only the current tab is toggled on; every other tab is toggled off.
			tabButtons[ i ].SwitchToggle( i == mbrCurrentUnitIndex );
		}
		UpdateStatusUI( );
	}

	private void StartProduce( )
	{		                    
		// Takes the deck at the current unit index, so mbrUserDecks needs at least
		// mbrCurrentUnitIndex + 1 entries.
		ulong deckId = 											                    // プロデュースに持ち込む編成ID
			this.mbrUserDecks[ mbrCurrentUnitIndex ].id;
		HpWorkPartQuestInfo pQuestInfo =							    			// ステージ情報
			HpWorkPartQuestInfo.CreateNormalQuestInfo( s_questId );
		HpWorkPartInputParam workInfo = HpWorkPartInputParam.Create( pQuestInfo, deckId );//プロデュース画面に必要な値のセット

		// Passes on the missions already cleared for this quest, taken from the select group's
		// quest response.
		workInfo.clearedMissionIdsCondition = HpScreenProduceSelectGroup.I.resQuests.quest.clearedConditionMissionIds;

		HpScreenWorkGroup.UpdateQuestParam( workInfo );

        //演出セット
		bool bIsNewDrama = false;
		// With a null charagekiParam the new-drama check is skipped and isWaitRequestVoice stays
		// false.
		if(workInfo.charagekiParam != null)
		{
			//プロデュース開始前の新着演出チェック
			bIsNewDrama = HpScreenProduceSelectGroup.I.CheckIsNewDrama( workInfo.charagekiParam.dramaId );
			workInfo.charagekiParam.isNewCharageki = bIsNewDrama;
		}

		bool isWaitRequestVoice = (workInfo.charagekiParam != null && bIsNewDrama && workInfo.charagekiParam.hasVoice);	// ステージが新規ならばボイスDLを待つ
		// The work screen is requested only from PrepareCharageki's completion callback, so the
		// screen change waits for that preparation.
		HpScreenCharageki.PrepareCharageki( workInfo.charagekiParam,
			isWaitRequestVoice,
			() =>
			{
				HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.WORK, HpLoadingManager.eLOADTYPE.SCREEN_PRODUCE);
			} );

		// Writes the area and quest names into the PRODUCE group and saves only that group.
		HpLocalDataManager.Set( "CHAPTER_NAME", mbrMasterArea.Value.name, "PRODUCE" );
		HpLocalDataManager.Set( "EPISODE_NAME", mbrMasterQuest.Value.name, "PRODUCE" );
		HpLocalDataManager.Save( "PRODUCE" );
	}

	// 編成にいくらカードが入っているかを数えあげる
	private int GetValidCardNumInDeck( HpUserDeck pDeck )
	{
		int validCardNum			                                            = 0;
		var cardList				                                            = pDeck.GetCards();
		for( int i = 0; i < cardList.Length; i++ )
		{
			// A slot counts only when its card id is above zero, e.g. ids {12, 0, 7, 0, 3} give 3.
			if( cardList[ i ].id > 0 )
			{
				validCardNum++;
			}
		}
		return validCardNum;
	}
	private void UpdateStatusUI( )
	{
		if( mbrCurrentListItem == null ) return;                                 // まだアイテムがない場合はreturn

		int vocal = mbrCurrentListItem.GetTotalVocal( );
		int dance = mbrCurrentListItem.GetTotalDance( );
		int visual = mbrCurrentListItem.GetTotalVisual( );

		// Total is the sum of the item's three sums, e.g. 1200 + 900 + 1500 = 3600; the fan count
		// is formatted by CreatePeopleNumString instead.
		textTotal.text = ( vocal + dance + visual ).ToString( );
		textVocal.text = vocal.ToString( );
		textDance.text = dance.ToString( );
		textVisual.text = visual.ToString( );
		textFan.text = HpDef.CreatePeopleNumString( mbrCurrentListItem.GetFanNumber( ), true );

		HpUserDeck pUserDeck = mbrUserDecks[ mbrCurrentUnitIndex ];
		textCurrentUnitName.text = pUserDeck.name;
	}

	// ライブ特性一覧ダイアログを開く
	private void CbPerformance( )
	{
		//ライブ特性一覧表示
		HpDialogPerformanceList.SetDeckDara( mbrUserDecks[ mbrCurrentUnitIndex ] );
		// The deck is handed over through the static setter before the dialog is requested.
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.PERFORMANCE_LIST, null );
	}

	private void CbDeckEdit( )
	{
		// Deck edit is told to return to PRODUCE_SELECT before the switch list is moved with -1.
		HpScreenDeckEdit.SetInputParam( HpScreenDeckEdit.eSCREEN_MODE.NORMAL, HpDef.eSCREENPATHTYPE.PRODUCE_SELECT );

		switchListItem.SwitchScreen( -1 );
	}

	// プロデュース開始ボタン押下時
	private void CbStartProduceByAP( )
	{
		//編成に5名カードが入っているかチェック
		int iCardNum = GetValidCardNumInDeck( mbrUserDecks[ mbrCurrentUnitIndex ] );
		// Fewer than five filled slots blocks the start with no dialog or message.
		if( iCardNum < 5 )
		{
			return;//なにもしません
		}

		//必要APと現APのチェック
		int iCurrentAP = HpUserData.GetUserDataCommon( ).ap;
		int iCostAP = 0;
		if(HpTutorialManager.IsInTutorial() == true)
		{
			iCostAP = mbrMasterQuest.Value.ap;
		}
		else
		{
			// Uses the same rule as CostAPUI, so the check matches the displayed cost; the halved
			// flag is not needed here.
			HpAPICacheData.GetQuestCoefficientsCache().ApplyCoefficient(mbrMasterQuest.Value, out iCostAP);
		}

		// Equal AP is enough, e.g. 30 AP against a cost of 30 starts; less opens the stamina
		// recovery dialog.
		if(iCurrentAP < iCostAP)
		{
			HpDialogStaminaLpRecovery.SetRecoveryType( HpDef.eRECOVERY_TYPE.STAMINA );
			HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.STAMINA_LP_RECOVERY );
		}
		else
		{
			StartProduce( );
		}
	}

	/* -- Public Function -- */
	// 呼び出し方注意 Setが先に呼ばれる必要がある
	public void SetItemData( int sIndex, HpScreenConfirmPrepareItem pItem )
	{
		// Only the item for the current unit stays visible. It becomes mbrCurrentListItem, is
		// filled with the matching deck, and then the status texts refresh.
		if( sIndex != mbrCurrentUnitIndex )
		{
			pItem.gameObject.SetActive( false );
			return;
		}
		mbrCurrentListItem = pItem;
		HpUserDeck pUserDeck = mbrUserDecks[ mbrCurrentUnitIndex ];
		pItem.SetItemData( pUserDeck );
		UpdateStatusUI( );
	}
}
