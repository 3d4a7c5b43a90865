using System;
using System.Collections.Generic;

/// <summary>
/// API 通信.
/// </summary>
public interface HpApiService
{
	/// <summary>
	/// API を送る. cbOnError returns true when it handled the error.
	/// </summary>
	void ReqAPI<T>(HpAPIDef.eAPITYPE eApiType, Action<T> cbOnSuccess, object pRequestClass = null, Func<HpAPIError, bool> cbOnError = null, Dictionary<String, String> pHeaderDic = null);
}
