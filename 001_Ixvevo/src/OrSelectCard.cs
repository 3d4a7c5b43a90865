/*
 * Runs a timed card-pick screen as a per-frame state machine. Update deals five cards from the
 * centre outward (index 2, then 1 and 3, then 0 and 4) and then opens selection. While selection
 * is open, PushCardButton toggles picks. Each pick is stored as one group in pSelectedCardId, and
 * a kizuna card adds both linked cards as a single group. When the countdown animation stops
 * playing, missing picks are auto-filled and the chosen cards are moved into place. The groups are
 * then copied into the shared OmniRhythmModel, and the chosen indices are kept for the next round.
 * Setup is expected before StartAnimation. ShowPfInfo and AddKizunaSkillValue add QTE-scaled skill
 * values to the same model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class OrSelectCard : MonoBehaviour
{
    /// <summary>
    /// Number of picks (groups), not cards. Setup overwrites it with 2 on the first round and 1
    /// afterwards. The indicators only handle 1 and 2.
    /// </summary>
    public int                  sSelectCount = 2;
    /// <summary>
    /// Indexed 0 to 4 directly throughout, so it needs at least five entries. The index is also the
    /// left-to-right slot.
    /// </summary>
    public List<OrUiCard>       pCardList;
    /// <summary>
    /// One tween player per moved card. Up to three are used, when a single pick and a kizuna pair
    /// are chosen.
    /// </summary>
    public List<HpAnimPlayer>   pCardMoveAnims;
    public GameObject           pSelectUiRoot;
    public GameObject           pTextIdolSelect1;
    public GameObject           pTextIdolSelect2;
    /// <summary>
    /// Needs at least one entry when sSelectCount is 1, and pCardSelectedIndicator2 needs two when
    /// it is 2.
    /// </summary>
    public List<GameObject>     pCardSelectedIndicator1;
    public List<GameObject>     pCardSelectedIndicator2;
    /// <summary>
    /// Selection ends when this animation is no longer playing (see the check at the end of
    /// Update).
    /// </summary>
    public Animation            pTimeUpAnimation;
    public GameObject           pPfSkillInfo;
    public GameObject           pPfSkillInfoKizuna;

    /// <summary>
    /// Each inner list is one pick: either one card index or the two kizuna indices. Count gives
    /// picks; the flattened list gives cards.
    /// </summary>
    public List<List<int>>      pSelectedCardId       = new List<List<int>>();
    /// <summary>
    /// Flattened indices chosen last round. They are excluded from auto-fill and passed to cards as
    /// "previously selected".
    /// </summary>
    private List<int>           m_pPrevSelectedCardId = new List<int>();
    /// <summary>
    /// Chooses the sp skill name, description and parameters in ShowPfInfo.
    /// </summary>
    public bool                 bSpPerformance        = false;

    /// <summary>
    /// Order matters: Update tests m_eState &gt;= CARD_SELECTING, so every state from
    /// CARD_SELECTING onward counts as "selection phase".
    /// </summary>
    private enum eState
    {
        INIT,
        CARD_C_IN,
        CARD_C_IN_DELAY,
        CARD_B_D_IN,
        CARD_B_D_IN_DELAY,
        CARD_A_E_IN,
        CARD_A_E_IN_DELAY,
        CARD_SELECTING,
        CARD_SELECT_TO_END,
        CARD_SELECTED,
        CARD_SELECT_END
    }
    private eState                          m_eState;
    private float                           m_fTimer;
    /// <summary>
    /// Counts picks (groups), kept in step with pSelectedCardId.Count by PushCardButton.
    /// </summary>
    private int                             m_sNowSelectedCount;
    private OrSelectCardSkillInfoUi         m_pSkillInfo;
    /// <summary>
    /// Two entries, from children "root" and "root2". ShowPfInfoKizuna fills [0] with card A and
    /// [1] with card B.
    /// </summary>
    private List<OrSelectCardSkillInfoUi>   m_pSkillInfoKizuna;

    // ===========================================================
    // 特に変更の必要ないもの
    // ===========================================================

    private const float                     c_fCardInDelay     = 0.02f;
    /// <summary>
    /// Wait after the outer pair starts appearing before input opens. At 0.30 s this gives their
    /// appear animation time to play.
    /// </summary>
    private const float                     c_fCardInAnimTime  = 0.30f;
    /// <summary>
    /// QTE values are divided by this, so 150 becomes a 1.5 multiplier.
    /// </summary>
    private const float                     c_fQteRate         = 100.0f;

    // ===========================================================
    // System Function
    // ===========================================================

    /// <summary>
    /// 初期化
    /// </summary>
    public void Awake()
    {
        // Replaces the list from the field initializer with a fresh one at component creation.
        pSelectedCardId = new List<List<int>>();
    }

    /// <summary>
    /// 破棄
    /// </summary>
    public void OnDestroy ()
    {
    }

    /// <summary>
    /// 1フレーム目の更新直前
    /// </summary>
    private void Start()
    {
        _ErrorCheck ();

        {
            // _GetChild returns null when "root" is missing, and _FindSkillInfoUI would then fail
            // on the null transform.
            Transform pTrfm = _GetChild (pPfSkillInfo.transform, "root");

            m_pSkillInfo    = _FindSkillInfoUI (pTrfm);
        }

        {
            Transform       pTrfm       = _GetChild (pPfSkillInfoKizuna.transform, "root");
            m_pSkillInfoKizuna = new List<OrSelectCardSkillInfoUi>();

            // Order matters: index 0 is from "root" and index 1 is from "root2".
            m_pSkillInfoKizuna.Add (_FindSkillInfoUI (pTrfm));

            pTrfm = _GetChild (pPfSkillInfoKizuna.transform, "root2");

            m_pSkillInfoKizuna.Add (_FindSkillInfoUI (pTrfm));
        }
    }

/// <summary>
/// 更新
/// </summary>
    private void Update()
    {
        // Only one handler runs per call. CARD_SELECTING has no handler, so that state just waits
        // for button presses and the time-up check below.
        if (m_eState == eState.INIT)
        {
            _Process_INIT ();
        }
        else if (m_eState == eState.CARD_C_IN)
        {
            _Process_CARD_C_IN ();
        }
        else if (m_eState == eState.CARD_C_IN_DELAY)
        {
            _Process_CARD_C_IN_DELAY ();
        }
        else if (m_eState == eState.CARD_B_D_IN)
        {
            _Process_CARD_B_D_IN ();
        }
        else if (m_eState == eState.CARD_B_D_IN_DELAY)
        {
            _Process_CARD_B_D_IN_DELAY ();
        }
        else if (m_eState == eState.CARD_A_E_IN)
        {
            _Process_CARD_A_E_IN ();
        }
        else if (m_eState == eState.CARD_A_E_IN_DELAY)
        {
            _Process_CARD_A_E_IN_DELAY ();
        }
        else if( m_eState == eState.CARD_SELECT_TO_END )
        {
            _Process_CARD_SELECT_TO_END ();
        }
        else if (m_eState == eState.CARD_SELECTED)
        {
            _Process_CARD_SELECTED ();
        }
        else if (m_eState == eState.CARD_SELECT_END)
        {
            _Process_CARD_SELECT_END ();
        }

        // Runs after the dispatch. In the frame where _Process_CARD_SELECTED switches to
        // CARD_SELECT_END the test is skipped, so finalization runs once. States before
        // CARD_SELECTING are never cut short.
        if (m_eState >= eState.CARD_SELECTING && m_eState != eState.CARD_SELECT_END &&
            !pTimeUpAnimation.isPlaying)
        {
            m_eState = eState.CARD_SELECTED;
        }
    }

    // ===========================================================
    // Function
    // ===========================================================

    public void PushCardButton(int sIndex)
    {
        // Presses are ignored while the rhythm view is paused.
        if (OrRhythmView.GetIsPause ())
        {
            return;
        }

        // Outside CARD_SELECTING a press changes nothing except refreshing the indicators.
        if (m_eState == eState.CARD_SELECTING)
        {
            // Deselects the whole group holding this index, so pressing either kizuna card drops
            // both.
            if (_SelectListContains (sIndex))
            {
                List<int>       pRemovedList    = _RemoveFromSelectList (sIndex);

                pRemovedList.ForEach (e =>
                {
                    pCardList[e].bSelected = false;
                    pCardList[e].KickAnim (OrUiCard.eANIMATION_TYPE.ANIM_IDLE, false);
                });

                OrRhythmView.PlaySE ("ui_live_card_select");

                --m_sNowSelectedCount;

                if (m_sNowSelectedCount < 0)
                {
                    m_sNowSelectedCount = 0;
                }
            }
            else if (m_sNowSelectedCount < _GetSelectCount ())
            {
                List<int>       pAddedList = _AddToSelectList (sIndex);

                pAddedList.ForEach (e =>
                {
                    pCardList[e].KickAnim (OrUiCard.eANIMATION_TYPE.ANIM_SEL_START, false);
                    pCardList[e].bSelected = true;
                });

                OrRhythmView.PlaySE ("ui_live_card_select");

                ++m_sNowSelectedCount;
            }
        }

        // Refreshed on every press, including ignored ones outside the selecting state.
        _UpdateCardSelectedIndicator ();
    }

    // ===========================================================
    // Private Function
    // ===========================================================

    private void _ErrorCheck()
    {
    }

    /// <summary>
    /// Searches direct children only and returns the first name match, or null if none matches.
    /// </summary>
    private Transform _GetChild (Transform pTrfm, string pName)
    {
        for (int i = 0; i < pTrfm.childCount; ++i)
        {
            Transform pChildTrfm = pTrfm.GetChild (i);

            if (pName == pChildTrfm.name)
            {
                return (pChildTrfm);
            }
        }

        return null;
    }

    /// <summary>
    /// Bundles the thumbnail and the two text components found under the given panel root. A
    /// missing child makes GetComponent fail.
    /// </summary>
    private OrSelectCardSkillInfoUi _FindSkillInfoUI( Transform pTrfm )
    {
        OrSelectCardSkillInfoUi pUI = new OrSelectCardSkillInfoUi ();

        Transform pThumbnailTrfm    = _GetChild (pTrfm, "charaIcon");
        Transform pNameTextTrfm     = _GetChild (pTrfm, "skill_name");
        Transform pDescTextTrfm     = _GetChild (pTrfm, "skill_effect");

        pUI.pCardThumbImage         = pThumbnailTrfm.GetComponent<OrUiHexagon> ();
        pUI.pSkillNameText          = pNameTextTrfm.GetComponent<Text> ();
        pUI.pSkillDescText          = pDescTextTrfm.GetComponent<Text> ();

        return pUI;
    }

    private bool _SelectListContains(int sIndex)
    {
        // Flattening lets any member of a kizuna group count as selected.
        List<int> pSelectedCardIdFlattened = pSelectedCardId.SelectMany (e => e).ToList ();

        return pSelectedCardIdFlattened.Contains (sIndex);
    }

    private List<int> _AddToSelectList(int sIndex)
    {
        // This loop is true only when sIndex is a valid index whose card has a kizuna index other
        // than -1. Out-of-range indices count as non-kizuna.
        bool isKizunaCard = false;
        for (int i = 0; i < pCardList.Count; ++i)
        {
            if (sIndex == i && pCardList[i].sKizunaIndex != -1)
            {
                isKizunaCard = true;
                break;
            }
        }

        List<int> pCardIndices = new List<int> ();
        if(isKizunaCard)
        {
            // The group is always [card with kizuna index 0, card with kizuna index 1], whichever
            // of the two was pressed. If no card has that kizuna index, 0 is used.
            int sA = 0;
            int sB = 0;
            for (int i = 0; i < pCardList.Count; ++i)
            {
                if (pCardList [i].sKizunaIndex == 0)
                {
                    sA = i;
                }
                if( pCardList[i].sKizunaIndex == 1 )
                {
                    sB = i;
                }
            }
            pCardIndices.Add (sA);
            pCardIndices.Add (sB);
        }
        else
        {
            pCardIndices.Add (sIndex);
        }
        pSelectedCardId.Add (pCardIndices);

        return pCardIndices;
    }

    /// <summary>
    /// Removes and returns the first group containing sIndex, or returns null if none does.
    /// PushCardButton only calls it after _SelectListContains, because it iterates the result.
    /// </summary>
    private List<int> _RemoveFromSelectList(int sIndex)
    {
        List<int> pCardIndices = null;
        for (int i = 0; i < pSelectedCardId.Count; ++i)
        {
            bool    bRemove = false;
            pSelectedCardId[i].ForEach (e =>
            {
                if( e == sIndex )
                {
                    bRemove = true;
                }
            } );
            if (bRemove)
            {
                pCardIndices = pSelectedCardId[i];
                break;
            }
        }
        if (pCardIndices != null)
        {
            pSelectedCardId.Remove (pCardIndices);
        }

        return pCardIndices;
    }

    private int _GetSelectCount()
    {
        return sSelectCount;
    }

    /// <summary>
    /// Stop, then rewind the named clip, so it always restarts from its first frame. Does nothing
    /// if the object has no Animation component.
    /// </summary>
    private void _KickAnim( GameObject pObj, string pName )
    {
        Animation       pAnim   = pObj.GetComponent<Animation> ();

        if( null != pAnim )
        {
            pAnim.Stop ();
            pAnim.Rewind (pName);
            pAnim.Play (pName);
        }
    }

    /// <summary>
    /// Reuses the player's first animation key: it retargets the object and the from/to positions,
    /// then replays the tween.
    /// </summary>
    private void _KickCardMove(HpAnimPlayer pAnim, Vector3 pFrom, Vector3 pTo, GameObject pObj)
    {
        pAnim.gameObject.SetActive (true);
        pAnim.animKeys[0].theObject = pObj;
        pAnim.animKeys[0].tweenFrom = pFrom;
        pAnim.animKeys[0].tweenTo   = pTo;
        
        pAnim.PlayAll ();
    }

    /// <summary>
    /// Lays the five cards in a row 200 units apart at y = -170, hides them and the info panels,
    /// clears the selection, and starts dealing.
    /// </summary>
    private void _Process_INIT()
    {
        // カードの位置を調整
        Vector3[]   pPos   =
        {
            new Vector3( -400.0f, -170.0f, 0.0f ),
            new Vector3( -200.0f, -170.0f, 0.0f ),
            new Vector3(    0.0f, -170.0f, 0.0f ),
            new Vector3(  200.0f, -170.0f, 0.0f ),
            new Vector3(  400.0f, -170.0f, 0.0f ),
        };

        for (int i = 0; i < 5; ++i)
        {
            pCardList[i].transform.localPosition    = pPos[i];
            pCardList[i].gameObject.SetActive (false);
        }

        pTimeUpAnimation.gameObject.SetActive (false);
        pPfSkillInfo.SetActive (false);
        pPfSkillInfoKizuna.SetActive (false);

        m_sNowSelectedCount = 0;
        pSelectedCardId.Clear ();
        _UpdateCardSelectedIndicator ();

        m_eState   = eState.CARD_C_IN;
    }

    private void _Process_CARD_C_IN()
    {
        pCardList[2].gameObject.SetActive (true);
        pCardList[2].KickAnim (OrUiCard.eANIMATION_TYPE.ANIM_APPEAR, false);

        // The prompt matches the pick count. Any count other than 1 shows the two-pick prompt.
        if (1 == _GetSelectCount ())
        {
            pTextIdolSelect1.SetActive (true);
            pTextIdolSelect2.SetActive (false);
        }
        else
        {
            pTextIdolSelect1.SetActive (false);
            pTextIdolSelect2.SetActive (true);
        }

        pTimeUpAnimation.gameObject.SetActive (true);
        pTimeUpAnimation.Rewind ();
        // The rhythm effect flag chooses between the full and simple countdown clips. The clip's
        // end drives the time-up transition.
        pTimeUpAnimation.Play (OmniRhythmManager.GetRhythmEffectFlag () ? "pf_contdown_card_select_anm" : "pf_contdown_card_select_anm_simple");

        m_eState    = eState.CARD_C_IN_DELAY;
        m_fTimer    = 0.0f;        
    }

    private void _Process_CARD_C_IN_DELAY()
    {
        // The timer is tested after adding the frame time. At 60 fps (about 0.0167 s per frame)
        // the 0.02 s delay needs two frames: 0.0167 is not above 0.02, but 0.0333 is.
        m_fTimer    += Time.deltaTime;

        if (c_fCardInDelay < m_fTimer)
        {
            m_eState = eState.CARD_B_D_IN;
        }
    }

    private void _Process_CARD_B_D_IN()
    {
        pCardList[1].gameObject.SetActive (true);
        pCardList[1].KickAnim (OrUiCard.eANIMATION_TYPE.ANIM_APPEAR, false);

        pCardList[3].gameObject.SetActive (true);
        pCardList[3].KickAnim (OrUiCard.eANIMATION_TYPE.ANIM_APPEAR, false);

        m_eState    = eState.CARD_B_D_IN_DELAY;
        m_fTimer    = 0.0f;        
    }

    private void _Process_CARD_B_D_IN_DELAY()
    {
        m_fTimer    += Time.deltaTime;

        if (c_fCardInDelay < m_fTimer)
        {
            m_eState = eState.CARD_A_E_IN;
        }
    }

    private void _Process_CARD_A_E_IN()
    {
        pCardList[0].gameObject.SetActive (true);
        pCardList[0].KickAnim (OrUiCard.eANIMATION_TYPE.ANIM_APPEAR, false);

        pCardList[4].gameObject.SetActive (true);
        pCardList[4].KickAnim (OrUiCard.eANIMATION_TYPE.ANIM_APPEAR, false);

        m_eState    = eState.CARD_A_E_IN_DELAY;
        m_fTimer    = 0.0f;
    }

    private void _Process_CARD_A_E_IN_DELAY()
    {
        m_fTimer    += Time.deltaTime;

        // After the last pair starts, waits c_fCardInAnimTime before accepting input.
        if( c_fCardInAnimTime < m_fTimer )
        {
            m_eState    = eState.CARD_SELECTING;
        }
    }

    private void _Process_CARD_SELECT_TO_END()
    {
    }

    private void _FillCardSelectionAuto()
    {
        // Compares picks, not cards, so a kizuna pair fills one slot.
        if (_GetSelectCount () <= pSelectedCardId.Count)
        {
            return;
        }

        // Works on a copy, so removals do not touch the shared OrDef.s_pCardSelectBox.
        List<int>   pValidCardList  = new List<int> (OrDef.s_pCardSelectBox);
        // Cards picked last round are never auto-picked.
        pValidCardList.RemoveAll (e => { return (null != m_pPrevSelectedCardId ? m_pPrevSelectedCardId.Contains (e) : false); });

        List<int>   pSelectedCardIdFlattened = pSelectedCardId.SelectMany (e => e).ToList ();

        pValidCardList.RemoveAll (e =>
        {
            return pSelectedCardIdFlattened.Contains (e);
        });

        // Example: sSelectCount 2 with one pick made gives one iteration. The first remaining
        // candidate is taken in OrDef.s_pCardSelectBox order.
        int         sLoopCount      = _GetSelectCount () - pSelectedCardId.Count;

        for (int i = 0; i < sLoopCount; ++i)
        {
            List<int>   pAddedList  = _AddToSelectList (pValidCardList[0]);

            // A kizuna candidate adds both of its cards, so both are dropped from the candidates.
            pValidCardList.RemoveAll (e => pAddedList.Contains (e));

            pAddedList.ForEach (e =>
            {
                // Only the flag is set. Auto-picked cards do not play the select-start animation.
                pCardList[e].bSelected = true;
            });
        }
    }

    private void _Process_CARD_SELECTED()
    {
        // Buttons are disabled first, so later presses cannot change the final selection.
        pCardList.ForEach (e =>
        {
            e.SetButtonEnable (false);
        });

        pTextIdolSelect1.SetActive (false);
        pTextIdolSelect2.SetActive (false);
        pTimeUpAnimation.gameObject.SetActive (false);

        //  カード数が規定より少なかった場合は自動で選択する
        _FillCardSelectionAuto ();

        // 最終的にカードが何枚選択されたか
        List<int>   pChosenCardIds  = pSelectedCardId.SelectMany (e => e).ToList ();

        int         sCardMoveAnimIndex      = 0;
        // Three cards only arise from one single pick plus a kizuna pair. The single goes to
        // (200,0). Card A of the pair goes to (-230,30) and card B to (-170,-30).
        if (3 == pChosenCardIds.Count)
        {
            float       fOffset     = 30.0f;

            Vector3[]   pPos    =
            {
                new Vector3( 200.0f,  0.0f, 0.0f ),
                new Vector3( -200.0f - fOffset, fOffset, 0.0f ),
                new Vector3( -200.0f + fOffset, -fOffset, 0.0f ),
            };

            // sCardMoveAnimIndex advances once per moved card, so each card gets its own tween
            // player.
            pSelectedCardId.ForEach (e =>
            {
                if (1 == e.Count)
                {
                    int     sIndex  = e[0];

                    pCardList[sIndex].KickAnim (OrUiCard.eANIMATION_TYPE.ANIM_END, false);

                    _KickCardMove (
                        pCardMoveAnims[sCardMoveAnimIndex],
                        pCardList[sIndex].transform.localPosition,
                        pPos[0],
                        pCardList[sIndex].gameObject);

                    ++sCardMoveAnimIndex;
                }
                if (2 == e.Count)
                {
                    int     sIndexA  = e[0];
                    int     sIndexB  = e[1];

                    pCardList[sIndexA].KickAnim (OrUiCard.eANIMATION_TYPE.ANIM_END, false);
                    pCardList[sIndexB].KickAnim (OrUiCard.eANIMATION_TYPE.ANIM_END, true);

                    _KickCardMove (
                        pCardMoveAnims[sCardMoveAnimIndex],
                        pCardList[sIndexA].transform.localPosition,
                        pPos[1],
                        pCardList[sIndexA].gameObject);
                    ++sCardMoveAnimIndex;

                    _KickCardMove (
                        pCardMoveAnims[sCardMoveAnimIndex],
                        pCardList[sIndexB].transform.localPosition,
                        pPos[2],
                        pCardList[sIndexB].gameObject);
                    ++sCardMoveAnimIndex;
                }
            });
        }
        else
        {
            Vector3[]   pPos    =
            {
                new Vector3( -200.0f,  0.0f, 0.0f ),
                new Vector3(  200.0f,  0.0f, 0.0f ),
            };
            // With two cards, ascending index order places the lower index at (-200,0) and the
            // higher at (200,0). For example, picks 3 and 1 put card 1 left and card 3 right. A
            // lone card goes to the origin.
            if( 1 == pChosenCardIds.Count )
            {
                pPos[0] = new Vector3( 0.0f, 0.0f, 0.0f );
            }

            for( int i = 0; i < 5; ++i )
            {
                if (pChosenCardIds.Contains (i))
                {
                    pCardList[i].KickAnim (OrUiCard.eANIMATION_TYPE.ANIM_END, false);

                    _KickCardMove(
                        pCardMoveAnims[sCardMoveAnimIndex],
                        pCardList[i].transform.localPosition,
                        pPos[sCardMoveAnimIndex],
                        pCardList[i].gameObject);

                    ++sCardMoveAnimIndex;
                }
            }
        }

        // Unchosen cards play their end animation in place without moving.
        for (int i = 0; i < 5; ++i)
        {
            if (!pChosenCardIds.Contains (i))
            {
                pCardList[i].KickAnim (OrUiCard.eANIMATION_TYPE.ANIM_END, false);
            }
        }

        // 処理を共通化するためにここでも呼ぶ
        _UpdateCardSelectedIndicator ();

        OrRhythmView.PlaySE ("ui_live_card_decide");

        m_eState    = eState.CARD_SELECT_END;

        // Groups are appended to the model's list, so each round adds its picks after earlier
        // rounds.
        OmniRhythmModel pModel = OmniRhythmManager.I.pTheModel;
        pSelectedCardId.ForEach (e =>
        {
            // Copies each group, so later changes to pSelectedCardId do not alter the model.
            pModel.pSelectedCardIdListOfList.Add (new List<int> (e));
        });

        // Kept as flattened indices for the next round's auto-fill exclusion and Setup's
        // "previously selected" flag.
        m_pPrevSelectedCardId = new List<int> (pChosenCardIds);
    }

    private void _Process_CARD_SELECT_END()
    {
        // Keeps the countdown hidden every frame after selection ends.
        pTimeUpAnimation.gameObject.SetActive (false);
    }

    private void _UpdateCardSelectedIndicator()
    {
        // Everything is hidden first, then one indicator is lit per pick. Select counts other than
        // 1 or 2 leave all indicators hidden.
        pCardSelectedIndicator1.ForEach (e => e.SetActive (false));
        pCardSelectedIndicator2.ForEach (e => e.SetActive (false));

        if (null != pSelectedCardId)
        {
            switch (sSelectCount)
            {
                case 2:
                {
                    pCardSelectedIndicator2[0].SetActive ((1 <= pSelectedCardId.Count));
                    pCardSelectedIndicator2[1].SetActive ((2 <= pSelectedCardId.Count));
                }
                break;
                case 1:
                {
                    pCardSelectedIndicator1[0].SetActive ((1 <= pSelectedCardId.Count));
                }
                break;
            }
        }
    }

    // ===========================================================
    // Public Function
    // ===========================================================

    public void Setup(List<OmniRhythmCardParam> pCardParamList, bool bFirst)
    {
        // Each card receives its parameters and whether it was chosen last round. pCardParamList
        // needs at least as many entries as pCardList.
        sSelectCount        = bFirst ? 2 : 1;

        for (int i = 0; i < pCardList.Count; ++i)
        {
            bool    bPrevSelected = (null != m_pPrevSelectedCardId ? m_pPrevSelectedCardId.Contains (i) : false);

            pCardList[i].Setup (pCardParamList[i], bPrevSelected, bFirst);
        }
    }

    /// <summary>
    /// Calling Update directly runs _Process_INIT immediately, so the row layout and hidden cards
    /// take effect now rather than on the next frame.
    /// </summary>
    public void StartAnimation()
    {
        m_eState        = eState.INIT;

        Update ();
    }

    /// <summary>
    /// Shows the single-card skill panel and applies its values scaled by fQteValue / c_fQteRate.
    /// Example: 150 gives a multiplier of 1.5, and 150 is recorded in the QTE list.
    /// </summary>
    public void ShowPfInfo (OmniRhythmCardParam pCardParam, float fQteValue)
    {
        // Both panels are hidden first, so only one is ever visible.
        pPfSkillInfo.SetActive (false);
        pPfSkillInfoKizuna.SetActive (false);

        m_pSkillInfo.pCardThumbImage.pTex   = pCardParam.pCardSpriteSmall.texture;
        m_pSkillInfo.pSkillNameText.text    = (bSpPerformance ? pCardParam.pCardSpSkillName : pCardParam.pCardSkillName);
        m_pSkillInfo.pSkillDescText.text    = (bSpPerformance ? pCardParam.pCardSpSkillDesc : pCardParam.pCardSkillDesc);

        pPfSkillInfo.SetActive (true);
        _KickAnim (pPfSkillInfo, "pf_skill_info_new_anm");

        List<OmniRhythmSkillParam>  pSkillParamList = bSpPerformance ? pCardParam.pSpSkillParamList : pCardParam.pSkillParamList;
        float           fQte        = fQteValue / c_fQteRate;
        AddSkillValueToModel(fQte, pSkillParamList);

        OmniRhythmModel pModel      = OmniRhythmManager.I.pTheModel;
        pModel.pQteValueList.Add ((int)fQteValue);
    }

    /// <summary>
    /// Display only: it always shows the normal (non-sp) skill texts. Values are applied separately
    /// by AddKizunaSkillValue.
    /// </summary>
    public void ShowPfInfoKizuna( OmniRhythmCardParam pCardParamA, OmniRhythmCardParam pCardParamB, float fQteValue)
    {
        pPfSkillInfo.SetActive (false);
        pPfSkillInfoKizuna.SetActive (false);

        m_pSkillInfoKizuna[0].pCardThumbImage.pTex  = pCardParamA.pCardSpriteSmall.texture;
        m_pSkillInfoKizuna[0].pSkillNameText.text   = pCardParamA.pCardSkillName;
        m_pSkillInfoKizuna[0].pSkillDescText.text   = pCardParamA.pCardSkillDesc;

        m_pSkillInfoKizuna[1].pCardThumbImage.pTex  = pCardParamB.pCardSpriteSmall.texture;
        m_pSkillInfoKizuna[1].pSkillNameText.text   = pCardParamB.pCardSkillName;
        m_pSkillInfoKizuna[1].pSkillDescText.text   = pCardParamB.pCardSkillDesc;

        pPfSkillInfoKizuna.SetActive (true);

        pPfSkillInfoKizuna.SetActive (true);
        _KickAnim (pPfSkillInfoKizuna, "pf_skill_info_kizuna_new_anm");
    }

    /// <summary>
    /// Sums both cards' normal skill lists using their kizuna values, scales by the QTE rate, and
    /// records the truncated raw QTE value.
    /// </summary>
    public void AddKizunaSkillValue(OmniRhythmCardParam pCardParamA, OmniRhythmCardParam pCardParamB, float fQteValue)
    {
        float           fQte        = fQteValue / c_fQteRate;
        AddSkillValueToModel(fQte, pCardParamA.pSkillParamList, pCardParamB.pSkillParamList, true);

        OmniRhythmModel pModel      = OmniRhythmManager.I.pTheModel;
        pModel.pQteValueList.Add ((int)fQteValue);
    }

    public void HidePfInfo()
    {
        pPfSkillInfo.SetActive (false);
        pPfSkillInfoKizuna.SetActive (false);
    }

    /// <summary>
    /// Score and voltage adds are summed from both lists, using the kizuna value when bKizuna is
    /// set. Other skill types and null lists are ignored. Each total is then scaled and rounded up:
    /// adds of 100 and 55 at 1.25 give 193.75, which becomes 194.
    /// </summary>
    public void AddSkillValueToModel(float fQteValue, List<OmniRhythmSkillParam> pSkillParamListA, List<OmniRhythmSkillParam> pSkillParamListB = null, bool bKizuna = false)
    {
        int     sScoreUp        = 0;
        int     sVoltageUp      = 0;

        if (null != pSkillParamListA)
        {
            pSkillParamListA.ForEach(e =>
            {
                switch (e.eSkillType)
                {
                    case OmniRhythmSkillParam.eSKILL_TYPE.SKILL_ADD_SCORE:
                        sScoreUp += (int)(bKizuna ? e.sAddValueKizuna : e.sAddValue);
                        break;
                    case OmniRhythmSkillParam.eSKILL_TYPE.SKILL_ADD_VOLTAGE:
                        sVoltageUp += (int)(bKizuna ? e.sAddValueKizuna : e.sAddValue);
                        break;
                }
            });
        }

        if (null != pSkillParamListB)
        {
            pSkillParamListB.ForEach (e =>
            {
                switch (e.eSkillType)
                {
                    case OmniRhythmSkillParam.eSKILL_TYPE.SKILL_ADD_SCORE:
                        sScoreUp += (int)(bKizuna ? e.sAddValueKizuna : e.sAddValue);
                        break;
                    case OmniRhythmSkillParam.eSKILL_TYPE.SKILL_ADD_VOLTAGE:
                        sVoltageUp += (int)(bKizuna ? e.sAddValueKizuna : e.sAddValue);
                        break;
                }
            });
        }

        sScoreUp = Mathf.CeilToInt (fQteValue * sScoreUp);
        sVoltageUp = Mathf.CeilToInt (fQteValue * sVoltageUp);

        OmniRhythmModel     pModel      = OmniRhythmManager.I.pTheModel;

        // The score increase goes into both the total score and the extra bonus. The voltage
        // increase goes to the gauge.
        pModel.sTotalScore      += sScoreUp;
        pModel.sTotalExtraBonus += sScoreUp;
        pModel.sVoltageGauge    += sVoltageUp;
    }

    /// <summary>
    /// 選択結果を初期化
    /// </summary>
    public void Reset(List<int> pPrevSelected)
    {
        // Copies the given indices in place of the previous picks. A null argument leaves the
        // previous picks unchanged.
        if (null != m_pPrevSelectedCardId && null != pPrevSelected)
        {
            m_pPrevSelectedCardId.Clear ();
            m_pPrevSelectedCardId.AddRange (pPrevSelected);

        }
    }

    /// <summary>
    /// Returns the internal list itself, so changes by the caller affect auto-fill exclusion and
    /// Setup.
    /// </summary>
    public List<int>    GetPrevSelectedCardIdList()
    {
        return m_pPrevSelectedCardId;
    }
}
