/*
 * A friend-list sort dialog that registers its five sort buttons and two order buttons with
 * HpDialogSortBase. It then starts from the sort and order last stored in HpParamCache.
 * CbSaveConditions writes the current choice back to the same cache fields.
 */
using UnityEngine;


/// <summary>
/// ユースケース：「マルチ：知人リスト（ソート）」
/// </summary>
public class HpDialogFriendListSort : HpDialogSortBase
{
	protected const string c_LOG_HEADER = "[HpDialogFriendListSort] ";

	// ***
	// UI
	// ***
	[SerializeField]
	private HpButtonEX buttonSortTotal;
	[SerializeField]
	private HpButtonEX buttonSortPLv;
	[SerializeField]
	private HpButtonEX buttonSortRariry;
	[SerializeField]
	private HpButtonEX buttonSortIdleLevel;
	[SerializeField]
	private HpButtonEX buttonSortLastLogin;

	[SerializeField]
	private HpButtonEX	buttonOrderAsc;
	[SerializeField]
	private HpButtonEX	buttonOrderDesc;


	// ***
	// Singleton
	// ***
	public static HpDialogFriendListSort I = null;
	public void Awake()
	{
		I = this;
	}
	public void OnDestroy()
	{
		I = null;
	}

	
	/// <summary>
	/// 開始時
	/// </summary>
	private void Start()
	{
		Init ();
	}


	/// <summary>
	/// 毎フレーム
	/// </summary>
	public void Update ()
	{
	}

	public void Init ()
	{
		CheckInitObjects();

		// ***
		// ソート条件テーブルを作成
		// ***
		AddSortButton( buttonSortTotal );
		AddSortButton( buttonSortPLv );
		AddSortButton( buttonSortRariry );
		AddSortButton( buttonSortIdleLevel );
		AddSortButton( buttonSortLastLogin );

		AddOrderButton( buttonOrderAsc );
		AddOrderButton( buttonOrderDesc );

		SetEvents();
		// The cache is read after the buttons and events are set up, and both values go to
		// InitConditions, which restores the previous choice when the dialog reopens.
		mbrSort				= HpParamCache.s_FRIEND_LIST_SORT;
		mbrOrder			= HpParamCache.s_FRIEND_LIST_ORDER;
		// 0：ソート名、
		InitConditions( 0, mbrSort, mbrOrder );
	}

	protected override void CbSaveConditions ()
	{
		HpParamCache.s_FRIEND_LIST_SORT		= mbrSort;
		HpParamCache.s_FRIEND_LIST_ORDER	= mbrOrder;
	}

	private void CheckInitObjects()
	{
		base.CheckInitObjects();
	}

}
