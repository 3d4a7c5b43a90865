/*
 * Validates a birthday typed into three fields and hands it to the age confirm dialog in inputting
 * mode. Every failed check shows the same error window and leaves this dialog open. Once the
 * confirm dialog has registered the birthday, its callback runs the stored close callback and then
 * closes this dialog. Cancel and the back key go to the purchase shop screen's back handler
 * instead of closing this dialog directly.
 */
using UnityEngine;
using System;

using UnityEngine.UI;

public class HpDialogPurchaseBirthdayInput : MonoBehaviour
{
    public HpDialog dialog = null;

    public HpButtonEX cancelButton = default;
    public HpButtonEX policyButton = default;
    public HpButtonEX okButton = default;

    public HpInputText yearInputText = default;
    public HpInputText monthInputText = default;
    public HpInputText dayInputText = default;

    /// <summary>
    /// There is no OnDestroy here, so this keeps its value until SetParameter is called again.
    /// </summary>
    private static Action s_CB_CLOSE = null;

    void Start()
    {
        cancelButton.OnClickUp(cbOnClickUpCancelButton);
        policyButton.OnClickUp(cbOnClickUpPolicyButton);
        okButton.OnClickUp(cbOnClickUpOKButton);
        dialog.OnBackKeyPressed(cbOnClickUpCancelButton);
    }

    public static void SetParameter(Action cbClose)
    {
        s_CB_CLOSE = cbClose;
    }

    private void cbOnClickUpCancelButton()
    {
        HpScreenPurchaseShop.I.cbOnClickUpBackButton();
    }

    private void cbOnClickUpPolicyButton()
    {
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.TERMS_OF_SERVICE);
    }

    private void cbOnClickUpOKButton()
    {
        //validate error check
        int birthdayYear = 0;
        // Empty or non-numeric text fails TryParse and stops the checks here.
        if (!int.TryParse(yearInputText.GetText(), out birthdayYear))
        {
            ShowErrorMessage();
            return;
        }

        int birthdayMonth = 0;
        if (!int.TryParse(monthInputText.GetText(), out birthdayMonth))
        {
            ShowErrorMessage();
            return;
        }

        int birthdayDay = 0;
        if (!int.TryParse(dayInputText.GetText(), out birthdayDay))
        {
            ShowErrorMessage();
            return;
        }

        DateTime birthday;
        try
        {
            // Numbers that parse but form no real date, such as month 13, day 30 in February or
            // year 0, make the constructor throw, and that is caught below.
            birthday = new DateTime(birthdayYear, birthdayMonth, birthdayDay);
        }
        catch (ArgumentOutOfRangeException)
        {
            ShowErrorMessage();
            return;
        }

        // A birthday later than the current client time is rejected; today's date is accepted.
        DateTime now = HpDef.ConvertUnixTimeToUTC(HpDef.GetCurrentClientTime());

        if(now < birthday)
        {
            ShowErrorMessage();
            return;
        }

        // Passing true opens the confirm dialog in inputting mode with OK and cancel.
        HpDialogPurchaseAgeInputConfirm.SetParameter(birthday, true, () =>
        {
            if (s_CB_CLOSE != null)
            {
                s_CB_CLOSE();
            }
            dialog.CloseDialog();
        });

        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.PURCHASE_AGE_INPUT_CONFIRM);

        return;
    }

    private void ShowErrorMessage()
    {
        // The error window gets a single OK button that just closes it.
        HpDialogCommonWindowBase.AddButton(true, "common/ok_button", HpDialogCommonWindowBase.Close);
        HpDialogMessageWindow.SetCodes("shop/age_verification_error", "shop/age_verification_error_text");

        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SM);
    }
}
