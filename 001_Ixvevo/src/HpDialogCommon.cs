/*
 * Holds the MonoBehaviour controllers for a set of modal dialogs: a gratuity result, live
 * operation type, note timing, volume slider, message box, single received item, solo performance
 * list, sort/filter base, special performance release and the special lesson board with its detail
 * view. Most dialogs are set up through public static setters that the caller runs before the
 * prefab is spawned, and the dialog reads those values in Awake or Start. Some of them copy the
 * statics into instance fields and reset them, so each setup applies to one opening only. Closing
 * goes through HpDialog.CloseDialog, and work that must follow the close is attached with
 * SetOnPopDownEnd.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows how many growth points were received for a gratuity and adds them to the user's produce
/// points as soon as the dialog starts.
/// </summary>
public class HpDialogSendGratuity : MonoBehaviour
{
	/// <summary>
	/// Key into the master constant table whose value is parsed as the number of points granted.
	/// </summary>
	private const string c_ACQUISITION_POINT = "gratuities_self_quantity";
	/// <summary>
	/// Set through SetInputParameter before the dialog opens; Start reads it without clearing it,
	/// so it stays until it is set again.
	/// </summary>
	private static string s_PRODUCER_NAME = string.Empty;
	
	public HpDialog thisDialog;
	
	public HpButtonEX closeButton;
	public Text sendMessageText;
	public Text recivePointText;
	public Text beforePointText;
	public Text afterPointText;
	public HpLabel.HpLabelParameter ppLabelParam;

	/* =============================================================
	 *  Unity
	 * =============================================================
	 */

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		ErrorCheck();
		
		closeButton.
			OnClickUp( thisDialog.CloseDialog );
	
		//送信メッセージ
		string msg = HpLocalizeManager.GetMessage( "gratuity/send_message" ).message;
		// The localized template gets the producer name as its {0} argument.
		sendMessageText.text = string.Format( msg, s_PRODUCER_NAME );
		
		//受取菜 成長値
		string msgReceivePoint = HpLocalizeManager.GetMessage( "gratuity/acquisition_point" ).message;
		int acquisitionPoint = GetAcquisitionPoint();
		recivePointText.text = string.Format( msgReceivePoint, acquisitionPoint );
	
		//所有 PP の値を更新
		string labelPp = HpLocalizeManager.GetMessage( "common/possession" ).message;
		string textPp = HpLocalizeManager.GetMessage( "common/pp" ).message;
		// Builds the possession label by joining the two localized strings with no separator.
		HpLabel.Create( labelPp + textPp, ppLabelParam );

		HpUserDataCommon userData = HpUserData.GetUserDataCommon();
		int beforePoint = userData.producePoint;
		beforePointText.text = beforePoint.ToString();
		// Example: 120 points held and an acquisition of 30 show 120 before and 150 after.
		int afterPoint = ( beforePoint + acquisitionPoint );
		afterPointText.text = afterPoint.ToString();
		// The sum is written back to the shared user data object, so every Start of this dialog
		// grants the points again.
		userData.producePoint = afterPoint;
	}
	
	public static void SetInputParameter( string pProducerName )
	{
		s_PRODUCER_NAME = pProducerName;
	}
	
	public static int GetAcquisitionPoint()
	{
		Dictionary<string, HpMasterDataConst> dataConst = HpMasterManager.GetMasterDataConst();
		// The dictionary indexer throws KeyNotFoundException when the key is absent, and int.Parse
		// throws when the value is not an integer string.
		return int.Parse( dataConst[ c_ACQUISITION_POINT ].value );
	}
	/* =============================================================
	 *  UniqueMethod
	 * =============================================================
	 */
	private void ErrorCheck()
	{
	}
}
/// <summary>
/// Lets the user choose a live operation type with one toggle button per enum value, and saves the
/// choice only when OK is pressed.
/// </summary>
public class HpDialogSetOperationType : MonoBehaviour
{
	/// <summary>
	/// Run when the dialog finishes closing; it is not cleared, so it stays in place for later
	/// openings until replaced.
	/// </summary>
	private static System.Action s_ON_END = null;
	public static void SetCallbackOnEnd( System.Action pOnEnd )
	{
		s_ON_END = pOnEnd;
	}

	[SerializeField]private HpDialog thisDialog;
	[SerializeField]private HpButtonEX btnClose;
	[SerializeField]private HpButtonEX btnOK;
	/// <summary>
	/// Button order must match the enum: the button at index i stands for the operation type whose
	/// integer value is i.
	/// </summary>
	[SerializeField]private HpButtonEX[] btnsOperation;
	
	/// <summary>
	/// Working copy of the saved settings; the close button discards its changes because nothing
	/// saves them on that path.
	/// </summary>
	private HpLocalDataLiveSetting mbrLiveSetting;

	private void Start()
	{
		mbrLiveSetting = HpLocalDataLiveSetting.LoadLiveSetting();

		btnOK.enabled = true;
		btnClose.enabled = true;
		for( int i=0; i<btnsOperation.Length; i++ )
		{
			btnsOperation[ i ].enabled = true;
		}

		thisDialog.SetOnPopDownEnd( s_ON_END );

		btnClose.OnClickUp( thisDialog.CloseDialog );
		btnOK.OnClickUp( () =>
		{
			HpLocalDataLiveSetting.SaveLiveSetting( mbrLiveSetting );
			thisDialog.CloseDialog();
		});
		for( int i=0; i<btnsOperation.Length; i++ )
		{
			// Copies the loop index so each lambda keeps its own value and not the final value of
			// i.
			int idx = i;
			btnsOperation[ idx ].OnClickUp( () =>
			{
				this.SwitchOperationSetting( idx );
			});
		}

		// Shows the saved type as selected when the dialog opens.
		SwitchOperationSetting( (int)mbrLiveSetting.liveOperationType );
	}

