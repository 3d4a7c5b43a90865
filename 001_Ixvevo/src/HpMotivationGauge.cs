/*
 * Drives a motivation gauge: fill images and percentage texts show a current value and a target
 * value, and an animation clip plays over them, chosen by mode and by whether a value has reached
 * 100. The expected order is Load, Initialize, SetUp with a mode and count-up time, the two
 * Set*Motivation calls, Play, then MainUpdate once per frame until IsEnd. Play may start a
 * count-up in mbrFromToValue. Each Progress step copies the count-up value into
 * mbrCurrentMotivation and redraws through UpdateUI. mbrClipName is shared by Play, Show and
 * StopAnimationAtStart, so the last clip chosen is the one replayed or stopped.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System;

public class HpMotivationGauge : MonoBehaviour {

  // ====================================================================================================
  // 定数:
  // ====================================================================================================
  private enum eANIMATION {
    /// <summary>
    /// Each state has a plain and a _MAX variant. Play picks the _MAX one when the relevant
    /// motivation is 100 or more, and c_ANIM_DICT maps every value to its clip name.
    /// </summary>
    NORMAL = 0,
    NORMAL_MAX,
    SELECT,
    SELECT_MAX,
    RESULT,
    RESULT_MAX,
    PERFORMANCE,
    PERFORMANCE_MAX,
  }

  /// <summary>
  /// Selects how Play behaves: NORMAL and LOOP only play a clip, ACQUIRE counts the current value
  /// up to the target, and ENDING recounts the current value from zero.
  /// </summary>
  public enum eMODE {
    NORMAL = 0,
    LOOP,
    ACQUIRE,
    ENDING,
  }

  private const string c_PREFAB_PATH = "Prefab/MotivationGauge";

  /// <summary>
  /// Rich-text size tags draw the % and + signs smaller than the number, e.g. 40 is written as
  /// 40&lt;size=18&gt;%&lt;/size&gt;.
  /// </summary>
  private const string c_PERCENT = "<size=18>%</size>";
  private const string c_PLUS = "<size=18>+</size>";

  private const eANIMATION c_DEFAULT_CLIP = eANIMATION.NORMAL;

  /// <summary>
  /// アニメーション名の辞書
  /// </summary>
  private static readonly Dictionary<int, string> c_ANIM_DICT = new Dictionary<int, string>{
    {(int)eANIMATION.NORMAL,            "work_motivation_icon"},
    {(int)eANIMATION.NORMAL_MAX,        "work_motivation_icon_max"},
    {(int)eANIMATION.SELECT,            "work_motivation_icon_select"},
    {(int)eANIMATION.SELECT_MAX,        "work_motivation_icon_select_max"},
    {(int)eANIMATION.RESULT,            "work_motivation_icon_result"},
    {(int)eANIMATION.RESULT_MAX,        "work_motivation_icon_result_max"},
    {(int)eANIMATION.PERFORMANCE,       "work_motivation_icon_performance"},
    {(int)eANIMATION.PERFORMANCE_MAX,   "work_motivation_icon_performance_max"},
  };


  // ====================================================================================================
  // 変数(SerializeField):
  // ====================================================================================================
  [SerializeField]
  private Canvas canvas;

  [SerializeField]
  private Image imageGaugeCurrent;

  [SerializeField]
  private Image imageGaugeIncrease;

  [SerializeField]
  private Image imageGaugeIncreaseBG;

  [SerializeField]
  private Image imageGaugeMaxEffMask;

  [SerializeField]
  private TextMeshProUGUI textCurrentPer;

  [SerializeField]
  private TextMeshProUGUI textIncreasePer;

  [SerializeField]
  private HpAnimationAudioEvent audioEvent;

  /// <summary>
  /// CharaAnimを使うとアニメーションが管理外から再生される可能性があるのでこちらを使う
  /// </summary>
  [SerializeField]
  private HpUnityAnimation unityAnim;


  // ====================================================================================================
  // 変数(Private):
  // ====================================================================================================
  private int mbrCurrentMotivation;
  /// <summary>
  /// Target value drawn by the increase bars; in ACQUIRE mode, Play counts mbrCurrentMotivation
  /// toward it.
  /// </summary>
  private int mbrFeatureMotivation;

  /// <summary>
  /// Holds the from/to count-up that CountUp configures and Progress advances. It is created in
  /// Initialize, so IsEnd, MainUpdate and the Set*Motivation calls all need Initialize first.
  /// </summary>
  private HpFromToValue mbrFromToValue;

  private eMODE mbrMode;

  private Action mbrOnEnd;

  private string mbrClipName;
  private float mbrDuration;
  /// <summary>
  /// Cleared by ACQUIRE so the +N% text keeps the difference shown before the count-up instead of
  /// shrinking as the current value rises.
  /// </summary>
  private bool mbrDoesChangePlus = true;

  // ====================================================================================================
  // public関数:
  // ====================================================================================================

  /// <summary>
  /// プレハブロード&インスタンス.
  /// </summary>
  /// <param name="pParent"></param>
  /// <returns></returns>
  public static HpMotivationGauge Load(Transform pParent)
  {
    var prefab = HpResourceManager.LoadResource<GameObject>(c_PREFAB_PATH);
    var obj = Instantiate(prefab);
    if (pParent != null) {
      // worldPositionStays false keeps the prefab's local layout under the new parent; with a null
      // parent the instance stays at the scene root.
      obj.transform.SetParent(pParent, false);
    }
    return obj.GetComponent<HpMotivationGauge>();
  }

  public void Initialize()
  {
    mbrFromToValue = new HpFromToValue();

    // Sets mbrClipName before anything reads it, because StopAnimationAtStart in SetUp indexes the
    // animation by this name.
    SetAnimClip(eANIMATION.NORMAL);
    UpdateUI();
  }

  public void SetUp(eMODE eMode, float fCountUpDuration = 0)
  {
    // Freezes the animation on the first frame of the NORMAL clip before redrawing with the
    // current values.
    StopAnimationAtStart();

    UpdateUI();

    // Kept for Play; 0 makes ACQUIRE and ENDING jump straight to their end values instead of
    // counting.
    mbrDuration = fCountUpDuration;
    mbrMode = eMode;
    audioEvent.enabled = true;

    // 設定から変更する時増分Maxのままになっているため、上書き必須
    imageGaugeIncrease.gameObject.SetActive(false);
    imageGaugeIncreaseBG.gameObject.SetActive(false);
  }

  public void MainUpdate()
  {
    Progress();
  }

  public bool IsEnd()
  {
    return mbrFromToValue.IsEnd();
  }

  public void SetCurrentMotivation(HpMotivation pNewCurrentMotivation)
  {
    mbrCurrentMotivation = pNewCurrentMotivation.Get();
    // With zero duration, CountUp calls GotoTail on the count-up and redraws at once, so the new
    // value shows immediately.
    CountUp(pNewCurrentMotivation, 0f);
  }

  public void SetFeatureMotivation(HpMotivation pNewFeatureMotivation)
  {
    mbrFeatureMotivation = pNewFeatureMotivation.Get();
    UpdateUI();
  }

  public void SetSound(bool bOn)
  {
    audioEvent.SetSound(bOn);
  }

  public void Play()
  {
    if (mbrMode == eMODE.NORMAL) {
      if (IsCurrentMax()) {
        SetAnimClip(eANIMATION.NORMAL_MAX);
      }
      else {
        SetAnimClip(eANIMATION.NORMAL);
      }

      InternalPlay();
    }
    else if (mbrMode == eMODE.LOOP) {
      // LOOP uses the max variant if either the current value or the target has reached 100.
      if (IsCurrentMax() || IsFeatureMax()) {
        SetAnimClip(eANIMATION.SELECT_MAX);
      }
      else {
        SetAnimClip(eANIMATION.SELECT);
      }

      InternalPlay();
    }
    else if (mbrMode == eMODE.ACQUIRE) {
      if (IsFeatureMax()) {
        SetAnimClip(eANIMATION.RESULT_MAX);
      }
      else {
        SetAnimClip(eANIMATION.RESULT);
      }

      // 増加部分は同じまま
      mbrDoesChangePlus = false;
      // Example: current 40, target 70, duration 1. The gauge counts from 40 to 70 through
      // MainUpdate while the text stays at +30%.
      CountUp(mbrFeatureMotivation, mbrDuration);

      InternalPlay();
    }
    else if (mbrMode == eMODE.ENDING) {
      if (IsCurrentMax()) {
        SetAnimClip(eANIMATION.PERFORMANCE_MAX);
      }
      else {
        SetAnimClip(eANIMATION.PERFORMANCE);
      }

      // 往路ではモチベーションの変化はなし
      int sLastMotivation = mbrCurrentMotivation;
      // The gauge is redrawn empty at once, then CountUp runs from 0 back to the saved value. For
      // example, a value of 80 shows 0% and then climbs to 80%.
      SetCurrentMotivation(HpMotivation.c_ZERO);
      CountUp(sLastMotivation, mbrDuration);

      InternalPlay();
    }
  }

  public void Stop()
  {
    StopAnimationAtStart();

    imageGaugeIncrease.gameObject.SetActive(false);
    imageGaugeIncreaseBG.gameObject.SetActive(false);
  }

  // ゲージ(やじるし含む)のみ非表示にしたい
  public void Hide()
  {
    // Only the canvas is disabled; the component keeps updating and the animation state is left as
    // it is.
    canvas.enabled = false;
  }

  // ゲージ(やじるし含む)のみ表示したい
  public void Show(bool bPlay = false)
  {
    canvas.enabled = true;

    if(bPlay)
    {
      // Replays mbrClipName, the last clip chosen by Play or Initialize.
      InternalPlay();
    }
  }

  // ====================================================================================================
  // private関数:
  // ====================================================================================================

  private bool IsCurrentMax()
  {
    // Values of 100 or more count as max.
    return 100 <= mbrCurrentMotivation;
  }

  private bool IsFeatureMax()
  {
    return 100 <= mbrFeatureMotivation;
  }

  private void UpdateUI(bool bChangePlus = true)
  {
    float fToClamped01MotivationMax = HpMotivation.ConvertToClamped01(mbrCurrentMotivation);
    float fToClamped01PlusMotivationMax = HpMotivation.ConvertToClamped01(mbrFeatureMotivation);
    // Difference shown in the +N% text; e.g. current 40 and target 70 give +30%.
    int iMotivationChange = mbrFeatureMotivation - mbrCurrentMotivation;

    imageGaugeCurrent.fillAmount = fToClamped01MotivationMax;
    imageGaugeIncrease.fillAmount = fToClamped01PlusMotivationMax;
    imageGaugeIncreaseBG.fillAmount = fToClamped01PlusMotivationMax;
    // The max-effect mask follows the current value, not the target.
    imageGaugeMaxEffMask.fillAmount = fToClamped01MotivationMax;

    textCurrentPer.text = mbrCurrentMotivation + c_PERCENT;

    if (bChangePlus) {
      textIncreasePer.text = c_PLUS + iMotivationChange + c_PERCENT;
    }
  }

  /// <summary>
  /// 1フレームの進捗
  /// </summary>
  private void Progress()
  {
    if(IsEnd()) {
      return;
    }

    mbrFromToValue.Progress();

    int sData = mbrFromToValue.sNow;

    // Frames where sNow has not changed skip the redraw.
    if (mbrCurrentMotivation != sData) {
      mbrCurrentMotivation = sData;

      UpdateUI(mbrDoesChangePlus);
    }

    // Checked again after stepping, so the end callback runs on the frame the count-up finishes.
    // Clearing it stops it from running twice, and the plus text is turned back on for later
    // count-ups.
    if(IsEnd()) {
      if (mbrOnEnd != null) {
        mbrOnEnd();
        mbrOnEnd = null;

        mbrDoesChangePlus = true;
      }
    }
  }

  private void CountUp(HpMotivation pNewMotivation, float fDuration)
  {
    CountUp(pNewMotivation.Get(), fDuration);
  }

  private void CountUp(int sNewMotivation, float fDuration)
  {
    // Exactly zero takes the instant path; any other duration starts a count-up from the value
    // currently shown.
    if(fDuration == 0) {
      mbrFromToValue.GotoTail();
      mbrCurrentMotivation = sNewMotivation;

      UpdateUI();
    }
    else {
      mbrFromToValue.sFrom = mbrCurrentMotivation;
      mbrFromToValue.sTo = sNewMotivation;
      mbrFromToValue.fDuration = fDuration;
      // Reset comes after from, to and duration are set; the shown value then changes only as
      // MainUpdate advances it.
      mbrFromToValue.Reset();
    }
  }

  private string GetAnimName(eANIMATION eAnim)
  {
    // Every eANIMATION value has an entry, so this lookup finds all defined values.
    return c_ANIM_DICT[(int)eAnim];
  }

  private void SetAnimClip(eANIMATION eAnim)
  {
    mbrClipName = GetAnimName(eAnim);
  }

  private void InternalPlay()
  {
    unityAnim.Reset();
    // Speed is set back to 1 because StopAnimationAtStart leaves clips at speed 0.
    unityAnim.objAnim[mbrClipName].speed = 1;
    unityAnim.Play(null, mbrClipName);
  }

  /// <summary>
  /// Relies on mbrClipName, which Initialize sets. The previously chosen clip is frozen before
  /// NORMAL plays, so it cannot keep advancing.
  /// </summary>
  private void StopAnimationAtStart()
  {
    // 現在設定されているアニメーションの倍速を0に設定
    unityAnim.objAnim[mbrClipName].speed = 0;

    // 初期化すべきアニメーション名を取得
    string sClipName = GetAnimName(eANIMATION.NORMAL);

    // 初期化
    unityAnim.Play(null, sClipName);

    // 常に, ノーマルの0秒ポジションの絵を表示
    unityAnim.objAnim[sClipName].time = 0;
    unityAnim.objAnim[sClipName].speed = 0;
  }
}
