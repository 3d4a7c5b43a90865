using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/////////////////////////////////////////////////////////////////////////////////////
// フレンド一覧
/////////////////////////////////////////////////////////////////////////////////////
/**
* @brief
**/
public class HpScreenFriendList : MonoBehaviour {
   /// <summary>
   /// Values double as indices into the three-slot arrays, the toggle button list and
   /// s_scrollPositions, so their order must match those.
   /// </summary>
   public enum eDISPLAY_MODE {
      FRIEND,     // フレンド一覧
      REQUESTING, // リクエスト中
      REQUESTED,  // 承認待ち
   }

   /// <summary>
   /// Set in Awake; the tab and row components call into the screen through it from their own
   /// Start.
   /// </summary>
   public static HpScreenFriendList I = null;

   public HpSwitchList     switchList;               //==>アサイン  リストの切り替え処理
   public Transform        headerParent;             //==>アサイン  ヘッダーの呼び出し先
   /// <summary>
   /// Button i selects the tab whose eDISPLAY_MODE value is i.
   /// </summary>
   public List<HpButtonEX> buttonListToggle = new List<HpButtonEX>();  //==>アサイン  リストの種別選択ボタン
   public HpButtonEX       buttonSearchByID;

   public Text             friendCountText;
   public Text             acceptCountText;

   private List<HpResponseFriendship>  mbrFriendList  = new List<HpResponseFriendship>();     //!< フレンドリスト
   private List<HpResponseFriendship>  mbrRequestList = new List<HpResponseFriendship>();     //!< リクエスト中リスト
   private List<HpResponseFriendship>  mbrAcceptList  = new List<HpResponseFriendship>();     //!< 承認待ちリスト

   /// <summary>
   /// Filled by SetDataToInertListItem as each tab object starts; CacheCurrentScrollPosition reads
   /// the slot of the current tab.
   /// </summary>
   private HpScrollList[]  mbrScrollLists  = new HpScrollList[ 3 ];     //!< スクロールリストのインデックス別インスタンス
   /// <summary>
   /// False means the tab still needs its saved scroll position applied; the first filled row sets
   /// it to true.
   /// </summary>
   private bool[]          mbrIsListCreated = new bool[ 3 ];            //!< スクロールリストの生成確認のインデックス別インスタンス

   //----------------------------
   // シーン破棄後も残す引数
   //----------------------------
   private static HpDef.eSCREENPATHTYPE   s_screenToBack = HpDef.eSCREENPATHTYPE.MY_PAGE;    //!< 遷移先
   private static int s_listIndex = (int)eDISPLAY_MODE.FRIEND;                                //!< 表示しているリスト種類
   /// <summary>
   /// Normalized vertical ScrollRect positions per tab, where 1 is the top.
   /// </summary>
   private static float[] s_scrollPositions = new float[] { 1f, 1f, 1f };                     //!< 前回参照した位置


   //////////////////////////////////////////////API//////////////////////////////////////////////

   /**
    * @brief 遷移前に引数の指定
    **/
   public static void SetInputParameter( HpDef.eSCREENPATHTYPE pScreenToBack ) {

      // Called before requesting this screen so the back button returns to the given screen.
      s_screenToBack = pScreenToBack;
   }
   /**
    * @brief 初期値にリセット
    **/
   public static void ResetParameter() {

      // Resets the return screen to MENU, which differs from the initial MY_PAGE, and returns to
      // the friends tab at the top.
      s_screenToBack = HpDef.eSCREENPATHTYPE.MENU;
      s_listIndex = 0;
      s_scrollPositions = new float[] { 1f, 1f, 1f };                     //!< 前回参照した位置
   }

   /**
    * @brief 生成直後
    **/
   private void Awake() {

      I  = this;

      // Restores the last viewed tab before any list appears.
      switchList.SetIndex( s_listIndex );

      // CbOnLoading runs as this screen's loading step and fills the three lists.
      HpLoadingManager.SetLoadingProcessOnAwake( CbOnLoading );
   }

