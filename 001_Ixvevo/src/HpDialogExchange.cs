/*
 * Runs an exchange dialog from data and a completion callback that the caller stores in static
 * fields through SetInpurParams before the dialog starts. Start builds an HpDialogExchangeDomain
 * from that data, fills the HpDialogExchangeView and wires its buttons to the handlers here. Count
 * changes go through the domain; each accepted change refreshes the shown amounts, plays a sound
 * and rechecks which buttons are active. Executing closes the dialog and has the domain send the
 * trade with the stored callback. OnDestroy clears the static fields.
 */
using System;
using UnityEngine;

/// <summary>
/// 交換Dialogを表すMonoBehaviour
/// </summary>
public class HpDialogExchange : MonoBehaviour
{
    /// <summary>
    /// Static, so the data can be handed over before the dialog object exists. The fields hold a
    /// single pending exchange and are cleared in OnDestroy, so a later dialog does not pick up old
    /// data.
    /// </summary>
    private static HpExchangeItemData s_ITEM_DATA = null;
    private static Action s_ON_COMPLETED          = null;

    [SerializeField]
    private HpDialog thisDialog;

    [SerializeField]
    private HpDialogExchangeView thisView;

    private HpDialogExchangeDomain mbrDomain;

    private void Start()
    {
        // The domain is built first because InitializeView reads its quantities and checks.
        this.NullCheck();
        this.InitializeDomain();
        this.InitializeView();
    }


    private void OnDestroy()
    {
        s_ITEM_DATA = null;
        s_ON_COMPLETED = null;
    }

    /// <summary>
    /// Must be called before the dialog's Start runs; otherwise Start reads s_ITEM_DATA as null.
    /// </summary>
    public static void SetInpurParams(HpExchangeItemData pData, Action pOnExchangeCompleted)
    {
        s_ITEM_DATA = pData;
        s_ON_COMPLETED = pOnExchangeCompleted;
    }

    /// <summary>
    /// Domainを初期化する。
    /// </summary>
    private void InitializeDomain()
    {
        mbrDomain = new HpDialogExchangeDomain();
        mbrDomain.Initialize(s_ITEM_DATA);
    }

    /// <summary>
    /// Viewを初期化する。
    /// </summary>
    private void InitializeView()
    {

        this.thisView.NullCheck();
        this.thisView.SetExchangeData(s_ITEM_DATA);
        this.thisView.AddDialogCloseAction(this.thisDialog.CloseDialog);
        this.thisView.AddAddItemCountAction(this.OnClickAddExchangeCountButton);
        this.thisView.AddRemoveItemCountAction(this.OnClickRemoveExchangeCountButton);
        this.thisView.AddExecuteItemAction(this.OnClickExecuteExchangeButton);

        // The domain formats both possession labels; for a card the text is "owned/limit break
        // maximum".
        HpMasterExchangeItems pMaster = s_ITEM_DATA.master;
        this.thisView.SetDistItemPossessionQuantity(mbrDomain.GetUserItemQuantityOfString(pMaster.distItemId, pMaster.distItemType));
        this.thisView.SetSrcItemPossessionQuantity(mbrDomain.GetUserItemQuantityOfString(pMaster.srcItemId, pMaster.srcItemType));

        string sDistLabelTitle      = string.Empty;
        string sExchangeLabelTitle  = string.Empty;
        string sSourceLabelTitle    = string.Empty;
        mbrDomain.GetLabelTitles(pMaster.distItemType, out sDistLabelTitle, out sExchangeLabelTitle, out sSourceLabelTitle);
        this.thisView.CreateLabel(sDistLabelTitle, sExchangeLabelTitle, sSourceLabelTitle);

        this.ApplyData();
        this.SetCountButtonsActive();
        this.SetExchangeButtonActive();
    }


    /// <summary>
    /// 交換数加算ボタンの押下時に呼ばれるCallBack。
    /// </summary>
    private void OnClickAddExchangeCountButton()
    {
        // Refreshes and plays the sound only when the domain accepted the change; a rejected press
        // does nothing.
        if (this.mbrDomain.AddExchangeCount())
        {
            this.ApplyData();
            HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_005, false, false, 0, HpAnimPlayer.eEASETYPE.EASE_OUT, 1);
            this.SetCountButtonsActive();
        }
    }



    /// <summary>
    /// 交換数減算ボタンの押下時に呼ばれるCallBack。
    /// </summary>
    private void OnClickRemoveExchangeCountButton()
    {
        if (this.mbrDomain.RemoveExchangeCount())
        {
            this.ApplyData();
            HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_005, false, false, 0, HpAnimPlayer.eEASETYPE.EASE_OUT, 1);
            this.SetCountButtonsActive();
        }
    }



    /// <summary>
    /// 交換実行ボタンの押下時に呼ばれるCallBack。
    /// </summary>
    private void OnClickExecuteExchangeButton()
    {
        // The dialog closes before the request is sent. The completion callback is passed on, and
        // the result dialog opened by the domain receives it.
        this.thisDialog.CloseDialog();
        this.mbrDomain.RequestTrade(s_ON_COMPLETED);
    }


    /// <summary>
    /// データを反映する。
    /// </summary> 
    private void ApplyData()
    {
        this.thisView.SetItemExchangeValue(mbrDomain.GetCurrentExchangeCount());
        this.thisView.SetSrcItemConsumedQuantity(mbrDomain.GetCurrentSrcItemCount().ToString());
        this.SetExchangeButtonActive();
    }

    /// <summary>
    /// 交換回数調整ボタンのActive状態を設定する。
    /// </summary>
    private void SetCountButtonsActive()
    {
        this.thisView.SetActiveAddExchangeItemButton(mbrDomain.CheckItemAddable());
        this.thisView.SetActiveRemoveExchangeItemButton(mbrDomain.CheckItemRemovalbe());
    }


    /// <summary>
    /// 交換実行ボタンのActiveを設定する。
    /// </summary>
    private void SetExchangeButtonActive()
    {
        // When the exchange isn't possible, the domain's message is shown. It may be an empty
        // string.
        bool isAvailableItemExchange = mbrDomain.CheckItemCanExchange();
        this.thisView.ToggleExchangeView(isAvailableItemExchange);
        if(!isAvailableItemExchange)
        {
            this.thisView.SetErrorLog(mbrDomain.GetErrorLog());
        }
    }

    private void NullCheck()
    {
    }
}
