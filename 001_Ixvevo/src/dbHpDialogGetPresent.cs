/*
 * Reward-received dialog. Callers queue a title, an info text, items and a close callback in
 * statics with SetText, AddItem and SetCloseCallback before the dialog opens. Awake copies them
 * into instance fields and registers cbOnLoading, which preloads each item's thumbnail and name
 * and ends loading once every sprite has arrived. Start fills the texts, falling back to localized
 * defaults when they are empty, and builds the scroll list; each row reads its data through
 * I.GetItemData. When the dialog has popped down, the statics are reset for next use and the close
 * callback runs.
 */
using System;
using System.Collections.Generic;


using UnityEngine;
using UnityEngine.UI;


public class HpDialogGetPresent : MonoBehaviour 
{
    #region Inspector
    public HpDialog dialog;

    public Text textTitle;
    public Text textInfo;
    public HpButtonEX closeButton;
    public HpScrollList scrollList;
    #endregion Inspector

    #region Variable
    /// <summary>
    /// ロード完了済み数
    /// </summary>
    int mbrLoadEndCount;

    /// <summary>
    /// ダイアログを閉じた際に呼ぶ処理
    /// </summary>
    Action mbrCbOnCloseDialog;

    /// <summary>
    /// ダイアログイベントタイトルテキスト
    /// </summary>
    string mbrTitleText = string.Empty;

    /// <summary>
    /// ダイアログイベント情報テキスト
    /// </summary>
    string mbrInfoText = string.Empty;

    /// <summary>
    /// アイテム情報データリスト
    /// </summary>
    List<HpDialogGetPresentData> mbrItemDataList = new List<HpDialogGetPresentData>();
    #endregion Variable

    #region Static Variable
    static string s_titleText = string.Empty;
    static string s_infoText = string.Empty;
    /// <summary>
    /// AddItem appends here, so entries from repeated calls accumulate until cbOnPopDownEnd
    /// replaces the list.
    /// </summary>
    static List<HpDialogGetPresentData> s_itemDataList = new List<HpDialogGetPresentData>();
    static Action s_cbOnCloseDialog = null;
    #endregion Static Variable

    #region Static Accessor
    public static HpDialogGetPresent I = null;
    #endregion Static Accessor

    #region Define
    /// <summary>
    /// ダイアログテキストをセット
    /// </summary>
    /// <param name="pTitle">タイトル文字列</param>
    /// <param name="pInfo">情報文字列</param>
    public static void SetText(string pTitle = "", string pInfo = "")
    {
        s_titleText = pTitle;
        s_infoText = pInfo;
    }

    /// <summary>
    /// アイテムを追加
    /// </summary>
    /// <param name="sItemId">アイテムID</param>
    /// <param name="pItemType">アイテムType</param>
    /// <param name="sNum">アイテム数</param>
    public static void AddItem(int sItemId, string pItemType, int sNum)
    {
        s_itemDataList.Add(new HpDialogGetPresentData(sItemId, pItemType, sNum));
    }

    /// <summary>
    /// ダイアログを閉じた際に呼ぶ処理
    /// </summary>
    /// <param name="callback">ダイアログを閉じた際に呼ぶ処理</param>
    public static void SetCloseCallback(Action callback)
    {
        s_cbOnCloseDialog = callback;
    }
    #endregion Define

    /// <summary>
    /// Copies the queued statics into instance fields so they stay available after cbOnPopDownEnd
    /// resets the statics.
    /// </summary>
    private void Awake()
    {
        I = this;

        this.mbrTitleText           = HpDialogGetPresent.s_titleText;
        this.mbrInfoText            = HpDialogGetPresent.s_infoText;
        // This is the same list object as the static, not a copy; the reset therefore assigns a
        // new list instead of clearing it, because clearing would also empty this one.
        this.mbrItemDataList        = HpDialogGetPresent.s_itemDataList;
        this.mbrCbOnCloseDialog     = HpDialogGetPresent.s_cbOnCloseDialog;

        HpLoadingManager.SetLoadingProcessOnAwake(this.cbOnLoading);
    }

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
    {
        // ダイアログの情報を初期化
        this.textTitle.text = this.mbrTitleText != string.Empty ? this.mbrTitleText : HpLocalizeManager.GetMessage("splesson/dialog_recieve_reward_title").message;
        // An empty string, which is SetText's default, selects the localized default text.
        this.textInfo.text = this.mbrInfoText != string.Empty ? this.mbrInfoText : HpLocalizeManager.GetMessage("common/sent_these_persent").message;
        this.dialog.SetOnPopDownEnd(cbOnPopDownEnd);
        this.closeButton.OnClickUp(this.cbOnClickUpCloseButton);
        // All items are placed in a single group.
        this.scrollList.itemNumPerGroup     = this.mbrItemDataList.Count;
        this.scrollList.Create();
    }

