/*
 * Runs the stage opening screen. A static SetInputParameter, called before the screen loads,
 * stores the stage inputs. Awake registers LoadingProcess, which creates the effect prefab for the
 * stage type, waits for its idol sprite, then loads the background sprite and ends loading. Start
 * shows the background, switches the music and plays the effect. The button skips the effect until
 * it ends, then opens the challenge preparation screen or the event live top, depending on stage
 * type.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class HpScreenMarathonStageOpening : MonoBehaviour
{
    public HpScreen thisScreen;
    public GameObject[] effectPrefabs;
    public Transform effectParent;
    public HpButtonEX reqScreenButton;

    private HpMarathonStageOpeningEffect mbrOpeningEffect;
    private Sprite mbrBackGround;

    /// <summary>
    /// These statics carry the inputs from SetInputParameter into the screen instance that loads
    /// later.
    /// </summary>
    private static int s_STAGE_LEVEL = 0;
    private static HpResponseMarathonUserData s_USER_DATA;
    private static HpDef.eEVENT_STAGE_TYPE s_STAGE_TYPE;
    private static int s_DECK_ID;
    private static List<HpMotivation> s_MOTIVATION_LIST;
    private void Awake()
    {
        HpLoadingManager.SetLoadingProcessOnAwake(LoadingProcess);
    }

    private void OnDestroy()
    {
        // Only these two references are cleared; the level, stage type and deck id keep their
        // values until the next SetInputParameter.
        s_USER_DATA = null;
        s_MOTIVATION_LIST = null;

        HpCommonBgManager.I.HideImageBackground();
        HpUIAudioPlayer.UnloadAllVoice();
    }

    private void Start()
    {
        thisScreen.OnBackKeyPressed(
            () => {
            });

        reqScreenButton.OnClickUp(() => {
            // A tap before the animation ends only skips it; a tap after it ends plays the tap
            // sound and leaves the screen.
            if (mbrOpeningEffect.IsEndAnimation())
            {
                HpUIAudioPlayer.StopSe(0f, HpAnimPlayer.eEASETYPE.EASE_IN, 1.0f);
                HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001, false, false, 0f, HpAnimPlayer.eEASETYPE.EASE_OUT, 1.0f);

                ReqScreen();
            }
            else
            {
                mbrOpeningEffect.Skip();
            }
        });

        HpCommonBgManager.I.ShowImageBackground(mbrBackGround);
        HpUIAudioPlayer.StopBgm(0.3f);

        HpWait.WaitSeconds(1.0f, () =>
        {
            // Unity reports a destroyed object as null, so the music is not started if the screen
            // has gone within the one-second wait.
            if (gameObject != null)
            {
                HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.EVENT, gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0027_EVENTLIVE, true);
            }
        });

        mbrOpeningEffect.Play();
    }

    /// <summary>
    /// The stage level comes from the challenge or encore stage data; any other stage type stores
    /// level 0.
    /// </summary>
    public static void SetInputParameter(HpResponseMarathonUserData pUserData, HpDef.eEVENT_STAGE_TYPE eStageType, int sDeckId = 0, List<HpMotivation> pMotivationList = null)
    {
        int stageLevel = 0;

        if (eStageType == HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE)
        {
            stageLevel = pUserData.marathon.challenge.stage.level;
        }
        else if (eStageType == HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE)
        {
            stageLevel = pUserData.marathon.encore.stage.level;
        }

        s_STAGE_LEVEL = stageLevel;

        s_USER_DATA = pUserData;
        s_STAGE_TYPE = eStageType;
        s_DECK_ID = sDeckId;
        s_MOTIVATION_LIST = pMotivationList;
    }

    /// <summary>
    /// The event-stage overload leaves s_DECK_ID and s_MOTIVATION_LIST as they were; ReqScreen does
    /// not read them for event stages.
    /// </summary>
    public static void SetInputParameter(HpResponseMarathonUserData pUserData)
    {
        s_USER_DATA = pUserData;

        s_STAGE_LEVEL = HpScreenMarathonEvent.SearchEventLiveLevel(s_USER_DATA.marathon.eventLive.levelId);
        s_STAGE_TYPE = HpDef.eEVENT_STAGE_TYPE.EVENT_STAGE;
    }

    private void LoadingProcess()
    {
        HpLoadingManager.ShowProgress(false);

        mbrOpeningEffect = CreateOpeningEffect();
        // The loading chain is: the idol sprite, then cbDownloadBackgroundSprite, then the
        // background sprite, then EndLoading, so Start runs after mbrBackGround is set.
        mbrOpeningEffect.LoadResource(cbDownloadBackgroundSprite, s_STAGE_LEVEL);
    }

    private void cbDownloadBackgroundSprite()
    {
        HpSpriteManager.RequestSprites(
                             new List<string>() { GetBgImagePath(s_STAGE_TYPE) },
                             (List<Sprite> pSpriteList) =>
                             {
                                 mbrBackGround = pSpriteList[0];

                                 HpLoadingManager.EndLoading();
                                 HpLoadingManager.ShowProgress(true);

                             },
                             gameObject.name
                            );
    }

    private string GetBgImagePath(HpDef.eEVENT_STAGE_TYPE eStageType)
    {
        if (eStageType == HpDef.eEVENT_STAGE_TYPE.CHALLENGE_STAGE)
        {
            return HpScreenMarathonEvent.GetMarathonDetail().marathon.challengeImagePath;
        }
        else if (eStageType == HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE)
        {
            return HpScreenMarathonEvent.GetMarathonDetail().marathon.encoreImagePath;
        }
        else
        {
            return HpScreenMarathonEvent.GetMarathonDetail().marathon.eventImagePath;
        }
    }

    private HpMarathonStageOpeningEffect CreateOpeningEffect()
    {
        // The stage type's numeric value indexes the array, so the prefab order must match the
        // enum values.
        var prefab = effectPrefabs[(int)s_STAGE_TYPE];

        var effectObject = GameObject.Instantiate(prefab);
        effectObject.transform.SetParent(effectParent, false);

        effectObject.SetActive(true);

        return effectObject.GetComponent<HpMarathonStageOpeningEffect>();
    }

    private void ReqScreen()
    {
        // Non-event stages pass the deck id and motivations on to preparation; the event stage
        // passes only the marathon and live level ids.
        if(s_STAGE_TYPE != HpDef.eEVENT_STAGE_TYPE.EVENT_STAGE)
        {
            HpScreenChallengeStagePreparation.SetInputParam(s_USER_DATA, s_DECK_ID, s_MOTIVATION_LIST, s_STAGE_TYPE);
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EVENT_CHALLENGE_STAGE_PREPARATION, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        }
        else
        {
            HpScreenMarathonEventLiveTop.SetMarathonId(s_USER_DATA.marathon.marathonId, s_USER_DATA.marathon.eventLive.levelId);
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MARATHON_EVENT_LIVE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        }
    }
}
