/*
 * Shows the mission list screen with tabs for daily, weekly, normal and limited missions, plus a
 * button that opens the beginner mission screen. Callers set the static inputs (response, first
 * tab, return screen) before the screen is created. Awake registers CbOnLoading, which uses the
 * preset response or fetches missions, sorts each list so uncleared missions come first, then
 * fetches the beginner mission state and ends loading. Start reads both responses to build the
 * buttons, badges, remaining times and achieved counts. "New" balloons compare mission start times
 * with last-access times stored under the "MISSION" local data group, and OnDestroy records the
 * current tab's access time and resets the statics.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenMission : MonoBehaviour
{
    /// <summary>
    /// 表示種別
    /// </summary>
    public enum eMISSION_TYPE
    {
        /// <summary>
        /// The integer values double as switchList page indexes in Start and SwitchMissionType, so
        /// the order must match the pages.
        /// </summary>
        DAILY,      //デイリーミッション
        WEEKLY,     //ウィークリーミッション
        NORMAL,     //ノーマルミッション
        LIMITED,    //期間限定ミッション
        BEGINNER    //初心者ミッション
    }

    #region [プロパティ]
    public HpSwitchList switchList;

    public HpButtonEX switchDailyButton;

    public HpButtonEX switchWeeklyButton;

    public HpButtonEX switchNormalButton;

    public HpButtonEX switchLimitedButton;

    public HpButtonEX switchBeginnerButton;

    public GridLayoutGroup buttonGrid;

    public GameObject dailyNewBalloon;

    public GameObject weeklyNewBalloon;

    public GameObject normalNewBalloon;

    public GameObject limitedNewBalloon;

    public GameObject beginnerNumBadgeParent;

    public Text dailyOnRemainingText;

    public Text dailyOffRemainingText;

    public Text weeklyOnRemainingText;

    public Text weeklyOffRemainingText;

    public Text achievedNumeratorText;

    public Text achievedDenominatorText;
    #endregion //[プロパティ]

    #region [データ]
    /// <summary>
    /// Static inputs set before the screen is created. OnDestroy resets them to null, DAILY and
    /// MY_PAGE.
    /// </summary>
    static HpResponseUserMissions s_resUserMissions;
    static eMISSION_TYPE s_missionType;
    static HpDef.eSCREENPATHTYPE s_returnScreen;

    HpResponseUserMissions mbrResUserMissions;
    HpResponseBeginnerMissionCurrent mbrResBegginerMissionCurrent;
    eMISSION_TYPE mbrCurrentType;
    /// <summary>
    /// Counts arrived responses out of c_ALL_API_COUNT for the loading progress: 1 of 2 after
    /// missions, 2 of 2 after beginner state.
    /// </summary>
    int mbrAPIResponseCount;       // get APIのレスポンス数

    private const int c_ALL_API_COUNT = 2;
    /// <summary>
    /// Added to the button grid cell size on iPhone X, making each cell 10 units shorter.
    /// </summary>
    private readonly Vector2 c_IPHONEX_BUTTON_ADJUST = new Vector2(0f, -10f);
    private const string c_COLOR_TAG_FORMAT = "<color={0}>{1}</color>";
    private const int c_IPHONEX_TEXT_SIZE = 16;

    #endregion //[データ]

    public static HpScreenMission I = null;

    public static void SetInputParam(HpResponseUserMissions pResUserMissions)
    {
        s_resUserMissions = pResUserMissions;
    }

    public static void SetInitialType(eMISSION_TYPE eMissionType)
    {
        s_missionType = eMissionType;
    }

    public static void SetReturnScreen(HpDef.eSCREENPATHTYPE eScreenPathType)
    {
        s_returnScreen = eScreenPathType;
    }

    /// <summary>
    /// マージミッション新着チェック
    /// </summary>
    public static bool CheckIsNewAny(HpResponseMyDeskMissions pResMyDeskMissions)
    {
        // デイリー
        long lDaily = HpLocalDataManager.Get("DAILY_LAST_ACCESS", 0L, "MISSION");
        // Each kind counts as new when its latest start time is later than the stored last access.
        // Keys that were never saved read as 0, so any positive start time is new on first run.
        // Beginner missions are not checked.
        if (pResMyDeskMissions.dailyLatestStartAt > lDaily)
        {
            return true;
        }

        // ウィークリー
        long lWeekly = HpLocalDataManager.Get("WEEKLY_LAST_ACCESS", 0L, "MISSION");
        if (pResMyDeskMissions.weeklyLatestStartAt > lWeekly)
        {
            return true;
        }

        // ノーマル
        long lNormal = HpLocalDataManager.Get("NORMAL_LAST_ACCESS", 0L, "MISSION");
        if (pResMyDeskMissions.regularLatestStartAt > lNormal)
        {
            return true;
        }

        // イベント
        long lLimited = HpLocalDataManager.Get("LIMITED_LAST_ACCESS", 0L, "MISSION");
        if (pResMyDeskMissions.eventLatestStartAt > lLimited)
        {
            return true;
        }

        return false;
    }

    void Awake()
    {
        // インスタンスを保持
        I = this;

        // Loading runs CbOnLoading, which ends loading only after both API responses arrive. Start
        // reads both responses, so it relies on them being set by then.
        HpLoadingManager.SetLoadingProcessOnAwake(CbOnLoading);
        HpLoadingManager.ShowProgress(true);
    }

    void Start()
    {
        HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.BGM, gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0005_MYDESK_01);

        HpUIScreenTitle.Load(transform, "mission/screen_title", CbOnClickedBackButton, HpDef.eSCREEN_TITLE_TYPE.STANDARD);
        HpUIScreenHeader.Load(transform, HpDef.eHEADER_TYPE.SHOP, null);
        HpGlobalMenu.Load(transform, null);

        mbrCurrentType = s_missionType;
        // Shows the page whose index equals the enum value of the first tab.
        switchList.SetIndex((int)mbrCurrentType);
        switchDailyButton.OnClickUp(() => SwitchMissionType(eMISSION_TYPE.DAILY));
        switchWeeklyButton.OnClickUp(() => SwitchMissionType(eMISSION_TYPE.WEEKLY));
        // The normal tab is hidden when there are no regular missions, so its click handler is
        // never attached.
        if (mbrResUserMissions.regularMissions.Count > 0)
        {
            switchNormalButton.OnClickUp(() => SwitchMissionType(eMISSION_TYPE.NORMAL));
        }
        else
        {
            switchNormalButton.gameObject.SetActive(false);
        }
        switchLimitedButton.OnClickUp(() => SwitchMissionType(eMISSION_TYPE.LIMITED));
        // A receivableRewardsCount of -1 hides the beginner button. A positive count shows a badge
        // with that number, for example "3", and 0 shows the button without a badge.
        if (mbrResBegginerMissionCurrent.receivableRewardsCount != -1)
        {
            switchBeginnerButton.OnClickUp(() => SwitchMissionType(eMISSION_TYPE.BEGINNER));

            if (mbrResBegginerMissionCurrent.receivableRewardsCount > 0)
            {
                HpBadge.Load(beginnerNumBadgeParent.transform, mbrResBegginerMissionCurrent.receivableRewardsCount.ToString());
            }
        } else {
            switchBeginnerButton.gameObject.SetActive(false);
        }

        UpdateButtonRemainingTime();
        UpdateButtonToggle();
        UpdateAchievedNum();
        // New balloons are refreshed for the four list kinds only. There is no beginner balloon
        // field.
        UpdateButtonNewIcon(eMISSION_TYPE.DAILY);
        UpdateButtonNewIcon(eMISSION_TYPE.WEEKLY);
        UpdateButtonNewIcon(eMISSION_TYPE.NORMAL);
        UpdateButtonNewIcon(eMISSION_TYPE.LIMITED);

        if (HpIphoneXJudger.IsIphoneX())
        {
            AdjustIphoneXUI();
        }
    }

    void OnDestroy()
    {
        // Only the tab shown at close gets a new last-access time, so other tabs keep their
        // balloons until they are the current tab when the screen closes.
        SaveCurrentTime(mbrCurrentType);
        I = null;
        s_resUserMissions = null;
        s_missionType = eMISSION_TYPE.DAILY;
        s_returnScreen = HpDef.eSCREENPATHTYPE.MY_PAGE;
        HpLocalDataManager.Unload("MISSION");
    }

    void CbOnLoading()
    {
        // A preset response skips the missions request. OnDestroy clears it, so the next screen
        // fetches again unless SetInputParam is called.
        if (s_resUserMissions != null)
        {
            CbOnSuccessMissionGet(s_resUserMissions);
        }
        else
        {
            HpAPIManager.ReqAPI<HpResponseUserMissions>(HpAPIDef.eAPITYPE.MISSIONS, CbOnSuccessMissionGet);
        }
    }

    /// <summary>
    /// ミッションリスト取得時、未達成のものが先になるようにソートする処理
    /// </summary>
    /// <param name="pRes"></param>
    void CbOnSuccessMissionGet(HpResponseUserMissions pRes)
    {
        // Builds a fresh response from copies of the four lists. OrderBy on a bool puts false
        // first and keeps the original order within each group; for example, cleared A, open B,
        // cleared C becomes B, A, C.
        mbrResUserMissions = new HpResponseUserMissions();

        List<HpResponseUserMission> tempDailyMissions = new List<HpResponseUserMission>(pRes.dailyMissions);
        List<HpResponseUserMission> tempWeeklyMissions = new List<HpResponseUserMission>(pRes.weeklyMissions);
        List<HpResponseUserMission> tempRegularMissions = new List<HpResponseUserMission>(pRes.regularMissions);
        List<HpResponseUserMission> tempEventMissions = new List<HpResponseUserMission>(pRes.eventMissions);

        var sortedDailyMissions = tempDailyMissions.OrderBy(dailyMission => dailyMission.isCleared);
        var sortedWeeklyMissions = tempWeeklyMissions.OrderBy(weeklyMission => weeklyMission.isCleared);
        var sortedRegularMissions = tempRegularMissions.OrderBy(normalMission => normalMission.isCleared);
        var sortedEventMissions = tempEventMissions.OrderBy(limitedMission => limitedMission.isCleared);

        mbrResUserMissions.dailyMissions = sortedDailyMissions.ToList();
        mbrResUserMissions.weeklyMissions = sortedWeeklyMissions.ToList();
        mbrResUserMissions.regularMissions = sortedRegularMissions.ToList();
        mbrResUserMissions.eventMissions = sortedEventMissions.ToList();

        this.mbrAPIResponseCount++;
        HpLoadingManager.SetProgress(this.mbrAPIResponseCount, c_ALL_API_COUNT);
        // The beginner request is made only after the missions response, so the two calls run one
        // after the other.
        HpAPIManager.ReqAPI<HpResponseBeginnerMissionCurrent>(HpAPIDef.eAPITYPE.BEGINNER_MISSION_CURRENT, CbOnSuccessBeginnerMissionCurrent);
    }

    void CbOnSuccessBeginnerMissionCurrent(HpResponseBeginnerMissionCurrent pRes)
    {
        this.mbrResBegginerMissionCurrent = pRes;
        this.mbrAPIResponseCount++;
        HpLoadingManager.SetProgress(this.mbrAPIResponseCount, c_ALL_API_COUNT);
        // Loading ends only here, after both responses are stored.
        HpLoadingManager.EndLoading();
    }

    /// <summary>
    /// 戻るボタンを押したら前の画面に戻る
    /// </summary>
    void CbOnClickedBackButton()
    {
        HpUIManager.ReqScreen(s_returnScreen);
    }

    /// <summary>
    /// 表示種別から返答データを取得（初心者ミッションはnull返却）
    /// </summary>
    /// <param name="eMissionType"></param>
    /// <returns></returns>
    List<HpResponseUserMission> GetResponseData(eMISSION_TYPE eMissionType)
    {
        switch (eMissionType)
        {
            case eMISSION_TYPE.DAILY:
                return mbrResUserMissions.dailyMissions;

            case eMISSION_TYPE.WEEKLY:
                return mbrResUserMissions.weeklyMissions;

            case eMISSION_TYPE.NORMAL:
                return mbrResUserMissions.regularMissions;

            case eMISSION_TYPE.LIMITED:
                return mbrResUserMissions.eventMissions;
        }

        // BEGINNER and any other value fall through to null.
        return null;
    }

    /// <summary>
    /// セーブキー取得
    /// </summary>
    /// <param name="eMissionType"></param>
    /// <returns></returns>
    string GetSaveKey(eMISSION_TYPE eMissionType)
    {
        switch (eMissionType)
        {
            case eMISSION_TYPE.DAILY:
                return "DAILY_LAST_ACCESS";

            case eMISSION_TYPE.WEEKLY:
                return "WEEKLY_LAST_ACCESS";

            case eMISSION_TYPE.NORMAL:
                return "NORMAL_LAST_ACCESS";

            case eMISSION_TYPE.LIMITED:
                return "LIMITED_LAST_ACCESS";
        }

        return null;
    }

    /// <summary>
    /// ミッション種別ボタンの残り時間を更新
    /// </summary>
    void UpdateButtonRemainingTime()
    {
        // デイリー
        List<HpResponseUserMission> daily = GetResponseData(eMISSION_TYPE.DAILY);
        // The first mission's endAt stands for the whole tab. An empty list leaves both texts as
        // they were.
        if (daily.Count > 0)
        {
            string remainingTimeString = CreateRemainingTimeString(daily[0].endAt);
            dailyOnRemainingText.text = remainingTimeString;
            dailyOffRemainingText.text = remainingTimeString;
        }

        // ウィークリー
        List<HpResponseUserMission> weekly = GetResponseData(eMISSION_TYPE.WEEKLY);
        if (weekly.Count > 0)
        {
            string remainingTimeString = CreateRemainingTimeString(weekly[0].endAt);
            weeklyOnRemainingText.text = remainingTimeString;
            weeklyOffRemainingText.text = remainingTimeString;
        }
    }

    /// <summary>
    /// ボタントグル切替
    /// </summary>
    void UpdateButtonToggle()
    {
        switchDailyButton.SwitchToggle(mbrCurrentType == eMISSION_TYPE.DAILY);
        switchWeeklyButton.SwitchToggle(mbrCurrentType == eMISSION_TYPE.WEEKLY);
        switchNormalButton.SwitchToggle(mbrCurrentType == eMISSION_TYPE.NORMAL);
        switchLimitedButton.SwitchToggle(mbrCurrentType == eMISSION_TYPE.LIMITED);
        switchBeginnerButton.SwitchToggle(mbrCurrentType == eMISSION_TYPE.BEGINNER);
    }

    /// <summary>
    /// 達成数表示を更新
    /// </summary>
    void UpdateAchievedNum()
    {
        List<HpResponseUserMission> missionDatas = GetResponseData(mbrCurrentType);

        // Numerator counts cleared missions in the current tab, and the denominator counts all of
        // them, giving for example 4 / 10.
        achievedNumeratorText.text = missionDatas.Count(userMission => userMission.isCleared).ToString();
        achievedDenominatorText.text = missionDatas.Count.ToString();
    }

    /// <summary>
    /// ミッション種別の切替
    /// </summary>
    /// <param name="eMissionType"></param>
    void SwitchMissionType(eMISSION_TYPE eMissionType)
    {
        // Clicks on the current tab, or while the list is still animating, are ignored.
        if (eMissionType == mbrCurrentType || switchList.IsSwitching())
        {
            return;
        }

        switch (eMissionType)
        {
            case eMISSION_TYPE.DAILY:
            case eMISSION_TYPE.WEEKLY:
            case eMISSION_TYPE.NORMAL:
            case eMISSION_TYPE.LIMITED:
                // Only the four list kinds change mbrCurrentType. BEGINNER requests another screen
                // and leaves the current tab as it is.
                mbrCurrentType = eMissionType;
                switchList.SwitchScreen((int)eMissionType);
                UpdateButtonToggle();
                UpdateAchievedNum();
                break;

            case eMISSION_TYPE.BEGINNER:
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.BEGINNER_MISSION);
                break;
        }
    }

    /// <summary>
    /// iPhoneX用にUIを調整する
    /// </summary>
    void AdjustIphoneXUI()
    {
        // Vector addition subtracts 10 from the cell height and leaves the width unchanged.
        buttonGrid.cellSize = buttonGrid.cellSize + this.c_IPHONEX_BUTTON_ADJUST;

        dailyOnRemainingText.fontSize = c_IPHONEX_TEXT_SIZE;
        dailyOffRemainingText.fontSize = c_IPHONEX_TEXT_SIZE;
        weeklyOnRemainingText.fontSize = c_IPHONEX_TEXT_SIZE;
        weeklyOffRemainingText.fontSize = c_IPHONEX_TEXT_SIZE;
    }

    /// <summary>
    /// ミッションリストに表すデータの設定
    /// </summary>
    /// <param name="pScroll"></param>
    /// <param name="eMissionType"></param>
    public void SetDataToList(HpMissionScroll pScroll, eMISSION_TYPE eMissionType)
    {
        pScroll.SetData(GetResponseData(eMissionType));
    }

    /// <summary>
    /// 残り時間文字列の作成
    /// </summary>
    /// <param name="lEndAt"></param>
    /// <param name="bAddColorTag"></param>
    /// <returns></returns>
    public string CreateRemainingTimeString(long lEndAt, bool bAddColorTag = false)
    {
        string strTime = string.Empty;

        // The unit is chosen from the remaining span. Three days five hours gives the day/hour
        // message with 3 and 5. Twenty hours thirty minutes gives the hour/minute message.
        // Anything under an hour gives the minutes message.
        System.TimeSpan spanTime = HpDef.RemainingTime(lEndAt);
        if (spanTime.Days > 0)
        {
            //・ミッションの時間制限が表示できる[x日y時間]
            //例）3日5時間
            strTime = string.Format(HpLocalizeManager.GetMessage("mission/limit_day_hour").message, spanTime.Days, spanTime.Hours);
        } else {
            if(spanTime.Hours > 0)
            {
                //例）20時間30分
                strTime = string.Format(HpLocalizeManager.GetMessage("mission/limit_hour_minutes").message, spanTime.Hours, spanTime.Minutes);
            } else {
                //・受取限定アイテム用に差し替え
                //例）30分
                if( spanTime.Minutes < 0 )
                {
                    // Only the Minutes component is checked. A span of minus five minutes becomes
                    // zero, so "0" minutes is shown instead of a negative value.
                    spanTime = new System.TimeSpan(0);
                }
                strTime = string.Format(HpLocalizeManager.GetMessage("presentbox/received_limit_minutes").message, spanTime.Minutes);
            }

            if(bAddColorTag)
            {
                // The color tag wraps only the under-a-day results. Spans of a day or more are
                // never colored, even when bAddColorTag is true.
                strTime = string.Format(c_COLOR_TAG_FORMAT, "#eb3d58", strTime);
            }

        }

        return strTime;
    }

    /// <summary>
    /// New!判定
    /// </summary>
    public bool CheckIsNew(eMISSION_TYPE eMissionType, int sListIndex = -1)
    {
        // 最終アクセス終了時間を取得
        long lLastAccessAt = HpLocalDataManager.Get(GetSaveKey(eMissionType), 0L, "MISSION");
        // sListIndex -1 checks the whole list for any start later than the last access. A valid
        // index checks only that mission, and an index beyond the list returns false.
        List<HpResponseUserMission> data = GetResponseData(eMissionType);
        if (sListIndex < 0)
        {
            // 全リストの開始時間と比較して最新が一つでもあるかどうか
            return data.Any(resMission => lLastAccessAt < resMission.startAt);
        }

        // リストの開始時間と比較して最新か
        if (sListIndex < data.Count)
        {
            return lLastAccessAt < data[sListIndex].startAt;
        }

        return false;
    }

    /// <summary>
    /// 現在時刻を保存
    /// </summary>
    public void SaveCurrentTime(eMISSION_TYPE eMissionType)
    {
        // Stores the client clock as the kind's last access and writes the group out at once. That
        // value is what CheckIsNew and CheckIsNewAny compare against.
        HpLocalDataManager.Set(GetSaveKey(eMissionType), HpDef.GetCurrentClientTime(), "MISSION");
        HpLocalDataManager.Save("MISSION");
    }

    /// <summary>
    /// 新着アイコン更新
    /// </summary>
    public void UpdateButtonNewIcon(eMISSION_TYPE eMissionType)
    {
        // Checks the whole list of the given kind. For a kind without a balloon case, the result
        // is computed but nothing changes.
        bool bNew = CheckIsNew(eMissionType);

        switch (eMissionType)
        {
            case eMISSION_TYPE.DAILY:
                dailyNewBalloon.gameObject.SetActive(bNew);
                break;

            case eMISSION_TYPE.WEEKLY:
                weeklyNewBalloon.gameObject.SetActive(bNew);
                break;

            case eMISSION_TYPE.NORMAL:
                normalNewBalloon.gameObject.SetActive(bNew);
                break;

            case eMISSION_TYPE.LIMITED:
                limitedNewBalloon.gameObject.SetActive(bNew);
                break;
        }
    }
}
