/*
 * Shows the detail of one beginner mission cell, with its description, scrolling hint, reward icon
 * and an optional move button. The cell is looked up from master data by the static
 * s_MissionCellId, which must be set before Start. The move button appears only when the cell has
 * a link, and pressing it builds a banner link that acts only for screen transitions. A transition
 * to the produce selection screen first checks whether a produce is in progress. If one is, the
 * user is asked to cancel it, and the transition happens only after the deletion completes.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hpダイアログ初心者ミッション詳細
/// </summary>
public class HpDialogBeginnerMissionDetail : MonoBehaviour {

    #region Member
        [SerializeField]
        private Text detailText;        // 説明文
    [SerializeField]
        private Text hintText;          // ヒント
    [SerializeField]
        private Text moveButtonText;    // 移動ボタンテキスト
    [SerializeField]
        private HpButtonEX moveButton;  // 移動ボタン
    [SerializeField]
        private HpButtonEX closeButton; // 閉じるボタン
    [SerializeField]
        private HpDialog thisDialog;    // 自信のダイアログ
    [SerializeField]
        private HpBeginnerMissionRewardIcon rewardIcon;  // 初心者ミッション報酬アイコン

    [SerializeField]
        private HpTicker hintTextTicker; //ヒントの文字がはみ出たとき用
        
        // 初心者ミッションセルを保持
        private HpMasterBeginnerMissionCells mbrBeginnerMissionCell;

        // 各セルのヒント文字列の文字数
        private const int c_MAX_HINT_TEXT_LENGTH = 34;
        /// <summary>
        /// Delay in seconds before the hint ticker starts scrolling.
        /// </summary>
        private const float c_TICKER_START_DELAY = 2.0f;

    #endregion

    /// <summary>
    /// Public static so it can be set before the dialog is created, directly or through
    /// SetMissionCellId.
    /// </summary>
    public static int s_MissionCellId = 0;

    private void Start()
    {
        // The cell id is used as the key into the beginner mission master data.
        mbrBeginnerMissionCell = HpMasterManager.GetMasterData<HpMasterBeginnerMissionCells>()[s_MissionCellId];

        // 各テキストの設定を行う
        detailText.text = mbrBeginnerMissionCell.description;
        hintText.text = mbrBeginnerMissionCell.hint;
        HpWait.WaitSeconds(c_TICKER_START_DELAY, () => {
            // The dialog may close during the two-second wait, so the ticker starts only if this
            // object still exists.
            if (this != null)
                hintTextTicker.SetTickerMode(HpTicker.eTickerMode.Auto, false);
        });
        closeButton.OnClickUp(thisDialog.CloseDialog);

        // 移動ボタンのリンクタイプがNONEの場合は非表示
        bool isEmptyLink = string.IsNullOrEmpty(mbrBeginnerMissionCell.linkTo);

        // リンク先が空の場合は移動ボタン非表示にする
        moveButton.gameObject.SetActive(!isEmptyLink);

        // リンク先のlinktoがNONE以外の場合は
        // 移動するボタンのテキスト設定
        // onclickUP設定
        if (!isEmptyLink)
        {
            // ボタンテキストをセットする
            // ボタンの形式は[自身のカテゴリ]へ行く
            // カテゴリ情報の文字のローカライズされたものを移動ボタンのテキストにする
            string message = HpLocalizeManager.GetMessage("common/go_to").message;
            // The localized template receives the mission category as argument {0}.
            moveButtonText.text = string.Format(message, mbrBeginnerMissionCell.category);
            // 移動ボタンの挙動
            moveButton.OnClickUp(CbMoveScreen);
        }

        // 報酬アイコンを生成
        rewardIcon.SetRewardIcon(mbrBeginnerMissionCell.rewardSetId);
        // 報酬アイテムリストを取得
        rewardIcon.SetRewardItemList(mbrBeginnerMissionCell.rewardSetId);
    }

    public static void SetMissionCellId(int id)
    {
        s_MissionCellId = id;
    }

    #region public method
    /// <summary>
    /// スクリーンを移動する。
    /// </summary>
    private void CbMoveScreen()
    {
        // リンク先のLINKTOが画面遷移系の場合は画面遷移をする
        var link = HpBannerLinkFactory.Create(mbrBeginnerMissionCell.linkTo);
        // リンク先がSCREENへの遷移かつPRODUCE_SELECTに繋がる部分は処理を分ける
        if (link.callbackType == HpBannerLinkBase.eCALLBACK_TYPE.REQ_SCREEN)
        {
            // Only screen links do anything and other callback types are ignored. A produce-select
            // link with a transition callback takes the checked path below; any other screen link
            // transitions at once.
            if (link.screenPath == HpDef.eSCREENPATHTYPE.PRODUCE_SELECT && link.transitionCallback != null)
            {
                // HpBannerLinkBase.callbackを直接読んでしまっていたため、
                // プロデュース中断ダイアログを閉じた後に指定バナーリンクに再度遷移してしまう不具合を修正
                HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
                // The loading dialog covers the in-progress check and is hidden when the result
                // arrives, before either branch runs.
                HpScreenWorkGroup.CheckIsInProgress((inProgress, questInfo) =>
                {
                    HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
                    // プロデュースが進行中の場合
                    if (inProgress)
                    {
                        // The transition is passed as the cancel callback, so it happens only
                        // after the produce has been deleted.
                        ShowCancelProduceDialog(questInfo, () => {
                            link.MakeTransition();
                        });
                    }
                    else
                    {
                        link.MakeTransition();
                    }
                });
            }
            else
            {
                // リンク先のlinktoが画面遷移の場合は、指定の画面へ遷移する
                link.MakeTransition();
            }
        }
    }

    private void ShowCancelProduceDialog(HpWorkPartQuestInfo pQuestInfo, Action onCanceled)
    {
        // 中断の状態があるので、中断ダイアログを別途呼び出す
        HpDef.eQUEST_TYPE workType = pQuestInfo.GetQuestType();
        // プロデュース中断確認画面表示
        HpWorkPartCancelPack cancelPack = workType.GetWorkCancelPack(HpDef.eCANCEL_WORK_SCENE.MISSION);

        // The message code comes from the cancel pack for the mission scene and quest type; for
        // events the event title fills the template's placeholder.
        string message = HpLocalizeManager.GetMessage(cancelPack.pMessageCode).message;
        // イベントの場合はタイトルを埋め込む
        if (workType.IsEvent())
        {
            message = string.Format(message, pQuestInfo.FindResponseEvent().title);
        }

        // The texts and the yes button are staged through static setters, and only then is the
        // dialog type from the cancel pack requested.
        HpDialogMessageWindow.SetTexts(string.Empty, message);
        HpDialogCommonWindowBase.AddButton(true, "common/button_yes", () =>
        {
            HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
            // On yes the produce is deleted; only in the delete callback does the window close,
            // the transition run and the loading hide.
            HpScreenWorkGroup.Delete(() =>
            {
                HpDialogCommonWindowBase.Close();
                onCanceled();
                HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
            });
        });
        HpUIManager.ReqDialog(cancelPack.eDialog, null, true);
    }

    #endregion
    #region private method

    private void ErrorCheck()
    {
    }

    #endregion
}
