/*
 * Abstract base for cached API requests. Implementers must be able to update, retry, cancel, fire
 * success or failure callbacks, and report completion, receipt, timeout, error, server time and
 * asset or master data versions. It also holds shared constants for HTTP status codes and for the
 * response header name used for server time.
 */
using UnityEngine;
using BestHTTP;

public abstract class HpAPICache
{
	/// <summary>
	/// Name of the response header tied to GetServerTime.
	/// </summary>
	public const string c_HEADER_KEY_SERVER_TIME = "x-server-unix-time";

	/// <summary>
	/// Some values mark where a status class starts (1xx, 2xx, 3xx, 4xx, 5xx) and others are exact
	/// codes. Both c_HTTP_STATUS_CLIENT_ERROR and c_HTTP_STATUS_BADREQUEST equal 400.
	/// </summary>
	public const int c_HTTP_STATUS_INFORMATION = 100;
	public const int c_HTTP_STATUS_SUCCESS = 200;
	public const int c_HTTP_STATUS_REDIRECT = 300;
	public const int c_HTTP_STATUS_NOT_MODIFIED = 304;
	public const int c_HTTP_STATUS_CLIENT_ERROR = 400;
	public const int c_HTTP_STATUS_SERVER_ERROR = 500;
	public const int c_HTTP_STATUS_AUTHORIZATION_REQUIRED = 401;
	public const int c_HTTP_STATUS_FOBIDDEN = 403;
	public const int c_HTTP_STATUS_BADREQUEST = 400;
	public const int c_HTTP_STATUS_SERVICE_UNAVAILABLE = 503;
	public const int c_HTTP_STATUS_GATEWAY_TIMEOUT = 504;


	public abstract void Update();
	/// <summary>
	/// Callers that omit the argument get wait = true.
	/// </summary>
	public abstract void Retry( bool wait = true );
	public abstract void Cancel();
	public abstract void FireSuccessCallback();
	public abstract bool FireFailureCallback();
	public abstract HpAPIManager.ePROCESS_TYPE DetermineProcessType();
	public abstract void RemoveCachedRequestToken();
	public abstract bool IsNecessarySyncMasterData();
	public abstract bool IsNecessarySyncAssetData();
	public abstract bool IsTargetOfEncryption();
	public abstract bool IsApiTypeLogin();
	public abstract bool IsFinished();
	public abstract bool IsReceived();
	public abstract bool IsTimedOut();
	public abstract HpAPIError GetError();
	public abstract long GetServerTime();
	public abstract uint GetAssetVersion();
	public abstract uint GetMasterVersion();
}
