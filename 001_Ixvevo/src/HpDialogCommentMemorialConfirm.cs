/*
 * Shows the comments entered for a memorial card and sends them to the server. The card and the
 * comments arrive through static fields that SetInputParam fills before the dialog starts. Confirm
 * shows a dialog loading indicator and posts the card key with the comments. The response callback
 * hides the indicator, passes the title and comments to the success dialog, opens it and closes
 * this one.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogCommentMemorialConfirm : MonoBehaviour
{

    public static HpMasterMemorialCard s_MemorialCard = null;
    public static string[] s_Comments;

    public HpDialog thisDialog;
    public Text detail;
    public Text[] comments;
    public HpButtonEX confirmButton;
    public HpButtonEX cancelButton;
    public HpButtonEX closeButton;

    private void Start()
    {
        Initialize();
    }

    private void Destroy()
    {
        s_MemorialCard = null;
        s_Comments = null;
    }

    public static void SetInputParam(HpMasterMemorialCard memorial, string[] comments)
    {
        s_MemorialCard = memorial;
        s_Comments = comments;
    }

    private void Initialize()
    {
        ErrorCheck();
        SetCallback();
        SetText();
    }

    private void SetText()
    {
        var detailText = HpLocalizeManager.GetMessage("memorial/display_confirm_comment").message;
        detail.text = string.Format(detailText, s_MemorialCard.commentTitle);

        // The loop is bounded by the number of comments, so the comments label array needs at
        // least that many entries. An empty entry hides its label, and any other entry is shown
        // followed by a newline.
        for (var i = 0; i < s_Comments.Length; i++)
        {
            comments[i].text = string.Empty;
            if (s_Comments[i] != string.Empty)
            {
                comments[i].text += s_Comments[i] + "\n";
            }
            else
            {
                comments[i].gameObject.SetActive(false);
            }
        }

    }

    private void SetCallback()
    {
        confirmButton.OnClickUp(() =>
        {
            RequestAPI();
        });

        cancelButton.OnClickUp(() =>
        {
            thisDialog.CloseDialog();
        });

        closeButton.OnClickUp(() =>
        {
            thisDialog.CloseDialog();
        });
    }

    private void ErrorCheck()
    {
    }

    private void RequestAPI()
    {

        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);

        var apiProperty = new HpRequestMemorialComment();

        // The card's keyId is cast to int for the request id.
        apiProperty.id = (int)s_MemorialCard.keyId;
        apiProperty.comments = s_Comments;

        HpAPIManager.ReqAPI<HpResponseNull>(
            HpAPIDef.eAPITYPE.MEMORIAL_CARD_COMMENT,
            (res) =>
            {
                // Runs only when the response arrives; the response type carries no data, so only
                // the static card and comments feed the next dialog.
                HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
                var commentTitle = s_MemorialCard.commentTitle;
                HpDialogCommentMemorialSuccess.SetInputParam(commentTitle, s_Comments);
                HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.COMMENT_MEMORIAL_SUCCESS);
                thisDialog.CloseDialog();
            },
            apiProperty
            );
    }
}
