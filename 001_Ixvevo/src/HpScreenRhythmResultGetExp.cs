/*
 * Drives the experience-and-fans part of a rhythm-game result screen as a per-frame state machine.
 * Each idol row counts up its exp, then its fans. After that the OK button appears, the response
 * values are written into local card, character and kizuna data, and event lives can show a
 * mission dialog. Inputs come from static fields set through SetInputParam before Start, or
 * otherwise from HpScreenRhythmResultGroup.I. States run WAIT_SWITCH, then STATE_INIT once the
 * switch-in finishes, then COUNTING_EXP, SKIP_COUNT_EXP, COUNTING_FANS, SKIP_COUNT_FANS,
 * ACTIVATE_OK and OK_ACTIVATED. The skip button can jump to SKIP_COUNT_ALL, which finishes both
 * counts in one frame. Static fields persist across instances until OnDestroy clears them.
 */
using System;
using System.Linq;
using UnityEngine;

public class HpScreenRhythmResultGetExp : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no panel exists.
    /// </summary>
    public static HpScreenRhythmResultGetExp I = null;

    // ----- define -----
    public const float c_fAnimDuration = 1.0f;
    /// <summary>
    /// Time after the OK button appears during which it ignores clicks.
    /// </summary>
    private const float c_TRANSITION_DELAY_TIME = 0.3f;

    // ----- inspector -----
    public HpSwitchListItem switchListItem;
    public HpButtonEX       buttonOK;
    public HpButtonEX       buttonSkip;
    public HpCenteredList   idolList;

    // ----- member -----
    private static HpResponseLiveEnding s_LiveEnding;
    private static HpResponseClearedMissions s_ClearedMissions;
    private static HpRhythmResultLiveParams s_LiveParams;
    private static HpRhythmResultExpParams s_ExpParams;
    private static bool s_IsSetParam = false;
    private static bool s_IsEventStage = false;

    /// <summary>
    /// One-shot: cleared right after it is invoked, so repeated OK presses fire it at most once.
    /// </summary>
    private static Action s_OkButtonCallback;

    private HpResponseLiveEnding mbrLiveEnding;
    private HpResponseClearedMissions mbrClearedMissions;
    private HpRhythmResultLiveParams mbrLiveParams;
    private HpRhythmResultExpParams mbrExpParams;
    
    // ----- enum -----
    private enum eState
    {
        WAIT_SWITCH,
        STATE_INIT,
        COUNTING_EXP,
        SKIP_COUNT_EXP,
        COUNTING_FANS,
        SKIP_COUNT_FANS,
        SKIP_COUNT_ALL,
        ACTIVATE_OK,
        OK_ACTIVATED,
    }

    /// <summary>
    /// Defaults to WAIT_SWITCH, so Update does nothing until the switch-in end callback moves it
    /// on.
    /// </summary>
    private eState mbrNowState;

    public void Awake()
    {
        I = this;
    }

    /// <summary>
    /// Clears all static inputs so the next panel does not pick up stale parameters or a leftover
    /// callback.
    /// </summary>
    public void OnDestroy()
    {
        I = null;
        s_LiveEnding = null;
        s_ClearedMissions = null;
        s_LiveParams = null;
        s_ExpParams = null;
        s_IsSetParam = false;
        s_IsEventStage = false;
        s_OkButtonCallback = null;
    }

    // Use this for initialization
    void Start ()
    {
        _ErrorCheck();

        if (s_IsSetParam)
        {
            mbrLiveEnding = s_LiveEnding;
            mbrClearedMissions = s_ClearedMissions;
            mbrLiveParams = s_LiveParams;
            mbrExpParams = s_ExpParams;
        }
        else
        {
            mbrLiveEnding = HpScreenRhythmResultGroup.I.GetResponseLiveEnding();
            mbrClearedMissions = HpScreenRhythmResultGroup.I.GetResponseClearedMission();
            mbrLiveParams = HpScreenRhythmResultGroup.I.GetLiveParams();
            mbrExpParams = HpScreenRhythmResultGroup.I.GetExpParams();
        }

        //セルを作成
        buttonOK.OnClickUp(_OnPushOk);
        buttonSkip.OnClickUp(_OnPushSkip);

        // One list row per idol exp counter.
        idolList.itemNum = mbrExpParams.pIdolExpCounterList.Count;
        idolList.Create();

        idolList.GetListItems().ForEach(delegate(HpScrollItem e)
        {
            HpRhythmResultIdol idol = e.GetComponent<HpRhythmResultIdol>();
            if (null != idol )
            {
                idol.HideLevelUpEff();
            }
        });

        buttonSkip.gameObject.SetActive(true);
        buttonOK.gameObject.SetActive(false);

        // Only the first switch-in completion starts counting; later ones leave the state alone.
        switchListItem.OnSwitchInEnd = () =>
        {
            if (eState.WAIT_SWITCH == mbrNowState)
            {
                mbrNowState = eState.STATE_INIT;
            }
        };
    }

    // Update is called once per frame
    void Update ()
    {
        if (mbrNowState == eState.STATE_INIT)
        {
            _Process_STATE_INIT();
        }
        else if (mbrNowState == eState.COUNTING_EXP)
        {
            _Process_COUNTING_EXP();
        }
        else if (mbrNowState == eState.SKIP_COUNT_EXP)
        {
            _Process_SKIP_COUNT_EXP();
        }
        else if (mbrNowState == eState.COUNTING_FANS)
        {
            _Process_COUNTING_FANS();
        }
        else if (mbrNowState == eState.SKIP_COUNT_FANS)
        {
            _Process_SKIP_COUNT_FANS();
        }
        else if (mbrNowState == eState.SKIP_COUNT_ALL)
        {
            _Process_Skip_COUNT_ALL();
        }
        else if (mbrNowState == eState.ACTIVATE_OK)
        {
            _Process_ACTIVATE_OK();
        }
        else if (mbrNowState == eState.OK_ACTIVATED)
        {
            _Process_OK_ACTIVATED();
        }
    }

    private void _OnPushSkip()
    {
		// During counting, skip finishes everything. Once OK is active it acts as OK. In the
		// single ACTIVATE_OK frame it is ignored.
		if (mbrNowState != eState.ACTIVATE_OK && mbrNowState != eState.OK_ACTIVATED)
        {
            mbrNowState = eState.SKIP_COUNT_ALL;
        }
		else if (mbrNowState == eState.OK_ACTIVATED)
		{
			_OnPushOk();
		}
    }

    private void _OnPushOk()
    {
        if (s_OkButtonCallback != null)
        {
            s_OkButtonCallback();
            s_OkButtonCallback = null;
        }
    }

    private void _ErrorCheck()
    {
    }

    private void _Process_STATE_INIT()
    {
        mbrNowState = eState.COUNTING_EXP;
    }

    private void _Process_COUNTING_EXP()
    {
        // Stays true unless some idol is still counting, so an empty list finishes at once.
        bool bIsEnd = true;
        idolList.GetListItems().ForEach(delegate(HpScrollItem e)
        {
            HpRhythmResultIdol idol = e.GetComponent<HpRhythmResultIdol>();
            if (null != idol )
            {
                idol.UpdateExpValue();
                if (!idol.IsEndExpCount())
                {
                    bIsEnd = false;
                }
            }
        });

        if (bIsEnd)
        {
            // After a natural finish, SKIP_COUNT_EXP still runs to snap every row to its final
            // value.
            mbrNowState = eState.SKIP_COUNT_EXP;
        }
    }

    private void _Process_SKIP_COUNT_EXP()
    {
        idolList.GetListItems().ForEach(delegate(HpScrollItem e) {
            HpRhythmResultIdol idol = e.GetComponent<HpRhythmResultIdol>();
            if (null != idol )
            {
                idol.SkipCountExp();
            }
        });

        mbrNowState = eState.COUNTING_FANS;
    }

    private void _Process_COUNTING_FANS()
    {
        bool bIsEnd = true;
        idolList.GetListItems().ForEach(delegate(HpScrollItem e)
        {
            HpRhythmResultIdol idol = e.GetComponent<HpRhythmResultIdol>();
            if (null != idol )
            {
                idol.UpdateFansValue();
                if (!idol.IsEndFansCount())
                {
                    bIsEnd = false;
                }
            }
        });

        if (bIsEnd)
        {
            mbrNowState = eState.SKIP_COUNT_FANS;
        }
    }

    private void _Process_SKIP_COUNT_FANS()
    {
        idolList.GetListItems().ForEach(delegate(HpScrollItem e)
        {
            HpRhythmResultIdol idol = e.GetComponent<HpRhythmResultIdol>();
            if (null != idol )
            {
                idol.SkipCountFans();
            }
        });

        mbrNowState = eState.ACTIVATE_OK;
    }

    /// <summary>
    /// Both steps run in the same Update, leaving the state at ACTIVATE_OK.
    /// </summary>
    private void _Process_Skip_COUNT_ALL()
    {
        _Process_SKIP_COUNT_EXP();
        _Process_SKIP_COUNT_FANS();
    }

    private void _Process_ACTIVATE_OK()
    {
        buttonSkip.gameObject.SetActive(false);
        buttonOK.gameObject.SetActive(true);

        // Runs once, because the state moves to OK_ACTIVATED at the end of this step.
        AcquireExp();

        // The mission-achieved dialog is requested only for event lives outside an event stage.
        if ( mbrLiveParams.IsEventLive() && !s_IsEventStage )
        {
            mbrClearedMissions.ReqMissionAchieveDialog();
        }

        // The button is visible but ignores clicks until the delay has passed.
        buttonOK.enabled = false;
        HpWait.WaitSeconds( c_TRANSITION_DELAY_TIME, delegate()
        {
            buttonOK.enabled = true;
        });

        mbrNowState = eState.OK_ACTIVATED;
    }

    private void _Process_OK_ACTIVATED()
    {
    }

    private void AcquireExp()
    {
        //カード・アイドルのデータを更新
        for (int i = 0; i < mbrLiveEnding.user.cards.Count(); i++)
        {
            // Response cards are matched to deck cards by position, so both must be in the same
            // order and the deck at least as long.
            var unitMemberCard = GetUnitMemberCard( i );
            unitMemberCard.exp = mbrLiveEnding.user.cards[i].exp;
            unitMemberCard.level = mbrLiveEnding.user.cards[i].level;
            // Must come after GetFansCountBefore has been used for display, since it overwrites
            // the value that method reads.
            unitMemberCard.GetUserCharacter().fansCount = GetFansCountAfter( i );
        }

        if (mbrLiveParams.CanAcquireKizunaAndTrustExp())
        {
            for (int i = 0; i < mbrLiveEnding.user.characters.Count(); i++)
            {
                // Characters in the response with no card in the deck are skipped.
                HpUserCard memberCard = mbrLiveParams.deck.GetCards().FirstOrDefault(
                    (HpUserCard card2) => card2.GetUserCharacter().characterId == mbrLiveEnding.user.characters[i].characterId );
                if (memberCard == null)
                {
                    continue;
                }
                var character = memberCard.GetUserCharacter();
                // Passes the difference between server and local trust exp. Example: local 40,
                // response 55 gives AcquireTrustExp(15), which brings local up to the server
                // value.
                character.AcquireTrustExp( mbrLiveEnding.user.characters[i].exp - character.GetTrustExp() );
            }

            var kizunaList = HpUserData.GetUserKizunas().kizunas;
            for (int i = 0; i < kizunaList.Count(); i++)
            {
                var userKizuna = kizunaList[i];
                for (int j = 0; j < mbrLiveEnding.user.characterFriendships.Count(); j++)
                {
                    // Kizunas are matched to response friendships by id; kizunas with no match are
                    // left unchanged.
                    if (userKizuna.GetKizunaId() == mbrLiveEnding.user.characterFriendships[j].characterFriendshipId)
                    {
                        userKizuna.AcquireExp(mbrLiveEnding.user.characterFriendships[j].exp - userKizuna.GetExp());
                    }
                }
            }
        }
    }

    public static void SetInputParam(
        HpResponseLiveEnding pLiveEnding,
        HpResponseClearedMissions pClearedMissions,
        HpRhythmResultLiveParams pLiveParams,
        HpRhythmResultExpParams pExpParams )
    {
        s_LiveEnding = pLiveEnding;
        s_ClearedMissions = pClearedMissions;
        s_LiveParams = pLiveParams;
        s_ExpParams = pExpParams;
        s_IsSetParam = true;
    }

    public static void SetEventStageFlag(bool bIsEventStage)
    {
        s_IsEventStage = bIsEventStage;
    }

    public static void SetOkButtonCallback(Action cbPush)
    {
        s_OkButtonCallback = cbPush;
    }

    public HpRhythmResultExpParams GetExpParams()
    {
        return mbrExpParams;
    }

    /// <summary>
    /// Indexes the deck directly, so an index outside the deck throws.
    /// </summary>
    public HpUserCard GetUnitMemberCard(int sListId)
    {
        HpUserCard[] cardList = mbrLiveParams.deck.GetCards();
        return cardList[sListId];
    }

    /// <summary>
    /// Reads the current local fans count, which is the pre-live value only until AcquireExp writes
    /// the post-live value.
    /// </summary>
    public int GetFansCountBefore(int sIndex)
    {
        return GetUnitMemberCard(sIndex).GetUserCharacter().fansCount;
    }
    public int GetFansCountAfter(int sIndex)
    {
        var character = GetUnitMemberCard(sIndex).GetUserCharacter();

        // First throws if the response has no entry for this card's character.
        HpResponseCharacter after = mbrLiveEnding.user.characters.First(
            (HpResponseCharacter character2) =>
            {
                return character2.characterId == character.characterId;
            });

        return after.fansCount;
    }
}
