/*
 * A short-lived component that works out whether a work quest is in progress and reports it
 * through one callback. Check creates a GameObject under the daemon container, and Update then
 * steps a state machine once per frame. START resets the results and picks the tutorial or the
 * server path. The server path requests the normal confirm API, and also the event confirm API in
 * parallel if an event is in session, then idles in WAIT until the responses arrive. CHECK_COMPARE
 * compares the result with the locally saved input, and END calls the callback and destroys the
 * object.
 */
using System;
using UnityEngine;

/// <summary>
/// サーバーからクエストやイベントの進行状態を受け取り
/// どの状態かを報告する。
/// (サーバー、端末の両方からチェックすることを目的としている)
/// </summary>
public class HpWorkProgressChecker : MonoBehaviour
{
	private Action<HpWorkPartProgressInfo, HpWorkPartQuestInfo, HpResponseWorkConfirm> mbrCallback = null;
	private HpResponseWorkConfirm mbrResponse = null;
	private eSTATE mbrState = eSTATE.START;
	private HpWorkPartProgressInfo mbrProgressInfo = new HpWorkPartProgressInfo();
	private HpWorkPartQuestInfo mbrQuestInfo = HpWorkPartQuestInfo.c_pInvalid;

	public static void Check(Action<HpWorkPartProgressInfo, HpWorkPartQuestInfo, HpResponseWorkConfirm> pCallback)
	{
		var pObject = new GameObject();
		var pChecker = pObject.AddComponent<HpWorkProgressChecker>();
		pChecker.mbrCallback = pCallback;
		pChecker.mbrState = eSTATE.START;
		
		var pParent = HpWorkPartDaemonContainer.GetInstance().transform;
		pObject.transform.SetParent(pParent, false);
	}
	
	private void Update()
	{
		ProcessState();
	}

