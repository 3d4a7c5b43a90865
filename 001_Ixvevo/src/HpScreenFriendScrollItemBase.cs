/*
 * Base for friend list rows: holds the common text, medal and center-card fields and fills them
 * from a friend's response data. Start calls CheckInitObjects and then the virtual Init, the hook
 * derived rows use to request their data. SetFriendship forwards the friend to SetFriendInfo,
 * which writes level, name, fan count, medals, center card name, level and parameters, and the
 * performance effect text. CreateDateString turns a timestamp into a localized days, hours or
 * minutes ago string.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;

/////////////////////////////////////////////////////////////////////////////////////
// リストの1要素の基本となるスクリプト
/////////////////////////////////////////////////////////////////////////////////////
/**
* @brief
**/
public class HpScreenFriendScrollItemBase : MonoBehaviour {

   // log header
   protected const string c_LOG_HEADER = "[HpScreenFriendScrollItemBase] ";

   /// <summary>
   /// Appended to the effect description when it is cut to fit.
   /// </summary>
   private const string c_OMIT_STRING = "…";


   [SerializeField] protected HpScrollItem parentScrollItem;   //!< スクロールリストの要素
   [SerializeField] protected HpScrollList parentScroll;       //!< スクロールリスト
   [SerializeField] protected HpScrollItem scrollItem;         //!< スクロールリストの基本データ
   [SerializeField] protected HpButtonEX   buttonProfile;      //!< プロフィール確認遷移ボタン

   //-----------------------------
   // 共通情報
   //-----------------------------
   [SerializeField] protected Text     textPlayerLevel;     //!< プレイヤーレベルのテキスト
   [SerializeField] protected Text     textPlayerName;      //!< プレイヤー名のテキスト

   //-----------------------------
   // センターキャラ関連
   //-----------------------------
   [SerializeField] protected Text     textIdleName;		 //!< センターアイドル名のテキスト
   [SerializeField] protected Text     textIdleLevel;		 //!< センターアイドル所持レベルのテキスト
   [SerializeField] protected Text     textIdleTotal;		 //!< センターアイドルパラメータ合計のテキスト
   [SerializeField] protected Text     textIdleVocal;		 //!< センターアイドルviパラメータのテキスト
   [SerializeField] protected Text     textIdleDance;		 //!< センターアイドルダンスパラメータのテキスト
   [SerializeField] protected Text     textIdleVisual;		 //!< センターアイドルビジュアルパラメータのテキスト
   [SerializeField] protected Text     textFanCount;		 //!< センターアイドルのファン数のテキスト

   //-----------------------------
   // パフォーマンス情報
   //-----------------------------
   [SerializeField] protected Text     textCheer;		   //!< センターアイドルのスキルのテキスト

   //-----------------------------
   // メダル情報
   //-----------------------------
   [SerializeField] protected List<Image>        medalImageList = new List<Image>();  //!< メダルアイコンのインデックス別リスト
   [SerializeField] protected List<HpMedalRank>  medalRank      = new List<HpMedalRank>();  //!< メダルの色味のインデックス別リスト

   protected HpFaceIcon mbrFaceIcon;          //!< 顔アイコン

   //------------------------------------------------------------------------
   // 初期設定
   //------------------------------------------------------------------------
   protected virtual void Start() {

      // Init runs after the empty inspector check, so derived rows fill themselves once the object
      // starts.
      CheckInitObjects();

      Init();
   }

   //------------------------------------------------------------------------
   // 初期設定
   //------------------------------------------------------------------------
   protected virtual void Init() {
   }

   //------------------------------------------------------------------------
   // 時刻の文章取得
   //------------------------------------------------------------------------
   protected string CreateDateString( long lLastAt ) {

      // Elapsed time since the given timestamp, passed to TimeSpan as seconds.
      long diffTime = HpDef.GetCurrentClientTime() - lLastAt;
      TimeSpan timeSpan = new TimeSpan( 0, 0, (int)diffTime );

      // Only the largest non-zero unit is shown. For example, 90000 s gives 1 day, 5400 s gives 1
      // hour, 120 s gives 2 minutes, and anything under 60 s gives 0 minutes.
      if ( timeSpan.Days > 0 ) {
         return string.Format( HpLocalizeManager.GetMessage( "common/days_ago" ).message, timeSpan.Days );
      } else if ( timeSpan.Hours > 0 ) {
         return string.Format( HpLocalizeManager.GetMessage( "common/hours_ago" ).message, timeSpan.Hours );
      } else {
         return string.Format( HpLocalizeManager.GetMessage( "common/minutes_ago" ).message, timeSpan.Minutes );
      }
   }

   //------------------------------------------------------------------------
   // インスペクタの設定ミスチェック
   //------------------------------------------------------------------------
   private void CheckInitObjects() {
   }

