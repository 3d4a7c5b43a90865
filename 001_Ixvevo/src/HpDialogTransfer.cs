/*
 * Collects a transfer code and password: OK with either field empty opens an error window,
 * otherwise the values go to HpDialogTransferConfirm and its dialog is requested.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HpDialogTransfer : MonoBehaviour
{
    [SerializeField]
    private HpDialog thisDialog;

    [SerializeField]
    private HpButtonEX btnOK;

    [SerializeField]
    private HpButtonEX btnClose;

    [SerializeField]
    private HpInputText inputTextCode;

    [SerializeField]
    private HpInputText inputTextPassword;

    // Use this for initialization
    void Start()
    {
        ErrorCheck();

        btnOK.OnClickUp(cbOnOK);
        btnClose.OnClickUp(thisDialog.CloseDialog);
        thisDialog.OnBackKeyPressed(thisDialog.CloseDialog);
    }

    void cbOnOK()
    {
        string inputCode = inputTextCode.GetText();
        string inputPassword = inputTextPassword.GetText();

        if (string.IsNullOrEmpty(inputCode) || string.IsNullOrEmpty(inputPassword))
        {
            ShowInputErrorDialog();
        }
        else
        {
            // Must come before the request because the confirm dialog copies the stored values
            // into its labels in its own Start.
            HpDialogTransferConfirm.SetUserInput(inputCode, inputPassword);
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.TRANSFER_CONFIRM);
        }
    }

    /// <summary>
    /// 入力項目が正しくない時に表示するエラーダイアログ
    /// </summary>
    void ShowInputErrorDialog()
    {
        HpDialogErrorMessageWindow.SetCodes("transfer/empty_input");
        // The button closes only the error window, leaving this dialog open so the input can be
        // corrected.
        HpDialogCommonWindowBase.AddButton(false, "common/ok_button", () =>
        {
            HpDialogCommonWindowBase.Close();
        });
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW);
    }

    void ErrorCheck()
    {
    }
}
