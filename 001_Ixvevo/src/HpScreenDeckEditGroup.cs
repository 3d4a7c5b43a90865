/*
 * Hosts the deck selection, deck edit and idol list pages in one switch list. The starting page
 * comes from static parameters that SetInputParam must store before Awake runs. Awake passes the
 * mode and back screen on to HpScreenDeckEdit and registers a loading step. That step builds the
 * description list, gives it to HpScreenDeckTypeSelect, records any deck in use by work in
 * progress, and then ends loading. Start loads the global menu, title and header. Those paths and
 * the back button validate unsaved deck changes before leaving an edit page, offering a save
 * dialog if the check fails.
 */
using UnityEngine;

public class HpScreenDeckEditGroup : MonoBehaviour {

	public enum eSCREEN_INDEX {
		DECK_SELECT     = 0,
		DECK_EDIT       = 1,
		IDOL_LIST       = 2
	}

	public enum eSCREEN_MODE {
		NONE = 0,
		NORMAL       = 1,
		SAIKO_LIVE   = 2,
        EVENT        = 3,
        MY_DESK      = 4
    }
	/// <summary>
	/// Static, so it keeps its value across screen loads until SetInputParam is called again; NONE
	/// opens the deck selection page.
	/// </summary>
	private static eSCREEN_MODE s_eScreenMode = eSCREEN_MODE.NONE;

	[SerializeField]
	private HpSwitchList switchList = null;
	[SerializeField]
	private Transform headerParent = null;

	private int mbrStartIndex = 0;
	private HpUIScreenTitle mbrScreenTitle = null;
	private static HpDef.eSCREENPATHTYPE s_eBackScreen;
	/// <summary>
	/// When true, back leaves the group only from page 0 instead of from the starting page.
	/// </summary>
	private static bool s_bIgnoreStartIndex = false;

	public void Awake()
	{
		// Each of the four named modes starts on DECK_EDIT and forwards the matching deck edit
		// mode and back screen. NONE and unknown values start on DECK_SELECT and set no deck edit
		// parameters.
		switch(s_eScreenMode)
		{
			case eSCREEN_MODE.NONE:
				{
					mbrStartIndex = (int)eSCREEN_INDEX.DECK_SELECT;
					switchList.SetIndex(mbrStartIndex);
				}
				break;
			case eSCREEN_MODE.NORMAL:
				{
					mbrStartIndex = (int)eSCREEN_INDEX.DECK_EDIT;
					switchList.SetIndex(mbrStartIndex);
					HpScreenDeckEdit.SetInputParam(HpScreenDeckEdit.eSCREEN_MODE.NORMAL, s_eBackScreen);
				}
				break;
			case eSCREEN_MODE.SAIKO_LIVE:
				{
					mbrStartIndex = (int)eSCREEN_INDEX.DECK_EDIT;
					switchList.SetIndex(mbrStartIndex);
					HpScreenDeckEdit.SetInputParam(HpScreenDeckEdit.eSCREEN_MODE.SAIKO_LIVE, s_eBackScreen);
				}
				break;
            case eSCREEN_MODE.EVENT:
                {
                    mbrStartIndex = (int)eSCREEN_INDEX.DECK_EDIT;
                    switchList.SetIndex(mbrStartIndex);
                    HpScreenDeckEdit.SetInputParam(HpScreenDeckEdit.eSCREEN_MODE.EVENT, s_eBackScreen);
                }
                break;
            case eSCREEN_MODE.MY_DESK:
                {
                    mbrStartIndex = (int)eSCREEN_INDEX.DECK_EDIT;
                    switchList.SetIndex(mbrStartIndex);
                    HpScreenDeckEdit.SetInputParam(HpScreenDeckEdit.eSCREEN_MODE.MY_DESK, s_eBackScreen);
                }
                break;
            default:
				{
					mbrStartIndex = (int)eSCREEN_INDEX.DECK_SELECT;
					switchList.SetIndex(mbrStartIndex);
				}
				break;
		}

		// CbLoading runs as part of loading; loading is finished later in
		// CheckAndSetProducingDeckId.
		HpLoadingManager.SetLoadingProcessOnAwake(CbLoading, true);
	}

