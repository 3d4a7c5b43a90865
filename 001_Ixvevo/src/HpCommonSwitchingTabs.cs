/*
 * Builds a row of tabs from a prefab. Initialize clones the template button once per label, and
 * each clone's click reports its own index. A tab click changes the selection only when it differs
 * from the current one; then the caller's callback fires and every button is restyled. RefreshUI
 * chooses each button's sprite from its position and state, and its text and outline colors from
 * its state. Null arrays in the parameters keep the serialized defaults.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/* 初回パラメーター */
[Serializable]
public class HpCommonSwitchingTabsParam
{
	public RectTransform	pParent;
	public string[]			pButtonTexts;
	public Action<int>		pOnTabChanged;

	public Sprite[]			pTabSprites;
	public Color[]			pTextColors;
	public Color[]			pOutlineColors;

	/// <summary>
	/// If not set, this stays 0, so the first tab starts selected.
	/// </summary>
	public int				sInitialTabIndex;

	public HpCommonSwitchingTabsParam( RectTransform pParent, string[] pButtonTexts, Action<int> pOnTabChanged )
	{
		this.pParent		= pParent;
		this.pButtonTexts	= pButtonTexts;
		this.pOnTabChanged	= pOnTabChanged;
	}
}

/* 切り替えボタン全体 */
public class HpCommonSwitchingTabs : MonoBehaviour
{
	private			  Action<int>					mbrOnTabChanged;
	private			  int							mbrCurrentSelection;
	private			  HpCommonSwitchingTabButton[]	mbrButtons;

	private const string c_PREFAB_PATH = "Prefab/CommonSwitchingTabs";
	
	[SerializeField]
	private HpCommonSwitchingTabButton	buttonOrigin;		// 選択肢の元ボタン
	[SerializeField]
	private Sprite[]					tabSprites;			// 左端、左真中、右真中、右端の画像。左【非選択時、選択時】、右【非選択時、選択時】
	[SerializeField]
	private Color[]						textColors;			// テキストカラー。非選択時、選択時
	[SerializeField]
	private Color[]						outlineColors;		// テキスト下地の縁取りカラー。非選択時、選択時

	private void OnButtonClicked( int sIndex )
	{
		// Clicking the tab that is already selected does nothing and does not invoke the callback.
		if( mbrCurrentSelection == sIndex ) return;

		mbrCurrentSelection = sIndex;
		// The callback runs before the restyle, and it must not be null.
		mbrOnTabChanged( mbrCurrentSelection );
		RefreshUI();
	}

	/* 生成 */
	static public HpCommonSwitchingTabs CreateAndInitializeTabs( HpCommonSwitchingTabsParam pParam )
	{
		var pPrefab                 = HpResourceManager.LoadResource<GameObject>( c_PREFAB_PATH );
		var pNewGameObject			= (GameObject) Instantiate( pPrefab );
		var pToReturn				= pNewGameObject.GetComponent<HpCommonSwitchingTabs>();
		pToReturn.Initialize( pParam );

		return pToReturn;
	}

	/* 生成 */
	public void Initialize( HpCommonSwitchingTabsParam pParam )
	{
		mbrCurrentSelection		= pParam.sInitialTabIndex;
		mbrOnTabChanged			= pParam.pOnTabChanged;
		if( pParam.pTabSprites != null )	tabSprites = pParam.pTabSprites;
		if( pParam.pTextColors != null )	textColors = pParam.pTextColors;
		if( pParam.pOutlineColors != null )	outlineColors = pParam.pOutlineColors;

		var pThisTransform	= GetComponent<RectTransform>();
		pThisTransform.SetParent( pParam.pParent, false );

		mbrButtons				= new HpCommonSwitchingTabButton[pParam.pButtonTexts.Length];
		for( int buf = 0; buf < mbrButtons.Length; ++buf )
		{
			mbrButtons[buf] = Instantiate( buttonOrigin.gameObject ).GetComponent<HpCommonSwitchingTabButton>();
			// Copies the loop variable each iteration, so each lambda captures its own index
			// rather than the final one.
			var sButtonIndex	= buf;
			var pButtonParam	= new HpCommonSwitchingTabButtonParam( pThisTransform, pParam.pButtonTexts[buf], () => { OnButtonClicked( sButtonIndex ); } );
			mbrButtons[buf].Initialize( pButtonParam );
		}

		// Hides the template, leaving only the clones visible.
		buttonOrigin.gameObject.SetActive( false );

		RefreshUI();
	}

	/* 選択を切り替えた時のUI更新 */
	private void RefreshUI()
	{
		for( int buf = 0; buf < mbrButtons.Length; ++buf )
		{
			// The first and last tabs use sprites 0/1, with the last one flipped. Middle tabs use
			// 2/3, plus 1 when selected. With three tabs and selection 1, the sprites are 0, 3,
			// then 0 flipped. A single tab counts as both ends and is flipped.
			bool bIsRightEnd		= buf == mbrButtons.Length - 1;
			bool bIsLeftSide		= buf == 0 || bIsRightEnd;
			int sLeftRightType		= bIsLeftSide ? 0 : 1;
			int sUnselectedSelected	= buf == mbrCurrentSelection ? 1 : 0;

			// tabSprites needs at least four entries, and textColors and outlineColors need at
			// least two each.
			mbrButtons[buf].SetUI( tabSprites [sLeftRightType * 2 + sUnselectedSelected],
									 bIsRightEnd,
									 textColors   [                     sUnselectedSelected],
									 outlineColors[                     sUnselectedSelected] );
		}
	}
}
