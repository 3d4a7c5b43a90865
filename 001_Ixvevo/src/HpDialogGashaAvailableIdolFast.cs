/*
 * Builds and runs a gasha contents dialog that lists, per rarity, the cards a gasha can give, with
 * optional tabs for its steps and for the item tables inside a step. On Awake it registers a
 * loading process that requests the items for the id given to SetInputParam. The response becomes
 * the data set, and the thumbnail of every card across all steps and tables is loaded up front;
 * loading ends when the last one arrives. Start then builds the tabs, fills a pool of idolInfoNum
 * reusable card views and builds one grid per rarity that has cards. While scrolling, grids take
 * views from the pool for cells entering the viewport, and views are reclaimed only when the pool
 * runs dry. Grids, card views and rarity rows reach the dialog through the static I, so the static
 * members work only while an instance is alive.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HpDialogGashaAvailableIdolFast : MonoBehaviour
{
	/// <summary>
	/// Gasha id sent by the items request; SetInputParam must set it before the loading process
	/// calls cbOnStartLoading.
	/// </summary>
	private static int s_mbrGashaId = 0;

	/// <summary>
	/// The live instance, set in Awake and cleared in OnDestroy; every static accessor reads
	/// through it.
	/// </summary>
	private static HpDialogGashaAvailableIdolFast I = null;

	[SerializeField]
	private HpDialog	thisDialog			= null;
	[SerializeField]
	private HpButtonEX	buttonClose			= null;
	[SerializeField]
	private RectTransform	scrollView			= null;
	[SerializeField]
	private Scrollbar		scrollbar			= null;
	[SerializeField]
	private RectTransform	content				= null;
	[SerializeField]
	private RectTransform	tabs				= null;
	[SerializeField]
	private RectTransform	innerTabs			= null;

	[SerializeField]
	private HpCenteredList	rarityList			= null;

	[SerializeField]
	private GameObject		originIdolGrid		= null;
	[SerializeField]
	private GameObject		originIdolInfo		= null;
	[SerializeField]
	private GameObject		originIdolNotice	= null;
	[SerializeField]
	private GameObject		originTab			= null;

	[SerializeField]
	private RectTransform	idolGridParent	= null;
	[SerializeField]
	private RectTransform	idolInfoPool	= null;

	[SerializeField]
	private int	idolInfoNum	= 15;
	[SerializeField]
	private int	viewportExpandRange	= 0;		// スクロールビュー上下に余白を何ピクセルとるか

	// 一時変数
	private HpDialogGashaAvailableIdolGrid[]	mbrIdolGrids			= null;
	/// <summary>
	/// Parallel to mbrIdolGrids, index for index; both are rebuilt together in UpdateScrollView and
	/// stay null until its first run.
	/// </summary>
	private RectTransform[]						mbrIdolGridTransforms	= null;

	/// <summary>
	/// Notice created by UpdateScrollView, kept so the next rebuild can destroy it.
	/// </summary>
	private RectTransform	mbrNoticeTransform	= null;

	/// <summary>
	/// Content position from the previous Update, so grids are refreshed only on frames where the
	/// content moved.
	/// </summary>
	private Vector3	mbrPrevContentPos	= Vector3.zero;

	// 引き継ぐ情報
	private	HpDialogGashaAvailableDataSet	mbrGashaAvailableDataSet	= null;
	private	List<HpDialogGashaAvailableIdolTab>	mbrStepTabs			= null;		// このアイドルテーブルのGashaStepのタブたち
	private	List<HpDialogGashaAvailableIdolTab>	mbrItemTableTabs	= null;		// このアイドルテーブルのGashaItemTableのタブたち

	/// <summary>
	/// Thumbnails still loading: set to the number of distinct card ids and decremented by each
	/// callback.
	/// </summary>
	private	int								mbrSpriteLoadedNum		= 0;
	/// <summary>
	/// Thumbnails keyed by master card id, filled by cbCardThumbnailLoaded and read by
	/// GetCardThumbnail; OnDestroy unloads the costume sprites for every key.
	/// </summary>
	private Dictionary<int, Sprite>			mbrCardSprites			= null;

	// プロパティ
	[SerializeField]
	[Header("UI Params")]
	private float	scrollviewFilledHeight	= 1200f;	// タブ・階位テーブルなしのときのscrollviewの高さ

	[SerializeField]
	private string[]	rarityNames			= null;		// レア度の名称（既定の背景）
	[SerializeField]
	private string[]	changedRarityNames	= null;		// レア度の名称（変更後の背景）
	[SerializeField]
	private Sprite[]	raritySprites		= null;		// レア度の画像（既定の背景）
	[SerializeField]
	private Sprite[]	changedRaritySprites = null;	// レア度の画像（変更後の背景）
	[SerializeField]
	private Sprite[]	frameSprites		= null;		// アイドルカードのフレーム
	[SerializeField]
	private Sprite[]	tabSpritesDefault	= null;		// タブ画像(デフォルト)
	[SerializeField]
	private Sprite[]	tabSpritesCurrent	= null;		// タブ画像(選択状態)
	[SerializeField]
	private Color		textColorDefault	= Color.white;
	[SerializeField]
	private Color		textColorCurrent	= Color.white;
	[SerializeField]
	private Color		outlineColorDefault	= Color.white;
	[SerializeField]
	private Color		outlineColorCurrent	= Color.white;

	//------------------------------

	private void Awake()
	{
		I	= this;

		// Registers cbOnStartLoading as this dialog's loading process; the matching EndLoading
		// call is in cbCardThumbnailLoaded.
		HpLoadingManager.SetLoadingProcessOnAwake(cbOnStartLoading, true);
	}

	//------------------------------

	private void OnDestroy()
	{
		I	= null;

		// Sprites are released through each card's default costume, the same costume whose
		// thumbnail cbOnResponseReceived requested.
		if(mbrCardSprites != null && mbrCardSprites.Count > 0)
		{
			Dictionary<int, HpMasterCard>	masterCards	= HpMasterManager.GetMasterDataCard();

			foreach(var iter in mbrCardSprites)
			{
				HpMasterCardCostume	costume	= masterCards[iter.Key].GetDefaultCostume();
				costume.UnloadAllSprites();
			}
			mbrCardSprites.Clear();
		}
	}

	//------------------------------

	private void Start()
	{
		buttonClose.OnClickUp(()=> {
			thisDialog.CloseDialog();
		});

		// The main tab row shows when the current step has more than one table or the gasha has
		// steps. The inner row for tables shows only when both hold. Start reads
		// mbrGashaAvailableDataSet, so the items response must already have been handled.
		tabs.gameObject.SetActive(mbrGashaAvailableDataSet.GetCurrentGashaStepDataSet().GetTableNum() > 1
									|| mbrGashaAvailableDataSet.IsStep());
		innerTabs.parent.gameObject.SetActive(mbrGashaAvailableDataSet.GetCurrentGashaStepDataSet().GetTableNum() > 1
											&& mbrGashaAvailableDataSet.IsStep());

		// With no tab row shown, the scroll view takes scrollviewFilledHeight as its height.
		if(mbrGashaAvailableDataSet.GetCurrentGashaStepDataSet().GetTableNum() <= 1
			&& mbrGashaAvailableDataSet.IsStep() == false)
		{
			scrollView.sizeDelta	= new Vector2(scrollView.sizeDelta.x, scrollviewFilledHeight);
		}

		// ガシャ階位のタブを作る
		CreateGashaStepTab();
		// アイドルテーブルのタブを作る
		CreateGashaTableTab();

		// The pool is filled before any grid refresh can pop views from it.
		for(int i = 0; i < idolInfoNum; ++i)
		{
			GameObject				newInfo		= GameObject.Instantiate(originIdolInfo);
			HpDialogGashaAvailableIdolInfo	info		= newInfo.GetComponent<HpDialogGashaAvailableIdolInfo>();

			PushIdolInfoToPool(info);
		}

		UpdateScrollView();
	}

	//------------------------------

	private void Update()
	{
		// At rest nothing is popped or placed; only content movement triggers UpdateAllGrids.
		Vector3 contentPos = content.localPosition;
		if(contentPos != mbrPrevContentPos)
		{
			UpdateAllGrids();
		}
		mbrPrevContentPos = contentPos;
	}

	//------------------------------

	void cbOnStartLoading()
	{
		// Requests the items of the gasha chosen by SetInputParam; cbOnResponseReceived handles
		// the reply.
		HpRequestGashaItems	request		= new HpRequestGashaItems();
		request.gashaID	= s_mbrGashaId;

		HpAPIManager.ReqAPI<HpResponseGashaItems>(HpAPIDef.eAPITYPE.GASHA_ITEMS, cbOnResponseReceived, request);
	}

	//------------------------------

	void cbOnResponseReceived(HpResponseGashaItems resp)
	{
		Dictionary<int, HpMasterCard>	masterCards	= HpMasterManager.GetMasterDataCard();

		// A set, so a card that appears in several steps or tables is loaded once.
		HashSet<int>	usedCardIds	= new HashSet<int>();
		// The whole response is kept, so step and table tabs can switch without another request.
		mbrGashaAvailableDataSet	= new HpDialogGashaAvailableDataSet(resp);

		// カードのサムネイルを全て読み込んでしまう
		for(int i = 0; i < resp.gashaSteps.Length; ++i)
		{
			for(int j = 0; j < resp.gashaSteps[i].itemTables.Length; ++j)
			{
				HpResponseGashaItem	table	= resp.gashaSteps[i].itemTables[j];
				for(int k = 0; k < table.items.Length; ++k)
				{
					HpResponseGashaItemsCard	gashaCard	= table.items[k];
					usedCardIds.Add(gashaCard.cardId);
				}
			}
		}

		mbrCardSprites		= new Dictionary<int, Sprite>();
		// The counter starts at the number of distinct ids, and EndLoading is reached only through
		// a thumbnail callback that brings it to zero.
		mbrSpriteLoadedNum	= usedCardIds.Count;
		foreach(int cardId in usedCardIds)
		{
			int	bindedMasterCardId	= cardId;

			// The dictionary indexer throws if a response card id has no master card entry.
			HpMasterCard		masterCard			= masterCards[bindedMasterCardId];
			HpMasterCardCostume	masterCardCostume	= masterCard.GetDefaultCostume();

			masterCardCostume.GetSpriteThumbnail((Sprite sprite)=> {
				cbCardThumbnailLoaded(bindedMasterCardId, sprite);
			});
		}
	}

	//------------------------------

	void cbCardThumbnailLoaded(int masterCardId, Sprite sprite)
	{
		// Each callback stores its sprite and counts down; the one that reaches zero ends loading.
		mbrCardSprites[masterCardId]	= sprite;
		mbrSpriteLoadedNum--;

		if(mbrSpriteLoadedNum == 0)
		{
			HpLoadingManager.EndLoading();
		}
	}

	//------------------------------
	// 引数
	//------------------------------

	public static void SetInputParam(int gashaId)
	{
		// Must be called before the dialog loads, because cbOnStartLoading reads this value.
		s_mbrGashaId	= gashaId;
	}

	//------------------------------
	// スタティック公開メソッド
	//------------------------------

	public static void PushIdolInfoToPool(HpDialogGashaAvailableIdolInfo idolInfo)
	{
		// Parked views are inactive children of idolInfoPool; the pool's child count is what
		// PopIdolInfoFromPool treats as its size.
		idolInfo.GetSelfGameObject().SetActive(false);
		idolInfo.GetSelfTransform().SetParent(I.idolInfoPool, false);
	}

	//------------------------------

	public static HpDialogGashaAvailableIdolInfo PopIdolInfoFromPool()
	{
		// プールがカラッポになったら、表示状態を元にスロットを再更新する
		if(I.idolInfoPool.childCount == 0)
		{
			// Returns every view whose cell has left the expanded viewport, using the same Y sums
			// as UpdateAllGrids.
			for(int i = 0; i < I.mbrIdolGrids.Length; ++i)
			{
				I.mbrIdolGrids[i].CollectUnusedItems(I.content.localPosition.y + I.mbrIdolGridTransforms[i].localPosition.y,
														-I.scrollView.sizeDelta.y - I.viewportExpandRange, I.viewportExpandRange);
			}
		}

		// The true argument lets the search find inactive pooled views. The view is activated and
		// handed out still under the pool until the grid's SetData re-parents it.
		HpDialogGashaAvailableIdolInfo	info	= I.idolInfoPool.GetComponentInChildren<HpDialogGashaAvailableIdolInfo>(true);
		info.GetSelfGameObject().SetActive(true);
		return info;
	}

	//------------------------------

	public static Sprite GetFrameSprite(HpMasterCard masterCard)
	{
		int	spriteIndex	= 0;

		// Maps element to frame index: PHYSICAL to 0, MENTAL to 1, INTELLI to 2. Any other value
		// keeps index 0.
		switch((HpDef.eCHARATYPE)masterCard.FindElement())
		{
		case HpDef.eCHARATYPE.PHYSICAL:		spriteIndex	= 0;	break;
		case HpDef.eCHARATYPE.MENTAL:	spriteIndex	= 1;	break;
		case HpDef.eCHARATYPE.INTELLI:		spriteIndex = 2;	break;
		}
		return I.frameSprites[spriteIndex];
	}

	//------------------------------

	public static Sprite GetCardThumbnail(HpMasterCard masterCard)
	{
		// Throws if keyId was not among the card ids of the items response, since only those
		// thumbnails are cached.
		return I.mbrCardSprites[(int)masterCard.keyId];
	}

	//------------------------------

	public static Sprite GetRarityIconSprite(int rarity, bool isChanged)
	{
		// rarity indexes the serialized arrays directly, so it must lie within them; isChanged
		// selects the changed-background set.
		return isChanged == false ? I.raritySprites[rarity] : I.changedRaritySprites[rarity];
	}

	//------------------------------

	public static string GetRarityName(int rarity, bool isChanged)
	{
		return isChanged == false ? I.rarityNames[rarity] : I.changedRarityNames[rarity];
	}

	//------------------------------

	public static HpResponseGashaItemsRarity GetRarity(int index)
	{
		// Reads the table picked by the current step and table indexes, so the result changes
		// after a tab switch.
		return I.mbrGashaAvailableDataSet.GetCurrentAvailableIdolDataSet().GetRarity(index);
	}

	//------------------------------

	public static HpResponseGashaItemsCard GetGashaCard(int rarity, bool isChanged, int index)
	{
		return I.mbrGashaAvailableDataSet.GetCurrentAvailableIdolDataSet().GetGashaCard(rarity, isChanged, index);
	}

	//------------------------------
	// プライベートメソッド
	//------------------------------

	void CreateGashaStepTab()
	{
		// For gashas without steps the list is still created, but left empty.
		mbrStepTabs	= new List<HpDialogGashaAvailableIdolTab>();
		if(mbrGashaAvailableDataSet.IsStep())
		{
			for(int i = 0; i < mbrGashaAvailableDataSet.GetStepNum(); ++i)
			{
				GameObject				tabObject	= GameObject.Instantiate(originTab);
				HpDialogGashaAvailableIdolTab	tab			= tabObject.GetComponent<HpDialogGashaAvailableIdolTab>();
				mbrStepTabs.Add(tab);

				// Local copy captured by the click callback, so each tab passes its own index to
				// SetStepIndex.
				int	index	= i;
				tab.SetData(mbrGashaAvailableDataSet.GetGashaStepDataSet(i).GetTabText(), ()=> SetStepIndex(index));

				int	maxTab	= mbrGashaAvailableDataSet.GetStepNum();
				// The tab for the current step gets the selected look and the others the default
				// look.
				if(index == mbrGashaAvailableDataSet.GetStepIndex())	// 最初のタブ
				{
					tab.SetAppearance(tabSpritesCurrent[GetTabSpriteIndex(index, maxTab)],
										GetTabSpriteFlippingFlag(index, maxTab),
										textColorCurrent,
										outlineColorCurrent);
				}
				else
				{
					tab.SetAppearance(tabSpritesDefault[GetTabSpriteIndex(index, maxTab)],
										GetTabSpriteFlippingFlag(index, maxTab),
										textColorDefault,
										outlineColorDefault);
				}
				// Appended to the tab row in creation order, which is step order.
				tabObject.transform.SetParent(tabs, false);
			}
		}
	}

	//------------------------------

	void CreateGashaTableTab()
	{
		mbrItemTableTabs	= new List<HpDialogGashaAvailableIdolTab>();
		HpDialogGashaStepDataSet	gashaStepDataSet	= mbrGashaAvailableDataSet.GetCurrentGashaStepDataSet();

		if(gashaStepDataSet.GetTableNum() > 1)	// 同一ステップ内のテーブルが1個だけの場合はタブを作らない
		{
			for(int i = 0; i < gashaStepDataSet.GetTableNum(); ++i)
			{
				GameObject				tabObject	= GameObject.Instantiate(originTab);
				HpDialogGashaAvailableIdolTab	tab			= tabObject.GetComponent<HpDialogGashaAvailableIdolTab>();

				int	index = i;
				// Each tab's callback captures its own index for SetTableIndex.
				tab.SetData(gashaStepDataSet.GetIdolDataSet(i).GetTabText(), ()=> SetTableIndex(index));

				mbrItemTableTabs.Add(tab);
				int	maxTab	= mbrGashaAvailableDataSet.GetCurrentGashaStepDataSet().GetTableNum();
				if(index == mbrGashaAvailableDataSet.GetTableIndex())	// 最初のタブ
				{
					tab.SetAppearance(tabSpritesCurrent[GetTabSpriteIndex(index, maxTab)],
										GetTabSpriteFlippingFlag(index, maxTab),
										textColorCurrent,
										outlineColorCurrent);
				}
				else
				{
					tab.SetAppearance(tabSpritesDefault[GetTabSpriteIndex(index, maxTab)],
										GetTabSpriteFlippingFlag(index, maxTab),
										textColorDefault,
										outlineColorDefault);
				}
				// In a stepped gasha, table tabs go into the inner row under the step tabs;
				// otherwise they share the main tab row.
				if(mbrGashaAvailableDataSet.IsStep())
				{
					tabObject.transform.SetParent(innerTabs, false);
				}
				else
				{
					tabObject.transform.SetParent(tabs, false);
				}
			}
		}
	}

	//------------------------------

	void UpdateAllGrids()
	{
		// Each grid gets its top Y in viewport space: content Y plus the grid's local Y. The
		// visible band runs from minus (scroll view height plus margin) up to plus the margin.
		// Example: height 800 and viewportExpandRange 100 count cells whose centre Y lies from
		// -900 to 100.
		for(int i = 0; i < mbrIdolGrids.Length; ++i)
		{
			mbrIdolGrids[i].UpdateGridItems(content.localPosition.y + mbrIdolGridTransforms[i].localPosition.y,
											-scrollView.sizeDelta.y - viewportExpandRange, viewportExpandRange);
		}
	}

	//------------------------------

	void UpdateScrollView()
	{
		HpDialogGashaAvailableIdolDataSet	idolDataSet	= I.mbrGashaAvailableDataSet.GetCurrentAvailableIdolDataSet();

		// Callers must return pooled views first with CollectAllItems, or views parented to these
		// grids are destroyed with them. Grids are detached before Destroy so they leave the
		// layout at once, since Destroy takes effect at frame end.
		if(mbrIdolGrids != null && mbrIdolGridTransforms != null)
		{
			for(int i = 0; i < mbrIdolGrids.Length; ++i)
			{
				mbrIdolGrids[i].gameObject.SetActive(false);
				mbrIdolGridTransforms[i].SetParent(null);
				Destroy(mbrIdolGrids[i].gameObject);

				mbrIdolGrids[i]							= null;
				mbrIdolGridTransforms[i]				= null;
			}
			mbrIdolGrids			= null;
			mbrIdolGridTransforms	= null;
		}

		if(mbrNoticeTransform != null)
		{
			mbrNoticeTransform.gameObject.SetActive(false);
			mbrNoticeTransform.SetParent(null);
			Destroy(mbrNoticeTransform.gameObject);
			mbrNoticeTransform	= null;
		}

		// The rarity rows are sized from the rarity count of the current table before the grids
		// are built.
		rarityList.itemNum	= idolDataSet.GetRarityProbabilitiesLength();
		rarityList.Create();

		List<HpDialogGashaAvailableIdolGrid>	gridArray	= new List<HpDialogGashaAvailableIdolGrid>();

		for(int i = 0; i < rarityList.itemNum; ++i)
		{
			HpResponseGashaItemsRarity	rarity		= idolDataSet.GetRarity(i);
			int							cardNum		= idolDataSet.GetCardNumSpecifiedRarity(rarity.rarity, rarity.isChanged);

			if(cardNum == 0)	// アイドルが1名もいない場合、グリッドを作らない
			{
				continue;
			}

			GameObject					newGridObj	= GameObject.Instantiate(originIdolGrid);
			HpDialogGashaAvailableIdolGrid	grid		= newGridObj.GetComponent<HpDialogGashaAvailableIdolGrid>();

			grid.Initialize(rarity, cardNum);
			newGridObj.transform.SetParent(idolGridParent, false);

			gridArray.Add(grid);
		}

		// The arrays hold only the grids that were created, so their indexes differ from rarity
		// indexes whenever a rarity is skipped.
		mbrIdolGrids			= new HpDialogGashaAvailableIdolGrid[gridArray.Count];
		mbrIdolGridTransforms	= new RectTransform[gridArray.Count];
		for(int i = 0; i < gridArray.Count; ++i)
		{
			mbrIdolGrids[i]			= gridArray[i];
			mbrIdolGridTransforms[i]	= mbrIdolGrids[i].GetComponent<RectTransform>();
		}

		// お知らせ
		{
			// A fresh notice is made on each rebuild and appended as the last child of content.
			// Its text is the current table's information.
			mbrNoticeTransform	= Instantiate(originIdolNotice).GetComponent<RectTransform>();
			mbrNoticeTransform.SetParent(content, false);

			HpDialogGashaAvailableIdolNotice	noticeText	= mbrNoticeTransform.GetComponent<HpDialogGashaAvailableIdolNotice>();
			noticeText.SetText(idolDataSet.GetInformation());
		}
	}

	//------------------------------

	void SetStepIndex(int index)
	{
		if(index == mbrGashaAvailableDataSet.GetStepIndex())	// 同じタブ選択されたら何もしない
		{
			return;
		}

		int	stepMaxTabSprite	= mbrGashaAvailableDataSet.GetStepNum();
		// The old tab gets the default look before the index changes, and the new tab the selected
		// look after. Sprite and flip come from the step count.
		mbrStepTabs[mbrGashaAvailableDataSet.GetStepIndex()].SetAppearance(tabSpritesDefault[GetTabSpriteIndex(mbrGashaAvailableDataSet.GetStepIndex(), stepMaxTabSprite)],
																			GetTabSpriteFlippingFlag(mbrGashaAvailableDataSet.GetStepIndex(), stepMaxTabSprite),
																			textColorDefault,
																			outlineColorDefault);
		mbrGashaAvailableDataSet.SetStepIndex(index);
		mbrStepTabs[mbrGashaAvailableDataSet.GetStepIndex()].SetAppearance(tabSpritesCurrent[GetTabSpriteIndex(mbrGashaAvailableDataSet.GetStepIndex(), stepMaxTabSprite)],
																			GetTabSpriteFlippingFlag(mbrGashaAvailableDataSet.GetStepIndex(), stepMaxTabSprite),
																			textColorCurrent,
																			outlineColorCurrent);

		// Views go back to the pool before UpdateScrollView destroys the grids they are parented
		// to.
		for(int i = 0; i < mbrIdolGrids.Length; ++i)
		{
			mbrIdolGrids[i].CollectAllItems();
		}

		// テーブルのタブのタブをすべて破棄して、新しく作る
		for(int i = 0; i < mbrItemTableTabs.Count; ++i)
		{
			Destroy(mbrItemTableTabs[i].gameObject);
		}
		mbrItemTableTabs.Clear();

		// Only the inner row follows the new step's table count; the main row keeps the visibility
		// set in Start.
		innerTabs.parent.gameObject.SetActive(mbrGashaAvailableDataSet.GetCurrentGashaStepDataSet().GetTableNum() > 1
											&& mbrGashaAvailableDataSet.IsStep());

		CreateGashaTableTab();
		UpdateScrollView();

		// Grid positions are read one frame later, after the new grids have been laid out. The
		// scrollbar is reset to 1 immediately.
		HpWait.WaitFrame(1, UpdateAllGrids);
		scrollbar.value	= 1f;
	}

	//------------------------------

	void SetTableIndex(int index)
	{
		if(index == mbrGashaAvailableDataSet.GetTableIndex())	// 同じタブ選択されたら何もしない
		{
			return;
		}

		// Same flow as SetStepIndex, applied to the table tabs of the current step, without
		// rebuilding any tabs.
		int	tableMaxTabSprite	= mbrGashaAvailableDataSet.GetCurrentGashaStepDataSet().GetTableNum();
		mbrItemTableTabs[mbrGashaAvailableDataSet.GetTableIndex()].SetAppearance(tabSpritesDefault[GetTabSpriteIndex(mbrGashaAvailableDataSet.GetTableIndex(), tableMaxTabSprite)],
																				GetTabSpriteFlippingFlag(mbrGashaAvailableDataSet.GetTableIndex(), tableMaxTabSprite),
																				textColorDefault,
																				outlineColorDefault);
		mbrGashaAvailableDataSet.SetTableIndex(index);
		mbrItemTableTabs[mbrGashaAvailableDataSet.GetTableIndex()].SetAppearance(tabSpritesCurrent[GetTabSpriteIndex(mbrGashaAvailableDataSet.GetTableIndex(), tableMaxTabSprite)],
																					GetTabSpriteFlippingFlag(mbrGashaAvailableDataSet.GetTableIndex(), tableMaxTabSprite),
																					textColorCurrent,
																					outlineColorCurrent);

		for(int i = 0; i < mbrIdolGrids.Length; ++i)
		{
			mbrIdolGrids[i].CollectAllItems();
		}

		UpdateScrollView();

		HpWait.WaitFrame(1, UpdateAllGrids);
		scrollbar.value	= 1f;
	}

	//------------------------------

	int GetTabSpriteIndex(int tabIndex, int maxTab)
	{
		// First and last tabs use sprite 0 and middle tabs sprite 1. Example with 3 tabs: tab 0
		// gets sprite 0, tab 1 sprite 1, tab 2 sprite 0. A single tab takes the first branch.
		if(tabIndex == 0)
		{
			return 0;
		}
		else if(tabIndex == maxTab - 1)
		{
			return 0;
		}
		else
		{
			return 1;
		}
	}

	//------------------------------

	bool GetTabSpriteFlippingFlag(int tabIndex, int maxTab)
	{
		// Only the last tab is mirrored. With a single tab, index 0 equals maxTab - 1, so that tab
		// is flipped too.
		return tabIndex == maxTab - 1;
	}
}
