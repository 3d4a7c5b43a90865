/*
 * Root of the memorial card screen; its switch list has a category page and a card list page.
 * While loading, it requests the user's owned cards and keeps the categories that hold one, are
 * always shown or have an unlockable card. It counts pending sprite loads: one per card thumbnail,
 * one per category thumbnail and one for the background. Each received sprite lowers the count,
 * and the last one ends loading, passes data to the category screen and picks the first page. That
 * page is the card list when a category id was set. The viewed-card store, loaded in Start, gives
 * both item types their new icons.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class HpScreenMemorialCardGroup : MonoBehaviour
{
	public static HpScreenMemorialCardGroup I;
	
	/// <summary>
	/// Local data key under which the viewed-card store is loaded and saved.
	/// </summary>
	private const string c_NAME_SPACE = "VIEWED_MEMORIAL_CARD_KEY";
	
	//from List to Setting
	public HpSwitchList thisSwitchList;	// Link
	
	//basic
	private HpUIScreenTitle 			mbrTitleHeader;

	//local data
	private HpMemorialCardDataStore 	mbrDataStore;
	
	//API
	private HpResponseMemorialCard[] 	mbrOwnMemorialCards;
	
	private List<HpMasterMemorialCardCategory> 	mbrMemorialCategoryList;
	/// <summary>
	/// Number of sprite requests still pending; loading ends when it reaches zero or below.
	/// </summary>
	private int 						mbrLoadReservationNum;
	
	private Sprite						mbrBackground;
	
	/// <summary>
	/// Screen opened by Back from the category page; reset to MENU in OnDestroy.
	/// </summary>
	private static HpDef.eSCREENPATHTYPE s_BACK_SCREEN = HpDef.eSCREENPATHTYPE.MENU;
	
	void Awake()
	{
		I = this;
		//Create Loading
		HpLoadingManager.SetLoadingProcessOnAwake(cbLoading);
	}
	
	void OnDestroy()
	{
		// Static input is cleared so the next visit opens on the category page unless a category
		// id is set again.
		s_CATEGORY_ID = 0;
		
		//Unload thumbnail
		for(int i = 0; i < mbrOwnMemorialCards.Length; i++)
		{
			mbrOwnMemorialCards[i].GetMasterMemorialCard().UnloadThumbnail();
		}
		
		for(int i = 0; i < mbrMemorialCategoryList.Count; i++)
		{
			mbrMemorialCategoryList[i].UnloadThumbnail();
		}
		
		//background
		Destroy(mbrBackground.texture);
		Destroy(mbrBackground);
		HpCommonBgManager.I.HideImageBackground();
		
		s_BACK_SCREEN = HpDef.eSCREENPATHTYPE.MENU;
		
		I = null;
	}
	
	private void Start()
	{
		//background
		HpCommonBgManager.I.ShowImageBackground(mbrBackground);
		
		//datastore
		mbrDataStore = HpLocalDataManager.LoadUserClass<HpMemorialCardDataStore>(c_NAME_SPACE);
		
		// Header (Auto Resize, Button clone, click)
		mbrTitleHeader = HpUIScreenTitle.Load(this.transform, "menu/title", cbBack, HpDef.eSCREEN_TITLE_TYPE.STANDARD);
		HpUIScreenHeader.Load(transform, HpDef.eHEADER_TYPE.STANDARD);
		
		// GlobalMenu
		HpGlobalMenu.Load(transform);
		
		//clear flag
		HpLocalDataManager.Set("NEW_MEMORIAL_ACHIEVED", false, "MYPAGE_NEW_BATCH_FLAGS");
		HpLocalDataManager.Save("MYPAGE_NEW_BATCH_FLAGS");
		
		//basic
		thisSwitchList.OnSwitchInStart = cbSetTitle;
	}
	
	#region InputParameter
	
	/// <summary>
	/// Zero or below opens the category page; a positive id skips straight to that category's card
	/// list.
	/// </summary>
	private static int s_CATEGORY_ID;
	
	public static void SetInputParameter(int sCategoryId, HpDef.eSCREENPATHTYPE eBackScreen = HpDef.eSCREENPATHTYPE.MENU)
	{
		s_CATEGORY_ID = sCategoryId;
		s_BACK_SCREEN = eBackScreen;
	}
	
	/// <summary>
	/// This overload changes only the back screen and keeps any category id already set.
	/// </summary>
	public static void SetInputParameter(HpDef.eSCREENPATHTYPE eBackScreen = HpDef.eSCREENPATHTYPE.MENU)
	{
		s_BACK_SCREEN = eBackScreen;
	}
	public bool IsViewedMemorialCard(int sMemorialCardId)
	{
		// Linear search of the stored ID array.
		return mbrDataStore.viewedMemorialCardIds.Contains(sMemorialCardId);
	}

	public void SetViewedMemorialCard(int sMemorialCardId)
	{
		// The ID is added only if absent, so repeat views add no duplicates; the store is saved on
		// every call.
		var list = mbrDataStore.viewedMemorialCardIds.ToList();
		if(list.Contains(sMemorialCardId) == false) list.Add(sMemorialCardId);
		mbrDataStore.viewedMemorialCardIds = list.ToArray();
		
		HpLocalDataManager.SaveUserClass(mbrDataStore, c_NAME_SPACE);
	}
	
	public void AddOwnMemorialCards(HpResponseMemorialCard pMemorial)
	{
		List<HpResponseMemorialCard> cards = mbrOwnMemorialCards.ToList();
		cards.Add(pMemorial);

		mbrOwnMemorialCards = cards.ToArray();
	}
	
	#endregion InputParameter
	
	#region call back
	
	private void cbBack()
	{
		// Back is ignored while a page switch is in progress.
		if(thisSwitchList.IsSwitching() == false)
		{
			if(thisSwitchList.GetIndex() == (int)eSCREEN_TYPE.CATEGORY_SELECT)
			{
				// Back from the category page leaves the screen; back from the card list returns
				// to the categories.
				HpUIManager.ReqScreen(s_BACK_SCREEN);
			}
			else if(thisSwitchList.GetIndex() == (int)eSCREEN_TYPE.CARD_LIST)
			{
				thisSwitchList.SwitchScreen((int)eSCREEN_TYPE.CATEGORY_SELECT);
			}
		}
	}
	
	private void cbSetTitle()
	{
		eSCREEN_TYPE type = (eSCREEN_TYPE)thisSwitchList.GetIndex();
		
		if(type == eSCREEN_TYPE.CATEGORY_SELECT)
		{
			mbrTitleHeader.SetTitle("memorial_card/category_list_title");
		}
		else if(type == eSCREEN_TYPE.CARD_LIST)
		{
			mbrTitleHeader.SetTitle("memorial_card/card_list_title");
		}
	}
	
	private void cbLoading()
	{
		//API
		HpRequestGeneric request = new HpRequestGeneric();
		request.user_id = HpDef.GetUserID();
		HpAPIManager.ReqAPI<HpResponseMemorialCards>(HpAPIDef.eAPITYPE.MEMORIAL_CARDS, (pResp) =>
		{
			mbrOwnMemorialCards = pResp.memorialCards;
		  
			mbrMemorialCategoryList = new List<HpMasterMemorialCardCategory>();
			// A category stays listed if it holds an owned card, is always displayed, or has a
			// card that can be unlocked.
			mbrMemorialCategoryList =
				HpMasterManager.GetMasterData<HpMasterMemorialCardCategory>().Values
				.Where(pData => 
				       pData.IsIncludedInGroup(mbrOwnMemorialCards) 
				       || pData.IsDisplayedAlways() 
				       || pData.HasUnlockableMemorial())
				.ToList();
			
			// Each card thumbnail and each category thumbnail adds one pending load.
			mbrLoadReservationNum += mbrMemorialCategoryList.Count + mbrOwnMemorialCards.Length;

			//Texture Load
			for(int i = 0; i < mbrOwnMemorialCards.Length; i++)
			{
				mbrOwnMemorialCards[i].GetMasterMemorialCard().RequestThumbnail(cbReceiveSprite);
			}
			
			for(int i = 0; i < mbrMemorialCategoryList.Count; i++)
			{
				mbrMemorialCategoryList[i].RequestThumbnail(cbReceiveSprite);
			}

			// The background sprite is the last pending load counted.
			mbrLoadReservationNum++;
			HpDef.GetMypageSprite((pSprite) =>
			{
				mbrBackground = pSprite;
				cbReceiveSprite(pSprite);
			});

			//End Load
			if(mbrLoadReservationNum <= 0)
			{
				HpLoadingManager.EndLoading();
			}
		}, request);
	}
	
	private void cbReceiveSprite(Sprite pSprite)
	{
		mbrLoadReservationNum--;
		
		if(mbrLoadReservationNum <= 0)
		{
			HpLoadingManager.EndLoading();
			
			// Data goes to the category screen before SetIndex, so its Initialize finds the lists
			// set.
			HpScreenMemorialCardCategory.SetInputParameter(mbrMemorialCategoryList, mbrOwnMemorialCards);
			
			//単体画面表示用カテゴリ
			//特定画面ではコールバックにもとづいて一画面目を抜かす
			if(s_CATEGORY_ID <= 0)
			{
				//一画面目では初回リストで
				thisSwitchList.SetIndex((int)eSCREEN_TYPE.CATEGORY_SELECT);
			}
			else
			{
				// With a category id given, the card list gets its input and opens directly,
				// skipping the category page.
				HpScreenMemorialCardList.SetInputParameter(s_CATEGORY_ID, mbrOwnMemorialCards);
				thisSwitchList.SetIndex((int)eSCREEN_TYPE.CARD_LIST);
			}
		}
	}
	
	#endregion call back
	
	/// <summary>
	/// Values are the switch list page indexes: 0 is the category page and 1 is the card list.
	/// </summary>
	public enum eSCREEN_TYPE
	{
		CATEGORY_SELECT,
		CARD_LIST
	}
}
