/*
 * Shows localized terms-of-service content in a web view once the dialog's pop-up animation ends,
 * and the close button shuts the web view before closing the dialog.
 */
using UnityEngine;

public class HpDialogTermsOfService : MonoBehaviour
{
    //
    // Member Fields
    //

    public HpDialog thisDialog;
    public HpButtonEX closeButton;
    public HpWebViewObject webViewObject;

    //
    // Unity system functions
    //

    void Start()
    {
        ErrorCheck();

        closeButton.OnClickUp(() =>
        {
            webViewObject.Close();

            thisDialog.CloseDialog();
        });

        // Opening waits for the pop-up to finish, so the web view loads only after the dialog is
        // in place.
        thisDialog.SetOnPopUpEnd(()=>
        {
            var masterID = "support/terms_of_service_body_android";
            var terms = HpLocalizeManager.GetMessage(masterID).message;
            webViewObject.Open(terms);
        });
    }

    private void ErrorCheck()
    {
    }
}
