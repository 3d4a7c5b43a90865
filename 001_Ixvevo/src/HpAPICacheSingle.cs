using System.Text;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// API実行を管理する
/// </summary>
public class HpAPICacheSingle : HpAPICache
{
	private enum eSTATE
	{
		IDLE,		//! 待機中
		CONNECTING,	//! 接続中
		RECEIVED,	//! 受信完了
		END,		//! 終了
		TIMED_OUT,	//! Timeout
    WAIT_RETRY,  //! Retry前の待機中
	}
	/** 変数 -------------------------------------------------- */
	private eSTATE mbrState = eSTATE.IDLE;
  private string mbrUrl = string.Empty;
	private object mbrResponseResult = null;
	private string mbrJsonString = string.Empty;
	private float mbrWaitCounter = 0.0f;
  private float mbrWaitTill    = 0.0f;
	private int mbrRetryNum = 0;
	private bool mbrHasParsingError = false;
	protected HpAPIError mbrError = null;
	protected Dictionary<string, string> mbrHttpHeaders = null;
	public HpAPIDef.eAPITYPE eApiType;
	public System.Action<object> cbOnSuccess;
	public System.Func<HpAPIError, bool> cbOnError;
	public object pRequestClass;
	public int sStatusCode;
	public System.Type typeOfResponse;
	public Dictionary<string, string> pHeaderDic;

	/** 定数 ------------------------------------------------ */
  public const string c_WAIT_TIME_KEY_TEMPLATE = "retry_request_wait_time_{0}";
  public const string c_WAIT_TIME_KEY_DEFAULT  = "retry_request_wait_time_default";
  public const float  c_DEFAULT_WAIT_TIME      = 3.0f;
  public const int c_DEFAULT_ERROR_CODE = 999999;

	/** メソッド(public) ---------------------------------------- */


	// APIを登録する
	public static HpAPICacheSingle Create<T>(HpAPIDef.eAPITYPE eApiType, System.Action<T> cbOnSuccess, object pRequestClass = null, System.Func<HpAPIError, bool> cbOnError = null, Dictionary<string, string> pHeaderDic = null)
	{
		HpAPICacheSingle pCache = new HpAPICacheSingle();
		pCache.eApiType = eApiType;
		pCache.cbOnSuccess = HpDef.ConvertAction<T>(cbOnSuccess);
		pCache.cbOnError = cbOnError;
		pCache.pRequestClass = pRequestClass;
		pCache.typeOfResponse = typeof(T);
		pCache.pHeaderDic = pHeaderDic != null ? pHeaderDic : new Dictionary<string, string>();

		return pCache;
	}

	// 更新
	public override void Update()
	{
		if(mbrState == eSTATE.IDLE)
		{
			InternalReqAPI();
			mbrState = eSTATE.CONNECTING;
		}
		else if(mbrState == eSTATE.CONNECTING)
		{
		}
		else if(mbrState == eSTATE.WAIT_RETRY)
		{
			mbrWaitCounter += Time.deltaTime;
			if(mbrWaitCounter >= mbrWaitTill)
			{
				mbrState = eSTATE.IDLE;
			}
		}
		else if(mbrState == eSTATE.RECEIVED)
		{
		}
		else if(mbrState == eSTATE.TIMED_OUT)
		{
		}
		else if(mbrState == eSTATE.END)
		{
			// 終了処理があれば。
		}
	}

