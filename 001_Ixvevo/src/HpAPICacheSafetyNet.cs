/*
 * Runs a device attestation as a state machine advanced by repeated Update calls: request a nonce
 * from the SAFETYNET_GET_NONCE API, pass it to HpSafetyNet.Attest, then send the resulting JWT to
 * the SAFETYNET_AUTH API. Each network step goes through an inner HpAPICacheSingle held in
 * mbrCurrentCache, and its status code, headers and error are copied into this object's inherited
 * fields once it receives. Callers see it as received in VALIDATION and as timed out in TIMED_OUT.
 * FireFailureCallback always returns false.
 */
using BestHTTP;
using UnityEngine;

/// <summary>
/// SafetyNet認証を行うAPIを管理するクラス。
/// SafetyNetのNONCEを取得。
/// 取得したNONCEを用いてAttestを行う。
/// AttestのResultをサーバに送り認証処理を行う。
/// </summary>
public class HpAPICacheSafetyNet : HpAPICacheSingle
{
  /// <summary>
  /// Attestation result status that is treated as a timeout instead of an auth failure, so the flow
  /// goes to the retry path.
  /// </summary>
  public const int c_ANDROID_STATUS_CODE_TIMEOUT = 15;

  private enum eSTATE
  {
    IDLE,           // 待機中
    NONCE_REQUEST,  // NONCEリクエスト中
    TESTING,        // Attest処理中
    SEND_JWT,       // Attestで取得したJWTを送っている
    VALIDATION,     // 認証結果待ち
    END,            // なんやかんやで終わり
    TIMED_OUT,      // APIタイムアウト。(主にSendJwt時に)
    ERROR,          // エラー
  }

  private eSTATE mbrState = eSTATE.IDLE;
  /// <summary>
  /// The inner cache for the network step in progress, replaced when moving from the nonce request
  /// to the JWT send.
  /// </summary>
  private HpAPICacheSingle mbrCurrentCache = null;
  private HpSafetyNet mbrSafetyNet = null;

  public HpAPICacheSafetyNet()
  {
  }

