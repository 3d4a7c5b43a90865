/*
 * Shows the party live opening before the party live top screen. SetInputParameter stores the
 * inputs in static fields before the screen loads. Awake loads the background from the stored path
 * during loading, and Start plays the opening with the stored level. A touch either skips the
 * animation or forwards the same stored inputs to the party live top screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class HpScreenPartyLiveOpeningEffect : MonoBehaviour
{
    /// <summary>
    /// These statics outlive the screen and keep their values until the next SetInputParameter
    /// call.
    /// </summary>
    private static eEVENT_TYPE s_EVENT_TYPE = eEVENT_TYPE.CYCLE;
    static int s_LIVE_LEVEL = 0;
    static HpRequestWorkEnd s_REQUEST_WORK_END = null;
    static int s_CYCLE_ID;
    static int s_QUEST_ID;
    static int s_DECK_INDEX;
    static List<HpMotivation> s_MOTIVATION_LIST;
    static string s_BG_PATH;

    public HpButtonEX touchScreenButton;
    public GameObject openingAnimationPrefab;
    public Transform openingAnimationParent;


    private HpAnimationPartyLiveOpening mbrOpeningAnimation;
    HpSpriteCache mbrBgSpriteCache;



    void Awake()
    {
        HpLoadingManager.SetLoadingProcessOnAwake(() =>
        {
            // Loading ends only after the background sprite arrives and is shown.
            mbrBgSpriteCache = new HpSpriteCache(s_BG_PATH);
            mbrBgSpriteCache.GetAsync((pSprite)=>
            {
                HpCommonBgManager.I.ShowImageBackground(pSprite);
                HpLoadingManager.SetProgress(1.0f);
                HpLoadingManager.EndLoading();
            });
        }
        );
    }

    /// <summary>
    /// Undoes Awake: hides the shared background, unloads its sprite cache if one was made, and
    /// unloads all voices.
    /// </summary>
    void OnDestroy()
    {
        HpCommonBgManager.I.HideImageBackground();
        if (mbrBgSpriteCache != null)
        {
            mbrBgSpriteCache.Unload();
        }
        HpUIAudioPlayer.UnloadAllVoice();
    }

    /// <summary>
    /// 入力データを設定する
    /// </summary>
    public static void SetInputParameter(HpRequestWorkEnd requestWorkEnd, int cycleId, int questId, int deckIndex, List<HpMotivation> motivationList, eEVENT_TYPE eEventType)
    {
        s_REQUEST_WORK_END = requestWorkEnd;
        s_CYCLE_ID = cycleId;
        s_QUEST_ID = questId;
        s_DECK_INDEX = deckIndex;
        s_MOTIVATION_LIST = motivationList;
        s_EVENT_TYPE = eEventType;

        // Only the CYCLE case fills s_BG_PATH and s_LIVE_LEVEL from the cycle's event data; a
        // MARATHON call leaves both with their earlier values.
        switch (s_EVENT_TYPE)
        {
            case eEVENT_TYPE.CYCLE:
                {
                    var cycleEventData = HpEventContainer.I.GetCycleDataList().GetEventData(cycleId);
                    var detail = cycleEventData.GetDetail().cycle;
                    s_BG_PATH = cycleEventData.GetCycleData().partyLiveImagePath;
                    s_LIVE_LEVEL = detail.level;
                }
                break;
            case eEVENT_TYPE.MARATHON:
                break;
        }
    }

    // Use this for initialization
    void Start()
    {
        mbrOpeningAnimation = HpDef.Create<HpAnimationPartyLiveOpening>(openingAnimationPrefab, openingAnimationParent);
        mbrOpeningAnimation.Initialize(s_LIVE_LEVEL);
        mbrOpeningAnimation.Play();

        // A touch while the animation plays only skips it; a touch after it ends plays the push
        // sound and moves on.
        touchScreenButton.OnClickUp(() =>
        {
            if (mbrOpeningAnimation.IsPlaying())
            {
                mbrOpeningAnimation.Skip();
            }
            else
            {
                HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001);
                ReqScreen();
            }
        });
        //BGMを停止
        HpUIAudioPlayer.StopBgm(0.3f);
        HpWait.WaitSeconds(1.0f, () =>
        {
            // The wait outlives the component, so the Unity null check skips the BGM if this
            // screen was destroyed within that second.
            if (this != null)
            {
                HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.EVENT, gameObject.name,
                    HpAcbManager.eBGM_CUE_ID.BGM9006_BACKSTAGE);
            }
        });
    }

    /// <summary>
    /// 画面遷移を行います
    /// </summary>
    void ReqScreen()
    {
        HpScreenCycleLiveTopGroup.SetInputParam(s_LIVE_LEVEL, s_REQUEST_WORK_END, s_CYCLE_ID, s_QUEST_ID, s_DECK_INDEX, s_MOTIVATION_LIST);
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.PARTY_LIVE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }
}