	// 再試行
	public override void Retry(bool wait = true)
	{
		mbrHasParsingError = false;
		mbrError = null;

		if (wait)
		{
      mbrRetryNum++;

      // リトライ待機処理
			mbrState = eSTATE.WAIT_RETRY;
			mbrWaitCounter = 0.0f;
      // マスタを使って再試験までに何秒待つかを決める
      if( HpMasterManager.IsMasterDataExists(HpDef.eMASTERTABLE.CONST) 
       && HpMasterManager.CanDecryption())
      { 
        // マスタが使える状態の時のみ。
        string key_name = string.Format(c_WAIT_TIME_KEY_TEMPLATE, mbrRetryNum);
        var dictMasterConst = HpMasterManager.GetMasterDataConst();
        var pWait = dictMasterConst.Values.FirstOrDefault((c)=>{return c.key == key_name;});
        if(pWait == null)
        {
          // なかったら次。
          pWait = dictMasterConst.Values.FirstOrDefault((c)=>{return c.key == c_WAIT_TIME_KEY_DEFAULT;});
        }

        if(pWait != null)
        {
          // 捜査に成功したので、指定秒数で。
          mbrWaitTill = pWait.GetValueToInt();
        }
        else
        {
          // ダメだった場合はデフォルト使います。
          mbrWaitTill = c_DEFAULT_WAIT_TIME;
        }
      }
      else
      {
        // デフォルトで使うぞ。
        mbrWaitTill = c_DEFAULT_WAIT_TIME;
      }
		}
		else
		{
			mbrState = eSTATE.IDLE;
		}
	}

	// 中止
	public override void Cancel()
	{
		mbrState = eSTATE.END;
	}

	// 成功時の処理を呼び出す
	public override void FireSuccessCallback()
	{
		mbrState = eSTATE.END;
		if (cbOnSuccess != null)
		{
			cbOnSuccess(mbrResponseResult);
		}
	}

	// 失敗時の処理を呼び出す
	// ハンドルしたらtrue, ハンドルしなかったらfalse
	public override bool FireFailureCallback()
	{
		mbrState = eSTATE.END;
		if (cbOnError != null)
		{
			return cbOnError(GetError());
		}
		return false;
	}

	/// <summary>結果部分での処理方法を決定する</summary>
	/// <returns>処理方法</returns>
	public override HpAPIManager.ePROCESS_TYPE DetermineProcessType()
	{
		// 認証エラー
		if (sStatusCode == c_HTTP_STATUS_AUTHORIZATION_REQUIRED)
		{
			HpAPIError pError = GetError();
			if(pError.action == "SECRET")
			{
				return HpAPIManager.ePROCESS_TYPE.SECRET;
			}
			else
			{
				return HpAPIManager.ePROCESS_TYPE.LOGIN;
			}
		}
    else if(sStatusCode == c_HTTP_STATUS_FOBIDDEN)
    {
      return HpAPIManager.ePROCESS_TYPE.SAFETYNET_AUTH;
    }

		// メンテナンス
		if (sStatusCode == c_HTTP_STATUS_SERVICE_UNAVAILABLE)
		{
			return HpAPIManager.ePROCESS_TYPE.MAINTENANCE;
		}

		// エラー
    if (sStatusCode == c_HTTP_STATUS_GATEWAY_TIMEOUT)
		{
			return HpAPIManager.ePROCESS_TYPE.HANDLE_ERROR;
		}

		// わりと普通
		if (200 <= sStatusCode && sStatusCode < c_HTTP_STATUS_REDIRECT)
		{
			if (mbrHasParsingError)
			{
				return HpAPIManager.ePROCESS_TYPE.HANDLE_ERROR;
			}

			return HpAPIManager.ePROCESS_TYPE.SUCCESS_CALLBACK;
		}

		// キャッシュ
		if (sStatusCode == c_HTTP_STATUS_NOT_MODIFIED)
		{
			if (mbrHasParsingError)
			{
				return HpAPIManager.ePROCESS_TYPE.HANDLE_ERROR;
			}

			return HpAPIManager.ePROCESS_TYPE.SUCCESS_CALLBACK;
		}

		// 本来はあり得ないけど、居た時は再試行
		if (100 <= sStatusCode && sStatusCode < 200)
		{
			return HpAPIManager.ePROCESS_TYPE.RETRY;
		}

		// リダイレクトは再試行
		if (c_HTTP_STATUS_REDIRECT <= sStatusCode && sStatusCode < 400)
		{
			return HpAPIManager.ePROCESS_TYPE.RETRY;
		}

		return HpAPIManager.ePROCESS_TYPE.HANDLE_ERROR;
	}

	// リクエストトークンを消す
	public override void RemoveCachedRequestToken()
	{
		HpAPIManager.RemoveCacheRequestedToken(mbrUrl);
	}

	// APIタイプを取得
	public HpAPIDef.eAPITYPE GetApiType()
	{
		return eApiType;
	}

