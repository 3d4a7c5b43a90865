/*
 * Exit confirm variant that skips the live-type message lookup. Its own OnClose calls
 * OrRhythmView.Resume before closing, so No and Escape resume play. Retire still exits at once,
 * and Awake from the base still sets HpDialogPauseLiveExitConfirm.I.
 */
using UnityEngine;

using UnityEngine.UI;

public class HpDialogPauseLiveTrimExitConfirm : HpDialogPauseLiveExitConfirm
{
    void Start()
    {
        _ErrorCheck();

        btnRetire.enabled = true;
        btnNo.enabled = true;


        mbrButtonList.Add(btnRetire);
        btnRetire.OnClickUp(() =>
        {
            OrRhythmView.Exit();
        });


        mbrButtonList.Add(btnNo);
        btnNo.OnClickUp(OnClose);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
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

    /// <summary>
    /// Hides the base OnClose; unlike the base, this resumes play before closing.
    /// </summary>
    void OnClose()
    {
        OrRhythmView.Resume();
        selfDialog.CloseDialog();
    }
}
