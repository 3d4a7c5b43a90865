/*
 * Mission row for song-score missions. After the base class fills the shared parts, it reads the
 * mission's condition to show the song title, a difficulty label in its own color, and the
 * required total score. For special missions it also sets the achievement icon sprite from the
 * cleared state.
 */
using UnityEngine;
using UnityEngine.UI;

using static OrDef;

public class HpDialogWorkGroupProduceMissionScoreItem : HpDialogProduceMissionItem
{
    [Header("Mission ScoreItem UI")]
    [SerializeField]
    private Text textScoreMissionSongName;

    [SerializeField]
    private Text textScoreMissionDifficulty;

    [SerializeField]
    private Text textRequiringScore;

    [SerializeField]
    private Sprite spMissionAchieveSprite;

    [SerializeField]
    private Sprite spMissionNotAchieveSprite;

    public override void SetMissionData(HpMasterMainQuestConditionMission pMissionData, HpMasterMainQuestConditionMissionRewardItem pReward, bool bCleared = false)
    {
        base.SetMissionData(pMissionData, pReward, bCleared);

        var condition = pMissionData.GetCondition();
        // The condition's song id indexes the song master data.
        var mstSong = HpMasterManager.GetMasterData<HpMasterSong>()[condition.songId];

        this.textScoreMissionSongName.text = mstSong.title;

        // The condition's numeric difficulty is cast to eDIFFICULTY for both the label and its
        // color.
        this.textScoreMissionDifficulty.text = HpDef.GetSongDifficultyString((eDIFFICULTY)condition.difficulty);
        this.textScoreMissionDifficulty.color = HpDef.GetSongDifficultyTextColor((eDIFFICULTY)condition.difficulty);

        // The localized template receives the total score as its {0} argument.
        string message = HpLocalizeManager.GetMessage("common/mission_target_score").message;
        this.textRequiringScore.text = string.Format(message, condition.totalScore);
        
        // Only special missions get the icon swap; other missions keep the icon as the base class
        // left it.
        if(pMissionData.IsSpecialMission())
        {
            if (bCleared == true)
            {
                this.missionAchieveIcon.sprite = spMissionAchieveSprite;
            }
            else
            {
                this.missionAchieveIcon.sprite = spMissionNotAchieveSprite;
            }
        }
    }

    protected override void ErrorCheckObject()
    {
        base.ErrorCheckObject();
    }
};
