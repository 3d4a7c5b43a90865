/*
 * Runs the fixed login bonus sequence as a state machine stepped from Update. It builds a stamp
 * card, plays the start clip, stamps today's cell, and shows a reward dialog for the first
 * received item. It then zooms out and either slides in the next card when the current one is full
 * or lights the next reward, and finally waits for a tap. States that wait on a clip poll
 * Animation.IsPlaying each frame, while STAMPED_ITEM and RECEIVED_ITEM advance only through
 * callbacks from the card and the dialog. A tap in ALL_END sets the flag read by IsEndAnimation,
 * and SetFixedLoginBonusData supplies the data and restarts from INIT.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ふるプロ新規追記
/// 固定ログインボーナスのトップスクリーン
/// </summary>
public class HpScreenFixedLoginBonus : MonoBehaviour
{
    /// <summary>
    /// Cells per card, also used by the stamp card class to cap its grid and to drop the previous
    /// card's items. A stamp number of 7 or more leads to the next card after the zoom-out; below
    /// it, for example 3, only the next cell is lit.
    /// </summary>
    public const int c_PLACED_ITEMS_NUM = 7;

    /// <summary>
    /// INIT, ZOOMIN_STAMP_CARD, ZOOMOUT_STAMP_CARD, SLIDE_NEXT_STAMP_CARD and SHOW_NEXT_ITEM are
    /// stepped in UpdateStateProcess. STAMPED_ITEM and RECEIVED_ITEM wait for a callback, and
    /// ALL_END waits for a tap.
    /// </summary>
    private enum eSCREEN_STATE
    {
        INIT = 0,
        ZOOMIN_STAMP_CARD,
        STAMPED_ITEM,
        RECEIVED_ITEM,
        ZOOMOUT_STAMP_CARD,
        SLIDE_NEXT_STAMP_CARD,
        SHOW_NEXT_ITEM,
        ALL_END,
    }

    /// <summary>
    /// Each value is looked up in mbrEffectTypeNameDict to get a clip name, so every value needs an
    /// entry or the lookup throws.
    /// </summary>
    private enum eEFFECT_TYPE
    {
        START_ANIM = 0,
        ZOOMOUT_CARD,
        SLIDE_NEXT_CARD,
        NEXT_ITEM,
    }


    /// <summary>
    /// Template cloned for each card. The clone is activated explicitly, so the template itself can
    /// stay inactive.
    /// </summary>
    [Header("StampCard Object")]
    public HpScreenFixedLoginBonusStampCard stampCardBaseObject; //生成メモリもしくはテンプレ

    [Header("UI")]
    public Text yamamuraSerifText;
    public Image background;
    public HpButtonEX touchScreenButton;

    /// <summary>
    /// The first card goes under defaultStampCardParent, and the card that follows a full one goes
    /// under nextStampCardParent.
    /// </summary>
    [Header("StampCard Parent")]
    public Transform defaultStampCardParent;
    public Transform nextStampCardParent;

    /// <summary>
    /// Must hold clips with the names listed in mbrEffectTypeNameDict.
    /// </summary>
    [Header("LogInBonus Animation")]
    public Animation logInBonusAnim;


    //各演出contキーネーム
    private Dictionary<eEFFECT_TYPE, string> mbrEffectTypeNameDict = new Dictionary<eEFFECT_TYPE, string>()
    {
        { eEFFECT_TYPE.START_ANIM,         "loginbonus_start" },
        { eEFFECT_TYPE.ZOOMOUT_CARD,       "loginbonus_zoomout" },
        { eEFFECT_TYPE.SLIDE_NEXT_CARD,    "loginbonus_nextcard" },
        { eEFFECT_TYPE.NEXT_ITEM,          "loginbonus_nextitem" },
    };

    //各種情報
    private HpResponseLoginBonuses mbrFixedLoginBonusData; //デイリーボーナス情報
    private HpResponseLoginBonusUser mbrLiginBonusUserData; //ログインボーナス情報
    private eSCREEN_STATE mbrScreenState; //現在の演出ステート
    private HpScreenFixedLoginBonusStampCard mbrCurrentStampCard; //生成したスタンプカードのオブジェクト
    /// <summary>
    /// Set only by a tap in ALL_END, read by IsEndAnimation and cleared by Initialize.
    /// </summary>
    private bool mbrIsEndFixedLoginBonus; //全ての演出が終了しているかどうか

    private void Start()
    {
        ErrorCheckObject();
        // Every tap goes to CbPressTouchScreenButton, which decides what to do from the current
        // state.
        touchScreenButton.OnClickUp(CbPressTouchScreenButton);
    }

    private void Update()
    {
        // Runs every frame, even before data is set. With no data, ProcessInit jumps to ALL_END,
        // and Initialize later undoes that.
        UpdateStateProcess();
    }


    /// <summary>
    /// ログインボーナス情報のセットアップ
    /// </summary>
    /// <param name="pLoginBonus">固定ログインボーナス情報</param>
    /// <param name="pUserData">ユーザーのログインボーナス情報</param>
    public void SetFixedLoginBonusData(HpResponseLoginBonuses pLoginBonus, HpResponseLoginBonusUser pUserData)
    {
        mbrFixedLoginBonusData = pLoginBonus;
        mbrLiginBonusUserData = pUserData;
        Initialize();
    }


    /// <summary>
    /// 演出再生が終了しているか判定するパブリック関数
    /// </summary>
    public bool IsEndAnimation()
    {
        return mbrIsEndFixedLoginBonus;
    }


    /// <summary>
    /// 背景画像のセット
    /// </summary>
    /// <remarks>
    /// ふるプロ新規追加
    /// 固定ログインボーナスの背景のみ親から子へ参照できないため処理を追加
    /// </remarks>
    /// <param name="pSprite"></param>
    public void SetBackground(Sprite pSprite)
    {
        background.sprite = pSprite;
        background.SetNativeSize();
    }

    /// <summary>
    /// 割り当て忘れエラーを吐かせる
    /// </summary>
    private void ErrorCheckObject()
    {

    }
    /// <summary>
    /// 初期化クラス
    /// </summary>
    private void Initialize()
    {
        // Removes the card from an earlier run so a repeated setup starts clean. Only the card
        // referenced at that moment is destroyed.
        if (mbrCurrentStampCard != null)
        {
            Destroy(mbrCurrentStampCard.gameObject);
        }

        // Returning to INIT makes the next Update rebuild everything, including after frames that
        // ran before any data arrived and reached ALL_END.
        mbrScreenState = eSCREEN_STATE.INIT;
        mbrIsEndFixedLoginBonus = false;
    }


    /// <summary>
    /// スタンプカードのオブジェクトを作る
    /// </summary>
    /// <param name="pParent">生成したObjectを置く親</param>
    private HpScreenFixedLoginBonusStampCard CreateStampCardObject(Transform pParent)
    {
        HpScreenFixedLoginBonusStampCard stampCard = Instantiate(stampCardBaseObject);
        stampCard.gameObject.SetActive(true); //流用では無く複製なのでActiveにする
        // SetParent keeps the world position here, which is why local position and scale are reset
        // right after.
        stampCard.transform.SetParent(pParent);
        stampCard.transform.transform.localPosition = Vector3.zero;
        stampCard.transform.transform.localScale = Vector3.one;

        return stampCard;
    }


    /// <summary>
    /// 初期化ステートの処理
    /// </summary>
    /// <note>
    /// スタンプカードの生成・ログインボーナス称号取得
    /// </note>
    private void ProcessInit()
    {
        // If nothing is received on this login, no card is built and the screen waits directly for
        // the closing tap.
        if (mbrFixedLoginBonusData == null || mbrFixedLoginBonusData.receivedItems.Count <= 0)
        {
            //もし今回のログインで受け取るアイテムがなければスキップ
            mbrScreenState = eSCREEN_STATE.ALL_END;
            return;
        }

        //もし受取可能なアイテムがあれば通常処理を継続する
        mbrCurrentStampCard = CreateStampCardObject(defaultStampCardParent);
        mbrCurrentStampCard.UpdateStampCardUi(mbrLiginBonusUserData.name, mbrFixedLoginBonusData.stampCard);
        PlayEffectAnim(eEFFECT_TYPE.START_ANIM);
        mbrScreenState = eSCREEN_STATE.ZOOMIN_STAMP_CARD;
    }


    /// <summary>
    /// スタンプカードズームイン演出が終了するのを待つ
    /// </summary>
    private void ProcessZoomInStampCard()
    {
        // Polled each frame until the start clip stops.
        if (CheckPlayingAnim(eEFFECT_TYPE.START_ANIM)) { return; }

        // The state is set before the call because OrderPlayStampedAnimation may invoke the
        // callback immediately when there is no stamp target. That callback sets RECEIVED_ITEM,
        // which setting the state afterwards would overwrite.
        mbrScreenState = eSCREEN_STATE.STAMPED_ITEM;
        mbrCurrentStampCard.OrderPlayStampedAnimation(CbStampedAnimationCallback);
    }

    /// <summary>
    /// スタンプが一周して次のスタンプカードに移行する際の、引き戻し演出終わるのを待つ
    /// </summary>
    private void ProcessZoomOutStampCard()
    {
        if (CheckPlayingAnim(eEFFECT_TYPE.ZOOMOUT_CARD)) { return; }

        // A full card is replaced by a new one built from the same response with the next flag,
        // which shows sheet number + 1 and removes the first 7 items. The field now refers to the
        // new card.
        if (c_PLACED_ITEMS_NUM <= mbrFixedLoginBonusData.stampCard.currentStampNumber)
        {
            mbrCurrentStampCard = CreateStampCardObject(nextStampCardParent);
            mbrCurrentStampCard.UpdateStampCardUi(mbrLiginBonusUserData.name, mbrFixedLoginBonusData.stampCard, true);
            PlayEffectAnim(eEFFECT_TYPE.SLIDE_NEXT_CARD);
            mbrScreenState = eSCREEN_STATE.SLIDE_NEXT_STAMP_CARD;
        }
        else
        {
            PlayEffectAnim(eEFFECT_TYPE.NEXT_ITEM);
            mbrScreenState = eSCREEN_STATE.SHOW_NEXT_ITEM;

            mbrCurrentStampCard.OrderPlayNextItemLightAnimation();
        }
    }


    /// <summary>
    /// 次のスタンプカードのスライド演出が終わるのを待つ
    /// </summary>
    private void ProcessSlideNextStampCard()
    {
        if (CheckPlayingAnim(eEFFECT_TYPE.SLIDE_NEXT_CARD)) { return; }

        PlayEffectAnim(eEFFECT_TYPE.NEXT_ITEM);
        mbrScreenState = eSCREEN_STATE.SHOW_NEXT_ITEM;
        mbrCurrentStampCard.OrderPlayNextItemLightAnimation();
    }


    /// <summary>
    /// 次の受取アイテムをライティング演出終わるのを待つ
    /// </summary>
    private void ProcessShowNextItem()
    {
        if (CheckPlayingAnim(eEFFECT_TYPE.NEXT_ITEM)) { return; }
        mbrScreenState = eSCREEN_STATE.ALL_END;
    }

    /// <summary>
    /// 演出演出の経過処理
    /// 演出の終了を検知する場所
    /// 勝手に進行した場合でも例外無くここに流し込むように
    /// </summary>
    private void UpdateStateProcess()
    {
        switch (mbrScreenState)
        {
            case eSCREEN_STATE.INIT:                   { ProcessInit();                        break; }
            case eSCREEN_STATE.ZOOMIN_STAMP_CARD:      { ProcessZoomInStampCard();          break; }
            case eSCREEN_STATE.ZOOMOUT_STAMP_CARD:     { ProcessZoomOutStampCard();        break; }
            case eSCREEN_STATE.SLIDE_NEXT_STAMP_CARD:  { ProcessSlideNextStampCard();         break; }
            case eSCREEN_STATE.SHOW_NEXT_ITEM:         { ProcessShowNextItem();                  break; }
        }
    }


    /// <summary>
    /// 演出状態によってスキップ挙動が違う
    /// </summary>
    private void SkipZoomInAndStampedState()
    {
        // Tapping during the start clip or the stamp animation ends both and opens the reward
        // dialog at once. Setting RECEIVED_ITEM first stops Update from polling the start clip,
        // and later taps do nothing until the dialog's callback runs.
        mbrScreenState = eSCREEN_STATE.RECEIVED_ITEM;
        SkipEffectAnim(eEFFECT_TYPE.START_ANIM);
        mbrCurrentStampCard.OrderSkipStampedAnimation();
        CbStampedAnimationCallback();
    }

    /// <summary>
    /// Only moves the zoom-out clip to its end. ProcessZoomOutStampCard still makes the transition
    /// once IsPlaying reports false.
    /// </summary>
    private void SkipZoomOutState()
    {
        SkipEffectAnim(eEFFECT_TYPE.ZOOMOUT_CARD);
    }

    private void PlayEffectAnim(eEFFECT_TYPE eEffectType)
    {
        logInBonusAnim.Play(mbrEffectTypeNameDict[eEffectType]);
    }


    private bool CheckPlayingAnim(eEFFECT_TYPE eEffectAnimType)
    {
        return logInBonusAnim.IsPlaying(mbrEffectTypeNameDict[eEffectAnimType]);
    }


    private void SkipEffectAnim(eEFFECT_TYPE eEffectType)
    {
        //KeyNameから対象までスキップ
        string keyName = mbrEffectTypeNameDict[eEffectType];
        // Setting the AnimationState time to the clip length puts the clip at its final frame.
        logInBonusAnim[keyName].time = logInBonusAnim.GetClip(keyName).length;
    }

    /// <summary>
    /// スクリーンタップ時の処理
    /// </summary>
    private void CbPressTouchScreenButton()
    {
        // Taps in INIT, RECEIVED_ITEM, SLIDE_NEXT_STAMP_CARD and SHOW_NEXT_ITEM are ignored.
        switch (mbrScreenState)
        {
            case eSCREEN_STATE.ZOOMIN_STAMP_CARD:
            case eSCREEN_STATE.STAMPED_ITEM:
                {
                    //生成中のステートでタップされたらってことです
                    SkipZoomInAndStampedState();
                    break;
                }
            case eSCREEN_STATE.ZOOMOUT_STAMP_CARD:
                {
                    //生成中のステートでタップされたらってことです
                    SkipZoomOutState();
                    break;
                }
            case eSCREEN_STATE.ALL_END:
                {
                    //画面操作できないような区間挟まないので、スキップ演出とか無い
                    if (!mbrIsEndFixedLoginBonus)
                    {
                        HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001);
                    }

                    mbrIsEndFixedLoginBonus = true;
                    break;
                }
        }
    }

    /// <summary>
    /// スタンプ演出終了報酬ポップアップを生成する
    /// </summary>
    /// <note>
    /// スタンプ演出終了コールバック
    /// 報酬ポップアップを生成して、タップのCBとして引き戻し演出を登録する
    /// </note>
    private void CbStampedAnimationCallback()
    {
        mbrScreenState = eSCREEN_STATE.RECEIVED_ITEM;
        // Only the first received item is shown. This is reached only after ProcessInit has seen a
        // non-empty list.
        HpResponseLoginBonusItem itmeData = mbrFixedLoginBonusData.receivedItems[0];
        // The callback handed to the dialog starts the zoom-out clip and passes control back to
        // Update through ZOOMOUT_STAMP_CARD.
        HpDialogRewardSingle.SetInputParam(itmeData.itemId, itmeData.itemType, itmeData.quantity
        , ()=> { PlayEffectAnim(eEFFECT_TYPE.ZOOMOUT_CARD); mbrScreenState = eSCREEN_STATE.ZOOMOUT_STAMP_CARD; }); 

        //ここの報酬ポップアップは流用で呼び出しても良い感じに反則。
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.REWARD_SINGLE);
    }
}
