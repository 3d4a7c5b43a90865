/*
 * Shows the posted comments under a localized heading that contains the card title. The title and
 * comments come from static fields set by SetInputParam before the dialog starts, and both buttons
 * only close the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogCommentMemorialSuccess : MonoBehaviour
{

    public static string s_detail = string.Empty;
    public static string[] s_comments;
    public HpDialog thisDialog;

    public Text[] commentsText;
    public Text detailText;
    public HpButtonEX confirmButton;
    public HpButtonEX closeButton;

    private void Start()
    {
        ErrorCheck();
        SetCallbackAction();
        SetText();
    }

    public static void SetInputParam(string detail, string[] comments)
    {
        s_detail = detail;
        s_comments = comments;
    }

    private void SetText()
    {
        var detail = HpLocalizeManager.GetMessage("memorial/confirm_comments").message;
        detailText.text = string.Format(detail, s_detail);
        // The loop is bounded by the label count, so s_comments needs at least that many entries.
        // A null or empty comment hides its label; the confirm flow passes one entry per input
        // field, with empty strings for unused ones.
        for (var i = 0; i < commentsText.Length; i++)
        {
            if (!string.IsNullOrEmpty(s_comments[i]))
            {
                commentsText[i].text = s_comments[i];
                continue;
            }
            commentsText[i].gameObject.SetActive(false);
        }
    }

    private void ErrorCheck()
    {
    }

    private void SetCallbackAction()
    {
        confirmButton.OnClickUp(() =>
        {
            thisDialog.CloseDialog();
        });

        closeButton.OnClickUp(() =>
        {
            thisDialog.CloseDialog();
        });
    }
}
