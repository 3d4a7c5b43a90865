/*
 * One row of the event episode list. In Start it asks the screen instance for its data using its
 * scroll index. It then shows either an unlocked episode that plays its drama, or a locked one
 * that may open an unlock dialog. Both actions write the screen's data back to its static slots
 * before leaving, so the list reopens with the updated new and released ids.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HpScreenEventStoryEpisodeSelectItem : MonoBehaviour {

    public HpScrollItem scrollItem = null;
    public HpButtonEX episodeButton = null;
    public HpButtonEX unlockButton = null;
    public Text textTitle = null;
    public Text textUnlockCondition = null;
    public GameObject newImageIcon = null;
    public GameObject disableObject = null;
    public Image hasVoice = null;

    private HpMasterDrama mbrMstDrama = null;

	// Use this for initialization
	void Start () {
        CheckObject();
        HpScreenEventStoryEpisodeSelect.I.SetDataToItem(this, scrollItem.itemIndex);
	}

    
    private void cbOnClickedEpisodeButton() {
        // Ignores the tap when the scroll list has moved, so a drag is not taken for a click.
        if (scrollItem.IsMoved()) { return; }

        // Clears the new mark before the screen's data is saved for the return trip.
        HpScreenEventStoryEpisodeSelect.I.RemoveNewDramaId((int)mbrMstDrama.keyId);

        // シーン遷移に必要な情報を引き継ぐ
        HpScreenEventStoryEpisodeSelect.I.SetInputParamSelf();

        HpCharagekiInputParam inputParam = new HpCharagekiInputParam();
        inputParam.charagekiType = HpScreenCharageki.eCHARAGEKITYPE.DRAMA_ID;
        inputParam.characterId = -1;
        inputParam.dramaId = (int)mbrMstDrama.keyId;
        // Both next and from point at the episode list, so after the drama the user comes back
        // here.
        inputParam.nextScreen = HpDef.eSCREENPATHTYPE.EVENT_STORY_EPISODE_SELECT;
        inputParam.fromScreen = HpDef.eSCREENPATHTYPE.EVENT_STORY_EPISODE_SELECT;

        // ボイスあり
        inputParam.hasVoice = mbrMstDrama.HasVoice();

        inputParam.breaktimeInfo = null;
        // The screen change is requested only in the completion callback, after preparation has
        // finished.
        HpScreenCharageki.PrepareCharageki(inputParam, inputParam.hasVoice, delegate () {
            // 戦闘なしドラマ
            HpScreenCharageki.SetInputParam(inputParam);
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.CHARAGEKI, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        });

    }

    private void cbOnClickedUnlockButton() {
        if (scrollItem.IsMoved()) { return; }

        // ReloadScreen is handed to the dialog as the callback to run after the release.
        HpDialogReleaseStory.SetInputParam(mbrMstDrama, ReloadScreen);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.RELEASE_STORY);
    }

    /// <summary>
    /// データをセットする
    /// </summary>
    /// <param name="mstDrama"></param>
    /// <param name="bIsNew"></param>
    /// <param name="bIsLocked">ロックされているか</param>
    public void SetData(HpMasterDrama mstDrama, bool bIsNew, bool bIsLocked) {

        mbrMstDrama = mstDrama;

        hasVoice.gameObject.SetActive(mbrMstDrama.HasVoice());

        if(!bIsLocked) {
            textTitle.text = mbrMstDrama.title;
            textTitle.gameObject.SetActive(true);
            disableObject.SetActive(false);
            unlockButton.gameObject.SetActive(false);
            newImageIcon.SetActive(bIsNew);

            episodeButton.OnClickUp(cbOnClickedEpisodeButton);
        }
        else {
            newImageIcon.SetActive(false);
            disableObject.SetActive(true);

            //イベント開催中であれば条件は表示しないように
            if(HpScreenEventStoryEpisodeSelect.I.CheckIsEventInSession()) {
                textTitle.gameObject.SetActive(false);
                textUnlockCondition.text = mbrMstDrama.releaseConditionText;
                unlockButton.gameObject.SetActive(false);
            }
            else {
                textTitle.text = mbrMstDrama.title;
                textUnlockCondition.text = string.Empty;
                unlockButton.OnClickUp(cbOnClickedUnlockButton);
            }
        }
    }

    void CheckObject() {
    }

    /// <summary>
    /// シーンを毎回リロードする
    /// ※遷移時にドラマの前後関係を壊さないために取る対応
    /// </summary>
    private void ReloadScreen() {
        // Marks the unlocked drama as released and new, then reloads this screen so
        // CreateEventDramas rebuilds the list with the following drama as next.
        HpScreenEventStoryEpisodeSelect.I.AddNewDramaId((int)mbrMstDrama.keyId);
        //遷移に必要な情報を渡す
        HpScreenEventStoryEpisodeSelect.I.SetInputParamSelf();

        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EVENT_STORY_EPISODE_SELECT, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }
}
