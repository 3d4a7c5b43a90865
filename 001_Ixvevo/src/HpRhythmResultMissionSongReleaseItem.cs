/*
 * Shows a song unlocked as a mission reward. SetRewardData treats the reward's itemId as a song id
 * and looks it up in the song master. It sets the title and artist text at once. The jacket sprite
 * is assigned inside the callback whenever GetSpriteJacket delivers it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HpRhythmResultMissionSongReleaseItem : MonoBehaviour {

    //楽曲問題:楽曲ジャケット
    public Image songJacketImage;
    //楽曲問題:楽曲名
    public Text songNameText;
    //楽曲問題:楽曲アーティスト
    public Text artistListText;

    // Use this for initialization
    void Start() {
        //エラーチェック
        ErrorCheckObject();
    }

    /// <summary>
    /// 報酬データの設定
    /// </summary>
    /// <param name="pReward">報酬情報</param>
    public void SetRewardData(HpMasterMainQuestConditionMissionRewardItem pReward) {
        //楽曲情報を設定
        Dictionary<int, HpMasterSong> pSongs = HpMasterManager.GetMasterData<HpMasterSong>();
        // The dictionary indexer throws KeyNotFoundException if itemId has no song entry.
        HpMasterSong pSong = pSongs[pReward.itemId];

        //ジャケットを差し込む
        pSong.GetSpriteJacket((pSprite) => { this.songJacketImage.sprite = pSprite; });

        //曲名を差し込む
        this.songNameText.text = pSong.title;

        //アーティストリストを差し込む
        this.artistListText.text = pSong.GetFormattedAdditionalDescription();
    }

    /// <summary>
    /// エラーチェックを行う
    /// </summary>
    private void ErrorCheckObject() {
        
    }
}