  // 更新
  public override void Update()
  {
    if(mbrState == eSTATE.IDLE)
    {
      // とりあえずNONCEのリクエストを行おう
      mbrCurrentCache = HpAPICacheSingle.Create<HpResponseSafetyNetNonce>(HpAPIDef.eAPITYPE.SAFETYNET_GET_NONCE, null);
      mbrState = eSTATE.NONCE_REQUEST;
      // Returning here means the nonce request's own Update, which starts the request, runs on the
      // next call.
      return;
    }
    else if(mbrState == eSTATE.NONCE_REQUEST)
    {
      // NONCEを要求しているネ
      mbrCurrentCache.Update();

      if(mbrCurrentCache.IsReceived())
      {
        // 来たな！
        HpResponseSafetyNetNonce pResponse = mbrCurrentCache.GetResponse<HpResponseSafetyNetNonce>();
        // Copied before branching so that this object's status, headers and error reflect the
        // nonce response if the flow stops here.
        sStatusCode = mbrCurrentCache.sStatusCode;
        mbrHttpHeaders = mbrCurrentCache.GetResponseHeaders();
        mbrError = mbrCurrentCache.GetError();

        if (mbrCurrentCache.DetermineProcessType() == HpAPIManager.ePROCESS_TYPE.SUCCESS_CALLBACK)
        {
          // いいレスポンスだな。テストするぞ。
          mbrSafetyNet = new HpSafetyNet();
          mbrSafetyNet.Attest(pResponse.nonce);
          mbrState = eSTATE.TESTING;

          // Attest開始したのでもういらない。
          mbrCurrentCache.RemoveCachedRequestToken();
        }
        else
        {
          // mbrSafetyNet is still null on this path, so DetermineProcessType falls back to the
          // base rules on the copied status code.
          mbrState = eSTATE.VALIDATION;
        }
      }
      else if(mbrCurrentCache.IsTimedOut())
      {
        mbrState = eSTATE.TIMED_OUT;
      }
    }
    else if(mbrState == eSTATE.TESTING)
    {
      // The attestation result is polled on each Update; while it is neither successful nor
      // failed, the state stays TESTING.
      if(mbrSafetyNet.IsSuccessed())
      {
        // 認証通ったので送信する
        HpRequestSafetyNetAuth pRequest = new HpRequestSafetyNetAuth();
        pRequest.jwt = mbrSafetyNet.GetJWT();
        mbrState = eSTATE.SEND_JWT;

        // The new cache starts its request on the next Update, in SEND_JWT.
        mbrCurrentCache = HpAPICacheSingle.Create<HpResponseBase>(HpAPIDef.eAPITYPE.SAFETYNET_AUTH, null, pRequest);
      }
      else if (mbrSafetyNet.IsFailed())
      {
        // 認証失敗…。
        // 通常は認証失敗として扱う。
        // アテストでタイムアウトしたときのみAPIタイムアウト扱いとして
        // 再通信フローにもっていく。
        if (mbrSafetyNet.GetResultStatus() == c_ANDROID_STATUS_CODE_TIMEOUT)
        {
          mbrState = eSTATE.TIMED_OUT;
        }
        else
        {
          // 認証に失敗しました。通信をあきらめて下さい(#_#)
          HpLocalizeMessage pMessage = HpLocalizeManager.GetMessage("safetynet/auth_failed");
          // The error shown for a failed attestation; its action is TITLE.
          mbrError = new HpAPIError()
          {
            errorCode = 0,
            action = "TITLE",
            message = pMessage.message,
          };
          mbrState = eSTATE.VALIDATION;
          // mbrCurrentCache is still the nonce request here, so this removes that request's token.
          mbrCurrentCache.RemoveCachedRequestToken();
        }
      }
    }
    else if(mbrState == eSTATE.SEND_JWT)
    {
      // 認証していた通信を送信中…
      mbrCurrentCache.Update();

      if(mbrCurrentCache.IsReceived())
      {
        // 認証完了！
        sStatusCode = mbrCurrentCache.sStatusCode;
        mbrHttpHeaders = mbrCurrentCache.GetResponseHeaders();
        mbrError = mbrCurrentCache.GetError();
        mbrState = eSTATE.VALIDATION;
      }
      else if(mbrCurrentCache.IsTimedOut())
      {
        // タイムアウト発生…
        mbrState = eSTATE.TIMED_OUT;
      }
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
  }

  // 失敗時の処理を呼び出す
  // ハンドルしたらtrue, ハンドルしなかったらfalse
  public override bool FireFailureCallback()
  {
    return false;
  }

  /// <summary>結果部分での処理方法を決定する</summary>
  /// <returns>処理方法</returns>
  public override HpAPIManager.ePROCESS_TYPE DetermineProcessType()
  {
    // While a request is in flight, the base rules apply to this object's sStatusCode; otherwise,
    // once attestation has run, only its outcome decides between HANDLE_ERROR and
    // SUCCESS_CALLBACK.
    switch (mbrState)
    {
      // 通信中
      case eSTATE.NONCE_REQUEST:
      case eSTATE.SEND_JWT:
        return base.DetermineProcessType();
      default:
        if(mbrSafetyNet == null)
        {
          return base.DetermineProcessType();
        }
        if(mbrSafetyNet.IsFailed())
        {
          return HpAPIManager.ePROCESS_TYPE.HANDLE_ERROR;
        }
        return HpAPIManager.ePROCESS_TYPE.SUCCESS_CALLBACK;
    }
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
    return mbrState == eSTATE.VALIDATION;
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
    // While a request is in flight, the inner cache's error is returned; otherwise it is the
    // copied or locally built mbrError.
    switch (mbrState)
    {
      // 通信中
      case eSTATE.NONCE_REQUEST:
      case eSTATE.SEND_JWT:
        return mbrCurrentCache.GetError();
      default:
        return mbrError;
    }
  }
}