	/// <summary>
	/// Turns on only the button at sTypeValue and stores that value as the enum, so the buttons and
	/// the working copy stay in agreement.
	/// </summary>
	private void SwitchOperationSetting( int sTypeValue )
	{
		for( int i=0; i<btnsOperation.Length; i++ )
		{
			btnsOperation[ i ].SwitchToggle( i == sTypeValue );
		}

		mbrLiveSetting.liveOperationType = (HpScreenOmniLive.eLIVE_OPERATION_TYPE)sTypeValue;
	}
}
/// <summary>
/// Edits a note timing offset with a slider, plus/minus buttons that repeat while held, a reset
/// button, and buttons that leave for a test live or an adjustment screen.
/// </summary>
public class HpDialogSetTiming : MonoBehaviour
{
	private static System.Action<int>	s_ON_OK;
	private static System.Action		s_ON_END = null;
	/// <summary>
	/// All four callbacks are handed in through SetCallback and taken over by the next Start, which
	/// then resets the statics to null.
	/// </summary>
	private static System.Action<int>	s_CALLBACK_BEFORE_TEST_LIVE;
	private static System.Action		s_CALLBACK_BEFORE_ADJUST;

	/// <summary>
	/// Set when the user moves to the adjustment screen, so the next opening continues from the
	/// value being edited and not from the saved setting.
	/// </summary>
	private static int? s_INHERITED_NOTE_LATENCY = null;

	public static void SetCallback( System.Action<int> pOnOK, System.Action pOnEnd, System.Action<int> pBeforeTestLive, System.Action pBeforeAdjust )
	{
		s_ON_OK = pOnOK;
		s_ON_END = pOnEnd;
		s_CALLBACK_BEFORE_TEST_LIVE = pBeforeTestLive;
		s_CALLBACK_BEFORE_ADJUST = pBeforeAdjust;
	}

	public static void SetInitialNoteLatency( int sNoteLatency )
	{
		s_INHERITED_NOTE_LATENCY = sNoteLatency;
	}

	[SerializeField]private HpDialog thisDialog;
	[SerializeField]private HpButtonEX btnReflect;
	[SerializeField]private HpButtonEX btnToLive;
	[SerializeField]private HpButtonEX btnToAdjust;
	[SerializeField]private HpButtonEX btnToInit;
	[SerializeField]private HpButtonEX btnPlus;
	[SerializeField]private HpButtonEX btnMinus;
	[SerializeField]private HpButtonEX btnClose;
	[SerializeField]private Slider sliderTiming;
	[SerializeField]private Text txtTiming;
	/// <summary>
	/// Hold time in seconds passed to OnHold before continuous stepping starts.
	/// </summary>
	[SerializeField]private float holdThreshold = 1f;
	[SerializeField]private int latencyUnit = 1;

	/// <summary>
	/// Blocks CbHoldChangeLatency from arming again; only CbChangeLatency resets it.
	/// </summary>
	private bool			mbrIsHold;
	/// <summary>
	/// Step added on each FixedUpdate while a hold is active; zero means no hold.
	/// </summary>
	private int				mbrDeltaLatency;
	private System.Action	mbrCbOnEnd;
	private System.Action<int>	mbrCbOnTestLive;
	private System.Action	mbrCbOnAdjust;
	private System.Action<int>	mbrCbOnOK;
	private int mbrNoteLatency;

	private void Start()
	{
		// The inherited value is used once and then reset, so later openings fall back to the
		// stored live setting.
		if( s_INHERITED_NOTE_LATENCY.HasValue )
		{
			mbrNoteLatency = s_INHERITED_NOTE_LATENCY.Value;
			s_INHERITED_NOTE_LATENCY = null;
		}
		else
		{
			HpLocalDataLiveSetting data = HpLocalDataLiveSetting.LoadLiveSetting();
			mbrNoteLatency = data.noteLatency;
		}

		btnReflect.enabled = true;
		btnToLive.enabled = true;
		btnToAdjust.enabled = true;
		btnToInit.enabled = true;
		btnPlus.enabled = true;
		btnMinus.enabled = true;
		btnClose.enabled = true;

		this.mbrCbOnEnd = s_ON_END;
		this.mbrCbOnOK = s_ON_OK;
		this.mbrCbOnTestLive = s_CALLBACK_BEFORE_TEST_LIVE;
		this.mbrCbOnAdjust = s_CALLBACK_BEFORE_ADJUST;
		// Resetting the statics ensures that callbacks meant for one opening do not fire for a
		// later one.
		s_ON_END = null;
		s_ON_OK = null;
		s_CALLBACK_BEFORE_TEST_LIVE = null;
		s_CALLBACK_BEFORE_ADJUST = null;

		thisDialog.OnBackKeyPressed( () =>
		{
			// The pop-down callback is attached just before closing, so it runs only for the close
			// paths that set it.
			thisDialog.SetOnPopDownEnd( this.mbrCbOnEnd );
			thisDialog.CloseDialog();
		});

		btnClose.OnClickUp( () =>
		{
			thisDialog.SetOnPopDownEnd( this.mbrCbOnEnd );
			thisDialog.CloseDialog();
		});

		btnReflect.OnClickUp( () =>
		{
			// The confirmed latency goes to the caller; this dialog does not save it.
			this.mbrCbOnOK( this.mbrNoteLatency );
			thisDialog.SetOnPopDownEnd( this.mbrCbOnEnd );
			thisDialog.CloseDialog();
		});

		btnToLive.OnClickUp( () =>
		{
			if( this.mbrCbOnTestLive != null )
			{
				this.mbrCbOnTestLive( mbrNoteLatency );
			}
			HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.TRIM_CHECK_LIVE ,HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
		});

		btnToAdjust.OnClickUp( () =>
		{
			if( this.mbrCbOnAdjust != null )
			{
				this.mbrCbOnAdjust();
			}
			// Stores the current value statically before the screen change so the dialog can take
			// it back on its next Start.
			SetInitialNoteLatency( mbrNoteLatency );
			HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.RHYTHM_TRIM ,HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
		});

		btnToInit.OnClickUp( () =>
		{
			mbrNoteLatency = 0;
			// Only the slider is set here; when its value changes, its listener turns it back into
			// the internal value and refreshes the text.
			sliderTiming.value = HpLocalDataLiveSetting.ConvertNoteLatencyInToOut( mbrNoteLatency );
		});

		sliderTiming.onValueChanged.AddListener( ( float fValue ) =>
		{
			// The cast truncates toward zero, so a slider value of 12.7 becomes 12 before it is
			// converted.
			int data = (int)fValue;
			this.mbrNoteLatency = HpLocalDataLiveSetting.ConvertNoteLatencyOutToIn( data );
			this.UpdateNoteLatency();
		});

		btnPlus.OnClickUp( () => { this.CbChangeLatency( true ); });
		btnMinus.OnClickUp( () => { this.CbChangeLatency( false ); });
		btnPlus.OnHold( holdThreshold, () => { this.CbHoldChangeLatency( true ); });
		btnMinus.OnHold( holdThreshold, () => { this.CbHoldChangeLatency( false ); });

		UpdateNoteLatency();
	}

