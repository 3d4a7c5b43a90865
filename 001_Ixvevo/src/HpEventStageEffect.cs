/*
 * Runs the event stage result effect. Init shows the title cut-in for the stage type, then for
 * each stage score it loads the card sprite into the front and back images, sets up the appeal
 * effect and back appeal texts, and picks the card animation clip. During playback,
 * SetPerformanceCharacter highlights the performing card and UpdatePerformanceScore adds points to
 * that card's back appeal text. Both rely on Init having written the numeric texts first.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 演出を管理します
/// </summary>
public class HpEventStageEffect : HpAnimSkipController
{
    /// <summary>
    /// タイトルのカットイン
    /// </summary>
    public GameObject[] titleCutins;

    /// <summary>
    /// カード絵
    /// </summary>
    public Image[] mainCharacter;

    /// <summary>
    /// アピール値
    /// </summary>
    public HpEventStageAppealEffect[] mainAppeals;

    /// <summary>
    /// 演出スキップ時の動作
    /// </summary>
    public Animation[] skipActiveAnimation;

    /// <summary>
    /// 背景側カード絵
    /// </summary>
    public Image[] backCharacter;

    /// <summary>
    /// 背景側アピール値
    /// </summary>
    public TextMeshProUGUI[] backAppeals;

    /// <summary>
    /// 背景側アピール値シャドウ
    /// </summary>
    public TextMeshProUGUI[] backAppealShadows;

    /// <summary>
    /// 合計アピール値
    /// </summary>
    public TextMeshProUGUI totalAppeal;

    /// <summary>
    /// 合計アピール値シャドウ
    /// </summary>
    public TextMeshProUGUI totalAppealShadow;

    public UnityEngine.UI.Image[] bgImages;

    public GameObject[] performanceCharaEffects;

    //タッチ可能になるまでtrueにしておくオブジェクト
    public GameObject touchObj;

    //カード絵のアニメーション
    public Animation[] mainCharacterAnimation;

    /// <summary>
    /// イベントエフェクトマテリアル
    /// </summary>
    public Material eventEffectMaterial;

    /// <summary>
    /// イベントエフェクトシャドウマテリアル
    /// </summary>
    public Material eventEffectShadowMaterial;

    //イベントの時にこの動きになるように作ってます
    public AnimationClip eventAnimation;

    //挑戦の時にこの動きになるように作ってます
    public AnimationClip challengeAnimation;


    public void Init(HpEventStageEffectParam pStageParam, List<HpResponseEventStageScore> pStageScores,
                            int sTotalScore, Sprite pBackGround)
    {
        ErrorCheck();

        // イベントタイプ毎のカットセットをActive
        for (int i = 0; i < titleCutins.Length; i++)
        {
            // Only the cut-in whose position matches the stage type's integer value stays active.
            titleCutins[i].SetActive(i == (int)pStageParam.stageType);
        }

        for (int i = 0; i < pStageScores.Count; i++)
        {
            var stageScore = pStageScores[i];
            HpUserCard userCard = HpUserData.FindUserCardByID((ulong)stageScore.userCardId);
            HpMasterCardCostume costume = HpDef.GetCardCostumeFromUserCard(userCard);

            // A per-iteration copy is captured because the for loop variable is shared by every
            // closure and would hold its last value if the callback runs after the loop.
            var index = i;
            costume.GetSpriteStanding((pSprite) =>
            {
                // The null checks skip images that are unassigned or already destroyed when the
                // sprite is delivered.
                if (mainCharacter[index] != null)
                {
                    mainCharacter[index].sprite = pSprite;
                    mainCharacter[index].SetNativeSize();
                }
                if (backCharacter[index] != null)
                {
                    backCharacter[index].sprite = pSprite;
                    backCharacter[index].SetNativeSize();
                }
            });

            var specialEffectPercent = pStageParam.GetSpecialEffectPercent(userCard);
            var score = stageScore.GetScore() + stageScore.GetPerformanceScore();

            HpMotivation motivation = null;
            // Cards without an entry leave motivation null, and that null is passed on to the
            // appeal effect.
            pStageParam.motivationDic.TryGetValue(stageScore.userCardId, out motivation);

            mainAppeals[index].Init(stageScore, specialEffectPercent, motivation);

            backAppeals[index].text = score.ToString();
            backAppealShadows[index].text = score.ToString();

            // イベントスペシャル中は文字色を変更
            if (specialEffectPercent > 0)
            {
                backAppeals[index].fontMaterial = eventEffectMaterial;
                backAppealShadows[index].fontMaterial = eventEffectShadowMaterial;
            }

            totalAppeal.text = sTotalScore.ToString();
            totalAppealShadow.text = sTotalScore.ToString();
        }

        for (int i = 0; i < bgImages.Length; i++)
        {
            bgImages[i].sprite = pBackGround;
            bgImages[i].SetNativeSize();
        }

        //イベントの時はこっち挑戦の時はこっち
        for (int i = 0; i < mainCharacterAnimation.Length; i++)
        {
            // EVENT_STAGE uses the event clip; every other stage type falls back to the challenge
            // clip.
            if (pStageParam.stageType == HpDef.eEVENT_STAGE_TYPE.EVENT_STAGE)
            {
                mainCharacterAnimation[i].clip = eventAnimation;
            }
            else
            {
                mainCharacterAnimation[i].clip = challengeAnimation;
            }
        }
    }

    //誰がパフォーマンスしてるかのエフェクト設定
    public void SetPerformanceCharacter(int sPerformanceIndex)
    {
        for (int i = 0; i < performanceCharaEffects.Length; i++)
        {
            // Every effect but the one at sPerformanceIndex is turned off; an index outside the
            // range turns them all off.
            performanceCharaEffects[i].SetActive(i == sPerformanceIndex);
        }
    }

    public void UpdatePerformanceScore(int sPerformanceIndex, int sPerformanceScore)
    {
        // The current score is read back from the displayed text, which Init wrote with
        // int.ToString; for example, a text of 1200 plus a performance score of 300 shows 1500 on
        // both the text and its shadow.
        var score = int.Parse(backAppeals[sPerformanceIndex].text);
        score += sPerformanceScore;

        backAppeals[sPerformanceIndex].text = score.ToString();
        backAppealShadows[sPerformanceIndex].text = score.ToString();
    }

    public void ActiveTouchObject()
    {
        // Turns on the touch object; nothing here turns it off again.
        touchObj.SetActive(true);
    }

    public void SetActiveSkipAnimation()
    {
        for (int i = 0; i < skipActiveAnimation.Length; i++)
        {
            skipActiveAnimation[i].gameObject.SetActive(true);
        }
    }

    private void ErrorCheck()
    {

    }
}
