/*
 * Shows the memorial cards that were just released. Callers set the card ids and an optional close
 * callback through SetInputParameter. Awake registers cbLoading, which resolves each id in master
 * data and requests its reward image. Loading ends once every image callback has counted down.
 * Start sets and saves the my-page new flag, wires the buttons, and builds the scroll list. The
 * list's rows fetch their cards through SetItem on the static I. The close callback is skipped
 * when the caller asked for that and the user left through the memorial card button.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/**
 * @file		: HpDialogReleasedMemorialCards.cs
 * @brief		: 「解放したメモリアカード」ダイアログ
 */
public class HpDialogReleasedMemorialCards : MonoBehaviour
{
	//
	// * 外部設定パラメータ
	//
    static int[] s_MEMORIAL_CARD_IDS;
    /// <summary>
    /// Invoked at pop-down end unless it is suppressed, as described at the SetOnPopDownEnd
    /// handler.
    /// </summary>
    static System.Action s_CB_CLOSE_DIALOG;
    static bool s_IGNORE_CALLBACK_ON_REQ_SCREEN;

	//
	// * メンバ変数 (Inspector更新)
	//
    public HpDialog thisDialog;
	public HpScrollList itemScrollList;
	public HpButtonEX closeButton;
	public HpButtonEX buttonToMemorialCard;
    
	//
	// * プライベートメンバ変数
	//
    HpMasterMemorialCard[] mbrMemorialCards;
    /// <summary>
    /// The number of reward image requests still outstanding; cbReceiveSprite decrements it.
    /// </summary>
    int mbrDownloadCount;
    /// <summary>
    /// Set only when the user leaves through buttonToMemorialCard.
    /// </summary>
    bool mbrReqScreen;
    
	//
	// * 関数
	//
	public static HpDialogReleasedMemorialCards I = null;
	
    void Awake() {
    	I = this;
        HpLoadingManager.SetLoadingProcessOnAwake( cbLoading );
    }
    
    void OnDestroy ( ) {
        // Unloads the reward image that cbLoading requested for each card.
        for( var i = 0; i < mbrMemorialCards.Length; i++) {
			mbrMemorialCards[ i ].UnloadReward();
        }
        s_IGNORE_CALLBACK_ON_REQ_SCREEN = false;
        s_MEMORIAL_CARD_IDS = null;
        s_CB_CLOSE_DIALOG = null;
        I = null;
    }
    
    void Start() {
        ErrorCheck();

		// Sets NEW_MEMORIAL_ACHIEVED in the MYPAGE_NEW_BATCH_FLAGS group, then saves that group.
		HpLocalDataManager.Set( "NEW_MEMORIAL_ACHIEVED", true, "MYPAGE_NEW_BATCH_FLAGS" );
		HpLocalDataManager.Save( "MYPAGE_NEW_BATCH_FLAGS" );

        closeButton.OnClickUp( thisDialog.CloseDialog );
        buttonToMemorialCard.OnClickUp( () => {
            // A single card opens its own category, while several cards open the group screen.
            // Both routes return to SPECIAL_STORY_SELECT.
            if ( mbrMemorialCards.Length == 1 )
            {
                HpScreenMemorialCardGroup.SetInputParameter(
                    mbrMemorialCards[ 0 ].categoryId,
                    HpDef.eSCREENPATHTYPE.SPECIAL_STORY_SELECT );
            }
            else
            {
                HpScreenMemorialCardGroup.SetInputParameter( HpDef.eSCREENPATHTYPE.SPECIAL_STORY_SELECT );
            }
            mbrReqScreen = true;
            HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.MEMORIAL_CARD, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
        });

		// One group holding one row per card, created from index 0.
		itemScrollList.itemNumPerGroup = mbrMemorialCards.Length;
		itemScrollList.Create( 0 );

        thisDialog.SetOnPopDownEnd( () => {
            if ( s_CB_CLOSE_DIALOG == null ) { return; }
            // The callback is skipped only when both the ignore flag and mbrReqScreen are true.
            if ( s_IGNORE_CALLBACK_ON_REQ_SCREEN && mbrReqScreen ) { return; }
            s_CB_CLOSE_DIALOG();
        });
    }
    
    //
    // 外部設定用の関数
    //
    public static void SetInputParameter( int[] pMemorialCardIds, System.Action cbClose = null, bool bIgnoreCloseCallbackOnReqScreen = false )
    {
        s_MEMORIAL_CARD_IDS = pMemorialCardIds;
        s_CB_CLOSE_DIALOG = cbClose;
        s_IGNORE_CALLBACK_ON_REQ_SCREEN = bIgnoreCloseCallbackOnReqScreen;
    }

	//
	// * public
	//
	public void SetItem( HpDialogReleasedMemorialCardItem pItem )
	{
		// The row's itemIndex maps directly to a position in mbrMemorialCards.
		pItem.SetItem( mbrMemorialCards[ pItem.thisItem.itemIndex ] );
	}

	//
	// * private
	//
    private void cbLoading() {

        // The counter is set before any request is made, so callbacks cannot end loading too
        // early.
        mbrDownloadCount = s_MEMORIAL_CARD_IDS.Length;

        var mbrMasterMemorialCards = HpMasterManager.GetMasterData<HpMasterMemorialCard>();
        mbrMemorialCards = new HpMasterMemorialCard[ s_MEMORIAL_CARD_IDS.Length ];
        for ( var i = 0; i < s_MEMORIAL_CARD_IDS.Length; i++ ) {
            var sMemorialCardId = s_MEMORIAL_CARD_IDS[i];
            // Master data is indexed by card id.
            mbrMemorialCards[ i ] = mbrMasterMemorialCards[ sMemorialCardId ];
                       
            mbrMemorialCards[ i ].RequestRewardImage( cbReceiveSprite );
        }
    }
    
    private void cbReceiveSprite( Sprite pSprite ) {
    	mbrDownloadCount--;
    	// Example: with 3 ids, the third callback brings the count to 0 and ends loading.
    	if ( mbrDownloadCount <= 0 ) {
        	HpLoadingManager.EndLoading();
		}
    }
    
    void ErrorCheck() {
    }
}
