/*
 * Shows the result of a purchase: a localized line with the item name and a count. Both are set
 * through the static SetParameter together with a receipt string and a close callback. The
 * callback goes to the dialog's pop-down-end hook rather than being called from the OK button.
 */
using UnityEngine;
using System;

using UnityEngine.UI;

public class HpDialogPurchaseResult : MonoBehaviour
{
    public HpDialog dialogComponent = null;

    static string s_itemName = string.Empty;
    static string s_receipt = string.Empty;
    static int s_MStarNum;
    private static Action s_CbClose;

    public Text purchasedItemText = default;
    public Text mStarNumText = default;
    public HpButtonEX okButton = default;

    void Start()
    {
        string msg = HpLocalizeManager.GetMessage("shop/purchased_item").message;
        purchasedItemText.text = string.Format(msg, s_itemName);
        mStarNumText.text = s_MStarNum.ToString();

        okButton.OnClickUp(cbOnClickUpOKButton);
        dialogComponent.SetOnPopDownEnd(s_CbClose);
    }

    /// <summary>
    /// Clears the name, receipt and count. s_CbClose is left as is until the next SetParameter.
    /// </summary>
    private void OnDestroy()
    {
        s_itemName = string.Empty;
        s_receipt = string.Empty;
        s_MStarNum = 0;
    }

    private void cbOnClickUpOKButton()
    {
        dialogComponent.CloseDialog();
    }

    public static void SetParameter(string pItemName, int sMStarNum, string pReceipt, Action cbClose)
    {
        s_itemName = pItemName;
        s_MStarNum = sMStarNum;
        s_receipt = pReceipt;
        s_CbClose = cbClose;
    }

    /// <summary>
    /// Returns the receipt given to SetParameter, or an empty string once the dialog has been
    /// destroyed.
    /// </summary>
    public static string GetReceipt()
    {
        return s_receipt;
    }
}