	public void FixedUpdate()
	{
		// While a hold is armed, each physics step moves the latency by one unit for as long as
		// the left mouse button or touch stays down; letting go stops the stepping.
		if( mbrDeltaLatency != 0 )
		{
			if( Input.GetMouseButton( 0 ) )
			{
				// Same range of -1000 to 1000 as the single-step buttons; with latencyUnit 1 and
				// the value at 999, one step gives 1000 and later steps stay at 1000.
				this.mbrNoteLatency = Mathf.Clamp( this.mbrNoteLatency + mbrDeltaLatency, -1000, 1000 );
				this.UpdateNoteLatency();
			}
			else
			{
				mbrDeltaLatency = 0;
			}
		}
	}

	private void CbChangeLatency( bool bIsPlus )
	{
		// One click moves by latencyUnit; with the default of 1 and the value at 5, minus gives 4.
		int value = bIsPlus ? latencyUnit : -latencyUnit;
		this.mbrNoteLatency = Mathf.Clamp( this.mbrNoteLatency + value, -1000, 1000 );
		this.UpdateNoteLatency();
		this.mbrIsHold = false;
	}

	private void CbHoldChangeLatency( bool bIsPlus )
	{
		if( this.mbrIsHold ) return;
		this.mbrIsHold = true;
		// Only arms the stepping; FixedUpdate applies the delta.
		this.mbrDeltaLatency = bIsPlus ? latencyUnit : -latencyUnit;
	}

	private void UpdateNoteLatency()
	{
		// The slider and label work in the converted display units, while mbrNoteLatency keeps the
		// internal value.
		int operationValue = HpLocalDataLiveSetting.ConvertNoteLatencyInToOut( this.mbrNoteLatency );

		txtTiming.text = operationValue.ToString();
		// Skips the assignment when the slider already shows the value, which keeps the slider and
		// its listener from setting each other again.
		if( sliderTiming.value != operationValue )
		{
			sliderTiming.value = operationValue;
		}
	}
}
/// <summary>
/// Wraps a volume slider with a value label and a mute button, and reports changes and the end of
/// user input through optional callbacks.
/// </summary>
public class HpDialogSettingsVolumeSlider : MonoBehaviour
{
	public Text valueText;
	public Slider thisSlider;
	public HpButtonEX muteButton;
	
	/// <summary>
	/// スライダー値変更コールバック.
	/// </summary>
	private System.Action mbrOnSliderValueChanged = null;
	/// <summary>
	/// ユーザー操作終了コールバック.
	/// </summary>
	private System.Action mbrUserOperationEnd = null;

	private void Start()
	{
		ErrorCheckPublicObject();

		thisSlider.onValueChanged.AddListener(OnValueChanged);

		muteButton.OnClickUp(() =>
		{
			// Mute sets the slider to zero and then runs the change handler directly, so the
			// label, toggle and callback update even if the slider raises no event.
			thisSlider.value = 0;
			OnValueChanged(thisSlider.value);
		});
	}
	
	/// <summary>
	/// Volume initial setting
	/// </summary>
	/// <param name="value">
	/// 0 ～ 1
	/// </param>
	public void SetVolume( float value )
	{
		// The slider holds the volume multiplied by ten; 0.7 becomes 7, and GetVolume turns 7 back
		// into 0.7.
		thisSlider.value = value * 10;
		// Called directly so the label, toggle and callback refresh whether or not the assignment
		// raised the slider's own event.
		OnValueChanged(thisSlider.value);
	}

	/// <summary>
	/// Get current volume
	/// </summary>
	/// <returns>float value ( 0 ～ 1)</returns>
	public float GetVolume()
	{
		float rValue = thisSlider.value/10;
		return rValue;
	}

	/// <summary>
	/// Set the callback of on value changed
	/// </summary>
	/// <param name="onValueChanged">On value changed.</param>
	public void SetOnValueChangedCallBack( System.Action onValueChanged )
	{
		mbrOnSliderValueChanged = onValueChanged;
	}