	// レスポンスのヘッダを取得
	public Dictionary<string, string> GetResponseHeaders()
	{
		return mbrHttpHeaders;
	}

	/// <summary>マスターデータを更新する必要があるか</summary>
	/// <remarks>ヘッダを参照して、マスターデータを更新する必要があるか</remarks>
	/// <returns>必要だったらtrue、不要だったらfalse</returns>
	public override bool IsNecessarySyncMasterData()
	{
		if (HpAPIDef.s_UNNECESSARY_SYNC_MASTER_API_LIST.Contains(eApiType))
		{
			return false;
		}

		if (mbrHttpHeaders == null)
		{
			return false;
		}

		return mbrHttpHeaders.ContainsKey("x-masterversion");
	}

	/// <summary>アセットデータを更新する必要があるか</summary>
	/// <remarks>ヘッダを参照して、アセットデータを更新する必要があるか</remarks>
	/// <returns>必要だったらtrue、不要だったらfalse</returns>
	public override bool IsNecessarySyncAssetData()
	{
		if (HpAPIDef.s_UNNECESSARY_SYNC_ASSET_API_LIST.Contains(eApiType))
		{
			return false;
		}

		if (mbrHttpHeaders == null)
		{
			return false;
		}

		return mbrHttpHeaders.ContainsKey("x-assetversion");
	}

	/// <summary>暗号化通信の対象となるAPIか</summary>
	/// <remarks>リストから調べる</remarks>
	/// <returns>暗号化通信の対象となっていたらtrue、対象外だったらfalse</returns>
	public override bool IsTargetOfEncryption()
	{
		return HpAPIEncryptor.IsTargetOfEncryption(eApiType);
	}

	/// <summary>ログインAPIか</summary>
	/// <remarks>リストから調べる</remarks>
	/// <returns>ログインAPIだったら、true。その他は、false</returns>
	public override bool IsApiTypeLogin()
	{
		return HpAPIDef.s_LOGIN_API_LIST.Contains(eApiType);
	}

	/// <summary>終了した</summary>
	/// <returns>終了したかどうか</returns>
	public override bool IsFinished()
	{
		return mbrState == eSTATE.END;
	}

	/// <summary>受信した</summary>
	/// <returns>受信したかどうか</returns>
	public override bool IsReceived()
	{
		return mbrState == eSTATE.RECEIVED;
	}

	/// <summary>接続タイムアウトした</summary>
	/// <returns>接続タイムアウトしたかどうか</returns>
	public override bool IsTimedOut()
	{
		return mbrState == eSTATE.TIMED_OUT;
	}

	// 受信したエラー情報を取得する
	public override HpAPIError GetError()
	{
		if (mbrError == null)
		{
			bool bNull = false;
			mbrError = new HpAPIError();

			if (string.IsNullOrEmpty(mbrJsonString))
			{
				bNull = true;
			}
			else
			{
				try
				{
					HpJson.Decode(mbrJsonString, mbrError);
				}
				catch
				{
					bNull = true;
				}
			}

			if (bNull)
			{
				mbrError.action = "TITLE";
				mbrError.message = HpLocalizeManager.GetMessage("common/error_dialog").message;
			}

			mbrError.message = mbrError.message.Replace("<br>", System.Environment.NewLine).Replace("<BR>", System.Environment.NewLine);
		}

		return mbrError;
	}

	// サーバ時間を取得
	public override long GetServerTime()
	{
		if (mbrHttpHeaders == null)
		{
			return HpAPIManager.GetServerTime();
		}

		string pBuf = null;
		bool bResult = mbrHttpHeaders.TryGetValue(c_HEADER_KEY_SERVER_TIME, out pBuf);
		if (bResult)
		{
			return long.Parse(pBuf);
		}

		return HpAPIManager.GetServerTime();
	}

	/// <summary>アセットデータのバージョンを取得する</summary>
	/// <returns>アセットデータのバージョン</returns>
	public override uint GetAssetVersion()
	{
		if (mbrHttpHeaders == null)
		{
			return 0;
		}

		return uint.Parse(mbrHttpHeaders["x-assetversion"]);
	}

