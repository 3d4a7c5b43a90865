using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// 複数のAPIの束を管理するために使うクラス
/// </summary>
public class HpAPICacheCluster : HpAPICache
{
	private enum eSTATE
	{
		IDLE,
		CONNECTING,
		RECEIVED_ALL,	// すべてのAPIが受信もしくは終了したとき
		END,
	}

	/** 変数 -------------------------------------------------- */
	private eSTATE mbrState = eSTATE.IDLE;
	private List<HpAPICacheSingle> mbrCaches = new List<HpAPICacheSingle>();
	private List<HpAPICacheSingle> mbrCachesReceived = new List<HpAPICacheSingle>();
	private List<HpAPICacheSingle> mbrCachesTimedOut = new List<HpAPICacheSingle>();
	private List<HpAPICacheSingle> mbrCachesToRemove = new List<HpAPICacheSingle>();

	/** メソッド(public) ---------------------------------------- */

	public void AddCache<T>(HpAPIDef.eAPITYPE eApiType, Action<T> cbOnSuccess, object pRequestClass = null, Func<HpAPIError, bool> cbOnError = null, Dictionary<string, string> pHeaderDic = null)
	{
		HpAPICacheSingle pCache = HpAPICacheSingle.Create(eApiType, cbOnSuccess, pRequestClass, cbOnError, pHeaderDic);
		mbrCaches.Add(pCache);
	}

	// 更新
	public override void Update()
	{
		if (mbrState == eSTATE.IDLE)
		{
			if(mbrCaches.Any(pCache => HpAPIDef.GetParamMethod(pCache.GetApiType()) != HpWeb.ePARAMMETHOD.GET))
			{
				mbrState = eSTATE.END;
				return;
			}

			string pLogText = string.Empty;
			for(int i = 0; i < mbrCaches.Count; i++)
			{
				if(mbrCaches[i].cbOnError != null)
				{
					pLogText += "[" + i + "] " + mbrCaches[i].eApiType.ToString() + System.Environment.NewLine;
				}
			}

			if(0 < pLogText.Length)
			{
        #if USE_SELBEVAN_DEBUG
				HpDebug.LogError(pLogText);
        #endif
			}

			mbrCaches.ForEach(pCache => pCache.Update());
			mbrState = eSTATE.CONNECTING;
		}
		else if (mbrState == eSTATE.CONNECTING)
		{
			mbrCachesToRemove.Clear();
			for (int i = 0; i < mbrCaches.Count; i++)
			{
				HpAPICacheSingle pCache = mbrCaches[i];
				pCache.Update();

				if (pCache.IsTimedOut())
				{
					mbrCachesTimedOut.Add(pCache);
					mbrCachesToRemove.Add(pCache);
				}
				else if (pCache.IsReceived())
				{
					mbrCachesReceived.Add(pCache);
					mbrCachesToRemove.Add(pCache);
				}
				else if (pCache.IsFinished())
				{
					mbrCachesToRemove.Add(pCache);
				}
			}

			for (int i = 0; i < mbrCachesToRemove.Count; i++)
			{
				mbrCaches.Remove(mbrCachesToRemove[i]);
			}

			if(mbrCaches.Count == 0)
			{
				mbrState = eSTATE.RECEIVED_ALL;
			}
		}
		else if (mbrState == eSTATE.RECEIVED_ALL)
		{
			// 必要なら。
		}
		else if (mbrState == eSTATE.END)
		{
			// 終了処理があれば。
		}
	}

	// 再試行
	public override void Retry(bool wait = true)
	{
		mbrCachesToRemove.Clear();
		for (int i = 0; i < mbrCachesTimedOut.Count; i++)
		{
			HpAPICacheSingle pCache = mbrCachesTimedOut[i];
			pCache.Retry(wait);
			mbrCachesToRemove.Add(pCache);
			mbrCaches.Add(pCache);
		}
		for (int i = 0; i < mbrCachesToRemove.Count; i++)
		{
			mbrCachesTimedOut.Remove(mbrCachesToRemove[i]);
		}


		mbrCachesToRemove.Clear();
		for (int i = 0; i < mbrCachesReceived.Count; i++)
		{
			HpAPICacheSingle pCache = mbrCachesReceived[i];
			if(pCache.DetermineProcessType() != HpAPIManager.ePROCESS_TYPE.SUCCESS_CALLBACK)
			{
				pCache.Retry(wait);
				mbrCachesToRemove.Add(pCache);
				mbrCaches.Add(pCache);
			}
		}
		for (int i = 0; i < mbrCachesToRemove.Count; i++)
		{
			mbrCachesReceived.Remove(mbrCachesToRemove[i]);
		}


		mbrCachesToRemove.Clear();
		mbrState = eSTATE.CONNECTING;
	}

