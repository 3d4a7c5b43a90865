/*
 * Consent dialog: one button opens the terms-of-service dialog, another closes this one, and the
 * agree button runs a static callback set beforehand through SetInputParam and then closes the
 * dialog.
 */
using UnityEngine;

public class HpDialogTermsOfServiceConsent : MonoBehaviour
{
    //
    // Member Fields
    //
    public HpDialog thisDialog;
    public HpButtonEX termsOfServiceBtn;
    public HpButtonEX agreeBtn;
    public HpButtonEX closeBtn;

    /// <summary>
    /// Static, so it must be set before the dialog starts; nothing in this class clears it, and
    /// when it is null agreeing just closes the dialog.
    /// </summary>
    public static System.Action s_cbOnClick = null;

    //
    // Unity system functions
    //

    void Start()
    {
        termsOfServiceBtn.OnClickUp(cbOnClickTermsOfService);
        agreeBtn.OnClickUp(cbOnClickAgree);
        closeBtn.OnClickUp(thisDialog.CloseDialog);
    }

    //
    // Internal methods
    //

    private void cbOnClickTermsOfService()
    {
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.TERMS_OF_SERVICE);
    }

    private void cbOnClickAgree()
    {
        if (s_cbOnClick != null)
        {
            s_cbOnClick();
        }

        thisDialog.CloseDialog();
    }

    public static void SetInputParam(
                System.Action cbOnclick)
    {
		s_cbOnClick = cbOnclick;
    }
}
