/*
 * A debug settings dialog that loads a HpDebugConfig, mirrors its fields onto toggle buttons and a
 * delay label, and edits it in memory as buttons are pressed. Each handler changes one config
 * field and then calls the matching Update method, so the UI is redrawn only from config. The note
 * delay moves one delayMinimumUnit step per press, keeps moving every FixedUpdate while the button
 * is held, and is always clamped to the min/max range. OK writes the config back with SaveConfig,
 * while Cancel closes without calling it.
 */
using static OlDef;
using static OrDef;
using UnityEngine;
using UnityEngine.UI;

public class HpDialogDebugMenu : MonoBehaviour
{
    // ***
    // Parameters
    // ***
    [Header("Parameters")]
    public int delayRangeMin = -2000;

    /// <summary>
    /// delayRangeMin and this are inclusive clamp bounds for config.delay, and Start prints both
    /// into txtDelayRange.
    /// </summary>
    public int delayRangeMax = 2000;

    /// <summary>
    /// Step added or subtracted per press, and per FixedUpdate while held; with 10, a press at 1995
    /// gives 2005, which is clamped to 2000.
    /// </summary>
    public int delayMinimumUnit = 10;

    // ***
    // UI
    // ***

    public HpDialog thisDialog;
    public HpButtonEX btnOK;
    public HpButtonEX btnCancel;
    public HpButtonEX btnTrim;
    public HpButtonEX btnAutoPlay;
    public HpButtonEX btnEnable3D;
    public HpButtonEX btnIncDelay;
    public HpButtonEX btnDecDelay;

    public HpButtonEX[] btnsSpecMode;
    public HpButtonEX[] btnRhythmFlag;
    public HpButtonEX[] btnsNoteMode;

    public Text txtDelay;
    public Text txtDelayRange;

    public HpDebugConfig config;

    // イベント用変数
    private bool mbrIsHold = false;
    /// <summary>
    /// Signed step applied every FixedUpdate while nonzero; OnDelayHold sets it once per press
    /// thanks to mbrIsHold, and it returns to 0 once the left mouse button is no longer down.
    /// </summary>
    private int mbrAddingDelay = 0;


    public void Start()
    {
        // The config must be loaded before the Update calls below, which all read it.
        config = HpDebugConfig.LoadConfig();

        UpdateAutoPlay();
        UpdateEnable3D();
        UpdateSpecMode();
        UpdateRhythmFlags();
        UpdateNoteMode();
        UpdateNoteDelay();

        // The label's own text is the format template, with {0} and {1} receiving the bounds, so
        // this works once per label: after formatting, no placeholders are left for a second call.
        txtDelayRange.text = string.Format(txtDelayRange.text, delayRangeMin, delayRangeMax);

        btnOK.OnClickUp(() => OnOK());
        btnCancel.OnClickUp(() => OnCancel());
        btnTrim.OnClickUp(() => OnTrim());
        btnAutoPlay.OnClickUp(() => OnAutoPlayClicked());
        btnEnable3D.OnClickUp(() => OnEnable3DClicked());

        // Increment and decrement react on press rather than release, so one step lands at once;
        // the hold callbacks then start the continuous change.
        btnIncDelay.OnClickDown(() => OnDelayClickDown(true));
        btnDecDelay.OnClickDown(() => OnDelayClickDown(false));
        btnIncDelay.OnHold(1, () => OnDelayHold(true));
        btnDecDelay.OnHold(1, () => OnDelayHold(false));

        for (int i = 0; i < btnsSpecMode.Length; i++)
        {
            // A fresh copy per iteration, because a lambda capturing the for-loop variable i would
            // see its final value, Length, on every click.
            int sIndexTmp = i;
            btnsSpecMode[sIndexTmp].OnClickUp(() => OnSpecButtonClickUp(sIndexTmp));
        }

        for (int i = 0; i < btnRhythmFlag.Length; i++)
        {
            int sIndexTmp = i;
            btnRhythmFlag[sIndexTmp].OnClickUp(() => OnRhythmFlagButtonClickUp(sIndexTmp));
        }

        for (int i = 0; i < btnsNoteMode.Length; i++)
        {
            int sIndexTmp = i;
            btnsNoteMode[sIndexTmp].OnClickUp(() => OnNoteButtonClickUp(sIndexTmp));
        }
    }

