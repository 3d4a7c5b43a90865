/*
 * Draws one row of the live list. Initialize stores the owner's three callbacks and draws the
 * row's current index. Start subscribes the button click and the scroll item's index-change event.
 * On an index change, the row resolves the live, then its song, sets the texts, resets the ticker,
 * requests the jacket asynchronously and redraws the checkbox. A click reports the index to the
 * owner and then redraws the checkbox.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class HpCommonLiveDataListItemParam
{
	public Func<int, HpMasterLive>	pGetMasterLive;
	public Func<int, bool>			pGetSelectionState;
	public Action<int>				pOnClicked;

	public HpCommonLiveDataListItemParam( Func<int, HpMasterLive> pGetMasterLive, Func<int, bool> pGetSelectionState, Action<int> pOnClicked )
	{
		this.pGetMasterLive		= pGetMasterLive;
		this.pGetSelectionState	= pGetSelectionState;
		this.pOnClicked			= pOnClicked;
	}
}

public class HpCommonLiveDataListItem : MonoBehaviour
{
	[SerializeField]
	private HpScrollItemFast	scrollItem;
	[SerializeField]
	private HpButtonEX			buttonSelect;
	[SerializeField]
	private HpTicker			tickerSongName;
	[SerializeField]
	private Text				textSongName;
	[SerializeField]
	private Text				textArtistName;
	[SerializeField]
	private Image				imageLiveJacket;
	[SerializeField]
	private Image				imageCheck;

	private RectTransform					mbrSongNameTransform;
	private Func<int, HpMasterLive>			mbrGetMasterLive;
	private Func<int, bool>					mbrGetSelectionState;
	private Action<int>						mbrOnClicked;
	private HpMasterLive					mbrCurrentLive;
	
	private void Start()
	{
		// Both handlers use the callbacks set in Initialize. The index-change subscription is
		// removed in OnDestroy.
		buttonSelect.OnClickUp( CbButtonClicked );
		scrollItem.cb_OnItemIndexChanged += CbOnIndexChanged;
	}

	private void OnDestroy()
	{
		scrollItem.cb_OnItemIndexChanged -= CbOnIndexChanged;
	}

	private void CbButtonClicked()
	{
		// The owner toggles the selection first, so the checkbox redraw below reads the new state.
		mbrOnClicked( scrollItem.itemIndex );
		RefreshCheckBoxUI();
	}

	private void CbOnIndexChanged( int sIndex )
	{
		HpMasterDataService pMasterDataService	= HpServiceLocator.GetOrCreateInstance().pMasterDataService;
		mbrCurrentLive							= mbrGetMasterLive( sIndex );
		HpMasterSong pMasterSong				= pMasterDataService.GetMasterDataSingle<HpMasterSong>( mbrCurrentLive.songId );

		textSongName.text = pMasterSong.title;
		// Moves the song name back to its origin, so a recycled row does not keep an earlier
		// ticker scroll offset.
		mbrSongNameTransform.anchoredPosition = Vector2.zero;
		textArtistName.text = pMasterSong.artist;

		tickerSongName.SetTickerMode( HpTicker.eTickerMode.Auto, false );

		// keyId is captured so the jacket callback can check that the row still shows the same
		// live. If the row was recycled or destroyed before loading finished, the sprite is
		// dropped. this != null uses Unity's destroyed-object check.
		long lLiveId  = mbrCurrentLive.keyId;
		pMasterSong.GetSpriteJacket( pThumb => {
			if( this != null && this.gameObject != null && lLiveId == mbrCurrentLive.keyId )	// まれに、ライブ再生終盤に解放された直後に読み込みが終わったライブのジャケット。
			{																					// 環境によって起きてしまうので、これはUnityか端末ローカルのキャッシュ状態に依る。
																								// ここでは、確実に解放された状態であることを検知してエラーを防ぐ。
				                                                                                // ２回目の遷移でライブデータの見方が変わってた問題も対応。
				imageLiveJacket.sprite = pThumb;
			}
		} );

		RefreshCheckBoxUI();
	}

	public void Initialize( HpCommonLiveDataListItemParam pParam )
	{
		mbrSongNameTransform	= textSongName.GetComponent<RectTransform>();
		mbrGetMasterLive		= pParam.pGetMasterLive;
		mbrGetSelectionState	= pParam.pGetSelectionState;
		mbrOnClicked			= pParam.pOnClicked;

		// Draws the row at once for the index it already holds.
		CbOnIndexChanged( scrollItem.itemIndex );
	}

	public void RefreshCheckBoxUI()
	{
		// The checkbox shows exactly when the owner reports this index as selected.
		imageCheck.enabled = mbrGetSelectionState( scrollItem.itemIndex );
	}
}
