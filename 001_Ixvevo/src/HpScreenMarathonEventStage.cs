/*
 * Shows the stage effect for a marathon event work and fetches the data its result screen needs.
 * SetInputParam stores the inputs in statics before the screen loads, and Awake starts a loading
 * state machine that cbOnLoading advances one state per call. The steps are: end the work on the
 * server unless this is a returning result, fetch the event stage result, wait for the stage
 * effect to finish, then fetch cleared missions and end loading. Each request sets the state to
 * WAIT, and each response handler moves it to the next step. The next button skips the effect
 * while it plays and otherwise opens the stage result screen with the stored responses.
 */
using UnityEngine;
using System.Collections.Generic;

//マラソンイベントとオリライ状況確認で使われる、ステージキャラの歓声を表示する画面
public class HpScreenMarathonEventStage : MonoBehaviour
{
    /// <summary>
    /// WAIT means a request is outstanding; cbOnLoading does nothing in WAIT or END.
    /// </summary>
    private enum eLOADING_STATE
    {
        WAIT,
        REQUEST_WORK_END,
        REQUEST_EVENT_STAGE,
        REQUEST_MISSION,
        END,
    }

    static int s_QuestId = -1;
    static int s_DeckIndex = -1;
    static HpRequestWorkEnd s_RequestWorkEnd;
    static bool s_Returned;
    static List<HpMotivation> s_MotivationList;

    public HpScreen thisScreen;
    public HpButton buttonNext;
    public RectTransform effectParent;
    public HpButtonEX skipButton;

    HpResponseMarathonEventStageResult mbrAPIResponse;
    /// <summary>
    /// Starts at END so nothing happens until Awake moves it to REQUEST_WORK_END.
    /// </summary>
    eLOADING_STATE mbrLoadingState = eLOADING_STATE.END;
    HpResponseClearedMissions mbrMissionResponse;
    HpMarathonStageEffectManager mbrStageEffect;

    public void Awake()
    {
        mbrLoadingState = eLOADING_STATE.REQUEST_WORK_END;
        HpLoadingManager.SetLoadingProcessOnAwake(cbOnLoading,false);
    }

    public void Start()
    {
        thisScreen.OnBackKeyPressed(delegate ( ) { });
        buttonNext.OnClickUp(cbPressNextButton);

        HpUIAudioPlayer.StopBgm(0.3f);
        HpWait.WaitSeconds(1, delegate ()
         {
             //戻ってきたときには動かない様に
             if (this.gameObject != null)
             {
                 HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.EVENT, gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0027_EVENTLIVE, true, 0, 0.3f);
             }
         } );

