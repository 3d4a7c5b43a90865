/*
 * Fills one row of the limit break result list from an HpLimitBreakCardData. UpdateUi shows the
 * card name, a scaled face icon, the before and after break counts (shown as "MAX" once a count
 * reaches the card's maximum), a max explanation and up to three reward lines.
 * CreateRewardTextList builds those lines from three sources: a special-lesson cell release notice
 * from CheckReleaseSpLessonCell, a level cap increase, and item rewards. CreateRewardList sums the
 * item rewards over every break step crossed, finding each step through GetLimitBreakCount.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HpDialogLimitBreakResultListItem : MonoBehaviour
{
    #region Constants
    /// <summary>アイコン表示のscale定義</summary>
    private const float c_FACEICON_SCALE = 0.6f;
    /// <summary>
    /// Reward texts beyond this count are dropped rather than scrolled.
    /// </summary>
    private const int c_MAX_REWARD_DISPLAY = 3;
    private const string c_MAX_TEXT = "MAX";
    #endregion

    #region SerializeProperty
    public Text V_IDOL_NAME;
    public Transform faceIconParent;
    public HpSimpleList rewardList;

    [Header("LIMIT BREAK COUNT")]
    public Text V_BEFORE_LIMITBREAK;
    public Text V_AFTER_LIMITBREAK;
    public GameObject limitBreakCursor;

    [Header("LIMIT BREAK MAX TEXT")]
    public GameObject limitBreakMaxTextObject;
    public Text V_LIMITBREAK_MAX_TEXT; 
    #endregion

    #region Property

    /// <summary>
    /// Colour given to the before-count text when it already shows MAX.
    /// </summary>
    public Color limitBreakMaxColor = new Color();

    #endregion

    #region MonoBehaviour

    // Use this for initialization
    void Start()
    {
        ErrorCheck();
    }

    #endregion

    #region Instance method

    public void UpdateUi(HpLimitBreakCardData pLimitBreakCard)
    {
        var tUserCard = pLimitBreakCard.GetUserCard();
        var tMasterCard = tUserCard.GetMasterCard();
     
        //カードの名前
        V_IDOL_NAME.text = tMasterCard.GetFormattedOneLinedName(tUserCard.isChanged);
        //アイコン
        var tEachCardCell = HpFaceIcon.LoadFaceIconXS(faceIconParent);
        tEachCardCell.SetCardData(tUserCard,false,false);
        tEachCardCell.SetLimitBreakIconActive(false);
        tEachCardCell.SetScale(c_FACEICON_SCALE);

        // 強化前のカードの限界突破回数
        int tBeforeLimitBreakCount = pLimitBreakCard.GetBeforeCount();
        string tImproveBeforeString;
        // A count at or above limitBreakingsMaxCount is shown as MAX. For example, with a maximum
        // of 4, a before count of 4 shows MAX and the row is treated as an over-limit break.
        var tBeforeIsMax = tBeforeLimitBreakCount >= tMasterCard.limitBreakingsMaxCount;
        tImproveBeforeString = tBeforeIsMax ? c_MAX_TEXT :  tBeforeLimitBreakCount.ToString();
        V_BEFORE_LIMITBREAK.text = tImproveBeforeString;
        if (tBeforeIsMax) {
            V_BEFORE_LIMITBREAK.color = limitBreakMaxColor;
        }
        // 強化後のカードの限界突破回数
        int tAfterLimitBreakCount = pLimitBreakCard.GetAfterCount();
        string tImproveAfterString;
        var tAfterIsMax = tAfterLimitBreakCount >= tMasterCard.limitBreakingsMaxCount;
        tImproveAfterString = tAfterIsMax ? c_MAX_TEXT : tAfterLimitBreakCount.ToString();
        V_AFTER_LIMITBREAK.text = tImproveAfterString;

        // When the card was already maxed before the break, only the before value remains, so the
        // arrow and the after value are hidden.
        V_AFTER_LIMITBREAK.gameObject.SetActive(!tBeforeIsMax);
        limitBreakCursor.SetActive(!tBeforeIsMax);
        limitBreakMaxTextObject.SetActive(tBeforeIsMax || tAfterIsMax);
        string tLimitBreakeMaxTextKey = string.Empty;
        // An ordinary break uses the standard description, and a break made on an already maxed
        // card uses the over-max description. The text is set even when its object is hidden.
        if (!tBeforeIsMax) {
            tLimitBreakeMaxTextKey = "limitbreak/max_description";
        }
        else {
            tLimitBreakeMaxTextKey = "limitbreak/max_over_description";
        }
        V_LIMITBREAK_MAX_TEXT.text = HpLocalizeManager.GetMessage(tLimitBreakeMaxTextKey).message;
        //リワードがあるかどうかは、今回の限界突破報酬があるかと、レアリティアップの報酬があるか
        List<string> tLimitBreakRewardTextList = CreateRewardTextList(pLimitBreakCard, tBeforeLimitBreakCount, tAfterLimitBreakCount);
        // For example, five reward texts give three rows, which show the first three texts in the
        // order CreateRewardTextList built them.
        rewardList.itemNum = Mathf.Min(tLimitBreakRewardTextList.Count,c_MAX_REWARD_DISPLAY);
        rewardList.Create();
        var tItemList = rewardList.GetListItems();
        for (var i = 0; i < tItemList.Count; i++)
        {
            var tCell = tItemList[i];
            var tRewardText = tCell.GetComponentInChildren<Text>();
            tRewardText.text = tLimitBreakRewardTextList[i];
        }
    }

    // エラーチェック
    void ErrorCheck()
    {
    }
    #endregion

    #region UiMethod

    #endregion

    #region CallBackMethod
    #endregion

    #region Private Method
    /// <summary>
    /// Order matters because only the first three entries are displayed: the special-lesson notice
    /// comes first, then the level cap line, then the merged item rewards.
    /// </summary>
    private List<string> CreateRewardTextList(HpLimitBreakCardData pLimitBreakData, int sBeforeCount, int sAfterCount) {
        List<string> tLimitBreakRewardStringList = new List<string>();

        // スペシャルレッスンのセルと所持上限解放の文言を出す
        HpMasterCard tMasterCard = pLimitBreakData.GetMasterCard();
        if (CheckReleaseSpLessonCell(tMasterCard.spLessonId, sBeforeCount, sAfterCount)) {
            var tReleaseCell = HpLocalizeManager.GetMessage("confirmlimitbreak/release_splesson_cell").message;
            tLimitBreakRewardStringList.Add(tReleaseCell);
        }
        //レベル上限が上がるかどうかの判定
        if (sBeforeCount < tMasterCard.limitBreakingsMaxCount) {
            string tReleaseLevel = HpLocalizeManager.GetMessage("confirmlimitbreak/plus_limit_level").message;
            int tBeforeLimitBreakCount = tMasterCard.levelMax + tMasterCard.limitBreakingLevelUp * sBeforeCount;
            int tAfterLimitBreakCount = tMasterCard.levelMax + tMasterCard.limitBreakingLevelUp * sAfterCount;
            tReleaseLevel = string.Format(tReleaseLevel, tBeforeLimitBreakCount, tAfterLimitBreakCount);
            tLimitBreakRewardStringList.Add(tReleaseLevel);
        }

        List<HpMasterCardLimitBreakingCountRewards> tRewardList = CreateRewardList(pLimitBreakData, sBeforeCount, sAfterCount);
        for (var i = 0; i < tRewardList.Count; i++) {
            var tItemName = HpDef.GetItemName(tRewardList[i].itemId, tRewardList[i].itemType, false, true);
            var tFormat = HpLocalizeManager.GetMessage("confirmlimitbreak/reward_item").message;
            tFormat = string.Format(tFormat, tItemName, tRewardList[i].quantity);
            tLimitBreakRewardStringList.Add(tFormat);
        }
        return tLimitBreakRewardStringList;
    }
    /// <summary>
    /// Returns the master row for this card at the given count, or null when none matches. For an
    /// over-limit break the count is not used, and the first row flagged as over the maximum is
    /// returned.
    /// </summary>
    private HpMasterCardLimitBreakingCounts GetLimitBreakCount(HpUserCard pUsercard, int sLimitBreak,bool bIsOverLimitBerak) {
        if (!bIsOverLimitBerak) {
            return HpMasterManager.GetMasterCardLimitBreakCounts()
                       .Select(pCount => pCount.Value)
                       .Where(pCount => pCount.cardId == pUsercard.cardId && pCount.limitBreakingsCount == sLimitBreak)
                       .FirstOrDefault();

        } else {
            return HpMasterManager.GetMasterCardLimitBreakCounts()
                       .Select(pCount => pCount.Value)
                       .Where(pCount => pCount.cardId == pUsercard.cardId && pCount.CheckIsOverMaxLimitBreakCount())
                       .FirstOrDefault();
        }
    }
    private List<HpMasterCardLimitBreakingCountRewards> CreateRewardList( HpLimitBreakCardData pLimitBreakData, int sBeforeCount, int sAfterCount) {
        //強化上限だった場合、上限値を超えていくという処理が発生するため、通常とは別で情報を作る
        HpMasterCard tMasterCard = pLimitBreakData.GetMasterCard();

        List<HpMasterCardLimitBreakingCountRewards> tLimitBreakRewardList = new List<HpMasterCardLimitBreakingCountRewards>();
        //表示する報酬の一覧
        List < HpMasterCardLimitBreakingCountRewards > tLimitBreakRewardMasterList = HpMasterManager.GetMasterCardLimitBreakCountReward()
                                                                        .Values.ToList();
        bool tIsOverLimitBreak = sBeforeCount >= tMasterCard.limitBreakingsMaxCount;
        // バグ防止のため、限界突破が上限の場合も計算をできるようにする
        
        int tBegin = tIsOverLimitBreak?0:sBeforeCount + 1;
        int tEnd = tIsOverLimitBreak?pLimitBreakData.GetMaxOverCount()-1:sAfterCount;

        for (var i= tBegin;  i <= tEnd;++i) {
            var tLimitBreakCounts = GetLimitBreakCount(pLimitBreakData.GetUserCard(), i, tIsOverLimitBreak);

            // Steps without a master row add nothing.
            if (tLimitBreakCounts != null) {
                var tTempRewardList = tLimitBreakRewardMasterList.Where(pReward => pReward.rewardSetId == tLimitBreakCounts.rewardSetId).ToList();

                for (var j= 0; j < tTempRewardList.Count;++j) {
                    // Rewards with equal itemId and itemType merge into one entry. The first hit
                    // adds a new object built from the master row, and later hits add their
                    // quantity to that entry.
                    int tHitIndex = tLimitBreakRewardList.FindIndex(pItem => pItem.itemId == tTempRewardList[j].itemId && pItem.itemType.Equals(tTempRewardList[j].itemType));
                    if (tHitIndex == -1) {
                        //足す
                        tLimitBreakRewardList.Add(new HpMasterCardLimitBreakingCountRewards(tTempRewardList[j]));
                    } else {
                        tLimitBreakRewardList[tHitIndex].quantity += tTempRewardList[j].quantity;
                    }
                }
            }
        }
        return tLimitBreakRewardList;
    }

    /// <summary>
    /// Returns true when any special-lesson cell with a nonzero spLessonMenuId has a LIMITBREAKING
    /// condition whose requiringValue is above the old count and at most the new one. For example,
    /// requiring 2 with before 1 and after 3 gives true, and with before 2 gives false.
    /// </summary>
    private bool CheckReleaseSpLessonCell(int sSpLessonId, int sBeforeCount, int sAfterCount) {
        var tSpLessonCells = HpDef.GetSpLessonCellDictBySpLessonId(sSpLessonId).
               Select(tSpLessonCell => tSpLessonCell.Value).
               Where(sLessonCell => sLessonCell.spLessonMenuId != 0).
               ToList();
        for (int index=0;index < tSpLessonCells.Count;index++) {
            bool tIsExsitCondition = HpDef.FindCellConditionsList(tSpLessonCells[index].conditionSetId).
                FirstOrDefault(pCond => pCond.GetCellConditionsType() == HpDef.eCELL_COND_TYPE.LIMITBREAKING) != null;
            // A cell without a limit-break condition cannot be released by this break.
            if (!tIsExsitCondition) {
                continue;
            }
            var tCountCondition = HpDef.FindCellConditionsList(tSpLessonCells[index].conditionSetId).
                FirstOrDefault(pCond => pCond.GetCellConditionsType() == HpDef.eCELL_COND_TYPE.LIMITBREAKING);

            if (tCountCondition.requiringValue > sBeforeCount && tCountCondition.requiringValue <= sAfterCount) {
                return true;
                
            }
        }
        return false;
    }

    #endregion



}