	/// <summary>
	/// Set the user operation end callback.
	/// </summary>
	/// <param name="onOperationEnd">on operation end.</param>
	public void SetOnUserOperationEndCallback( System.Action onOperationEnd )
	{
		mbrUserOperationEnd = onOperationEnd;
	}

	/// <summary>
	/// Raises the pointer up event.
	/// </summary>
	public void OnPointerUp()
	{
		if( this.mbrUserOperationEnd != null )
		{
			this.mbrUserOperationEnd();
		}
	}

	/// <summary>
	/// Raises the value changed event.
	/// </summary>
	/// <param name="value">Value.</param>
	private void OnValueChanged(float value)
	{
		// The mute button's toggle is on for any nonzero volume and off only at zero.
		muteButton.SwitchToggle(value != 0);
		// Shows the raw slider value, for example 7 and not 0.7.
		valueText.text = value.ToString();

		if (this.mbrOnSliderValueChanged != null )
		{
			this.mbrOnSliderValueChanged();
		}
	}
	
	private void ErrorCheckPublicObject()
	{
	}
}
/// <summary>
/// Shows a message with a close button; the text comes from the public static strings, which must
/// be assigned before the dialog starts.
/// </summary>
public class HpDialogShowMessage : MonoBehaviour
{
	/* =========================================
	* public メンバ変数
	=========================================== */
	public HpDialog				thisDialog;
	public HpButtonEX			closeButton;
	public Text					closeButtonText;
	public Text					messageText;
	/// <summary>
	/// Read in Start but not reset, so a later opening shows the same text unless it is set again.
	/// </summary>
	public static string message = string.Empty;
	public static string closeMessage = string.Empty;

	/* =============================================================
	 *  Unity
	 * =============================================================
	 */

	private void Start()
	{
		messageText.text = message;
		closeButtonText.text = closeMessage;
		closeButton.OnClickUp( () => { thisDialog.CloseDialog(); } );
	}
	
	private void Update()
	{
		// A left-button or touch release anywhere closes the dialog, not only a release on the
		// close button.
		if( Input.GetMouseButtonUp(0) == true )
		{
			thisDialog.CloseDialog();
		}
	}
}

/// <summary>
/// Shows one received item with its name, count and thumbnail under a configurable title and info
/// text.
/// </summary>
public class HpDialogSingleItemReceived : MonoBehaviour
{
	/* =========================================
	* private メンバ変数
	=========================================== */
	private static string s_TITLE_TEXT = string.Empty;
	private static string s_INFO_TEXT = string.Empty;
	/// <summary>
	/// Must be set through SetItem before the dialog awakes, because Start reads its fields without
	/// a null check.
	/// </summary>
	private static HpDialogGetPresentData s_ITEM_DATA;
	private static System.Action s_CB_CLOSE_DIALOG;

	/* =========================================
	* public メンバ変数
	=========================================== */
	public HpDialog thisDialog;
	public Text textTitle;
	public Text textInfo;
	public HpButtonEX closeButton;
	public HpButtonEX okButton;
	public Transform itemParent;
	public Text itemText;

	private HpDialogGetPresentData mbrItemData;
	private string mbrTitleText = string.Empty;
	private string mbrInfoText = string.Empty;
	private System.Action mbrCbOnCloseDialog;

	/// <summary>
	/// Awake copies the static setup into instance fields and resets the statics, so SetText,
	/// SetItem and SetCloseCallback must all be called before the prefab is spawned, and each call
	/// applies to one dialog only.
	/// </summary>
	private void Awake()
	{
		this.mbrTitleText = s_TITLE_TEXT;
		this.mbrInfoText = s_INFO_TEXT;
		this.mbrItemData = s_ITEM_DATA;
		this.mbrCbOnCloseDialog = s_CB_CLOSE_DIALOG;

		s_TITLE_TEXT = null;
		s_INFO_TEXT = null;
		s_ITEM_DATA = null;
		s_CB_CLOSE_DIALOG = null;

		// Registers CbLoading as this dialog's loading step, which loads the item sprite before
		// the loading sequence ends.
		HpLoadingManager.SetLoadingProcessOnAwake( this.CbLoading, true );
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		ErrorCheck();

		string msgItemCount = HpLocalizeManager.GetMessage( "common/item_count" ).message;
		// Looks up the display name from the id and type and stores it on the item data before it
		// is formatted.
		this.mbrItemData.itemName = HpDef.GetItemName( this.mbrItemData.itemId, this.mbrItemData.itemType );
		// The localized template gets the item name as {0} and the count as {1}.
		this.itemText.text = string.Format( msgItemCount, mbrItemData.itemName, mbrItemData.itemNum );
		HpItemThumbnail.Load( itemParent, mbrItemData.itemId, mbrItemData.itemType );

		textTitle.text = this.mbrTitleText;
		textInfo.text = this.mbrInfoText;

		// Runs the close callback after the pop-down finishes, whichever button closed the dialog.
		thisDialog.SetOnPopDownEnd(() =>
		{
			if( this.mbrCbOnCloseDialog != null )
			{
				this.mbrCbOnCloseDialog();
			}
		});

		closeButton.
			OnClickUp( () =>
			{
				thisDialog.CloseDialog();
			} );
		
		okButton.
			OnClickUp( () =>
			{
				thisDialog.CloseDialog();
			} );
	}

	/// <summary>
	/// Both parameters default to empty text when omitted.
	/// </summary>
	public static void SetText( string pTitle = "", string pInfo = "" )
	{
		s_TITLE_TEXT = pTitle;
		s_INFO_TEXT = pInfo;
	}

	public static void SetItem( int sItemId, string pItemType, int sNum )
	{
		s_ITEM_DATA = new HpDialogGetPresentData( sItemId, pItemType, sNum );
	}

