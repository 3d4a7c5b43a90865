/*
 * Fills the auto-live title UI for a song difficulty. The song is looked up by its id, the
 * description loses its "<br>" markers, and the player's name is shown. Only the difficulty object
 * whose list index equals the difficulty value is shown. PlayEffect then runs the title animation
 * and passes on its completion callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スクリーン:CycleLiveの、タイトル表示中に表示されるUIの制御や表示を行う.
/// </summary>
public class HpScreenCycleAutoLiveTitle : MonoBehaviour
{
    /// <summary>
    /// UIアニメーション
    /// </summary>
    [SerializeField]
    private HpUnityAnimation titleAnim;

    /// <summary>
    /// プレイヤー名
    /// </summary>
    [SerializeField]
    private Text playerName;

    /// <summary>
    /// 楽曲タイトル
    /// </summary>
    [SerializeField]
    private Text songTitle;

    /// <summary>
    /// 楽曲説明
    /// </summary>
    [SerializeField]
    private Text songDescription;

    /// <summary>
    /// Indexed by difficulty value; if the value is outside the list, every object is hidden.
    /// </summary>
    [SerializeField]
    private List<GameObject> difficultyObjects;

    /// <summary>
    /// タイトル情報をセットする
    /// SetTitleInfo関数では、タイトルスクリーンの反映を行う.
    /// </summary>
    /// <param name="pDifficulty">セットするデータ</param>
    public void SetTitleInfo(HpMasterSongDifficulty pDifficulty)
    {
        var sSongData = HpMasterManager.GetMasterData<HpMasterSong>()[pDifficulty.songId];
        songTitle.text = sSongData.title;
        // Removes "<br>" without adding a line break, so the text on each side runs together.
        songDescription.text = sSongData.description.Replace("<br>", string.Empty);
        playerName.text = HpUserData.GetUserDataCommon().name;

        for (int i = 0; i < difficultyObjects.Count; i++)
        {
            difficultyObjects[i].SetActive(i == pDifficulty.difficulty);
        }
    }

    /// <summary>
    /// タイトル情報をアニメーションで表示
    /// </summary>
    public void PlayEffect(Action pOnFinish)
    {
        titleAnim.Play(pOnFinish);
    }
}
