/*
 * One tab of the friend list screen. On Start it asks HpScreenFriendList.I for its data. SetData
 * either builds the scroll list with one row per friendship or shows the empty-state object.
 */
using System.Collections.Generic;
using UnityEngine;

/////////////////////////////////////////////////////////////////////////////////////
// インデックス別データ管理
/////////////////////////////////////////////////////////////////////////////////////
/**
* @brief
**/
public class HpScreenFriendListInertItem : MonoBehaviour {

   /// <summary>
   /// Decides which of the screen's three lists this tab receives and which per-tab slot it uses.
   /// </summary>
   public HpScreenFriendList.eDISPLAY_MODE			listType;				//!< リストの種類
   public HpSwitchListItem							switchListItem;			//!< リストのスイッチ
   public HpScrollList								scrollList;				//!< スクロールのリスト
   public GameObject								objActive;				//!< リストが表示されているオブジェクト
   public GameObject								objNonActive;			//!< リストが表示されていないオブジェクト
   private List<HpResponseFriendship>				mbrFriendList;			//!< フレンドリスト


   /**
   * @brief
   **/
   private void Start() {

      HpScreenFriendList.I.SetDataToInertListItem( this );
   }

   /**
   * @brief
   **/
   public void SetData( List<HpResponseFriendship> pFriendList ) {

      mbrFriendList = pFriendList;

      if ( mbrFriendList.Count > 0 ) {

         // One row per entry, built with Create(0); each row then pulls its own entry by index.
         scrollList.itemNumPerGroup = mbrFriendList.Count;
         scrollList.Create( 0 );

         objActive.SetActive( true );
         objNonActive.SetActive( false );

      } else {

         objActive.SetActive( false );
         objNonActive.SetActive( true );
      }
   }
}
