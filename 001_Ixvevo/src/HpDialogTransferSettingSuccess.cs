/*
 * Displays the transfer code and password passed in by SetInputParam, and copies both to the
 * clipboard in a localized format. Start copies the static values into the labels and then nulls
 * them, so each SetInputParam call is shown by one opening only.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HpDialogTransferSettingSuccess : MonoBehaviour
{
    private static string s_mbrTransferPassword;

    [SerializeField]
    private HpDialog thisDialog;

    [SerializeField]
    private HpButtonEX btnCopy;

    [SerializeField]
    private HpButtonEX btnClose;

    [SerializeField]
    private Text textCode;

    [SerializeField]
    private Text textPassword;

    private static string s_mbrTransferCode = null;

    // Use this for initialization
    void Start()
    {
        textCode.text = s_mbrTransferCode;
        textPassword.text = s_mbrTransferPassword;

        btnCopy.OnClickUp(cbOnCopy);
        btnClose.OnClickUp(() =>
        {
            thisDialog.CloseDialog();
        });

        s_mbrTransferCode = null;
        s_mbrTransferPassword = null;
    }

    void cbOnCopy()
    {

        string copyFormat = HpLocalizeManager.GetMessage("transfer/copy_format").message;
        // Reads the labels rather than the statics, which Start has already cleared.
        string copyText = string.Format(copyFormat, textCode.text, textPassword.text);
        HpClipboard.SetClipboard(copyText);
        HpDialogMessageWindow.SetCodes("transfer/copy_title", "transfer/copy_description");
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
    }


    public static void SetInputParam(string code, string password)
    {
        s_mbrTransferCode = code;
        s_mbrTransferPassword = password;
    }
}
