/*
 * Pause menu shown during play. Start fills the song title and difficulty label from static fields
 * set before the dialog opens, then wires the buttons. Retire does not exit directly; it opens the
 * exit confirm dialog. Close resumes play and closes the menu. The full-screen and hide buttons
 * toggle the background and the barrier colour so the game view can be seen. Escape mirrors these
 * actions, and both Close and the toggle are blocked while HpDialogPauseLiveExitConfirm.I is in
 * use.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

public class HpDialogPauseLive : MonoBehaviour
{
    //========================================================================
    public HpDialog selfDialog;

    public HpButtonEX btnRetire;

    public HpButtonEX btnClose;

    public HpButtonEX btnFullScreen;

    public HpButtonEX btnHideDialog;

    public GameObject backGround;

    public Text pSongTitleText;

    public List<GameObject> pDifficultyLabelList;

    //--------------------------------
    // 前後のコンテキストで状態を伝える.
    static public string pSongTitleStr = null;
    /// <summary>
    /// Its integer value is used as an index into pDifficultyLabelList.
    /// </summary>
    public static OrDef.eDIFFICULTY eSongDifficulty;


    /// <summary>
    /// ビュー座標変更用.
    /// </summary>
    private bool mbrUpdatedOnce;
    /// <summary>
    /// Fetched lazily on the first toggle.
    /// </summary>
    HpDialog mbrHpDialog;
    /// <summary>
    /// Blue is only an initial value. It is replaced by the barrier's real colour the first time
    /// the HpDialog is found.
    /// </summary>
    Color mbrDialogBarrierColor = Color.blue;
    Color mbrDialogHideColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);


    List<HpButtonEX> mbrButtonList = new List<HpButtonEX>();

    public void Awake()
    {
    }

    public void OnDestroy()
    {
    }

    // Use this for initialization
    void Start()
    {
        _ErrorCheck();

        btnRetire.enabled = true;
        btnClose.enabled = true;

        pSongTitleText.text = pSongTitleStr;

        for (int i = 0; i < pDifficultyLabelList.Count; i++) {
            // Only the label whose index equals the difficulty's integer value is active. If the
            // value is out of range, every label is hidden.
            pDifficultyLabelList[i].SetActive(((int)eSongDifficulty == i));
        }

        mbrButtonList.Add(btnRetire);
        btnRetire.OnClickUp(() =>
        {
            // Opens the confirm dialog with a transparent colour instead of exiting.
            OrRhythmView.ReqDialog("Dialog/DialogPauseLiveExitConfirmNew", new Color(0.0f, 0.0f, 0.0f, 0.0f)); 
        });

        mbrButtonList.Add(btnClose);
        btnClose.OnClickUp(OnClose);

        mbrButtonList.Add(btnFullScreen);
        mbrButtonList.Add(btnHideDialog);
        btnFullScreen.OnClickUp(OnToggleDialogShow);
        btnHideDialog.OnClickUp(OnToggleDialogShow);
        btnFullScreen.gameObject.SetActive(false);

        // Registers a back-key handler that does nothing; Escape is handled in Update.
        selfDialog.OnBackKeyPressed(() => { return; });

    }

    //---------------------------------------------------------------------------
    // 共通コールバック.

    void Update()
    {
        // With the background visible, Escape acts as Close. In the hidden view, it restores the
        // dialog instead.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (backGround.activeSelf) {
                OnClose();
            } else {
                OnToggleDialogShow();
            }
        }

        // for fullscreen mode.
        //----------------------------------------------------------------
        if (false == mbrUpdatedOnce) {
            // The canvas override runs once, on the first Update, for every button collected in
            // Start.
            mbrUpdatedOnce = true;

            // 外部で保持し続けることは可能だが、ここで取るのが最も安全.
            Canvas pCvs = OrRhythmView.GetCanvas();

            mbrButtonList.ForEach((e) => { e.OverrideCanvasBruteForce(pCvs); });
        }
    }

    /**
     * 閉じるを押した.
     */
    void OnClose()
    {
        // Ignored while the confirm dialog is active, so a click on this menu behind it does not
        // resume play.
        if (null != HpDialogPauseLiveExitConfirm.I
            && HpDialogPauseLiveExitConfirm.I.selfDialog.gameObject.activeSelf)
        {
            // 影のように表示されている既存のメニューが押されたので無視.
            return;
        }

        OrRhythmView.Resume();
        selfDialog.CloseDialog();
    }
    /**
     * フルスクリーンの表示を切り替える.
     */
    void OnToggleDialogShow()
    {
        // イグジットを開いて操作している.
        if (null != HpDialogPauseLiveExitConfirm.I)
        {
            return;
        }

        // Reached only when no confirm instance exists at all. Unlike OnClose, an inactive confirm
        // object also blocks toggling.
        bool bActive = backGround.activeSelf;
        backGround.SetActive(!bActive);

        // The full-screen button appears only while the background is hidden, giving a way back.
        btnFullScreen.gameObject.SetActive(bActive);

        // The original barrier colour is captured before it is first changed, so it can be
        // restored later.
        if (null == mbrHpDialog)
        {
            mbrHpDialog = GetComponent<HpDialog>();
            if (null != mbrHpDialog)
            {
                this.mbrDialogBarrierColor = this.mbrHpDialog.GetDialogBarrier().color;
            }
        }

        if (null != mbrHpDialog)
        {
            // bActive means the dialog was visible and is now hidden, so the barrier becomes
            // transparent. Otherwise the captured colour returns.
            mbrHpDialog.GetDialogBarrier().color = bActive ? mbrDialogHideColor : mbrDialogBarrierColor;
        }
    }

    //========================================================================

    private void _ErrorCheck()
    {
    }
}
