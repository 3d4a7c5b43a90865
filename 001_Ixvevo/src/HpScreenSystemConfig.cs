/*
 * Sets up the system configuration screen: a header whose back callback requests the menu screen,
 * plus click handlers for the my desk voice ON/OFF pair, the voice reset confirmation, and the
 * stamina and LP notification buttons. The ON/OFF pair only changes which of two state images
 * shows the enabled sprite. Each notification button flips the active state of its own objectA.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class HpScreenSystemConfig : MonoBehaviour
{
	// ユーザーデータの数値配置
	public string screenName;								// スクリーンユーザーデータ名
	
	public string stringOK;
	public string stringCancel;

	public Slider sliderBGMVol;
	public Slider sliderSEVol;
	public Slider sliderVoiceVol;

	public HpButtonEX btnMydeskVoiceON;						// マイデスクボイスの自動再生を ON 状態へ
	public HpButtonEX btnMydeskVoiceOFF;					// マイデスクボイスの自動再生を OFF 状態へ
	public Image imgMydeskVoiceON;							// マイデスクボイスの自動再生 ON の状態を表示
	public Image imgMydeskVoiceOFF;							// マイデスクボイスの自動再生 OFF の状態を表示

	public HpButtonEX btnVoiceReset;
	public string stringVoiceResetTitle;
	[Multiline]
	public string stringVoiceResetContent;

	public HpButtonEX btnNotifyStamina;						// スタミナ満タンプッシュ通知の ON/OFF
	public HpButtonEX btnNotifyLP;							// LP満タンプッシュ通知の ON/OFF

	public Sprite spriteConfigEnable;
	public Sprite spriteConfigDisable;

	void Start () 
	{
		// ヘッダー初期化
		HpUIScreenTitle.Load(this.transform, screenName, () =>
		{
			HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MENU, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
		});

		// 初期化
		btnMydeskVoiceON.OnClickUp(()=>
		{
			cbMydeskVoiceON();
		});

		btnMydeskVoiceOFF.OnClickUp(()=>
		{
			cbMydeskVoiceOFF();
		});

		btnVoiceReset.OnClickUp(()=>
		{
			cbResetVoiceConfig();
		});

		btnNotifyStamina.OnClickUp(()=>
		{
			cbStaminaNotifyChanged();
		});

		btnNotifyLP.OnClickUp(()=>
		{
			cbLPNotifyChanged();
		});
	} // public void Start()

	private void cbMydeskVoiceON()
	{
		SetAutoPlayingVoiceInMydesk(true);
	}

	private void cbMydeskVoiceOFF()
	{
		SetAutoPlayingVoiceInMydesk(false);
	}

	private void cbResetVoiceConfig()
	{
		// ダイアログを表示し、マイデスクのボイス再生状態に関する設定をリセットしてよいかどうかを確認
		HpDialogMessageWindow.SetTexts(stringVoiceResetTitle, stringVoiceResetContent);
		// Both buttons are added before the dialog is requested; false is passed for Cancel and
		// true for OK.
		HpDialogCommonWindowBase.AddButton(false, stringCancel, () => 
		{
			cbResetVoiceConfigCancel();
		});
		HpDialogCommonWindowBase.AddButton(true, stringOK, () => 
		{
			cbResetVoiceConfigOK();
		});
		HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
	}

	private void cbResetVoiceConfigOK()
	{
		HpDialogCommonWindowBase.Close();
	}

	private void cbResetVoiceConfigCancel()
	{
		HpDialogCommonWindowBase.Close();
	}

	private void cbStaminaNotifyChanged()
	{
		// Reads objectA's current activeSelf and sets the opposite, so on this screen the visible
		// object is the only record of the setting.
		btnNotifyStamina.objectA.SetActive(!btnNotifyStamina.objectA.activeSelf);
	}

	private void cbLPNotifyChanged()
	{
		btnNotifyLP.objectA.SetActive(!btnNotifyLP.objectA.activeSelf);
	}

	///////////////////////////////////////

	private void SetAutoPlayingVoiceInMydesk(bool enable)
	{
		// true puts the enabled sprite on the ON image and the disabled one on OFF, and false
		// swaps them, so exactly one of the two shows as enabled.
		if (enable)
		{
			imgMydeskVoiceON.sprite = spriteConfigEnable;
			imgMydeskVoiceOFF.sprite = spriteConfigDisable;
		}
		else
		{
			imgMydeskVoiceON.sprite = spriteConfigDisable;
			imgMydeskVoiceOFF.sprite = spriteConfigEnable;
		}
	}
} // public class HpScreenSystemConfig : MonoBehaviour
