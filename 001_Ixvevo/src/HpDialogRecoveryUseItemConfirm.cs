/*
 * Shows a confirmation dialog for spending one recovery item to restore LP or stamina. Callers
 * call SetUseItemId before the dialog is created, which stores the recovery type, the user item
 * and an optional callback in static fields. Awake registers the icon load with the loading
 * manager, and Start wires the buttons and fills the texts from the item's master data and the
 * current user data. The use button sends a USE_ITEM request for one item and closes all dialogs;
 * on success it queues the completion dialog, updates the local inventory and status points, then
 * runs the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
//*********************************************************************************
//! ダイアログ：リカバリー使用アイテム確認画面用クラス.
//*********************************************************************************
public class HpDialogRecoveryUseItemConfirm : MonoBehaviour
{
    //-------------------------------------------------------------------------
    [SerializeField] public HpDialog thisDialog;

    [SerializeField] public Transform itemParent;   //!< アイテムアイコン格納場所.
    [SerializeField] public Text itemNameText;  //!< アイテム名テキスト.
    [SerializeField] public Text itemDescriptionText;   //!< アイテム説明テキスト.
    [SerializeField] public Text confirmUseText;    //!< 決定メッセージテキスト.
    [SerializeField] public Text recoveryTargetName;    //!< 回復対象の名称.
    [SerializeField] public Text currentItemNumText;    //!< 現状の対象アイテム所持数.
    [SerializeField] public Text afterUseItemNumText;   //!< 使用後の対象アイテム所持数.
    [SerializeField] public Text recoveryTargetText;    //!< 回復対象のテキスト.
    [SerializeField] public Text currentRecoveryPointText;  //!< 現状の回復対象のポイント.
    [SerializeField] public Text afterUseRecoveryPointText; //!< 使用後の回復対象のポイント.
    /// <summary>
    /// Bound to CbPressUseButton in Start; closeButton just closes this dialog.
    /// </summary>
    [SerializeField] public HpButtonEX useButton;
    [SerializeField] public HpButtonEX closeButton;
    /// <summary>
    /// Set by UpdateDialogUi in Start and read again in the use-request success handler, so the
    /// dialog must have started before the use button can work.
    /// </summary>
    private HpMasterItems mbrMasterItem;   //!< 使用アイテムのマスター情報.
    //-------------------------------------------------------------------------
    private static HpUserItem s_UserItem;   //!< 使用するアイテム情報.
    /// <summary>
    /// Defaults to LP when SetUseItemId was never called; OnDestroy does not reset it, so the last
    /// type set carries over to the next dialog.
    /// </summary>
    private static HpDef.eRECOVERY_TYPE s_RecoveryType = HpDef.eRECOVERY_TYPE.LP;   //!< 回復方法.
    /// <summary>
    /// Cleared in OnDestroy and again the moment the use button is pressed.
    /// </summary>
    private static Action s_CbUseItem;    //!< アイテム使用後のコールバック.

    /// ------------------------------------------------
    /// @brief 初期化処理.
    /// 
    /// ロードの処理だけ
    /// @date
    /// 2016/12/12:new作成
    /// ------------------------------------------------
    public void Awake()
    {
        // CbLoadItemIcon reads s_UserItem, so SetUseItemId has to be called before the dialog
        // object is instantiated.
        HpLoadingManager.SetLoadingProcessOnAwake(CbLoadItemIcon);//アイコン画像待機

    }

    /// ------------------------------------------------
    /// @brief 破棄時処理.
    /// 
    /// 使用アイテム情報とコールバックを破棄する
    /// @date
    /// 2016/03/28:new 作成
    /// ------------------------------------------------
    public void OnDestroy()
    {
        // Clearing the statics means the next dialog cannot pick up this item or callback unless
        // SetUseItemId is called again.
        s_UserItem = null;
        s_CbUseItem = null;
    }

    /// ------------------------------------------------
    /// @brief 初期化処理.
    /// 
    /// @date
    /// 2016/02/01:new作成
    /// ------------------------------------------------
    private void Start()
    {
        ErrorCheckPublicObject();

        // 使用ボタン押下時.
        useButton.OnClickUp(CbPressUseButton);

        // 閉じるボタン押下時.
        closeButton.OnClickUp(thisDialog.CloseDialog);

        // ダイアログ表示(情報の更新)
        UpdateDialogUi();
    }

    /// ------------------------------------------------
    /// @brief 使用するアイテムIDを設定.
    /// @date
    /// 2016/02/02:new作成
    /// ------------------------------------------------
    public static void SetUseItemId(HpDef.eRECOVERY_TYPE eRecoveryType, HpUserItem pUserItem, Action cbUseItem = null)
    {
        // All three values are overwritten together; omitting cbUseItem clears any earlier
        // callback.
        s_RecoveryType = eRecoveryType;
        s_UserItem = pUserItem;
        s_CbUseItem = cbUseItem;
    }

    /// ------------------------------------------------
    /// @brief ヌルチェック.
    /// @date
    /// 2016/02/09:new作成
    /// ------------------------------------------------
    private void ErrorCheckPublicObject()
    {
    }

    /// ------------------------------------------------
    /// @brief ダイアログ表示(情報の更新)
    /// @date
    /// 2016/02/01:new作成
    /// ------------------------------------------------
    private void UpdateDialogUi()
    {
        // 回復対象の名称.
        var sRecoveryTarget = HpDef.GetRecoveryTargetString(s_RecoveryType);

        // 使用アイテムのマスター情報を取得.
        mbrMasterItem = s_UserItem.GetMasterItems();

        // アイテム名.
        itemNameText.text = mbrMasterItem.name;

        // アイテム説明文.
        itemDescriptionText.text = mbrMasterItem.description;

        // Current LP or stamina comes from the shared user data; the amount to recover depends on
        // the item's master value.
        HpUserDataCommon userData = HpUserData.GetUserDataCommon();
        int sCurrentRecoveryPoint = 0;  //回復対象の現状の値.
        // Despite its name, this holds the amount to be recovered for either type, not only
        // stamina.
        int sCurrentStaminaPoint = 0;   //回復すると決まった値.
        switch( s_RecoveryType )
        {
            case HpDef.eRECOVERY_TYPE.LP:
                sCurrentRecoveryPoint = userData.lp;
                // A master value of 0 means a full refill to the maximum: with lpMax 5, value 0
                // gives 5 and value 2 gives 2.
                sCurrentStaminaPoint = mbrMasterItem.value == 0 ? userData.lpMax : mbrMasterItem.value;
                break;
            case HpDef.eRECOVERY_TYPE.STAMINA:
                sCurrentRecoveryPoint = userData.ap;
                sCurrentStaminaPoint = mbrMasterItem.value == 0 ? userData.apMax : mbrMasterItem.value;
                break;
        }

        // 決定メッセージ.
        var sStringFormat = HpLocalizeManager.GetMessage("common/confirm_recovery_use_item").message;
        // The localized format receives the item name, the target name and the recovery amount as
        // arguments 0, 1 and 2.
        confirmUseText.text = string.Format( sStringFormat, mbrMasterItem.name, sRecoveryTarget, sCurrentStaminaPoint );

        // 回復対象の名称.
        switch( s_RecoveryType )
        {
            case HpDef.eRECOVERY_TYPE.STAMINA:
                recoveryTargetName.text = HpLocalizeManager.GetMessage("common/stamina").message;
                break;
            case HpDef.eRECOVERY_TYPE.LP:
                recoveryTargetName.text = HpLocalizeManager.GetMessage("common/lp").message;
                break;
        }

        // 現状のアイテム数.
        currentItemNumText.text = s_UserItem.GetQuantity().ToString();
        // 使用後のアイテム数.
        afterUseItemNumText.text = (s_UserItem.GetQuantity() - 1).ToString();
        // 現状の回復対象の数.
        currentRecoveryPointText.text = sCurrentRecoveryPoint.ToString();
        // 使用後の回復対象の値.
        afterUseRecoveryPointText.text = (sCurrentRecoveryPoint + sCurrentStaminaPoint).ToString();
    }

    /// ------------------------------------------------
    /// @brief 使用ボタン押下時.
    /// @date
    /// 2016/02/02:new作成
    /// ------------------------------------------------
    private void CbPressUseButton()
    {
        // ローディングを表示.
        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);

        // 使用アイテムAPIリクエスト作成.
        var mRequestUseItem = new HpRequestUseItem();
        mRequestUseItem.userId = HpDef.GetUserID();
        mRequestUseItem.userItemId = s_UserItem.id;
        // Each press spends exactly one item, no matter how many are held.
        mRequestUseItem.quantity = 1;   // 使用数は 1 固定.

        // コールバック関数の処理を一時変数に格納
        var callback = s_CbUseItem;
        // 使われる前に再度中身が変更するかもしれないから、破棄
        s_CbUseItem = null;
        // API送信.
        HpAPIManager.ReqAPI<HpResponseUseItem>(
            HpAPIDef.eAPITYPE.USE_ITEM,

            // 成功時のコールバック
            (pRes) =>
            {
                // ローディングを非表示.
                HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);

                //回復ダイアログを表示登録.
                HpUserDataCommon userData = HpUserData.GetUserDataCommon();
                // These values are recomputed from user data before UpdateUserCommonData applies
                // the response, so sOldPoint is still the value from before the item was used.
                int sOldPoint = 0;  //回復対象の原型の値.
                int sRecoveryPoint = 0;   //回復すると決まった値.
                switch( s_RecoveryType )
                {
                    case HpDef.eRECOVERY_TYPE.LP:
                        sOldPoint = userData.lp;
                        sRecoveryPoint  = mbrMasterItem.value == 0 ? userData.lpMax : mbrMasterItem.value;
                        break;
                    case HpDef.eRECOVERY_TYPE.STAMINA:
                        sOldPoint = userData.ap;
                        sRecoveryPoint  = mbrMasterItem.value == 0 ? userData.apMax : mbrMasterItem.value;
                        break;
                }
                // SetParams must come before ReqDialog so that the completion dialog reads this
                // type and these values when it starts.
                HpDialogStaminaLpRecoveryComplete.SetParams( s_RecoveryType, sOldPoint, sOldPoint + sRecoveryPoint );
                HpUIManager.ReqDialog (HpDef.eDIALOGPATHTYPE.STAMINA_LP_RECOVERY_COMPLETE );

                // ユーザーアイテム情報を更新.
                this.UpdateUserItem( ( int )mbrMasterItem.keyId, pRes.items );
                // ユーザー共通データのステータスポイントを更新.
                this.UpdateUserCommonData( pRes.user );

                // 使用後の関数が存在する場合処理.
                if( callback != null )
                {
                    // Runs last, after the inventory and status points have been updated.
                    callback();
                }
            },
            mRequestUseItem );

        // 開いているダイアログを全て閉じる.
        HpUIManager.I.CloseAllDialogs();
    }

    /// ------------------------------------------------
    /// @brief ユーザーアイテム情報を更新.
    /// @date
    /// 2016/02/02:new作成
    /// ------------------------------------------------
    private void UpdateUserItem( int sItemId, List<HpResponseItemSub> pResUpdateItemList )
    {
        // Server rows take precedence; the local one-item reduction is used only when the response
        // list is empty.
        var mUserItems = HpUserData.GetUserItems();

        if( pResUpdateItemList.Count > 0 )
        {
            var updateItems = new List<HpUserItem>();
            for( int i = 0; i < pResUpdateItemList.Count; i++ )
            {
                // Each response row is wrapped in a new HpUserItem, and the whole batch is handed
                // to Update in a single call.
                updateItems.Add( new HpUserItem( pResUpdateItemList[i] ) );
            }
            mUserItems.Update( updateItems, true );
        }
        else
        {
            // 削除判定もしてくれる
            mUserItems.ReduceItem( sItemId, 1, true );
        }
    }

    /// ------------------------------------------------
    /// @brief ユーザー共通データのステータスポイントを更新.
    /// @date
    /// 2016/02/02:new作成
    /// ------------------------------------------------
    private void UpdateUserCommonData( HpResponseStatusPoints pResUser )
    {
        var mUserDataCommon = HpUserData.GetUserDataCommon();
        mUserDataCommon.SetStatusPoints( pResUser );
    }

    /// ------------------------------------------------
    /// @brief ローディング:アイテムアイコン画像.
    /// @date
    /// 2016/12/01:new作成
    /// ------------------------------------------------
    private void CbLoadItemIcon()
    {
        // Runs while the loading manager waits; the master item type lets the thumbnail loader
        // pick the icon's asset.
        var eItemType = s_UserItem.GetMasterItems().type;

        // アイコン画像のロード.
        HpLoadingManager.SetProgress( 0.0f, 0.0f );
        // Progress is reset to zero first; the completion callback sets it to full and calls
        // EndLoading, which ends the wait.
        HpItemThumbnail.Load( itemParent, s_UserItem.itemId, eItemType, () =>
            {
                // ローディング終了.
                HpLoadingManager.SetProgress( 1.0f, 1.0f );
                HpLoadingManager.EndLoading();
            });
    }
}
