/*
 * One cell of the reward grid. Start passes its index and itself to
 * HpScreenRhythmResultGetReward.I.SetRewardDataToItem. SetRewardData uses the reward type number
 * to pick the reveal effect, an optional hidden loop effect and a back sprite. It fills the
 * thumbnail and shows a NEW badge, moved to the top of the sibling order, for a card id not found
 * among the user's cards. Play and skip are forwarded to the reveal thumbnail; PlayLoopAnimation
 * reveals the loop effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HpRhythmResultRewardGridItem : MonoBehaviour {
    public HpScrollItem scrollItem;
    public Image imageNew;
    public List<GameObject> displayEffectList;
    public List<GameObject> loopEffectList;
    private HpRhythmResultRewardThumbnail mbrDisplayThumbnail;
    private GameObject mbrLoopThumbnail;

    /// <summary>
    /// The same local offset is used for both effect objects, so the loop effect sits exactly over
    /// the reveal effect.
    /// </summary>
    private readonly Vector3 itemPos = new Vector3(5.5f, -9.0f, 0.0f);

	// Use this for initialization
	void Start () {
        HpScreenRhythmResultGetReward.I.SetRewardDataToItem(scrollItem.itemIndex, this);
    }
	
    /// <summary>
    /// リザルトのときのみの表示を変更する
    /// </summary>
    /// <param name="liveEndingReward">報酬情報</param>
    public void SetRewardData(HpResponseLiveEndingReward liveEndingReward) {
        //報酬タイプ
        var rewardType = HpDef.GetRewardTypeNum(liveEndingReward.rewardType);
        //アイテムID
        int itemId = liveEndingReward.item.itemId;
        //アイテムタイプ
        string itemType = liveEndingReward.item.itemType;
        //個数
        int quantity = liveEndingReward.item.quantity;

        //エフェクトオブジェクトを生成
        GameObject resultEnd = GameObject.Instantiate(displayEffectList[(int)rewardType]) as GameObject;
        {
            //デモ用表示
            resultEnd.transform.SetParent(transform, false);
            resultEnd.transform.localPosition = itemPos;
        }
        //エフェクトからサムネイルを取得しておく
        mbrDisplayThumbnail = resultEnd.GetComponent<HpRhythmResultRewardThumbnail>();

        //ループサムネイル
        if (loopEffectList[(int)rewardType] != null) {

            // A null entry for a reward type means no loop effect; mbrLoopThumbnail then stays
            // null, and PlayLoopAnimation does nothing.
            mbrLoopThumbnail = GameObject.Instantiate(loopEffectList[(int)rewardType]) as GameObject;
            {
                //デモ用表示
                mbrLoopThumbnail.transform.SetParent(transform, false);
                mbrLoopThumbnail.transform.localPosition = itemPos;

                //非表示にしておく
                mbrLoopThumbnail.SetActive(false);
            }
        }

        //初入手
        if(HpDef.IsCard(liveEndingReward.item.itemType)) {
            //自分のカードを検出
            var userCards = HpUserData.GetUserCards();

            //既存のカードを検出
            var pExistCard = userCards.cards.Any((card) => { return card.cardId == itemId; });

            //初めて入手したカードの場合
            if (!pExistCard) {
                //New画像を表示する
                imageNew.gameObject.SetActive(true);
                //一番上に表示
                imageNew.transform.SetAsLastSibling();
            }
        }

        // mbrDisplayThumbnail comes from GetComponent on the reveal effect, so each
        // displayEffectList prefab must carry HpRhythmResultRewardThumbnail.
        mbrDisplayThumbnail.SetChangedThumbnail(itemId, itemType, quantity);
        // rewardType indexes rewardVeilSprites as well as both effect lists, so each must have an
        // entry for every type number.
        mbrDisplayThumbnail.SetThumbnailBack(HpScreenRhythmResultGetReward.I.rewardVeilSprites[(int)rewardType]);

    }
    /// <summary>
    /// 演出再生
    /// </summary>
    /// <param name="cbOnEndAnimation"></param>
    public void PlayDisplayAnimation(Action cbOnEndAnimation) {
        // The callback is stored on the thumbnail and run once its effect animation has stopped.
        mbrDisplayThumbnail.PlayAnimation(cbOnEndAnimation);
    }

    /// <summary>
    /// アニメーションスキップ
    /// </summary>
    public void SkipDisplayAnimation() {
        mbrDisplayThumbnail.SkipAnimation();
    }

    /// <summary>
    /// ループアニメ再生
    /// </summary>
    public void PlayLoopAnimation() {
        // Only activates the already placed loop effect that SetRewardData hid.
        if (mbrLoopThumbnail != null) {
            mbrLoopThumbnail.SetActive(true);
        }
    }
}
