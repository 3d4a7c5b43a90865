// Stand-in for the unity-webview plugin: WebViewObject. Plain stand-in with no browser: it keeps the URL, the
// custom headers, the margins, the visibility and the scripts it was asked to run, and reports a page as loaded
// (the "ld" callback) on the frame after LoadURL.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    readonly Dictionary<string, string> customHeaders = new Dictionary<string, string>();
    readonly List<string> evaluatedScripts = new List<string>();
    Action<string> onLoaded;
    bool loadPending;

    public string Url { get; private set; }
    public bool Visibility { get; private set; }
    public (int left, int top, int right, int bottom) Margins { get; private set; }
    public IReadOnlyDictionary<string, string> CustomHeaders => customHeaders;
    public IReadOnlyList<string> EvaluatedScripts => evaluatedScripts;

    public void Init(Action<string> cb = null, bool transparent = false, string ua = "", Action<string> err = null,
        Action<string> ld = null, bool enableWKWebView = false)
    {
        onLoaded = ld;
    }

    public void SetVisibility(bool visibility) => Visibility = visibility;

    public void SetMargins(int left, int top, int right, int bottom) => Margins = (left, top, right, bottom);

    public void AddCustomHeader(string headerKey, string headerValue) => customHeaders[headerKey] = headerValue;

    public void ClearCustomHeader() => customHeaders.Clear();

    public void LoadURL(string url)
    {
        Url = url;
        loadPending = true;
    }

    public void EvaluateJS(string js) => evaluatedScripts.Add(js);

    void Update()
    {
        if (!loadPending) return;
        loadPending = false;
        onLoaded?.Invoke(Url);
    }
}