   /**
    * @brief 初期化
    **/
   private void Start() {

      // ヘッダークリエイト
      HpUIScreenTitle.Load( headerParent, "common/colleague", CbOnClickedBack, HpDef.eSCREEN_TITLE_TYPE.STANDARD );
      HpUIScreenHeader.Load( headerParent, HpDef.eHEADER_TYPE.SAIKO_LIVE );
      HpGlobalMenu.Load( headerParent );

      HpUIAudioPlayer.PlayBgmAfterLoading(
         HpUIAudioPlayer.eBGM_TYPE.BGM,
         gameObject.name,
         HpAcbManager.eBGM_CUE_ID.BGM0005_MYDESK_01,
         true );

      // ボタンの初期設定
      for ( int i = 0; i < buttonListToggle.Count; i++ ) {
         // A copy is taken because the for variable i is one shared variable, and each closure
         // needs its own index.
         var index = i;
         buttonListToggle[ i ].OnClickUp( () => CbOnClickedListToggle( index ) );
         buttonListToggle[ i ].SwitchToggle( i == s_listIndex );
      }

      buttonSearchByID.OnClickUp( CbOnClickedSearchFriend );

      // テキストの初期設定
      {
         var pUserData = HpUserData.GetUserDataCommon();
         var pMasterLevels = HpMasterManager.GetMasterDataLevel();

         // Picks the level master entry whose level equals the user's; its Value supplies the
         // maximum friend count.
         var pLevel = pMasterLevels.FirstOrDefault( ( pUser ) => { return pUser.Value.level == pUserData.level; } ).Value;

         // Shown as current over maximum, for example "12/30".
         friendCountText.text = string.Format( "{0}/{1}", mbrFriendList.Count, pLevel.friendsCountMax );
      }
      {
         int acceptCount = mbrAcceptList.Count;
         if ( acceptCount > 0 ) {
            acceptCountText.text = acceptCount.ToString();
         } else {
            // With no received requests, the badge's parent object is hidden instead of showing 0.
            acceptCountText.transform.parent.gameObject.SetActive( false );
         }
      }
   }

   /**
    * @brief このシーンから離れる時の削除処理
    **/
   private void OnDestroy() {
      // Releases the sprite of every medal master entry, since rows load medal sprites through
      // GetSpriteAsync.
      var pMasters = HpMasterManager.GetMasterData<HpMasterMedals>();
      foreach ( var master in pMasters.Values ) {
         master.UnloadSprite();
      }
   }

   /**
   * @brief ローディング
   **/
   private void CbOnLoading() {

      // APIリクエスト
      HpRequestFriend pRequest = new HpRequestFriend();
      pRequest.user_id = HpDef.GetUserID();

      HpAPIManager.ReqAPI<HpResponseFriend>( HpAPIDef.eAPITYPE.FRIEND_GET,
                           ( pRes ) => {

                              HpResponseFriend response = pRes;

                              // Replaces the initial empty lists with the server's approved, sent
                              // and received friendships.
                              mbrFriendList  = response.approvedFriendships;//フレンド済み
                              mbrRequestList = response.requestingFriendships;//フレンド承認リクエスト送信中
                              mbrAcceptList  = response.requestedFriendships;//リクエスト受領状態

                              // Reports full progress and ends loading.
                              HpLoadingManager.SetProgress( 1.0f, 1.0f );
                              HpLoadingManager.EndLoading();
                           },
                           pRequest );
   }

   /**
   * @brief
   **/
   private void CbOnClickedBack() {

      // コルーチン中は反応させない
      if ( switchList.IsSwitching() ) {
         // Presses during a tab switch are ignored.
         return;
      }

      // Saves the current tab's position so a later visit restores it.
      CacheCurrentScrollPosition();

      // 遷移
      HpUIManager.ReqScreen( s_screenToBack, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
   }

   //////////////////////////////////////////////////////////////////
   // ボタン(リスト切り替え)
   //////////////////////////////////////////////////////////////////
   /**
    * @brief
    **/
   private void CbOnClickedListToggle( int sIndex ) {

      // コルーチン中は反応させない
      if ( switchList.IsSwitching() ) {
         return;
      }

      ChangeList( sIndex );
   }

   /**
   * @brief
   **/
   private void CbOnClickedSearchFriend() {

      HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.FRIEND_SEARCH );
   }


