/*
 * Deck type selection page. Four buttons store a deck edit mode in HpScreenDeckEdit and then
 * switch the surrounding list page. A help button opens the image description dialog using a
 * static description list. HpScreenDeckEditGroup supplies that list through SetDescriptionList
 * while loading. Outside the tutorial, the same list is shown as first-visit rules. Its sprites
 * are destroyed with this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class HpScreenDeckTypeSelect : MonoBehaviour {

    private const string c_SCREEN_NAME = "DeckTypeSelect";


	[SerializeField]
	private HpButtonEX buttonNormalDeck = null;
	[SerializeField]
	private HpButtonEX buttonSaikoLiveDeck = null;
	[SerializeField]
	private HpButtonEX buttonEventDeck = null;
	[SerializeField]
	private HpButtonEX buttonMydeskDeck = null;
    [SerializeField]
    private HpSwitchListItem switchListItem = null;
	[SerializeField]
	private HpScreenDeckTypeSelectTutorial tutorialManager = null;
	[SerializeField] private HpButtonEX buttonHelp = null;

    /// <summary>
    /// Static and set during the group's loading step; it stays null if SetDescriptionList was
    /// never called.
    /// </summary>
    private static List<HpDescriptionSet> s_DESCRIPTION_LIST = null;

	public void Start()
	{
		Init();
		//チュートリアルが途中のであれば、遷移させる
		tutorialManager.CheckTutorial();
	}

	public void OnDestroy()
	{
		// Nothing was loaded, so there are no sprites to release.
		if (s_DESCRIPTION_LIST == null)
		{
			return;
		}
		// Null entries are skipped; every other entry has its sprite destroyed.
		for (int i = 0; i < s_DESCRIPTION_LIST.Count; i++)
		{
			if (s_DESCRIPTION_LIST[i] != null)
			{
				s_DESCRIPTION_LIST[i].DestroySprite();
			}
		}
	}

	public static void SetDescriptionList(List<HpDescriptionSet> pDescriptionList)
	{
		s_DESCRIPTION_LIST = pDescriptionList;
	}

	private void CheckInitObjects()
	{
	}

	private void Init() {
        CheckInitObjects();
		buttonNormalDeck.OnClickUp(
			delegate() { 
				SiwtchDeckEdit(HpScreenDeckEdit.eSCREEN_MODE.NORMAL);
			}
		);

		buttonSaikoLiveDeck.OnClickUp(
			delegate() { 
				SiwtchDeckEdit(HpScreenDeckEdit.eSCREEN_MODE.SAIKO_LIVE);
			}
		);

		buttonEventDeck.OnClickUp(
			delegate() { 
				SiwtchDeckEdit(HpScreenDeckEdit.eSCREEN_MODE.EVENT);
			}
		);

		buttonMydeskDeck.OnClickUp(
			delegate() { 
				SiwtchDeckEdit(HpScreenDeckEdit.eSCREEN_MODE.MY_DESK);
			}
		);

		buttonHelp.OnClickUp(
			delegate()
			{
				HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.IMAGE_DESCRIPTION);
				// The dialog is requested first, then its static instance receives the description
				// list.
				HpDialogImageDescription.I.SetImageDescriptionData(s_DESCRIPTION_LIST, true);
			}
		);

		if (!HpTutorialManager.IsInTutorial())
		{
			// The first-visit rules are skipped during the tutorial.
			HpCheckWhetherFirstVisit.ShowRuleIfFirstVisit(c_SCREEN_NAME, s_DESCRIPTION_LIST);
		}
	}

	/// <summary>
	/// 選択したモードのデッキ編集画面へ切り替える
	/// </summary>
	private void SiwtchDeckEdit(HpScreenDeckEdit.eSCREEN_MODE eScreenMode)
	{
		// The mode is stored before the page switch starts, so the deck edit page can read it when
		// it comes up.
		HpScreenDeckEdit.SetInputParam(eScreenMode);
		switchListItem.SwitchScreen(-1);
	}
}
