/////////////////////////////////////////////////////////////////////////////////////
/// ファイル： HpDialogConfirmLimitBreakList
/// 作成日：2016.09.08
/// 
/// 説明：限界突破一覧ダイアログ
/////////////////////////////////////////////////////////////////////////////////////
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Shows a card's name, its limit-break count against the maximum, and one scroll row per possible
/// count; limitBreakNumTextFormat needs {0} for the current count and {1} for the maximum.
/// </summary>
public class HpDialogConfirmLimitBreakList : MonoBehaviour {

    /// <summary>
    /// アイドル名などカード名のテキスト
    /// </summary>
    public Text idolNameText;
    /// <summary>
    /// 現在の限界突破回数テキスト
    /// </summary>
    public Text limitBreakNumText;
    /// <summary>
    /// 閉じるボタン
    /// </summary>
    public HpButtonEX closeButton;
    /// <summary>
    /// 自分のダイアログ
    /// </summary>
    public HpDialog thisDialogComponent;
    /// <summary>
    /// 限界突破回数表示用テキストの書式
    /// </summary>
    [Header("Text Format")]
    public string limitBreakNumTextFormat = string.Empty;

    /// <summary>
    /// 限界突破一覧スクロールリスト
    /// </summary>
    public HpScrollList limitBreakScrollList;
    
    /// <summary>
    /// ユーザーカード
    /// </summary>
    private static HpUserCard s_UserCard = null;

    /// <summary>
    /// 起動時
    /// </summary>
    public void Awake()
    {
        // s_UserCard must be set through SetUserCard before the dialog is created; when it has no
        // limit-break logs yet, the card detail is requested as the loading step.
        if (s_UserCard.limitBreakingLogs.Count <= 0)
        {
            HpLoadingManager.SetLoadingProcessOnAwake(CbRequestCardDetail);
        }
    }

	// Use this for initialization
	void Start () {

        ErrorCheckObject();

        // クローズボタンのイベント登録
        closeButton.OnClickUp(thisDialogComponent.CloseDialog);

        // ダイアログのUI更新
        UpdateDialogUi();
	}

    /// <summary>
    /// ダイアログで参照するユーザーカードをセットする
    /// </summary>
    /// <param name="pUserCard"></param>
    public static void SetUserCard(HpUserCard pUserCard)
    {
        // Static so the card can be passed in before the dialog exists; Awake, the loading step
        // and UpdateDialogUi all read it.
        s_UserCard = pUserCard;
    }

    /// <summary>
    /// 規定の動作をするために事前に用意された設定が出来ているかを確認する
    /// </summary>
    private void ErrorCheckObject()
    {

    }

    /// <summary>
    /// ダイアログ内のUIを更新する
    /// </summary>
    private void UpdateDialogUi()
    {
        // カードマスタデータを取得
        HpMasterCard pMasterCard = HpDef.GetMasterCardByCardID(s_UserCard.cardId);

        // カードが持つ変更情報に基づいてカード名を変更する
        idolNameText.text = pMasterCard.GetFormattedOneLinedName(s_UserCard.isChanged);

        // 画面には●回/●回と表示するので、雛形がフォーマット指定子を2つ もつテキストを引っ張ってくる
        limitBreakNumText.text = string.Format(
                                            limitBreakNumTextFormat,
                                            s_UserCard.limitBreakingsCount,      // 当てはめるのは、使用回数
                                            pMasterCard.limitBreakingsMaxCount); // 上限回数を当てはめる

        // スクロールリストで生成するリスト数（限界突破上限限界値+1）
        int count = pMasterCard.limitBreakingsMaxCount + 1;
        // One row per count from 0 to the maximum, e.g. a maximum of 4 gives 5 rows with indices 0
        // to 4.
        limitBreakScrollList.itemNumPerGroup = count;
        limitBreakScrollList.Create(0);

        // The loop below reads count items, so the list must hold at least that many after
        // Create(0).
        List<HpScrollItem> pItems = limitBreakScrollList.GetScrollItems();

        // Each row's item component is updated with the same user card and its own index i.
        for (int i = 0; i < count; i++)
        {
            // アイテムを取得
            HpDialogConfirmLimitBreakListItem limitBreakListItem = pItems[i].GetComponent<HpDialogConfirmLimitBreakListItem>();
            // アイテム情報を更新する
            limitBreakListItem.UpdatItemUi(s_UserCard, i);
        }
    }

    private void CbRequestCardDetail()
    {
        s_UserCard.RequestCardDetail(() =>
        {
            // Progress is set to full and loading ends only after the card detail has been
            // fetched.
            HpLoadingManager.SetProgress(1f, 1f);
            HpLoadingManager.EndLoading();
        });
    }
}
