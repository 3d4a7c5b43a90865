/*
 * Configures the music-select sort dialog on top of HpDialogSortBase. Init registers six filter,
 * four sort and two order buttons, then calls SetEvents. It then seeds the filter, sort and order
 * from the shared HpParamCache values and passes them to InitConditions. CbSaveConditions writes
 * the chosen values back to the same cache fields, so the next dialog opens with them.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HpDialogMusicSelectSort : HpDialogSortBase
{
	protected const string c_LOG_HEADER = "[HpDialogMusicSelectSort] ";

	// フィルター
	[SerializeField]
	private HpButtonEX buttonFilterAllMusic;

	[SerializeField]
	private HpButtonEX buttonFiletrPickUp;

	[SerializeField]
	private HpButtonEX buttonFilterNotYet;

	[SerializeField]
	private HpButtonEX buttonFilterNotScoreS;

	[SerializeField]
	private HpButtonEX buttonFilterNotComboS;

	[SerializeField]
	private HpButtonEX buttonFilterNotClearS;


	// ソート
	[SerializeField]
	private HpButtonEX buttonSortDefault;

	[SerializeField]
	private HpButtonEX buttonSortMusicName;

	[SerializeField]
	private HpButtonEX buttonSortUnitName;

	[SerializeField]
	private HpButtonEX buttonSortHiScore;


	// オーダー
	[SerializeField]
	private HpButtonEX buttonOrderAsc;

	[SerializeField]
	private HpButtonEX buttonOrderDesc;

	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null once the dialog is destroyed.
	/// </summary>
	public static HpDialogMusicSelectSort I = null;
	public void Awake()
	{
		I = this;
	}

	public void OnDestroy()
	{
		I = null;
	}

	private void Start()
	{
		Init();
	}

	// ----------------------------------------------

	// ダイアログ内のイベント登録
	public void Init()
	{
		// 初期化処理
		CheckInitObjects();

		// Every button is registered before SetEvents runs and before the cached conditions are
		// applied.
		AddFilterButton(buttonFilterAllMusic);
		AddFilterButton(buttonFiletrPickUp);
		AddFilterButton(buttonFilterNotYet);
		AddFilterButton(buttonFilterNotScoreS);
		AddFilterButton(buttonFilterNotComboS);
		AddFilterButton(buttonFilterNotClearS);
		
		AddSortButton(buttonSortDefault);
		AddSortButton(buttonSortMusicName);
		AddSortButton(buttonSortUnitName);
		AddSortButton(buttonSortHiScore);
		
		AddOrderButton(buttonOrderAsc);
		AddOrderButton(buttonOrderDesc);
		
		SetEvents();

		// 情報を作成
		mbrFilter = HpParamCache.s_MUSIC_SELECT_FILTER;
		mbrSort = HpParamCache.s_MUSIC_SELECT_SORT;
		mbrOrder = HpParamCache.s_MUSIC_SELECT_ORDER;

		// ボタンテキストのlocalizeを行う.
		InitConditions(mbrFilter, mbrSort, mbrOrder);
	}


	protected override void CbSaveConditions()
	{
		HpParamCache.s_MUSIC_SELECT_FILTER = mbrFilter;
		HpParamCache.s_MUSIC_SELECT_SORT = mbrSort;
		HpParamCache.s_MUSIC_SELECT_ORDER = mbrOrder;
	}

	private void CheckInitObjects()
	{
        base.CheckInitObjects();
	}
}
