/*
 * Plays a two-stage intro that shows a friend or guest helper's card before a saiko live. Init
 * must run first: it fills the texts, colours, background, rarity and performance art from the
 * friend data, and calls cbInitialized once the standing sprite has loaded. Play picks two
 * animation keys by guest class and chains the second stage after the first. The skip button can
 * jump only the first stage to its end. OnDestroy unloads the costume sprites that Init loaded.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 最高ライブの楽曲決定演出
/// </summary>
public class HpScreenSaikoLivePerformancePlayer : MonoBehaviour
{
    private const string c_pANIMATION_KEY_FRIEND_01 = "315live_starting_friend01";
    private const string c_pANIMATION_KEY_FRIEND_02 = "315live_starting_friend02";
    private const string c_pANIMATION_KEY_HELPER_01 = "315live_starting_helper01";
    private const string c_pANIMATION_KEY_HELPER_02 = "315live_starting_helper02";

    #region SerializedField
    [SerializeField]
    private HpUnityAnimation animator;

    [SerializeField]
    private Text textFriendName;
    [SerializeField]
    private Text textFriendComment;

    [SerializeField]
    private Image imageCard;

    [SerializeField]
    private Image imagePerformanceLogo;
    [SerializeField]
    private Image imagePerformanceLogoLight;
    [SerializeField]
    private Image imageBand;
    [SerializeField]
    private Image imageBandLight;

    [SerializeField]
    private RectTransform rarityParent;

    [SerializeField]
    private Text textCardName;
    [SerializeField]
    private Text textCharacterName;
    [SerializeField]
    private Text textPerformanceName;

    [SerializeField]
    private Outline outlineCharacterName;

    [SerializeField]
    private HpButtonEX buttonSkip;

    [SerializeField]
    private Image imageBG;
    /// <summary>
    /// Indexed by the card's element value, like colorCardName, so both arrays need an entry for
    /// each element value used.
    /// </summary>
    [SerializeField]
    private Sprite[] spriteBG;

    /// <summary>
    ///  0 ソロ / 1 スペシャル
    /// </summary>
    [SerializeField]
    private Sprite[] spriteBand;
    /// <summary>
    ///  0 ソロ / 1 スペシャル
    /// </summary>
    [SerializeField]
    private Sprite[] spritePerformanceLogo;
    /// <summary>
    ///  0 ソロ / 1 スペシャル
    /// </summary>
    [SerializeField]
    private Sprite[] spritePerformanceLogoLight;

    [SerializeField]
    private Color[] colorCardName;

    #endregion

    #region メンバー変数

    /// <summary>
    /// Costume whose sprites are loaded in Init and unloaded in OnDestroy.
    /// </summary>
    private HpMasterCardCostume mbrCostume;
    
    private HpFriendDataSet mbrFriendSet;

    /// <summary>
    /// Animation state of the first stage; it is null once the second stage starts, which turns
    /// skip off.
    /// </summary>
    private AnimationState mbrSkippableAnimationState;

    #endregion

    public void OnDestroy()
    {
        mbrCostume.UnloadAllSprites();
    }

    public void Init(HpFriendDataSet pFriendSet, Action cbInitialized)
    {
        mbrFriendSet = pFriendSet;

        // ボタンの設定
        buttonSkip.OnClickUp(CbSkip);

        // フレンドの情報
        textFriendName.text = pFriendSet.pFriendInfo.name;
        textFriendComment.text = pFriendSet.pFriendInfo.comment;

        // プレイヤーカード
        HpUserCard pPlayerSelectedCard = pFriendSet.pUserCard;
        HpMasterCard pMasterCard = pPlayerSelectedCard.GetMasterCard(); ;
        // Element 0 fills the card name and element 1 the character name, so the split must give
        // at least two parts.
        string[] pSplitedCardNames = pMasterCard.GetSplitNames(pPlayerSelectedCard.isChanged);
        textCardName.text = pSplitedCardNames[0];
        textCharacterName.text = pSplitedCardNames[1];

        var element = pMasterCard.FindElement();
        // Both the card name text and the character name outline take the element's colour.
        var cardColor = colorCardName[element];
        textCardName.color = cardColor;
        outlineCharacterName.effectColor = cardColor;

        imageBG.sprite = spriteBG[element];

        // レアリティアイコン
        HpRarityIcon pRarity = HpRarityIcon.Load(rarityParent);
        pRarity.SetCardData(mbrFriendSet.pUserCard, false, false);
        pRarity.SetNativeSize();

        // フレンドの立ち絵としてカードに設定されている衣装を取得しておく
        mbrCostume = HpDef.GetCardCostumeFromUserCard(pPlayerSelectedCard);

        // 最初の一回の立ち絵だけロードしておいて、残りの立ち絵は結果画面でロードする
        mbrCostume.GetSpriteStanding((pSprite) =>
        {
            imageCard.sprite = pSprite;
            imageCard.SetNativeSize();
            cbInitialized();
        });

        // アピールの文字列
        {
            int audiencePerformanceId = 0;
            int bandPerformanceIndex = 0;
            // Cards with a special performance use the special ID and art index 1; other cards use
            // the solo ID and index 0.
            if (pPlayerSelectedCard.hasSpPerformance)
            {
                audiencePerformanceId = pMasterCard.spPerformanceId;
                bandPerformanceIndex = 1;
            }
            else
            {
                audiencePerformanceId = pMasterCard.soloPerformanceId;
                bandPerformanceIndex = 0;
            }
            HpMasterPerformance pMasterPerformance = HpDef.SearchPerformance(audiencePerformanceId);
            // An unknown performance id gives an empty name rather than an error.
            textPerformanceName.text = pMasterPerformance == null ? string.Empty : pMasterPerformance.name;

            imagePerformanceLogo.sprite = spritePerformanceLogo[bandPerformanceIndex];
            imagePerformanceLogoLight.sprite = spritePerformanceLogoLight[bandPerformanceIndex];
            imageBand.sprite = spriteBand[bandPerformanceIndex];
            imageBandLight.sprite = spriteBand[bandPerformanceIndex];
        }
    }

    public void Play(Action cbEnd)
    {
        // Animatorの設定
        string animationKey = string.Empty;
        string secondKey = string.Empty;
        switch (mbrFriendSet.eClass)
        {
            case HpDef.eSAIKO_LIVE_GUEST_CLASS.FRIEND:
                animationKey = c_pANIMATION_KEY_FRIEND_01;
                secondKey = c_pANIMATION_KEY_FRIEND_02;
                break;
            case HpDef.eSAIKO_LIVE_GUEST_CLASS.GUEST:
                animationKey = c_pANIMATION_KEY_HELPER_01;
                secondKey = c_pANIMATION_KEY_HELPER_02;
                break;
        }
        // Each stage first calls Reset on the animator before it plays.
        animator.Reset();
        animator.Play(() =>
        {
            CbPlayEndAnimation(cbEnd, secondKey);
        }
        , animationKey);
        // Stores the first stage's state after Play, so a skip jumps it to its end.
        mbrSkippableAnimationState = animator.objAnim[animationKey];
    }

    /// <summary>
    /// スキップ演出
    /// </summary>
    private void CbSkip()
    {
        // 演出が途中（一段階目）に終了していて、まだ二段階目が存在する場合は
        // この処理を行わない
        if (mbrSkippableAnimationState == null)
        {
            return;
        }

        // Setting time to length ends the first stage at once, which runs its end callback and
        // starts the second stage.
        mbrSkippableAnimationState.time = mbrSkippableAnimationState.length;
    }

    private void CbPlayEndAnimation(Action cbEnd, string pAnimationKey)
    {
        // Cleared before the second stage starts, so skip has no effect on it.
        mbrSkippableAnimationState = null;
        animator.Reset();
        animator.Play(cbEnd, pAnimationKey);
    }
}
