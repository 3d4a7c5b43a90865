/*
 * Runs a three-tab live settings dialog covering display (operation type, effects, note timing,
 * note sound, rhythm icon), volume and MV lyrics. Start wires every control, selects the display
 * tab, loads the current live volumes into the sliders and applies the settings object obtained
 * from the static param to the toggles and the timing slider. Toggle handlers write straight into
 * that object, and the volume sliders apply volume at once for preview. OK saves the volumes and
 * the object and then switches back to outgame volume. Close and the back key switch back without
 * saving and clear the static param. SetInputParam must be called before Start.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ライブ設定ダイアログ
/// </summary>
public class HpDialogLiveSetting : MonoBehaviour
{
    /// <summary>
    /// Values are used only in equality checks inside SwitchTab.
    /// </summary>
    private enum eTAB
    {
        DISPLAY,
        MUSIC,
        MV
    }

    /// <summary>
    /// Passed to PlayInitialTitleCall to choose the voice sample played after the voice slider is
    /// released.
    /// </summary>
    private const int c_SAMPLE_VOICE_INDEX = 2;

    [SerializeField]
    private HpDialog thisDialog = null;
    [SerializeField]
    private HpButtonEX buttonOK = null;
    [SerializeField]
    private HpButtonEX buttonClose = null;
    [SerializeField]
    private HpButtonEX toggleButtonDisplayTab = null;
    [SerializeField]
    private HpButtonEX toggleButtonMusicTab = null;
    [SerializeField]
    private HpButtonEX toggleButtonMusicVideoTab = null;

    [SerializeField]
    [Header("タブ切り替え時の、タブテキストの色")]
    private Color textColorCurrentTab = Color.white;
    [SerializeField]
    private Color textColorUnselectedTab = Color.white;
    [SerializeField]
    private Text textButtonDisplayTab = null;
    [SerializeField]
    private Text textButtonMusicTab = null;
    [SerializeField]
    private Text textButtonMusicVideoTab = null;
    /// <summary>
    /// Filled in Start from each tab label and recolored on every tab switch.
    /// </summary>
    private Outline[] mbrOutlinesDisplayTab = null;
    private Outline[] mbrOutlinesMusicTab = null;
    private Outline[] mbrOutlinesMusicVideoTab = null;
    [SerializeField]
    private Color outlineColorCurrentTab = Color.white;
    [SerializeField]
    private Color outlineColorUnselectedTab = Color.white;

    // 「起動時にメモリ展開しない様に」させる為に渡すための入力パラメータ
    private static HpDialogLiveSettingParam s_LIVE_SETTING_PARAM = null;
    /// <summary>
    /// Obtained from the param in Start and edited in place by every toggle handler; it is written
    /// to storage only in cbOnOKClicked.
    /// </summary>
    private HpLocalDataLiveSetting mbrLiveSetting = null;

    [SerializeField]
    private GameObject tabGroupMusicSetting = null;
    [SerializeField]
    private HpDialogSettingsVolumeSlider sliderMusic;
    [SerializeField]
    private HpDialogSettingsVolumeSlider sliderSound;
    [SerializeField]
    private HpDialogSettingsVolumeSlider sliderVoice;
    [SerializeField]
    private HpButtonEX buttonRestoreVolumeSettings = null;

    [SerializeField]
    private GameObject tabGroupDisplaySetting = null;
    [SerializeField]
    private HpButtonEX[] toggleButtonsLiveOperation = null;      // [typeValue == eLIVE_OPERATION_TYPE] にすること
    [SerializeField]
    private HpButtonEX toggleButtonEffectOn = null;
    [SerializeField]
    private HpButtonEX toggleButtonEffectOff = null;
    [SerializeField]
    private Slider sliderTiming = null;
    [SerializeField]
    private Text textTiming = null;
    [SerializeField]
    private HpButtonEX buttonRestoreTiming = null;
    [SerializeField]
    private HpButtonEX buttonShowTimingAdjustment = null;
    [SerializeField]
    private HpButtonEX[] toggleButtonsNoteSound = null;         // [typeValue == eNOTE_SOUND_TYPE] にすること
    [SerializeField]
    private HpButtonEX[] toggleButtonsRhythmIconDesign = null;  // [typeValue == eNOTE_VISUAL_TYPE] にすること
    [SerializeField]
    private HpButtonEX buttonGotoPracticeLive = null;

    [SerializeField]
    private GameObject tabGroupMusicVideoSetting = null;
    [SerializeField]
    private HpButtonEX toggleButtonLyricsShow = null;
    [SerializeField]
    private HpButtonEX toggleButtonLyricsHide = null;


    private void Awake()
    {
    }

    /// <summary>
    /// Unloads the title-call voice that cbPlayOnceVoice may have loaded.
    /// </summary>
    private void OnDestroy()
    {
        HpUIAudioPlayer.UnloadInitialTitleCall();
    }

    private void Start()
    {
        // GetComponents returns every Outline on each label; these must be filled before SwitchTab
        // below recolors them.
        mbrOutlinesDisplayTab = textButtonDisplayTab.GetComponents<Outline>();
        mbrOutlinesMusicTab = textButtonMusicTab.GetComponents<Outline>();
        mbrOutlinesMusicVideoTab = textButtonMusicVideoTab.GetComponents<Outline>();

        buttonOK.OnClickUp( cbOnOKClicked );
        buttonClose.OnClickUp( cbOnCloseClicked );
        // The back key shares the close handler, so it also discards changes.
        thisDialog.OnBackKeyPressed( cbOnCloseClicked );

        toggleButtonDisplayTab.OnClickUp( () => { SwitchTab(eTAB.DISPLAY); } );
        toggleButtonMusicTab.OnClickUp( () => { SwitchTab( eTAB.MUSIC ); } );
        toggleButtonMusicVideoTab.OnClickUp( () => { SwitchTab( eTAB.MV ); } );


        buttonRestoreVolumeSettings.OnClickUp( cbOnRestoreVolumeSettingsButtonClicked );

        for(int buttonIndex = 0;buttonIndex < toggleButtonsLiveOperation.Length;buttonIndex++)
        {
            // A fresh variable for each pass is needed because a C# for-loop variable is shared by
            // every iteration, so without the copy each lambda would see the final value, the
            // array length.
            int bindedIndex = buttonIndex;
            toggleButtonsLiveOperation[buttonIndex].OnClickUp( () => { SwitchOperationSetting(bindedIndex); } );
        }

        toggleButtonEffectOn.OnClickUp( () => { SwitchEnableLiveEffect(true); } );
        toggleButtonEffectOff.OnClickUp( () => { SwitchEnableLiveEffect(false); } );

        buttonRestoreTiming.OnClickUp( cbOnRestoreTimingButtonClicked );
        buttonShowTimingAdjustment.OnClickUp( cbOnShowTimingAdjustmentClicked );
        // Registered before the slider value is set at the end of Start, so that assignment, when
        // it changes the value, updates the label and writes noteLatency back through both
        // conversions.
        sliderTiming.onValueChanged.AddListener( cbOnSliderTimingValueChanged );
        for(int buttonIndex = 0;buttonIndex < toggleButtonsNoteSound.Length;buttonIndex++)
        {
            int bindedIndex = buttonIndex;
            toggleButtonsNoteSound[buttonIndex].OnClickUp( () => { SwitchNoteSoundType(bindedIndex); } );
        }
        for (int buttonIndex = 0; buttonIndex < toggleButtonsRhythmIconDesign.Length; buttonIndex++)
        {
            int bindedIndex = buttonIndex;
            toggleButtonsRhythmIconDesign[buttonIndex].OnClickUp( () => { SwitchRhythmIconDesign(bindedIndex); } );
        }
        buttonGotoPracticeLive.OnClickUp( cbOnPracticeLiveClicked );


        toggleButtonLyricsShow.OnClickUp( () => { SwitchLyricsDisplaySetting(true); } );
        toggleButtonLyricsHide.OnClickUp( () => { SwitchLyricsDisplaySetting(false); } );


        SwitchTab( eTAB.DISPLAY );
        float initialMusicVolume, initialSoundEffectVolume, initialVoiceVolume;
        // Reads the saved live-volume levels through out parameters, for use once the sliders are
        // set below.
        HpUIAudioPlayer.GetVolume(out initialMusicVolume, out initialSoundEffectVolume, out initialVoiceVolume, HpUIAudioPlayer.eVOLUME_TYPE.LIVE);

        // Needs SetInputParam called first; mbrLiveSetting must be assigned before the Switch
        // calls below, which write into it.
        mbrLiveSetting = s_LIVE_SETTING_PARAM.GetLiveSetting();
        sliderMusic.SetVolume( initialMusicVolume );
        sliderSound.SetVolume( initialSoundEffectVolume );
        sliderVoice.SetVolume( initialVoiceVolume );
        // These callbacks are hooked only after the initial SetVolume calls above.
        sliderMusic.SetOnValueChangedCallBack( cbSetVolume );
        sliderSound.SetOnValueChangedCallBack( cbSetVolume );
        sliderVoice.SetOnValueChangedCallBack( cbSetVolume );

        sliderSound.SetOnUserOperationEndCallback(cbPlayOnceSoundEffect);
        sliderVoice.SetOnUserOperationEndCallback(cbPlayOnceVoice);

        // Enum values double as toggle indices, so each array must be ordered to match its enum.
        SwitchOperationSetting( (int)mbrLiveSetting.liveOperationType );
        SwitchEnableLiveEffect( mbrLiveSetting.isEffectEnabled );
        SwitchNoteSoundType( (int)mbrLiveSetting.noteSoundType );
        SwitchRhythmIconDesign( (int)mbrLiveSetting.noteVisualType );
        // Maps the stored latency to the slider scale; for example, -1000 gives 0, 0 gives 100 and
        // 1000 gives 200.
        sliderTiming.value = HpLocalDataLiveSetting.ConvertNoteLatencyInToOut( mbrLiveSetting.noteLatency );
        SwitchLyricsDisplaySetting(mbrLiveSetting.doShowLyricsOnMV);
    }

    public static void SetInputParam(HpDialogLiveSettingParam param)
    {
        s_LIVE_SETTING_PARAM = param;
    }

    private void cbOnOKClicked()
    {
        // Saves the slider levels as live volume, then makes outgame volume active again before
        // the settings object is saved.
        HpUIAudioPlayer.SaveVolume( sliderMusic.GetVolume(), sliderSound.GetVolume(), sliderVoice.GetVolume(), HpUIAudioPlayer.eVOLUME_TYPE.LIVE );
        HpUIAudioPlayer.SetVolumeSetting( HpUIAudioPlayer.eVOLUME_TYPE.OUTGAME );
        HpLocalDataLiveSetting.SaveLiveSetting(mbrLiveSetting);

        thisDialog.CloseDialog();
    }

    private void cbOnCloseClicked()
    {
        // Only this path clears the static param; OK leaves it set.
        s_LIVE_SETTING_PARAM = null;
        HpUIAudioPlayer.SetVolumeSetting( HpUIAudioPlayer.eVOLUME_TYPE.OUTGAME );
        thisDialog.CloseDialog();
    }

    /// <summary>
    /// Toggles, group panels, text colors and outlines are all driven by the same comparison, so
    /// exactly one tab shows as selected.
    /// </summary>
    private void SwitchTab( eTAB nextActivateTab )
    {
        toggleButtonDisplayTab.SwitchToggle( nextActivateTab == eTAB.DISPLAY );
        toggleButtonMusicTab.SwitchToggle( nextActivateTab == eTAB.MUSIC );
        toggleButtonMusicVideoTab.SwitchToggle( nextActivateTab == eTAB.MV );

        tabGroupDisplaySetting.SetActive( nextActivateTab == eTAB.DISPLAY );
        tabGroupMusicSetting.SetActive( nextActivateTab == eTAB.MUSIC );
        tabGroupMusicVideoSetting.SetActive( nextActivateTab == eTAB.MV );


        SwitchTabButtonTextColor(textButtonDisplayTab, nextActivateTab == eTAB.DISPLAY);
        SwitchTabButtonTextColor(textButtonMusicTab, nextActivateTab == eTAB.MUSIC);
        SwitchTabButtonTextColor(textButtonMusicVideoTab, nextActivateTab == eTAB.MV);

        SwitchOutlinesColor(mbrOutlinesDisplayTab, nextActivateTab == eTAB.DISPLAY);
        SwitchOutlinesColor(mbrOutlinesMusicTab, nextActivateTab == eTAB.MUSIC);
        SwitchOutlinesColor(mbrOutlinesMusicVideoTab, nextActivateTab == eTAB.MV);
    }

    private void SwitchTabButtonTextColor( Text text, bool isSelected )
    {
        if (isSelected)
        {
            text.color = this.textColorCurrentTab;
        }
        else
        {
            text.color = this.textColorUnselectedTab;
        }
    }

    private void SwitchOutlinesColor( Outline[] outlines, bool isSelected )
    {
        // An empty outline array leaves nothing to recolor.
        foreach (var outline in outlines)
        {
            if (isSelected)
            {
                outline.effectColor = this.outlineColorCurrentTab;
            }
            else
            {
                outline.effectColor = this.outlineColorUnselectedTab;
            }
        }
    }

    // 全体設定

    private void cbOnRestoreVolumeSettingsButtonClicked()
    {
        // The three volume sliders return to their defaults only if OK is pressed in this
        // confirmation window.
        HpDialogMessageWindow.SetCodes("common/confirm", "system/confirm_restore_volume");
        HpDialogCommonWindowBase.AddButton( true, "common/ok_button", () => 
        {
            sliderMusic.SetVolume( HpDef.c_DEFAULT_BGM_VOLUME );
            sliderSound.SetVolume( HpDef.c_DEFAULT_SE_VOLUME );
            sliderVoice.SetVolume( HpDef.c_DEFAULT_VOICE_VOLUME );
            HpDialogCommonWindowBase.Close();
        } );
        HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS );
    }

    private void cbSetVolume()
    {
        // Applies all three slider levels right away so the user hears the change; nothing is
        // saved until OK.
        HpUIAudioPlayer.SetVolume( sliderMusic.GetVolume(), sliderSound.GetVolume(), sliderVoice.GetVolume() );
    }


    // 演出設定

    private void SwitchOperationSetting(int typeValue)
    {
        for(int buttonIndex = 0;buttonIndex < this.toggleButtonsLiveOperation.Length;buttonIndex++)
        {
            // A typeValue outside the array range leaves every toggle off, but it is still cast
            // into the setting.
            toggleButtonsLiveOperation[buttonIndex].SwitchToggle( buttonIndex == typeValue );
        }
        this.mbrLiveSetting.liveOperationType = (HpScreenOmniLive.eLIVE_OPERATION_TYPE)typeValue;
    }

    private void SwitchEnableLiveEffect(bool isEnabled)
    {
        this.toggleButtonEffectOn.SwitchToggle(isEnabled);
        this.toggleButtonEffectOff.SwitchToggle(!isEnabled);
        this.mbrLiveSetting.isEffectEnabled = isEnabled;
    }

    private void cbOnSliderTimingValueChanged(float sliderValue)
    {
        // The cast truncates, so 102.7 shows as 102 and is stored as (102 - 100) * 10 = 20.
        int showingValue = (int)sliderValue;
        textTiming.text = showingValue.ToString();
        mbrLiveSetting.noteLatency = HpLocalDataLiveSetting.ConvertNoteLatencyOutToIn(showingValue);
    }

    private void cbPlayOnceSoundEffect()
    {
        // Plays a single sound effect when the user releases the effect slider, so the new level
        // can be heard.
        HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001, false, false, 0f, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f);
    }
    private void cbPlayOnceVoice()
    {
        HpUIAudioPlayer.PlayInitialTitleCall(c_SAMPLE_VOICE_INDEX, true);
    }

    private void cbOnRestoreTimingButtonClicked()
    {
        // Resetting to 0 puts the slider at 100; if the value changes, the slider listener then
        // writes (100 - 100) * 10 = 0 back.
        mbrLiveSetting.noteLatency = 0;
        sliderTiming.value = (float)HpLocalDataLiveSetting.ConvertNoteLatencyInToOut(mbrLiveSetting.noteLatency);
    }

    private void cbOnShowTimingAdjustmentClicked()
    {
        // Lets the param seed and hook the rhythm trim screen before the screen change is
        // requested.
        s_LIVE_SETTING_PARAM.cbOnReqRhythmTrim();
        HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.RHYTHM_TRIM, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
    }

    private void SwitchNoteSoundType(int typeValue)
    {
        for (int buttonIndex = 0; buttonIndex < toggleButtonsNoteSound.Length; buttonIndex++)
        {
            toggleButtonsNoteSound[buttonIndex].SwitchToggle(buttonIndex == typeValue);
        }
        mbrLiveSetting.noteSoundType = (OrDef.eNOTE_SOUND_TYPE)typeValue;
    }

    private void SwitchRhythmIconDesign(int typeValue)
    {
        for (int buttonIndex = 0; buttonIndex < toggleButtonsRhythmIconDesign.Length; buttonIndex++)
        {
            toggleButtonsRhythmIconDesign[buttonIndex].SwitchToggle(buttonIndex == typeValue);
        }
        mbrLiveSetting.noteVisualType = (OrDef.eNOTE_VISUAL_TYPE)typeValue;
    }

    // プラクティスライブ遷移

    private void cbOnPracticeLiveClicked()
    {
        // Lets the param hand the settings and end callbacks to the practice live screen before
        // switching to it.
        s_LIVE_SETTING_PARAM.cbOnReqPracticeLive();
        HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.PRACTICE_LIVE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
    }


    // MV 設定

    private void SwitchLyricsDisplaySetting( bool show )
    {
        // The show and hide toggles are always set opposite to each other, and the choice is
        // stored in the settings.
        this.toggleButtonLyricsShow.SwitchToggle( show );
        this.toggleButtonLyricsHide.SwitchToggle( !show );
        this.mbrLiveSetting.doShowLyricsOnMV = show;
    }
}
