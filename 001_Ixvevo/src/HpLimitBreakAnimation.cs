/*
 * Plays a limit-break presentation for a queue of cards, one card after another, using a phase
 * state machine that Update advances once per frame while playing. Callers add cards with
 * AddLimitBreakDatas, which keeps only cards that pass IsPlayAnimationRarity. They then call
 * InitAnimation to reset the phase and index and to store the end callback, and finally call Play.
 * For each card an opening clip runs, then a cut-in, then one count-up clip for each increment;
 * each WAIT phase polls the active item's IsPlaying. Taps on the button skip the opening, or at
 * END release the card's voice and move on, and after the last card everything is hidden and the
 * callback runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;


/// <summary>
/// 限界突破発動演出コントローラー.
/// </summary>
public class HpLimitBreakAnimation : MonoBehaviour
{
    private const string c_PREFAB_PATH = "Prefab/LimitBreakEffect";

    /// <summary>
    /// 次の処理を呼ぶボタン.
    /// </summary>
    public HpButtonEX nextProcessButton;

    /// <summary>
    /// 限界突破を起動時のアニメーション
    /// </summary>
    [Header("StartLimitBreakAnimation")]
    public HpLimitBreakAnimationItem startLimitBreak;

    /// <summary>
    /// Opening clip for the first card when InitAnimation received the white-out flag; the next
    /// field is the opening used for every card after the first.
    /// </summary>
    public HpLimitBreakAnimationItem startLimitBreakFromWhiteOut;
    public HpLimitBreakAnimationItem startLimitBreakAfterSecondTime;

    /// <summary>
    /// 限界突破カットインアニメーション
    /// </summary>
    [Header("LimitBreakCountCutinAnimation")] public HpLimitBreakAnimationItem limitBreakCountCutin;

    /// <summary>
    /// Count-up clip for an intermediate increment; Max is used when the increment reaches the
    /// master max count, and Last when it reaches the card's end count.
    /// </summary>
    [Header("LimitBreakCountAnimation")] public HpLimitBreakAnimationItem limitBreakCount;
    public HpLimitBreakAnimationItem limitBreakCountMax;
    public HpLimitBreakAnimationItem limitBreakCountLast;

    /// <summary>
    /// 突破数表記用のNumber画像たち.
    /// </summary>
    [Header("NumberSprite")]
    public Sprite[] numberSprites;

    /// <summary>
    /// 再生中の限界突破カードのデータ.
    /// </summary>
    private HpLimitBreakCardData mbrCurrentLimitBreakCard;

    /// <summary>
    /// 限界突破カードのデータリスト.
    /// </summary>
    private List<HpLimitBreakCardData> mbrLimitBreakCardList = new List<HpLimitBreakCardData>();

    /// <summary>
    /// 再生中の限界突破カードのデータのインデックス.
    /// </summary>
    private int mbrCurrentLimitBreakCardIndex;

    /// <summary>
    /// 再生中のアニメーション.
    /// </summary>
    private HpLimitBreakAnimationItem mbrCurrentAnimation;

    /// <summary>
    /// 再生中のフェーズ.
    /// </summary>
    private eANIM_PROCESS mbrAnimationProcess;

    /// <summary>
    /// 再生状態か.
    /// </summary>
    private bool mbrIsPlayAnimation;

    /// <summary>
    /// ホワイトアウト状態か.
    /// </summary>
    private bool mbrIsWhiteOut;

    /// <summary>
    /// アニメーション終了時のコールバック.
    /// </summary>
    private System.Action mbrCbAnimationEnd;

    #region シングルトン

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Create reuses a live instance instead of
    /// instantiating another prefab.
    /// </summary>
    private static HpLimitBreakAnimation I = null;

    /// <summary>
    /// 生成.
    /// </summary>
    /// <param name="pParent">親.</param>
    /// <returns></returns>
    public static HpLimitBreakAnimation Create(Transform pParent)
    {
        // On this path Awake registers the new instance, but Init is not called, so the fields
        // keep their declared initial values.
        if (I == null) // create
        {
            GameObject lObjRes = HpResourceManager.LoadResource<GameObject>(c_PREFAB_PATH);
            GameObject lObjInst = (GameObject) GameObject.Instantiate(lObjRes);
            lObjInst.transform.SetParent(pParent, false);
            lObjInst.SetActive(true);
            return lObjInst.GetComponent<HpLimitBreakAnimation>();
        }
        else
        {
            // Init runs here, which discards cards added earlier and any stored end callback, so
            // cards must be added after Create.
            I.transform.SetParent(pParent, false);
            I.gameObject.SetActive(true);
            I.Init();
            return I;
        }
    }

    public void Awake()
    {
        I = this;
    }

    /// <summary>
    /// Unloads the system voice of every card still held in the list when the object is destroyed.
    /// </summary>
    public void OnDestroy()
    {
        I = null;
        if (mbrLimitBreakCardList == null)
        {
            return;
        }

        for (int i = 0; i < mbrLimitBreakCardList.Count(); i++)
        {
            var lCharacterId = mbrLimitBreakCardList[i].GetMasterCard().characterId;
            HpUIAudioPlayer.UnloadSystemVoice(lCharacterId);
        }
    }

    #endregion

    private void Start()
    {
        // Releasing the button drives cbNextProcess, which is the only way past the END phase.
        nextProcessButton.OnClickUp(cbNextProcess);
    }

    private void Update()
    {
        // Play sets this flag; the END handling clears it after the last card, which stops the
        // phase machine.
        if (!mbrIsPlayAnimation)
        {
            return;
        }

        UpdateProcess();
    }

    /// <summary>
    /// 限界突破カードリスト追加.
    /// </summary>
    /// <param name="pCardList">カードリスト.</param>
    public void AddLimitBreakDatas(List<HpLimitBreakCardData> pCardList)
    {
        // Appends rather than replaces; only Init empties the list.
        mbrLimitBreakCardList.AddRange(pCardList.Where((pCard) => (pCard.IsPlayAnimationRarity())).ToList());
    }

    /// <summary>
    /// The white-out flag is stored before the reset, and the reset leaves the card list untouched.
    /// </summary>
    public void InitAnimation(bool bIsWhiteOut, System.Action pCbAnimationEnd = null)
    {
        mbrIsWhiteOut = bIsWhiteOut;
        InitAnimation();
        mbrCbAnimationEnd = pCbAnimationEnd;
    }

    /// <summary>
    /// 再生.
    /// </summary>
    public void Play()
    {
        mbrIsPlayAnimation = true;
        gameObject.SetActive(true);
        nextProcessButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// アニメーション中か.
    /// </summary>
    /// <returns></returns>
    public bool IsAnimation()
    {
        // Stays true until the index has passed every card, even before Play is called.
        return mbrCurrentLimitBreakCardIndex < mbrLimitBreakCardList.Count;
    }

    /// <summary>
    /// アニメーション終了か.
    /// </summary>
    /// <returns></returns>
    public bool IsEndAnimation()
    {
        // Needs both conditions, so it is true right after the last card, and also for an empty
        // list that was never played.
        return (mbrCurrentLimitBreakCardIndex >= mbrLimitBreakCardList.Count) && mbrIsPlayAnimation == false;
    }

    /// <summary>
    /// 再生の更新.
    /// </summary>
    private void UpdateProcess()
    {
        // Opening choice: index 0 with white-out uses startLimitBreakFromWhiteOut, index 0 without
        // it uses startLimitBreak, and index 1 or more uses startLimitBreakAfterSecondTime.
        if (mbrAnimationProcess == eANIM_PROCESS.SLIDE_IDOL)
        {
            mbrCurrentLimitBreakCard = mbrLimitBreakCardList[mbrCurrentLimitBreakCardIndex];

            SetDisable();

            if (mbrCurrentLimitBreakCardIndex > 0)
            {
                mbrCurrentAnimation = startLimitBreakAfterSecondTime;
            }
            else
            {
                if (mbrIsWhiteOut)
                {
                    mbrCurrentAnimation = startLimitBreakFromWhiteOut;
                }
                else
                {
                    mbrCurrentAnimation = startLimitBreak;
                }
            }
            
            // No increment has happened yet, so the numbers show the count before the card's first
            // step. With a current count of 2, the sprites are 1 and 2.
            mbrCurrentAnimation.InitAnimationCardData(mbrCurrentLimitBreakCard.GetMydeskSprite(),
                GetNumberSprite(mbrCurrentLimitBreakCard.GetPrevCount()),
                GetNumberSprite(mbrCurrentLimitBreakCard.GetCurrentCount())
            );

            mbrCurrentAnimation.Play();
            mbrAnimationProcess = eANIM_PROCESS.WAIT_SLIDE_IDOL;
        }
        else if (mbrAnimationProcess == eANIM_PROCESS.WAIT_SLIDE_IDOL)
        {
            // The cut-in follows as soon as the opening stops; Skip only shortens the opening.
            if (mbrCurrentAnimation.IsPlaying() == false)
            {
                mbrAnimationProcess = eANIM_PROCESS.LIMIT_BREAK_CUTIN;
            }
        }
        else if (mbrAnimationProcess == eANIM_PROCESS.LIMIT_BREAK_CUTIN)
        {
            mbrCurrentAnimation = limitBreakCountCutin;

            mbrCurrentAnimation.InitAnimationCardData(mbrCurrentLimitBreakCard.GetMydeskSprite(),
                GetNumberSprite(mbrCurrentLimitBreakCard.GetPrevCount()),
                GetNumberSprite(mbrCurrentLimitBreakCard.GetCurrentCount()) );
            
            mbrCurrentAnimation.Play();
            mbrAnimationProcess = eANIM_PROCESS.WAIT_LIMIT_BREAK_CUTIN;
        }
        else if (mbrAnimationProcess == eANIM_PROCESS.WAIT_LIMIT_BREAK_CUTIN)
        {
            if (mbrCurrentAnimation.IsPlaying() == false)
            {
                mbrAnimationProcess = eANIM_PROCESS.LIMIT_BREAK_COUNT_UP;
            }
        }
        else if (mbrAnimationProcess == eANIM_PROCESS.LIMIT_BREAK_COUNT_UP)
        {
            // Each pass hides the previous clip and raises the count by one. With start 2, end 4
            // and max 5, the first pass reaches 3 and plays limitBreakCount (2→3). The second pass
            // reaches 4 and plays limitBreakCountLast (3→4), after which the phase becomes END.
            mbrCurrentAnimation.SetDisable();
            mbrCurrentLimitBreakCard.UpdateCount();

            // Max is tested first, so an increment that reaches the master max plays the Max clip
            // even when the end count is reached too.
            if (mbrCurrentLimitBreakCard.IsMaxLimitBreak())
            {
                mbrCurrentAnimation = limitBreakCountMax;
            }
            else if (mbrCurrentLimitBreakCard.IsLimitBreakEnd())
            {
                mbrCurrentAnimation = limitBreakCountLast;
            }
            else
            {
                mbrCurrentAnimation = limitBreakCount;
            }
            
            mbrCurrentAnimation.InitAnimationCardData(mbrCurrentLimitBreakCard.GetMydeskSprite(),
                GetNumberSprite(mbrCurrentLimitBreakCard.GetPrevCount()),
                GetNumberSprite(mbrCurrentLimitBreakCard.GetCurrentCount()));

            // Queues this character's limit-break system voice on the chosen item; items without
            // an audio event ignore it.
            mbrCurrentAnimation.AddSystemVoice(mbrCurrentLimitBreakCard.GetMasterCard().characterId, 
            HpAcbManager.eSYSTEM_VOICE_CUE_ID.SYSTEM05001_LIMITBREAKING);
            mbrCurrentAnimation.Play();
            mbrAnimationProcess = eANIM_PROCESS.WAIT_LIMIT_BREAK_COUNT_UP;
        }
        else if (mbrAnimationProcess == eANIM_PROCESS.WAIT_LIMIT_BREAK_COUNT_UP)
        {
            if (mbrCurrentAnimation.IsPlaying() == false)
            {
                // Stops after the increment that reaches the end count or the max count; otherwise
                // another count-up pass follows.
                if (mbrCurrentLimitBreakCard.IsLimitBreakEnd() == true || mbrCurrentLimitBreakCard.IsMaxLimitBreak())
                {
                    mbrAnimationProcess = eANIM_PROCESS.END;
                }
                else
                {
                    mbrAnimationProcess = eANIM_PROCESS.LIMIT_BREAK_COUNT_UP;
                }
            }
        }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    private void Init()
    {
        mbrLimitBreakCardList = new List<HpLimitBreakCardData>();
        mbrCurrentLimitBreakCard = null;
        mbrCurrentLimitBreakCardIndex = 0;
        mbrCurrentAnimation = null;
        mbrIsPlayAnimation = false;
        mbrIsWhiteOut = false;
        mbrAnimationProcess = eANIM_PROCESS.SLIDE_IDOL;
        mbrCbAnimationEnd = null;
    }

    /// <summary>
    /// 無効化.
    /// </summary>
    private void SetDisable()
    {
        // Hides all seven clip items; this runs before each card's opening, on reset and after the
        // last card.
        startLimitBreak.SetDisable();
        startLimitBreakFromWhiteOut.SetDisable();
        startLimitBreakAfterSecondTime.SetDisable();
        limitBreakCountCutin.SetDisable();
        limitBreakCount.SetDisable();
        limitBreakCountLast.SetDisable();
        limitBreakCountMax.SetDisable();
    }

    /// <summary>
    /// 次のプロセスに進む処理.
    /// </summary>
    private void cbNextProcess()
    {
        // A tap during the opening jumps its clip to the end; taps in phases other than
        // WAIT_SLIDE_IDOL and END do nothing.
        if (mbrAnimationProcess == eANIM_PROCESS.WAIT_SLIDE_IDOL)
        {
            mbrCurrentAnimation.Skip();
        }
        else if (mbrAnimationProcess == eANIM_PROCESS.END)
        {
            HpUIAudioPlayer.StopSe(0, HpAnimPlayer.eEASETYPE.EASE_IN, 1);
            HpUIAudioPlayer.StopVoice(0, HpAnimPlayer.eEASETYPE.EASE_IN, 1);
            // The card's voice is released before the index moves on to the next card.
            var lCharacterId = mbrLimitBreakCardList[mbrCurrentLimitBreakCardIndex].GetMasterCard().characterId;
            HpUIAudioPlayer.UnloadSystemVoice(lCharacterId);

            mbrCurrentLimitBreakCardIndex++;

            // After the last card the machine stops, the items, the button and this object are
            // hidden, and then the callback is invoked.
            if (mbrCurrentLimitBreakCardIndex >= mbrLimitBreakCardList.Count)
            {
                mbrIsPlayAnimation = false;
                SetDisable();
                nextProcessButton.gameObject.SetActive(false);
                gameObject.SetActive(false);

                if (mbrCbAnimationEnd != null)
                {
                    mbrCbAnimationEnd.Invoke();
                }
            }
            else
            {
                // With cards remaining, the next Update starts the next card's opening.
                mbrAnimationProcess = eANIM_PROCESS.SLIDE_IDOL;
            }
        }
    }

    /// <summary>
    /// アニメーション初期化.
    /// </summary>
    private void InitAnimation()
    {
        // Leaves the card list and the playing flag as they are.
        mbrAnimationProcess = eANIM_PROCESS.SLIDE_IDOL;
        mbrCurrentLimitBreakCardIndex = 0;
        SetDisable();
    }

    /// <summary>
    /// Clamps the count into the sprite array. With 6 sprites, -1 gives element 0 and 9 gives
    /// element 5.
    /// </summary>
    private Sprite GetNumberSprite(int sNumber)
    {
        if (sNumber >= 0 && sNumber < numberSprites.Length)
        {
            return numberSprites[sNumber];
        }
        else if (sNumber < 0)
        {
            return numberSprites[0];
        }
        else
        {
            return numberSprites[numberSprites.Length - 1];
        }
    }

    /// <summary>
    /// アニメーション処理種別.
    /// </summary>
    private enum eANIM_PROCESS
    {
        /// <summary>
        /// スライドIDOL.
        /// </summary>
        SLIDE_IDOL,
        WAIT_SLIDE_IDOL,

        /// <summary>
        /// 限界突破カットイン.
        /// </summary>
        LIMIT_BREAK_CUTIN,
        WAIT_LIMIT_BREAK_CUTIN,

        /// <summary>
        /// 限界突破数カウントアップ.
        /// </summary>
        LIMIT_BREAK_COUNT_UP,
        WAIT_LIMIT_BREAK_COUNT_UP,
        /// <summary>
        /// END waits for a tap on the button rather than advancing by itself.
        /// </summary>
        END
    }
}
