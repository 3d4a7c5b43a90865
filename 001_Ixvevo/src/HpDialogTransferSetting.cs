/*
 * Lets the user set a password and request a transfer code from the server. Update watches the
 * password field and shows a length error whenever the text was truncated; OK validates the last
 * seen password and, if valid, sends ISSUE_TRANSFER_CODE with it as both password and
 * confirmation. mbrIsWaitingResponse blocks the back key until a response or error arrives. On
 * success the Transfer flag is saved locally and HpDialogTransferSettingSuccess opens with the
 * issued code and password.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HpDialogTransferSetting : MonoBehaviour
{

    public const string c_HELP_PAGE_ID = "data_transfer_help_id";

    [SerializeField]
    private HpDialog thisDialog;

    [SerializeField]
    private HpButtonEX btnOK;

    [SerializeField]
    private HpButtonEX btnClose;

    [SerializeField]
    private HpButtonEX btnShowHelp;

    [SerializeField]
    private HpInputText inputTextPassword;

    [SerializeField]
    private Text textError;

    private string mbrCachedPassword;
    private bool mbrIsWaitingResponse;

    // Use this for initialization
    void Start()
    {
        btnOK.OnClickUp(cbOnOK);
        btnClose.OnClickUp(() =>
        {
            thisDialog.CloseDialog();
        });
        thisDialog.OnBackKeyPressed(cbOnBackKeyPressed);
        btnShowHelp.OnClickUp(cbOnShowHelp);

        // 初期化はエラー表示をしない
        textError.gameObject.SetActive(false);

    }

    void Update()
    {
        string currPassword = inputTextPassword.GetText();
        // Work happens only when the text changes, so the label is not rewritten every frame;
        // mbrCachedPassword starts null, so the first frame with non-null text runs the check.
        if (mbrCachedPassword != currPassword)
        {
            mbrCachedPassword = currPassword;
            if (inputTextPassword.IsTextTruncated())
            {
                textError.gameObject.SetActive(true);
                textError.text = HpLocalizeManager.GetMessage("transfer/password_length_error").message;
            }
            else
            {
                textError.gameObject.SetActive(false);
            }
        }
    }

    private void cbOnBackKeyPressed()
    {
        if (!mbrIsWaitingResponse)
        {
            thisDialog.CloseDialog();
        }
    }

    /// <summary>
    /// Validates mbrCachedPassword, the value Update last read, rather than reading the field
    /// again.
    /// </summary>
    void cbOnOK()
    {
        // 引き継ぎコード＆パスワードの発行
        if (HpDef.ValidateTransferPassword(mbrCachedPassword))
        {
            HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
            // validateの段階では処理中としない。
            // ネットワークが切断されていて、通信していないのに処理中ローディングを表示できないから。
            mbrIsWaitingResponse = true;
            HpRequestIssueTransferCode pReq = new HpRequestIssueTransferCode();
            pReq.password = mbrCachedPassword;
            pReq.password_confirmation = mbrCachedPassword;
            HpAPIManager.ReqAPI<HpResponseIssueTransferCode>(HpAPIDef.eAPITYPE.ISSUE_TRANSFER_CODE, cbOnApiResponseReceived, pReq, cbOnApiError);
        }
        else
        {
            textError.text = HpLocalizeManager.GetMessage("transfer/settings_error").message;
            textError.gameObject.SetActive(true);
        }
    }

    private void cbOnApiResponseReceived(HpResponseIssueTransferCode resp)
    {
        // 引き継ぎコード＆パスワードの発行に成功したら、isSettingAlreadyExists を変える
        HpLocalDataManager.Set<bool>("isSettingAlreadyExists", true, "Transfer");
        HpLocalDataManager.Save("Transfer");
        thisDialog.CloseDialog();
        HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
        mbrIsWaitingResponse = false;
        // The success dialog reads these statics in its Start, so they must be set before the
        // dialog request below.
        HpDialogTransferSettingSuccess.SetInputParam(resp.linkCode, mbrCachedPassword);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.TRANSFER_SUCCESS);

    }

    private bool cbOnApiError(HpAPIError error)
    {
        HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
        mbrIsWaitingResponse = false;
        // 999999 はタイムアウト
        if (error.errorCode != 999999)
        {
            textError.gameObject.SetActive(true);
            // レスポンスから取れる文字列をエラーメッセージとして表示
            textError.text = error.message;
            return true;
        }
        // For 999999 no inline message is shown and false is returned.
        return false;
    }

    void cbOnShowHelp()
    {
        // ヘルプページを表示する
        string url = HpDef.GetHelpUrlFromConsts(c_HELP_PAGE_ID);
        HpDialogWebViewInformation.SetParameter(url, "menu/help", false);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.WEB_VIEW_INFORMATION);
    }
}
