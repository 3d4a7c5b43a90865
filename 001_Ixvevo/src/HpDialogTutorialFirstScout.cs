/*
 * Tutorial dialog that confirms the first character to scout. A static id, set by
 * SetFirstScoutCharacterId before the dialog starts (0 until then), drives both the displayed name
 * and icon and the request sent on OK. Accepting shows a loading indicator, records the id with
 * the tutorial manager and calls the select-first-idol API. On response it stores the first card
 * id and the tutorial status, hands the whole response to the gacha drawing screen and switches to
 * it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HpDialogTutorialFirstScout : MonoBehaviour
{
	//
	// Static Build-in Parameter Fields
	//

	static private int s_SELECTED_CHARACTER_ID = 0;

    //
    // Member Fields
    //

    public HpDialog thisDialog;
	public Text idolNameText;
    public HpButtonEX closeButton, okButton, cancelButton;
	public Transform idolIconParent;

    //
    // Unity system functions
    //

    void Start()
    {
        ErrorCheckPublicObject();

		closeButton.OnClickUp(thisDialog.CloseDialog);
		cancelButton.OnClickUp(thisDialog.CloseDialog);
		okButton.OnClickUp(CbAcceptIdolSelection);

		closeButton.enabled = true;
		cancelButton.enabled = true;
		okButton.enabled = true;

		SetCharacterInformation();
    }

    public static void SetFirstScoutCharacterId(int characterId)
    {
        s_SELECTED_CHARACTER_ID = characterId;
    }

	private void SetCharacterInformation()
    {
        // The stored id is used directly to look up the master character table, so it must exist
        // there.
        HpMasterCharacter chara = HpMasterManager.GetMasterData<HpMasterCharacter>()[s_SELECTED_CHARACTER_ID];

        /// キャラクター名
        idolNameText.text = HpLocalizeManager.GetMessage("common/bra").message + chara.name + HpLocalizeManager.GetMessage("common/cket").message + HpLocalizeManager.GetMessage("tutorial/do_scout").message;

        /// キャラクターアイコン
        HpCharaIcon.LoadAsync(idolIconParent, chara);
    }
    
	private void CbAcceptIdolSelection()
	{
        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);

        HpRequestSelectFirstIdol param = new HpRequestSelectFirstIdol();
	    param.characterId = s_SELECTED_CHARACTER_ID;
	    param.status = 4;

        // The id is recorded before the request is sent, not in the response handler.
        HpTutorialManager.SetFirstScoutIdolCharacterId(s_SELECTED_CHARACTER_ID);

	    HpAPIManager.ReqAPI<HpResponseSelectFirstIdol>(
	        HpAPIDef.eAPITYPE.TUTORIAL_SELECT_FIRST_IDOL,
	        (response) =>
	        {
                HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);

	            // Takes the first card of the returned user, so the response must contain at least
	            // one card.
	            HpTutorialManager.SetFirstScoutIdolCardId(response.user.cards[0].cardId);
	            HpTutorialManager.I.UpdateTutorialStatue(response.isTutee, response.status);
                                
                HpScreenGashaDrawing.s_tutorialScoutResult = response;
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.GASHA_DRAWING, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	        },
	        request: param);
    }

    private void ErrorCheckPublicObject()
    {
    }
}
