/*
 * Fills and animates one idol's panel on the rhythm result screen. Start reads the shared exp
 * parameters and uses scrollItem.itemIndex to pick this slot's card and its fan and exp counters,
 * then sets the face icon, the starting level and the "+N" fan gain. Update redraws the level, exp
 * text, fan total and gauge from the counters every frame. Callers advance the counters with
 * UpdateExpValue and UpdateFansValue, or jump to the end with the Skip methods, and poll
 * IsEndExpCount and IsEndFansCount. A level-up reported by the exp counter plays the effects.
 * Start must run before any of these, because the counters are only assigned there.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// リズムリザルト Idolパネル
/// </summary>
public class HpRhythmResultIdol : MonoBehaviour
{

    /// <summary>
    /// itemIndex is used as the index into both counter lists and for the card lookup, so it must
    /// be within the range of pIdolFansCounterList and pIdolExpCounterList.
    /// </summary>
    public HpScrollItem scrollItem;

    public Text idolNowLevel; //アイドルの現在レベル

    public Text idolUpLevel; //アイドルの最終レベル

    public Text idolNowAndMaxExp; //アイドルの現在〜最大経験値

    public Text idolAddFan; //アイドルに貢献したファン数

    public Text idolUpFan; //アイドルの最終的なファン数

    public Image idolExpGauge; //アイドルの経験値ゲージ

    public GameObject idolLevelUpEff; //アイドルレベルアップ時演出

    public GameObject idolLevelUpGaugeEff; //アイドルレベルアップ時演出

    public GameObject idolIcon;
    //-------------

    /// <summary>
    /// カード情報
    /// </summary>
    private HpUserCard mbrUserCard;
    /// <summary>
    /// 経験値取得時パラメータ
    /// </summary>
    private HpRhythmResultExpParams mbrExpParams;

    /// <summary>
    /// ファン/レベル/EXPカウント用の値
    /// </summary>
    private HpFromToValue mbrFansCounter;
    /// <summary>
    /// Progress and Skip on this counter return a flag that this class treats as "a level-up
    /// happened", which triggers _KickLevelUpEff.
    /// </summary>
    private HpCountUpLvAndExp<HpMasterCardLevel> mbrExpCounter;

    // Use this for initialization
    void Start()
    {
        //エラーチェック
        _ErrorCheck();

        //取得した経験値のパラメータ
        mbrExpParams = HpScreenRhythmResultGetExp.I.GetExpParams();
        //メンバーカード取得
        mbrUserCard = HpScreenRhythmResultGetExp.I.GetUnitMemberCard(scrollItem.itemIndex);

        //アイドルアイコンを更新
        var idol = HpFaceIcon.LoadFaceIconM(idolIcon.transform);
        idol.SetCardData(mbrUserCard, false, false);
        idol.SetKizunaButtonActive(false);

        //アイドルのカウンタ
        mbrFansCounter = mbrExpParams.pIdolFansCounterList[scrollItem.itemIndex];
        mbrExpCounter = mbrExpParams.pIdolExpCounterList[scrollItem.itemIndex];

        // 現在のアイドルのレベル
        idolNowLevel.text = mbrExpCounter.GetLvAndExp().GetLevel().ToString();
        // 今回加算されるファン数
        idolAddFan.text = "+" + mbrFansCounter.GetAddValue().ToString();
    }

    /// <summary>
    /// Because the UI is redrawn every frame, counter steps made by UpdateExpValue or the Skip
    /// methods show on the next frame without any explicit refresh call.
    /// </summary>
    void Update()
    {
        _UpdateUI();
    }

    /// <summary>
    /// エラーチェック
    /// </summary>
    void _ErrorCheck()
    {
    }

    /// <summary>
    /// レベルアップ演出を再生
    /// </summary>
    public void _KickLevelUpEff()
    {
        // レベルアップ
        idolLevelUpEff.SetActive(true);
        // ゲージもレベルアップ
        idolLevelUpGaugeEff.SetActive(true);

        { // レベルアップ演出
            // Rewind before Play restarts the clip from its first frame when several level-ups
            // come one after another; the null check allows an effect object without an Animation.
            var pAnim = idolLevelUpEff.GetComponentInChildren<Animation>();
            if (pAnim != null) {
                pAnim.Rewind();
                pAnim.Play();
            }
        }
        { // ゲージアニメ
            var pAnim = idolLevelUpGaugeEff.GetComponentInChildren<Animation>();
            if (pAnim != null) {
                pAnim.Rewind();
                pAnim.Play();    
            }
        }

        // SE
        HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_LVUP_001);
    }

    /// <summary>
    /// UI更新
    /// </summary>
    void _UpdateUI()
    {

        // Unlike idolNowLevel, which Start fills once with the starting level, this text follows
        // the counter as it climbs.
        idolUpLevel.text = mbrExpCounter.GetLvAndExp().GetLevel().ToString();

        //レベルがとレベルの上限に達していたら、レベルアップ後は”MAX”表記
        if (mbrExpCounter.GetLvAndExp().IsMaxLevel()) {
            // At the level cap the fraction is replaced by the localized "common/max" message.
            idolNowAndMaxExp.text = HpLocalizeManager.GetMessage("common/max").message;
        } else {
            // Shows exp gained inside the current level over the exp span of that level; for
            // example, counter values 120 and 300 give "120/300".
            idolNowAndMaxExp.text =
                mbrExpCounter.GetLvAndExp().CalcExpFromCurrentLevel() + "/" +
                mbrExpCounter.GetLvAndExp().CalcExpFromCurrentLevelToNextLevel()
                ;
        }

        // sNow is the fan count at the counter's current step, so the total climbs as
        // UpdateFansValue is called.
        idolUpFan.text = HpDef.CreatePeopleNumString(mbrFansCounter.sNow, false);

        //EXPゲージはすぐに更新
        idolExpGauge.fillAmount = mbrExpCounter.GetLvAndExp().CalcCurrentExpRate();
    }

    /// <summary>
    /// レベルアップ演出を非表示に
    /// </summary>
    public void HideLevelUpEff()
    {
        //レベルアップ
        idolLevelUpEff.SetActive(false);
        //ゲージもレベルアップ
        idolLevelUpGaugeEff.SetActive(false);
    }

    /// <summary>
    /// Expカウントを1回進める
    /// </summary>
    public void UpdateExpValue()
    {
        // Advances one step per call; callers repeat this until IsEndExpCount returns true.
        bool closed_isLevelUpped = mbrExpCounter.Progress();

        if (closed_isLevelUpped) {
            _KickLevelUpEff();
        }
    }

    /// <summary>
    /// Fansカウントを1回進める
    /// </summary>
    public void UpdateFansValue()
    {
        mbrFansCounter.Progress();
    }

    /// <summary>
    /// Expのカウント終了チェック
    /// </summary>
    public bool IsEndExpCount() { return mbrExpCounter.IsEnd(); }

    /// <summary>
    /// Fansのカウント終了チェック
    /// </summary>
    public bool IsEndFansCount() { return mbrFansCounter.IsEnd(); }

    /// <summary>
    /// Expのカウントをスキップ
    /// </summary>
    public void SkipCountExp()
    {
        // Jumps straight to the final value; if a level-up was crossed during the jump, the effect
        // still plays once.
        bool closed_isLevelUpped = mbrExpCounter.Skip();

        if (closed_isLevelUpped) {
            _KickLevelUpEff();
        }
    }

    /// <summary>
    /// Fansのカウントをスキップ
    /// </summary>
    public void SkipCountFans()
    {
        // Moves the fan counter to its final value; no effect is played for fans.
        mbrFansCounter.GotoTail();
    }
}