	public static void SetCloseCallback( System.Action callback )
	{
		s_CB_CLOSE_DIALOG = callback;
	}

	/* =============================================================
	 *  UniqueMethod
	 * =============================================================
	 */
	private void ErrorCheck()
	{
	}

	/// <summary>
	/// Loads the sprite asynchronously; only inside the callback does it report full progress and
	/// end loading, so loading stays open until the sprite arrives.
	/// </summary>
	private void CbLoading()
	{
		HpItemThumbnail.LoadSprite
		(
			mbrItemData.itemId
			, mbrItemData.itemType
			, ( Sprite sprite ) =>
			{
				this.mbrItemData.itemSprite = sprite;

				HpLoadingManager.SetProgress( 1f , 1f );
				
				HpLoadingManager.EndLoading();
			}
		);
	}
}
/// <summary>
/// Shows a close button and a scroll list that is created with four items per group.
/// </summary>
public class HpDialogSoloPerformanceList : MonoBehaviour
{
	public HpDialog selfDialog;
	
	public HpButtonEX closeBtn;
	public HpScrollList soloPerformanceList;

	/* =============================================================
	 *  Unity
	 * =============================================================
	 */
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		this.ErrorCheck();

		//リストの作成
		this.CreateList();

		closeBtn.OnClickUp(()=>{ selfDialog.CloseDialog(); });
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
	}
	
	/* =============================================================
	 *  UniqueMethod
	 * =============================================================
	 */
	/// <summary>
	/// Errors the check.
	/// </summary>
	private void ErrorCheck()
	{
	}
	
	private void CreateList()
	{
		this.soloPerformanceList.itemNumPerGroup = 4;
		// Fills the list starting from index 0 once the group size is set.
		this.soloPerformanceList.Create(0);
	}
};
/// <summary>
/// List row that shows an idol face icon plus name and detail text fields for a performance.
/// </summary>
public class HpDialogSoloPerformanceListItem : MonoBehaviour
{
	public Transform performanceIdolIconParent;
	public Text V_PERFORMANCE_NAME;			//演出名
	public Text V_PERFORMANCE_DETAIL;		//詳細テキスト
	public Text V_SP_PERFORMANCE_NAME;		//特技演出名
	public Text V_SP_PERFORMANCE_DETAIL;	//特技詳細テキスト
	
	private HpFaceIcon mbrIdolIcon;

	/* =============================================================
	 *  Unity
	 * =============================================================
	 */
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		//エラーチェック
		this.ErrorCheck();

		//アイドルのアイコンを表示
		this.mbrIdolIcon = HpFaceIcon.LoadFaceIconXS(this.performanceIdolIconParent);
		HpUserCards userCards = (HpUserCards)HpUserData.GetUserTable( HpDef.eUSERTABLE.CARD );
		// The icon always shows the first card in the user's card table, whichever row this is.
		this.mbrIdolIcon.SetCardData(userCards.cards[0]);
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
	}

	/* =============================================================
	 *  UniqueMethod
	 * =============================================================
	 */
	/// <summary>
	/// Errors the check.
	/// </summary>
	private void ErrorCheck()
	{
	}
}

/// <summary>
/// Base for sort/filter dialogs; subclasses register their buttons with the Add methods, call
/// SetEvents to wire them, set the starting state with InitConditions, and persist the result in
/// CbSaveConditions.
/// </summary>
public abstract class HpDialogSortBase : MonoBehaviour
{
	/// <summary>
	/// Bit 0 of the filter mask stands for "all", and filter button 0 is that button.
	/// </summary>
	protected const int c_FILTER_ALL = 1;
	protected const string c_LOG_HEADER = "[HpDialogSortBase] ";

	[SerializeField]
	protected HpDialog thisDialog;
	[SerializeField]
	private HpButton buttonCancel;
	[SerializeField]
	private HpButton buttonReset;
	[SerializeField]
	private HpButton buttonDecide;

	/// <summary>
	/// The index of a button in these lists is the value it selects: the bit position for filters
	/// and the plain value for sort and order.
	/// </summary>
	protected List<HpButtonEX> mbrFilterButtonList = new List<HpButtonEX>();
	protected List<HpButtonEX> mbrSortButtonList = new List<HpButtonEX>();
	protected List<HpButtonEX> mbrOrderButtonList = new List<HpButtonEX>();
	
	protected int mbrFilter = c_FILTER_ALL;

	protected int mbrSort;

	protected int mbrOrder;

	protected System.Action cbOnDecideClicked;

	protected abstract void CbSaveConditions();

	protected void CheckInitObjects()
	{
	}

	protected void CbCancel()
	{
		thisDialog.CloseDialog();
	}

	/// <summary>
	/// Order matters: the conditions are saved first so the decide callback sees the new values,
	/// and the dialog closes last.
	/// </summary>
	protected void CbDecide()
	{
		// ----- コールバックを呼びだす -----------------------------
		// Save Filter, Sort, Order
		CbSaveConditions();

		// Callback ex.) Set to scroll list
		if ( cbOnDecideClicked != null )
		{
			cbOnDecideClicked();
		}

		thisDialog.CloseDialog();
	}

	protected virtual void CbReset()
	{
		// Puts the defaults back into the fields and then updates the buttons to match.
		mbrFilter = c_FILTER_ALL;
		mbrSort = 0;
		mbrOrder = 0;
		// Reset UI Top button (flag on)
		InitConditions( mbrFilter, mbrSort, mbrOrder );
	}
	
