/*
 * Forwards API requests, parallel cache-cluster requests and login to the static HpAPIManager with
 * the arguments unchanged, so callers can use HpApiService without touching the manager.
 */
using System;
using System.Collections.Generic;

public class HpApiServiceWithManager : HpApiService
{
	public void ReqAPI<T>(HpAPIDef.eAPITYPE eApiType, Action<T> cbOnSuccess, object pRequestClass = null, Func<HpAPIError, bool> cbOnError = null, Dictionary<String,String> pHeaderDic=null)
	{
		HpAPIManager.ReqAPI<T>(eApiType, cbOnSuccess, pRequestClass, cbOnError, pHeaderDic);
	}

	public void ReqAPIParallel(HpAPICacheCluster pCaches)
	{
		HpAPIManager.ReqAPIParallel(pCaches);
	}

	public bool ReqLogin(Action pCallback = null)
	{
		return HpAPIManager.ReqLogin(pCallback);
	}
}
