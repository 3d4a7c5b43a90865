using System;
using UnityEngine;
using UnityEngine.UI;

public class HpRhythmResultRewardThumbnail : MonoBehaviour {
    public Animation effectAnimation;
    public Transform changedThumbnail;
    public Image thumbnailBack;

    //再生終了した後に実行する
    private System.Action mbrOnEndAnimation;

    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
		// Fires once, then clears, so the callback never repeats even while the animation stays
		// stopped.
		if(!effectAnimation.isPlaying && mbrOnEndAnimation != null) {
            mbrOnEndAnimation();
            mbrOnEndAnimation = null;
        }
    }

    /// <summary>
    /// サムネイルを変更する
    /// </summary>
    /// <param name="itemId">アイテムID</param>
    /// <param name="itemType">アイテムタイプ</param>
    /// <param name="quantity">報酬個数</param>
    public void SetChangedThumbnail(int itemId, string itemType, int quantity) {
        var thumbnail = HpItemThumbnail.Load(changedThumbnail, itemId, itemType, null);
        //カードタイプ以外は、個数を表示する
        if (!HpDef.IsCard(itemType)) {
            // Cards are shown without a count and all other items with one.
            thumbnail.SetAndShowQuantity(quantity);
        }
    }

    /// <summary>
    /// サムネイル背景を変更する
    /// </summary>
    /// <param name="sprite"></param>
    public void SetThumbnailBack(Sprite sprite) {
        thumbnailBack.sprite = sprite;
    }
    /// <summary>
    /// 演出再生
    /// </summary>
    /// <param name="cbOnEndAnimation"></param>
    public void PlayAnimation(Action cbOnEndAnimation) {
        mbrOnEndAnimation = cbOnEndAnimation;

        effectAnimation.Play();
    }

    /// <summary>
    /// アニメーションスキップ
    /// </summary>
    public void SkipAnimation() {

        if(!effectAnimation.isPlaying) {
            // Play is needed before seeking; otherwise the seek to the end has no effect on a clip
            // that is not playing.
            effectAnimation.Play();
        }
        // 再生中でない場合を考慮し、強制的に最大時間までアニメーションを飛ばす
        effectAnimation[effectAnimation.clip.name].time = effectAnimation.clip.length;
    }
}
