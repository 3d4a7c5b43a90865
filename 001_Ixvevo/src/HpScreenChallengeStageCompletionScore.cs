/*
 * Animates the score page of the challenge stage result: the recruited audience count, then the
 * live level and experience gauge, then the voltage percentage. Input arrives through the static
 * SetInputParam; Start builds the initial labels and waits for the switch-in, after which Update
 * runs the step named by mbrAnimProcess. Each step calls NextProcess when it finishes, and the
 * next button calls it too to skip the running step to its end values; in END a press moves the
 * switch list on. The level and experience animation state lives in the shared data set, which
 * InitLevelAndExp prepares in Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenChallengeStageCompletionScore : MonoBehaviour
{
    public static HpChallengeStageDataSet s_STAGE_DATA_SET = null;
    public static Sprite s_FOCUS_IDOL;
    /// <summary>
    /// Seconds of summed frame time between tick sounds in the audience and voltage steps; at 60
    /// fps (about 0.0167 s a frame) 0.03 s is reached every second frame and 0.01 s every frame.
    /// </summary>
    const float c_GAUGE_UP_PLAY_SE_TIME = 0.03f;
    const float c_GAUGE_UP_PLAY_SE_TIME2 = 0.01f;

    public HpSwitchListItem		thisItem;
    public HpButtonEX			nextButton;

    public Image				focusIdolImage;
    public Text					focusIdolComment;

    public Text					V_STAGE_NAME;
    public Text					V_SPECTATORS_NUM;
    
    public Text					V_LIVE_LEVEL;
    public Animation			levelUpAnim;
    public HpUIGauge			liveLevelExpGauge;

    public HpUIGauge			voltageGauge;
    public Text					V_VOLTAGE;

	/// <summary>
	/// START stays idle until the list item finishes switching in; END waits for a button press.
	/// </summary>
	private enum eANIM_PROCESS
    {
        START,
        SPECTATORS,
        LIVE_LEVEL,
        VOLTAGE,
        END,
    }
    private eANIM_PROCESS		mbrAnimProcess;
    private float				mbrAnimTime = 3.0f;
    private HpFromToValue		mbrSpectatorsValue;
    private HpFromToValueFloat	mbrVoltageValue;
    private float               mbrGaugeUpTime = 0.0f;
    private float               mbrGaugeUpTime2 = 0.0f;

    void OnDestroy()
    {
        s_STAGE_DATA_SET = null;
    }
    
	void Start ()
    {
        ErrorCheck();
        
        Init();
        
        thisItem.OnSwitchInEnd = () => { mbrAnimProcess = eANIM_PROCESS.SPECTATORS; };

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
        // Has to be called before this component's Start, since Init reads the data set without
        // checks.
        s_STAGE_DATA_SET            = pStageDataSet;
        s_FOCUS_IDOL                = pFocusIdol;
    }

	private void ErrorCheck ()
    {
	}

    private void Init()
    {
        string stageType = string.Empty;
        var currentStage = s_STAGE_DATA_SET.stageData;
        var resultStage = s_STAGE_DATA_SET.resultData.stageData;

        if ( s_STAGE_DATA_SET.stageType == HpDef.eEVENT_STAGE_TYPE.NORMAL_STAGE )
        {
            stageType = HpLocalizeManager.GetMessage("marathon/challenge_stage").message;
        }
        else if ( s_STAGE_DATA_SET.stageType == HpDef.eEVENT_STAGE_TYPE.ENCORE_STAGE )
        {
            stageType = HpLocalizeManager.GetMessage("marathon/encore_stage").message;
        }

        focusIdolImage.sprite = s_FOCUS_IDOL;
        focusIdolImage.SetNativeSize();

        focusIdolComment.text = s_STAGE_DATA_SET.FindFocusCardWord(true);

        string stageNameFormat = HpLocalizeManager.GetMessage("marathon/challenge_stage_name").message;
        V_STAGE_NAME.text = string.Format(stageNameFormat, stageType, resultStage.stage.level);

        string spectatorsFormat = HpLocalizeManager.GetMessage("marathon/audience_recruitment_unit").message;
        V_SPECTATORS_NUM.text = string.Format(spectatorsFormat, 0);
        mbrSpectatorsValue = new HpFromToValue();
        mbrSpectatorsValue.sFrom = 0;
        mbrSpectatorsValue.sTo = resultStage.stage.acquireCompetitionExp;
        mbrSpectatorsValue.fDuration = mbrAnimTime;
        mbrSpectatorsValue.Reset();
        
        V_LIVE_LEVEL.text = s_STAGE_DATA_SET.liveLevel.ToString();
        // InitLevelAndExp sets up the level and experience animation inside the data set over
        // mbrAnimTime seconds, and the gauge starts from its current rate.
        s_STAGE_DATA_SET.InitLevelAndExp(mbrAnimTime);
        liveLevelExpGauge.UpdateGauge(s_STAGE_DATA_SET.GetLevelAndExpCurrentExpRate());

        string voltageFormat = HpLocalizeManager.GetMessage("common/percentage").message;
        int preVoltage = currentStage.totalScore;
        int afterVoltage = resultStage.totalScore;
        // Voltage is the score as a truncated percent of requiringScore: 450 of 600 gives 75 and
        // 720 of 600 gives 120, and the count target is then capped at 100.
        int iPreVoltage = (int)((float)preVoltage / resultStage.stage.requiringScore * 100.0f);
        int iAfterVoltage = (int)((float)afterVoltage / resultStage.stage.requiringScore * 100.0f);
        V_VOLTAGE.text = string.Format(voltageFormat, iPreVoltage);
        voltageGauge.UpdateGauge(iPreVoltage / 100.0f );

        mbrVoltageValue = new HpFromToValueFloat();
        mbrVoltageValue.fFrom = iPreVoltage;
        mbrVoltageValue.fTo = Mathf.Min(100 ,iAfterVoltage );
        mbrVoltageValue.fDuration = mbrAnimTime;
        mbrVoltageValue.Reset();
    }

    private void UpdateUi()
    {
        if ( mbrAnimProcess == eANIM_PROCESS.SPECTATORS )
        {
            ProcessSpectators();
        }
        else if ( mbrAnimProcess == eANIM_PROCESS.LIVE_LEVEL )
        {
            ProcessLiveLevel();
        }
        else if ( mbrAnimProcess == eANIM_PROCESS.VOLTAGE )
        {
            ProcessVoltage();
        }
    }

    void ProcessSpectators()
    {
        mbrSpectatorsValue.Progress();
        string spectatorsFormat = HpLocalizeManager.GetMessage("marathon/audience_recruitment_unit").message;
        V_SPECTATORS_NUM.text = string.Format(spectatorsFormat, mbrSpectatorsValue.sNow);

        mbrGaugeUpTime += Time.deltaTime;
        if (mbrGaugeUpTime >= c_GAUGE_UP_PLAY_SE_TIME)
        {
            mbrGaugeUpTime = 0.0f;
            HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_RESULT_002);
        }

        if ( mbrSpectatorsValue.IsEnd() )
        {
            NextProcess();
        }
    }
    
    void ProcessLiveLevel()
    {
        // LevelAndExpProgress advances the data set's animation one frame and reports a level-up;
        // the label and gauge are then read back from the data set's current values.
        var isLevelUp = s_STAGE_DATA_SET.LevelAndExpProgress();

        if (isLevelUp)
        {
            HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_LVUP_001);
        }
        
        V_LIVE_LEVEL.text = s_STAGE_DATA_SET.GetLevelAndExpCurrentLevel().ToString();
        liveLevelExpGauge.UpdateGauge(s_STAGE_DATA_SET.GetLevelAndExpCurrentExpRate());
        
        if ( isLevelUp )
        {
            levelUpAnim.Play();
        }

        if ( s_STAGE_DATA_SET.IsEndLevelAndExpAnim() )
        {
            NextProcess();
        }
    }

    void ProcessVoltage()
    {
        mbrVoltageValue.Progress();
        
        string voltageFormat = HpLocalizeManager.GetMessage("common/percentage").message;
        // The gauge takes a 0 to 1 rate, so the percent is divided by 100, while the label shows
        // it truncated to a whole number.
        float iVoltage = mbrVoltageValue.fNow / 100.0f;
        V_VOLTAGE.text = string.Format(voltageFormat, (int)mbrVoltageValue.fNow);


        mbrGaugeUpTime2 += Time.deltaTime;
        if (mbrGaugeUpTime2 >= c_GAUGE_UP_PLAY_SE_TIME2)
        {
            mbrGaugeUpTime2 = 0.0f;
            HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_RESULT_003);
        }

        voltageGauge.UpdateGauge(iVoltage);

        if ( mbrVoltageValue.IsEnd() )
        {
            NextProcess();
        }
    }

    void NextProcess()
    {
        if ( mbrAnimProcess == eANIM_PROCESS.SPECTATORS )
        {
            string spectatorsFormat = HpLocalizeManager.GetMessage("marathon/audience_recruitment_unit").message;
            V_SPECTATORS_NUM.text = string.Format(spectatorsFormat, mbrSpectatorsValue.sTo);
            mbrAnimProcess = eANIM_PROCESS.LIVE_LEVEL;
        }
        else if ( mbrAnimProcess == eANIM_PROCESS.LIVE_LEVEL )
        {
            // Skipping jumps the data set's animation to its end; the label shows the end level,
            // and the level-up animation plays when SkipLevelAndExpAnim returns true.
            var isLevelUp = s_STAGE_DATA_SET.SkipLevelAndExpAnim();

            V_LIVE_LEVEL.text = s_STAGE_DATA_SET.GetLevelAndExpEndLevel().ToString();
            liveLevelExpGauge.UpdateGauge(s_STAGE_DATA_SET.GetLevelAndExpCurrentExpRate());
            
            if ( isLevelUp )
            {
                levelUpAnim.Play();
            }

            mbrAnimProcess = eANIM_PROCESS.VOLTAGE;
        }
        else if ( mbrAnimProcess == eANIM_PROCESS.VOLTAGE )
        {
            string voltageFormat = HpLocalizeManager.GetMessage("common/percentage").message;
            float iVoltage = mbrVoltageValue.fTo / 100.0f;
            V_VOLTAGE.text = string.Format(voltageFormat, (int)mbrVoltageValue.fTo);
            voltageGauge.UpdateGauge(iVoltage);
            
            mbrAnimProcess = eANIM_PROCESS.END;
        }
        else if ( mbrAnimProcess == eANIM_PROCESS.END )
        {
            HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001);
            // A press in END hands control to item 2 of the switch list.
            thisItem.SwitchScreen(2);
        }
    }
}
