/*
 * Shows the special-mission dialog for one mission and its reward song. A caller stores the
 * mission through the static SetMissionData, and Awake registers OnLoading with the loading
 * manager. OnLoading builds the reward set and reward song from that mission, then loads the
 * jacket sprite and, inside its callback, the background sprite before ending loading. Start reads
 * the fields that OnLoading sets, so OnLoading has to run first. Start then fills the mission row,
 * switches to the released image when the mission is cleared, and shows the song title and artist
 * text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class HpDialogWorkGroupProduceSpMission : MonoBehaviour
{
    [SerializeField]
    private HpButtonEX closeButton;

    [SerializeField]
    private HpDialog thisDialogComponent;

    [SerializeField]
    private HpDialogProduceMissionItem missionItem;

    [SerializeField]
    private Image songReleaseImage;

    [SerializeField]
    private Image songReleasedImage;

    [SerializeField]
    private Image songBgImage;

    [SerializeField]
    private Image songJacketImage;

    [SerializeField]
    private Text songNameText;

    [SerializeField]
    private Text artistListText;

    /// <summary>
    /// This field is static, so it is shared by every instance and must be set before the dialog
    /// loads.
    /// </summary>
    private static HpMasterMainQuestConditionMission s_MissionData = null;

    private HpMasterSong mbrRewardSong;

    private HpMainQuestMissionRewardSet mbrRewardSet;
        
    private void Awake()
    {
        // Registers OnLoading as this dialog's loading step.
        HpLoadingManager.SetLoadingProcessOnAwake(OnLoading, false);
    }

    private void Start ()
    {
        this.ErrorCheckObject();
        this.UpdateDialogUi();
        this.closeButton.OnClickUp(this.thisDialogComponent.CloseDialog);
    }

    public void UpdateDialogUi()
    {
        List<int> clearMissionKeyList = HpScreenWorkGroup.LoadInputParamByLocal().clearedMissionIdsCondition;
        // A mission counts as cleared when its key id, cast to int, is in the locally stored
        // cleared list.
        bool cleared = clearMissionKeyList.Any(id => id == (int)s_MissionData.keyId);

        missionItem.SetMissionData(s_MissionData, mbrRewardSet.rewardItem, cleared);

        // Only the cleared case toggles the two images; otherwise they keep their scene state.
        if (cleared == true)
        {
            songReleaseImage.gameObject.SetActive(false);
            songReleasedImage.gameObject.SetActive(true);
        }

        songNameText.text = mbrRewardSong.title;
        artistListText.text = mbrRewardSong.GetFormattedAdditionalDescription();
    }

    public static void SetMissionData(HpMasterMainQuestConditionMission pMission)
    {
        s_MissionData = pMission;
    }
    
    private void ErrorCheckObject()
    {
    }

    private void OnLoading()
    {
        mbrRewardSet = HpDef.CreateMainQuestMissionRewardSet(s_MissionData);
        // The reward set's song item id selects the song from the master data.
        mbrRewardSong = HpMasterManager.GetMasterData<HpMasterSong>()[mbrRewardSet.rewardSong.itemId];

        // The background request starts only inside the jacket callback, so the two sprite loads
        // run in sequence and loading ends after both. If the jacket image is gone, the background
        // load and EndLoading are skipped.
        mbrRewardSong.GetSpriteJacket(pSprite =>
        {
            if (songJacketImage != null)
            {
                songJacketImage.sprite = pSprite;
                LoadSongBackgroungImage(mbrRewardSong.backgroundImagePath);
            }
        });
    }

    private void LoadSongBackgroungImage(string pBgImagePath)
    {
        var pathList = new List<string>() { pBgImagePath };

        HpSpriteManager.RequestSprites(pathList, pSpriteList =>
        {
            if (songBgImage != null)
            {
                // Exactly one path was requested, so the first sprite is the background.
                songBgImage.sprite = pSpriteList[0];

                HpLoadingManager.EndLoading();
            }
        }, this.GetType().ToString());
    }
};
