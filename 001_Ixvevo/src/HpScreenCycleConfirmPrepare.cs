/*
 * Confirmation screen before a cycle event quest. It shows the user's marathon decks in a
 * scrolling list with their parameters, and the deck can be changed with unit buttons, cursor
 * buttons or a horizontal swipe. mbrSelectUnitIndex is the selection every handler reads; it is
 * loaded from HpScreenDeckEdit in Start and on switch-in, and otherwise changed in
 * UpdateDisplayedUnit. The quest comes from the static SetSelectQuestData, which must be set
 * before the start button is used and is cleared in OnDestroy. Starting checks AP, builds the
 * work-part input, prepares the drama, and only then deducts AP locally and requests the work
 * screen.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenCycleConfirmPrepare : MonoBehaviour
{
	// ------------------ //

	// ------------------ //
	// Inspector Property
	// ------------------ //
	[SerializeField]
	public HpSwitchListItem switchListItem;

	[Header("Event Unit Info UI")]
	public Text              unitNameText      = null;
	public Text              totalParamText    = null;
	public Text              vocalPointText    = null;
	public Text              dancePointText    = null;
	public Text              visualPointText   = null;
	public HpInertList       unitInertList     = null;
	public HpButtonEX        rightCursorButton = null;
	public HpButtonEX        leftCursorButton  = null;
	public HpButtonEX        deckEditButton    = null;
	public HpButtonEX        performanceButton = null;

	[Header("Select Unit Button")]
	public HpButtonEX[] selectUnitButtonArray = null;

	[Header("Footer Button")]
	public HpButtonEX        startProduceButton     = null;

	[Header("Swipe Param")]
	public float swipeDistance = 0.01f;

	// ------------------ //
	// Private Property
	// ------------------ //

	private int mbrSelectUnitIndex = 0;

	/// <summary>
	/// Set on a mouse press that begins inside the list's scrollable area and cleared on release; a
	/// swipe counts only while it is true.
	/// </summary>
	private bool mbrIsMouseInScrorableArea = false;

	/// <summary>
	/// Dereferenced by the start button handler, so it must hold a quest by then.
	/// </summary>
	static private HpMasterCycleQuest         s_SelectQuestData             = null;

	// ------------------ //

	// ------------------ //
	// Public Function
	// ------------------ //
	public void OnDestroy()
	{
		s_SelectQuestData             = null;
	}

	// ------------------ //

	// ------------------ //
	// Unity Function
	// ------------------ //

	/// <summary>
	/// 初期化処理.
	/// </summary>
	public void Start()
	{
		ErrorCheckObject();
		SetButtonCallback();
		HpScreenDeckEdit.SetInputParam( HpScreenDeckEdit.eSCREEN_MODE.EVENT );
		mbrSelectUnitIndex = HpScreenDeckEdit.GetUnitIndex();
		CreateUnitInertList();

		// When this list item is switched back in, the index is read again and the list rebuilt,
		// so the screen follows any change made in deck edit.
		switchListItem.OnSwitchInStart = () =>
		{
			mbrSelectUnitIndex = HpScreenDeckEdit.GetUnitIndex();
			CreateUnitInertList();
		};
	}

	void Update()
	{
		CheckSwipe();
	}

	// ------------------ //

	// ------------------ //
	// Static Function
	// ------------------ //
	static public void SetSelectQuestData( HpMasterCycleQuest pQuestData )
	{
		s_SelectQuestData = pQuestData;
	}

	// ------------------ //

	void ErrorCheckObject()
	{
	}

	void SetButtonCallback()
	{
		deckEditButton.OnClickUp(             CbPressDeckEditButton );
		startProduceButton.OnClickUp(         CbPressStartProduceButton );
		performanceButton.OnClickUp(          CbPressPerformanceButton );
		rightCursorButton.OnClickUp(          CbPressRightCursorButton );
		leftCursorButton.OnClickUp(           CbPressLeftCursorButton );

		for( int i = 0; i < selectUnitButtonArray.Length; i++ )
		{
			// A per-iteration copy; capturing i directly would give every lambda the loop's final
			// value.
			int  sButtonIndex = i;

			selectUnitButtonArray[ i ].OnClickUp( () => 
				{
					// アニメーション中なら押下できない
					if( unitInertList.IsTweening() )
					{
						return;
					}

					UpdateDisplayedUnit( sButtonIndex );
				}
			);
		}
	}

	void CheckSwipe()
	{
		// Example with swipeDistance 0.01: x = 0.02 goes to the previous deck and x = -0.02 to the
		// next. The swipe check runs before the press flag is updated in this frame.
		Vector3 mouseDiff = HpUIManager.GetMouseSwipeVector();

		if( Mathf.Abs( mouseDiff.x ) >= swipeDistance )
		{
			if (!mbrIsMouseInScrorableArea || HpUIManager.IsDialogExistOnScreen())
			{
				return;
			}

			if( mouseDiff.x > 0.0f )
			{
				CbPressLeftCursorButton();
			}
			else
			{
				CbPressRightCursorButton();
			}
		}

		if (Input.GetMouseButtonDown(0))
		{
			mbrIsMouseInScrorableArea = unitInertList.IsMouseInsideScrollableArea(HpUIManager.GetMainCanvas());
		}
		else if (Input.GetMouseButtonUp(0))
		{
			mbrIsMouseInScrorableArea = false;
		}
	}

	void UpdateDisplayedUnit( int sIndex )
	{
		for( int i = 0; i < selectUnitButtonArray.Length; i++ )
		{
			selectUnitButtonArray[ i ].SwitchToggle( i == sIndex );
		}

		// The first argument is true when moving forward or staying. The field is updated last
		// because this comparison needs the old index.
		unitInertList.GoToIndex( sIndex >= mbrSelectUnitIndex, sIndex );
		UpdateUnitInfoUi( sIndex );
		mbrSelectUnitIndex = sIndex;
	}

	void UpdateUnitInfoUi( int sIndex )
	{
		var userDecks = HpUserData.GetUserDecks().marathonDecks;
		// The index must be below the marathon deck count.
		var sUserDeck = userDecks[ sIndex ];
		var sEventData = ( HpCycleEventData )HpEventContainer.I.GetInSessionEvent();

		var sDeckParam = sEventData.GetDeckTotalParam( sUserDeck );

		unitNameText.text  = sUserDeck.name;
		totalParamText.text = sDeckParam.GetTotalAllParam().ToString();
		vocalPointText.text = sDeckParam.vocalPoint.ToString();
		dancePointText.text = sDeckParam.dancePoint.ToString();
		visualPointText.text = sDeckParam.visualPoint.ToString();
	}

	void CreateUnitInertList()
	{
		// itemNum must be set before Create builds the list.
		unitInertList.itemNum = HpUserData.GetUserDecks().marathonDecks.Count;
		unitInertList.Create( mbrSelectUnitIndex );
		UpdateDisplayedUnit( mbrSelectUnitIndex ); 
	}

	void CbPressDeckEditButton()
	{
		// Stores the current index and sets CYCLE_EPISODE_SELECT as the return screen before
		// switching away by -1.
		HpScreenDeckEdit.SetCurrentUnitIndex( HpScreenDeckEdit.eSCREEN_MODE.EVENT, mbrSelectUnitIndex );
		HpScreenDeckEdit.SetProducingDeckId( false, 0, null );
		HpScreenDeckEdit.SetInputParam( HpScreenDeckEdit.eSCREEN_MODE.EVENT, HpDef.eSCREENPATHTYPE.CYCLE_EPISODE_SELECT );
		switchListItem.SwitchScreen( -1 );
	}
	
	void CbPressStartProduceButton()
	{
		// スタミナチェック.
		int sUserEventPoint = HpUserData.GetUserDataCommon().ap;

		// With too little AP, only the recovery dialog opens and nothing else changes.
		if( sUserEventPoint < s_SelectQuestData.ap )
		{
			HpDialogStaminaLpRecovery.SetRecoveryType( HpDef.eRECOVERY_TYPE.STAMINA );
			HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.STAMINA_LP_RECOVERY );
			return;
		}

		// 選択した編成のIDを取得.
		UInt64  sDeckId = HpUserData.GetUserDecks().marathonDecks[ mbrSelectUnitIndex ].id;

		// WorkパートのInputParamを作成. 
		HpWorkPartQuestInfo          sQuestInfo               = HpWorkPartQuestInfo.CreateEventQuestInfo( HpDef.eQUEST_TYPE.CYCLE, HpEventContainer.I.GetInSessionEvent().GetData().id, ( int )s_SelectQuestData.keyId );
		HpWorkPartInputParam         sInputParam              = HpWorkPartInputParam.Create( sQuestInfo, sDeckId );
		HpScreenDeckEdit.SetCurrentUnitIndex( HpScreenDeckEdit.eSCREEN_MODE.EVENT, mbrSelectUnitIndex );
		HpScreenWorkGroup.UpdateQuestParam( sInputParam );

		bool sIsNewDrama = false;
		if( sInputParam.charagekiParam != null )
		{
			sIsNewDrama = HpScreenCycleEpisodeSelectGroup.I.CheckIsNewDrama( sInputParam.charagekiParam.dramaId );
			sInputParam.charagekiParam.isNewCharageki = sIsNewDrama;
		}

		// 演出ロード開始.
		HpScreenLoadingProduce.SetInstanceTipsType( HpDef.eLOADING_TIPS_TYPE.MARATHON_EVENT );

		// Voice is used only for a drama that is new and has voice.
		bool sHasDramaVoice = sInputParam.charagekiParam != null && sIsNewDrama && sInputParam.charagekiParam.hasVoice;
		HpScreenCharageki.PrepareCharageki( sInputParam.charagekiParam, sHasDramaVoice, () =>
		{
			// 演出ロード終了時処理.
			HpUserData.GetUserDataCommon().ap = HpUserData.GetUserDataCommon().ap - s_SelectQuestData.ap;

			HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.WORK, HpLoadingManager.eLOADTYPE.SCREEN_PRODUCE );
		} );
	}

	void CbPressPerformanceButton()
	{
		// ダイアログ表示前に表示していた編成をセットする.
		HpUserDeck sUserDeck = HpUserData.GetUserDecks().marathonDecks[ mbrSelectUnitIndex ];

		HpDialogPerformanceList.SetDeckDara( sUserDeck );
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.PERFORMANCE_LIST );
	}

	void CbPressRightCursorButton()
	{
		if( unitInertList.IsTweening() )
		{
			return;
		}

		// Wraps around: with 3 decks, index 2 goes to 0. A press is ignored while the list is
		// animating.
		int  sReqIndex = mbrSelectUnitIndex + 1;
		if( sReqIndex >= HpUserData.GetUserDecks().marathonDecks.Count )
		{
			sReqIndex = 0;
		}

		UpdateDisplayedUnit( sReqIndex );
	}

	void CbPressLeftCursorButton()
	{
		if( unitInertList.IsTweening() )
		{
			return;
		}

		// Wraps around: index 0 goes to the last deck, Count - 1.
		int  sReqIndex = mbrSelectUnitIndex - 1;
		if( sReqIndex < 0 )
		{
			sReqIndex =  HpUserData.GetUserDecks().marathonDecks.Count - 1;
		}

		UpdateDisplayedUnit( sReqIndex );
	}

}