	/// <summary>
	/// Filter button press.
	/// </summary>
	/// <param name="sIndex">S index.</param>
	protected void CbFilterButtOnClickUp( int sIndex )
	{
		// The filter is a bit mask: button i stands for bit 1 << i, so index 2 gives 4.
		int nextFilterBit = 1 << sIndex;
		// ----- ALL --------------------------
		if( nextFilterBit == c_FILTER_ALL )
		{
			// Choosing all clears every other bit and lights only button 0.
			mbrFilter = c_FILTER_ALL;

			for( int i = 0; i < mbrFilterButtonList.Count; ++i )
			{
				mbrFilterButtonList[i].SwitchToggle( ( i == 0 ) );
			}
		}
		else
		{
			// Choosing a specific filter always clears the all bit first.
			mbrFilter &= ~c_FILTER_ALL;
			mbrFilterButtonList[ 0 ].SwitchToggle( false );
		
			// if button was On
			if( nextFilterBit == ( mbrFilter & nextFilterBit ) )
			{
				mbrFilter &= ~nextFilterBit;
				mbrFilterButtonList[ sIndex ].SwitchToggle( false );
			}
			else
			{
				mbrFilter |= nextFilterBit;
				mbrFilterButtonList[ sIndex ].SwitchToggle( true );
			}
			
			// all toggle off 
			if( mbrFilter == 0 )
			{
				mbrFilter = c_FILTER_ALL;
				mbrFilterButtonList[ 0 ].SwitchToggle( true );
			}
		}
	}
	
	/// <summary>
	/// Sort button press.
	/// </summary>
	/// <param name="sIndex">S index.</param>
	protected void CbSortButtOnClickUp(int sIndex)
	{
		// Only one sort key is selected; its button is turned on and every other one is turned
		// off.
		mbrSort = sIndex;

		for (int i = 0; i < mbrSortButtonList.Count; ++i)
		{
			mbrSortButtonList[i].SwitchToggle(i == sIndex);
		}
	}
	
	/// <summary>
	/// Sorting order button press.
	/// </summary>
	/// <param name="sSortingOrder">S sorting order.</param>
	protected void CbSortingOrderButtOnClickUp(int sSortingOrder)
	{
		mbrOrder = sSortingOrder;

		for (int i = 0; i < mbrOrderButtonList.Count; ++i)
		{
			mbrOrderButtonList[i].SwitchToggle(i == sSortingOrder);
		}
	}

	/// <summary>
	/// Initializes the condition.
	/// </summary>
	/// <param name="sFilter">S filter.</param>
	/// <param name="sSort">S sort.</param>
	/// <param name="sOrder">S order.</param>
	protected void InitConditions( int sFilter = c_FILTER_ALL, int sSort = 0, int sOrder = 0 )
	{
		// Lights each filter button whose bit is set in sFilter; 6 lights buttons 1 and 2 and
		// leaves button 0 off. It does not change mbrFilter.
		for( int i = 0 ; i < mbrFilterButtonList.Count ; ++i )
		{
			int nextFilterBit = 1 << i;
			bool isSelect = ( 0 < (  sFilter & nextFilterBit ) );
			mbrFilterButtonList[ i ].SwitchToggle( isSelect );
		}

		// Reuses the click handlers, so mbrSort and mbrOrder are written as well as the toggles.
		CbSortButtOnClickUp( sSort );
		CbSortingOrderButtOnClickUp( sOrder );
	}

	protected void AddFilterButton(HpButtonEX pButton)
	{
		mbrFilterButtonList.Add(pButton);
	}

	protected void AddSortButton(HpButtonEX pButton)
	{
		mbrSortButtonList.Add(pButton);
	}

	protected void AddOrderButton(HpButtonEX pButton)
	{
		mbrOrderButtonList.Add(pButton);
	}
	
	protected virtual void SetEvents()
	{
		for (int i = 0; i < mbrFilterButtonList.Count; ++i)
		{
			// Copies the index so each lambda keeps its own button position.
			int idx = i;
			mbrFilterButtonList[i].OnClickUp(() =>
			{
				this.CbFilterButtOnClickUp(idx);
			});
		}
		
		for (int i = 0; i < mbrSortButtonList.Count; ++i)
		{
			int idx = i;
			mbrSortButtonList[i].OnClickUp(() =>
			{
				this.CbSortButtOnClickUp(idx);
			});
		}
		
		for (int i = 0; i < mbrOrderButtonList.Count; ++i)
		{
			int idx = i;
			mbrOrderButtonList[i].OnClickUp(() =>
			{
				this.CbSortingOrderButtOnClickUp(idx);
			});
		}
		
		this.buttonCancel.OnClickUp(this.CbCancel);
		
		this.buttonDecide.OnClickUp(this.CbDecide);
		
		this.buttonReset.OnClickUp(this.CbReset);
	}

	/// <summary>
	/// Sets the on decide clicked.
	/// </summary>
	/// <param name="cbAction">Cb action.</param>
	public void SetOnDecideClicked(System.Action cbAction)
	{
		// Replaces any earlier callback; it runs in CbDecide after the conditions are saved.
		cbOnDecideClicked = cbAction;
	}
}

/// <summary>
/// Shows the card name and a small face icon for a card whose special performance was released,
/// after its costume thumbnail has loaded.
/// </summary>
public class HpDialogSpPerformanceRelease : MonoBehaviour
{
	/* =========================================
	*  public メンバ変数
	=========================================== */
	public Text			cardNameText;
	public Transform	faceIconParent;
	public HpDialog		dialogComponent;
	public HpButtonEX	closeButton;
	
	/* =========================================
	*  private メンバ変数
	=========================================== */
	private const float	c_ICON_SIZE = 0.6f;

	/// <summary>
	/// Set through SetUserCard before opening and never reset here, so it stays in place after the
	/// dialog closes.
	/// </summary>
	private static HpUserCard s_UserCard = null;
	private static System.Action s_OnClose;
	
	/* --- unity message --- */

