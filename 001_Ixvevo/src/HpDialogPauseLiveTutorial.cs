/*
 * Pause menu built on the exit confirm class. It shows the title and difficulty label like
 * HpDialogPauseLive, but Retire calls OrRhythmView.Exit at once and No resumes and closes. Because
 * it inherits Awake, HpDialogPauseLiveExitConfirm.I points at this dialog while it exists. Its own
 * toggle has no check on that instance. The full-screen and hide buttons flip the background and
 * barrier colour, and btnFullScreen's visibility is never changed here.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

public class HpDialogPauseLiveTutorial : HpDialogPauseLiveExitConfirm
{
    //========================================================================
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
    /// Fetched lazily on the first toggle, and its barrier colour is captured at that time.
    /// </summary>
    HpDialog mbrHpDialog;
    Color mbrDialogBarrierColor = Color.blue;
    Color mbrDialogHideColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);


    void Start()
    {
        _ErrorCheck();

        pSongTitleText.text = pSongTitleStr;

        for (int i = 0; i < pDifficultyLabelList.Count; i++) {
            // Only the label at the difficulty's index is active; an out-of-range value hides
            // every label.
            pDifficultyLabelList[i].SetActive(((int)eSongDifficulty == i));
        }

        btnRetire.enabled = true;
        btnNo.enabled = true;
        btnFullScreen.enabled = true;
        btnHideDialog.enabled = true;

        mbrButtonList.Add(btnRetire);
        btnRetire.OnClickUp(() =>
        {
            OrRhythmView.Exit();
        });


        mbrButtonList.Add(btnNo);
        btnNo.OnClickUp(OnClose);

        mbrButtonList.Add(btnFullScreen);
        mbrButtonList.Add(btnHideDialog);
        btnFullScreen.OnClickUp(OnToggleDialogShow);
        btnHideDialog.OnClickUp(OnToggleDialogShow);

        // Registers a back-key handler that does nothing; Escape is handled in Update.
        selfDialog.OnBackKeyPressed(() => { return; });
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Visible background: Escape closes and resumes. Hidden: Escape restores the dialog.
            if (backGround.activeSelf) {
                OnClose();
            } else {
                OnToggleDialogShow();
            }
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
     * フルスクリーンの表示を切り替える.
     */
    void OnToggleDialogShow()
    {
        bool bActive = backGround.activeSelf;
        backGround.SetActive(!bActive);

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
            // When the dialog was visible (now hidden), the barrier becomes transparent. Otherwise
            // the captured colour returns.
            mbrHpDialog.GetDialogBarrier().color = bActive ? mbrDialogHideColor : mbrDialogBarrierColor;
        }
    }

    /**
     * 閉じるを押した.
     */
    void OnClose()
    {
        // Hides the base OnClose and resumes play before closing.
        OrRhythmView.Resume();
        selfDialog.CloseDialog();
    }
}
