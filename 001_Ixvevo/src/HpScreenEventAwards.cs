/*
 * Drives the event awards screen. SetInputParam stores the event id, total point, rank and event
 * type in static fields. During loading, CbLoading requests the marathon or cycle awards API,
 * wraps the response in the matching parameters object, and initializes the effect, which ends
 * loading once its assets are in. Start plays the effect. After the effect finishes, a click saves
 * the event as viewed and requests that event's top screen.
 */
using UnityEngine;

public class HpScreenEventAwards : MonoBehaviour
{
    [SerializeField]
    private HpScreen thisScreen;

    [SerializeField]
    private HpScreenEventAwardsEffect effectManager;

    /// <summary>
    /// Static so SetInputParam can be called without an instance; CbLoading and the API callbacks
    /// read these values.
    /// </summary>
    private static int s_EVENT_ID = 0;
    private static int s_TOTAL_POINT;
    private static int s_USER_RANK;
    private static eEVENT_TYPE s_EVENT_TYPE;

    /// <summary>
    /// Set only by the effect's finish callback, and Update ignores clicks until then.
    /// </summary>
    private bool mbrIsFinishedEffect;
    private HpScreenEventAwardParams mbrEventParams;

    //====================================================================================================

    private void Awake()
    {
        HpLoadingManager.SetLoadingProcessOnAwake(CbLoading, true);
    }

    private void Start()
    {
        ErrorCheck();

        //バックキー・ボタン表記なし
        thisScreen.OnBackKeyPressed(() => { });

        HpUIAudioPlayer.PlayBgmAfterLoading(
            HpUIAudioPlayer.eBGM_TYPE.EVENT,
            gameObject.name,
            HpAcbManager.eBGM_CUE_ID.BGM9008_PRODUCTION,
            bIsLoop: true);

        //演出開始
        effectManager.Play(() =>
        {
            mbrIsFinishedEffect = true;
        });
    }

    private void Update()
    {
        // Any left click after the effect finishes first saves the viewed state, then leaves for
        // the event top screen.
        if (mbrIsFinishedEffect && Input.GetMouseButtonDown(0))
        {
            mbrEventParams.SaveLocalData();

            RequestEventTop();
        }
    }

    public static void SetInputParam(int sId, int sTotalPoint, int sUserRank, eEVENT_TYPE eEventType)
    {
        s_EVENT_ID = sId;
        s_TOTAL_POINT = sTotalPoint;
        s_USER_RANK = sUserRank;
        s_EVENT_TYPE = eEventType;
    }

    private void RequestEventTop()
    {
        mbrEventParams.ReqScreen();
    }

    /// <summary>
    /// ロード時にAPIリクエストを投げると、レスポンスが来る前にシーン切り替えが発生するので、
    /// Awake時にAPIリクエストを投げてくるCbLoadingメソッドをロードプロセスとして登録しています。
    /// </summary>
    private void CbLoading()
    {
        // Only the marathon and cycle types issue a request, and each uses its own API type,
        // request class and callback.
        if (s_EVENT_TYPE == eEVENT_TYPE.MARATHON)
        {
            //マラソン
            var marathonReq = new HpRequestMarathonGeneric { marathonId = s_EVENT_ID };
            HpAPIManager.ReqAPI<HpResponseMarathonAwards>(
                HpAPIDef.eAPITYPE.MARATHON_AWARDS,
                CbOnEventAwardsApiSuccess,
                request: marathonReq);
        }
        else if (s_EVENT_TYPE == eEVENT_TYPE.CYCLE)
        {
            //周回
            var cycleReq = new HpRequestCycleGeneric { cycleId = s_EVENT_ID };

            HpAPIManager.ReqAPI<HpResponseCycleAwards>(
                HpAPIDef.eAPITYPE.CYCLE_AWARDS,
                CbOnCycleAwardsApiSuccess,
                request: cycleReq);
        }
    }

    private void CbOnEventAwardsApiSuccess(HpResponseMarathonAwards pRes)
    {
        HpScreenMarathonAwardParams awardParams = new HpScreenMarathonAwardParams(
            pRes,
            s_EVENT_ID,
            s_TOTAL_POINT,
            s_USER_RANK);
        InitEffectManager(awardParams);
    }

    private void CbOnCycleAwardsApiSuccess(HpResponseCycleAwards pRes)
    {
        HpScreenCycleAwardParams awardParams = new HpScreenCycleAwardParams(
            pRes,
            s_EVENT_ID,
            s_TOTAL_POINT,
            s_USER_RANK);
        InitEffectManager(awardParams);
    }

    private void InitEffectManager(HpScreenEventAwardParams pParams)
    {
        mbrEventParams = pParams;
        // Loading ends only when the effect reports that every expected asset has loaded.
        effectManager.InitializeUI(pParams, () =>
        {
            HpLoadingManager.EndLoading();
        });
    }

    private void ErrorCheck()
    {
    }
}
