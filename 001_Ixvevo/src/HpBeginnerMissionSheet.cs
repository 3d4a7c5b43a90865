/*
 * Renders one sheet of beginner missions and replays the clear animations for cells cleared since
 * the last visit. SetMissions must run first. It stores the mission and builds one cell per master
 * row in order of num. It also fills the reward and release texts and decides whether the sheet is
 * complete, counting newly cleared cells. PlayMissionClearEffect then builds a queue of steps,
 * each taking a continuation. PlayNextEffect dequeues a step and hands itself over as that
 * continuation, so the steps run one after another until the queue empties and the finish callback
 * fires. Awake must run before either method, since it creates the cell list and the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HpBeginnerMissionSheet : MonoBehaviour
{
    #region SerializeField
    [SerializeField] private GameObject missionCellBaseObject;
    [SerializeField] private Transform missionCellParent;
    [SerializeField] private Text sheetCountText;
    [SerializeField] private Text completeRewardTitleText;
    [SerializeField] private Text completeRewardItemText;
    [SerializeField] private GameObject sheetLockImage;
    [SerializeField] private Text releaseConditionsText;
    [SerializeField] private GameObject receivedCompleteRewardLabel;
    [SerializeField] private GameObject otherPageSheetBg;
    #endregion

    #region PrivateField
    private HpBeginnerMission mbrBeginnerMission;
    private List<HpBeginnerMissionCell> mbrMissionCells;
    /// <summary>
    /// Steps of the clear sequence; each step receives the callback that starts the next one, so a
    /// step that never calls it stalls the whole sequence.
    /// </summary>
    private Queue<Action<Action>> mbrClearEffectQueue;
    /// <summary>
    /// Supplied by the screen and enqueued as a step only when the sheet is complete.
    /// </summary>
    private Action<Action> mbrOnMissionComplete;
    /// <summary>
    /// Invoked once when the queue empties, then set to null so a later empty check does not fire
    /// it again.
    /// </summary>
    private Action mbrOnClearEffectFinish;
    /// <summary>
    /// True when already-cleared plus newly cleared cells reach the master cell count for this
    /// mission; set by SetMissions.
    /// </summary>
    private bool mbrIsCompletedMission = false;

    #endregion

    #region UnityMethod
    private void Awake()
    {
        mbrMissionCells = new List<HpBeginnerMissionCell>();
        mbrClearEffectQueue = new Queue<Action<Action>>();
    }
    #endregion

    #region Method

    public void SetMissions(HpBeginnerMission beginnerMission, bool isLock, bool isOnlyOneSheet)
    {
        mbrBeginnerMission = beginnerMission;
        // The same master row is looked up again in CreateMissionClearEffectQueue for the
        // all-clear reward set.
        HpMasterBeginnerMission mission = HpMasterManager.GetMasterData<HpMasterBeginnerMission>()[mbrBeginnerMission.id];

        string countMessage = HpLocalizeManager.GetMessage("mission/sheet_count").message;
        sheetCountText.text = string.Format(countMessage, beginnerMission.num);

        // Only cells of this mission, sorted by num so cells are created and laid out in display
        // order.
        List<HpMasterBeginnerMissionCells> missionCellMasters = HpMasterManager.GetMasterData<HpMasterBeginnerMissionCells>()
            .Values
            .Where(cell => cell.beginnerMissionId == mbrBeginnerMission.id)
            .OrderBy(cell => cell.num)
            .ToList();

        for (int i = 0; i < missionCellMasters.Count; i++)
        {
            HpMasterBeginnerMissionCells cellMaster = missionCellMasters[i];
            // Only ids in alreadyClearedCellIds count as cleared here; newly cleared cells are
            // passed as not cleared, leaving them for the clear effect to play.
            CreateMissionCell(cellMaster, beginnerMission.alreadyClearedCellIds.Contains((int)cellMaster.keyId), isLock);
        }

        // Takes the first reward row of the mission's reward set; First throws if the set has no
        // row, and any further rows in the set are not shown.
        HpMasterBeginnerMissionRewardItems completeReward = HpMasterManager.GetMasterData<HpMasterBeginnerMissionRewardItems>()
            .Values
            .First(reward => reward.rewardSetId == mission.rewardSetId);

        string completeRewardTitleMessage = HpLocalizeManager.GetMessage("mission/all_clear_reward").message;
        completeRewardTitleText.text = string.Format(completeRewardTitleMessage, mbrBeginnerMission.num);

        string rewardName = HpDef.GetItemName(completeReward.itemId, completeReward.itemType, false, true);
        string completeRewardItemMessage = HpLocalizeManager.GetMessage("mission/achieve_reward").message;
        completeRewardItemText.text = string.Format(completeRewardItemMessage, rewardName, completeReward.quantity);

        string releaseConditionsMessage = HpLocalizeManager.GetMessage("mission/release_conditions").message;
        // The unlock text names the previous sheet, so sheet num 2 refers to sheet 1.
        releaseConditionsText.text = string.Format(releaseConditionsMessage, beginnerMission.num - 1);

        int completedValue = mbrBeginnerMission.alreadyClearedCellIds.Length;
        int achievedValue = (completedValue + mbrBeginnerMission.newlyClearedCellIds.Length);
        int totalValue = HpMasterManager.GetMasterData<HpMasterBeginnerMissionCells>()
            .Count(missionCell => missionCell.Value.beginnerMissionId == mbrBeginnerMission.id);
        // Example: 3 already cleared plus 2 newly cleared against 5 master cells gives
        // achievedValue 5, so the sheet counts as complete.
        mbrIsCompletedMission = (achievedValue >= totalValue);

        otherPageSheetBg.SetActive(!isOnlyOneSheet);
        SetActiveSheetLock(isLock);

        // Received means every cell was cleared before this visit. With 5 of 5 already cleared the
        // label shows at once; with 3 + 2 new it stays hidden until the final queue step shows it.
        bool isReceived = (completedValue >= totalValue);
        SetActiveReceivedCompRewardLabel((isReceived && IsCompletedMission()));
    }

    public void PlayMissionClearEffect(Action<Action> onComplete, Action onFinish = null)
    {
        // With nothing newly cleared only onFinish runs; onComplete is neither stored nor called.
        if (mbrBeginnerMission.newlyClearedCellIds.Length <= 0)
        {
            if (onFinish != null)
            {
                onFinish.Invoke();
            }
            return;
        }

        mbrOnMissionComplete = onComplete;
        mbrOnClearEffectFinish = onFinish;

        // The queue must be filled before PlayNextEffect starts draining it.
        CreateMissionClearEffectQueue();
        PlayNextEffect();
    }

    public void SetActiveSheetLock(bool isLock)
    {
        sheetLockImage.SetActive(isLock);
    }

    public void SetActiveReceivedCompRewardLabel(bool bIsReceived)
    {
        receivedCompleteRewardLabel.SetActive(bIsReceived);
    }

    public bool IsCompletedMission()
    {
        return mbrIsCompletedMission;
    }

    private void CreateMissionClearEffectQueue()
    {
        // Clearing drops steps left over from an earlier run.
        mbrClearEffectQueue.Clear();
        List<HpAchieveMissionDetailData> achieveMissionList = new List<HpAchieveMissionDetailData>();

        for (int i = 0; i < mbrBeginnerMission.newlyClearedCellIds.Length; i++)
        {
            int masterId = mbrBeginnerMission.newlyClearedCellIds[i];
            // First throws if a newly cleared id has no cell built by SetMissions.
            HpBeginnerMissionCell missionCell = mbrMissionCells.First(cell => cell.GetMasterId() == masterId);
            // Each cell step plays that cell's complete effect and moves on when the cell invokes
            // the continuation.
            mbrClearEffectQueue.Enqueue((Action action) => { missionCell.PlayCompleteEffect(action); } );
            // Rewards are collected here for the achievement dialog shown as the last step.
            HpAchieveMissionDetailData achieveMission = new HpAchieveMissionDetailData(missionCell.GetRewardSetId(), missionCell.GetMissionTitle());
            achieveMissionList.Add(achieveMission);
        }

        if (IsCompletedMission() == true)
        {
            // The screen's complete animation runs after all cell effects and before the dialog.
            mbrClearEffectQueue.Enqueue(mbrOnMissionComplete);

            HpMasterBeginnerMission mission = HpMasterManager.GetMasterData<HpMasterBeginnerMission>()[mbrBeginnerMission.id];
            string message = HpLocalizeManager.GetMessage("mission/mission_complete").message;
            HpAchieveMissionDetailData compMission = new HpAchieveMissionDetailData(mission.rewardSetId, message);
            // The all-clear reward joins the list only when this step runs. The continuation goes
            // to the dialog, which must invoke it for the sequence to finish.
            mbrClearEffectQueue.Enqueue((Action action) => {
                achieveMissionList.Add(compMission);
                HpDialogAchieveMission.SetInputParam(achieveMissionList, action);
                HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MISSION_ACHIEVE, null, true);
                // セットされているミッション数が1以上（全クリアを受け取ったら1になる）の場合は全クリア報酬受取済みとする
                if (mbrBeginnerMission.num >= 1)
                {
                    SetActiveReceivedCompRewardLabel(true);
                }
            } );
        }
        else
        {
            // Without a full clear, the dialog lists only the per-cell rewards.
            mbrClearEffectQueue.Enqueue((Action action) => {
                HpDialogAchieveMission.SetInputParam(achieveMissionList, action);
                HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MISSION_ACHIEVE, null, true);
            } );
        }
    }

    private void PlayNextEffect()
    {
        // An empty queue ends the sequence; this is also reached as the last step's continuation.
        if (mbrClearEffectQueue.Any() == false)
        {
            if (mbrOnClearEffectFinish != null)
            {
                mbrOnClearEffectFinish.Invoke();
                mbrOnClearEffectFinish = null;
            }
            return;
        }

        Action<Action> effectAction = mbrClearEffectQueue.Dequeue();
        // Passing PlayNextEffect as the continuation makes each step start the next when it
        // finishes.
        effectAction.Invoke(PlayNextEffect);
    }

    private void CreateMissionCell(HpMasterBeginnerMissionCells missionCellMaster, bool isCleared, bool isLock)
    {
        // Clones the template, then resets local position and scale after parenting so the cell
        // sits at the layout origin with unit scale.
        GameObject missionCellObject = Instantiate(missionCellBaseObject);
        missionCellObject.transform.SetParent(missionCellParent);
        missionCellObject.transform.localPosition = Vector3.zero;
        missionCellObject.transform.localScale = Vector3.one;
        missionCellObject.SetActive(true);

        HpBeginnerMissionCell cellBase = missionCellObject.GetComponent<HpBeginnerMissionCell>();
        cellBase.SetMissionCellData(missionCellMaster, isCleared, isLock);
        // Kept so CreateMissionClearEffectQueue can find cells by master id.
        mbrMissionCells.Add(cellBase);
    }

    private void ErrorCheck()
    {
    }
    #endregion
}
