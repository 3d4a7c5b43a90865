/*
 * Shows a dialog for unlocking a memorial card by spending a currency item. SetMemorialToRelease
 * and SetMemorialReleaseSucceededCallback store the card and the success callback in static fields
 * before the dialog is created. Start looks up the card's master data by id, then fills in the
 * currency icon, the texts and the before and after counts, and hides the unlock button when the
 * currency is short. Unlock sends RELEASE_MEMORIAL_CARDS; the response updates the local item and
 * point data, and after the close animation the unlocked card is passed to the callback. OnDestroy
 * clears both statics.
 */
#region USING

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#endregion

/// @brief メモリアルカード解放用ダイアログを生成するコンポーネント
public class HpDialogReleaseMemorial : MonoBehaviour
{
    #region VARIABLE

    [SerializeField] [Header( "Core" )] private HpDialog thisDialog;
    [SerializeField] private HpButtonEX closeButton;
    [SerializeField] private HpButtonEX unlockButton;

    [SerializeField] [Header( "Text" )] private Text informationText;
    [SerializeField] private Text currencyText;
    [SerializeField] private Text currencyCurrentText;
    [SerializeField] private Text currencyAfterUseText;
    [SerializeField] private Text currencyShortageText;

    [Header( "Transform" )] [SerializeField] private Transform thumbnailParent;

    [SerializeField] [Header( "GameObject" )] private GameObject imageNumArrowObject;

    /// <summary>
    /// Start and UnlockMemorial read this without a null check, so it must be set before the dialog
    /// starts.
    /// </summary>
    private static HpResponseMemorialCard s_MEMORIAL_CARD = null;
    /// <summary>
    /// Called with no null check when the close animation ends, so it must be set before a
    /// successful unlock.
    /// </summary>
    private static Action<HpResponseMemorialCard> s_MEMORIAL_RELEASE_SUCCEEDED;

    #endregion

    #region MONO_BEHAVIOR

    /// @brief インスタンス作成時に呼ばれる
    private void Start()
    {
        // The master lookup is keyed by the response card's id; all display setup below uses this
        // master record.
        var masterMemorial = HpMasterManager.GetMasterData<HpMasterMemorialCard>()[s_MEMORIAL_CARD.id];

        RegisterButtonAction();

        SetCurrencyIcon( masterMemorial );
        SetInformationText( masterMemorial );
        SetCurrencyText( masterMemorial );
        SetConsumeCurrencyInfo( masterMemorial );
        SetShortageAlert( masterMemorial );
    }

    /// @brief インスタンス破棄時に呼ばれる
    private void OnDestroy()
    {
        s_MEMORIAL_CARD = null;
        s_MEMORIAL_RELEASE_SUCCEEDED = null;
    }

    #endregion

    #region PUBLIC_METHOD

    /// @param memorialCard 解放するメモリアルカード情報
    /// @brief そのインスタンスでパラメータとして扱う 解放するメモリアルカードを設定する
    public static void SetMemorialToRelease( HpResponseMemorialCard pMemrorialCards )
    {
        s_MEMORIAL_CARD = pMemrorialCards;
    }
    
    /// @param callback メモリアルカード解放成功時に呼ばれる関数
    /// @brief そのインスタンスでパラメータとして扱う コールバックを設定する
    public static void SetMemorialReleaseSucceededCallback( Action<HpResponseMemorialCard> pOnSucceeded )
    {
        s_MEMORIAL_RELEASE_SUCCEEDED = pOnSucceeded;
    }
    
    #endregion

    #region PRIVATE_METHOD

    /// @brief ボタンに動作を登録する
    private void RegisterButtonAction()
    {
        this.closeButton.OnClickUp( this.thisDialog.CloseDialog );
        this.unlockButton.OnClickUp( UnlockMemorial );
    }
    
    /// @param memorial メモリアルカードのマスターデータ
    /// @brief 消費対象のアイテムのアイコンを設定する
    private void SetCurrencyIcon( HpMasterMemorialCard pMaster )
    {
        // Passes no completion callback, so the icon loads without involving the loading manager.
        HpItemThumbnail.Load( this.thumbnailParent,pMaster.currencyId,pMaster.currencyType,null );
    }

    /// @param memorial メモリアルカードのマスターデータ
    /// @brief 通知文を設定する
    private void SetInformationText( HpMasterMemorialCard pMaster )
    {
        var message = HpLocalizeManager.GetMessage( "memorial/confirm_release_memorial" ).message;
        var currencyName = HpDef.GetItemName( pMaster.currencyId, pMaster.currencyType, false, true );
        // The format receives the currency name and the required quantity as arguments 0 and 1.
        this.informationText.text = string.Format( message, currencyName,pMaster.requiredQuantity );
    }

    /// @param memorial メモリアルカードのマスターデータ
    /// @brief 消費対象のアイテム名を設定する
    private void SetCurrencyText( HpMasterMemorialCard pMaster )
    {
        this.currencyText.text = HpDef.GetItemName( pMaster.currencyId,pMaster.currencyType,false,true );
    }

