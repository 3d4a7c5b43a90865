/*
 * Asks the user to confirm buying an item whose name and price are set through the static
 * SetParameter before the dialog opens. OK closes the dialog and then runs the stored callback.
 * Cancel and not-purchase both only close. The terms button opens the terms-of-service dialog on
 * top without closing this one. OnDestroy clears the statics.
 */
using UnityEngine;
using System;

using UnityEngine.UI;

public class HpDialogPurchaseAgreeConfirm : MonoBehaviour
{
    public HpDialog selfDialog = null;

    static string s_itemName = string.Empty;
    static int s_itemPrice = 0;
    static Action s_Ok_Callback;

    public HpButtonEX cancelButton = default;
    public HpButtonEX termsOfServiceButton = default;
    public HpButtonEX okButton = default;
    public HpButtonEX notPurchaseButton = default;
    public Text purchaseContentsText = default;

    void Start()
    {
        string msg = HpLocalizeManager.GetMessage("shop/check_acknowledgment_purchase_contents").message;
        // The localized template receives the item name as argument 0 and the price as argument 1.
        purchaseContentsText.text = string.Format(msg, s_itemName, s_itemPrice);

        cancelButton.OnClickUp(cbOnClickUpCancelButton);
        notPurchaseButton.OnClickUp(cbOnClickUpCancelButton);
        termsOfServiceButton.OnClickUp(cbOnClickUpPolicyButton);
        okButton.OnClickUp(cbOnClickUpOKButton);
    }

    private void OnDestroy()
    {
        s_itemName = string.Empty;
        s_itemPrice = 0;
        s_Ok_Callback = null;
    }

    private void cbOnClickUpCancelButton()
    {
        selfDialog.CloseDialog();
    }

    private void cbOnClickUpPolicyButton()
    {
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.TERMS_OF_SERVICE);
    }

    private void cbOnClickUpOKButton()
    {
        selfDialog.CloseDialog();

        // With no callback set, OK behaves exactly like cancel.
        if( s_Ok_Callback == null ) return;

        s_Ok_Callback();
        return;
    }

    public static void SetParameter(string pItemName, int sItemPrice, Action cbOkCallback = null)
    {
        s_itemName = pItemName;
        s_itemPrice = sItemPrice;
        s_Ok_Callback = cbOkCallback;
    }
}