	public void Start()
	{
        HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.BGM, gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0008_TRAININGMENU, true, 0L, 0.3f);

        // The delegate reports whether the menu may move on at once. On the edit pages, failed
        // validation returns false. The save dialog's callback then runs the menu's own process,
        // or requests the screen itself when none is given.
        HpGlobalMenu.Load(
			headerParent,
			delegate(HpDef.eSCREENPATHTYPE eScreenPathType, System.Action cbGlobalMenuProcess)
			{
				// デッキ編集画面が表示中
				if (switchList.GetIndex() != (int)eSCREEN_INDEX.DECK_SELECT)
				{
					bool bOk = HpScreenDeckEdit.I.Validation_BeforeChanegScreen();
					if (!bOk)
					{
						HpScreenDeckEdit.I.OpenSaveChangesDialog(
							delegate() {
								// 選択しているデッキを保存し、ページ移動する。
								if (cbGlobalMenuProcess != null)
								{
									cbGlobalMenuProcess();
								}
								else
								{
									HpUIManager.ReqScreen(eScreenPathType, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
								}
							}
						);
					}
					
					return bOk;
				}
				
				return true;
			}
		);

		mbrScreenTitle = HpUIScreenTitle.Load(headerParent, "decktypeselect/title", CbBack, HpDef.eSCREEN_TITLE_TYPE.STANDARD);

		SetHeaderTitle();

		HpUIScreenHeader.Load(
			headerParent,
			HpDef.eHEADER_TYPE.STANDARD,
			cbTransitionScreen
		);

		ErrorCheckPublicObject();
		// Hooked after the first SetHeaderTitle call, so the title follows every later page
		// switch.
		switchList.OnSwitchInStart = SetHeaderTitle;
	}

	private void cbTransitionScreen(System.Action cbFinish)
	{
		// Taps during a page switch are dropped, and cbFinish is not called then.
		if(switchList.IsSwitching() == false)
		{
			if (switchList.GetIndex() != (int)eSCREEN_INDEX.DECK_SELECT)
			{
				// デッキ内容が変更 and まだ保存されていない場合

				bool bOk = HpScreenDeckEdit.I.Validation_BeforeChanegScreen();
				if (!bOk)
				{
					HpScreenDeckEdit.I.OpenSaveChangesDialog(
						delegate() {
							cbFinish();
						}
					);
				} 
				else
				{
					cbFinish();
				}
			}
			else cbFinish();
		}
	}

	private void ErrorCheckPublicObject ()
	{
	}

	private void CbBack()
	{
		if(switchList.IsSwitching() == false)
		{
			int sIndex = switchList.GetIndex();
			// Leaving DECK_EDIT goes through the unsaved-changes check; other pages step back one
			// index directly.
			switch( (eSCREEN_INDEX)sIndex )
			{
				case eSCREEN_INDEX.DECK_EDIT: // 前のscreenへ
				{
					if (!HpScreenDeckEdit.I.Validation_BeforeChanegScreen()) // デッキ内容が変更 and まだ保存されていない場合
					{
						HpScreenDeckEdit.I.OpenSaveChangesDialog(
							delegate(){
								SwitchBackScreen(sIndex - 1);
							}
						);
					} 
					else
					{
						SwitchBackScreen(sIndex - 1);
					}
				}
				break;
				
				default: // 1つ前のscreenへ
				{
					SwitchBackScreen(sIndex - 1);
				}
				break;
			}
		}
	}