        // Play needs mbrStageEffect, which is only created when the stage-result response arrives.
        mbrStageEffect.Play();
    }

    void cbOnLoading()
    {
        if (mbrLoadingState == eLOADING_STATE.REQUEST_WORK_END)
        {
            // On a returning result, the work-end request is skipped and the state moves to
            // REQUEST_EVENT_STAGE, which is handled on the next call.
            if (s_Returned)
            {
                //リザルト状態
            }
            else
            {
                //タスク途中終了
                mbrLoadingState = eLOADING_STATE.WAIT;
                // The work-end response handler then sets REQUEST_EVENT_STAGE.
                HpAPIManager.ReqAPI<HpResponseWorkEnd>(HpAPIDef.eAPITYPE.MARATHON_WORK_END, cbReceivedResponse, s_RequestWorkEnd);
                return;
            }

            mbrLoadingState = eLOADING_STATE.REQUEST_EVENT_STAGE;
        }
        else if (mbrLoadingState == eLOADING_STATE.REQUEST_EVENT_STAGE)
        {
            HpLoadingManager.ShowProgress(false);
            HpRequestMarathonGeneric request = new HpRequestMarathonGeneric();
            request.user_id = HpDef.GetUserID();
            request.marathonId = HpScreenMarathonEvent.GetMarathonsId();
            HpAPIManager.ReqAPI<HpResponseMarathonEventStageResult>(HpAPIDef.eAPITYPE.MARATHON_EVENT_STAGE, cbReceivedResponse, request);

            mbrLoadingState = eLOADING_STATE.WAIT;
        }
        else if ( mbrLoadingState == eLOADING_STATE.REQUEST_MISSION )
        {
            HpAPIManager.ReqAPI<HpResponseClearedMissions>(HpAPIDef.eAPITYPE.MISSIONS_REWARDS, cbReceivedResponse);
            mbrLoadingState = eLOADING_STATE.WAIT;
        }
    }

    void cbReceivedResponse(HpResponseWorkEnd resp)
    {
        HpScreenWorkGroup.Completion();

        mbrLoadingState = eLOADING_STATE.REQUEST_EVENT_STAGE;
    }

    void cbReceivedResponse(HpResponseMarathonEventStageResult resp)
    {
        HpScreenWorkGroup.DeleteOnlyOnLocal();
        mbrAPIResponse = resp;

        //演出の都合、無償石の獲得数をステージ演出へ受け渡す為にレスポンス形式を変換する
        HpResponseChallengeStageResult challengeResult = new HpResponseChallengeStageResult();
        challengeResult.result = resp.result;
        challengeResult.user.marathon.marathonId = resp.user.marathon.marathonId;

        //モチベゲージ取り出し
        HpUserDeck deck = HpUserData.GetUserDecks().marathonDecks[s_DeckIndex];
        Dictionary<long, HpMotivation> motivationList = new Dictionary<long, HpMotivation>();

        // Motivations are keyed by the id of the deck card at the same index, e.g. entry 0 pairs
        // with GetCard(0), so s_MotivationList must be in deck order and no longer than the deck.
        for (int i = 0; i < s_MotivationList.Count; i++)
        {
            motivationList.Add((long)deck.GetCard(i).id, s_MotivationList[i]);
        }

        //ステージ演出ビューを生成
        mbrStageEffect = HpMarathonStageEffectManager.Create(effectParent);
        // The callback runs when the stage effect ends and lets the next cbOnLoading call request
        // the missions.
        mbrStageEffect.Init(challengeResult, motivationList, HpDef.eEVENT_STAGE_TYPE.EVENT_STAGE, delegate ()
        {
            //ステージ演出が終わったのでキャラのタスクが終わった演出を見せる
            mbrLoadingState = eLOADING_STATE.REQUEST_MISSION;
        }, skipButton);
    }

    void cbReceivedResponse(HpResponseClearedMissions resp)
    {
        mbrMissionResponse = resp;
        mbrLoadingState = eLOADING_STATE.END;
        // Loading ends only here, after the missions response.
        HpLoadingManager.EndLoading();
    }

    void cbPressNextButton()
    {
        //演出の再生が終わっていれば
        if(!mbrStageEffect.IsPlaying())
        {
            //リザルト画面へ遷移
            HpUIAudioPlayer.StopSe(0f, HpAnimPlayer.eEASETYPE.EASE_IN, 1f);
            HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001, eEaseType : HpAnimPlayer.eEASETYPE.EASE_OUT, fEaseVal : 1f);
            HpScreenMarathonEventStageResultGroup.SetInputParam(mbrAPIResponse, mbrMissionResponse, s_QuestId, s_DeckIndex);
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MARATHON_EVENT_STAGE_RESULT, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            return;
        }

        // While the effect still plays, a press skips it instead of leaving the screen.
        mbrStageEffect.Skip();
    }

    #region OnDestroy() to be called from rhythmResultGroup

    /// <summary>
    /// Must be called before this screen is requested; the values stay in statics until the next
    /// call.
    /// </summary>
    public static void SetInputParam(bool bReturned, HpRequestWorkEnd requestWorkEnd, int marathonId, int questId, int deckIndex, List<HpMotivation> motivationList)
    {
        s_RequestWorkEnd = requestWorkEnd;
        s_Returned = bReturned;
        s_QuestId = questId;
        s_DeckIndex = deckIndex;
        s_MotivationList = motivationList;
    }


    #endregion
}
