/*
 * Maintenance screen that shows a body message and returns to the title screen when its button is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メンテナンス画面
/// </summary>
public class HpScreenMaintenance : MonoBehaviour {

    [SerializeField]
    private Text bodyText;

    [SerializeField]
    private HpButtonEX titleButton;

    ///////////////////////////////////////////////////
    // RequestParam
    ///////////////////////////////////////////////////
    static private HpAPIError pApiError = null;

    void Start() {
        CheckInitObjects();

        titleButton.OnClickUp(() => CbTitleClick());

        //計画メンテの場合の処理
        if (pApiError != null && pApiError.action == "SCHEDULED_MAINTENANCE" && !string.IsNullOrEmpty(pApiError.message)) {
            // The server message is used only for a scheduled-maintenance action with non-empty
            // text; a null error or any other case falls back to the localized default body.
            bodyText.text = pApiError.message;
        } else {
            bodyText.text = HpLocalizeManager.GetMessage("maintenance/body_default").message;
        }
    }

    void CheckInitObjects(){
    }

    void CbTitleClick() {
        HpTutorialManager.I.UpdateTutorialStatue(false);
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.TITLE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// Must be called before the screen starts; the error is static, so it stays set for later
    /// instances until replaced.
    /// </summary>
    public static void SetParameter(HpAPIError pError) {
        pApiError = pError;
    }
}
