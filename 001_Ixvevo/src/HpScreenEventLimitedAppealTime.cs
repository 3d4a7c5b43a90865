/*
 * Plays an appeal-time announcement screen from static data that SetInputParam must supply before
 * the screen loads. During loading, cbDownloadBackgroundSprite fetches the background, the
 * standing image of a random focus card, and that idol's line and voice, and loading ends once the
 * voice is ready. Update then moves through three states: the serif animation plays, and its voice
 * starts partway through. When both end, the finish effect shows the bonus values, and a touch
 * prompt follows. The skip button jumps one state ahead, and in the last state it asks the data to
 * reset the appeal time.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class HpScreenEventLimitedAppealTime : MonoBehaviour
{
    #region Define
    /// <summary>
    /// States only move forward, from serif to finish to end; CheckCompletedSerifEffect,
    /// cbPressSkipButton and SetActiveTouchEffect make the changes.
    /// </summary>
    private enum eSCREEN_STATE
    {
        PLAY_SERIF_EFFECT,
        PLAY_FINISH_EFFECT,
        END_ALL_EFFECT,
    };

    private const int c_SECONS_TO_MINUTE = 60;
    /// <summary>
    /// Together with the character id, selects the words record in RequestIdolWordAndVoice.
    /// </summary>
    private const string c_WORDS_SCENE_TYPE = "AppealTime"; //!< 演出台詞の場面指定子

    /// <summary>
    /// PlaySerifVoice compares this clip's state time against serifPlayVoiceTime.
    /// </summary>
    private const string c_SERIF_EFFECT_ANIM = "appeal_time_serif";
    /// <summary>
    /// SetContinuationAnim swaps these clips in for extended appeal time, and the skip handler
    /// looks up the points and time clips by name to jump them to their end.
    /// </summary>
    private const string c_CONTINUATION_TITLE_ANIM = "appeal_time_continuation_title";
    private const string c_CONTINUATION_APPEALTIME_ANIM = "appeal_time_continuation_time";
    private const string c_CONTINUATION_BONUSVALUE_ANIM = "appeal_time_continuation_points";
    #endregion

    #region member

    public HpScreen thisScreen; //!< 自身の画面クラスオブジェクト
    public GameObject touchEffect;  //!< タッチ促しエフェクトオブジェクト
    public HpButtonEX skipButton;  //!< スキップボタンオブジェクト

    [Header("Serif Effect")]
    public float serifPlayVoiceTime;    //!< アイドルのセリフを再生するアニメーション時間 ※アイドルのセリフを含めず、このアニメーション再生後にボイスも進行オブジェクトに含む仕様のため。
    public HpUnityAnimation serifEffect;    //!< アイドルのセリフエフェクトオブジェクト
    public Text idolSerifText;  //!< セリフテキスト
    [Header("Finish Effect")]
    public HpUnityAnimation finishEffect;   //!< 終了エフェクトオブジェクト
    public Animation titleEffect; //!< タイトルエフェクトオブジェクト
    public Animation changeAppealValueEffect; //!< 更新値エフェクトオブジェクト
    public Animation addtionalAppealTimeEffect;   //!< 追加付与時間エフェクトオブジェクト

    public Image idolImage; //!< アイドルの立ち絵用イメージ
    public GameObject titleTextBeginning; //!< タイトルオブジェクト
    public GameObject titleTextContinuation; //!< タイトルオブジェクト（継続用）

    public TextMeshProUGUI appealBonusValueText; 　//!< 付与アピール値数値テキスト
    public TextMeshProUGUI appealBonusChangedValueText;  //!< 付与アピール値数値テキスト（差異）
    public TextMeshProUGUI appealTimeText;   //!< 付与アピールタイム数値テキスト
    public TextMeshProUGUI appealAddTimeText;    //!< 付与アピール値数値テキスト（追加時間）
    [Header("Text Shadow")]
    public TextMeshProUGUI appealBonusValueTextShadow;   //!< 付与アピール値数値影テキスト
    public TextMeshProUGUI appealBonusChangedValueTextShadow;  //!< 付与アピール値数値影テキスト（差異）
    public TextMeshProUGUI appealTimeTextShadow;    //!< 付与アピールタイム数値影テキスト
    public TextMeshProUGUI appealAddTimeTextShadow;  //!< 付与アピール値数値影テキスト（追加時間）

    /// <summary>
    /// Set by RequestIdolWordAndVoice after loading; PlaySerifVoice and OnDestroy read its file
    /// name.
    /// </summary>
    private HpMasterWords mbrMstWord;   //!< 台詞データ     
    /// <summary>
    /// Stays null until the voice starts, and CheckCompletedSerifEffect waits while it is null.
    /// </summary>
    private HpAudioSource mbrIdolSerifVoice;    //!< アイドルの音声ソースデータ

    /// <summary>
    /// Keeps PlaySerifVoice from starting the voice twice, including after a skip has reset the
    /// serif animation.
    /// </summary>
    private bool mbrIsPlayedSerifVoice; //!< セリフ音声の再生可否
    private eSCREEN_STATE mbrScreenState;   //!< 画面の状態
    #endregion

    #region static method
    /// <summary>
    /// Static so it can be filled before this component exists; OnDestroy clears it, so
    /// IsElectedAppealTime reports false after the screen closes.
    /// </summary>
    private static HpEventLimitedAppealTimeData s_APPEAL_TIME_DATA = null;  //!< アピールタイムの表示データ

    /// <summary>
    /// このクラスの読み込みロジック
    /// </summary>
    private void Awake()
    {
        // Registers the background download as this screen's loading work.
        HpLoadingManager.SetLoadingProcessOnAwake(cbDownloadBackgroundSprite, true);
    }
    #endregion

    #region Unity event method
    /// <summary>
    /// 初期化
    /// </summary>
    private void Start()
    {
        ErrorCheckObject();

        // The empty handler makes the back key do nothing on this screen.
        thisScreen.OnBackKeyPressed(() =>
        {
            // バックキー禁止
        });
        touchEffect.SetActive(false);
        finishEffect.gameObject.SetActive(false);

        skipButton.OnClickUp(cbPressSkipButton);

        // 継続用のアニメーションかをチェックする
        if (s_APPEAL_TIME_DATA.afterAppealTime.isExtended)
        {
            // Swaps the clips before the finish effect can first play.
            SetContinuationAnim();
        }

        mbrIsPlayedSerifVoice = false;
        serifEffect.Play(null, null);
        mbrScreenState = eSCREEN_STATE.PLAY_SERIF_EFFECT;
    }

    /// <summary>
    /// 毎フレーム更新
    /// </summary>
    private void Update()
    {
        // The completion check runs before the voice step, so the frame on which the voice starts
        // cannot also end the serif state.
        CheckCompletedSerifEffect();
        PlaySerifVoice();
    }

    /// <summary>
    /// 終了時
    /// </summary>
    public void OnDestroy()
    {
        s_APPEAL_TIME_DATA = null;
        HpCommonBgManager.I.HideImageBackground();
        HpUIAudioPlayer.UnloadVoice(mbrMstWord.fileName);
    }
    #endregion

    /// <summary>
    /// 入力情報を設定する。
    /// </summary>
    /// <param name="pAppealTimeData">付与したアピールタイム結果データ</param>
    public static void SetInputParam(HpEventLimitedAppealTimeData pAppealTimeData)
    {
        s_APPEAL_TIME_DATA = pAppealTimeData;
    }

    public static bool IsElectedAppealTime()
    {
        return s_APPEAL_TIME_DATA != null;
    }

    /// <summary>
    /// オブジェクトが設定されているか確認する。
    /// </summary>
    private void ErrorCheckObject()
    {
    }

    /// <summary>
    /// セリフエフェクトが再生完了しているかの判定。
    /// </summary>
    private void CheckCompletedSerifEffect()
    {
        if (mbrScreenState != eSCREEN_STATE.PLAY_SERIF_EFFECT)
            return;

        // The serif state ends only when the animation has stopped and the started voice has
        // finished.
        if (serifEffect.objAnim.isPlaying)
            return;

        if (mbrIdolSerifVoice == null || !mbrIdolSerifVoice.IsPlayEndVoice())
            return;

        InitFinishEffect();
        finishEffect.Play(() =>
        {
            SetActiveTouchEffect();
        }, null);
        mbrScreenState = eSCREEN_STATE.PLAY_FINISH_EFFECT;
    }

    /// <summary>
    /// 終了エフェクト用のデータを初期化する。
    /// </summary>
    private void InitFinishEffect()
    {
        serifEffect.gameObject.SetActive(false);
        finishEffect.gameObject.SetActive(true);

        // 継続用のアニメーをチェックし、座標だけを変更する。
        titleTextBeginning.SetActive(!s_APPEAL_TIME_DATA.afterAppealTime.isExtended);
        titleTextContinuation.SetActive(s_APPEAL_TIME_DATA.afterAppealTime.isExtended);

        // 継続用はアピールタイム関係の処理方法を切り替える。
        if (s_APPEAL_TIME_DATA.afterAppealTime.isExtended)
        {
            // In the extended case, the previous percent and the new total percent are shown
            // together, the time text is hidden, and only the added time is shown.
            appealBonusValueText.text = s_APPEAL_TIME_DATA.beforeAppealTime.additionalPercent.ToString();
            appealBonusChangedValueText.text = s_APPEAL_TIME_DATA.afterAppealTime.totalAdditionalPercent.ToString();
            appealTimeText.gameObject.SetActive(false);
            appealAddTimeText.text = s_APPEAL_TIME_DATA.GetAddAppealTime();

            // Shadow texts copy the finished main texts, so both always match.
            appealBonusValueTextShadow.text = appealBonusValueText.text;
            appealBonusChangedValueTextShadow.text = appealBonusChangedValueText.text;
            appealAddTimeTextShadow.text = appealAddTimeText.text;
        }
        else
        {
            appealBonusValueText.text = s_APPEAL_TIME_DATA.afterAppealTime.additionalPercent.ToString();
            appealTimeText.text = s_APPEAL_TIME_DATA.GetAddAppealTime();

            appealBonusValueTextShadow.text = appealBonusValueText.text;
            appealTimeTextShadow.text = appealTimeText.text;
        }
    }

    /// <summary>
    /// タッチ促しエフェクトを表示する。
    /// </summary>
    private void SetActiveTouchEffect()
    {
        // The state changes before the prompt appears, so the next skip press requests the reset.
        mbrScreenState = eSCREEN_STATE.END_ALL_EFFECT;
        touchEffect.SetActive(true);
    }

    /// <summary>
    /// 継続用のアピールタイムアニメーションに変更する。
    /// </summary>
    private void SetContinuationAnim()
    {
        titleEffect.clip = titleEffect.GetClip(c_CONTINUATION_TITLE_ANIM);
        changeAppealValueEffect.clip = changeAppealValueEffect.GetClip(c_CONTINUATION_BONUSVALUE_ANIM);
        addtionalAppealTimeEffect.clip = addtionalAppealTimeEffect.GetClip(c_CONTINUATION_APPEALTIME_ANIM);
    }

    /// <summary>
    /// ボイスをセリフアニメーションが指定時間に達した後に開始。
    /// </summary>
    private void PlaySerifVoice()
    {
        // The animation-time check comes first, so the voice never starts before the configured
        // point in the serif clip.
        if (serifEffect.objAnim[c_SERIF_EFFECT_ANIM].time < serifPlayVoiceTime)
            return;
        if (mbrIsPlayedSerifVoice)
            return;

        mbrIdolSerifVoice = HpUIAudioPlayer.PlayVoice(mbrMstWord.fileName, mbrMstWord.cueName);
        mbrIsPlayedSerifVoice = true;
    }

    /// <summary>
    /// アイドルの台詞とボイスデータを取得する。
    /// </summary>
    /// <param name="sCharaId">キャラクターID</param>
    private void RequestIdolWordAndVoice(int sCharaId)
    {
        // セリフ取得
        mbrMstWord = HpMasterManager.GetMasterData<HpMasterWords>().Values.FirstOrDefault(pWord =>
        {
            return pWord.scene == c_WORDS_SCENE_TYPE && pWord.targetId == sCharaId;
        });
        // Shows the first record whose scene and character id match.
        idolSerifText.text = mbrMstWord.words;

        //　ボイスデータのダウンロード完了次第、ローディングを終了させる。
        HpUIAudioPlayer.RequestVoice(mbrMstWord.fileName, () =>
        {
            // Loading ends only in this callback, so the screen waits for the background, the
            // image and the voice.
            HpLoadingManager.SetProgress(1.0f, 1.0f);
            HpLoadingManager.EndLoading();
            HpLoadingManager.ShowProgress(true);
        }, "HpScreenEventLimitedAppealTime");
    }

    private void cbPressSkipButton()
    {
        switch (mbrScreenState)
        {
            case eSCREEN_STATE.PLAY_SERIF_EFFECT:
                // Resetting the serif effect and marking the voice as played stops PlaySerifVoice
                // from starting the voice after the skip.
                serifEffect.Reset();
                mbrIsPlayedSerifVoice = true;
                if (mbrIdolSerifVoice != null)
                {
                    mbrIdolSerifVoice.Stop();
                }
                InitFinishEffect();
                finishEffect.Play(() =>
                {
                    SetActiveTouchEffect();
                }, null);
                mbrScreenState = eSCREEN_STATE.PLAY_FINISH_EFFECT;
                break;
            case eSCREEN_STATE.PLAY_FINISH_EFFECT:
                finishEffect.Reset();
                Animation anim = finishEffect.objAnim;
                // Setting the clip time to its length jumps the finish effect to its last frame.
                finishEffect.objAnim[anim.clip.name].time = anim[anim.clip.name].length;
 
                // The continuation clips sit on separate Animation components, so they are jumped
                // to their end separately.
                if (s_APPEAL_TIME_DATA.afterAppealTime.isExtended)
                {
                    AnimationClip points = changeAppealValueEffect.GetClip(c_CONTINUATION_BONUSVALUE_ANIM);
                    changeAppealValueEffect[c_CONTINUATION_BONUSVALUE_ANIM].time = points.length;

                    AnimationClip time = addtionalAppealTimeEffect.GetClip(c_CONTINUATION_APPEALTIME_ANIM);
                    addtionalAppealTimeEffect[c_CONTINUATION_APPEALTIME_ANIM].time = time.length;
                }

                SetActiveTouchEffect();
                break;
            case eSCREEN_STATE.END_ALL_EFFECT:
                // This state only forwards the request to the data and changes no screen state
                // itself.
                s_APPEAL_TIME_DATA.RequestResetAppealTime();
                break;
        }
    }

    private void cbDownloadBackgroundSprite()
    {
        // Progress stays hidden during the downloads and is shown again in the voice callback.
        HpLoadingManager.ShowProgress(false);

        // 画像をダウンロードする
        HpSpriteManager.RequestSprites(new List<string>() { s_APPEAL_TIME_DATA.GetBgImagePath() }, (pSpriteList) =>
        {
            // The request holds a single path, so the first sprite is the background.
            HpCommonBgManager.I.ShowImageBackground(pSpriteList[0]);

            HpMasterEventFocusCard focusCard = s_APPEAL_TIME_DATA.GetRandomFocusCard();
            HpMasterCard mstCard = HpDef.GetMasterCardByCardID(focusCard.cardId);
            // Uses the costume for the CHANGE state of the randomly chosen focus card.
            HpMasterCardCostume cardCostume = HpDef.GetCardCostumeFromMasterCard(mstCard, HpDef.eCHANGE_STATE.CHANGE);
            cardCostume.GetSpriteStanding((pSprite) =>
            {
                // アイドル画像を取得する
                if (idolImage != null)
                {
                    idolImage.sprite = pSprite;
                    idolImage.SetNativeSize();
                }

                // アイドルの台詞とボイスデータを取得する
                RequestIdolWordAndVoice(mstCard.characterId);
            });
        }, "[HpScreenEventLimitedAppealTime]");
    }
}
