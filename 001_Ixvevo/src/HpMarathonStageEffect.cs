/*
 * Sets up the marathon stage result cut-in. Init shows the title for the stage type, loads each
 * idol's standing sprite into the front and back image slots, writes per-idol and total appeal
 * values, sets the backgrounds and picks the character animation clip. Later calls add performance
 * score to a back appeal label, highlight one performing idol, and enable the touch object and
 * skippable animations. Per-idol arrays are indexed by position in pStageScores, so each needs at
 * least as many entries as there are scores.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HpMarathonStageEffect : HpAnimSkipController
{
	#region フィールド変数
	public GameObject[] titleCutins;
	public Image[] mainCharacter;
	public HpMarathonStageAppealEffect[] mainAppeals;
	public Animation[] skipActiveAnimation;
   
	public Image[] backCharacter;
	public TextMeshProUGUI[] backAppeals;
	public TextMeshProUGUI[] backAppealShadows;
    public TextMeshProUGUI totalAppeal;
    public TextMeshProUGUI totalAppealShadow;

    public Image[] bgImages;

    public GameObject[] performanceCharaEffects;

    public GameObject touchObj;

    public Animation[] mainCharacterAnimation;
    public Material eventEffectMaterial;
	public Material eventEffectShadowMaterial;

    public AnimationClip eventAnimation;
    public AnimationClip challengeAnimation;
	#endregion

	/// <summary>
	/// 各スコア情報を初期化する。
	/// </summary>
	public void Init(int sMarathonId,
                        HpDef.eEVENT_STAGE_TYPE eStageType, 
                        Dictionary<long, HpMotivation> pMotivationDic,
                        List<HpResponseEventStageScore> pStageScores, 
                        int sTotalScore,
                        Sprite pBackGround)
	{
		//エラーチェック
		ErrorCheck();

        for (int i = 0; i < titleCutins.Length; i++)
        {
            // Only the cut-in whose index equals the enum's integer value is shown, so the order
            // of titleCutins has to follow the enum order.
            titleCutins[i].SetActive(i == (int)eStageType);
        }

		//各アイドルごとの情報を設定する
		for (int i = 0; i < pStageScores.Count; i++)
		{
			//そのスコアを元にユーザカード情報を取得する
			HpResponseEventStageScore lCurScore = pStageScores[i];
			HpUserCard lUserCard = HpUserData.FindUserCardByID((ulong)lCurScore.userCardId);

            //カード情報を元にコスチューム情報を取得する
            HpMasterCardCostume lCardCostume = HpDef.GetCardCostumeFromUserCard(lUserCard);

			//リテンションとして保存
            int lRetentionIndex = i;
			//カード情報を元にしたスプライト情報の取得処理
			lCardCostume.GetSpriteStanding(delegate (Sprite pSprite)
			{
                // The sprite arrives in a callback that can run after the loop has moved on, so
                // the per-iteration copy lRetentionIndex is used instead of i; each slot is
                // null-checked so a missing or destroyed image is skipped.
                if (mainCharacter[lRetentionIndex] != null)
                {
                    //アイドルのスプライトを設定
                    mainCharacter[lRetentionIndex].sprite = pSprite;
                    mainCharacter[lRetentionIndex].SetNativeSize();
                }

                if (backCharacter[lRetentionIndex] != null)
                {
                    backCharacter[lRetentionIndex].sprite = pSprite;
                    backCharacter[lRetentionIndex].SetNativeSize();
                }

            });

			// This percent goes to mainAppeals as its additional value, so any positive percent
			// switches that panel to the additional display and, below, gives the back labels the
			// event materials.
			int lCurSpecialEffectPercent = HpDef.GetMarathonSpecialEffectPercent(lUserCard, sMarathonId);
			// Back labels show GetScore() + GetPerformanceScore(), e.g. 900 + 100 gives "1000";
			// UpdatePerformanceScore later parses this text back.
			int lCurAppeal = lCurScore.GetScore() + lCurScore.GetPerformanceScore();
			HpMotivation lMotivation = null;
			// TryGetValue leaves lMotivation null when the card has no entry, and that null is
			// passed on to the appeal panel and its gauges.
			pMotivationDic.TryGetValue(lCurScore.userCardId, out lMotivation);

			//アピール値の表示設定
			mainAppeals[i].Init(lCurScore, lCurSpecialEffectPercent, lMotivation);
			backAppeals[i].text = lCurAppeal.ToString();
			backAppealShadows[i].text = lCurAppeal.ToString();
			if (lCurSpecialEffectPercent > 0)
			{
				//ボルテージ上昇ステータスに設定されていた場合はマテリアルの変更
				backAppeals[i].fontMaterial = eventEffectMaterial;
				backAppealShadows[i].fontMaterial = eventEffectShadowMaterial;
			}

			//総アピール値を設定する
			totalAppeal.text = sTotalScore.ToString();
            totalAppealShadow.text = sTotalScore.ToString();
        }

        for(int i = 0; i < bgImages.Length; i++)
        {
            bgImages[i].sprite = pBackGround;
            bgImages[i].SetNativeSize();
        }

        for(int i = 0; i<mainCharacterAnimation.Length; i++)
        {
            // EVENT_STAGE uses eventAnimation and every other stage type uses challengeAnimation;
            // only the clip is assigned here and nothing plays it.
            if(eStageType == HpDef.eEVENT_STAGE_TYPE.EVENT_STAGE)
            {
                mainCharacterAnimation[i].clip = eventAnimation;
            }
            else
            {
                mainCharacterAnimation[i].clip = challengeAnimation;
            }
           
        }


    }

    /// <summary>
    /// パフォーマンスによるアイドルを上に表示する
    /// </summary>
    /// <param name="sPerformanceIndex"></param>
    public void SetPerformanceCharacter(int sPerformanceIndex)
	{
        for(int i = 0; i < performanceCharaEffects.Length; i++)
        {
            // Only the effect at sPerformanceIndex is active; an index outside the array, such as
            // -1, hides all of them.
            performanceCharaEffects[i].SetActive(i == sPerformanceIndex);
        }
    }

    /// <summary>
    /// パフォーマンスによるスコアを上乗せする
    /// </summary>
    /// <param name="sPerformanceIndex"></param>
    /// <param name="sPerformanceScore"></param>
    public void UpdatePerformanceScore(int sPerformanceIndex, int sPerformanceScore)
	{
        // The current value is read back from the label text, so it must still be the plain
        // integer Init wrote; e.g. "1000" plus 250 writes "1250" to the label and its shadow.
        int lCurScore = int.Parse(backAppeals[sPerformanceIndex].text);

        lCurScore += sPerformanceScore;

        backAppeals[sPerformanceIndex].text = lCurScore.ToString();
        backAppealShadows[sPerformanceIndex].text = lCurScore.ToString();
    }

    /// <summary>
    /// タッチオブジェタールを有効にする
    /// </summary>
    public void ActiveTouchObject()
    {
        touchObj.SetActive(true);
    }

    /// <summary>
    /// スキップ可能アニーションを有効にする
    /// </summary>
    public void SetActiveSkipAnimation()
    {
        for(int i = 0; i < skipActiveAnimation.Length; i++)
        {
            // Activates the GameObjects holding these animations; nothing here calls Play.
            skipActiveAnimation[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// エラーチェック
    /// </summary>
    private void ErrorCheck()
	{
	}
}
