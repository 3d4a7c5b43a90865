/*
 * Dialog that shows a page in a web view. A SetParameter overload stores the URL, an optional
 * localized title and a local flag in statics before the dialog starts. Start shows the title,
 * builds the address and opens it when the pop-up ends, adding the API custom header only for
 * remote URLs. The web view is closed when pop-down begins and again in OnDestroy, which also
 * clears the URL and title.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogWebViewInformation : MonoBehaviour
{
    //
    // Member Fields
    //
    public HpDialog                 selfDialig;
    public Text V_TITLE;
    public HpWebViewObject          webViewObject;
    public HpButtonEX               closeButton;

    private static string           s_OpenUrl = string.Empty;
    private static string           s_Title = string.Empty;
    /// <summary>
    /// Not cleared in OnDestroy; each SetParameter overload sets it, defaulting to false.
    /// </summary>
    private static bool             s_IsLocal;

    void Awake()
    {
        // Registers a loading step that logs in and ends loading once login completes.
        HpLoadingManager.SetLoadingProcessOnAwake(
            () =>
            {
                HpAPIManager.ReqLogin(() =>
                {
                    HpLoadingManager.EndLoading();
                });
            }, true);
    }

    void OnDestroy()
    {
        webViewObject.Close();

        s_OpenUrl = string.Empty;
        s_Title = string.Empty;
    }

    //
    // Unity system functions
    //
    void Start()
    {
        ErrorCheck();

        // Settings
        V_TITLE.text        = s_Title;

        // Download Url
        string downloadUrl  = s_IsLocal ? "file://" + s_OpenUrl : s_OpenUrl;

        webViewObject.Init();

        selfDialig.SetOnPopUpEnd(()=>
        {
            // URLがオンラインの場合にのみ、ヘッダーを追加する
            if(!s_IsLocal)
            {
                HpAPIDef.AddCustomHeader(webViewObject);
            }

            webViewObject.Open(downloadUrl);
        });

        // 終了コールバック
        selfDialig.SetOnPopDownEnter(webViewObject.Close);

        // ボタンビヘイビアコールバック
        closeButton.OnClickUp(selfDialig.CloseDialog);
    }

    /// <summary>
    /// ローカル、サーバー切り替えを行わないパターン
    /// </summary>
    /// <param name="pUrl"></param>
    /// <param name="bIsLocal"></param>
    public static void SetParameter(string pUrl, bool bIsLocal = false)
    {
        s_OpenUrl = pUrl;
        s_Title = string.Empty;
        s_IsLocal = bIsLocal;
    }

    /// <summary>
    /// タイトル指定のWebView
    /// </summary>
    /// <param name="pUrl"></param>
    /// <param name="pTitleCode"></param>
    /// <param name="bIsLocal"></param>
    public static void SetParameter(string pUrl, string pTitleCode ,bool bIsLocal = false)
    {
        s_OpenUrl = pUrl;
        s_Title = HpLocalizeManager.GetMessage(pTitleCode).message;
        s_IsLocal = bIsLocal;
    }

    private void ErrorCheck()
    {
    }
}
