/*
 * Score-mission row. After the base class fills the title and reward, it looks up the song from
 * the condition's songId in the song master and shows the song title, the difficulty label and its
 * color, and the required score inserted into a localized template. A special mission swaps in
 * spAnimMotif as animMotif, so the base class's play, skip and completion logic drives the special
 * animation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HpRhythmResultMissionScoreItem : HpRhythmResultMissionItem {
    [Header("Mission ScoreItem UI")]

    [SerializeField]
    private Text textScoreMissionSongName;      //楽曲問題:楽曲名テキスト

    [SerializeField]
    private Text textScoreMissionDifficulty;    //楽曲問題:難易度テキスト

    [SerializeField]
    private Text textRequiringScore;            //楽曲問題:必要スコアテキスト

    [SerializeField]
    private Animation spAnimMotif;              //特殊ミッション用のアニメーションモーション

    // Use this for initialization
    void Start() {

    }

    /// <summary>
    /// Missionデータの設定
    /// </summary>
    /// <param name="pMissionData">Missionデータ</param>
    /// <param name="pReward">Reward</param>
    public override void SetMissionData(HpMasterMainQuestConditionMission pMissionData, HpMasterMainQuestConditionMissionRewardItem pReward) {

        base.SetMissionData(pMissionData, pReward);

        HpRequiringLiveSongDifficulty pCondition = pMissionData.GetCondition();
        Dictionary<int, HpMasterSong> pSongs = HpMasterManager.GetMasterData<HpMasterSong>();
        // The dictionary indexer throws KeyNotFoundException if songId is not in the song master.
        HpMasterSong pSong = pSongs[pCondition.songId];

        //楽曲名
        textScoreMissionSongName.text = pSong.title;

        //難易度
        textScoreMissionDifficulty.text = HpDef.GetSongDifficultyString((OrDef.eDIFFICULTY)pCondition.difficulty);

        // テキスト色
        textScoreMissionDifficulty.color = HpDef.GetSongDifficultyTextColor((OrDef.eDIFFICULTY)pCondition.difficulty);

        //必要スコア
        string pMessage = HpLocalizeManager.GetMessage("common/mission_target_score").message;
        // string.Format puts totalScore wherever the localized template has its {0} placeholder.
        textRequiringScore.text = string.Format(pMessage, pCondition.totalScore);

        //特殊ミッションが存在すれば特殊描画
        if (pMissionData.IsSpecialMission()) {
            this.animMotif.gameObject.SetActive(false);
            this.spAnimMotif.gameObject.SetActive(true);
            // This must happen before PlayMotifAnimation or SkipMotifAnimation, because the base
            // class reads animMotif in Update and SkipMotifAnimation.
            this.animMotif = this.spAnimMotif;
        }
    }
}