   //------------------------------------------------------------------------
   // フレンド情報の登録
   //------------------------------------------------------------------------
   public virtual void SetFriendInfo( HpResponseFriendInfo pFriendInfo ) {
      textPlayerLevel.text    = pFriendInfo.level.ToString();
      textPlayerName.text     = pFriendInfo.name;

      // The fan count of the center character, formatted by CreatePeopleNumString.
      textFanCount.text = HpDef.CreatePeopleNumString( pFriendInfo.centerCharacter.fansCount, true );

      {
         var pMasterMedal = HpMasterManager.GetMasterData<HpMasterMedals>();

         // One pass per medal image slot, whatever the number of medals the friend has configured.
         for ( int i = 0; i < medalImageList.Count; ++i ) {
            Image pMedalImage = medalImageList[ i ];

            // A slot is filled only if the friend has a medal at that position with a non-zero id;
            // otherwise it is hidden. A non-zero id with no matching master entry leaves the slot
            // unchanged.
            if ( i < pFriendInfo.configuredMedals.Count() &&
                 pFriendInfo.configuredMedals[ i ].id != 0 ) {

               HpMasterMedals pMedalData = pMasterMedal.Values
                  .FirstOrDefault( ( medal ) => { return (int)medal.keyId == pFriendInfo.configuredMedals[ i ].id; } );

               if ( pMedalData != null ) {
                  // The rank display is enabled with whether the medal is numbered and the count
                  // configured for this slot.
                  medalRank[ i ].Enable( pMedalData.IsNumbered(),
                                         pFriendInfo.configuredMedals[ i ].num );

                  // The callback writes to pMedalImage, a local declared inside the loop, so each
                  // async result lands in its own slot rather than depending on the shared loop
                  // variable i.
                  pMedalData.GetSpriteAsync( sprite => {
                     pMedalImage.sprite   = sprite;
                     pMedalImage.material = null;
                     pMedalImage.gameObject.SetActive( true );
                  } );
               }
            } else {
               pMedalImage.gameObject.SetActive( false );
            }
         }
      }

      var pMasterDataCard = HpMasterManager.GetMasterDataCard();

      // Combines the friend's center card and character into one card object for level and
      // parameter calculations.
      HpUserCard pUserCard = new HpUserCard( pFriendInfo.centerCard,
                                             pFriendInfo.centerCharacter );

      {
         int cardId = pUserCard.cardId;

         // If the card is missing from the master data, the method returns without touching the
         // card texts.
         if ( pMasterDataCard.ContainsKey( cardId ) ) {

            HpMasterCard pMasterCard = pMasterDataCard[ cardId ];

            // カードの情報
            textIdleName.text = pMasterCard.GetFormattedOneLinedName( pUserCard.isChanged );
            int cardLevel = pUserCard.level;
            // Shown as level over maximum level, for example "40/60".
            textIdleLevel.text = string.Format( "{0}/{1}", cardLevel, pUserCard.CalculateMaxLevel() );

            // パラメータ
            {
               int outVisual;
               int outDance;
               int outVocal;

               // Outputs come back in visual, dance, vocal order, and the total is their sum.
               pUserCard.CalculateParam( pUserCard.level, out outVisual, out outDance, out outVocal );

               textIdleTotal.text  = ( outVisual + outDance + outVocal ).ToString();
               textIdleVocal.text  = outVisual.ToString();
               textIdleDance.text  = outDance.ToString();
               textIdleVisual.text = outVocal.ToString();
            }

            // Cards with a special performance use that performance; others use their solo
            // performance.
            HpMasterPerformance pPerformanceData = pUserCard.hasSpPerformance ?
               HpDef.SearchPerformance( pMasterCard.spPerformanceId ) :
               HpDef.SearchPerformance( pMasterCard.soloPerformanceId );

            // 効果名称
            {
               // Only the first effect of the performance is described.
               HpMasterPerformanceEffect pPerformanceEffect = HpDef.FindPerformanceEffect( pPerformanceData.effect1Id );

               if ( pPerformanceEffect != null ) {

                  textCheer.text = pPerformanceEffect.description;
                  // While the text is wider than its rect and longer than one character, each pass
                  // keeps Length-2 characters and adds the ellipsis, so the text is one character
                  // shorter each time: "ABCDEF" becomes "ABCD…", then "ABC…".
                  while ( textCheer.rectTransform.sizeDelta.x < textCheer.preferredWidth && textCheer.text.Length > 1 ) {
                     string str = textCheer.text;
                     textCheer.text = str.Substring( 0, str.Length - c_OMIT_STRING.Length - 1 ) + c_OMIT_STRING;
                  }
               } else {
                  // Cleared when the performance has no matching effect.
                  textCheer.text = string.Empty;
               }
            }
         } else {
            return;
         }
      }
   }

   //------------------------------------------------------------------------
   // フレンドシップ情報の登録
   //------------------------------------------------------------------------
   public virtual void SetFriendship( HpResponseFriendship pFriendship ) {
      // Derived rows call this through base.SetFriendship and pass only the friend part to
      // SetFriendInfo.
      SetFriendInfo( pFriendship.friend );
   }
}