	// 中止
	public override void Cancel()
	{
		for (int i = 0; i < mbrCaches.Count; i++)
		{
			mbrCaches[i].Cancel();
		}
		for (int i = 0; i < mbrCachesReceived.Count; i++)
		{
			mbrCachesReceived[i].Cancel();
		}
		for (int i = 0; i < mbrCachesTimedOut.Count; i++)
		{
			mbrCachesTimedOut[i].Cancel();
		}
		mbrState = eSTATE.END;
	}

	// 成功時の処理を呼び出す
	public override void FireSuccessCallback()
	{
		for (int i = 0; i < mbrCachesReceived.Count; i++)
		{
			mbrCachesReceived[i].FireSuccessCallback();
		}
		mbrState = eSTATE.END;
	}

	// 失敗時の処理を呼び出す
	// ハンドルしたらtrue, ハンドルしなかったらfalse
	public override bool FireFailureCallback()
	{
		mbrState = eSTATE.END;

		bool bHandledError = true;
		for (int i = 0; i < mbrCachesReceived.Count; i++)
		{
			if (mbrCachesReceived[i].DetermineProcessType() == HpAPIManager.ePROCESS_TYPE.HANDLE_ERROR)
			{
				if (!mbrCachesReceived[i].FireFailureCallback())
				{
					bHandledError = false;
				}
			}
		}

		return bHandledError;
	}

	/// <summary>結果部分での処理方法を決定する</summary>
	/// <returns>処理方法</returns>
	public override HpAPIManager.ePROCESS_TYPE DetermineProcessType()
	{
		for (int i = 0; i < mbrCachesReceived.Count; i++)
		{
			HpAPIManager.ePROCESS_TYPE ePT = mbrCachesReceived[i].DetermineProcessType();

			if(ePT == HpAPIManager.ePROCESS_TYPE.SUCCESS_CALLBACK)
			{
				continue;
			}

			if(ePT == HpAPIManager.ePROCESS_TYPE.SECRET)
			{
				return HpAPIManager.ePROCESS_TYPE.SECRET;
			}

			if(ePT == HpAPIManager.ePROCESS_TYPE.LOGIN)
			{
				return HpAPIManager.ePROCESS_TYPE.LOGIN;
			}

      if(ePT == HpAPIManager.ePROCESS_TYPE.SAFETYNET_AUTH)
      {
        return HpAPIManager.ePROCESS_TYPE.SAFETYNET_AUTH;
      }

      if(ePT == HpAPIManager.ePROCESS_TYPE.MAINTENANCE)
      {
        return HpAPIManager.ePROCESS_TYPE.MAINTENANCE;
      }

			return HpAPIManager.ePROCESS_TYPE.HANDLE_ERROR;
		}

		return HpAPIManager.ePROCESS_TYPE.SUCCESS_CALLBACK;
	}

	// リクエストトークンを消す
	public override void RemoveCachedRequestToken()
	{
		for (int i = 0; i < mbrCaches.Count; i++)
		{
			mbrCaches[i].RemoveCachedRequestToken();
		}
		for (int i = 0; i < mbrCachesReceived.Count; i++)
		{
			mbrCachesReceived[i].RemoveCachedRequestToken();
		}
		for (int i = 0; i < mbrCachesTimedOut.Count; i++)
		{
			mbrCachesTimedOut[i].RemoveCachedRequestToken();
		}
	}

