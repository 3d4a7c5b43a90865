/*
 * Drives the gasha screen. While the loading screen is up, it fetches the gasha list and the
 * user's holdings, requests the background, course-button and tab sprites, and reports progress;
 * afterwards it lets the user browse gashas by tab. cbLoadingScreen is a state machine registered
 * in Awake, and cbRecieved fills gashaData, userData, currencyData and gashaMainSpritePaths. Start
 * and the child components later read that data through the static instance I. Start picks the
 * first tab from the static parameters set by SetInputParam, which OnDestroy resets. Update moves
 * the tab strip and toggles its arrow buttons, and list items call back into SetListItem and the
 * lookup helpers.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.UI;

public class HpScreenGasha : MonoBehaviour
{

	/// <summary>
	/// Formatted with a file name, "on" or "off" and a position: btn_gasha, off, left gives
	/// 99_System/01_UI/Gasha/Tab/btn_gasha_off_left.png. cbRecieved builds six such paths per tab
	/// sprite set.
	/// </summary>
	public const string c_TAB_SPRITE_PATH_FORMAT = "99_System/01_UI/Gasha/Tab/{0}_{1}_{2}.png";
	public const string c_TAB_SPRITE_PATH_ELEMENT_DEFAULT = "btn_gasha";
	public const string c_TAB_SPRITE_PATH_ELEMENT_ON = "on";
	public const string c_TAB_SPRITE_PATH_ELEMENT_OFF = "off";
	public const string c_TAB_SPRITE_PATH_ELEMENT_LEFT = "left";
	public const string c_TAB_SPRITE_PATH_ELEMENT_CENTER = "center";
	public const string c_TAB_SPRITE_PATH_ELEMENT_RIGHT = "right";
	/// <summary>
	/// Number of non-sprite loading steps added to the progress total: the gasha-list response, the
	/// end of sprite loading and the coin exchange. mbrStateCount reaches this value when loading
	/// finishes.
	/// </summary>
	private const int c_LOADING_STATE_COUNT = 3;

	//ローディング状態
	public enum eLOAD_STATE
	{
		STATE_INIT = 0,
		STATE_WAIT_RESPONSE,
		STATE_LOADING,
		STATE_EXCHANGE_COIN,
		STATE_WAIT_EXCAHNGE,
		STATE_END
	};
	
	/// <summary>
	/// Singleton set in Awake and cleared in OnDestroy; course buttons, currency windows and
	/// background images read screen data through it.
	/// </summary>
	public static HpScreenGasha I;
	/// <summary>
	/// Gasha to preselect, set through SetInputParam before the screen opens; -1 and null mean no
	/// preselection. Both are reset in OnDestroy, so they apply to one visit only.
	/// </summary>
	private static int s_InitGashaId = -1;
	private static string s_InitGashaType = null;

	public string screenName;
	public Color defaultTabTextColor = Color.white;
	public Color currentTabTextColor = Color.black;
	public Color defaultTabShadowColor = Color.black;
	public Color currentTabShadowColor = Color.white;

	// Local Data
	public HpResponseGashaUserData userData;
	/// <summary>
	/// Built in cbRecieved with point entries first and item entries after them, each holding type,
	/// master id and quantity from the response.
	/// </summary>
	public HpScreenGashaCurrencyData[] currencyData;

	[HeaderAttribute("Game Object")]
	public HpScreen screen;
	public HpScreenAnimMaker screenAnimMaker;
	public GameObject groupBottom;
	public HpInertList gashaList;
	public HpScrollList tabList;

	[HeaderAttribute("Gasha Tab")]
	public HpButtonEX buttonNextTab;
	public HpButtonEX buttonPreviewTab;
	public RectTransform tabListContent;
	public ScrollRect tabListScrollRect;
	public RectTransform tabListScrollRectTransform;

	[HeaderAttribute("Gasha List Scroll")]
	public float scrollDuration;
	public float scrollEase;
	public bool scrollToRight;

	[HeaderAttribute("Template String")]
	public string periodTemplate;

	/// <summary>
	/// Stays -1 until Start selects a tab, so the first ChangeTabIndex call never returns early and
	/// always counts as moving forward.
	/// </summary>
	public int currentIndex = -1;
	public HpResponseGashaListItem[] gashaData;
	/// <summary>
	/// One array of downloaded background paths per gasha index, filled by download callbacks; an
	/// entry stays null for a gasha without images.
	/// </summary>
	public string[][] gashaMainSpritePaths;

	[HeaderAttribute("DummyData")]
	public Sprite dummyItemSprite;
	public Sprite dummyPointSprite;

	//ボタンを押されたのが1回目の画面表示かどうか
	private bool mbrIsFirstScreenAnim = true;

	//カード表示部分のリスト
	private HpScreenGashaGashaListItem[] mbrGashaListItems;

	//タブのリスト表示位置アニメーター
	private HpValueAnimator mbrTabListValueAnimator = new HpValueAnimator();
	//表示したガチャのインデックス
	private int mbrDisplayIndex = 0;
	/// <summary>
	/// Sprites expected in total; cbLoadingScreen leaves the sprite phase only when
	/// mbrLoadedSpriteNum equals this count.
	/// </summary>
	private int mbrSpriteQuantity = 0;
	/// <summary>
	/// Incremented by each sprite download callback issued in cbRecieved.
	/// </summary>
	private int mbrLoadedSpriteNum = 0;

	//ローディング状態
	private int mbrStateCount = 0;

	/// <summary>
	/// Tab sprite sets created in the sprite request callback; OnDestroy destroys their sprites.
	/// </summary>
	private HpScreenGashaTabSpriteSet[] mbrTabSpriteSets;

	private eLOAD_STATE mbrLoadState = eLOAD_STATE.STATE_INIT;

	private HpReservedDialogProcessor mbrDialogProcessor = new HpReservedDialogProcessor();


	/// <summary>
	/// Registers cbLoadingScreen with the loading manager, which keeps calling it until the
	/// STATE_END branch calls EndLoading.
	/// </summary>
	void Awake()
	{
		I = this;
		HpLoadingManager.SetLoadingProcessOnAwake(cbLoadingScreen, false);
	}

	/// <summary>
	/// Releases the singleton and the start parameters and frees the tab sprites, so a later visit
	/// does not inherit them.
	/// </summary>
	void OnDestroy()
	{
		I = null;
		s_InitGashaId = -1;
		s_InitGashaType = null;
		if (mbrTabSpriteSets != null)
		{
			foreach (HpScreenGashaTabSpriteSet sSet in mbrTabSpriteSets)
			{
				sSet.DestroyAllSprites();
			}
			mbrTabSpriteSets = null;
		}
	}

	// Use this for initialization
	void Start()
	{
		// Start needs gashaData already filled by cbRecieved, because it sizes both lists and the
		// item array from it.
		ErrorCheckPublicObject();

		buttonNextTab.OnClickUp(
			() => cbGashaChangeTabButtonClick(true)
		);
		buttonPreviewTab.OnClickUp(
			() => cbGashaChangeTabButtonClick(false)
		);

		gashaList.itemNum = gashaData.Length;
		tabList.itemNumPerGroup = gashaData.Length;

		mbrGashaListItems = new HpScreenGashaGashaListItem[gashaData.Length];

		gashaList.Create(0);
		// After each scroll stops, the scroll-end callback shows the rules of whichever gasha is
		// current.
		gashaList.SetScrollEnd(
			() =>
			{
				gashaData[currentIndex].ShowRuleIfFirstVisit();
			}
		);
		tabList.Create(0);
		int sIndex = 0;
		// The loop has no break, so the last gasha matching either the id or the type wins; with
		// no match or no parameters, index 0 is used.
		for (int j = 0; j < gashaData.Length; j++)
		{
			if (gashaData[j].id == s_InitGashaId || gashaData[j].type.Equals(s_InitGashaType))
			{
				sIndex = j;
			}
		}
		// Shifts the tab content left by half a tab plus one tab-and-spacing step per preceding
		// tab. For example, width 200, spacing 10 and index 2 give -100 - 210*2 = -520.
		float sTargetX = -(tabList.itemToClone.widthX * 0.5f) - (tabList.itemToClone.widthX + tabList.spacePerItem) * sIndex;
		tabListContent.localPosition = new Vector3(sTargetX, tabListContent.localPosition.y, tabListContent.localPosition.z);
		ChangeTabIndex(sIndex);
		// ChangeTabIndex only starts a scroll, so the rules for the initial gasha are shown here
		// directly.
		gashaData[currentIndex].ShowRuleIfFirstVisit();

		// The error dialog appears only when a preselection was requested and no listed gasha
		// matches it; the first tab then stays selected.
		if (s_InitGashaId != -1 || !string.IsNullOrEmpty(s_InitGashaType))
		{
			//イベントが期限切れの場合はエラーモーダルを表示
			bool sGashaIdIsInList = gashaData.Any(pGasha => pGasha.id == s_InitGashaId || pGasha.type.Equals(s_InitGashaType));
			if (!sGashaIdIsInList)
			{
				HpDialogMessageWindow.SetCodes("common/error", "gasha/out_of_period_error");
				HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
			}
		}

		//メニュー作成
		HpGlobalMenu.Load(transform);

		HpUIScreenTitle.Load(
			transform,
			screenName,
			() =>
			{
				HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
			}
		);

		HpUIScreenHeader.Load(transform, HpDef.eHEADER_TYPE.SHOP);
		HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.BGM, gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0013_GACHA_01);

		//最終閲覧時間を記録する
		HpLocalDataManager.Set("GASHA_LAST_ACCESSED_TIME", HpDef.GetCurrentClientTime());
		// Persists the access time stored just above, then unloads the local data.
		HpLocalDataManager.Save();
		HpLocalDataManager.Unload();

		// 交換フラグが立っていたらダイアログを開く
		if (HpDialogExchangePremiumCoin.HasExchange())
		{
			// The dialog is queued on mbrDialogProcessor, which Update advances each frame,
			// instead of being opened directly.
			mbrDialogProcessor.AddDialog(() => HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.EXCHANGE_PREMIUM_COIN));
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		mbrDialogProcessor.Update();

		// While the animator runs, its value becomes the tab content's x; once it ends, the
		// position is left as it is.
		mbrTabListValueAnimator.MainUpdate();
		if (!mbrTabListValueAnimator.IsEnd())
		{
			tabListContent.localPosition = new Vector3(mbrTabListValueAnimator.GetResultFloat(), tabListContent.localPosition.y, tabListContent.localPosition.z);
		}

		// Arrows show only when the content is wider than the viewport. buttonPreviewTab shows
		// while content x is below minus half the viewport width; buttonNextTab shows while x is
		// above minus the content width plus half the viewport. Example: with a 600 viewport and
		// 1500 content, preview shows below -300 and next shows above -1200.
		float sTabListHalfWidth = tabListScrollRectTransform.sizeDelta.x / 2.0f;
		bool sIsScrollable = tabListContent.sizeDelta.x > tabListScrollRectTransform.sizeDelta.x;
		bool sShowButtonNext = tabListContent.localPosition.x < -sTabListHalfWidth;
		bool sShowButtonPrev = tabListContent.localPosition.x > -tabListContent.sizeDelta.x + sTabListHalfWidth;
		buttonPreviewTab.gameObject.SetActive(sShowButtonNext && sIsScrollable);
		buttonNextTab.gameObject.SetActive(sShowButtonPrev && sIsScrollable);
	}

	/// <summary>
	/// The two overloads store an id or a type. Start matches either one, so setting both selects
	/// the last gasha that fits either.
	/// </summary>
	public static void SetInputParam(int sInitGashaId)
	{
		s_InitGashaId = sInitGashaId;
	}

	public static void SetInputParam(string pGashaType)
	{
		s_InitGashaType = pGashaType;
	}

	/// <summary>
	/// The same index returns early. Otherwise every tab is deselected before the new one is
	/// selected, and the list's scroll direction comes from comparing the old and new indexes.
	/// </summary>
	public void ChangeTabIndex(int newIndex)
	{
		if (currentIndex == newIndex)
		{
			return;
		}
		for (int j = 0; j < gashaData.Length; j++)
		{
			SetBannerState(j, false);
		}
		SetBannerState(newIndex, true);
		bool sIsNext = currentIndex < newIndex;
		currentIndex = newIndex;
		gashaList.GoToIndex(sIsNext, currentIndex);
	}

	#region HpScreenGashaGashaList
	public int GetDisplayIndex()
	{
		return mbrDisplayIndex;
	}
	#endregion HpScreenGashaGashaList

	#region HpScreenGashaGashaListItem
	// アイテム名取得
	public string GetItemName(HpResponseGashaListCourse course)
	{
		// The gem check comes first. An item without a master entry, and any other currency type,
		// yield an empty string.
		string ret = string.Empty;

		if (course.IsGem(false))
		{
			ret = HpLocalizeManager.GetMessage("common/m_star").message;
		}
		else if (course.IsItem())
		{
			if (HpMasterManager.GetMasterData<HpMasterItems>().ContainsKey(course.currencyId))
			{
				ret = HpMasterManager.GetMasterData<HpMasterItems>()[course.currencyId].name;
			}
		}
		else if (course.IsProducerPoint())
		{
			ret = HpLocalizeManager.GetMessage("common/pp").message;
		}

		return ret;
	}

	// アイテム種類取得
	public string GetItemTypeName(HpResponseGashaListCourse course)
	{
		// Unlike GetItemName, this returns null for unmatched types, including plain items.
		if (course.IsGem(false))
		{
			return HpLocalizeManager.GetMessage("common/m_star").message;
		}
		if (course.IsTicket())
		{
			return HpLocalizeManager.GetMessage("common/ticket").message;
		}
		if (course.IsProducerPoint())
		{
			return HpLocalizeManager.GetMessage("common/pp").message;
		}

		return null;
	}

	// 画像取得
	public Sprite GetItemSprite(HpScreenGashaCurrencyData.eCURRENCY_TYPE type, int id)
	{
		// Gems map to dummyItemSprite and other points to dummyPointSprite; items and anything
		// else map to null.
		if (HpScreenGashaCurrencyData.IsGem(type, id, false))
		{
			return dummyItemSprite;
		}

		if (type == HpScreenGashaCurrencyData.eCURRENCY_TYPE.TYPE_ITEM)
		{
			return null;
		}
		else if (type == HpScreenGashaCurrencyData.eCURRENCY_TYPE.TYPE_POINT)
		{
			return dummyPointSprite;
		}

		return null;
	}

	// 所持数取得
	public int GetOwnedCurrencyQuantity(HpScreenGashaCurrencyData.eCURRENCY_TYPE type, int id)
	{
		if (type == HpScreenGashaCurrencyData.eCURRENCY_TYPE.TYPE_POINT)
		{
			// 特殊（有償＋無償ジェム）
			if (id == 1)
			{
				// Point id 1 sums the paid and free gem points; for example, 30 paid plus 70 free
				// gives 100.
				int sQuantity = 0;
				for (int j = 0; j < userData.points.Length; j++)
				{
					if (userData.points[j].pointId == (int)HpResponseUserDataPointData.eID.PAID_GEM
						|| userData.points[j].pointId == (int)HpResponseUserDataPointData.eID.FREE_GEM)
					{
						sQuantity += userData.points[j].quantity;
					}
				}
				return sQuantity;
			}
			// Other ids return the first matching entry's quantity, and any currency not found
			// returns 0; the values come from userData of the latest response.
			for (int j = 0; j < userData.points.Length; j++)
			{
				if (userData.points[j].pointId == id)
				{
					return userData.points[j].quantity;
				}
			}
		}
		else if (type == HpScreenGashaCurrencyData.eCURRENCY_TYPE.TYPE_ITEM)
		{
			for (int j = 0; j < userData.items.Length; j++)
			{
				if (userData.items[j].itemId == id)
				{
					return userData.items[j].quantity;
				}
			}
		}

		return 0;
	}

	public string ConvertPeriodToString(HpResponseGashaListItem gasha)
	{
		// periodTemplate receives the start as {0} and the end as {1}, both converted from Unix
		// time to local time.
		DateTime sStartAt = HpDef.ConvertUnixTimeToLocalTime(gasha.startAt);
		DateTime sEndAt = HpDef.ConvertUnixTimeToLocalTime(gasha.endAt);
		string str = string.Format(periodTemplate,
			HpDef.FormatDateToString(sStartAt, HpDef.s_DATE_FORMAT_GASHA_PERIOD),
			HpDef.FormatDateToString(sEndAt, HpDef.s_DATE_FORMAT_GASHA_PERIOD)
		);
		return str;
	}

	// 背景のスプライトパス
	public string[] GetBackgroundSpritePaths(int tabIndex)
	{
		// Returns null while the gasha's download has not finished or when it has no images.
		return gashaMainSpritePaths[tabIndex];
	}
	#endregion HpScreenGashaGashaListItem

	/// <summary>
	/// Each list item calls this to register itself. Only the current item, before the first start
	/// animation completes, builds and plays the screen animation.
	/// </summary>
	public void SetListItem(HpScreenGashaGashaListItem pItem, int sIndex)
	{
		mbrGashaListItems[sIndex] = pItem;
		if (currentIndex == sIndex && mbrIsFirstScreenAnim)
		{
			// 背景画像データの取得に失敗している場合皿アニメーションをさせない
			if (mbrGashaListItems.Length <= 1
				&& (pItem.transform.localPosition.x > 0.0f || pItem.transform.localPosition.x < 0.0f))
			{
				// When there is at most one item and it sits off x 0, the start animation is
				// skipped and mbrIsFirstScreenAnim stays true.
				return;
			}
			MakeAndSetScreenAnim();
			screen.PlayStartAnimationWithBarrier(
				()=>
				{
					// Cleared only when the animation completes, so the current item registering
					// again before then starts the animation again.
					mbrIsFirstScreenAnim = false;
				}
			);
		}
	}

	public void SetCurrentGashaFeatureCardsId(HpResponseGashaItemFeature response)
	{
		mbrGashaListItems[currentIndex].responseGashaItemFeature = response;
	}

	public int[] GetCurrentGashaFeatureCardsId()
	{
		// Reads what SetCurrentGashaFeatureCardsId stored on the current item; that item must
		// already hold a response.
		return mbrGashaListItems[currentIndex].responseGashaItemFeature.featuredCardIds;
	}

	//ローディング
	private void cbLoadingScreen()
	{
		// Each call handles at most one state. STATE_WAIT_RESPONSE has no case, so calls do
		// nothing until a callback moves the state on.
		switch (mbrLoadState)
		{
			case eLOAD_STATE.STATE_INIT:
				HpRequestGeneric sHttpRequest = new HpRequestGeneric();
				sHttpRequest.user_id = HpDef.GetUserID();
				HpAPIManager.ReqAPI<HpResponseGashaList>(
					HpAPIDef.eAPITYPE.GASHA_GASHA_LIST,
					cbRecieved,
					sHttpRequest
				);
				mbrLoadState = eLOAD_STATE.STATE_WAIT_RESPONSE;
				break;
			case eLOAD_STATE.STATE_LOADING:
				// Progress is sprites loaded plus finished steps, over sprites expected plus
				// c_LOADING_STATE_COUNT. With 10 sprites it is 1/13 after the response, 12/13 when
				// all sprites arrive, and 13/13 after the exchange.
				HpLoadingManager.SetProgress(mbrLoadedSpriteNum + mbrStateCount, mbrSpriteQuantity + c_LOADING_STATE_COUNT);
				if (mbrLoadedSpriteNum == mbrSpriteQuantity)
				{
					mbrStateCount++;
					
					HpLoadingManager.SetProgress(mbrLoadedSpriteNum + mbrStateCount, mbrSpriteQuantity + c_LOADING_STATE_COUNT);
					mbrLoadState = eLOAD_STATE.STATE_EXCHANGE_COIN;
				}
				break;
			// モーダルイベントを実行する場合はここで待機
			case eLOAD_STATE.STATE_EXCHANGE_COIN:
				// The state moves to waiting before the request, so later calls do not send it
				// again while its callback is pending.
				mbrLoadState = eLOAD_STATE.STATE_WAIT_RESPONSE;
				HpDialogExchangePremiumCoin.RequestReceiveTradeCoin(
					() =>
					{
						mbrStateCount++;

						HpLoadingManager.SetProgress(mbrLoadedSpriteNum + mbrStateCount, mbrSpriteQuantity + c_LOADING_STATE_COUNT);
						mbrLoadState = eLOAD_STATE.STATE_END;
					});
				break;
			// ダイアログの処理待ち
			case eLOAD_STATE.STATE_END:
				// Loading ends only once the UI manager is idle, so dialogs raised during loading
				// are handled first.
				if (HpUIManager.I.InternalIsIdle())
				{
					HpLoadingManager.EndLoading();
				}
				break;
		}
	}

	private void cbRecieved(HpResponseGashaList response)
	{
		// userData and gashaData are replaced as a whole; everything below is derived from them.
		userData = response.user;
		gashaData = response.gashas;
		//シナリオから飛んできた場合など、コインの所持数が更新されていない場合があるので、更新しておく
		{
			HpUserDataCommon sCommonData = HpUserData.GetUserDataCommon();
			sCommonData.SetPoints(userData);
		}

		// マスタデータから持ってくる情報には画像を含まないので、最初のAPIの結果である
		// ユーザーデータと持っているものから雑に合成する
		currencyData = new HpScreenGashaCurrencyData[userData.points.Length + userData.items.Length];
		for(int j = 0; j < userData.points.Length; j++){
			currencyData[j] = new HpScreenGashaCurrencyData();
			currencyData[j].type = HpScreenGashaCurrencyData.eCURRENCY_TYPE.TYPE_POINT;
			currencyData[j].masterID = userData.points[j].pointId;
			currencyData[j].quantity = userData.points[j].quantity;
		}
		for(int j = 0; j < userData.items.Length; j++){
			currencyData[j + userData.points.Length] = new HpScreenGashaCurrencyData();
			currencyData[j + userData.points.Length].type = HpScreenGashaCurrencyData.eCURRENCY_TYPE.TYPE_ITEM;
			currencyData[j + userData.points.Length].masterID = userData.items[j].itemId;
			currencyData[j + userData.points.Length].quantity = userData.items[j].quantity;
		}

		// 画像類をリクエスト
		gashaMainSpritePaths = new string[gashaData.Length][];
		List<string> sTabButtonPaths = new List<string>();
		mbrSpriteQuantity = 0;
		for (int i = 0; i < gashaData.Length; i++)
		{
			// LIVEガシャ画像群
			List<string> sBackgroundPaths = new List<string>();
			foreach (HpResponseGashaImage sImage in gashaData[i].images)
			{
				sBackgroundPaths.Add("Sprite/" + sImage.imagePath);
			}
			if (sBackgroundPaths.Count > 0)
			{
				mbrSpriteQuantity += sBackgroundPaths.Count;
				// Copies i so the callback stores paths under this gasha's index; a captured
				// for-loop variable is shared by every iteration.
				int sIndex = i;
				HpAssetDownloadManager.ReqAssets(sBackgroundPaths.ToArray(),
					(string[] pPaths) =>
					{
						gashaMainSpritePaths[sIndex] = pPaths;
						mbrLoadedSpriteNum += pPaths.Length;
					}
				);
			}

			// ボタン画像の手取得分
			mbrSpriteQuantity += gashaData[i].courses.Length;
			foreach (HpResponseGashaListCourse sCourse in gashaData[i].courses)
			{
				// AssetBundleの予約
				sCourse.step.DownloadSprite(
					()=>
					{
						mbrLoadedSpriteNum++;
					}
				);
			}
		}

		// ガシャタブ画像群
		sTabButtonPaths.Add(c_TAB_SPRITE_PATH_ELEMENT_DEFAULT);
		// One set is made per name in sTabButtonPaths; only the default name is added, so there is
		// a single set.
		mbrTabSpriteSets = new HpScreenGashaTabSpriteSet[sTabButtonPaths.Count];
		for (int i = 0; i < sTabButtonPaths.Count; i++)
		{
			List<string> sList = new List<string>();
			string sFileName = sTabButtonPaths[i];
			sList.Add(string.Format(c_TAB_SPRITE_PATH_FORMAT, sFileName, c_TAB_SPRITE_PATH_ELEMENT_OFF, c_TAB_SPRITE_PATH_ELEMENT_LEFT));
			sList.Add(string.Format(c_TAB_SPRITE_PATH_FORMAT, sFileName, c_TAB_SPRITE_PATH_ELEMENT_OFF, c_TAB_SPRITE_PATH_ELEMENT_CENTER));
			sList.Add(string.Format(c_TAB_SPRITE_PATH_FORMAT, sFileName, c_TAB_SPRITE_PATH_ELEMENT_OFF, c_TAB_SPRITE_PATH_ELEMENT_RIGHT));
			sList.Add(string.Format(c_TAB_SPRITE_PATH_FORMAT, sFileName, c_TAB_SPRITE_PATH_ELEMENT_ON, c_TAB_SPRITE_PATH_ELEMENT_LEFT));
			sList.Add(string.Format(c_TAB_SPRITE_PATH_FORMAT, sFileName, c_TAB_SPRITE_PATH_ELEMENT_ON, c_TAB_SPRITE_PATH_ELEMENT_CENTER));
			sList.Add(string.Format(c_TAB_SPRITE_PATH_FORMAT, sFileName, c_TAB_SPRITE_PATH_ELEMENT_ON, c_TAB_SPRITE_PATH_ELEMENT_RIGHT));
			mbrSpriteQuantity += sList.Count;

			int sTabIndex = i;
			HpSpriteManager.RequestSprites(
				sList,
				(List<Sprite> sprites) =>
				{
					// Sprite order matches the request list: indexes 0 to 2 are off left, center
					// and right, and 3 to 5 are on.
					Sprite[] sOffSprites = new Sprite[3] { sprites[0], sprites[1], sprites[2] };
					Sprite[] sOnSprites = new Sprite[3] { sprites[3], sprites[4], sprites[5] };
					mbrTabSpriteSets[sTabIndex] = new HpScreenGashaTabSpriteSet(c_TAB_SPRITE_PATH_ELEMENT_DEFAULT, sOffSprites, sOnSprites);
					mbrLoadedSpriteNum += sprites.Count;
				},
				gameObject.name,
				gameObject.name,
				true
			);
		}

		// Moves to LOADING and counts the response as the first finished step; some sprite
		// callbacks may already have run.
		mbrLoadState = eLOAD_STATE.STATE_LOADING;
		mbrStateCount++;
		HpLoadingManager.SetProgress(mbrLoadedSpriteNum + mbrStateCount, mbrSpriteQuantity + c_LOADING_STATE_COUNT);
	}

	private void cbGashaChangeTabButtonClick(bool isNext)
	{
		// sFrom holds the end value, one tab width plus spacing away: next moves the content left
		// and previous moves it right. With width 200 and spacing 10, x -520 goes to -730 for
		// next.
		float sFrom = tabListContent.localPosition.x;
		if (isNext)
		{
			sFrom -= tabList.itemToClone.widthX + tabList.spacePerItem;
		}
		else
		{
			sFrom += tabList.itemToClone.widthX + tabList.spacePerItem;
		}
		mbrTabListValueAnimator.Animate(
			tabListContent.localPosition.x,
			sFrom,
			0.1f,
			HpAnimPlayer.eEASETYPE.EASE_OUT,
			4.0f
		);
	}

	private void ErrorCheckPublicObject()
	{
	}

	private void SetBannerState(int index, bool isSelected)
	{
		// The index must be within tabList's scroll items, and that item must carry an
		// HpScreenGashaTab.
		HpScreenGashaTab sTab = tabList.GetScrollItems()[index].GetComponent<HpScreenGashaTab>();
		sTab.SetTabState(isSelected);
	}

	private void MakeAndSetScreenAnim()
	{
		// The right and left groups of the current list item get their matching animations before
		// the set is applied to the screen.
		List<HpScreenAnimSet> sHpScreenAnimSets = new List<HpScreenAnimSet>();
		HpScreenAnimSet sHpScreenAnimSetRight = new HpScreenAnimSet();
		sHpScreenAnimSetRight.animType = HpScreenAnimMaker.eANIM.RIGHT;
		sHpScreenAnimSetRight.target = mbrGashaListItems[currentIndex].groupRight;
		sHpScreenAnimSets.Add(sHpScreenAnimSetRight);
		HpScreenAnimSet sHpScreenAnimSetLeft = new HpScreenAnimSet();
		sHpScreenAnimSetLeft.animType = HpScreenAnimMaker.eANIM.LEFT;
		sHpScreenAnimSetLeft.target = mbrGashaListItems[currentIndex].groupLeft;
		sHpScreenAnimSets.Add(sHpScreenAnimSetLeft);
		screenAnimMaker.SetScreenAnimSets(sHpScreenAnimSets);
		screenAnimMaker.MakeAndSetToScreen(screen);
	}
}