	private void ProcessState()
	{
		if (mbrState == eSTATE.START)
		{
			// With no callback there is nothing to report to, so the object removes itself.
			if (mbrCallback == null)
			{
				Fail("Callback action is null.");
				Destroy(gameObject);
				return;
			}
		
			if (HpTutorialManager.IsInTutorial() == true)
			{
				mbrState = eSTATE.CHECK_SERVER_TUTORIAL;
			}
			else
			{
				mbrState = eSTATE.CHECK_SERVER;
			}
			
			mbrProgressInfo = new HpWorkPartProgressInfo()
			{
				isInPogress = false,
				isInPogressByLocal = false,
				isInPogressByServer = false,
			};
			
			mbrQuestInfo = HpWorkPartQuestInfo.c_pInvalid;
			// A default response, so the callback gets a non-null response even when nothing is in
			// progress.
			mbrResponse = new HpResponseWorkConfirmNormal();
		}
		else if (mbrState == eSTATE.CHECK_SERVER_TUTORIAL)
		{
			mbrState = eSTATE.CHECK_COMPARE;
			mbrResponse = new HpResponseWorkConfirmNormal();
			
			// The tutorial builds its response from tutorial definitions instead of calling the
			// API.
			if (HpTutorialDef.IsQuestInProgressByServer() == true)
			{
				mbrResponse.deckId = HpTutorialDef.FindUserDeckId();
				mbrResponse.questId = HpTutorialDef.FindQuestId();
				mbrResponse.isJustStarting = true;
			}
			
			if (mbrResponse.IsInProgress() == true)
			{
				mbrProgressInfo.isInPogressByServer = true;
				mbrQuestInfo = HpWorkPartQuestInfo.CreateNormalQuestInfo(mbrResponse.questId);
			}
		}
		else if (mbrState == eSTATE.CHECK_SERVER)
		{
			// Moves to WAIT before sending, so later frames do not send again; the response
			// handlers move the state on.
			mbrState = eSTATE.WAIT;
			
			var pRequest = new HpRequestWorkConfirm();
			var eAPIType = HpAPIDef.eAPITYPE.WORK_CONFIRM;
			
			var pEvent = HpEventContainer.I.GetInSessionEvent();
			if (pEvent == null)
			{
				HpAPIManager.ReqAPI<HpResponseWorkConfirmNormal>(eAPIType, (pResponse =>
					{
						CbOnReceivedApiNormal(pResponse);
						mbrState = eSTATE.CHECK_COMPARE;
					}));
				return;
			}

			// Counts the responses still outstanding. Each request adds one before it is
			// registered, and the decrement that reaches zero moves to CHECK_COMPARE. For example,
			// two requests give 2, the first response brings it to 1 and the second to 0.
			int sRemainingCount = 0;
			var pOnReceived = new Action(() =>
				{
					--sRemainingCount;
					if (sRemainingCount == 0)
					{
						mbrState = eSTATE.CHECK_COMPARE;
					}
				});

			var pCluster = new HpAPICacheCluster();
			
			++sRemainingCount;
			HpDef.eQUEST_TYPE.NORMAL.AddConfirmApiCacheToCluster(pCluster, (pResponse =>
				{
					CbOnReceivedApiNormal(pResponse);
					pOnReceived();
				}), pRequest);
			
			var eQuest = pEvent.GetEventType().GetQuestType();
			var sEventId = pEvent.GetData().id;
			
			var pRequestEvent = new HpRequestWorkConfirm();
			pRequestEvent.eventId = sEventId;
			
			++sRemainingCount;
			eQuest.AddConfirmApiCacheToCluster(pCluster, (pResponse =>
				{
					// If both the normal and the event response report progress, the one handled
					// later replaces the stored response and quest info.
					CbOnReceivedApiEvent(eQuest, sEventId, pResponse);
					pOnReceived();
				}), pRequestEvent);

			HpAPIManager.ReqAPIParallel(pCluster);
		}
		else if (mbrState == eSTATE.CHECK_COMPARE)
		{
			mbrState = eSTATE.END;
			
			var pInputParam = HpScreenWorkGroup.LoadInputParamByLocal();
			// With no local input, progress counts only when the server reports it and the
			// response is just starting. In a tutorial that needs the local cache, it stays false.
			if (pInputParam == null)
			{
				if (HpTutorialManager.IsInTutorial() == true && HpTutorialDef.NeedsLocalQuestCache())
				{
					return;
				}

				mbrProgressInfo.isInPogress = mbrResponse.isJustStarting && mbrProgressInfo.isInPogressByServer;
				return;
			}
			
			mbrProgressInfo.isInPogressByLocal = true;
			// With local input, progress counts only when the local quest matches the one found on
			// the server.
			mbrProgressInfo.isInPogress = mbrQuestInfo.IsSame(pInputParam.MakeQuestInfo());
		}
		else if (mbrState == eSTATE.END)
		{
			mbrCallback(mbrProgressInfo, mbrQuestInfo, mbrResponse);
			// Cleared after the call so the callback runs only once.
			mbrCallback = null;
			Destroy(gameObject);
		}
	}

	private void CbOnReceivedApiNormal(HpResponseWorkConfirm pResponse)
	{
		if (pResponse.IsInProgress() == false)
		{
			return;
		}
		
		mbrResponse = pResponse;
		
		mbrProgressInfo.isInPogressByServer = true;
		mbrQuestInfo = HpWorkPartQuestInfo.CreateNormalQuestInfo(pResponse.questId);
	}

	private void CbOnReceivedApiEvent(HpDef.eQUEST_TYPE eQuest, int sEventId, HpResponseWorkConfirm pResponse)
	{
		if (pResponse.IsInProgress() == false)
		{
			return;
		}
		
		mbrResponse = pResponse;
		
		mbrProgressInfo.isInPogressByServer = true;
		mbrQuestInfo = HpWorkPartQuestInfo.CreateEventQuestInfo(eQuest, sEventId, pResponse.questId);
	}

	private void Fail(string pMessage)
	{
	}

	/// <summary>
	/// ProcessState has no branch for WAIT, so Update does nothing until a response handler changes
	/// the state.
	/// </summary>
	private enum eSTATE
	{
		/// <summary>
		/// 待機
		/// </summary>
		WAIT = 0,

		/// <summary>
		/// 開始
		/// </summary>
		START,

		/// <summary>
		/// サーバーからのデータを受け取る (チュートリアル用)
		/// </summary>
		CHECK_SERVER_TUTORIAL,

		/// <summary>
		/// サーバーからのデータを受け取る
		/// </summary>
		CHECK_SERVER,

		/// <summary>
		/// 各種データの比較
		/// </summary>
		CHECK_COMPARE,

		/// <summary>
		/// 終了
		/// </summary>
		END,
	}
}
