/*
 * Defines one sub-character cutin slot and its move settings. HpScreenMyPageCutinParam carries the
 * object to move, a start delay and the from and to positions for a slot. SetCutinData fills a
 * slot: it loads the costume sprite asynchronously and adds a card background for rarity 1 or
 * lower. It then places and scales the image from the master talk-cutin record that matches the
 * costume and layout position, creates the slot's serif window and rebuilds both move animations
 * from the page's parameter lists. The owning cutin manager then calls the play, voice and IsEnd
 * methods on each slot.
 */
#region using

using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

#endregion

/// <summary>
/// マイページ：カットインパラメータ
/// </summary>
[System.Serializable]
public class HpScreenMyPageCutinParam
{
    #region Field (public)

    /// <summary>アニメーションの対象オブジェクト</summary>
    public GameObject cutinMoveObject;
    /// <summary>アニメーション開始までの遅延</summary>
    public float cutinDelay;
    /// <summary>アニメーションの移動開始位置</summary>
    public Vector3 cutinMoveTweenFrom = default(Vector3);
    /// <summary>アニメーションの移動終了位置</summary>
    public Vector3 cutinMoveTweenTo = default(Vector3);
    #endregion
}

/// <summary>
/// マイページ：キャラのカットイン管理クラス
/// </summary>
public class HpScreenMyPageCutin : MonoBehaviour
{
    #region Enum

    /// <summary>
    /// カードの表示位置
    /// </summary>
    public enum eCUTIN_LAYOUT_POSITION
    {
        /// <summary>
        /// These numbers are compared with cutinPattern in GetCardCostumeTalkCutin, so RIGHT
        /// matches pattern 10.
        /// </summary>
        LEFT		= 0,	//!< 左
        UPPER_LEFT	= 1,	//!< 左上
        BOTTOM_LEFT	= 2,	//!< 左下
        RIGHT		= 10,	//!< 右
    };

    /// <summary>
    /// アニメーションタイプ
    /// </summary>
    public enum eCUTIN_ANIM_TYPE
    {
        TYPE_POPUP      = 0,
        TYPE_CLOSE      = 1,
    };

    #endregion

    #region Field (public)

    /// <summary>カードの画像</summary>
    public Image charaImage;
    /// <summary>カード背景用のtransform</summary>
    public Transform charaBgTransform;
    /// <summary>カットインアニメーション</summary>
    public HpAnimPlayer cutinAnimation;
    /// <summary>カットインリバースアニメーション</summary>
    public HpAnimPlayer cutinReverseAnimation;
    /// <summary>セリフの親フォルダー</summary>
    public Transform serifParent;
    /// <summary>表示位置</summary>
    public eCUTIN_LAYOUT_POSITION cutinLayoutPosition;
    /// <summary>
    /// Created by SetCutinData, so it is null until that runs. The character item reads it through
    /// cutinList to play sub-cut voices.
    /// </summary>
    [HideInInspector]
    /// <summary>掛け合いセリフ</summary>
    public HpScreenMyPageSerif cutinSerif;

    #endregion

    #region Field (private)

    /// <summary>カットインにいれるデータ</summary>
    private HpScreenMyPageCutinData mbrCutinData;
    /// <summary>カットインに表示するキャラデータ(会話)登録用</summary>
    private HpMasterCardCostume mbrMasterCostume;
    /// <summary>
    /// Overwritten by SetCutinData and passed on to the serif window.
    /// </summary>
    private HpScreenMyPageCutinSelectManager.eWORD_TYPE mbrWordType = HpScreenMyPageCutinSelectManager.eWORD_TYPE.WORD_SINGLE;
    #endregion

    #region Unity event

    private void Start()
    {
        ErrorCheck();
    }

    private void Update()
    {
    }

    #endregion

    #region Static method

    /// <summary>
    /// カットインの設定
    /// </summary>
    public void SetCutinData(HpScreenMyPageCutinData pCutinData, HpMasterCardTalkLayouts pTalkLayout, int sCutinIndex,
        HpScreenMyPageCutinSelectManager.eWORD_TYPE eWordType, HpScreenMyPageCutinParam pCutinMoveParam, Action pCbStopAutoVoice)
    {
        //カットインデータの設定
        this.mbrCutinData = pCutinData;
        this.mbrWordType = eWordType;

        // キャラクター画像を追加し、カードのランクから角丸スプライトを追加
        this.mbrMasterCostume = HpDef.GetCardCostumeFromUserCard(this.mbrCutinData.cardData);
        // The sprite arrives through a callback, so the image can still be empty after this method
        // returns.
        this.mbrMasterCostume.GetSpriteFullScreen(this.SetCharacterImage);
        HpMasterCard pMasterCard = this.mbrCutinData.cardData.GetMasterCard();
        // The card background is loaded only when the master card's rarity is 1 or lower.
        if ( pMasterCard.rarity <= 1 )
        {
            HpCommonCardBg.Load(this.charaBgTransform).SetBg(pMasterCard, false);
        }

        //キャラクター挿絵のデータの移動
        HpMasterCardCostumeTalkCutins pCutinCostume = this.GetCardCostumeTalkCutin(this.mbrCutinData.cardData);
        // Position and scale come from the master record for this costume and this slot's layout
        // position.
        this.charaImage.transform.localPosition = pCutinCostume.GetPosition();
        this.charaImage.transform.localScale = pCutinCostume.GetScale();

        // セリフイメージを追加
        this.cutinSerif = HpScreenMyPageSerif.LoadSerif((HpScreenMyPageSerif.eSERIF_WINDOW_TYPE)pTalkLayout.GetSubCutinWordType(sCutinIndex), this.serifParent);
        this.cutinSerif.SetSerifAnim();
        this.cutinSerif.SetSubCutSerifData(this.mbrCutinData, pTalkLayout, sCutinIndex, this.mbrWordType, pCbStopAutoVoice, HpScreenMyPage.I.paramSerifFontSize, HpScreenMyPage.I.paramSerifFontLineSpacing);
        // Both animations are rebuilt on every call, replacing any keys set earlier.
        this.SetCutinAnimation(pCutinMoveParam);
        this.SetCutinReverseAnimation(pCutinMoveParam);
    }

