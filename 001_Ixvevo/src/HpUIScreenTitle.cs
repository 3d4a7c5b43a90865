/*
 * Builds a screen's title bar. Load instantiates the prefab under a parent and sets the title from
 * a localize code. When a back action is given, it is wired to both the on-screen button and the
 * current screen's back key. Load then applies the display type's visibility and moves the layout
 * group along x. The back button raises a top input barrier around its callback and lowers it
 * after a short delay.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static HpDef;

/// <summary>
/// スクリーンタイトルのUI view
/// </summary>    
public class HpUIScreenTitle : MonoBehaviour
{
    // プレハブのパス
    private const string c_PATH_PREFAB = "Prefab/HpUIScreenTitle";
    // ログプリフィックス
    private const string c_LOG_HEADER = "[HpUIScreenTitle] ";

    // レイアウトグループ初期化位置X
    private const float c_DEFAULT_LAYOUTGROUP_POS_X = 0;

    // 戻るボタンなしのレイアウトグループ位置X
    private const float c_NON_BACKBUTTON_LAYOUTGROUP_POS_X = -65;

    // 画面遷移までの待ち時間
    private const float c_WAIT_TIME_FOR_SWITCH_SCREEN = 0.2f;

    [SerializeField]
    private Text textTitle;

    [SerializeField]
    private HpButtonEX buttonBack;

    // スクリーンタイトルのレイアウトグループの親オブジェクト
    [Header("Layout Group Parent")]
    [SerializeField]
    private GameObject layoutGroupParent;
    [Header("Layout Group Position")]
    [SerializeField]
    private Vector3 posWhenButtonIsNot = Vector3.zero;

    void CheckInitObjects()
    {
    }

    /// <summary>
    /// タイトルセット
    /// </summary>
    public void SetTitle(string pCode)
    {
        HpLocalizeMessage _Message = HpLocalizeManager.GetMessage(pCode);
        // Falls back to showing the raw code when no localized message is found.
        textTitle.text = _Message != null ? _Message.message : pCode;
    }

    /// <summary>
    /// 戻るボタンコールバック
    /// </summary>
    public void SetBackButtonCallback(Action cbBack)
    {
        // The barrier goes up before cbBack runs and comes down 0.2 s later, so further taps are
        // blocked during the screen switch.
        buttonBack.OnClickUp(() => {
            // ボタンをブロッカーで覆う
            HpUIManager.EnableTopBarrier(true);

            cbBack();

            // ブロッカー無効化
            HpWait.WaitSeconds(c_WAIT_TIME_FOR_SWITCH_SCREEN, () => {
                HpUIManager.EnableTopBarrier(false);
            });
        });
    }

    /// <summary>
    /// 戻るボタンのActive変更
    /// </summary>
    /// <param>bIsActive falseで無効値/trueで有効値</param>
    public void SetBackButtonActive(bool bIsActive)
    {
        // Writes the whole local position (zero or posWhenButtonIsNot). SetLayoutGroupPos, by
        // contrast, changes only x.
        this.buttonBack.gameObject.SetActive(bIsActive);
        if (bIsActive) {
            this.layoutGroupParent.transform.localPosition = Vector3.zero;
        } else {
            this.layoutGroupParent.transform.localPosition = posWhenButtonIsNot;
        }
    }

    /// <summary>
    /// ヘルプボタンコールバック
    /// </summary>
    public void SetHelpButtonCallback(Action cbBack)
    {
    }

    /// <summary>
    /// 表示タイプをセット
    /// </summary>
    public void SetTitleType(HpDef.eSCREEN_TITLE_TYPE eType)
    {
        // Title visibility toggles the text's parent object, so anything under that parent hides
        // with the text. FULL and STANDARD give the same result here, and types not listed leave
        // visibility unchanged.
        var title  = this.textTitle.transform.parent.gameObject;
        var button = this.buttonBack.gameObject;

        switch(eType) {
        case HpDef.eSCREEN_TITLE_TYPE.FULL:
            // 全てのUIを表示
            title.SetActive(true);
            button.SetActive(true);
            break;

        case HpDef.eSCREEN_TITLE_TYPE.STANDARD:
            // タイトル＆戻るボタンを表示
            title.SetActive(true);
            button.SetActive(true);
            break;

        case HpDef.eSCREEN_TITLE_TYPE.TITLE_AND_HELP:
            // タイトル＆ヘルプボタンを表示
            title.SetActive(true);
            button.SetActive(false);
            break;

        case HpDef.eSCREEN_TITLE_TYPE.BACK_BUTTON_ONLY:
            // 戻るボタンのみ表示
            title.SetActive(false);
            button.SetActive(true);
            break;

        case HpDef.eSCREEN_TITLE_TYPE.TITLE_ONLY:
            // タイトルのみ表示
            title.SetActive(true);
            button.SetActive(false);
            break;

        }
    }

    /// <summary>
    /// スクリーンタイトルのレイアウトグループ位置調整
    /// </summary>
    /// <param name="eType">Type.</param>
    public void SetLayoutGroupPos(HpDef.eSCREEN_TITLE_TYPE eType)
    {
        // 座標代入
        Vector3 newPos = this.layoutGroupParent.transform.localPosition;

        switch(eType) {

        // Only x changes; y and z keep their current values. The two types without a back button
        // shift the group to -65, and every other type returns it to 0.
        case HpDef.eSCREEN_TITLE_TYPE.TITLE_AND_HELP:
        case HpDef.eSCREEN_TITLE_TYPE.TITLE_ONLY:
            // 戻るボタンがない時はX軸をずらす
            newPos.x = HpUIScreenTitle.c_NON_BACKBUTTON_LAYOUTGROUP_POS_X;
            break;

        default:
            // 初期化
            newPos.x = HpUIScreenTitle.c_DEFAULT_LAYOUTGROUP_POS_X;
            break;

        }

        // 座標反映
        this.layoutGroupParent.transform.localPosition = newPos;
    }

    /// <summary>
    /// 戻るボタンの駆動/停止 
    /// </summary>
    public void SetBackButtonEnabled(bool bIsActive)
    {
        // Disables only the component, so the button stays visible but stops reacting.
        this.buttonBack.enabled = bIsActive;
    }

    public static HpUIScreenTitle Load(Transform pParent, string pTitleLocalizeCode = "", System.Action cbBack = null, HpDef.eSCREEN_TITLE_TYPE eType = HpDef.eSCREEN_TITLE_TYPE.STANDARD)
    {
        var _PrefabDialog = (GameObject)Resources.Load(c_PATH_PREFAB);
        var _Dialog = GameObject.Instantiate(_PrefabDialog);

        // 親要素を割り当てる
        _Dialog.transform.SetParent(pParent, false);

        HpUIScreenTitle pUIDialog = _Dialog.GetComponent<HpUIScreenTitle>();

        // タイトルをセット
        pUIDialog.SetTitle(pTitleLocalizeCode);

        // 戻るボタンコールバックを設定
        if (cbBack != null) {

            // Binding the back key needs a current screen. Without one, only the on-screen button
            // gets the action.
            pUIDialog.SetBackButtonCallback(cbBack);
            // 戻る処理をキーにバインド
            if (HpUIManager.GetCurrentScreen() != null) {
                HpUIManager.GetCurrentScreen().OnBackKeyPressed(cbBack);
            }
        }

        // 表示タイプの調整
        pUIDialog.SetTitleType(eType);

        // スクリーンタイトルのレイアウトグループ位置調整
        pUIDialog.SetLayoutGroupPos(eType);

        return _Dialog.GetComponent<HpUIScreenTitle>();
    }
}
