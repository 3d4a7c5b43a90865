/*
 * Lets the player toggle stamina and LP notifications. Start loads both flags from local data,
 * defaulting to on, and mirrors them on the toggle buttons. Each tap flips the flag and its button
 * together. Nothing is stored until SaveNotificationSettings writes both keys and saves. After
 * loading and after saving, if either flag is on and notifications are not permitted, a message
 * window offers to cancel or to open the app settings.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HpDialogNotificationSettingsParts : MonoBehaviour
{
	public HpButtonEX staminaButton;
	public HpButtonEX lpButton;

	private bool mbrIsActiveStaminaNotification = false;
	private bool mbrIsActiveLpNotification = false;

	private void Start()
	{
		ErrorCheckPublicOjbect();

		mbrIsActiveStaminaNotification = HpLocalDataManager.Get<bool>("STAMINA_NOTIFICATION", true, string.Empty);
		mbrIsActiveLpNotification = HpLocalDataManager.Get<bool>("LP_NOTIFICATION", true, string.Empty);

		staminaButton.SwitchToggle(mbrIsActiveStaminaNotification);
		lpButton.SwitchToggle(mbrIsActiveLpNotification);

		staminaButton.OnClickUp(() => 
		{
			// The flag and the button change together, so the saved value always matches what the
			// button shows.
			mbrIsActiveStaminaNotification = !mbrIsActiveStaminaNotification;
			staminaButton.SwitchToggle(mbrIsActiveStaminaNotification);
		});

		lpButton.OnClickUp(() => 
		{
			mbrIsActiveLpNotification = !mbrIsActiveLpNotification;
			lpButton.SwitchToggle(mbrIsActiveLpNotification);
		});

		ValidateAppSettings();
	}

	public void SaveNotificationSettings()
	{
		HpLocalDataManager.Set<bool>("STAMINA_NOTIFICATION", mbrIsActiveStaminaNotification, string.Empty);
		HpLocalDataManager.Set<bool>("LP_NOTIFICATION", mbrIsActiveLpNotification, string.Empty);
		HpLocalDataManager.Save(string.Empty);

		ValidateAppSettings();
	}

	private void ValidateAppSettings()
	{
		// With both flags off no permission is needed, so no alert is shown.
		if(mbrIsActiveLpNotification || mbrIsActiveStaminaNotification)
		{
			if(!LocalNotificationManager.IsNotificationPermitted())
			{
				HpDialogMessageWindow.SetTexts(string.Empty, HpLocalizeManager.GetMessage("system/notification_settings_alert").message);
				HpDialogCommonWindowBase.AddButton(false, "common/cancel_button", HpDialogCommonWindowBase.Close);
				HpDialogCommonWindowBase.AddButton(true, "common/ok_button", () =>
				{
					LocalNotificationManager.OpenAppSetting();
					HpDialogCommonWindowBase.Close();
				});

				HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS, null, true);
			}
		}
	}

	private void ErrorCheckPublicOjbect()
	{
	}
}
