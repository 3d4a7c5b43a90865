/*
 * Shows the shop maintenance screen. The body text is the message of the API error stored by
 * SetApiError, which must be called before this screen's Start runs, and the back button requests
 * screenToBack. The shop title and a SHOP header with its stone-purchase button hidden are loaded
 * under tfBgHeaderParent.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenPurchaseShopMaintenance : MonoBehaviour
{
    private static HpAPIError s_pApiError = null;
    public static void SetApiError(HpAPIError pError)
    {
        s_pApiError = pError;
    }

    [SerializeField]
    private Transform tfBgHeaderParent = null;

    [SerializeField]
    private Text txtBody = null;

    [SerializeField]
    private HpButtonEX btnToBack = null;

    // 戻り先画面(可能であればわかる時に情報を保持)
    private readonly HpDef.eSCREENPATHTYPE screenToBack;

    private void Start()
    {
        btnToBack.OnClickUp(() => {
            HpUIManager.ReqScreen(screenToBack, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        });

        HpUIScreenTitle.Load(tfBgHeaderParent, "shop/title", null, HpDef.eSCREEN_TITLE_TYPE.STANDARD);
        HpUIScreenHeader sHeader = HpUIScreenHeader.Load(tfBgHeaderParent, HpDef.eHEADER_TYPE.SHOP);
        sHeader.SetActivePurchaseStoneButton(false);

        txtBody.text = s_pApiError.message;
    }
}