	/// <summary>
	/// 親のScreenへ切り替える
	/// </summary>
	/// <param name="sIndex">s index.</param>
	private void SwitchBackScreen(int sIndex)
	{
		// Example: opened in NORMAL mode, mbrStartIndex is 1. Back on DECK_EDIT leaves to
		// s_eBackScreen, and back on IDOL_LIST (2) switches to page 1. With the ignore flag set,
		// back on DECK_EDIT instead switches to page 0, and only back from page 0 leaves.
		if(s_bIgnoreStartIndex)
		{
			if (0 == switchList.GetIndex())
			{
				HpUIManager.ReqScreen(s_eBackScreen, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
				return;
			}
		}
		else
		{
			if (mbrStartIndex == switchList.GetIndex())
			{
				HpUIManager.ReqScreen(s_eBackScreen, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
				return;
			}
		}
		
		switchList.SwitchScreen(sIndex);
	}

	private void SetHeaderTitle()
	{
		string keyName = string.Empty;

		// keyName stays empty when the deck edit mode matches none of the four cases.
		switch ((eSCREEN_INDEX)switchList.GetIndex())
		{
			case eSCREEN_INDEX.DECK_SELECT:
				{
					keyName = "decktypeselect/title";
				}
				break;
			case eSCREEN_INDEX.DECK_EDIT:
				{
					switch(HpScreenDeckEdit.GetScreenMode())
					{
						case HpScreenDeckEdit.eSCREEN_MODE.NORMAL:
							keyName = "deckedit/title_standard_live";
							break;
						case HpScreenDeckEdit.eSCREEN_MODE.SAIKO_LIVE:
							keyName = "deckedit/title_saiko_live";
							break;
					    case HpScreenDeckEdit.eSCREEN_MODE.EVENT:
					        keyName = "deckedit/title_event_live";
					        break;
                        case HpScreenDeckEdit.eSCREEN_MODE.MY_DESK:
                            keyName = "deckedit/title_mydesk";
                            break;
                    }
				}
				break;
			case eSCREEN_INDEX.IDOL_LIST:
				{
					keyName = "idollist/title_select";
				}
				break;
		}

		mbrScreenTitle.SetTitle(keyName);
	}
	
	private void CbLoading()
	{
		HpDescriptionSet.CreateList(
			HpDescriptionSet.eDESCRIPTION_TYPE.DECK_EDIT,
			CbSetDescriptionList
		);
	}

	private void CbSetDescriptionList(System.Collections.Generic.List<HpDescriptionSet> pDescriptionList)
	{
		HpScreenDeckTypeSelect.SetDescriptionList(pDescriptionList);
		// Half of the progress is reported once descriptions are set; the rest follows the
		// work-progress check.
		HpLoadingManager.SetProgress(0.5f, 1.0f);
		CheckAndSetProducingDeckId();
	}

	private void CheckAndSetProducingDeckId()
	{
		HpScreenWorkGroup.CheckIsInProgress(
			delegate(bool bIsInProgress, HpWorkPartQuestInfo pQuestInfo, HpResponseWorkConfirm pResponse)
			{
				// With work in progress, the deck id from the response and the quest info go to
				// HpScreenDeckEdit; otherwise it gets false, 0 and null.
				if(bIsInProgress)
				{
					HpScreenDeckEdit.SetProducingDeckId(true, pResponse.deckId, pQuestInfo);
				}
				else
				{
					HpScreenDeckEdit.SetProducingDeckId(false, 0L, null);
				}

				HpLoadingManager.SetProgress(1.0f, 1.0f);
				HpLoadingManager.EndLoading();
			}
		);
	}

	/// <summary>
	/// Must be called before the group's Awake; omitting bIgnoreStartIndex resets it to false on
	/// every call.
	/// </summary>
	public static void SetInputParam(
		eSCREEN_MODE eScreenMode,
		HpDef.eSCREENPATHTYPE eBackScreen,
		bool bIgnoreStartIndex = false
		)
	{
		s_eScreenMode = eScreenMode;
		s_eBackScreen = eBackScreen;
		s_bIgnoreStartIndex = bIgnoreStartIndex;
	}
}
