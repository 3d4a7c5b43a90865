/*
 * Shows one row of a unit list as a strip of face icons, one per card in the deck that the unit
 * information returns for this scroll item's index. Start builds the icons once under the parent
 * grid and keeps them in card order. UpdateItemData later refreshes those same icons by position
 * instead of creating new ones. Both paths set each icon's card and condition icon through
 * UpdateFaceIcon, and clicking an icon opens the character detail dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class HpUnitInformationListItem : MonoBehaviour {
    #region 定数
    // アイコンの大きさ
    private const float c_FACEICON_SCALE = 0.46f;
    #endregion

    #region メンバ変数
    // ユニット情報
    [SerializeField]
    HpUnitInformation unitInformation;

    [SerializeField]
    HpScrollItem thisItem;

    // 親になるグリッド
    [SerializeField]
    Transform parentGrid;

    // フェイスアイコンのリスト
    List<HpFaceIcon> mbrFaceIconList = new List<HpFaceIcon>();
    #endregion

    #region Unity
    void Start() {
        // 初期化処理
        Initialize();
    }
    #endregion

    #region メソッド
    /// <summary>
    /// 更新処理
    /// </summary>
    /// <param name="pDeck">HPユーザデッキ</param>
    public void UpdateItemData( HpUserDeck pDeck ) {

        HpUserCard[] cards = pDeck.GetCards();
        // Icons are reused by position, so the deck must have no more cards than Initialize built
        // icons for, and this must run only after Start.
        for( int index = 0; index < cards.Length; ++index ) {
            HpUserCard card = cards[ index ];

            UpdateFaceIcon( mbrFaceIconList[ index ], card );
        }
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    void Initialize() {
        // ユニットに渡しているデッキを取得する
        HpUserDeck userDeck = unitInformation.GetUserDeck( thisItem.itemIndex );
        HpUserCard[] cards = userDeck.GetCards();

        // ユニットが持つカードのアイコンを作成する
        for( int index = 0; index < cards.Length; ++index ) {
            HpUserCard card = cards[ index ];

            // フェイスアイコン作成
            HpFaceIcon pFaceIcon = HpFaceIcon.LoadFaceIconM( parentGrid );
            pFaceIcon.SetCardData( card, false, false, null );
            pFaceIcon.SetKizunaButtonActive( false );
            pFaceIcon.SetScale( c_FACEICON_SCALE );
            pFaceIcon.ShowConditionIdon();
            // pFaceIcon is declared inside the loop, so each closure captures its own icon rather
            // than the last one.
            pFaceIcon.SetClickUp( () => CbFaceIconClick(pFaceIcon) );
            pFaceIcon.SetClickUpSe( HpAcbManager.eSE_CUE_ID.UI_PUSH_001 );
            pFaceIcon.SetClickUpSoundON( true );

            // リストに積む
            mbrFaceIconList.Add( pFaceIcon );

            // The card was already set above; this call also hides the limit-break icon and sets
            // the condition icon.
            UpdateFaceIcon( pFaceIcon, card );
        }
    }

    /// <summary>
    /// フェイスアイコンをクリックした時の処理
    /// </summary>
    /// <param name="pFaceIcon">フェイスアイコン</param>
    void CbFaceIconClick( HpFaceIcon pFaceIcon ) {
        // 詳細画面遷移
        HpIdolDetalDialogState dialogState = new HpIdolDetalDialogState();
        dialogState.isSaikoLiveConditionVisiable = true;

        bool isInputDeckList = true;
        // The icon and dialog state are handed over before the dialog request below.
        HpDialogIdolDetail.SetInputParam( pFaceIcon, dialogState, isInputDeckList );

        HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.DECK_EDIT_CHARA_DETAIL, null, true );
    }

    /// <summary>
    /// フェイスアイコンの更新処理
    /// </summary>
    /// <param name="pFaceIcon">更新対象のフェイスアイコン</param>
    /// <param name="pUserCard">HPユーザカード</param>
    void UpdateFaceIcon( HpFaceIcon pFaceIcon, HpUserCard pUserCard ) {

        // カードセット処理
        pFaceIcon.SetCardData( pUserCard, false, false, null );

        pFaceIcon.SetLimitBreakIconActive( false );

        // カードの表示状態を変更
        HpMasterCard masterCard = pUserCard.GetMasterCard();
        // With no master card, the condition icon keeps whatever it showed before and is not reset
        // to NONE.
        if( masterCard == null ) {
            // マスターカードがない場合は何もしない
            return;
        }

        // Stays NONE unless bDoShowCondition is true, in which case it is looked up by the card's
        // character ID.
        HpDef.eSAIKO_LIVE_CONDITION saikoLiveCondition = HpDef.eSAIKO_LIVE_CONDITION.NONE;

        bool isSetSaiko = unitInformation.GetInputParam().bDoShowCondition;
        if( isSetSaiko ) {
            // 最高体調を読み込む
            int characterId = masterCard.characterId;
            saikoLiveCondition = HpAPICacheData.GetSaikoLiveCache().
                                        GetConditionByCharaID( characterId );
        }

        pFaceIcon.SetConditionIcon( saikoLiveCondition );
    }
    #endregion
}
