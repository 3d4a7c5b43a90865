/*
 * Runs one HTTP request through BestHTTP on a throwaway GameObject. OpenURL stores the callback
 * and calls CreateWWW, which builds the request, adds shared headers from CreateHeader when a form
 * is given, and sends it. When it finishes, the caller gets the request, response and URL, and
 * then the GameObject is destroyed, so each instance serves at most one request.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using BestHTTP;

/*
http通信を管理するクラス.
接続後、本クラスの継承ではなく本クラスのインスタンスが持つロジックを利用して通信する設計に変更
*/
public class HpWebSingle : MonoBehaviour
{
	#region Instance Variables
	/// 接続URL
	public string paramURL = string.Empty;

	#endregion
	#region Private Instance Variables
	/// 接続中のStateを示すフラグ
	private bool isLoading = false;

	/// コンストラクタで固定値を取っておくデリゲート.
	/// 接続後、本クラスのインスタンスをDestroyするため、デリゲート処理が走る前に値を取っておく
	Action<HTTPRequest, HTTPResponse, string> callbackOnEndWithWWW;

	/// リクエスト管理パラメータ
	HTTPRequest selfHttpRequest;

	#endregion

	private void CreateWWW(string pURL, WWWForm pParam, HpWeb.ePARAMMETHOD eMethod, Dictionary<string, string> pHeaderDic = null, string pRequestParam = "", float fTimeOutSec = 30)
	{
		paramURL = pURL;

		// With no form the request is a plain GET with none of the shared headers, and eMethod,
		// pHeaderDic and pRequestParam go unused.
		if (pParam == null)
		{
			Uri uri = new Uri(pURL);

			selfHttpRequest = new HTTPRequest(uri,
												HTTPMethods.Get,
												CbRequestFinished);
		}
		else{
			Dictionary<string, string> headers = CreateHeader(pURL, pParam, eMethod, pHeaderDic);

			Uri uri = new Uri(pURL);
			// Whatever eMethod is, a request with a form goes out as HTTP POST; the intended verb
			// travels in the X-HTTP-Method-Override header.
			selfHttpRequest = new HTTPRequest(uri, HTTPMethods.Post, CbRequestFinished);

			if(null != headers)
			{
				foreach(var finedHeader in headers)
				{
					selfHttpRequest.AddHeader(finedHeader.Key, finedHeader.Value);
				}
			}
			if (!string.IsNullOrEmpty(pRequestParam))
			{
				string contentType = null;
				bool ret = headers.TryGetValue("Content-Type", out contentType);
				// With an octet-stream Content-Type the string is sent as raw UTF-8 bytes;
				// otherwise it is sent as a form field named param.
				if (ret && contentType == "application/octet-stream"){
					selfHttpRequest.RawData = System.Text.Encoding.UTF8.GetBytes(pRequestParam);
				} else {
					selfHttpRequest.AddField("param", pRequestParam);
				}
			}
		}

		selfHttpRequest.Timeout = TimeSpan.FromSeconds(fTimeOutSec);
		// Connecting gets half the overall timeout: with the default 30 seconds, 15 to connect and
		// 30 for the whole request.
		selfHttpRequest.ConnectTimeout = TimeSpan.FromSeconds(fTimeOutSec/2);

		selfHttpRequest.DisableCache = true;

		selfHttpRequest.Send();
	}

	//共通で利用するヘッダー情報を作成
	private Dictionary<string, string> CreateHeader(string pURL, WWWForm pParam, HpWeb.ePARAMMETHOD eMethod, Dictionary<string, string> pOptionHeaderDic)
	{
		// HTTPメソッドの指定
		// works like `headers.merge!('X-HTTP-Method-Override' => method.to_s.upcase)`
		Dictionary<string, string> header = pParam.headers ?? (new Dictionary<string, string>());
		// The header carries the upper-cased enum name, such as PATCH or DELETE.
		header["X-HTTP-Method-Override"] = eMethod.ToString().ToUpper();

		//アクセストークン セットされていなければそのまま送信する
		if (!string.IsNullOrEmpty(HpAPIDef.s_ACCESS_TOKEN))
		{
			// Added only once an access token has been set; before that, requests go out with no
			// Authorization header.
			header["Authorization"] = "MACid=\"" + HpAPIDef.s_ACCESS_TOKEN + "\"";
		}

		// 拡張ヘッダーオプション（固定情報）.
		header["X-Platform"] = HpDeviceInfo.Platform();
		header["X-ClientVersion"] = HpDeviceInfo.AppVersionName();
		header["X-ClientVersionSecret"] = "CLIENT_VERSION_SECRET_PLACEHOLDER";

		// GET以外のメソッドの時は標準で X-RequestToken ヘッダを使用する.
		if((eMethod != HpWeb.ePARAMMETHOD.GET) && !header.ContainsKey("X-RequestToken"))
		{
			// Each non-GET request gets a token made from its URL, unless the form headers already
			// contain X-RequestToken.
			string requestToken = HpAPIManager.CreateRequestToken(pURL);
			header["X-RequestToken"] = requestToken;
		}

		// Optional caller headers are merged in last through HpDef.MergeDictionary.
		header = HpDef.MergeDictionary(header, pOptionHeaderDic, false);
		return header;
	}

	/// <summary>
	/// 処理完了後、インスタンスを破棄する.
	/// </summary>
	void InternalDispose()
	{
		// Drops the request and callback, then destroys the host GameObject, which also removes
		// this component.
		this.selfHttpRequest = null;
		this.callbackOnEndWithWWW = null;

		Destroy(this.gameObject);
	}

	/// <summary>
	/// Opens the URL.
	/// </summary>
	/// <param name="pURL">P URL.</param>
	/// <param name="cbOnEnd">Callback on end.</param>
	/// <param name="pParam">P parameter.</param>
	/// <param name="eMethod">E method.</param>
	/// <param name="pHeaderDic">P header dic.</param>
	/// <param name="pRequestParam">P request parameter.</param>
	/// <param name="fTimeOutSec">F time out sec.</param>
	public void OpenURL(
		string pURL, Action<HTTPRequest, HTTPResponse, string> cbOnEnd, 
		WWWForm pParam = null, 
		HpWeb.ePARAMMETHOD eMethod = HpWeb.ePARAMMETHOD.POST, 
		Dictionary<string, string> pHeaderDic = null, 
		string pRequestParam = "", 
		float fTimeOutSec = 30
	)
	{
		// A second call on the same instance is ignored, since isLoading is never cleared; it is
		// set only after CreateWWW, so an exception there leaves it false.
		if (!this.isLoading)
		{
			this.callbackOnEndWithWWW = cbOnEnd;
			CreateWWW(pURL, pParam, eMethod, pHeaderDic, pRequestParam, fTimeOutSec);
            this.isLoading = true;
        }
        else
        {
        }
    }
        
    /// <summary>
    /// Callback finished.
    /// </summary>
    void CbRequestFinished(HTTPRequest pReq, HTTPResponse pRes)
    {
		if (callbackOnEndWithWWW != null)
		{
            // The URL is passed back so a shared callback can tell which endpoint finished.
            callbackOnEndWithWWW(pReq, pRes, paramURL);
		}
		// BestHTTP calls this one handler for success, error and timeout alike, so every finished
		// request tears down its GameObject.
		InternalDispose();
	}
}
