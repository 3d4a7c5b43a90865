/*
 * Shows the continuation page of a challenge stage: the voltage percentage and the remaining
 * voltage, counted together, plus a countdown to the stage's end time. Input comes through the
 * static SetInputParam; Start fills the labels and, after the switch-in, Update animates both
 * values until both finish, while refreshing the countdown each frame as long as time is left. The
 * next button skips the count to its targets, and a press in END asks the data set to request the
 * next stage preparation. On resume from a pause a dialog loading screen stays up until a server
 * check API answers.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenChallengeStageContinuation : MonoBehaviour
{
    public static HpChallengeStageDataSet s_STAGE_DATA_SET = null;
    public static Sprite s_FOCUS_IDOL;
    const float c_GAUGE_UP_PLAY_SE_TIME = 0.04f;

    public HpSwitchListItem		thisItem;
    public HpButtonEX			nextButton;

    public Image				focusIdolImage;
    public Text					focusIdolComment;

    public Text					V_STAGE_NAME;

    public Text					V_REST_VOLTAGE;
    public Text					V_VOLTAGE;
    public HpUIGauge			voltageGauge;

    public Text					V_LIMIT_TIME;
    
    private enum eANIM_PROCESS
    {
        START,
        VOLTAGE,
        END,
    }
    private eANIM_PROCESS		mbrAnimProcess;
    private float				mbrAnimTime = 3.0f;
    private HpFromToValueFloat	mbrVoltageValue = new HpFromToValueFloat();
    private HpFromToValue		mbrRestVoltageValue = new HpFromToValue();
    private int                 mbrLimitSeconds;
    private float               mbrGaugeUpTime = 0.0f;


    private HpResponseEventStageInfo mbrStageData = new HpResponseEventStageInfo();

    void OnDestroy()
    {
        s_STAGE_DATA_SET = null;
    }

    /// <summary>
    /// Acts only on resume (isPause false); the loading screen is hidden in the response callback.
    /// </summary>
    void OnApplicationPause(bool isPause)
    {
        if(!isPause)
        {
            HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
            HpAPIManager.ReqAPI<HpResponseChangeServer>(
                HpAPIDef.eAPITYPE.CHECK_CHANGE_SERVER,
                (pRes) =>
                {
                    HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
                },
                null);
        }
    }

	void Start ()
    {
        ErrorCheck();
        
        Init();
        
        // The voltage count waits in START until the list item has finished switching in.
        thisItem.OnSwitchInEnd = () => { mbrAnimProcess = eANIM_PROCESS.VOLTAGE; };

        nextButton.OnClickUp(NextProcess);
	}

	void Update ()
    {
        UpdateUi();
	}

    public static void SetInputParam(
        HpChallengeStageDataSet pStageDataSet,
        Sprite pFocusIdol)
    {
        s_STAGE_DATA_SET            = pStageDataSet;
        s_FOCUS_IDOL                = pFocusIdol;
    }

	private void ErrorCheck ()
    {
	}

    private void Init()
    {
        var	stageType		= string.Empty;
        var currentStage	= s_STAGE_DATA_SET.stageData;
        mbrStageData		= s_STAGE_DATA_SET.resultData.stageData;

        if ( s_STAGE_DATA_SET.stageType == HpDef.eEVENT_STAGE_TYPE.NORMAL_STAGE )
        {
            stageType = HpLocalizeManager.GetMessage("marathon/challenge_stage").message;
        }
        else if ( s_STAGE_DATA_SET.stageType == HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE )
        {
            stageType = HpLocalizeManager.GetMessage("marathon/encore_stage").message;
        }

        focusIdolComment.text = s_STAGE_DATA_SET.FindFocusCardWord(false);
        focusIdolImage.sprite = s_FOCUS_IDOL;
        focusIdolImage.SetNativeSize();

        string stageNameFormat = HpLocalizeManager.GetMessage("marathon/challenge_stage_name").message;
        V_STAGE_NAME.text = string.Format(stageNameFormat, stageType, mbrStageData.stage.level);

        string voltageFormat = HpLocalizeManager.GetMessage("common/percentage").message;
        int preVoltage = currentStage.totalScore;
        int afterVoltage = mbrStageData.totalScore;
        // Voltage is the score as a truncated percent of requiringScore, and the count target is
        // capped at 100.
        int iPreVoltage = (int)((float)preVoltage / mbrStageData.stage.requiringScore * 100.0f);
        int iAfterVoltage = (int)((float)afterVoltage / mbrStageData.stage.requiringScore * 100.0f);
        V_VOLTAGE.text = string.Format(voltageFormat, iPreVoltage);
        voltageGauge.UpdateGauge(iPreVoltage / 100.0f );
        mbrVoltageValue.fFrom = iPreVoltage;
        mbrVoltageValue.fTo = Mathf.Min(100, iAfterVoltage);
        mbrVoltageValue.fDuration = mbrAnimTime;
        mbrVoltageValue.Reset();

        string restVoltageFormat = HpLocalizeManager.GetMessage("marathon/challenge_stage_rest_voltage").message;
        // Rest voltage is requiringScore minus the score: with 600 required, 450 before and 540
        // after, it counts down from 150 to 60.
        V_REST_VOLTAGE.text = string.Format(restVoltageFormat, mbrStageData.stage.requiringScore - preVoltage);
        mbrRestVoltageValue.sFrom = mbrStageData.stage.requiringScore - preVoltage;
        mbrRestVoltageValue.sTo = mbrStageData.stage.requiringScore - afterVoltage;
        mbrRestVoltageValue.fDuration = mbrAnimTime;
        mbrRestVoltageValue.Reset();
        
        mbrLimitSeconds = (int)(mbrStageData.endAt - HpAPIManager.GetServerTime());
        UpdateStageLimitTimeUi();
    }

    private void UpdateUi()
    {
        if ( mbrAnimProcess == eANIM_PROCESS.VOLTAGE )
        {
            mbrVoltageValue.Progress();
            string voltageFormat = HpLocalizeManager.GetMessage("common/percentage").message;
            float iVoltage = mbrVoltageValue.fNow / 100.0f;
            V_VOLTAGE.text = string.Format(voltageFormat, (int)mbrVoltageValue.fNow);
            

            mbrGaugeUpTime += Time.deltaTime;
            if (mbrGaugeUpTime >= c_GAUGE_UP_PLAY_SE_TIME)
            {
                mbrGaugeUpTime = 0.0f;
                HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_RESULT_003);
            }
            voltageGauge.UpdateGauge(iVoltage);


            mbrRestVoltageValue.Progress();
            string restVoltageFormat = HpLocalizeManager.GetMessage("marathon/challenge_stage_rest_voltage").message;
            V_REST_VOLTAGE.text = string.Format(restVoltageFormat, mbrRestVoltageValue.sNow);

            // The step ends only when both the percent and the rest count report IsEnd.
            if ( mbrVoltageValue.IsEnd() && mbrRestVoltageValue.IsEnd() )
            {
                NextProcess();
            }
        }

        // Once the countdown reaches 0 it is no longer refreshed, so the label keeps its last
        // value.
        if (mbrLimitSeconds > 0)
        {
            UpdateStageLimitTimeUi();
        }
    }


    private void UpdateStageLimitTimeUi()
    {
        // Remaining seconds are taken from endAt and the client clock and clamped at 0; for an
        // endAt 125 seconds ahead, 125 goes to DevideSecondToMinuteAndSeconds and its two out
        // values fill the limit format.
        mbrLimitSeconds = (int)(mbrStageData.endAt - HpDef.GetCurrentClientTime());
        mbrLimitSeconds = Mathf.Max(mbrLimitSeconds, 0);

        int minutes = 0;
        int seconds = 0;
        HpDef.DevideSecondToMinuteAndSeconds(mbrLimitSeconds, out minutes, out seconds);
        string limitTimeFormat = HpLocalizeManager.GetMessage("marathon/limit_tile").message;
        V_LIMIT_TIME.text = string.Format(limitTimeFormat, minutes, seconds);
    }

    /// <summary>
    /// Called by the next button and by UpdateUi when the count ends. In VOLTAGE it writes both
    /// target values so a press skips the count; in START it does nothing.
    /// </summary>
    void NextProcess()
    {
        if ( mbrAnimProcess == eANIM_PROCESS.VOLTAGE )
        {
            string voltageFormat = HpLocalizeManager.GetMessage("common/percentage").message;
            float iVoltage = mbrVoltageValue.fTo / 100.0f;
            V_VOLTAGE.text = string.Format(voltageFormat, (int)mbrVoltageValue.fTo);
            voltageGauge.UpdateGauge(iVoltage);
            string restVoltageFormat = HpLocalizeManager.GetMessage("marathon/challenge_stage_rest_voltage").message;
            V_REST_VOLTAGE.text = string.Format(restVoltageFormat, mbrRestVoltageValue.sTo);
            
            mbrAnimProcess = eANIM_PROCESS.END;
        }
        else if ( mbrAnimProcess == eANIM_PROCESS.END )
        {
            HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001);
            // Leaving this page is left to the data set's preparation request.
            s_STAGE_DATA_SET.RequestChallengeStagePreparation();
        }
    }
}