	private void Awake()
	{
		// Adds CbLoadIdolThumbnail to the loading sequence so the dialog waits for the thumbnail.
		HpLoadingManager.SetLoadingProcessOnAwake( CbLoadIdolThumbnail );
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		// 参照エラーチェック
		ErrorCheckObject();

		closeButton.OnClickUp( dialogComponent.CloseDialog );
		// The close callback runs after the pop-down animation ends.
		dialogComponent.SetOnPopDownEnd( s_OnClose );
		
		HpMasterCard card = s_UserCard.GetMasterCard();
		string[] splitNames = card.GetSplitNames( s_UserCard.isChanged );
		
		string splitName = splitNames[0];
		// If the first split name is empty the name is shown on one line; otherwise the formatted
		// split form is used.
		if( string.IsNullOrEmpty(splitName) )
		{
			this.cardNameText.text = card.GetFormattedOneLinedName( s_UserCard.isChanged );
		}
		else
		{
			this.cardNameText.text = card.GetFormattedName( s_UserCard.isChanged );
		}
		
		var faceIcon = HpFaceIcon.LoadFaceIconXS( faceIconParent );
		faceIcon.SetCardData( s_UserCard );
		faceIcon.SetRarityIconActive( false );
		// Shrinks the icon to 0.6 of its size with the rarity icon hidden.
		faceIcon.SetScale( c_ICON_SIZE );
	}

	private void OnDestroy()
	{
		// Only the close callback is reset when the dialog is destroyed; the card is not.
		s_OnClose = null;
	}

	/* --- public method --- */

	public static void SetUserCard( HpUserCard pUserCard )
	{
		s_UserCard = pUserCard;
	}

	public static void SetCloseCallback( System.Action pCbOnClose )
	{
		s_OnClose = pCbOnClose;
	}

	/* --- private method --- */

	/// <summary>
	/// エラーチェック.
	/// </summary>
	private void ErrorCheckObject()
	{
	}

	/// <summary>
	/// Progress is set to complete and loading ends only once the costume thumbnail callback
	/// returns.
	/// </summary>
	private void CbLoadIdolThumbnail()
	{
		HpMasterCardCostume costume = HpDef.GetCardCostumeFromUserCard( s_UserCard );
		costume.GetSpriteThumbnail(
		(
			Sprite pSprite
		) =>
		{
			HpLoadingManager.SetProgress( 1f , 1f );
			HpLoadingManager.EndLoading();
		});
	}
}

public class HpDialogSpecialLessonBoard : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake and reset in OnDestroy, so it is non-null only while a board dialog is
	/// alive.
	/// </summary>
	public static HpDialogSpecialLessonBoard I = null;

	/// <summary>
	/// Number of lines in the grid, and also the multiplier for the cell count.
	/// </summary>
	public const int c_CELL_SCROLL_LINE_NUM = 4;
	
	public HpScrollGrid calenderScrollGrid;
	public HpButtonEX closeButton;
	public HpDialog thisDialogComponent;

	public void Awake()
	{
		I = this;
	}

	public void OnDestroy()
	{
		I = null;
	}

	public void Start()
	{
		ErrorCheckObject();
		this.closeButton.OnClickUp( this.thisDialogComponent.CloseDialog );
		this.CreateCalenderScrollGrid();
	}
	
	/// <summary>
	/// Reads the vocal, dance and visual normal lesson menu lists from the special lesson screen
	/// and returns the longest length; counts of 5, 3 and 4 return 5.
	/// </summary>
	public int GetNormalLessonMaxNum()
	{
		int vocalMenuNum = HpScreenSpecialLesson.I.FindNormalLessonMenuList( HpDef.eSP_LESSON_TYPE.VOCAL ).Count;
		int danceMenuNum = HpScreenSpecialLesson.I.FindNormalLessonMenuList( HpDef.eSP_LESSON_TYPE.DANCE ).Count;
		int visualMenuNum = HpScreenSpecialLesson.I.FindNormalLessonMenuList( HpDef.eSP_LESSON_TYPE.VISUAL ).Count;
		int maxNum = Mathf.Max( new int[] { vocalMenuNum, danceMenuNum, visualMenuNum} );
		return maxNum;
	}

	private void ErrorCheckObject()
	{
	}

	/// <summary>
	/// Sums additionalValue over the first sListIndex menus of the given type; index 0 gives 0.
	/// </summary>
	private int GetTotalValueRise( int sListIndex, HpDef.eSP_LESSON_TYPE eLessonType )
	{
		List<HpMasterSpLessonMenus> lessonMenuList = HpScreenSpecialLesson.I.FindLessonMenuList( eLessonType );

		int totalValue = 0;
		for( int i = 0; i < sListIndex ; i++ )
		{
			totalValue += lessonMenuList[ i ].additionalValue;
		}

		return totalValue;
	}
	
	private void CreateCalenderScrollGrid()
	{
		int limitBreakMenuNum = HpScreenSpecialLesson.I.FindLessonMenuList( HpDef.eSP_LESSON_TYPE.LIMITBREAK ).Count;
		// Cell count is (longest normal list plus limit-break menu count) times four; 5 and 2 give
		// 20 + 8 = 28.
		int num = ( GetNormalLessonMaxNum() * c_CELL_SCROLL_LINE_NUM ) + ( limitBreakMenuNum * c_CELL_SCROLL_LINE_NUM );
		this.calenderScrollGrid.lineNum = c_CELL_SCROLL_LINE_NUM;
		this.calenderScrollGrid.itemNumPerGroup = num;
		this.calenderScrollGrid.Create( 0 );

		List<HpScrollItem> itemList = this.calenderScrollGrid.GetScrollItems();
		// After the grid is created, every board item under each scroll item refreshes its UI.
		for( int i = 0; i < itemList.Count; i++ )
		{
			HpDialogSpecialLessonBoardItem[] item = itemList[ i ].GetComponentsInChildren<HpDialogSpecialLessonBoardItem>();
			for( int j = 0; j < item.Length; j++ )
			{
				item[ j ].UpdateItemUi();
			}
		}
	}
}

