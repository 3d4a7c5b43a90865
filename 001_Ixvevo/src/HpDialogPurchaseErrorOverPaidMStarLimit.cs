/*
 * Error dialog shown when paid stones would exceed the possession limit. It fills both messages
 * with the limit for the paid stone type and shows the user's current paid stone count. The close
 * button only closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogPurchaseErrorOverPaidMStarLimit : MonoBehaviour
{
    [SerializeField]
    private Text txtError = default;
    [SerializeField]
    private Text txtCaution = default;

    [SerializeField]
    private Text txtPaidStar = default;

    [SerializeField]
    private HpDialog dialog = null;

    // button
    [SerializeField]
    private HpButtonEX btnClose = default;

    void Start()
    {
        btnClose.OnClickUp(dialog.CloseDialog);

        int possessionLimit = HpDef.FindPossessionLimit(HpDef.ePOINT_TYPE.STONE_PAID);
        string msg1 = this.GetMessage("shop/over_paid_mstar_limit_error");
        string msg2 = this.GetMessage("shop/over_paid_mstar_limit_caution");
        // Both localized templates receive the possession limit as argument 0.
        this.txtError.text = string.Format(msg1, possessionLimit);
        this.txtCaution.text = string.Format(msg2, possessionLimit);

        var userData = HpUserData.GetUserDataCommon();
        this.txtPaidStar.text = userData.paidStone.ToString();
    }

    private string GetMessage(string pLocalizeCode)
    {
        return HpLocalizeManager.GetMessage(pLocalizeCode).message;
    }
}
