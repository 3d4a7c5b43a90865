/*
 * Reward list dialog for special lesson cells, used either to check rewards or to announce rewards
 * just received. Callers pass the reward list, the mode and an optional close callback through
 * SetDisplayParam before the dialog opens. Start wires the close button and the pop-down callback.
 * UpdateDialogUi then picks the title, the visibility of receiveText and the scroll background
 * layout for the mode. UpdateRewardScrollList builds the scroll list and fills each row through
 * HpDialogSpecialLessonPresentItem.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class HpDialogSpecialLessonPresent : MonoBehaviour {
    //
    // 特訓報酬ダイアログのスクリプト
    //
    public static HpDialogSpecialLessonPresent I = null;

    /// <summary>
    /// Compared with check mode, receive mode moves the background down by 35 (from -22 to -57) and
    /// shortens it by 56 (from 340 to 284).
    /// </summary>
    private static readonly Vector3 c_CHECK_REWARD_SCROLL_BG_POS = new Vector3(0, -22, 0);
	private static readonly Vector2 c_CHECK_REWARD_SCROLL_BG_SIZE = new Vector2(800, 340);
	private static readonly Vector3 c_RECEIVE_REWARD_SCROLL_BG_POS = new Vector3(0, -57, 0);
    private static readonly Vector2 c_RECEIVE_REWARD_SCROLL_BG_SIZE = new Vector2(800, 284);

    /// <summary>
    /// Static, so the last list passed to SetDisplayParam stays in place for the next instance.
    /// </summary>
    private static List<HpMasterSpLessonCellRewards> s_ReceivedRewardList = new List<HpMasterSpLessonCellRewards>();
	/// <summary>
	/// The dialog falls back to CHECK_REWARD when SetDisplayParam has never been called.
	/// </summary>
	private static eDIALOG_TYPE s_DialogType = eDIALOG_TYPE.CHECK_REWARD;
	private static Action s_OnCloseCallback = null;

	public enum eDIALOG_TYPE : int
	{
		RECEIVE_REWARD = 0,
		CHECK_REWARD,		
	}

    public HpButtonEX closeButton;
    public Text dialogTitle;
    public GameObject receiveText;

	[Header("RecieveReward UI")]
	public RectTransform rewardScrollListBg;
	public HpScrollList rewardScrollList;

    private HpDialog mbrThisDialogComponent;

    public void Awake()
    {
        I = this;
    }

    public void OnDestroy()
    {
        I = null;
		// Only the callback is reset here. The reward list and the mode keep their last values.
		s_OnCloseCallback = null;
    }

    public void Start()
    {
        this.mbrThisDialogComponent = this.transform.GetComponent<HpDialog>();

        this.ErrorCheckObject();

        this.closeButton.OnClickUp(() =>
        {
            this.mbrThisDialogComponent.CloseDialog();
        });

		this.mbrThisDialogComponent.SetOnPopDownEnd(s_OnCloseCallback);

		UpdateDialogUi();
    }

	/// <summary>
	/// 詳細表示にセットする情報
	/// </summary>
	/// <param name="pRewardList"></param>
	/// <param name="eDialogType"></param>
	/// <param name="pCbOnClose"></param>
	public static void SetDisplayParam(List<HpMasterSpLessonCellRewards> pRewardList, eDIALOG_TYPE eDialogType, Action pCbOnClose = null)
	{
		s_ReceivedRewardList = pRewardList;
		s_DialogType = eDialogType;
		s_OnCloseCallback = pCbOnClose;
	}

	//----------------------
	// other method
	//----------------------

	// プレハブの setting 漏れ チェック
	private void ErrorCheckObject()
	{
    }

    /// <summary>
    /// ダイアログのUI更新
    /// </summary>
    private void UpdateDialogUi()
    {
		// receiveText is shown only in receive mode, whatever the switch below does.
		receiveText.SetActive(s_DialogType == eDIALOG_TYPE.RECEIVE_REWARD);
		switch (s_DialogType)
		{
			case eDIALOG_TYPE.CHECK_REWARD:
				{
					rewardScrollListBg.localPosition = c_CHECK_REWARD_SCROLL_BG_POS;
					rewardScrollListBg.sizeDelta = c_CHECK_REWARD_SCROLL_BG_SIZE;
					dialogTitle.text = HpLocalizeManager.GetMessage("splesson/dialog_check_reward_title").message;
				}
				break;
			case eDIALOG_TYPE.RECEIVE_REWARD:
				{
					rewardScrollListBg.localPosition = c_RECEIVE_REWARD_SCROLL_BG_POS;
					rewardScrollListBg.sizeDelta = c_RECEIVE_REWARD_SCROLL_BG_SIZE;
					dialogTitle.text = HpLocalizeManager.GetMessage("splesson/dialog_recieve_reward_title").message;
				}
				break;
			// Any other mode leaves the background layout and the title as they are, but the list
			// is still built.
			default:
			break;
		}

		UpdateRewardScrollList();
	}

	/// <summary>
	/// 報酬一覧の表示処理
	/// </summary>
	private void UpdateRewardScrollList()
	{
		List<HpScrollItem> scrollItemList = null;
        // The group size is set to the reward count before Create(0). The loop then indexes the
        // reward list by scroll item position, so the scroll list must not produce more items than
        // there are rewards.
        this.rewardScrollList.itemNumPerGroup = s_ReceivedRewardList.Count;
        this.rewardScrollList.Create(0);
        scrollItemList = this.rewardScrollList.GetScrollItems();
		for (int cnt = 0 ; cnt < scrollItemList.Count ; cnt++)
		{
			HpDialogSpecialLessonPresentItem presentItem = scrollItemList[cnt].GetComponent<HpDialogSpecialLessonPresentItem>();
			presentItem.UpdateRewardItem(s_ReceivedRewardList[cnt]);
		}
	}
}
