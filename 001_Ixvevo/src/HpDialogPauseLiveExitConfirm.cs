/*
 * Confirmation dialog for leaving a live. Retire exits the rhythm view, while No and Escape only
 * close this dialog without resuming. Start picks a localized message by the model's live type.
 * Awake publishes the instance in the static I, which the pause dialogs check to ignore their own
 * buttons while this is open. The fields are protected so that subclasses reuse them.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

public class HpDialogPauseLiveExitConfirm : MonoBehaviour
{
    //========================================================================
    public HpDialog selfDialog;

    public HpButtonEX btnRetire;

    public HpButtonEX btnNo;

    public Text textMessage;


    /// <summary>
    /// ビュー座標変更用.
    /// </summary>
    protected bool mbrUpdatedOnce;

    protected List<HpButtonEX> mbrButtonList = new List<HpButtonEX>();


    public static HpDialogPauseLiveExitConfirm I = null;

    public void Awake()
    {
        I = this;
    }
    public void OnDestroy()
    {
        I = null;
    }

    // Use this for initialization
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
        // Only closes this dialog; Resume is not called, so play stays paused.
        btnNo.OnClickUp(OnClose);

        var orderModel = OmniRhythmManager.I.pTheModel;
        // The key is chosen by eLiveType. If GetMessage returns null, textMessage keeps its
        // existing text.
        if (OrDef.eLIVE_TYPE.SCENARIO == orderModel.eLiveType)
        {
            // ストーリーライブ.
            var hpMessage = HpLocalizeManager.GetMessage("ingame/retire_dialog/standard");
            if (hpMessage != null)
            {
                textMessage.text = hpMessage.message;
            }
        }
        else if (OrDef.eLIVE_TYPE.CYCLE_EVENT == orderModel.eLiveType)
        {
            var hpMessage = HpLocalizeManager.GetMessage("ingame/retire_dialog/cycle");
            if (hpMessage != null)
            {
                textMessage.text = hpMessage.message;
            }
        }
        else
        {
            // サイコーライブ、昂ぶり.
            var hpMessage = HpLocalizeManager.GetMessage("ingame/retire_dialog/saiko_live_and_event");
            if (hpMessage != null)
            {
                textMessage.text = hpMessage.message;
            }
        }
    }

    //---------------------------------------------------------------------------
    // 共通コールバック.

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

    /**
     * すべて閉じる
     */
    void OnClose()
    {
        selfDialog.CloseDialog();
    }

    //========================================================================

    protected void _ErrorCheck()
    {
    }
}
