/*
 * Drives the beginner mission screen. During loading, CbLoading builds the description list, then
 * the mission status is fetched and the BGM requested, with the loading bar advancing at each
 * step. InitializeUI reads the response stored by that chain. Start loads the shared UI, fills
 * each sheet, locks input and plays the clear effects; on a first visit it waits for the help
 * dialog to close first. CbMissionClearEffect chains sheets. When the current sheet is complete
 * and a later one exists, it unlocks the next sheet, animates to it and replays its effects;
 * otherwise it unlocks the UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class HpScreenBeginnerMission : MonoBehaviour
{
    #region EnumDefinition

    /// <summary>
    /// Values match the sheet indices used by PlaySwitchSheetAnim; only these two indices have
    /// switch animations.
    /// </summary>
    public enum eSHEET_TYPE
    {
        FIRST_SHEET = 0,
        SECOND_SHEET = 1,
    }
    #endregion

    #region PublicField
    public Transform systemUiParent;
    public GameObject touchBlocker;
    public HpScreen thisScreen;
    public HpButtonEX helpButton;
    public Transform missionCompleteAnimParent;
    public HpScreenRhythmResultMissionCompleteEffect missionCompleteAnimation; /* MISSION COMPLETE アニメーション */
    public List<HpButtonEX> sheetTabButtonList;
    public List<HpBeginnerMissionSheet> missionSheetList;
    public HpUnityAnimation switchSheetAnim;
    #endregion

    #region PrivateField

    private HpResponseBeginnerMission mbrResponseBeginnerMission;
    /// <summary>
    /// Index of the visible sheet, set only by SwitchActiveSheet.
    /// </summary>
    private int mbrCurrentSheetIndex;
    private const string c_SCREEN_NAME = "BeginnerMission";
    private const string c_SWITCH_SHEET_ANIM_NAME_TO_FIRST = "to_first_sheet";
    private const string c_SWITCH_SHEET_ANIM_NAME_TO_SECOND = "to_second_sheet";
    #endregion

    #region UnityMethod
    /// <summary>
    /// Static, so the list outlives a screen instance; filled by CbSetDescriptionList.
    /// </summary>
    private static List<HpDescriptionSet> mbrDescriptionList = null;
    void Awake()
    {
        HpLoadingManager.SetLoadingProcessOnAwake(CbLoading);
    }
    void Start()
    {

        ErrorCheck();
        // BGM
        HpUIAudioPlayer.PlayBgm(HpAcbManager.eBGM_CUE_ID.BGM0005_MYDESK_01);
        // 画面タイトル (ヘッダーより先に読み込む)
        HpUIScreenTitle.Load(systemUiParent, "mission/beginner_mission_title", CbBackButton);

        // 共通ヘッダー
        HpUIScreenHeader.Load(systemUiParent);

        // 共通メニュー
        HpGlobalMenu.Load(this.systemUiParent);

        // チュートリアル説明の初回訪問チェック
        bool isFirstBeginnerMission = HpCheckWhetherFirstVisit.CheckIsFirstVisit(c_SCREEN_NAME);
        // On a first visit the rules are shown, and Start waits for that dialog to close before
        // playing effects.
        HpCheckWhetherFirstVisit.ShowRuleIfFirstVisit(c_SCREEN_NAME, mbrDescriptionList);

        // [ボタン初期化] ? ボタンを押したら、説明画面を表示する
        helpButton.OnClickUp(() => {
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.IMAGE_DESCRIPTION, null, true);
            HpDialogImageDescription.I.SetImageDescriptionData(mbrDescriptionList, true);
        });

        InitializeUI();

        // Touch and the back key stay blocked until the clear sequence ends in
        // CbMissionClearEffect.
        LockUI();

        SetSheetTabButtonCallback();

        if (isFirstBeginnerMission == false)
        {
            PlayMissionClearEffect(CbMissionClearEffect);
        }
        else
        {
            HpDialogImageDescription.I.SetOnPopDownEnd(() => {
                PlayMissionClearEffect(CbMissionClearEffect);
            });
        }
    }

    void CbLoading()
    {
        // 説明文作成開始
        HpDescriptionSet.CreateList(HpDescriptionSet.eDESCRIPTION_TYPE.BEGINNER_MISSION, CbSetDescriptionList);
    }

    void CbSetDescriptionList(List<HpDescriptionSet> pDescriptionList)
    {
        // 説明文作成終了
        mbrDescriptionList = pDescriptionList;
        // Progress goes to 0.3, then 0.6, then 1.0 as the description, API and BGM steps finish;
        // loading ends only after the last step.
        HpLoadingManager.SetProgress(0.3f, 1.0f);

        // APIでミッションリストを取得
        RequestMissionStatus();
    }

    void RequestMissionStatus()
    {
        HpAPIManager.ReqAPI<HpResponseBeginnerMission>(HpAPIDef.eAPITYPE.BEGINNER_MISSIONS, (HpResponseBeginnerMission missionStatus) => {

            HpLoadingManager.SetProgress(0.6f, 1.0f);
            mbrResponseBeginnerMission = missionStatus;
            RequestBGM();
        });
    }

    void RequestBGM()
    {
        HpUIAudioPlayer.RequestBgm(HpUIAudioPlayer.eBGM_TYPE.BGM, () => {
            HpLoadingManager.SetProgress(1.0f, 1.0f);
            HpLoadingManager.EndLoading();
        }, this.gameObject.name);
    }

    #endregion

    #region Method
    private void LockUI()
    {
        touchBlocker.SetActive(true);
        // A no-op handler makes the back key do nothing while locked.
        thisScreen.OnBackKeyPressed(() => { /* Do Nothing */ });
    }

    private void UnlockUI()
    {
        touchBlocker.SetActive(false);

        // 戻るボタンを有効
        thisScreen.OnBackKeyPressed(() => {
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MISSION, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        });
    }

    private void InitializeUI()
    {
        HpBeginnerMission defaultMission = mbrResponseBeginnerMission.GetDefaultMission();
        HpBeginnerMission[] missions = mbrResponseBeginnerMission.beginnerMissions;
        bool isOnlyOneSheet = (missions.Length == 1);
        for (int i = 0; i < missions.Length; i++)
        {
            bool isLock = false;

            if (i > 0)
            {
                // Relies on loop order: sheet i-1 is filled before sheet i reads its completion.
                // Sheet i stays locked unless sheet i-1 is complete, counting new clears.
                isLock = !missionSheetList[i - 1].IsCompletedMission();
            }
            missionSheetList[i].SetMissions(missions[i], isLock, isOnlyOneSheet);
        }

        // num is 1-based, so mission num 2 shows sheet index 1.
        SwitchActiveSheet(defaultMission.num - 1);
        SetActiveTabButton(missions.Length);
    }

    private void SetSheetTabButtonCallback()
    {
        for (int i = 0; i < sheetTabButtonList.Count; i++)
        {
            // Copying i gives each closure its own index.
            int sheetIndex = i;
            sheetTabButtonList[i].OnClickUp(() => {
                // Tapping the tab of the visible sheet does nothing.
                if (mbrCurrentSheetIndex == sheetIndex)
                {
                    return;
                }

                PlaySwitchSheetAnim(sheetIndex);
            });
        }
    }

    private void SetActiveTabButton(int sheetNum)
    {
        for (int i = 0; i < sheetTabButtonList.Count; i++)
        {
            sheetTabButtonList[i].gameObject.SetActive((i < sheetNum));
        }
    }

    private void SwitchActiveSheet(int sheetIndex)
    {
        for (int i = 0; i < missionSheetList.Count; i++)
        {
            missionSheetList[i].gameObject.SetActive((i == sheetIndex));
        }
        mbrCurrentSheetIndex = sheetIndex;
    }

    private void PlaySwitchSheetAnim(int sheetIndex, Action onEndAnim = null)
    {
        string animName = string.Empty;

        // Indices other than 0 and 1 leave the animation name empty.
        switch ((eSHEET_TYPE)sheetIndex)
        {
            case eSHEET_TYPE.FIRST_SHEET:
                animName = c_SWITCH_SHEET_ANIM_NAME_TO_FIRST;
                break;
            case eSHEET_TYPE.SECOND_SHEET:
                animName = c_SWITCH_SHEET_ANIM_NAME_TO_SECOND;
                break;
            default:
                break;
        }

        switchSheetAnim.Reset();
        switchSheetAnim.Play(() => {
            // The visible sheet and mbrCurrentSheetIndex change only when the animation completes,
            // before onEndAnim runs.
            SwitchActiveSheet(sheetIndex);
            if (onEndAnim != null)
            {
                onEndAnim.Invoke();
            }
        }, animName);
    }

    private void PlayMissionClearEffect(Action onFinish)
    {
        // The gate checks the default mission; the sheet's own PlayMissionClearEffect still
        // finishes at once when its sheet has no new clears.
        if (mbrResponseBeginnerMission.GetDefaultMission().newlyClearedCellIds.Any() == false)
        {
            onFinish.Invoke();
            return;
        }

        // The sheet calls PlaySheetMissionCompleteEffect as its complete step and onFinish when
        // its queue empties.
        missionSheetList[mbrCurrentSheetIndex].PlayMissionClearEffect(PlaySheetMissionCompleteEffect,onFinish);
    }

    private void PlaySheetMissionCompleteEffect(Action onEndAnim)
    {
        // A new effect instance is created each time, and its end callback resumes the sheet's
        // queue.
        HpScreenRhythmResultMissionCompleteEffect missionCompleteAnim = CreateMissionCompletedEffect(missionCompleteAnimParent);
        missionCompleteAnim.SetOnEndAnimCallback(onEndAnim);
        missionCompleteAnim.PlayEffectAnimation();
    }

    private HpScreenRhythmResultMissionCompleteEffect CreateMissionCompletedEffect(Transform parent)
    {
        // Parenting is followed by resetting local position and scale, the same pattern the sheet
        // uses for its cells.
        HpScreenRhythmResultMissionCompleteEffect missionCompleteAnim = Instantiate(missionCompleteAnimation);
        missionCompleteAnim.transform.SetParent(parent);
        missionCompleteAnim.transform.localPosition = Vector3.zero;
        missionCompleteAnim.transform.localScale = Vector3.one;
        missionCompleteAnim.gameObject.SetActive(true);

        return missionCompleteAnim;
    }

    private void CbBackButton()
    {
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MISSION, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    private void CbMissionClearEffect()
    {
        bool isCompletedSheet = missionSheetList[mbrCurrentSheetIndex].IsCompletedMission();
        // Example: with two missions, index 1 is the last sheet and index 0 is not.
        bool isLastSheet = (mbrResponseBeginnerMission.beginnerMissions.Length - 1) <= mbrCurrentSheetIndex;
        if (isCompletedSheet && !isLastSheet)
        {
            // Captured before the switch changes mbrCurrentSheetIndex, so the label goes on the
            // sheet just finished.
            int currentSheet = mbrCurrentSheetIndex;
            int nextSheetIndex = mbrCurrentSheetIndex + 1;
            missionSheetList[nextSheetIndex].SetActiveSheetLock(false);
            PlaySwitchSheetAnim(nextSheetIndex, () => {
                missionSheetList[currentSheet].SetActiveReceivedCompRewardLabel(true);
                // Passing this method again repeats the chain for each following sheet that is
                // also complete.
                PlayMissionClearEffect(CbMissionClearEffect);
            });
        }
        else
        {
            // The UI unlocks only once no further sheet switch is due.
            UnlockUI();
        }
    }

    private void ErrorCheck()
    {
    }
    #endregion
}
