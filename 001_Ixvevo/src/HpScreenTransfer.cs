/*
 * Runs the data transfer screen. It loads the shared title bar, header and global menu onto its
 * canvas, and its two buttons open the transfer settings dialog or the help dialog. Back returns
 * to the previous screen.
 */
using UnityEngine;

public class HpScreenTransfer : MonoBehaviour
{
	public const string							c_HELP_PAGE_ID			= "data_transfer_help_id";
	public const string							c_KEY_SETTING_EXIST_FLAG= "isSettingAlreadyExists";
	public const string							c_NAMESPACE_IN_LOCAL_DATA = "Transfer";

	[SerializeField] private HpButtonEX			btnShowSettings;
	[SerializeField] private HpButtonEX			btnShowHelp;

	private void Start()
	{
		Transform	tfCanvas			= this.transform;

		// Load共通部品。
		HpUIScreenTitle.Load(			tfCanvas, HpLocalizeManager.GetMessage("transfer/screen_title").message, this.cbOnBack, HpDef.eSCREEN_TITLE_TYPE.STANDARD		);
		HpUIScreenHeader.Load(			tfCanvas, HpDef.eHEADER_TYPE.SHOP													);
		HpGlobalMenu.Load(				tfCanvas																			);

		this.btnShowSettings.OnClickUp( this.cbOnShowSettings					);
		this.btnShowHelp.	OnClickUp( this.cbOnShowHelp						);
	}

	private void cbOnBack()
	{
		HpUIManager.ReqScreenPrev();
	}

	/// <summary>
	/// 設定へボタン
	/// </summary>
	private void			cbOnShowSettings()
	{
		// 連携済み判定。
		bool	isTransferExisted = HpLocalDataManager.Get<bool>(c_KEY_SETTING_EXIST_FLAG, false, c_NAMESPACE_IN_LOCAL_DATA);
		// When the local flag in the Transfer namespace says a link already exists, a confirmation
		// is shown first and the settings dialog opens only after OK. A missing flag reads as
		// false.
		if ( isTransferExisted )
		{
			// 連携済みの場合は再連携前警告。
			HpDialogMessageWindow.SetCodes( "transfer/confirm_title", "transfer/confirm_description" );
			HpDialogCommonWindowBase.AddButton( true, "common/ok_button", ()=>
			{
				HpDialogCommonWindowBase.Close();
				HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.TRANSFER_SETTING );
			}
			);
			HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SM );
		}
		else
		{
			HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.TRANSFER_SETTING );
		}
	}

	/// <summary>
	/// ヘルプへボタン
	/// </summary>
	private void		cbOnShowHelp()
	{
		// The help page URL is looked up by its ID and shown in the web view information dialog.
		string	url = HpDef.GetHelpUrlFromConsts( c_HELP_PAGE_ID );
		HpDialogWebViewInformation.SetParameter( url, "menu/help", false );
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.WEB_VIEW_INFORMATION );
	}
}