    /// @param memorial メモリアルカードのマスターデータ
    /// @brief 消費アイテムの情報を設定する
    private void SetConsumeCurrencyInfo( HpMasterMemorialCard pMaster )
    {
        // When currency is short, the arrow and the after-use count are hidden, so a negative
        // remainder is never shown.
        int possessionNum = HpDef.GetPossessionItemNum( pMaster.currencyId, pMaster.currencyType );
        var isShortage = IsCurrencyShortage( pMaster );

        this.currencyCurrentText.text = possessionNum.ToString();
        this.currencyAfterUseText.text = ( possessionNum - pMaster.requiredQuantity ).ToString();

        this.imageNumArrowObject.SetActive( !isShortage );
        this.currencyAfterUseText.gameObject.SetActive( !isShortage );
    }

    /// @param memorial メモリアルカードのマスターデータ
    /// @brief 消費通貨が不足している際の注意文を設定、解放ボタンを非アクティブにする
    private void SetShortageAlert( HpMasterMemorialCard pMaster )
    {
        // When short, the unlock button is hidden, which means UnlockMemorial cannot be reached
        // from this dialog.
        if ( IsCurrencyShortage( pMaster ) )
        {
            this.unlockButton.gameObject.SetActive( false );
            this.currencyShortageText.gameObject.SetActive( true );

            var message = HpLocalizeManager.GetMessage( "memorial/not_enough_currency" ).message;
            var currencyName = HpDef.GetItemName( pMaster.currencyId,pMaster.currencyType,false,true );
            this.currencyShortageText.text = string.Format( message, currencyName );
        }
    }

    /// @brief メモリアルカードの解放リクエストをサーバーに送る
    private void UnlockMemorial()
    {
        // Only the card id is sent; the server applies the currency cost itself.
        var request = new HpRequestReleaseMemorialCard
        {
            memorialCardId = s_MEMORIAL_CARD.id
        };

        HpLoadingManager.ShowLoading( HpLoadingManager.eLOADTYPE.DIALOG );
        HpAPIManager.ReqAPI<HpResponseReleaseMemorialCard>
        (
            HpAPIDef.eAPITYPE.RELEASE_MEMORIAL_CARDS,
            this.OnReleaseMemorial,
            request
        );
    }

    /// @param response メモリアルカードの解放リクエストに対するレスポンス
    /// @brief リクエストに成功した際にイベント登録したデリゲートにカードのレスポンスを渡す
    private void OnReleaseMemorial( HpResponseReleaseMemorialCard response )
    {
        HpLoadingManager.HideLoading( HpLoadingManager.eLOADTYPE.DIALOG );

        // アイテムリスト更新
        HpResponseItemSub updateItem = response.user.item;
        // An item id of 0 is treated as no item change, and the local inventory is left alone.
        if( updateItem.id != 0 )
        {
            HpUserData.GetUserItems().SetItemQuantity( updateItem.id, updateItem.itemId, updateItem.quantity, updateItem.endAt, true );
        }

        // ポイント更新
        HpResponsePoint point = response.user.point;
        // A point id of 0 is treated as no point change.
        if( point.pointId != 0 )
        {
            this.UpdateUserPoint( point );
        }

        //解放したメモリアルカードの情報
        HpResponseUserMemorialCard memorial = response.user.memorialCard;
        // Only the id and comments are copied into the object passed to the callback.
        var unlockCard = new HpResponseMemorialCard
        {
            id = memorial.memorialCardId,
            comments = memorial.comments
        };
        
        // The callback is deferred until the close animation ends; it reads the static field at
        // that moment.
        this.thisDialog.SetOnPopDownEnd( () =>
        {
            s_MEMORIAL_RELEASE_SUCCEEDED( unlockCard );
        } );
        this.thisDialog.CloseDialog();
    }

    /// @param memorial メモリアルカードのマスターデータ
    /// @return 消費する通貨の数が不足しているならtrue、していないならfalse
    /// @brief 所持している消費通貨の個数が不足しているかを判断する
    private bool IsCurrencyShortage( HpMasterMemorialCard pMaster )
    {
        int possessionNum = HpDef.GetPossessionItemNum( pMaster.currencyId, pMaster.currencyType );
        // For example, 3 held against 5 required gives -2 and returns true; 5 held against 5
        // required gives 0 and returns false.
        return possessionNum - pMaster.requiredQuantity < 0;
    }

    /// @param pointData 更新するポイント情報
    /// @brief ポイント情報を受け取って、ユーザー共通情報のポイントを更新する
    private void UpdateUserPoint( HpResponsePoint pPoint )
    {
        // SetPoints takes a points collection, so the single point is wrapped in a one-element
        // list.
        var temporary = new HpResponsePoints
        {
            points = new List<HpResponsePoint>
            {
                new HpResponsePoint( pPoint.pointId, pPoint.quantity )
            }
        };

        var common = HpUserData.GetUserDataCommon();
        common.SetPoints( temporary );
    }

    /// @brief NULLチェックを行う
    private void NullCheck()
    {
    }

    #endregion
}