    /// <summary>掛け合いのカットイン表示アニメーションの設定</summary>
    public void PlayAnimation( eCUTIN_ANIM_TYPE eAnimType )
    {
        // Any value other than TYPE_POPUP plays the reverse animation.
        if(eAnimType == eCUTIN_ANIM_TYPE.TYPE_POPUP)
        {
            this.cutinAnimation.PlayAll();
        }
        else
        {
            this.cutinReverseAnimation.PlayAll();
        }
    }

    public void PlaySerifAnimation(HpScreenMyPageSerif.eSERIF_ANIM_TYPE eAnimType)
    {
        this.cutinSerif.PlayAnimation( eAnimType );
    }
    /// <summary>ボイスを再生する</summary>
    public HpAudioSource PlayVoice()
    {
        return this.cutinSerif.PlayVoice();
    }
    /// <summary>ボイスを止める</summary>
    public void StopVoice()
    {
        this.cutinSerif.EndVoice();
    }

    /// <summary>
    /// 掛け合いのアニメーションが終了しているかどうかを返す
    /// </summary>
    public bool IsEndCutinAnimation()
    {
        // True only when both the popup and the reverse animations report ended.
        return this.cutinAnimation.IsEnd() && this.cutinReverseAnimation.IsEnd();
    }
    /// <summary>
    /// 掛け合いのアニメーションが終了しているかどうかを返す
    /// </summary>
    public bool IsEndCutinSerifAnimation()
    {
        return this.cutinSerif.IsEndAnimation();
    }
    #endregion

    #region private method

    /// <summary>
    /// エラー検出
    /// </summary>
    private void ErrorCheck()
    {
    }
    /// <summary>
    /// 掛け合いのカットイン用のアニメーション
    /// </summary>
    private void SetCutinAnimation(HpScreenMyPageCutinParam pCutinMoveParam )
    {
        // Adds one key per entry in paramCutinAnimParamList. Every key moves the same object from
        // cutinMoveTweenFrom to cutinMoveTweenTo after the slot's delay; only duration and easing
        // differ between entries.
        this.cutinAnimation.animKeys.Clear();
        var paramList = HpScreenMyPage.I.paramCutinAnimParamList;
        for (int i = 0; i < paramList.Count; i++)
        {
            HpAnimKey k = new HpAnimKey();
            k.animDuration = paramList[i].animDuration;
            k.animEase = paramList[i].animEase;
            k.animType = HpAnimPlayer.eANIMTYPE.MOVE;
            k.easeType = paramList[i].easeType;
            k.theObject = pCutinMoveParam.cutinMoveObject;
            k.animDelay = pCutinMoveParam.cutinDelay;
            k.tweenFrom = pCutinMoveParam.cutinMoveTweenFrom;
            k.tweenTo = pCutinMoveParam.cutinMoveTweenTo;
            this.cutinAnimation.animKeys.Add(k);
        }
    }
    /// <summary>
    /// 掛け合いのカットイン用のアニメーション
    /// </summary>
    private void SetCutinReverseAnimation(HpScreenMyPageCutinParam pCutinMoveParam)
    {
        this.cutinReverseAnimation.animKeys.Clear();
        var paramList = HpScreenMyPage.I.paramCutinReverseAnimParamList;
        for (int i = 0; i < paramList.Count; i++)
        {
            HpAnimKey k = new HpAnimKey();
            k.animDelay = pCutinMoveParam.cutinDelay;
            k.animDuration = paramList[i].animDuration;
            k.animEase = paramList[i].animEase;
            k.animType = HpAnimPlayer.eANIMTYPE.MOVE;
            k.easeType = paramList[i].easeType;
            k.theObject = pCutinMoveParam.cutinMoveObject;
            // From and to are swapped, so the close animation moves the object back to the popup's
            // start position.
            k.tweenFrom = pCutinMoveParam.cutinMoveTweenTo;
            k.tweenTo = pCutinMoveParam.cutinMoveTweenFrom;
            this.cutinReverseAnimation.animKeys.Add(k);
        }
    }
    /// <summary>
    /// カットインに対応したCardCostumeTalkCutinを返す
    /// </summary>
    private HpMasterCardCostumeTalkCutins GetCardCostumeTalkCutin(HpUserCard pUserCard)
    {
        var cutin = HpMasterManager.GetMasterDataCardCostumeTalkCutins();
        // Matches on the user card's current costume id and this slot's layout value. With no
        // match, FirstOrDefault returns a default pair, so the returned Value is the type's
        // default.
        var ret = cutin.FirstOrDefault((pCutin) => pCutin.Value.costumeId == pUserCard.currentCostume.cardCostumeId 
            && pCutin.Value.cutinPattern == (int)this.cutinLayoutPosition);
        return ret.Value;
    }
    
    /// <summary>
    /// キャラクター画像の追加
    /// </summary>
    private void SetCharacterImage(Sprite pSprite)
    {
        //キャラクター画像の登録
        if (this.charaImage != null)
        {
            // SetNativeSize resets the size to the sprite's pixels; the localScale set in
            // SetCutinData stays applied.
            charaImage.sprite = pSprite;
            charaImage.SetNativeSize();
        }
    }

    #endregion
}
