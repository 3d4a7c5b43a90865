/*
 * Wraps a native WebViewObject so that the page fills the screen area of this RectTransform. Start
 * records the rect and screen size, and Update recomputes the native margins whenever either
 * changes. Init hides the view until its load callback shows it, and Open sets the margins and
 * then loads the URL. Custom headers gather in a table, are applied to the next Load only and are
 * then cleared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HpWebViewObject : MonoBehaviour
{
    [SerializeField] private WebViewObject webViewObject;
    [SerializeField] private Image bgImage;

    public bool IsUpdateSize = true;

    // Variables
    private RectTransform mbrRectTr;
    /// <summary>
    /// Last seen anchoredPosition, sizeDelta and screen size. Update compares them each frame to
    /// decide whether the margins need recomputing.
    /// </summary>
    private Vector2 mbrPrevPosition = Vector3.zero;
    private Vector2 mbrPrevSize = Vector2.zero;
    private float mbrPrevHeight;
    private float mbrPrevWidth;
    private Camera mbrCamera;
    private Dictionary<string, string> mbrCustomHeader = new Dictionary<string, string>();

    #region unity message
    private void Start()
    {
        mbrRectTr = GetComponent<RectTransform>();
        mbrPrevPosition = mbrRectTr.anchoredPosition;
        mbrPrevSize = mbrRectTr.sizeDelta;
        mbrPrevHeight = Screen.height;
        mbrPrevWidth = Screen.width;
        bgImage.enabled = false;
        // Start overwrites the camera, so OverrideCameraBruteForce only holds if it is called
        // after Start.
        mbrCamera = Camera.main;
    }

    private void Update()
    {
        // Any move or resize of the rect, or any change in screen width or height, such as
        // rotation, triggers a margin update. All four values are stored again whatever the
        // outcome.
        if (   (mbrPrevPosition - mbrRectTr.anchoredPosition).magnitude > 0
            || (mbrPrevSize - mbrRectTr.sizeDelta).magnitude > 0
            || mbrPrevHeight != Screen.height
            || mbrPrevWidth != Screen.width)
        {
            UpdateMargins();
        }
        mbrPrevPosition = mbrRectTr.anchoredPosition;
        mbrPrevSize = mbrRectTr.sizeDelta;
        mbrPrevHeight = Screen.height;
        mbrPrevWidth = Screen.width;
    }
    #endregion

    #region public
    /// <summary>
    /// WebViewObjectを黒画面から表示させるのに2フレーム程度かかるので、使う場合は注意してください。
    /// Open()すれば、Viewは表示されます。
    /// </summary>
    /// <param name="cbOnClick"></param>
    public void Init(Action<string> cbOnClick = null)
    {
        // The view starts hidden. The lambda passed fifth sets it visible, so nothing shows until
        // the native side calls back after a load.
        webViewObject.SetVisibility(false);
        webViewObject.Init(cbOnClick,
                            false, 
                            string.Empty,
                            null,
                            (string pStr) => {
                                webViewObject.SetVisibility(true);
                            },
                            false);
    }

    /// <summary>
    /// Open(string pUrl, System.Action<string> cbOnClick)の簡易版。ブラウザ起動時に毎回呼び出す必要はない。
    /// Init()してから使用すると、黒画面が2フレーム分表示されるので注意して使用してください。
    /// </summary>
    /// <param name="pUrl"></param>
    public void Open(string pUrl)
    {
        // Margins are set before loading, so the first frame shown already matches the rect.
        UpdateMargins();
        Load(pUrl);
    }

    /// <summary>
    /// webviewobjectの場合、黒画面が2フレーム分表示される。
    /// </summary>
    /// <param name="pUrl"></param>
    /// <param name="cbOnClick"></param>
    public void Open(string pUrl, Action<string> cbOnClick)
    {
        Init(cbOnClick);
        Open(pUrl);
    }

    public void Close()
    {
        if (webViewObject == null)
        {
            return;
        }
        webViewObject.SetVisibility(false);
    }

    public void Load(string pUrl)
    {
        if (webViewObject == null)
        {
            return;
        }
        // Native headers are reset and then refilled from the table, so only the headers added
        // since the last Load are sent.
        webViewObject.ClearCustomHeader();

        foreach (string key in mbrCustomHeader.Keys)
        {
            webViewObject.AddCustomHeader(key, mbrCustomHeader[key]);
        }

        webViewObject.LoadURL(pUrl);

        // The table is emptied after every load. Headers must be added again before each Open or
        // Load.
        ClearCustomHeader();
    }

    public void ExecJS(string pJsString)
    {
        if (webViewObject == null)
        {
            return;
        }
        webViewObject.EvaluateJS(pJsString);
    }

    public void UpdateMargins()
    {
        if (webViewObject == null)
        {
            return;
        }
        // GetWorldCorners fills corners in the order bottom-left, top-left, top-right,
        // bottom-right. Index 1 is therefore the top-left corner and index 3 the bottom-right
        // corner.
        Vector3[] corners = new Vector3[4];
        GetComponent<RectTransform>().GetWorldCorners(corners);
        Vector2 min = RectTransformUtility.WorldToScreenPoint(mbrCamera, corners[1]);
        Vector2 max = RectTransformUtility.WorldToScreenPoint(mbrCamera, corners[3]);
        // Screen points count up from the bottom-left, so the top and right margins are measured
        // from the screen size. On a 1080×1920 screen with top-left (100,1700) and bottom-right
        // (980,300) the margins are left 100, top 220, right 100 and bottom 300.
        webViewObject.SetMargins((int)min.x, Screen.height - (int)min.y,
                                 Screen.width - (int)max.x, (int)max.y);
    }

    /// <summary>
    /// WebViewObjectの呼び出し前のカメラセットに使用。
    /// </summary>
    /// <param name="pCamera"></param>
    public void OverrideCameraBruteForce(Camera pCamera)
    {
        mbrCamera = pCamera;
    }
    #endregion

    #region Custom Header
    /// <summary>
    /// クエリの作成を行うためにテーブルにヘッダを追加しておきます。
    /// Open or Load以前に使用してください。
    /// </summary>
    /// <param name="pKey"></param>
    /// <param name="pValue"></param>
    public void AddCustomHeader(string pKey, string pValue)
    {
        // Setting an existing key replaces its value instead of throwing.
        mbrCustomHeader[pKey] = pValue;
    }
    
    /// <summary>
    /// テーブルに保存されているヘッダの取得を行います。
    /// </summary>
    /// <param name="pKey"></param>
    /// <returns></returns>
    public string GetCustomHeader(string pKey)
    {
        string lRet = null;
        // TryGetValue leaves lRet null when the key is missing, so a missing header returns null.
        mbrCustomHeader.TryGetValue(pKey, out lRet);
        return lRet;
    }

    /// <summary>
    /// テーブルに保存されているヘッダの削除を行います。
    /// </summary>
    /// <param name="pKey"></param>
    public void RemoveCustomHeader(string pKey)
    {
        mbrCustomHeader.Remove(pKey);
    }

    /// <summary>
    /// クエリーを作るのに必要なテーブルの消去を行います。
    /// </summary>
    public void ClearCustomHeader()
    {
        mbrCustomHeader.Clear();
    }
    #endregion
}