	/// <summary>マスターデータのバージョンを取得する</summary>
	/// <returns>マスターデータのバージョン</returns>
	public override uint GetMasterVersion()
	{
		if (mbrHttpHeaders == null)
		{
			return 0;
		}

		return uint.Parse(mbrHttpHeaders["x-masterversion"]);
	}

	public T GetResponse<T>()
	{
		return (T)mbrResponseResult;
	}

	/** メソッド(private) -------------------------------------- */

	// 通信開始
	private void InternalReqAPI()
	{
		mbrResponseResult = System.Activator.CreateInstance(typeOfResponse);
		bool bEncrypt = HpAPIEncryptor.IsTargetOfEncryption(eApiType);

		WWWForm pWWWForm = new WWWForm();
		string pRequestJson = string.Empty;
		string pRequestParam = string.Empty;
		string pSendParam = string.Empty;
		if (pRequestClass != null)
		{
			pRequestJson = HpJson.Encode(pRequestClass);
			if (bEncrypt)
			{
				pRequestParam = HpAPIEncryptor.EncryptAPIRequest(eApiType, pRequestJson);
				pSendParam = pRequestParam;
			}
			else
			{
				pSendParam = pRequestJson;
			}
		}
		if (bEncrypt)
		{
			pHeaderDic["Content-Type"] = "application/octet-stream";
		}
		pHeaderDic["Content-Length"] = Encoding.UTF8.GetByteCount(pSendParam).ToString();

		// 通信開始
		string pURL = HpAPIDef.GetRequestURL(HpAPIManager.GetServerType(), eApiType, pRequestClass);
		HpWeb.parentGameObject = HpAPIManager.I.gameObject;
		HpWeb.OpenURL(pURL, cbGetResponseFull, pWWWForm, HpAPIDef.GetParamMethod(eApiType), pHeaderDic, pSendParam, 30.0f);
#if USE_SELBEVAN_DEBUG
		if (HpAPIManager.I.debugFullRequest)
		{
			HpDebug.Log("[HpAPIManager] AccessAPI \n" + pURL + "\n");
		}
#endif
	}

	// ジェネリック。全部取ったやつ、
	private void cbGetResponseFull(BestHTTP.HTTPRequest pReq, BestHTTP.HTTPResponse pRes, string pURL)
	{
    //URLを記録
    mbrUrl = pURL;

    if(pReq.State != BestHTTP.HTTPRequestStates.Finished)
    {
#if USE_SELBEVAN_DEBUG
      HpDebug.LogError("[HpAPICacheSingle] HttpRequest Failure. API:{0} 状態:{1}", eApiType, pReq.State);
#endif
      mbrState = eSTATE.TIMED_OUT;
    }
    else
    {
      // レスポンスヘッダを記録
      mbrState = eSTATE.RECEIVED;
      Dictionary<string, string> pHeaderBuf = new Dictionary<string, string>();
      foreach (KeyValuePair<string, List<string>> pHeader in pRes.Headers)
      {
        pHeaderBuf.Add(pHeader.Key, pHeader.Value.FirstOrDefault());
      }
      mbrHttpHeaders = pHeaderBuf;
      StringBuilder pStrBuffLog = new StringBuilder();
      pStrBuffLog.Append("[HpAPICacheSingle] Response Headers \n");
      pStrBuffLog = HpDef.CreateLogText(mbrHttpHeaders, pStrBuffLog);
      string pContentType = null;
      bool bResult = mbrHttpHeaders.TryGetValue("Content-Type".ToLower(), out pContentType);
      if (bResult )
      {
        if(pContentType.Contains("application/octet-stream"))
        {
          mbrJsonString = HpAPIEncryptor.DecryptAPIResponse(eApiType, pRes.DataAsText);
        }
        if(pContentType.Contains("application/json"))
        {
          mbrJsonString = pRes.DataAsText;
        }

      }

		// jsonパース
		try
		{
			HpJson.Decode(mbrJsonString, mbrResponseResult);
		}
		catch
		{
			mbrHasParsingError = true;
		}

		// ステータスコードの取得
		sStatusCode = pRes.StatusCode;
    }
	}
}