	/// <summary>マスターデータを更新する必要があるか</summary>
	/// <remarks>ヘッダを参照して、マスターデータを更新する必要があるか</remarks>
	/// <returns>必要だったらtrue、不要だったらfalse</returns>
	public override bool IsNecessarySyncMasterData()
	{
		for (int i = 0; i < mbrCaches.Count; i++)
		{
			if (mbrCaches[i].IsNecessarySyncMasterData())
			{
				return true;
			}
		}
	
    for (int i = 0; i < mbrCachesReceived.Count; i++)
		{
			if (mbrCachesReceived[i].IsNecessarySyncMasterData())
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>アセットデータを更新する必要があるか</summary>
	/// <remarks>ヘッダを参照して、アセットデータを更新する必要があるか</remarks>
	/// <returns>必要だったらtrue、不要だったらfalse</returns>
	public override bool IsNecessarySyncAssetData()
	{
		for (int i = 0; i < mbrCaches.Count; i++)
		{
			if (mbrCaches[i].IsNecessarySyncAssetData())
			{
				return true;
			}
		}

		for (int i = 0; i < mbrCachesReceived.Count; i++)
		{
			if (mbrCachesReceived[i].IsNecessarySyncAssetData())
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>暗号化通信の対象となるAPIか</summary>
	/// <remarks>リストから調べる</remarks>
	/// <returns>暗号化通信の対象となっていたらtrue、対象外だったらfalse</returns>
	public override bool IsTargetOfEncryption()
	{
		for (int i = 0; i < mbrCaches.Count; i++)
		{
			if (mbrCaches[i].IsTargetOfEncryption())
			{
				return true;
			}
		}
	
    for (int i = 0; i < mbrCachesReceived.Count; i++)
		{
			if (mbrCachesReceived[i].IsTargetOfEncryption())
			{
				return true;
			}
		}

		for (int i = 0; i < mbrCachesTimedOut.Count; i++)
		{
			if (mbrCachesTimedOut[i].IsTargetOfEncryption())
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>ログインAPIか</summary>
	/// <remarks>リストから調べる</remarks>
	/// <returns>ログインAPIだったら、true。その他は、false</returns>
	public override bool IsApiTypeLogin()
	{
		for (int i = 0; i < mbrCaches.Count; i++)
		{
			if (mbrCaches[i].IsApiTypeLogin())
			{
				return true;
			}
		}
	
    for (int i = 0; i < mbrCachesReceived.Count; i++)
		{
			if (mbrCachesReceived[i].IsApiTypeLogin())
			{
				return true;
			}
		}

		for (int i = 0; i < mbrCachesTimedOut.Count; i++)
		{
			if (mbrCachesTimedOut[i].IsApiTypeLogin())
			{
				return true;
			}
		}

		return false;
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
		return mbrState == eSTATE.RECEIVED_ALL;
	}

	/// <summary>接続タイムアウトした</summary>
	/// <returns>接続タイムアウトしたかどうか</returns>
	public override bool IsTimedOut()
	{
		return IsReceived() && 0 < mbrCachesTimedOut.Count;
	}

	// 受信したエラー情報を取得する
	public override HpAPIError GetError()
	{
		for (int i = 0; i < mbrCachesReceived.Count; i++)
		{
			HpAPIError pError = mbrCachesReceived[i].GetError();
			if (pError.action == "SCHEDULED_MAINTENANCE")
			{
				return pError;
			}
		}

		return new HpAPIError()
		{
			action = "FORCE_RETRY",
			message = HpLocalizeManager.GetMessage("common/error_dialog").message,
		};
	}

	// サーバ時間を取得
	public override long GetServerTime()
	{
		long lServerTime = mbrCachesReceived[0].GetServerTime();
		for (int i = 1; i < mbrCachesReceived.Count; i++)
		{
			long lServerTimeBuf = mbrCachesReceived[i].GetServerTime();
			if (lServerTime < lServerTimeBuf)
			{
				lServerTime = lServerTimeBuf;
			}
		}

		return lServerTime;
	}

	/// <summary>アセットデータのバージョンを取得する</summary>
	/// <returns>アセットデータのバージョン</returns>
	public override uint GetAssetVersion()
	{
		uint ulAssetVersion = 0;
		for (int i = 0; i < mbrCachesReceived.Count; i++)
		{
			if (mbrCachesReceived[i].IsNecessarySyncAssetData())
			{
				uint ulAssetVersionBuf = mbrCachesReceived[i].GetAssetVersion();
				if (ulAssetVersion < ulAssetVersionBuf)
				{
					ulAssetVersion = ulAssetVersionBuf;
				}
			}
		}

		return ulAssetVersion;
	}

	/// <summary>マスターデータのバージョンを取得する</summary>
	/// <returns>マスターデータのバージョン</returns>
	public override uint GetMasterVersion()
	{
		uint ulMasterVersion = 0;
		for (int i = 0; i < mbrCachesReceived.Count; i++)
		{
			if (mbrCachesReceived[i].IsNecessarySyncMasterData())
			{
				uint ulMasterVersionBuf = mbrCachesReceived[i].GetMasterVersion();
				if (ulMasterVersion < ulMasterVersionBuf)
				{
					ulMasterVersion = ulMasterVersionBuf;
				}
			}
		}

		return ulMasterVersion;
	}
}
