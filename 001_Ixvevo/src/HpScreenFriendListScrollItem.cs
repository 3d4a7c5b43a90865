/*
 * One row of a friend list tab. The base Start calls Init, which pulls the entry for this row's
 * index from HpScreenFriendList.I. SetData fills the shared fields and shows either the last login
 * or the request time, depending on the tab. It then builds a face icon that opens the friend's
 * profile on tap or a character detail dialog on hold.
 */
using UnityEngine.UI;
using UnityEngine;

/////////////////////////////////////////////////////////////////////////////////////
// リストの1要素分のスクリプト
/////////////////////////////////////////////////////////////////////////////////////
/**
* @brief
**/
public class HpScreenFriendListScrollItem : HpScreenFriendScrollItemBase {

   /// <summary>
   /// The owning tab; its listType selects both the source list and which time text is shown.
   /// </summary>
   public HpScreenFriendListInertItem parentInertListItem;

   public Transform faceIconParent;
   public Text	textLastLogin;
   public Text	textRequested;

   public CanvasGroup fadeGroup1;
   public CanvasGroup fadeGroup2;

   private HpResponseFriendship mbrFriendship;

   /**
   * @brief
   **/
   protected override void Init() {

      // The row's item index selects the entry from the tab's list.
      HpScreenFriendList.I.SetDataToScrollListItem( this, scrollItem.itemIndex );
   }

   /**
   * @brief
   **/
   private void CbOnClickedProfile() {

      // A press the scroll item reports as moved is ignored.
      if ( scrollItem.IsMoved() ) {
         return;
      }

      HpUIAudioPlayer.PlaySe( HpAcbManager.eSE_CUE_ID.UI_PUSH_004,
                              false );   // 許可されている要素の選択

      // Saves the tab's position so returning from the profile restores it.
      HpScreenFriendList.I.CacheCurrentScrollPosition();

      // The profile screen is given the friend's id and FRIEND_LIST as the screen to return to.
      HpScreenProducer.SetInputParam( mbrFriendship.friend.id,
                                      HpDef.eSCREENPATHTYPE.FRIEND_LIST );
      HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.PRODUCER,
                             HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
   }

   /**
   * @brief
   **/
   private void CbOnHeldFaceIcon() {

      if ( scrollItem.IsMoved() ) {
         return;
      }

      HpResponseCharacter character = mbrFriendship.friend.centerCharacter;

      // 表示用のキャラクターデータを作成
      HpUserCharacter userCharacter = new HpUserCharacter( character );

      // The detail dialog is built from the friend's center character, with the action button and
      // detail request turned off, and is given the face icon created in SetData.
      HpIdolDetalDialogState state = new HpIdolDetalDialogState();
      state.userCharacter = userCharacter;
      state.isActionButtonVisiable = false;
      state.doReqDetail = false;

      HpDialogIdolDetail.SetInputParam( mbrFaceIcon,
                                        state,
                                        true );

      HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.DECK_EDIT_CHARA_DETAIL );
   }

   /**
    * @brief
    **/
   public void SetData( HpResponseFriendship pFriendship ) {

      mbrFriendship = pFriendship;
      // The base class fills level, name, medals and center card fields.
      base.SetFriendship( pFriendship );

      // 種類別に各要素を以下で切り替える
      switch ( parentInertListItem.listType ) {

         case HpScreenFriendList.eDISPLAY_MODE.FRIEND: {

            textLastLogin.transform.parent.gameObject.SetActive( true );
            // Friends show time since last login; both request tabs show time since the friendship
            // record was created.
            textLastLogin.text = CreateDateString( pFriendship.friend.lastLoginedAt );

            textRequested.transform.parent.gameObject.SetActive( false );

            break;
         }

         case HpScreenFriendList.eDISPLAY_MODE.REQUESTING:
         case HpScreenFriendList.eDISPLAY_MODE.REQUESTED: {

            textLastLogin.transform.parent.gameObject.SetActive( false );

            textRequested.transform.parent.gameObject.SetActive( true );
            textRequested.text = CreateDateString( pFriendship.createdAt );

            break;
         }
         default:
            break;
      }

      {
         // The profile button is wired before the card check, so it works even when the face icon
         // is not created.
         buttonProfile.OnClickUp( CbOnClickedProfile );
      }

      {
         var pMasterDataCard = HpMasterManager.GetMasterDataCard();

         HpResponseCard  pResponseCard = mbrFriendship.friend.centerCard;
         int             cardId        = pResponseCard.cardId;

         // When the center card is missing from the master data, no face icon is created and the
         // fade alphas are left unchanged.
         if ( !pMasterDataCard.ContainsKey( cardId ) ) {
            return;
         }

         mbrFaceIcon = HpFaceIcon.LoadFaceIconXS( faceIconParent );
         mbrFaceIcon.SetCardData( new HpUserCard( pResponseCard, null ),
                                  false,
                                  false,
                                  null );

         mbrFaceIcon.SetClickUp( CbOnClickedProfile );
         mbrFaceIcon.SetHold( CbOnHeldFaceIcon );

         // Shows the first fade group and hides the second.
         fadeGroup1.alpha = 1.0f;
         fadeGroup2.alpha = 0.0f;
      }
   }
}