/// <summary>
/// Detail view for one special lesson: the required materials list and the total parameter gain for
/// the lessons up to this one.
/// </summary>
public class HpDialogSpecialLessonBoardDetail : MonoBehaviour
{
	public HpDialog thisDialogComponent;
	public HpCenteredList needMemoCenteredList;
	public HpButton closeButton;
	public Text needMemoText;
	public Text totalParamDescriptionText;
	public Text totalParamText;

	[Header("Text Format")]
	public string lessonCountString = string.Empty;
	public string totalValueString = string.Empty;

	private static HpMasterSpLessonMenus s_LessonMenu;
	/// <summary>
	/// Set together with s_LessonMenu through SetDisplayLessonData before the dialog opens;
	/// UpdateDialogUi reads both.
	/// </summary>
	private static int s_LessonNum = -1;

	private void Start()
	{
		ErrorCheckObject();
		this.closeButton.OnClickUp( this.CbPressClosenButton );
		this.UpdateDialogUi();
	}

	public static void SetDisplayLessonData( HpMasterSpLessonMenus pLessonMenu, int sLessonNum )
	{
		s_LessonMenu = pLessonMenu;
		s_LessonNum = sLessonNum;
	}

	private void ErrorCheckObject()
	{
	}

	private void UpdateDialogUi()
	{
		HpDef.eSP_LESSON_TYPE lessonType = s_LessonMenu.GetLessonType();
		string lessonTypeName = this.CreateLessonTypeNameString( lessonType );
		string lessonCountText = this.CreateLessonCountString();

		string needMemoTextFormat = HpLocalizeManager.GetMessage("splesson/lesson_board_detail_need_memo").message;
		string totalParamDescriptionTextFormat = HpLocalizeManager.GetMessage("splesson/lesson_board_detail_total_param").message;

		needMemoText.text = string.Format( needMemoTextFormat, lessonCountText, lessonTypeName );
		// Joins the two strings directly, with the lesson count text first.
		totalParamDescriptionText.text = lessonCountText + totalParamDescriptionTextFormat;
		// The serialized format string gets the type name as {0} and the summed gain as {1}.
		totalParamText.text = string.Format( totalValueString, lessonTypeName, CalcTotalParam( s_LessonMenu.num, lessonType ) );
		this.totalParamText.color = HpScreenSpecialLesson.I.GetTextColor( lessonType );

		// Passes the menu's num minus one, so a num of 3 asks for the condition list at 2.
		List<HpMasterSpLessonMenuCond> condMenuList = HpScreenSpecialLesson.I.GetMenuCondList( lessonType, ( s_LessonMenu.num - 1 ) );
		// Creates one list row per condition, and each row is then filled from the condition at
		// the same index.
		this.needMemoCenteredList.itemNum = condMenuList.Count;
		this.needMemoCenteredList.Create();

		List<HpScrollItem> itemList = this.needMemoCenteredList.GetListItems();

		for( int i = 0; i < itemList.Count; i++ )
		{
			HpDialogSpecialLessonBoardDetailItem item = itemList[ i ].GetComponent<HpDialogSpecialLessonBoardDetailItem>();
			item.UpdateItemUi( condMenuList[ i ] );
		}

	}

	private string CreateLessonCountString()
	{
		string lessonCountTextFormat = HpLocalizeManager.GetMessage("splesson/lesson_count").message;
		string lessonCountText = string.Format( lessonCountTextFormat, s_LessonNum );

		if ( s_LessonMenu.CheckLimitBreakingMenu() )
		{
			// For limit-break menus, the text from the limit-break template replaces the normal
			// lesson count text.
			lessonCountText = string.Format( HpLocalizeManager.GetMessage("splesson/limitbreak_lesson_count").message, s_LessonNum );
		}

		// Puts the chosen count text inside the serialized lessonCountString format as {0}.
		return string.Format( lessonCountString, lessonCountText );
	}

	private int CalcTotalParam( int sMaxLessonNum, HpDef.eSP_LESSON_TYPE eLessonType )
	{
		List<HpMasterSpLessonMenus> lessonMenuList = HpScreenSpecialLesson.I.FindLessonMenuList( eLessonType );

		int totalValue = 0;
		// Sums the first sMaxLessonNum menus of the type; with num 3 it adds the values at indices
		// 0, 1 and 2.
		for( int i = 0 ; i < sMaxLessonNum ; i++ )
		{
			totalValue += lessonMenuList[ i ].additionalValue;
		}

		return totalValue;
	}

	private string CreateLessonTypeNameString( HpDef.eSP_LESSON_TYPE eLessonType )
	{
		string lessonTypeTextKey = string.Empty;

		// Picks the localized status name for the three normal lesson types.
		switch( eLessonType )
		{
			case HpDef.eSP_LESSON_TYPE.VOCAL:
				lessonTypeTextKey = "common/status_vocal";
				break;
			case HpDef.eSP_LESSON_TYPE.DANCE:
				lessonTypeTextKey = "common/status_dance";
				break;
			case HpDef.eSP_LESSON_TYPE.VISUAL:
				lessonTypeTextKey = "common/status_visual";
				break;
			default:
				break;
		}

		return HpLocalizeManager.GetMessage( lessonTypeTextKey ).message;
	}

	private void CbPressClosenButton()
	{
		thisDialogComponent.CloseDialog();
	}
}
