/*
 * One recycled row of the mission list. On Start, and again on every index change, it pulls its
 * data from the parent scroll, so SetData overwrites the whole row each time. A row holds the
 * title, an optional song ticker, the details button or clear stamp, and the remaining time for
 * limited missions. It also shows a progress gauge and a reward grid.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class HpMissionScrollItem : MonoBehaviour
{
	public HpMissionScroll					parentScrollList;

	public HpScrollItemFast					scrollItem;

	public HpTicker							songTitleTicker;

	public HpButtonEX						detailsButton;

	public Image							newIconImage;
	public Image							stampImage;
	public Image							gaugeImage;

	public Text								missionTitleText;
	public Text								songTitleText;
	public Text								gaugeText;

	public List<HpMissionGridItem>			gridItems;

	// Nullable
	[Header("Nullable")]
	[Space]
	public Text								timeLimitText;

	HpResponseUserMission					mbrUserMission;

	HpScreenMission.eMISSION_TYPE			mbrMissionType;

    // Use this for initialization
    void Start ()
	{
		// アイテムのインデックスが変更されたときのコールバック
		scrollItem.cb_OnItemIndexChanged += CbOnItemIndexChanged;

		// 詳細ボタンが押されたときのコールバック
		detailsButton.OnClickUp( CbOnClickedDetailsButton );

		// アイテムにデータセット
		parentScrollList.SetDataToItem( this, scrollItem.itemIndex );
	}

	/// <summary>
	/// Unsubscribing keeps the scroll item from calling into a destroyed row.
	/// </summary>
	void OnDestroy()
	{
		// アイテムのインデックスが変更されたときのコールバック
		scrollItem.cb_OnItemIndexChanged -= CbOnItemIndexChanged;
	}

	/// <summary>
	/// アイテムのインデックスが変更されたときのコールバック
	/// </summary>
	public void	CbOnItemIndexChanged( int sItemIndex )
	{
		// データセット
		parentScrollList.SetDataToItem( this, sItemIndex );
	}

	/// <summary>
	/// 詳細ボタンが押されたときのコールバック
	/// </summary>
	void CbOnClickedDetailsButton()
	{
		// The dialog's input is set before the dialog is requested.
		HpDialogMissionInfo.SetInputParam( mbrUserMission );
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.MISSION_INFO );
	}

	/// <summary>
	/// データのセット
	/// </summary>
	public void SetData( HpResponseUserMission pUserMission, HpScreenMission.eMISSION_TYPE eMissionType )
	{
		// ミッション情報
		this.mbrUserMission = pUserMission;
		// Stored so that UpdateNewIcon, also called later by the parent, checks the right mission
		// type.
		this.mbrMissionType = eMissionType;

		// マスターのミッション読み込み
		HpMasterMission pMstMission = HpMasterManager.GetMasterData<HpMasterMission>().Values.First( mstMission => mstMission.keyId == pUserMission.id ); 
		
		// 報酬読み込み
		HpMasterMissionRewardItem[] pMstMissionRewards = HpMasterManager.GetMasterData<HpMasterMissionRewardItem>().Values.Where( mstReward => mstReward.rewardSetId == pMstMission.rewardSetId ).ToArray();
		
		// NEW アイコン更新
		UpdateNewIcon();

		// ミッション説明
		missionTitleText.text = pMstMission.title;

		// 楽曲ミッションのときは楽曲名の表示をする
		if ( true == pUserMission.IsSongMission()
		&&	 null != pUserMission.details
		&&	 0     != pUserMission.details.songId )
		{
			// 楽曲
			HpMasterSong pMstSong = HpMasterManager.GetMasterData<HpMasterSong>().Values.First( mstSong => mstSong.keyId == pUserMission.details.songId ); 

			// 曲情報
			songTitleText.text = pMstSong.title;

			// リサイズ
			songTitleText.rectTransform.sizeDelta = new Vector2( songTitleText.preferredWidth, songTitleText.rectTransform.sizeDelta.y );

			// Tickerを動かすのかどうか決める
			float sMaskWidth = songTitleTicker.GetComponent<RectTransform>().sizeDelta.x;
			// The ticker moves only when the text, already resized to its preferred width, is
			// wider than the mask; a 300-wide title in a 240 mask moves, a 200-wide one stays
			// still.
			HpTicker.eTickerMode pMode = ( sMaskWidth < songTitleText.preferredWidth ) ? HpTicker.eTickerMode.Moving : HpTicker.eTickerMode.Still;

			// Tickerを動かすのかどうか指定
			songTitleTicker.SetTickerMode( pMode );

			// 曲名Tickerを表示
			songTitleTicker.transform.parent.gameObject.SetActive( true );
		}
		else
		{
			// 曲名Tickerを非表示
			songTitleTicker.transform.parent.gameObject.SetActive( false );
		}
		
		// 詳細ボタン
		detailsButton.gameObject.SetActive( ( false == pUserMission.isCleared ) );
		
		// スタンプ
		stampImage.gameObject.SetActive( pUserMission.isCleared );
		
		// 時間制限
		if ( eMissionType == HpScreenMission.eMISSION_TYPE.LIMITED )
		{
			// timeLimitText may be left unset, so rows without a time field skip this.
			if ( null != timeLimitText )
			{
				timeLimitText.text = HpScreenMission.I.CreateRemainingTimeString( pUserMission.endAt, true );
			}
		}
		
		// 目標値ゲージ
		gaugeImage.fillAmount = (float)pUserMission.currentCount / (float)pUserMission.maxCount; 
		
		// 現在値 / 最大値
		gaugeText.text = pUserMission.currentCount.ToString() + "/" + pUserMission.maxCount.ToString();

		// 報酬アイテム
		for ( int i = 0; i < gridItems.Count; ++i )
		{
			// データセットはアイテム数までしか行わない
			if ( i < pMstMissionRewards.Length )
			{
				// Rewards fill grids by index; 2 rewards over 3 grids fill grids 0 and 1 and hide
				// grid 2, and rewards beyond the grid count are not shown.
				gridItems[ i ].gameObject.SetActive( true );
				gridItems[ i ].SetData( pMstMissionRewards[ i ].itemId, pMstMissionRewards[ i ].itemType, pMstMissionRewards[ i ].quantity );
			}
			// 報酬数がグリッド数より少ないときは非表示
			else
			{
				gridItems[ i ].gameObject.SetActive( false );
			}
		}
	}

	/// <summary>
	/// NEW アイコン更新
	/// </summary>
	public void UpdateNewIcon()
	{
		// NEW
		newIconImage.gameObject.SetActive( HpScreenMission.I.CheckIsNew( mbrMissionType, scrollItem.itemIndex ) );
	}

}
