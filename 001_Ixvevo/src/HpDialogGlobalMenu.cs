using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// グローバルメニューダイアログ.
/// Buttons to the main screens and the banner carousel of My Page. A screen change first asks the
/// hook handed over by the menu button: the hook gets the target screen and the move itself, and
/// returning false means it takes charge of the move (e.g. after a save dialog).
/// </summary>
public class HpDialogGlobalMenu : MonoBehaviour
{
	private HpDialog					thisDialog;
	[SerializeField] private HpButtonEX	buttonClose;
	[SerializeField] private HpButtonEX	buttonMyPage;
	[SerializeField] private HpButtonEX	buttonProduce;
	[SerializeField] private HpButtonEX	buttonSaikoLive;
	[SerializeField] private HpButtonEX	buttonOutwork;
	[SerializeField] private HpButtonEX	buttonDeckEdit;
	[SerializeField] private HpButtonEX	buttonIdolList;
	[SerializeField] private HpButtonEX	buttonGasha;
	[SerializeField] private HpButtonEX	buttonShop;
	[SerializeField] private HpButtonEX	buttonMenu;
	/// <summary>
	/// バナーの親.
	/// </summary>
	[SerializeField] private Transform	bannerParent;

	/// <summary>
	/// My Page のバナー情報. Kept across openings; the sprites are loaded by the first dialog that
	/// shows them and kept in the data until My Page sets new data.
	/// </summary>
	private static HpGlobalMenuData s_MENU_DATA = null;
	private static Func<HpDef.eSCREENPATHTYPE, Action, bool> s_ON_BEFORE_CHANGE_SCREEN = null;

	private Func<HpDef.eSCREENPATHTYPE, Action, bool> mbrOnBeforeChangeScreen = null;

	private void Awake()
	{
		thisDialog = GetComponent<HpDialog>();
		// The hook belongs to this opening only; a menu opened without one must not reuse it.
		mbrOnBeforeChangeScreen = s_ON_BEFORE_CHANGE_SCREEN;
		s_ON_BEFORE_CHANGE_SCREEN = null;

		if (s_MENU_DATA != null && s_MENU_DATA.ValidateBannerDataList() && !s_MENU_DATA.ValidateAll())
		{
			HpLoadingManager.SetLoadingProcessOnAwake(CbLoadBannerSprites);
		}
	}

	private void Start()
	{
		buttonClose.OnClickUp(thisDialog.CloseDialog);
		buttonMyPage.OnClickUp(() => ChangeScreen(HpDef.eSCREENPATHTYPE.MY_PAGE));
		buttonProduce.OnClickUp(() => ChangeScreen(HpDef.eSCREENPATHTYPE.PRODUCE_SELECT));
		buttonSaikoLive.OnClickUp(() => ChangeScreen(HpDef.eSCREENPATHTYPE.SAIKO_LIVE_TOP));
		buttonOutwork.OnClickUp(() => ChangeScreen(HpDef.eSCREENPATHTYPE.OUTWORK));
		buttonDeckEdit.OnClickUp(() => ChangeScreen(HpDef.eSCREENPATHTYPE.DECK_EDIT, () =>
		{
			HpScreenDeckEditGroup.SetInputParam(HpScreenDeckEditGroup.eSCREEN_MODE.NONE, HpDef.eSCREENPATHTYPE.MY_PAGE);
		}));
		buttonIdolList.OnClickUp(() => ChangeScreen(HpDef.eSCREENPATHTYPE.IDOL_LIST, () =>
		{
			HpScreenDeckEdit.SetInputParam(HpScreenDeckEdit.eSCREEN_MODE.NORMAL);
			HpScreenIdolListParameter lParam = new HpScreenIdolListParameter();
			lParam.eScreenMode = HpScreenIdolList.eSCREEN_MODE.IDOL_LIST;
			lParam.eBackScreen = HpDef.eSCREENPATHTYPE.MY_PAGE;
			HpScreenIdolList.SetInputParam(lParam);
		}));
		buttonGasha.OnClickUp(() => ChangeScreen(HpDef.eSCREENPATHTYPE.GASHA));
		buttonShop.OnClickUp(() => ChangeScreen(HpDef.eSCREENPATHTYPE.PURCHASE_SHOP));
		buttonMenu.OnClickUp(() => ChangeScreen(HpDef.eSCREENPATHTYPE.MENU));

		if (s_MENU_DATA != null && s_MENU_DATA.ValidateAll() && s_MENU_DATA.GetBannerDataList().Count > 0)
		{
			HpGlobalMenuBanner.LoadGlobalBanner(
				bannerParent,
				s_MENU_DATA.GetBannerDataList(),
				s_MENU_DATA.GetBannerSprites(),
				CbOnBeforeBannerScreen);
		}
	}

	/// <summary>
	/// My Page から渡されるバナー情報を設定.
	/// </summary>
	public static void SetData(HpGlobalMenuData pMenuData)
	{
		s_MENU_DATA = pMenuData;
	}

	/// <summary>
	/// 画面遷移前の処理を設定. Call before ReqDialog; it applies to the next opening only.
	/// </summary>
	public static void SetOnBeforeChangeScreen(Func<HpDef.eSCREENPATHTYPE, Action, bool> pCallback)
	{
		s_ON_BEFORE_CHANGE_SCREEN = pCallback;
	}

	private void ChangeScreen(HpDef.eSCREENPATHTYPE eScreen, Action pPrepare = null)
	{
		Action lMove = () =>
		{
			if (pPrepare != null)
			{
				pPrepare();
			}
			HpUIManager.ReqScreen(eScreen, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
		};

		bool bFire = (mbrOnBeforeChangeScreen == null) || mbrOnBeforeChangeScreen(eScreen, lMove);
		thisDialog.CloseDialog();
		if (bFire)
		{
			lMove();
		}
	}

	/// <summary>
	/// バナーからの画面遷移. The banner asks the same hook, and the menu closes either way.
	/// </summary>
	private bool CbOnBeforeBannerScreen(HpDef.eSCREENPATHTYPE eScreen, Action pMove)
	{
		thisDialog.CloseDialog();
		return (mbrOnBeforeChangeScreen == null) || mbrOnBeforeChangeScreen(eScreen, pMove);
	}

	/// <summary>
	/// バナー画像の読み込み. Sprites released with their screen read as missing again, so they are
	/// reloaded on the next opening.
	/// </summary>
	private void CbLoadBannerSprites()
	{
		List<string> lUrls = s_MENU_DATA.GetBannerDataList().Select(pData => pData.imageUrl).ToList();
		HpSpriteManager.RequestSprites(lUrls, (pSprites) =>
		{
			s_MENU_DATA.SetBannerSprites(pSprites);
			HpLoadingManager.SetProgress(1.0f, 1.0f);
			HpLoadingManager.EndLoading();
		}, HpSpriteManager.GetCurrentScreenName(), string.Empty, true);
	}
}
