/*
 * A row for one drama in the nested list. Start wires the buttons, has the screen fill the texts
 * and lock state, then picks the unlock icon, the voice marker and the thumbnail. The episode
 * button saves the drum focus and opens the drama screen, which returns here and hands its end
 * result back for reward dialogs. The unlock button opens a release dialog whose completion
 * reloads this screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenSpecialStorySelectScrollItem : MonoBehaviour {
    /// <summary>
    /// Item id whose icon is shown when there is no current item event for the drama.
    /// </summary>
    private const int c_DEFAULT_ICOM_MASTER_ITEM_ID = 20000;

    /// <summary>
    /// Formatted with an item id, so id 20000 gives "12_ExtraDramaEvent/Item/20000.png".
    /// </summary>
    private const string c_ICON_PATH = "12_ExtraDramaEvent/Item/{0}.png";

    // scroll item
    public HpScrollItem scrollItem;
    public HpButtonEX   episodeButton;
    public HpButtonEX   unlockButton;
    public Image        unlockIcon;
    public Image         lockIcon;
    public Text        textTitle;
    public Text        textUnlockCondition;
    public GameObject newIcon;
    public GameObject disableObject;
    public Image hasVoice;
    public GameObject charaThumbNail;
    public Image charaThumbnailIcon;

    //state
    public HpMasterDrama mstDrama;

    void Start() {
        episodeButton.OnClickUp(CbOnClickedEpisodeButton);
        unlockButton.OnClickUp(CbOnClickedUnlockButton);
        // Must come before the reads of mstDrama below, because this call sets it.
        HpScreenSpecialStorySelect.I.SetDataToScrollListItem(this);

        HpExtraDrama extraDrama = HpScreenSpecialStorySelect.I.GetSelectedExtraStory().GetExtraDrama(scrollItem.itemIndex);
        HpItemDramaEvent itemDramaEvent = null;

        if(extraDrama.IsEventType(HpDef.eCHARAGEKI_EVENT.ITEM_EVENT)) {
            int itemEventId = extraDrama.GetEventId();

            itemDramaEvent = HpScreenSpecialStorySelect.I.GetItemDramaEvent(itemEventId);
        }

        // The event's item icon is used only while endAt has not passed and an event was found;
        // otherwise the default icon is used.
        if(extraDrama.endAt >= HpDef.GetCurrentClientTime() && itemDramaEvent != null) {
            SetUnlockIcon(itemDramaEvent.itemId);
        } else {
            SetUnlockIcon(c_DEFAULT_ICOM_MASTER_ITEM_ID);
        }

        hasVoice.gameObject.SetActive(mstDrama.HasVoice());

        EnableThumbnail();
    }

    private void CbOnClickedEpisodeButton() {
        // Ignores a tap that ends a drag of the list.
        if (scrollItem.IsMoved()) {
            return;
        }

        // 2017/03/24 戻る時の表示位置をセットする
        HpScreenSpecialStorySelect.SetInitFocusEventIndex(HpScreenSpecialStorySelect.I.GetSelectedDrumScrollIndex());

        HpCharagekiInputParam inputParam = new HpCharagekiInputParam();
        inputParam.charagekiType = HpScreenCharageki.eCHARAGEKITYPE.DRAMA_ID;
        inputParam.characterId = -1;
        inputParam.dramaId = (int)mstDrama.keyId;
        inputParam.nextScreen = HpDef.eSCREENPATHTYPE.SPECIAL_STORY_SELECT;
        inputParam.fromScreen = HpDef.eSCREENPATHTYPE.SPECIAL_STORY_SELECT;
        inputParam.hasVoice = mstDrama.HasVoice();
        inputParam.breaktimeInfo = null;
        // Stores the result statically so the reloaded screen queues the reward dialogs in its
        // Start.
        inputParam.AdditionalEndAction = (res) => {
            HpScreenSpecialStorySelect.SetOpenDialogItem(res);
        };

        // The screen change is requested only after preparation finishes and calls back.
        HpScreenCharageki.PrepareCharageki(inputParam, inputParam.hasVoice, () => {

            HpScreenCharageki.SetInputParam(inputParam);
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.CHARAGEKI);
        });
    }

    private void CbOnClickedUnlockButton() {
        if (scrollItem.IsMoved()) {
            return;
        }

        HpExtraDrama extraDrama = HpScreenSpecialStorySelect.I.GetSelectedExtraStory().GetExtraDrama(scrollItem.itemIndex);
        HpItemDramaEvent itemDramaEvent = null;

        if(extraDrama.IsEventType(HpDef.eCHARAGEKI_EVENT.ITEM_EVENT)) {
            int itemEventId = extraDrama.GetEventId();

            itemDramaEvent = HpScreenSpecialStorySelect.I.GetItemDramaEvent(itemEventId);
        }

        // On completion the dialog runs ReqSpecialStorySelect, which saves the focus and reloads
        // this screen.
        HpDialogReleaseStory.SetInputParam(mstDrama, () => {
            ReqSpecialStorySelect();
        }, itemDramaEvent, extraDrama);

        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.RELEASE_STORY);
    }

    private void EnableThumbnail() {
        if(mstDrama != null && mstDrama.thumbnailImagePath != string.Empty) {
            HpSpriteManager.RequestSprite(mstDrama.thumbnailImagePath, (sprite) => {
                // The sprite can arrive after the row is destroyed; Unity's null comparison on
                // destroyed objects skips the update then.
                if(charaThumbNail != null && charaThumbnailIcon != null) {

                    lockIcon.gameObject.SetActive(false);
                    charaThumbNail.SetActive(true);
                    charaThumbnailIcon.sprite = sprite;
                }
            });
        }
    }
    private void SetUnlockIcon(int masterItemId) {
        string path = string.Format(c_ICON_PATH, masterItemId);

        HpSpriteManager.RequestSprite(path, (sprite) => {

            if(unlockIcon != null) {
                unlockIcon.sprite = sprite;
                // Alpha is set to fully opaque only once the sprite has arrived.
                unlockIcon.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
        });
    }

    private void ReqSpecialStorySelect() {
        // 2017/03/24 戻る時の表示位置をセットする
        HpScreenSpecialStorySelect.SetInitFocusEventIndex(HpScreenSpecialStorySelect.I.GetSelectedDrumScrollIndex());
        // A fresh screen instance restores the saved drum index in its Start.
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.SPECIAL_STORY_SELECT);
    }

}//====================

/// <summary>
/// Pairs a master drama with a released flag that defaults to true.
/// </summary>
public class HpScreenEpisodeParameter {
    public HpMasterDrama drama;
    public bool          isReleased = true;
}
