/*
 * Shows the code and password entered in HpDialogTransfer and, on OK, performs the device transfer
 * in two API calls. CHECK_CHANGE_SERVER runs first and its response replaces the server used by
 * HpAPIManager; only then is TRANSFER sent with the stored input, the saved user ID and device
 * details. One loading indicator covers both calls and is hidden by either the success or the
 * error handler, and the back key is ignored while any loading is shown. On success local data and
 * cached party data are wiped, the new user ID is saved, and closing the result window leads to
 * the title screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class HpDialogTransferConfirm : MonoBehaviour
{
    public UnityEngine.UI.Text idText;
    public UnityEngine.UI.Text passwordText;
    public HpButtonEX cancelButton;
    public HpButtonEX okButton;
    public HpDialog thisDialog;

    // ユーザ入力値を保持する
    private static string s_INPUT_ID = string.Empty;
    /// <summary>
    /// Static so SetUserInput can fill them before this component exists; they are not cleared
    /// after use.
    /// </summary>
    private static string s_INPUT_PASSWORD = string.Empty;

    // Use this for initialization
    void Start()
    {
        ErrorCheck();

        idText.text = s_INPUT_ID;
        passwordText.text = s_INPUT_PASSWORD;

        cancelButton.OnClickUp(thisDialog.CloseDialog);
        okButton.OnClickUp(CbProcessTransfer);
        thisDialog.OnBackKeyPressed(CbPressBackKey);
    }

    /// <summary>
    /// ユーザinput値を設定する
    /// </summary>
    public static void SetUserInput(string id, string password)
    {
        s_INPUT_ID = id;
        s_INPUT_PASSWORD = password;
    }


    /// <summary>
    /// OKが押されたら向こうサーバのチェック
    /// サーバ確定したら、転送サーバに対して機種変更リクエストを行う
    /// </summary>
    private void CbProcessTransfer()
    {
        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
        Action<HpResponseChangeServer> onSucceeded = (pRes) =>
        {
            // 転送サーバドメインに差し替える
            HpAPIManager.OverrideServer(pRes.GetServer());

            // 機種変更
            cbOnSingUp();
        };
        // Both calls share cbOnApiError, so a failure at either step hides the loading and runs
        // the same error window flow.
        HpAPIManager.ReqAPI<HpResponseChangeServer>(HpAPIDef.eAPITYPE.CHECK_CHANGE_SERVER, onSucceeded, null, cbOnApiError, null);

    }

    /// <summary>
    ///　Transferリクエストを上げる
    /// </summary>
    private void cbOnSingUp()
    {
        HpRequestTransfer req = new HpRequestTransfer();
        req.code = s_INPUT_ID;
        req.password = s_INPUT_PASSWORD;
        req.user_id		= HpDef.GetUserIDFromPersistent();

        // デバイス情報をリクエストに格納
        req.device.unique_id = HpDef.GetUUID();
        req.device.device = HpDeviceInfo.Device();
        req.device.device_model = HpDeviceInfo.DeviceModel();
        req.device.platform = HpDeviceInfo.Platform();
        req.device.os_version = HpDeviceInfo.OSVersion();

        // ヘッダに デバイス ユニークIDを格納
        Dictionary<string, string> uuidDic = HpAPIEncryptor.CreateHeaderDictWithUniqueId();

        // リクエスト送信
        HpAPIManager.ReqAPI<HpResponseSignUp>(HpAPIDef.eAPITYPE.TRANSFER, cbOnApiResponseReceived, req, cbOnApiError, uuidDic);
    }

    /// <summary>
    /// サインアップレスポンス受け取り時
    /// </summary>
    private void cbOnApiResponseReceived(HpResponseSignUp resp)
    {
        HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);

        // ローカルデータを消す
        HpLocalDataManager.ClearLocalData();
        // ユーザID設定を行う
        HpDef.SaveUserId(resp.userId, resp.identifier);
        HpDef.SetUpUserId();

        // ローカルパーティーデータ消去
        HpScreenCyclePartyLiveDataManager.CacheClear();

        //機種変完了ダイアログ　表示
        // OKで戻るのではなく、タイトル画面へ戻る
        HpDialogMessageWindow.SetCodes("transfer/transfer_success_title", "transfer/transfer_success_description");
        // The title screen request is tied to the message window's pop-down, so it happens only
        // after the user closes that window.
        HpDialogCommonWindowBase.SetOnPopDownEnd(() => { HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.TITLE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT); });
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
    }

    /// <summary>
    /// エラー受け取り時
    /// </summary>
    private bool cbOnApiError(HpAPIError error)
    {
        HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
        string errorMessage = string.Empty;
        // Code 999999 gets the localized transfer/transfer_error text; any other code shows the
        // server's message as is.
        if (error.errorCode == 999999)
        {
            errorMessage = HpLocalizeManager.GetMessage("transfer/transfer_error").message;
        }
        else
        {
            errorMessage = error.message;
        }
        HpDialogErrorMessageWindow.SetTexts(errorMessage);
        HpDialogCommonWindowBase.AddButton(false, "common/ok_button", () =>
        {
            HpDialogCommonWindowBase.Close();
            thisDialog.CloseDialog();
        });
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW);
        return true;
    }

    /// <summary>
    /// ローディング中は戻るボタンを無効にする
    /// </summary>
    private void CbPressBackKey()
    {
        if (!HpLoadingManager.IsAnyLoadingObject())
        {
            thisDialog.CloseDialog();
        }
    }

    void ErrorCheck()
    {
    }
}