   //////////////////////////////////////////////////////////////////
   // 個別関数
   //////////////////////////////////////////////////////////////////
   /**
    * @brief ボタン切り替え
    **/
   private void ToggleButtons( int sIndex ) {

      for ( int i = 0; i < buttonListToggle.Count; i++ ) {
         buttonListToggle[ i ].SwitchToggle( i == sIndex );
      }
   }

   /**
   * @brief 表示リストの切り替え処理
   **/
   private void ChangeList( int sIndex ) {

      // スクロールの位置を記憶
      CacheCurrentScrollPosition();

      // CacheCurrentScrollPosition above ran while s_listIndex still held the old tab, so the old
      // tab's position is saved before the index changes.
      s_listIndex = sIndex;
      ToggleButtons( sIndex );
      switchList.SwitchScreen( sIndex );
   }

   /**
   * @brief リスト指定用
   **/
   public void SetDataToInertListItem( HpScreenFriendListInertItem pInertListItem ) {

      // The tab's enum value is the slot in the per-tab arrays.
      int index = (int)pInertListItem.listType;

      switch ( pInertListItem.listType ) {

         case eDISPLAY_MODE.FRIEND:

            pInertListItem.SetData( mbrFriendList );
            // A non-empty tab is marked as still needing its scroll position restored; an empty
            // one has no rows to do it, so it is marked done.
            mbrIsListCreated[ index ] = mbrFriendList.Count > 0 ? false : true;
            break;

         case eDISPLAY_MODE.REQUESTING:

            pInertListItem.SetData( mbrRequestList );
            mbrIsListCreated[ index ] = mbrRequestList.Count > 0 ? false : true;
            break;

         case eDISPLAY_MODE.REQUESTED:

            pInertListItem.SetData( mbrAcceptList );
            mbrIsListCreated[ index ] = mbrAcceptList.Count > 0 ? false : true;
            break;

         default:
            break;
      }

      // Stored so CacheCurrentScrollPosition and the first row can reach this tab's ScrollRect.
      mbrScrollLists[ index ] = pInertListItem.scrollList;
   }

   /**
    * @brief 個別データのセット
    **/
   public void SetDataToScrollListItem( HpScreenFriendListScrollItem pScrollListItem, int sScrollListIndex ) {

      int index = (int)pScrollListItem.parentInertListItem.listType;

      switch ( pScrollListItem.parentInertListItem.listType ) {
         case eDISPLAY_MODE.FRIEND:
            // sScrollListIndex is the row's item index and selects the entry in the tab's list.
            pScrollListItem.SetData( mbrFriendList[ sScrollListIndex ] );
            break;
         case eDISPLAY_MODE.REQUESTING:
            pScrollListItem.SetData( mbrRequestList[ sScrollListIndex ] );
            break;
         case eDISPLAY_MODE.REQUESTED:
            pScrollListItem.SetData( mbrAcceptList[ sScrollListIndex ] );
            break;
         default:
            break;
      }

      // Applies the saved position once per tab per visit, on the first row that is filled.
      if ( !mbrIsListCreated[ index ] ) {
         mbrScrollLists[ index ].theScrollRect.verticalNormalizedPosition = s_scrollPositions[ index ];
         mbrIsListCreated[ index ] = true;
      }
   }

   /**
    * @brief 現在のスクロールの位置を取得
    **/
   public void CacheCurrentScrollPosition() {

      // Reads the position of the tab recorded in s_listIndex.
      s_scrollPositions[ s_listIndex ] = mbrScrollLists[ s_listIndex ].theScrollRect.verticalNormalizedPosition;
   }
}
