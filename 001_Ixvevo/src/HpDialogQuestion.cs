/*
 * Support dialog that shows the user's ID, lets them copy it to the clipboard, and opens a
 * question link.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogQuestion : MonoBehaviour
{
    public HpDialog     thisDialog  = null;

    public Text         V_USER_ID   = null;

    // home
    public HpButtonEX   copyUserIdBtn   = default;
    public HpButtonEX   questionBtn     = default;
    public HpButtonEX   closeBtn        = default;

    private void Start()
    {
        this.ErrorCheck();

        // An unregistered user sees an empty ID, and copying then puts an empty string on the
        // clipboard.
        V_USER_ID.text      = HpDef.IsRegistered() ? HpDef.GetUserIDFromPersistent().ToString() : string.Empty;
        // home
        copyUserIdBtn.OnClickUp(this.CopyUserId);
        questionBtn.OnClickUp(this.RequestUrlQuestion);
        closeBtn.OnClickUp(thisDialog.CloseDialog);
    }

    private void ErrorCheck()
    {
    }

    private void CopyUserId()
    {
        HpClipboard.SetClipboard(V_USER_ID.text);

        // A small message window confirms the copy; this dialog stays open.
        HpDialogMessageWindow.SetCodes("producernote/dialog_id_copy_title", "producernote/dialog_id_copy_body");
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
    }

    private void RequestUrlQuestion()
    {
        // The link comes from a localized message. The dialog closes right after the URL is
        // opened.
        string msg = HpLocalizeManager.GetMessage("support/question_link_android").message;
        Application.OpenURL(msg);
        thisDialog.CloseDialog();
    }
}
