/*
 * Pause menu variant with a title but no difficulty labels, where Retire calls OrRhythmView.Exit
 * at once instead of opening a confirm dialog. Close resumes and closes, and the full-screen and
 * hide buttons toggle the background and barrier colour as in HpDialogPauseLive. Escape always
 * goes to OnClose, even in the hidden view. No back-key handler is registered here.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

public class HpDialogPauseLiveMovieMode : MonoBehaviour
{
    //========================================================================
    public HpDialog selfDialog;

    public HpButtonEX btnRetire;

    public HpButtonEX btnClose;

    public HpButtonEX btnFullScreen;

    public HpButtonEX btnHideDialog;

    public GameObject backGround;

    public Text pSongTitleText;

    //--------------------------------
    // 前後のコンテキストで状態を伝える.
    static public string pSongTitleStr = null;


    /// <summary>
    /// ビュー座標変更用.
    /// </summary>
    private bool mbrUpdatedOnce;
    HpDialog mbrHpDialog;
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

        mbrButtonList.Add(btnRetire);
        btnRetire.OnClickUp(() =>
        {
            // Exits immediately, with no confirmation step.
            OrRhythmView.Exit();
        });

        mbrButtonList.Add(btnClose);
        btnClose.OnClickUp(OnClose);

        mbrButtonList.Add(btnFullScreen);
        mbrButtonList.Add(btnHideDialog);
        btnFullScreen.OnClickUp(OnToggleDialogShow);
        btnHideDialog.OnClickUp(OnToggleDialogShow);
        btnFullScreen.gameObject.SetActive(false);
    }

    //---------------------------------------------------------------------------
    // 共通コールバック.

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Unlike HpDialogPauseLive, Escape closes the dialog even while the background is
            // hidden.
            OnClose();
        }

        // for fullscreen mode.
        //----------------------------------------------------------------
        if (false == mbrUpdatedOnce)
        {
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

        // Reached only when no confirm instance exists at all.
        bool bActive = backGround.activeSelf;
        backGround.SetActive(!bActive);

        // The full-screen button is visible only while the background is hidden.
        btnFullScreen.gameObject.SetActive(bActive);

        // The barrier's original colour is captured once, before the first change.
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
            mbrHpDialog.GetDialogBarrier().color = bActive ? mbrDialogHideColor : mbrDialogBarrierColor;
        }
    }

    //========================================================================

    private void _ErrorCheck()
    {
    }
}
