/*
 * Out-game volume panel. Start reads the saved BGM, sound-effect and voice volumes into the
 * sliders and into private caches. Every slider change saves all three current values and applies
 * them, and releasing the sound-effect or voice slider plays a sample. RestoreCachecVolumeSetting
 * writes the cached values back, and the default button asks for confirmation before it moves the
 * sliders to the defaults.
 */
using UnityEngine;

/// <summary>
/// 音量設定ダイアログ
/// </summary>
public class HpDialogVolumeSettingsParts : MonoBehaviour
{
	/// <summary>
	/// Index passed to PlayInitialTitleCall for the voice sample; OnDestroy calls
	/// UnloadInitialTitleCall.
	/// </summary>
	const int               c_SAMPLE_VOICE_INDEX = 2;

    const string            c_SCREEN_NAME = "ScreenMenu";

	public HpButtonEX       defaultSettingButton;

	public HpDialogSettingsVolumeSlider bgmSlider;
	public HpDialogSettingsVolumeSlider soundEffectSlider;
	public HpDialogSettingsVolumeSlider voiceSlider;

	/// <summary>
	/// Filled once in Start and never updated by slider changes, so restoring returns to the values
	/// the panel opened with.
	/// </summary>
	private float           mbrBgmVolumeCache = 0f;
	private float           mbrSoundEffectVolumeCache = 0f;
	private float           mbrVoiceVolumeCache = 0f;

	void OnDestroy()
	{
		HpUIAudioPlayer.UnloadInitialTitleCall();
	}

	void Start()
	{
		ErrorCheckPublicObject();

		// The out parameters fill the caches first, and the sliders are set from them afterwards.
		HpUIAudioPlayer.GetVolume
            ( out mbrBgmVolumeCache, 
              out mbrSoundEffectVolumeCache, 
              out mbrVoiceVolumeCache, 
              HpUIAudioPlayer.eVOLUME_TYPE.OUTGAME);

		bgmSlider.SetVolume(mbrBgmVolumeCache);
		soundEffectSlider.SetVolume(mbrSoundEffectVolumeCache);
		voiceSlider.SetVolume(mbrVoiceVolumeCache);

		bgmSlider.SetOnValueChangedCallBack(CbSaveVolumeSettings);
		soundEffectSlider.SetOnValueChangedCallBack(CbSaveVolumeSettings);
		voiceSlider.SetOnValueChangedCallBack(CbSaveVolumeSettings);

		soundEffectSlider.SetOnUserOperationEndCallback(CbPlaySampleSoundEffect);
		voiceSlider.SetOnUserOperationEndCallback(CbPlaySapmleVoice);

		defaultSettingButton.OnClickUp(CbRestoreDefaultSettings);
    }

	public void RestoreCachecVolumeSetting()
	{
		HpUIAudioPlayer.SaveVolume
            ( mbrBgmVolumeCache,
              mbrSoundEffectVolumeCache, 
              mbrVoiceVolumeCache,
              HpUIAudioPlayer.eVOLUME_TYPE.OUTGAME);

        HpUIAudioPlayer.SetVolumeSetting(HpUIAudioPlayer.eVOLUME_TYPE.OUTGAME);
	}

	private void CbRestoreDefaultSettings()
	{
		HpDialogMessageWindow.SetCodes("common/confirm", "system/confirm_restore_volume");
		HpDialogCommonWindowBase.AddButton(true, "common/ok_button",
            () =>
			{
				bgmSlider.SetVolume(HpDef.c_DEFAULT_BGM_VOLUME);
				soundEffectSlider.SetVolume(HpDef.c_DEFAULT_SE_VOLUME);
				voiceSlider.SetVolume(HpDef.c_DEFAULT_VOICE_VOLUME);

				// Closes the confirmation window only after the three sliders are moved.
				HpDialogCommonWindowBase.Close();
			});
        
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
	}

    private void CbPlaySampleSoundEffect()
    {
        HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001);
    }

    private void CbPlaySapmleVoice()
    {
        HpUIAudioPlayer.PlayInitialTitleCall(c_SAMPLE_VOICE_INDEX);
    }

	private void CbSaveVolumeSettings()
    {
		HpUIAudioPlayer.SaveVolume
            (
                bgmSlider.GetVolume(),
                soundEffectSlider.GetVolume(),
                voiceSlider.GetVolume(),
                HpUIAudioPlayer.eVOLUME_TYPE.OUTGAME
            );

        // Saving is followed by SetVolumeSetting for the same out-game type, the same pair
        // RestoreCachecVolumeSetting uses.
        HpUIAudioPlayer.SetVolumeSetting(HpUIAudioPlayer.eVOLUME_TYPE.OUTGAME);
	}

	private void ErrorCheckPublicObject()
	{
        
	}
}
