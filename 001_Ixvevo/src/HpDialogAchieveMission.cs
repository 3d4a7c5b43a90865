/*
 * Shows the missions just achieved, with a count line, either one inline item or a scroll list,
 * and a button to the present box. Callers pass the mission list and an optional close callback
 * through SetInputParam before Start runs, because Start builds the UI from those static fields.
 * Each entry is drawn by HpDialogAchieveMissionListItem, which clones an
 * HpDialogAchieveMissionRewardSetItem for the reward icon and names. The close callback runs after
 * pop-down, unless the present box was opened, in which case it is handed on instead.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class HpDialogAchieveMission : MonoBehaviour {
    public HpDialog thisDialogComponent = null;
    public Text missionAchievedNumText = null;
    public GameObject missionScrollListParent = null;
    public HpScrollList missionScrollList = null;
    public HpButtonEX closeButton = null;

    public HpButtonEX goToPresentButton = null;

    // 単件
    public HpDialogAchieveMissionListItem singleAchievedMissionItem = null;

    /// <summary>
    /// Filled by SetInputParam before the dialog exists and reset in OnDestroy.
    /// </summary>
    private static List<HpAchieveMissionDetailData> s_AchieveMissionList = new List<HpAchieveMissionDetailData>();
    private static Action s_OnCloseDialog = null;
    private bool mbrIsOpenPresentBox = false;

    //-------------------------------
    // 初期化
    private void Start() {
        ErrorCheck();

        thisDialogComponent.SetOnPopDownEnd(CbOnPopDownEndDialog);
        // Scrolls the list back to the top once the pop-up animation has finished.
        thisDialogComponent.SetOnPopUpEnd(() => { missionScrollList.theScrollRect.verticalNormalizedPosition = 1.0f; });

        goToPresentButton.OnClickUp(CbPressGoToPresentButton);

        closeButton.OnClickUp(CbPressCloseButton);

        UpdateDialogUi();
    }

    private void OnDestroy() {
        // SetInputParam stores the caller's own list instance, so Clear also empties that list.
        // Dropping the callback keeps a later opening from running it.
        s_AchieveMissionList.Clear();
        s_OnCloseDialog = null;
    }

    public static void SetInputParam(List<HpAchieveMissionDetailData> pCompMissionList, Action pCallback = null) {
        s_AchieveMissionList = pCompMissionList;
        s_OnCloseDialog = pCallback;
    }

    //-------------------------------
    // エディタで設定された公開オブジェクトが正しく設定されているかチェックする。
    private void ErrorCheck() {
    }

    private void CreateMissionScrollList() {
        // The loop below pairs scroll item i with mission i, so Create must produce at least as
        // many items as there are missions.
        missionScrollList.itemNumPerGroup = s_AchieveMissionList.Count;
        missionScrollList.Create();

        List<HpScrollItem> items = missionScrollList.GetScrollItems();
        for (int i = 0; i < s_AchieveMissionList.Count; i++) {
            items[i].GetComponent<HpDialogAchieveMissionListItem>().UpdateItemUi(s_AchieveMissionList[i]);
        }
    }



    private void UpdateDialogUi() {
        // リストを持つかを判断
        bool useMissionScrollList = s_AchieveMissionList.Count > 1;
        // 単件の場合は、リストの親オブジェクト非表示
        missionScrollListParent.gameObject.SetActive(useMissionScrollList);
        singleAchievedMissionItem.gameObject.SetActive(!useMissionScrollList);

        if (useMissionScrollList) {
            CreateMissionScrollList();
        } else {
            singleAchievedMissionItem.UpdateItemUi(s_AchieveMissionList[0]);
        }

        // 達成数を更新
        var message = HpLocalizeManager.GetMessage("mission/achieve_dialog_mission_achieved_num").message;
        missionAchievedNumText.text = string.Format(message, s_AchieveMissionList.Count);
    }

    private void CbPressGoToPresentButton() {
        // The close callback goes to the present box, and the flag is set before CloseDialog so
        // CbOnPopDownEndDialog sees it and does not run the callback a second time.
        HpDialogPresentBox.SetUsePresentListApi(true);
        HpDialogPresentBox.SetOnEndReceiveCallback(s_OnCloseDialog);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.PRESENT_BOX, null, true);
        mbrIsOpenPresentBox = true;

        thisDialogComponent.CloseDialog();
    }

    private void CbPressCloseButton() {
        thisDialogComponent.CloseDialog();
    }

    private void CbOnPopDownEndDialog()
    {
        if (mbrIsOpenPresentBox)
        {
            return;
        }

        if (s_OnCloseDialog != null)
        {
            s_OnCloseDialog();
        }
    }
}

//-------------------------------------------------------------
// 進行中と達成済みの集計結果のダイアログ

// ダイアログ内から任務アイテムへの参照UI。
//******* 流用先:HpDialogAchieveMission画面
//******* 流用先:任務画面 受取用画面
// ScrollRectで表示するUIパーツのオブジェクトにアタッチし、表示内容を決定する
public class HpDialogAchieveMissionListItem : MonoBehaviour {
    // 任務タイトルが任務によっては、縦改行が起きて、太文字スペースが足りず
    // 切られる事象が起きた。
    // 任務タイトルのキャラクタ数が30以上はTickerに適用させるのような実装した。
    private const int c_MAX_REASON_TEXT_LENGTH = 30;

    public Text missionTitleText = null;
    public HpTicker missionTitleTextTicker = null;
    public RectTransform rewardSetItemParent = null;
    public HpDialogAchieveMissionRewardSetItem rewardSetItemClone = null;

    //-------------------------------
    // 初期化
    private void Start() {
        ErrorCheck();
    }

    /// <summary>
    /// Line breaks are stripped and the text position is reset before the ticker mode is chosen.
    /// Example: a 31-character title exceeds the limit of 30 and uses Moving, while a 30-character
    /// title stays Still.
    /// </summary>
    public void UpdateItemUi(HpAchieveMissionDetailData pRewardData) {
        missionTitleText.text = pRewardData.missionTitle.Replace(Environment.NewLine, string.Empty);
        missionTitleText.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        bool exceedTextLength = (missionTitleText.text.Length > c_MAX_REASON_TEXT_LENGTH);
        HpTicker.eTickerMode tickerMode = !exceedTextLength ? HpTicker.eTickerMode.Still : HpTicker.eTickerMode.Moving;
        missionTitleTextTicker.SetTickerMode(tickerMode);
        CreateRewardSetItem(pRewardData);
    }

    private HpDialogAchieveMissionRewardSetItem CreateRewardSetItem(HpAchieveMissionDetailData pMissionDetail) {
        // Instantiate does not parent the clone, so parent, scale and position are set before it
        // is activated and filled.
        HpDialogAchieveMissionRewardSetItem rewardSetItem = MonoBehaviour.Instantiate(rewardSetItemClone) as HpDialogAchieveMissionRewardSetItem;
        rewardSetItem.transform.SetParent(rewardSetItemParent);
        rewardSetItem.transform.localScale = Vector3.one;
        rewardSetItem.transform.localPosition = Vector3.zero;
        rewardSetItem.gameObject.SetActive(true);
        rewardSetItem.UpdateRewardSetItem(pMissionDetail);
        return rewardSetItem;
    }

    private void ErrorCheck() {
    }
}

//******* 流用先:HpDialogAchieveMission画面
//******* 流用先:任務画面 受取用画面
public class HpDialogAchieveMissionRewardSetItem : MonoBehaviour {
    private const int c_ITEM_ICON_SIZE = 120;

    public RectTransform itemIconParent = null;
    public Image itemIconImage = null;
    public Text itemNameText = null;

    private void Start() {
        ErrorCheck();
    }

    public void UpdateRewardSetItem(HpAchieveMissionDetailData pMissionDetail) {
        // An image path, which only the reward-set-id constructor sets, loads a sprite
        // asynchronously. Without one, the first reward's thumbnail is loaded, which needs at
        // least one reward entry.
        bool usePath = (!string.IsNullOrEmpty(pMissionDetail.rewardItemImagePath));
        List<HpAchieveMissionReward> rewardItemList = pMissionDetail.rewardItemList;

        itemIconImage.gameObject.SetActive(usePath);

        if (usePath) {
            HpSpriteCache spriteCache = new HpSpriteCache(pMissionDetail.rewardItemImagePath, true);
            spriteCache.GetAsync((Sprite sprite) => {
                // The sprite can arrive after this object is destroyed, and Unity's null check
                // then reports the Image as null, so the assignment is skipped.
                if(itemIconImage != null) {
                    itemIconImage.sprite = sprite;
                }
            });
        } else {
            var item = HpItemThumbnail.Load(itemIconParent, rewardItemList[0].itemId, rewardItemList[0].itemType);
            item.GetComponent<RectTransform>().sizeDelta = new Vector2(c_ITEM_ICON_SIZE, c_ITEM_ICON_SIZE);
        }

        // Example: two rewards give name A plus count A, a newline, then name B plus count B, with
        // no trailing break.
        string itemNameTextString = string.Empty;
        string templateItemName = HpLocalizeManager.GetMessage("common/count").message;
        for (int i = 0; i < rewardItemList.Count; i++) {
            string itemName = HpDef.GetItemName(rewardItemList[i].itemId, rewardItemList[i].itemType);
            string countString = string.Format(templateItemName, rewardItemList[i].itemQuantity);
            itemNameTextString += itemName + countString;
            if (i < rewardItemList.Count - 1) {
                itemNameTextString += Environment.NewLine;
            }
        }
        itemNameText.text = itemNameTextString;
    }

    private void ErrorCheck() {
    }
}
