/*
 * Shows a window with only a close button. Its title, body and close callback are held in static
 * fields that SetCodes and SetOnCloseClicked set before the dialog starts. Pressing close runs the
 * callback, if one is set, before closing the common window. OnDestroy resets all three values so
 * that a later opening shows no leftover text and runs no earlier callback.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ライブ再開時のWindow Dialog
/// </summary>
public class HpDialogLiveResume : HpDialogCommonWindowBase
{
    //=========================================
    // Serialize property.
    //=========================================
    public Text titleText;
    public Text bodyText;
    public HpButtonEX closeButton;
    //=========================================
    //  Static variable.
    //=========================================
    private static string s_title = string.Empty;
    private static string s_body = string.Empty;
    private static System.Action s_onClosePressed;

    protected override void Start()
    {
        ErrorCheckObject();
        UpdateDialogUi();
        closeButton.OnClickUp(() =>
        {
            if (s_onClosePressed != null)
            {
                s_onClosePressed();
            }
            HpDialogCommonWindowBase.Close();
        });

        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        s_title = string.Empty;
        s_body = string.Empty;
        s_onClosePressed = null;
    }

    private void ErrorCheckObject()
    {
    }

    private void UpdateDialogUi()
    {
        titleText.text = s_title;
        bodyText.text = s_body;
    }

    /// <summary>
    /// Both arguments are localization keys, resolved to messages when this is called rather than
    /// when the dialog is drawn.
    /// </summary>
    public static void SetCodes(string title, string body)
    {
        var tTitle = HpLocalizeManager.GetMessage(title);
        s_title = tTitle.message;

        var tBody = HpLocalizeManager.GetMessage(body);
        s_body = tBody.message;
    }

    public static void SetOnCloseClicked(System.Action callback)
    {
        s_onClosePressed = callback;
    }
}