    public void FixedUpdate()
    {
        // Auto-repeat: each physics step while the left mouse button stays down adds
        // mbrAddingDelay, and releasing zeroes the step. At +10 per step from 0, the value reaches
        // the 2000 cap after 200 steps.
        if (mbrAddingDelay != 0)
        {
            if (Input.GetMouseButton(0))
            {
                config.delay = Mathf.Clamp(config.delay + mbrAddingDelay, delayRangeMin, delayRangeMax);
                UpdateNoteDelay();
            }
            else
            {
                mbrAddingDelay = 0;
            }
        }
    }

    private void OnOK()
    {
        HpDebugConfig.SaveConfig(config);

        thisDialog.CloseDialog();
    }

    private void OnCancel()
    {
        thisDialog.CloseDialog();
    }

    private void OnTrim()
    {
        // リズムトリム
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.RHYTHM_TRIM, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    private void OnAutoPlayClicked()
    {
        config.autoPlay = !config.autoPlay;
        UpdateAutoPlay();
    }

    private void OnEnable3DClicked()
    {
        config.enable3D = !config.enable3D;
        UpdateEnable3D();
    }

    private void OnDelayClickDown(bool plus)
    {
        int val = plus ? delayMinimumUnit : -delayMinimumUnit;
        config.delay = Mathf.Clamp(config.delay + val, delayRangeMin, delayRangeMax);
        UpdateNoteDelay();
        // Re-arms OnDelayHold for the hold that may follow this press.
        mbrIsHold = false;
    }

    private void OnDelayHold(bool plus)
    {
        // 一回だけ実行（連打で動作するのを防ぐ）
        if (mbrIsHold)
        {
            return;
        }
        mbrIsHold = true;

        // Only the step is set here; FixedUpdate applies it.
        mbrAddingDelay = plus ? delayMinimumUnit : -delayMinimumUnit;
    }

    private void OnDelayClickUp()
    {
        mbrAddingDelay = 0;
    }

    private void OnSpecButtonClickUp(int sIndex)
    {
        // The button index is cast straight to eSPEC_MODE, so btnsSpecMode must be ordered by the
        // enum's values; the same holds for btnsNoteMode below.
        config.specMode = (eSPEC_MODE)sIndex;
        UpdateSpecMode();
    }

    private void OnRhythmFlagButtonClickUp(int sIndex)
    {
        // The index is cast to the flag enum; an index matching none of the three cases changes
        // nothing but still redraws.
        switch ((eRHYTHM_ON_OFF_FLAG)sIndex)
        {
            case eRHYTHM_ON_OFF_FLAG.EFFECT:
                config.rhythmEffectFlg = !config.rhythmEffectFlg;
                break;
            case eRHYTHM_ON_OFF_FLAG.SE:
                config.rhythmSeFlg = !config.rhythmSeFlg;
                break;
            case eRHYTHM_ON_OFF_FLAG.VOICE:
                config.rhythmVoiceFlg = !config.rhythmVoiceFlg;
                break;
        }
        UpdateRhythmFlags();
    }

    private void OnNoteButtonClickUp(int sIndex)
    {
        config.noteMode = (eNOTE_VISUAL_TYPE)sIndex;
        UpdateNoteMode();
    }

    private void UpdateAutoPlay()
    {
        btnAutoPlay.SwitchToggle(config.autoPlay);
    }

    private void UpdateEnable3D()
    {
        // The 3D button shows its state by activating objectA rather than through SwitchToggle.
        btnEnable3D.objectA.SetActive(config.enable3D);
    }

    private void UpdateNoteDelay()
    {
        // Custom format with positive, negative and zero sections: 30 shows "+30", -30 shows "-30"
        // and 0 shows "0".
        txtDelay.text = config.delay.ToString("+#;-#;0");
    }

    private void UpdateSpecMode()
    {
        for (int i = 0; i < btnsSpecMode.Length; i++)
        {
            // Only the button whose index equals the mode's integer value is switched on.
            btnsSpecMode[i].SwitchToggle((int)config.specMode == i);
        }
    }

    private void UpdateRhythmFlags()
    {
        // Reads fixed slots 0, 1 and 2 as effect, SE and voice, so btnRhythmFlag needs at least
        // three entries in that order.
        btnRhythmFlag[0].SwitchToggle(config.rhythmEffectFlg);
        btnRhythmFlag[1].SwitchToggle(config.rhythmSeFlg);
        btnRhythmFlag[2].SwitchToggle(config.rhythmVoiceFlg);
    }

    private void UpdateNoteMode()
    {
        for (int i = 0; i < btnsNoteMode.Length; i++)
        {
            btnsNoteMode[i].SwitchToggle((int)config.noteMode == i);
        }
    }
}
