/*
 * Runs the song management dialog, where the player switches between a delete tab and a download
 * tab and acts on several selected lives at once. Awake starts the domain's request for available
 * lives under the loading screen; Start wires the buttons and tabs and builds the list. The delete
 * tab lists lives whose assets exist, and the download tab lists those whose assets don't, both
 * sorted by descending id. The action button queues the selected ids in the domain, then either
 * asks for confirmation before deleting or starts downloading at once, and rebuilds the list
 * afterward. OnDestroy unloads the sprites of every song master record.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HpDialogSongManagement : MonoBehaviour
{
	/// <summary>
	/// The tab callback casts the button index straight to this enum, so the order here must match
	/// the tab name array built in Start.
	/// </summary>
	private enum eMANIPULATION_TYPE
	{
		DELETE,

		DOWNLOAD,

		MAX
	}

	[SerializeField]
	private HpDialog dialog;

	[SerializeField]
	private RectTransform liveDataListParentTransform;

	[SerializeField]
	private RectTransform tabButtonParentTransform;

	[Header("BUTTON")]
	[SerializeField]
	private HpButtonEX buttonClose;

	[SerializeField]
	private HpButtonEX buttonManipulate;

	[SerializeField]
	private HpButtonEX buttonToggleAllSelection;

	[Header("TEXT")]
	[SerializeField]
	private Text textManipulate;

	[SerializeField]
	private Text textToggleAllSelection;

	[Header("IMAGE")]
	[SerializeField]
	private Image imageToggleAllSelectionCheck;

	private HpDialogSongManagementDomain mbrDomain;

	/// <summary>
	/// Defaults to DELETE, the first tab.
	/// </summary>
	private eMANIPULATION_TYPE mbrCurrentManipulation;

	/// <summary>
	/// Created on the first RefreshLiveDataListUI call and rebuilt in place on later calls.
	/// </summary>
	private HpCommonLiveDataList mbrLiveDataList;

	private void Awake()
	{
		HpUIService pUiService = HpServiceLocator.GetOrCreateInstance().pUIService;
		mbrDomain = new HpDialogSongManagementDomain();
		pUiService.SetLoadingProcessOnAwake(delegate
		{
			mbrDomain.ReqAvailableMasterLives(delegate
			{
				pUiService.EndLoading();
			});
		}, true);
	}

	private void Start()
	{
		HpLocalizeService pLocalizeService = HpServiceLocator.GetOrCreateInstance().pLocalizeService;
		buttonClose.OnClickUp(delegate
		{
			dialog.CloseDialog();
		});
		buttonManipulate.OnClickUp(CbOnManipulate);
		buttonToggleAllSelection.OnClickUp(CbOnToggleAllSelection);
		string[] pNameCodes = new string[2]
		{
			pLocalizeService.GetMessage("songmanagement/delete").message,
			pLocalizeService.GetMessage("songmanagement/download").message
		};
		HpCommonSwitchingTabsParam pParam = new HpCommonSwitchingTabsParam(tabButtonParentTransform, pNameCodes, delegate(int sButtonIndex)
		{
			ChangeManipulation((eMANIPULATION_TYPE)sButtonIndex);
		});
		HpCommonSwitchingTabs.CreateAndInitializeTabs(pParam);
		RefreshUI();
	}

	private void OnDestroy()
	{
		foreach (HpMasterSong hpMasterSong in HpServiceLocator.GetOrCreateInstance().pMasterDataService.GetMasterData<HpMasterSong>().Values) {
			hpMasterSong.UnloadAllSprites();
		}
	}

	private void CbOnLiveDataListItemClicked(int sIndex)
	{
		RefreshButtonToggleAllSelectionUI();
	}

	private void CbOnToggleAllSelection()
	{
		// Works as a toggle: any selection at all deselects everything; otherwise everything is
		// selected.
		if (HasSelectedLives()) {
			mbrLiveDataList.DeselectAll();
		}
		else {
			mbrLiveDataList.SelectAll();
		}
		RefreshButtonToggleAllSelectionUI();
	}

	private void CbOnManipulate()
	{
		if (!HasSelectedLives()) {
			return;
		}
		HpMasterLive[] selectedLives = mbrLiveDataList.GetSelectedLives();
		foreach (HpMasterLive hpMasterLive in selectedLives) {
			switch (mbrCurrentManipulation) {
			case eMANIPULATION_TYPE.DELETE:
				mbrDomain.AddDeleteList((int)hpMasterLive.keyId);
				break;
			case eMANIPULATION_TYPE.DOWNLOAD:
				mbrDomain.AddDownloadList((int)hpMasterLive.keyId);
				break;
			}
		}
		switch (mbrCurrentManipulation) {
		case eMANIPULATION_TYPE.DELETE:
			HpDialogMessageWindow.SetCodes("songmanagement/confirm_delete_title", "songmanagement/confirm_delete_text");
			// Cancelling clears the queued delete ids, so they are not carried into the next
			// delete.
			HpDialogCommonWindowBase.AddButton(false, "common/cancel_button", delegate
			{
				HpDialogCommonWindowBase.Close();
				mbrDomain.ClearDeleteList();
			});
			HpDialogCommonWindowBase.AddButton(true, "common/ok_button", delegate
			{
				HpDialogCommonWindowBase.Close();
				mbrDomain.DeleteAllAssetsInDeleteList();
				RefreshLiveDataListUI();
			});
			HpServiceLocator.GetOrCreateInstance().pUIService.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS, null, true);
			break;
		case eMANIPULATION_TYPE.DOWNLOAD:
			// Downloads start without confirmation, and the list is rebuilt when the domain calls
			// back.
			mbrDomain.DownloadAllAssetsInDownloadList(delegate
			{
				RefreshLiveDataListUI();
			});
			break;
		}
	}

	private void ChangeManipulation(eMANIPULATION_TYPE eType)
	{
		// Choosing the current tab again keeps the selection; a real change clears it, because the
		// other tab lists different lives.
		if (mbrCurrentManipulation == eType) {
			return;
		}
		mbrCurrentManipulation = eType;
		mbrLiveDataList.DeselectAll();
		RefreshUI();
	}

	private bool HasSelectedLives()
	{
		return mbrLiveDataList.GetSelectedLives().Length > 0;
	}

	private void RefreshUI()
	{
		RefreshButtonManipulateUI();
		RefreshLiveDataListUI();
	}

	private void RefreshButtonManipulateUI()
	{
		switch (mbrCurrentManipulation) {
		case eMANIPULATION_TYPE.DELETE:
			textManipulate.text = HpLocalizeManager.GetMessage("songmanagement/delete").message;
			break;
		case eMANIPULATION_TYPE.DOWNLOAD:
			textManipulate.text = HpLocalizeManager.GetMessage("songmanagement/download").message;
			break;
		}
	}

	private void RefreshLiveDataListUI()
	{
		HpMasterDataService pMasterDataService = HpServiceLocator.GetOrCreateInstance().pMasterDataService;
		int[] array = null;
		switch (mbrCurrentManipulation) {
		case eMANIPULATION_TYPE.DELETE:
			array = mbrDomain.FindLiveIdsByAssetExistence(true);
			break;
		case eMANIPULATION_TYPE.DOWNLOAD:
			array = mbrDomain.FindLiveIdsByAssetExistence(false);
			break;
		}
		// Ids are sorted in descending order before lookup; for example, ids {3, 10, 7} are shown
		// as 10, 7, 3.
		HpMasterLive[] lives = array.OrderByDescending((int sLiveId) => sLiveId).Select((int sLiveId) => pMasterDataService.GetMasterDataSingle<HpMasterLive>(sLiveId, null)).ToArray();
		HpCommonLiveDataListParam hpCommonLiveDataListParam = new HpCommonLiveDataListParam(liveDataListParentTransform, lives, CbOnLiveDataListItemClicked);
		if (mbrLiveDataList == null) {
			// The popup dialog is passed only when the list is first created.
			hpCommonLiveDataListParam.pPopupDialog = dialog;
			mbrLiveDataList = HpCommonLiveDataList.LoadAndCreate(hpCommonLiveDataListParam);
		}
		else {
			mbrLiveDataList.Create(hpCommonLiveDataListParam);
		}
		RefreshButtonToggleAllSelectionUI();
	}

	private void RefreshButtonToggleAllSelectionUI()
	{
		HpLocalizeService pLocalizeService = HpServiceLocator.GetOrCreateInstance().pLocalizeService;
		HpMasterLive[] selectedLives = mbrLiveDataList.GetSelectedLives();
		bool flag = selectedLives.Length > 0;
		imageToggleAllSelectionCheck.enabled = flag;
		// With anything selected, the check mark is shown and the label offers deselect all;
		// otherwise it offers select all.
		textToggleAllSelection.text = pLocalizeService.GetMessage((!flag) ? "songmanagement/select_all" : "songmanagement/deselect_all").message;
	}
}
