/*
 * One mission row on the result screen. It shows the mission title and reward, then plays a motif
 * animation after a delay and reports completion through a callback. SetMissionData fills the
 * texts. PlayMotifAnimation arms the delay and the callback. Update counts the delay down, starts
 * the animation, and once the animation has stopped, calls the callback and latches the end flag.
 * SkipMotifAnimation starts the clip and jumps it to its end, so the next Update completes the
 * row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HpRhythmResultMissionItem : MonoBehaviour {

    //ミッションエフェクト
    public Animation animMotif;
    //ミッション説明 UI
    public Text textCondition;

    public Transform rewardIconParent;
    public Text textRewardNum;

    /// <summary>
    /// Set once the animation has been started; the end check in Update only counts a stopped
    /// animation after this flag is set.
    /// </summary>
    private Boolean mbrIsAnimPlayed;
    /// <summary>
    /// Latches after the callback has run, so the callback fires only once and Update does nothing
    /// afterwards.
    /// </summary>
    private Boolean mbrIsAnimProcessEnd;
    private Single mbrDelay;
    private System.Action mbrCallback;

    // Use this for initialization
    void Start() {
	
	}
	
	// Update is called once per frame
	void Update() {
        if(mbrIsAnimProcessEnd) {
            // 既に処理が終わっているのなら抜ける
            return;
        }

        // Only a positive delay starts the animation here; with fDelay 0 the animation starts only
        // through SkipMotifAnimation. For example, 0.5 seconds at 60 fps reaches zero after about
        // 30 frames.
        if(mbrDelay > 0.0f) {
            mbrDelay -= Time.deltaTime;
            if(mbrDelay <= 0.0f) {
                StartAnimation();
            }
        }

        // エフェクトを再生させる
        if (mbrIsAnimPlayed && animMotif.isPlaying==false) {
            if(mbrCallback != null) {
                mbrCallback();
            }
            mbrIsAnimProcessEnd = true;
        }
    }

    private void StartAnimation() {
        if (mbrIsAnimPlayed == false) {
            animMotif.Play();
            mbrIsAnimPlayed = true;
        }
    }

	/// <summary>
    /// Missionデータの設定
    /// </summary>
    /// <param name="pMissionData">Missionデータ</param>
    /// <param name="pReward">Reward</param>
	public virtual void SetMissionData(
		HpMasterMainQuestConditionMission pMissionData,
		HpMasterMainQuestConditionMissionRewardItem pReward
	) {
        // ミッション文言を設定
        textCondition.text = pMissionData.title;

        // 報酬アイコンを設定
        HpItemThumbnail.Load(rewardIconParent, pReward.itemId, pReward.itemType, null);
        // textRewardNum is optional on the prefab; when it is null, only the icon is shown.
        if (textRewardNum != null) {
            textRewardNum.text = string.Format("×<color=#0066ffff>{0}</color>", pReward.quantity);
        }
    }
    /// <summary>
    /// エフェクト再生開始
    /// </summary>
    /// <param name="fDelay"></param>
    /// <param name="pCallback"></param>
    public void PlayMotifAnimation(float fDelay = 0f, System.Action pCallback = null) {
        mbrDelay = fDelay;
        mbrCallback = pCallback;
    }

    /// <summary>
    /// アニメーションスキップ
    /// </summary>
    public void SkipMotifAnimation() {
        // StartAnimation is a no-op if already started; jumping time to clip length then puts it
        // on its last frame so it stops and Update fires the callback.
        StartAnimation();

        // 再生中でない場合を考慮し、強制的に最大時間までアニメーションを飛ばす
        animMotif[animMotif.clip.name].time = animMotif.clip.length;
        // Clears any pending countdown so Update no longer runs the delay branch.
        mbrDelay = 0.0f;
    }
}
