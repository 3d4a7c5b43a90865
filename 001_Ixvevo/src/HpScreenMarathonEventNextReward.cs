/*
 * Shows the next reward's icon and the points still needed for it, and animates that count down
 * after points are gained. SetRewardData stores the required points, stops any running animation
 * and loads the thumbnail once, showing a fixed sprite for iterating rewards and the item icon
 * otherwise. DoPointGetAnimation sets a target count and starts Update, which lerps the shown
 * number from the old value to the new one over one second, then writes the final value and runs
 * the end callback. SkipAnimation jumps straight to that end.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class HpScreenMarathonEventNextReward : MonoBehaviour
{
    public Transform nextRewardIcon;
    public Text nextRewardPointText;

    public Sprite randomItemSprite;
    public Material randomItemMatrial;
    
    int mbrRequiringPointDecreased = 0;
    int mbrRequiringPoint = 0;
    readonly float c_POINT_GET_ANIMATION_TIME = 1f;
    float mbrElapsedTime = 0f;

    /*ポイント獲得アニメーションを行ってるか*/
    bool mbrIsPlayingAnim = false;
    /*ポイント獲得アニメーション終了時のコールバック*/
    Action mbrAnimationEndCallback = null;

    /*獲得アイテム表示処理クラス*/
    HpItemThumbnail mbrItemThumbnail = null;

    void Start ()
    {
        ErrorCheckPublicObject();
    }
    
    void Update ()
    {
        if (mbrIsPlayingAnim == false)
        {
            return;
        }
        
        mbrElapsedTime += Time.deltaTime;
        
        if (mbrElapsedTime >= c_POINT_GET_ANIMATION_TIME)
        {
            nextRewardPointText.text = mbrRequiringPointDecreased.ToString();
            mbrIsPlayingAnim = false;
            
            if(mbrAnimationEndCallback != null)
            {
                mbrAnimationEndCallback();
            }
            
            return;
        }
        
        float lerpRate = mbrElapsedTime / c_POINT_GET_ANIMATION_TIME;
        // e.g. going from 1200 to 700, at 0.5 s the rate is 0.5 and 950 is shown, formatted with
        // no decimals.
        nextRewardPointText.text = Mathf.Lerp(mbrRequiringPoint, mbrRequiringPointDecreased, lerpRate).ToString("0");
    }
    
    public void SetRewardData(HpEventNextRewardSet pRewardSet)
    {
        mbrRequiringPoint = pRewardSet.requiringPoint;
        nextRewardPointText.text = mbrRequiringPoint.ToString();
        mbrIsPlayingAnim = false;
        mbrAnimationEndCallback = null;
        
        if (mbrItemThumbnail == null)
        {
            mbrItemThumbnail = HpItemThumbnail.Load(nextRewardIcon);
        }
        
        if (pRewardSet.rewardType == HpDef.eREWARD_TYPE.ITERATING_REWARD)
        {
            mbrItemThumbnail.SetItemSprite(randomItemSprite, randomItemMatrial);
            this.gameObject.SetActive(true);
        }
        else
        {
            mbrItemThumbnail.UpdateItem(pRewardSet.itemId, pRewardSet.itemType, delegate()
                {
                    if (nextRewardIcon != null)
                    {
                        this.gameObject.SetActive(true);
                    }
                });
        }
    }
    
    public void DoPointGetAnimation(int getEventPoint, Action endCallBack)
    {
        mbrAnimationEndCallback = endCallBack;
        
        // With zero or negative points the count stays and the callback is called on the next
        // update.
        if (getEventPoint <= 0)
        {
            mbrRequiringPointDecreased = mbrRequiringPoint;
            mbrElapsedTime = c_POINT_GET_ANIMATION_TIME;
            mbrIsPlayingAnim = true;
            return;
        }
        
        // Clamped at 0: with 300 needed and 500 gained, the count ends at 0, not -200.
        mbrRequiringPointDecreased = Mathf.Max(mbrRequiringPoint - getEventPoint, 0);
        mbrElapsedTime = 0.0f;
        mbrIsPlayingAnim = true;
    }
    
    public void SkipAnimation()
    {
        // Setting the full duration makes this Update call take the finishing branch, though only
        // while an animation is playing.
        mbrElapsedTime = c_POINT_GET_ANIMATION_TIME;
        Update();
    }
    
    void ErrorCheckPublicObject()
    {
    }
}