    #region Callback
    /// <summary>
    /// 「閉じる」ボタンクリック時処理
    /// </summary>
    private void cbOnClickUpCloseButton()
    {
        this.dialog.CloseDialog();
    }

    /// <summary>
    /// ダイアログが消え終わったら呼ばれる
    /// </summary>
    private void cbOnPopDownEnd()
    {
        // 次回起動用にstaticを解放しておく
        HpDialogGetPresent.I                    = null;
        HpDialogGetPresent.s_titleText          = string.Empty;
        HpDialogGetPresent.s_infoText           = string.Empty;
        // A fresh list is assigned so the instance's list, shared with the old static, keeps its
        // items.
        HpDialogGetPresent.s_itemDataList       = new List<HpDialogGetPresentData>();
        HpDialogGetPresent.s_cbOnCloseDialog    = null;   

        // The callback comes from the instance copy, so it survives the static reset above.
        if (this.mbrCbOnCloseDialog != null)
        {
            this.mbrCbOnCloseDialog();
        }
    }

    /// <summary>
    /// ローディング開始時
    /// </summary>
    private void cbOnLoading()
    {
        // スプライトのプリロード開始
        for (int i = 0; i < this.mbrItemDataList.Count; i++)
        {   
            // Each iteration gets its own local so that every sprite callback updates its own item
            // rather than a shared loop variable.
            var tmpItemData = this.mbrItemDataList[i];
            HpItemThumbnail.LoadSprite(
                tmpItemData.itemId,
                tmpItemData.itemType,
                (sprite) => {
                    tmpItemData.itemSprite = sprite;
                    // Counts finished sprites in any order; with 3 items, the third callback to
                    // arrive ends loading.
                    this.mbrLoadEndCount++;
                    if (this.mbrLoadEndCount >= this.mbrItemDataList.Count)
                    {
                        HpLoadingManager.EndLoading();
                    }
                });

            // The name is set at once, while the sprite may arrive later.
            tmpItemData.itemName = HpDef.GetItemName(tmpItemData.itemId, tmpItemData.itemType);
        }
    }
    #endregion Callback

    #region Conversion
    /// <summary>
    /// アイテム情報を取得
    /// </summary>
    /// <param name="sIndex">取得したいアイテムのインデックス</param>
    public HpDialogGetPresentData GetItemData(int sIndex)
    {
        // An index outside 0..Count-1 gives null.
        if (0 <= sIndex && sIndex < this.mbrItemDataList.Count)
        {
            return this.mbrItemDataList[sIndex];
        }

        return null;
    }
    #endregion Conversion
}

/// <summary>
/// HpDialogGetPresent
/// アイテム情報データ
/// </summary>
public class HpDialogGetPresentData
{
    public int itemId;
    public string itemType = string.Empty;
    /// <summary>
    /// Stays null until HpItemThumbnail.LoadSprite's callback fills it during loading.
    /// </summary>
    public Sprite itemSprite;
    public int itemNum;
    /// <summary>
    /// Filled from HpDef.GetItemName during loading.
    /// </summary>
    public string itemName = string.Empty;

    /// <summary>
    /// Only the id, type and count are set here; the sprite and name are filled in later by
    /// cbOnLoading.
    /// </summary>
    public HpDialogGetPresentData(int sItemId, string pItemType, int sItemNum)
    {
        this.itemId = sItemId;
        this.itemType = pItemType;
        this.itemNum = sItemNum;
    }
}
