/*
 * Runs a medal settings screen in three stages. Awake registers CbOnLoading with the loading
 * manager, and it steps through a state machine: request the user's medals, load every master
 * medal's sprite into a pool keyed by image path, then build the regular and time-limited lists
 * and create the scroll grid. Start reads the master and response data, so loading must have
 * reached END before it runs; it then fills the configured medal slots and wires the buttons.
 * mbrConfiguredBadgeDict records which medal ids sit in a slot, and SetConfiguredBadge keeps it
 * and the visible grid items in step.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class HpScreenMedalSetting : MonoBehaviour
{
	//==================================================
	// props

	public static HpScreenMedalSetting			I	= null;

	/// <summary>
	/// Slot i shows configuredMedalIds[i] from the response, so Start needs this array to be at
	/// least as long as that id array.
	/// </summary>
	public HpConfiguredMedal[]					configuredMedals;
	public HpButtonEX							sortButton;
	public UnityEngine.UI.Text					sortText;
	public HpScrollGridFast						scrollGrid;
	public HpButtonEX							switchRegularButton;
	public HpButtonEX							switchTimeLimitedButton;
	public UnityEngine.UI.Text					medalCountText;

	private Dictionary<int, HpMasterMedals>		mbrMasterMedals			= null;
	private HpResponseUserMedals				mbrResponseUserMedal	= null;
	/// <summary>
	/// Medals that share an image path share one entry here.
	/// </summary>
	private Dictionary<string, Sprite>			mbrSpritePool			= new Dictionary<string, Sprite>();
	/// <summary>
	/// Zero is REQ_API, so the first loading tick starts the API request.
	/// </summary>
	private eLOADSTATE							mbrLoadState			= 0;
	private eSORTTYPE							mbrSortState			= eSORTTYPE.ALL;
	private eDISPLAYTYPE						mbrDisplayState			= eDISPLAYTYPE.REGUALR;
	private List<HpMasterMedals>				mbrRegularMedalList		= null;
	private List<HpMasterMedals>				mbrTimeLimitedMedal		= null;
	/// <summary>
	/// The list the grid shows, indexed by GetCurrentMedal; it is either mbrRegularMedalList itself
	/// or a filtered copy of one of the two lists.
	/// </summary>
	private List<HpMasterMedals>				mbrCurrentMedalList		= null;
	private List<HpScrollMedalGridItem>			mbrGridItems			= new List<HpScrollMedalGridItem>();
	/// <summary>
	/// Counted once in CreateSortResult and reused by every count text for the regular view.
	/// </summary>
	private int									mbrAchievedRegularMedalCount;
	// medal_id : enable
	private Dictionary<int, bool>				mbrConfiguredBadgeDict	= null;

	/// <summary>
	/// Static so it survives between screen instances; the title bar's back action returns to this
	/// screen.
	/// </summary>
	private static HpDef.eSCREENPATHTYPE s_prevScreenPath = HpDef.eSCREENPATHTYPE.MENU;
	
	//==================================================
	// functions

	private void Awake()
	{
		I = this;
		// CbOnLoading only acts when the state changes, and WAIT does nothing, so it must be
		// invoked repeatedly until END.
		HpLoadingManager.SetLoadingProcessOnAwake( CbOnLoading, false );
	}

	private void OnDestroy()
	{
		I = null;
		UnloadMedalSprites();
	}

	private void Start()
	{
		ErrorCheck();
		// Clears the new-medal flag and saves it at once, so the flag stays off once this screen
		// has been opened.
		HpLocalDataManager.Set<bool>("NEW_MEDAL_ACHIEVED", false, "MYPAGE_NEW_BATCH_FLAGS");
		HpLocalDataManager.Save("MYPAGE_NEW_BATCH_FLAGS");

		//--------------------------------------------------
		// screen load

		// title
		string title = HpLocalizeManager.GetMessage("medal/title").message;
		var baseTransform = transform;
		HpUIScreenTitle.Load( baseTransform, title, () => {
			// Coming back from the producer screen, it is told to show the current user's own
			// page.
			if (s_prevScreenPath == HpDef.eSCREENPATHTYPE.PRODUCER) {
				HpScreenProducer.SetInputParam(HpDef.GetUserID(), HpDef.eSCREENPATHTYPE.MENU);
			}
			HpUIManager.ReqScreen(s_prevScreenPath, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
		}, HpDef.eSCREEN_TITLE_TYPE.STANDARD );

		// header
		HpUIScreenHeader.Load( baseTransform, HpDef.eHEADER_TYPE.STANDARD, null );

		// global menu
		HpGlobalMenu.Load( baseTransform, null );
		
		//--------------------------------------------------

		mbrConfiguredBadgeDict = mbrMasterMedals.ToDictionary(m => (int)m.Value.keyId, m => false); 

		// Every master medal starts unflagged (the dictionary built above); each non-zero slot id
		// then sets its badge, since an id of 0 means an empty slot.
		for(int i = 0; i < mbrResponseUserMedal.configuredMedalIds.Length; i++)
		{
			SetupConfiguredMedal(mbrResponseUserMedal.configuredMedalIds[i], i);
			if(configuredMedals[i].medalId != 0)
			{
				SetConfiguredBadge(true, configuredMedals[i].medalId);
			}
		}

		switchRegularButton.OnClickUp(CbOnClickSwitchRegularButton);
		switchTimeLimitedButton.OnClickUp(CbOnClickTimelimitedButton);
		sortButton.OnClickUp(CbOnClickSortButton);
		// Only the toggle visual changes here, because mbrDisplayState already starts as REGUALR.
		switchRegularButton.SwitchToggle(true);
		string messageMedalCount = HpLocalizeManager.GetMessage("medal/achieved_count").message;
		// The template takes the achieved count and the list size, giving for example 3 and 20 for
		// 3 achieved out of 20 regular medals.
		medalCountText.text = String.Format(messageMedalCount,mbrAchievedRegularMedalCount.ToString(), mbrCurrentMedalList.Count.ToString());
		// The grid was created during loading by CreateSortResult; this collects and initializes
		// its items.
		InitializeGridItems();


		// bgm
		HpUIAudioPlayer.PlayBgm( HpAcbManager.eBGM_CUE_ID.BGM0005_MYDESK_01, true, 0L, 0.3f );
	}

	public static void SetPrevScreen(HpDef.eSCREENPATHTYPE screenPath) {
		s_prevScreenPath = screenPath;
	}
	
	/// スクロールアイテムからの情報の取得
	public HpMasterMedals GetCurrentMedal(int index)
	{
		return mbrCurrentMedalList[index];
	}
	
	/// メダルが取得済みかどうかの判定
	public bool CheckMedalAchieved( long medalId )
	{
		// A medal counts as achieved when the response holds its id as a key; the long id is cast
		// to int first.
		return mbrResponseUserMedal.ContainsKey((int)medalId);
	}

	/// 編集用設定画面上で使用しているメダルかどうか
	public bool HasConfiguredBadge(HpMasterMedals medalId)
	{
		// Throws KeyNotFoundException for a medal whose keyId was not among the master keys when
		// the dictionary was built.
		return mbrConfiguredBadgeDict[(int)medalId.keyId];
	}

	/// 取得済みのメダルかどうかの判定
	public bool HasArchivedMedal( long medalId )
	{
		return mbrResponseUserMedal.ContainsKey((int)medalId);
	}

	public int CurrentMedalCount()
	{
		return mbrCurrentMedalList.Count;
	}
	
	/// 編集用設定画面で使用しているかどうかの判定
	public int CheckMedalIsConfigured( long medalId )
	{
		// Linear scan that returns the slot index holding the medal, or -1 when no slot has it.
		for(int i = 0; i < configuredMedals.Length; i++)
		{
			if(configuredMedals[i].medalId == (int)medalId)
			{
				return i;
			}
		}

		return -1;
	}
	
	/// 編集用設定画面でのメダルの設定
	public void SelectMedal(int medalId, int configuredMedalIndex)
	{
		// The old slot's badge is cleared before the new one is set, so reselecting the medal
		// already in this slot still leaves its badge on.
		SetConfiguredBadge(false, configuredMedals[configuredMedalIndex].medalId);

		SetupConfiguredMedal(medalId, configuredMedalIndex);

		SetConfiguredBadge(true, medalId);

	}

	/// 編集用設定画面でのメダルの設定解除
	public void UnSelectMedal(int configuredMedalIndex)
	{
		// The id is read first because SetupConfiguredMedal overwrites the slot.
		int medalId = configuredMedals[configuredMedalIndex].medalId;
		SetupConfiguredMedal(0, configuredMedalIndex);

		SetConfiguredBadge(false, medalId);
	}
	
	public HpMasterMedals GetMedalFromMasterMedals(int index)
	{
		// The argument is used as a master key, not as a position.
		return mbrMasterMedals[index];
	}

	public int GetResponseMedalNum(int medalId)
	{
		// Returns the owned count from the response, or 0 when the user has no entry for the id.
		var medal = mbrResponseUserMedal.medals.FirstOrDefault(m => m.id == medalId);

		if (medal != null)
		{
			return medal.num;
		}
		return 0;
	}

	public Sprite GetMedalImageFromMasterMedal(HpMasterMedals masterMedal)
	{
		Sprite sprite = null;
		// Yields null when no sprite was pooled for this image path.
		mbrSpritePool.TryGetValue(masterMedal.imagePath, out sprite);

		return sprite;
	}


	//--------------------------------------------------

	private void UpdateBadge()
	{
		// Rebuilt from scratch so that medals whose slot changed lose their flag before configured
		// slots are re-flagged.
		mbrConfiguredBadgeDict = mbrMasterMedals.ToDictionary(m => (int)m.Value.keyId, m => false); 
		for(int i = 0; i < configuredMedals.Length; i++)
		{
			if(configuredMedals[i].medalId != 0)
			{
				SetConfiguredBadge(true, configuredMedals[i].medalId);
			}
		}
	}

	private void SetConfiguredBadge(bool enable, int id)
	{
		// Adds or overwrites the entry, then toggles every grid item showing that id; there may be
		// several or none.
		mbrConfiguredBadgeDict[id] = enable;

		for(int i = 0; i < mbrGridItems.Count; i++)
		{
			if(mbrGridItems[i].GetMedalId() == id)
			{
				mbrGridItems[i].EnableBadge(enable);
			}
		}
	}

	//----------------------
	// error

	private void ErrorCheck()
	{
	}

	//----------------------
	// onload

	/// ロード処理
	private void CbOnLoading()
	{
		// REQ_API moves to WAIT until the response callback sets REQ_SPRITE, which moves to WAIT
		// until the sprite callbacks set END.
		switch( mbrLoadState )
		{
		case eLOADSTATE.REQ_API   : RequestAPI();    break;
		case eLOADSTATE.REQ_SPRITE: ReqSprite();     break;
		case eLOADSTATE.END       : 
			CreateSortResult();
			System.GC.Collect();
			HpLoadingManager.SetProgress( 1, 1 ); 
			HpLoadingManager.EndLoading();
			break;
		}
	}

	//----------------------
	// on click

	/// <summary>
	/// 常設メダルへ切り替えるボタン
	/// </summary>
	private void CbOnClickSwitchRegularButton()
	{
		if(mbrDisplayState != eDISPLAYTYPE.REGUALR)
		{
			mbrDisplayState = eDISPLAYTYPE.REGUALR;

			switchRegularButton.SwitchToggle(true);
			switchTimeLimitedButton.SwitchToggle(false);
			// Sorting applies only to the regular view, and this shows the full regular list, but
			// mbrSortState keeps its value, so the next sort click advances from it.
			sortButton.enabled = true;


			sortText.text = HpLocalizeManager.GetMessage("medal/sort_type/all").message;
			mbrCurrentMedalList = mbrRegularMedalList;

			string messageMedalCount = HpLocalizeManager.GetMessage("medal/achieved_count").message;
			medalCountText.text = String.Format(messageMedalCount,mbrAchievedRegularMedalCount.ToString(), mbrCurrentMedalList.Count.ToString());
			ResetGridItem();

			UpdateBadge();
		}
	}

	/// <summary>
	/// 期間限定メダルへ切り替えるボタン
	/// </summary>
	private void CbOnClickTimelimitedButton()
	{
		if(mbrDisplayState != eDISPLAYTYPE.TIMELIMIT)
		{
			mbrDisplayState = eDISPLAYTYPE.TIMELIMIT;
			switchRegularButton.SwitchToggle(false);
			switchTimeLimitedButton.SwitchToggle(true);
			sortButton.enabled = false;
			
			sortText.text = HpLocalizeManager.GetMessage("medal/sort_type/all").message;

			// Only achieved time-limited medals are listed, so both count values are the same, for
			// example 5 and 5.
			List<HpMasterMedals> result = mbrTimeLimitedMedal.Where(m => CheckMedalAchieved(m.keyId) == true).ToList();
			mbrCurrentMedalList = result;
			string messageMedalCount = HpLocalizeManager.GetMessage("medal/achieved_count").message;
			medalCountText.text = String.Format(messageMedalCount,mbrCurrentMedalList.Count.ToString(),
			                                    mbrCurrentMedalList.Count.ToString());

			scrollGrid.Destroy();
			ResetGridItem();

			UpdateBadge();
		}
	}

	/// <summary>
	/// 並び替えボタン
	/// </summary>
	private void CbOnClickSortButton()
	{
		// Cycles ALL, ACHIEVED, NOT_ACHIEVED; from NOT_ACHIEVED, 2 + 1 = 3 and 3 % 3 = 0 wraps
		// back to ALL.
		mbrSortState = (eSORTTYPE)mbrSortState + 1;
		mbrSortState = (eSORTTYPE)( (int)mbrSortState % 3);


		if(mbrSortState == eSORTTYPE.ALL)
		{
			sortText.text = HpLocalizeManager.GetMessage("medal/sort_type/all").message;
			mbrCurrentMedalList = mbrRegularMedalList;
		}
		else if (mbrSortState == eSORTTYPE.ACHIEVED)
		{
			sortText.text = HpLocalizeManager.GetMessage("medal/sort_type/achieve").message;
			List<HpMasterMedals> result = mbrRegularMedalList.Where(m => CheckMedalAchieved(m.keyId) == true).ToList();

			mbrCurrentMedalList = result;

		}
		else if (mbrSortState == eSORTTYPE.NOT_ACHIEVED)
		{
			sortText.text = HpLocalizeManager.GetMessage("medal/sort_type/not_achieve").message;
			List<HpMasterMedals> result = mbrRegularMedalList.Where(m => CheckMedalAchieved(m.keyId) == false).ToList();
			mbrCurrentMedalList = result;
		}
		// The old grid is destroyed and rebuilt for the new list size, then badges are reapplied
		// to the new items.
		scrollGrid.Destroy();
		ResetGridItem();

		UpdateBadge();
	}

	private void SetupConfiguredMedal(int masterMedalId, int configuredMedalIndex)
	{
		string name = string.Empty;
		Sprite sprite = null;


		// Id 0 shows the localized not-set text with no sprite; any other id shows an empty name
		// and its pooled sprite, and must be a master key.
		if(masterMedalId == 0)
		{
			name = HpLocalizeManager.GetMessage("medal/not_set").message;
		}
		else
		{
			var masterMedal = mbrMasterMedals[masterMedalId];
			sprite = GetMedalImageFromMasterMedal(masterMedal);
		}

		configuredMedals[configuredMedalIndex].SetConfiguredMedal(masterMedalId, name, sprite);
	}

	/// API リクエスト
	private void RequestAPI()
	{
		HpRequestGeneric request = new HpRequestGeneric();

		
		// The callback stores the response and advances the state; WAIT keeps later ticks from
		// re-sending the request while it is in flight.
		HpAPIManager.ReqAPI<HpResponseUserMedals>(
			HpAPIDef.eAPITYPE.GET_USER_MEDAL
			, ( HpResponseUserMedals response ) => { this.mbrResponseUserMedal = response; mbrLoadState=eLOADSTATE.REQ_SPRITE; }
			, request
		);
		
		
		mbrLoadState = eLOADSTATE.WAIT;
	}

	/// スプライト要求
	private void ReqSprite()
	{
		mbrSpritePool = new Dictionary<string, Sprite>();

		// マスターデータから画像を取得する
		mbrMasterMedals                   = HpMasterManager.GetMasterData<HpMasterMedals>();

		// Set before the loads start, so further ticks do not start them again.
		mbrLoadState = eLOADSTATE.WAIT;

		int[] keys               = mbrMasterMedals.Keys.ToArray();
		HpMasterMedals masterMedal = null;
		// The maximum is a little above the key count, so the bar stays below full until END
		// reports 1 of 1; 250 keys give 250 + 2 = 252.
		int	                   progressMax        = keys.Length + keys.Length/100;
		int	                   loadCount          = 0;

		for ( int i=0; i<keys.Length; i++ )
		{
			int id = keys[ i ];

			mbrMasterMedals.TryGetValue( id, out masterMedal );

			// Null entries are skipped and issue no load.
			if( masterMedal == null ) { continue; }


			string imagePath = masterMedal.imagePath;

			masterMedal.GetSpriteAsync ( ( Sprite sprite ) => 
			{
				// The first sprite for a path is kept, but every callback still counts toward
				// completion.
				if(!mbrSpritePool.ContainsKey(imagePath))
				{
					mbrSpritePool.Add(imagePath, sprite);
				}
				// Progress is reported before the increment, so it trails the finished count by
				// one.
				HpLoadingManager.SetProgress( loadCount, progressMax );
				loadCount ++;

				// END is set once the callbacks counted match the number of keys.
				if(loadCount == keys.Length)
				{
					mbrLoadState = eLOADSTATE.END;
				}
            });

		}
	}

	/// リセット
	private void ResetGridItem()
	{
		// A single group sized to the whole current list.
		scrollGrid.itemNumPerGroup = mbrCurrentMedalList.Count;
		scrollGrid.Create();
		InitializeGridItems();

		System.GC.Collect();
	}

	///　生成されたScrollItemの初期化処理
	private void InitializeGridItems()
	{
		mbrGridItems.Clear();
		List<HpScrollItem> items = scrollGrid.GetScrollItems();
		
		for(int i = 0; i < items.Count; i++)
		{
			// A scroll item can hold several medal grid items, so all of them are gathered.
			HpScrollMedalGridItem[] grid = items[i].GetComponentsInChildren<HpScrollMedalGridItem>();
			mbrGridItems.AddRange(grid);
		}

		for(int i = 0; i < mbrGridItems.Count; i++)
		{
			mbrGridItems[i].Initialize();
		}
	}

	/// 並び替え済みのリストを生成
	private void CreateSortResult()
	{
		// Category 0 is regular and 1 is time-limited, each ordered by descending priority; medals
		// of any other category appear in neither list.
		mbrRegularMedalList = 
			this.mbrMasterMedals.Select(m=>m.Value).Where(m => m.category == 0).OrderByDescending(m => m.priority).ToList();

		mbrTimeLimitedMedal = 
			this.mbrMasterMedals.Select(m=>m.Value).Where(m => m.category == 1).OrderByDescending(m => m.priority).ToList();

		mbrAchievedRegularMedalCount = mbrRegularMedalList.Count(m => CheckMedalAchieved(m.keyId));
		// 最初は常設メダルを表示する
		mbrCurrentMedalList = mbrRegularMedalList;
		// The first grid is sized for the regular list, matching the view selected at start.
		scrollGrid.itemNumPerGroup = mbrRegularMedalList.Count;
		scrollGrid.Create();
	}

	/// スプライト解放
	private void UnloadMedalSprites()
	{

		HpMasterMedals masterMedal;

		// Each master medal unloads its own sprite.
		int[] keys = mbrMasterMedals.Keys.ToArray();

		for(int i = 0; i < keys.Length; i++)
		{
			int medalId = keys[i];
			mbrMasterMedals.TryGetValue(medalId, out masterMedal);

			if( masterMedal == null ) { continue; }

			masterMedal.UnloadSprite();
		}
	}
	
	//==================================================
	// internal class

	private enum eDISPLAYTYPE
	{
		REGUALR,
		TIMELIMIT
	}

	/// ロードの状態
	private enum eLOADSTATE
	{
		REQ_API,  /// API
		REQ_SPRITE, /// スプライト
		WAIT,	/// 待機
		END,		/// 完了
	}

	private enum eSORTTYPE
	{
		ALL = 0,
		ACHIEVED = 1,
		NOT_ACHIEVED = 2,
		/// <summary>
		/// CbOnClickSortButton wraps with % 3, so its cycle stops before this value.
		/// </summary>
		MAX
	}
}
