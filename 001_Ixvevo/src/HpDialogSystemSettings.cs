/*
 * System settings dialog with volume and notification tabs, switched by toggle buttons that show
 * one panel at a time. Closing without saving restores the volume part's cached setting once the
 * pop-down ends. Saving stores the notification settings instead.
 */
using UnityEngine;

public class HpDialogSystemSettings : MonoBehaviour
{
	enum	eSYSTEM_SETTINGS_TYPE
	{
		VOLUME,
		NOTIFICATION,
	}

	public	HpDialog							thisDialog;                // ダイアログ本体
	public	HpButtonEX							closeButton;               //閉じるボタン
	public	HpButtonEX							volumeButton;
	public	HpButtonEX							notificationButton;
	public	HpButtonEX							saveSettingsButton;

	public	GameObject							volumeSettingsObject;
	public	GameObject							notificationSettingsObject;

	public	HpDialogVolumeSettingsParts			volumeSettingsManager;
	public	HpDialogNotificationSettingsParts	notificationSettingsManager;

	private	eSYSTEM_SETTINGS_TYPE				mbrCurrentSettingsType	= eSYSTEM_SETTINGS_TYPE.VOLUME;

	private void Start()
	{
		ErrorCheckPublicObject();
		closeButton.OnClickUp(thisDialog.CloseDialog);
		// Runs at the end of every close unless CbSaveSystemSettings clears it first.
		thisDialog.SetOnPopDownEnd(volumeSettingsManager.RestoreCachecVolumeSetting);
		saveSettingsButton.OnClickUp(CbSaveSystemSettings);
		volumeButton.OnClickUp(() => SwitchSettingsType(eSYSTEM_SETTINGS_TYPE.VOLUME));
		notificationButton.OnClickUp(() => SwitchSettingsType(eSYSTEM_SETTINGS_TYPE.NOTIFICATION));
	}

	private void CbSaveSystemSettings()
	{
		notificationSettingsManager.SaveNotificationSettings();
		// Cleared before closing so the cached volume restore does not undo the saved state.
		thisDialog.SetOnPopDownEnd(null);
		thisDialog.CloseDialog();
	}

	private void SwitchSettingsType(eSYSTEM_SETTINGS_TYPE settingsType)
	{
		// Starts at VOLUME, so pressing the volume tab first does nothing; toggles and panels
		// change only on a real switch.
		if(mbrCurrentSettingsType == settingsType)
		{
			return;
		}
		mbrCurrentSettingsType	= settingsType;

		// スイッチ
		bool isVolumeSetting	= settingsType == eSYSTEM_SETTINGS_TYPE.VOLUME;
		volumeButton.SwitchToggle(isVolumeSetting);
		notificationButton.SwitchToggle(!isVolumeSetting);

		// 表示
		volumeSettingsObject.SetActive(isVolumeSetting);
		notificationSettingsObject.SetActive(!isVolumeSetting);
	}
	
	private void ErrorCheckPublicObject()
	{
	}
}
