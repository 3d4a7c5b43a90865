/*
 * Runs a story playback screen from loading to exit. Awake registers OnLoading as the loading
 * process, a state machine that checks whether the drama is new, fetches drama asset info and
 * loads the main asset bundle. LoadAllAssets turns the bundle's dependencies into ExternalData
 * entries and audio paths, and sets mbrMainScript, which StartCharageki hands to CharagekiManager
 * along with the UI setup and audio callbacks. Pressing a button pauses the VM, and releasing or
 * leaving it resumes or opens a dialog; open dialogs are kept in mbrDialogs so the back key can
 * close them newest first. BGM requests are queued and handled one at a time in Update, while
 * other sounds play at once. On finish, EndCharageki works out the selection result, unloads
 * assets and either runs a caller-supplied action or reports the end to the server. Callers pass
 * inputs and read results through static fields that outlive each screen instance.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using BestHTTP;
using Daybreak.AssetBundleSystem;
using Ixvevo;

/// <summary>
/// チャラゲーシーン.
/// </summary>
public class HpScreenCharageki : MonoBehaviour
{
    /// <summary>
    /// Seconds between automatic taps, passed to CharagekiManager each time auto play is switched
    /// on or off from the UI; the start call uses the static paramAutoTapTime instead.
    /// </summary>
    public float autoTapInterval = 2.5f;

    // 選択肢判別用変数
    public const string
        c_SELECTION_VAR_KEY = "_SELECTION";
    /// <summary>
    /// Written to the selection variable before playback starts. SetOutputParameter subtracts one
    /// from the stored value, so this default becomes -2 and never counts as a choice.
    /// </summary>
    public const int
        c_SELECTION_VAR_DEFAULT_VALUE = -1;

    // ダイアログパス
    public const string
        c_SKIP_DIALOG_PREFAB_PATH = "Dialog/DialogCharagekiConfirmSkip",
        c_BACKLOG_DIALOG_PREFAB_PATH = "Dialog/DialogCharagekiBackLog",
        c_ERORR_DIALOG_PREFAB_PATH = "Dialog/DialogCharagekiError",
        c_QUIT_DIALOG_PREFAB_PATH = "Dialog/DialogCharagekiQuitGame"
        ;

    /// <summary>
    /// The dependency holder inside the main bundle is looked up by the "dependencies" name. Each
    /// .acb dependency path is prefixed with c_AUDIO_ASSET_PATH, and paths under c_VOICE_ASSET_PATH
    /// are skipped when the input says there is no voice.
    /// </summary>
    public const string
        c_ASSET_DEPENDENCIES_NAME = "dependencies",
        c_AUDIO_ASSET_PATH = "Audio/Charageki/",
        c_VOICE_ASSET_PATH = c_AUDIO_ASSET_PATH + "common1/voice/";

    public HpScreen screen;

    /// <summary>
    /// ProcessGUI moves this onto the second canvas and hides it, and Update reactivates it on any
    /// frame where the UI is not hidden by the user.
    /// </summary>
    public GameObject rootUI;

    public Image imgFadeEffect;

    /// <summary>
    /// Its active state is the screen's record of whether auto play is on; SetCharagekiAutoPlay and
    /// the show-UI handler both read it.
    /// </summary>
    public GameObject autoPlayUI;

    public HpButtonEX btnExpansionUI;

    public Image imgExpansionUI;

    /// <summary>
    /// Animation players used when the skip button is shown; ToggleButtonList picks
    /// animPlayersWithoutSkip instead when the input disables skipping.
    /// </summary>
    public HpScreenCharagekiUIAnimPlayers animPlayers;

    public HpScreenCharagekiUIAnimPlayers animPlayersWithoutSkip;

    public enum eCHARAGEKITYPE
    {
        SPECIFIC_CHARA,
        DRAMA_ID,
    }

    /// <summary>
    /// Steps of OnLoading, which runs once per loading tick. API_WAIT and DOWNLOAD_WAIT only idle
    /// until a callback moves the state on, and TERMINATED idles for good.
    /// </summary>
    public enum eLOADSTATE
    {
        CHECK_IS_NEW,
        REQUEST_ASSET_INFORMATION,
        API_WAIT,
        REQUEST_NEXT_SCREEN,
        DOWNLOAD_ASSETBUNDLE,
        DOWNLOAD_WAIT,
        LOAD_ASSETBUNDLE,
        LOAD_AUDIO,
        END,
        ERROR,
        TERMINATED,
    }

    public Sprite spriteBtnOn;

    public Sprite spriteBtnOff;

    public HpButtonEX btnHideUI;

    public HpButtonEX btnShowUI;

    public HpButtonEX btnSkip;

    public HpButtonEX btnLog;

    public HpButtonEX btnAuto;

    public HpButtonEX btnStopAutoPlay;

    public Image imgAutoBtn;
    public Image imgAutoIcon;
    public Text textAutoBtn;
    public HpTextLocalization localizerAutoBtn;

    public Sprite spriteAutoOn;

    public Sprite spriteAutoOff;

    /// <summary>
    /// Names of direct children of the second canvas that stay active when the user hides the UI.
    /// </summary>
    public List<string> objNamesAlwaysDisplaing;

    /// <summary>
    /// Deactivated in ProcessGUI while a tutorial is running; nothing in this class turns them back
    /// on.
    /// </summary>
    public List<GameObject> objInvisibleInTuotrial;

    /* properties */

    private eLOADSTATE mbrLoadState;

    /// チャラ劇スキップ許可フラグ
    private bool mbrSkipCharageki;

    /// 右下ボタン展開中フラグ
    private bool mbrIsUIExpansion;

    /// UI非表示中フラグ
    private bool mbrIsUIHidden;
    /// <summary>
    /// True from a button press (PauseCharagekiByUI) until ResumeCharageki. Each OnClickUp handler
    /// acts only while it is true, so a press whose pointer left the button, which resumes and
    /// clears it, does nothing on release.
    /// </summary>
    private bool mbrIsClickingUI;

    /// BGMのリクエスト
    private Queue<HpScreenCharagekiBGMRequest> mbrBGMRequetQueue = new Queue<HpScreenCharagekiBGMRequest>();

    /// <summary>
    /// Sprites for the expansion button when the list is collapsed and expanded; ToggleButtonList
    /// switches between them.
    /// </summary>
    [SerializeField]
    Sprite nonClickButtonSprite;

    [SerializeField]
    Sprite clickedButtonSprite;

    // チャラゲーのリソース情報
    private Dictionary<string, HpCharagekiResourceInfo> mbrResourceInfos = new Dictionary<string, HpCharagekiResourceInfo>();

    // チャラゲーで使用する外部情報
    private List<ExternalData> mbrExternalData = new List<ExternalData>();

    /// <summary>
    /// Main scenario script taken from the bundle in LoadAllAssets; StartCharageki passes its bytes
    /// to the VM.
    /// </summary>
    private TextAsset mbrMainScript;

    /// <summary>
    /// Handle of the main bundle, kept so DestroyCharagekiAsset can unload it and its dependencies;
    /// null once unloaded.
    /// </summary>
    private AssetHandle mbrMainHandle;

    /// <summary>
    /// ACB audio loaded by directory in LoadAllAssets; playback, length lookup and the backlog all
    /// look up cues through GetAcbData.
    /// </summary>
    private HpCharagekiAudio mbrAudioData = new HpCharagekiAudio();

    // ダイアログリスト
    private List<HpScreenCharagekiDialogBase> mbrDialogs = new List<HpScreenCharagekiDialogBase>();

    /* 公開関数 */

    public void Awake()
    {
        // Clears any result left from an earlier play so that only this run's result is reported,
        // then makes OnLoading the loading routine.
        s_OutputParam.Reset();
        HpLoadingManager.SetLoadingProcessOnAwake(OnLoading, false);
    }

    public void OnDestroy()
    {
        // Input and skip flag are static, so they are reset here to keep a later play from
        // inheriting this one's settings.
        s_InputParam.Reset();
        mbrIsCharagekiSkipped = false;
    }

    public void Start()
    {
        // mbrSkipCharageki is only read here; when it is set, playback is bypassed and the end
        // flow starts at once.
        if (mbrSkipCharageki)
        {
            ExitScreenCharageki();
        }
        else
        {
            StartCharageki();
        }
        // From here on, error, exception and assert logs are sent to the VM as errors;
        // RestoreErrorHandler in EndCharageki undoes this.
        OverrideErrorHandler();
    }

    public void Update()
    {
        if (!mbrIsUIHidden)
        {
            if(rootUI != null)
            {
                // Re-shows the root UI only when it is off, so the call is not repeated every
                // frame.
                var isRootUIActive = rootUI.activeSelf;
                if (isRootUIActive == false)
                {
                    rootUI.SetActive(true);
                }
            }
        }

        // チャラ劇　BGMの更新
        if (mbrBGMRequetQueue.Count > 0)
        {
            // BGM requests run strictly in order. A play request waits until the current BGM has
            // stopped, and a stop request with no BGM playing is simply dropped.
            HpScreenCharagekiBGMRequest request = mbrBGMRequetQueue.Peek();

            // A play request stays at the head of the queue, blocking any later request, until no
            // BGM is playing.
            if (request.isPlayRequest)
            {
                if (!HpAudioManager.I.sourceBGM.IsPlayingBGM())
                {
                    PlayCharagekiAudio(request.soundArgs);
                    mbrBGMRequetQueue.Dequeue();
                }
            }
            else
            {
                if (HpAudioManager.I.sourceBGM.IsPlayingBGM())
                {
                    HpAudioManager.StopByCharagekiSoundType(CommonDef.eSOUNDTYPE.BGM, request.fadeOutTime);
                }
                mbrBGMRequetQueue.Dequeue();
            }
        }
    }
    #region スキップダイアログ系
    // チャラ劇内UIの設定
    void ProcessGUI()
    {
        // All buttons, dialogs and the root UI are placed on this second-base canvas; the same
        // lookup is repeated in the handlers and in ReqDialog.
        var canvasObject = HpDef.CharagekiGetCanvasObject(CommonDef.eBASEID.SECOND);
        var canvas = canvasObject.GetComponent<Canvas>();

        // The null check on the list and on each element lets the inspector list be unset or have
        // gaps.
        if( HpTutorialManager.IsInTutorial() && objInvisibleInTuotrial != null )
        {
            for( int iArray = 0; iArray < objInvisibleInTuotrial.Count; ++iArray )
            {
                if(objInvisibleInTuotrial[iArray] != null)
                {
                    objInvisibleInTuotrial[iArray].SetActive(false);
                }
            }
        }

        // Every button below follows the same pattern: press pauses the VM, leaving after a press
        // resumes it, and release acts only if the press is still current.
        btnSkip.OverrideCanvasBruteForce(canvas);
        btnSkip.OnClickDown(() => PauseCharagekiByUI());
        btnSkip.OnMouseExitAfterClick(() => ResumeCharageki());
        btnSkip.OnClickUp(() =>
        {
            if (mbrIsClickingUI)
            {
                // The VM stays paused while the skip dialog is open, because this handler does not
                // call ResumeCharageki.
                if(s_InputParam.fromScreen == HpDef.eSCREENPATHTYPE.STORY_FILE ||
                    s_InputParam.fromScreen == HpDef.eSCREENPATHTYPE.EVENT_STORY_EPISODE_SELECT ||
                    s_InputParam.fromScreen == HpDef.eSCREENPATHTYPE.SPECIAL_STORY_SELECT)
                {
                        HpScreenCharagekiSkipDialog.SetInputParam(true);    // ストーリー画面のスキップ時のダイアログには『キャラクターに戻る』ボタンを表示しない
                }
                ReqDialog(c_SKIP_DIALOG_PREFAB_PATH);
            }
        });

        // With skipping disabled the button is hidden, and ToggleButtonList and the back key also
        // switch to their no-skip behaviour.
        if (s_InputParam.disableSkipButton)
        {
            btnSkip.gameObject.SetActive(false);
        }

        /* btnAutoボタン用処理 */
        btnAuto.OverrideCanvasBruteForce(canvas);
        // Starts the auto button untoggled; the visual on/off state is then driven by
        // SetCharagekiAutoPlay.
        btnAuto.SwitchToggle(false);
        btnAuto.OnClickDown(() => PauseCharagekiByUI());
        btnAuto.OnMouseExitAfterClick(() => ResumeCharageki());
        // Resumes first, then flips the manager's current auto setting. The button list collapses
        // through ToggleButtonList, but only if no list animation is still running.
        btnAuto.OnClickUp(() =>
        {
            if (mbrIsClickingUI)
            {
                ResumeCharageki();
                bool isAuto = !CharagekiManager.IsAutoTapEnabled();
                SetCharagekiAutoPlay(isAuto);
                ToggleButtonList();
            }
        });

        /* btnStopAutoPlayボタン用処理 */
        btnStopAutoPlay.OverrideCanvasBruteForce(canvas);
        btnStopAutoPlay.OnClickDown(() => PauseCharagekiByUI());
        btnStopAutoPlay.OnMouseExitAfterClick(() => ResumeCharageki());
        // Shown only while auto play is on; releasing it turns auto play off without touching the
        // expansion list.
        btnStopAutoPlay.OnClickUp(() =>
        {
            if (mbrIsClickingUI)
            {
                ResumeCharageki();
                SetCharagekiAutoPlay(false);
            }
        });

        /* btnLogボタン用処理 */
        btnLog.OverrideCanvasBruteForce(canvas);
        btnLog.OnClickDown(() => PauseCharagekiByUI());
        btnLog.OnMouseExitAfterClick(() => ResumeCharageki());
        // Hands the backlog dialog the play and stop callbacks plus a check that an acb is loaded.
        // The flag is cleared without resuming, so the VM stays paused behind the dialog.
        btnLog.OnClickUp(() =>
        {
            if (mbrIsClickingUI)
            {
                // パラメータ登録
                HpDialogCharagekiBackLog.SetParameter(CbCharagekiOnPlayAudio, CbCharagekiOnStopAudio, (pPath) =>
                {
                    // Lets the backlog know whether a voice can be replayed, based on whether its
                    // acb was loaded into mbrAudioData.
                    if (mbrAudioData.GetAcbData(pPath) != null)
                    {
                        return true;
                    }
                    return false;
                });
                // バックログダイアログ開く
                ReqDialog(c_BACKLOG_DIALOG_PREFAB_PATH);
                mbrIsClickingUI = false;
            }
        });

        /* btnExpansionUIボタン用処理 */
        btnExpansionUI.OverrideCanvasBruteForce(canvas);
        btnExpansionUI.OnClickDown(() => PauseCharagekiByUI());
        btnExpansionUI.OnMouseExitAfterClick(() => ResumeCharageki());
        // Resumes after starting the toggle animation; CbOnExpansionAnimEnd resumes again when the
        // animation ends, if no dialog is open.
        btnExpansionUI.OnClickUp(() =>
        {
            if (mbrIsClickingUI)
            {
                ToggleButtonList();
                ResumeCharageki();
            }
        });

        /* btnHideUI用処理 */
        btnHideUI.OverrideCanvasBruteForce(canvas);
        btnHideUI.OnClickDown(() => PauseCharagekiByUI());
        btnHideUI.OnMouseExitAfterClick(() => ResumeCharageki());
        // Deactivates every direct child of the second canvas whose name is not in the keep list,
        // which includes rootUI and so stops Update from reactivating it. mbrIsClickingUI is left
        // true and the VM stays paused.
        btnHideUI.OnClickUp(() =>
        {
            if (mbrIsClickingUI)
            {
                mbrIsUIHidden = true;
                var hideCanvasObject = HpDef.CharagekiGetCanvasObject(CommonDef.eBASEID.SECOND);
                foreach (Transform t in hideCanvasObject.transform)
                {
                    if (!objNamesAlwaysDisplaing.Contains(t.gameObject.name))
                    {
                        t.gameObject.SetActive(false);
                    }
                }
                btnShowUI.gameObject.SetActive(true);
                //ResumeCharagekiは掛けない
            }
        });

        /* btnShowUI用処理 */
        btnShowUI.OverrideCanvasBruteForce(canvas);
        btnShowUI.OnClickDown(() => PauseCharagekiByUI());
        btnShowUI.OnMouseExitAfterClick(() => ResumeCharageki());
        btnShowUI.OnClickUp(() =>
        {
            if (mbrIsClickingUI)
            {
                // Clearing the hidden flag lets Update keep rootUI active again; every canvas
                // child is reactivated, including ones that were hidden before the hide press.
                mbrIsUIHidden = false;

                var showCanvasObject = HpDef.CharagekiGetCanvasObject(CommonDef.eBASEID.SECOND);
                foreach (Transform child in showCanvasObject.transform)
                {
                    child.gameObject.SetActive(true);
                }
                ResumeCharageki();

                // Showing the UI always ends auto play if it was on.
                if (autoPlayUI.activeSelf)
                {
                    SetCharagekiAutoPlay(false);
                    //記録は変えない
                }

                btnShowUI.gameObject.SetActive(false);     //非表示にする
            }
        });

        // Does nothing until the manager exists. Open dialogs are closed newest first; otherwise a
        // tutorial offers quit, and a normal play offers skip unless skipping is disabled.
        screen.OnBackKeyPressed(() =>
        {
            if (CharagekiManager.I == null)
            {
                return;
            }

            // 無効になっている、もしくはNullになっているものの除去
            mbrDialogs = mbrDialogs.Where(pDialog => pDialog != null).ToList();

            if (mbrDialogs.Count > 0)
            {
                // Only the newest tracked dialog is closed per back press, and it is removed from
                // the list right after.
                mbrDialogs.Last().CloseDialog();
                mbrDialogs.RemoveAt(mbrDialogs.Count - 1);
            }
            else
            {
                // While the VM is already paused, for example during a button press or with the
                // backlog open, the back key is ignored.
                if (CharagekiManager.IsPaused())
                {
                    return;
                }
                if (HpTutorialManager.IsInTutorial())
                {
                    PauseCharagekiByUI();
                    ReqDialog(c_QUIT_DIALOG_PREFAB_PATH);
                }
                else if (!s_InputParam.disableSkipButton)
                {
                    PauseCharagekiByUI();
                    if(s_InputParam.fromScreen == HpDef.eSCREENPATHTYPE.STORY_FILE ||
                        s_InputParam.fromScreen == HpDef.eSCREENPATHTYPE.EVENT_STORY_EPISODE_SELECT ||
                        s_InputParam.fromScreen == HpDef.eSCREENPATHTYPE.SPECIAL_STORY_SELECT)
                    {
                        HpScreenCharagekiSkipDialog.SetInputParam(true);    // ストーリー画面のスキップ時のダイアログには『キャラクターに戻る』ボタンを表示しない
                    }
                    ReqDialog(c_SKIP_DIALOG_PREFAB_PATH);
                }
            }
        });

        // worldPositionStays false keeps each object's local layout when it moves onto the canvas;
        // the root UI starts hidden and Update shows it.
        if (canvasObject != null)
        {
            rootUI.transform.SetParent(canvasObject.transform, false);
            rootUI.SetActive(false);

            btnShowUI.transform.SetParent(canvasObject.transform, false);
            btnShowUI.gameObject.SetActive(false);
        }

        // Both holders resume the VM when their expansion animations finish.
        animPlayers.SetOnEndAll(CbOnExpansionAnimEnd);
        animPlayersWithoutSkip.SetOnEndAll(CbOnExpansionAnimEnd);     //スキップボタンありと無しでは処理は同じで挙動も同じ

        /* 押下状態の記録をリセットしておく */
        imgAutoBtn.sprite = spriteBtnOff;
        // Puts the auto button in its off state without calling SetCharagekiAutoPlay, so the text
        // and outline colours are not swapped here.
        imgAutoIcon.sprite = spriteAutoOff;
        // 追加UIを非アクティブのままにしておく
        autoPlayUI.SetActive(false);

        btnShowUI.gameObject.SetActive(false);    //ここも一応非表示にする
        // The list starts collapsed, so its buttons start disabled; ToggleButtonList enables them
        // when the list expands.
        SetButtonEnable(false);
        // The fade image is then given to the VM through OverwriteFadeImage in StartCharageki.
        imgFadeEffect.gameObject.SetActive(true);
        imgFadeEffect.enabled = true;
    }

    private void PauseCharagekiByUI()
    {
        // Pauses if the VM is running, or again if a previous press is still current. If the VM
        // was paused by something else, the flag stays false, so that release does nothing.
        Ixvevo.VMState state = Ixvevo.CharagekiManager.I.GetVMState();
        if (!state.Pause || mbrIsClickingUI)
        {
            state.Pause = true;
            mbrIsClickingUI = true;
        }
    }

    private void ResumeCharageki()
    {
        // Always unpauses, whoever paused the VM, and ends the current press.
        Ixvevo.CharagekiManager.I.GetVMState().Pause = false;
        mbrIsClickingUI = false;
    }

    private void ToggleButtonList()
    {
        // Chooses between the two holders using the same disableSkipButton switch as ProcessGUI.
        var animPlayersHolder = s_InputParam.disableSkipButton ? animPlayersWithoutSkip : animPlayers;
        HpAnimPlayer currentPlayer = animPlayersHolder.GetUIAnimPlayer(mbrIsUIExpansion);

        // The player for the current state must have finished before the state flips, so presses
        // during an animation are ignored. For example, a press while the open animation runs
        // leaves mbrIsUIExpansion true.
        if (currentPlayer.IsEnd())
        {
            mbrIsUIExpansion = !mbrIsUIExpansion;
            HpAnimPlayer nextPlayer = animPlayersHolder.GetUIAnimPlayer(mbrIsUIExpansion);
            nextPlayer.ResetAll();
            nextPlayer.PlayAll();

            if (mbrIsUIExpansion)
            {
                btnExpansionUI.GetComponent<Image>().sprite = clickedButtonSprite;
            }
            else
            {
                btnExpansionUI.GetComponent<Image>().sprite = nonClickButtonSprite;
            }
            // The list buttons are enabled only while the list is expanded.
            SetButtonEnable(mbrIsUIExpansion);
        }
    }

    private void SetCharagekiAutoPlay(bool isEnable)
    {
        // The previous mode is read from autoPlayUI before it is changed below, so that the colour
        // swap can tell whether the mode really changed.
        bool existPreviousAutoMode = autoPlayUI.activeSelf;

        // The manager setting is updated whether or not the mode changes.
        CharagekiManager.SetAutoTapSettings(isEnable, autoTapInterval);

        if (isEnable)
        {
            imgAutoBtn.sprite = spriteBtnOn;
            imgAutoIcon.sprite = spriteAutoOn;
            localizerAutoBtn.SetCode("charageki/auto_stop");
            autoPlayUI.SetActive(true);
        }
        else
        {
            imgAutoBtn.sprite = spriteBtnOff;
            imgAutoIcon.sprite = spriteAutoOff;
            localizerAutoBtn.SetCode("charageki/auto_start");
            autoPlayUI.SetActive(false);
        }

        // The text colour and the outline colour trade places only on a real change. For example,
        // white text with a black outline becomes black text with a white outline when auto turns
        // on, and turns back when it turns off; two calls with the same value keep the colours as
        // they are.
        if(existPreviousAutoMode != isEnable)
        {
            var _t = textAutoBtn;
            var _outlines = this.textAutoBtn.GetComponents<Outline>();
            var _tempColor = _t.color;
            // textAutoBtn needs at least one Outline, since First() throws on an empty array; the
            // first outline's colour becomes the new text colour.
            var _nowColor = _outlines.First().effectColor;
            _t.color = _nowColor;
            foreach(var _outline in _outlines) {
                _outline.effectColor = _tempColor;
            }
        }
    }

    // ダイアログの作成
    private void ReqDialog(string dialogPath)
    {
        // Each call loads and instantiates a new copy of the prefab on the second canvas.
        GameObject canvasObject = HpDef.CharagekiGetCanvasObject(CommonDef.eBASEID.SECOND);
        GameObject obj = HpResourceManager.LoadResource<GameObject>(dialogPath);
        GameObject dialog = GameObject.Instantiate(obj);
        dialog.transform.SetParent(canvasObject.transform, false);
        dialog.SetActive(true);

        // Only dialogs that carry the base component are tracked, so the back key can close them
        // and CbOnExpansionAnimEnd knows not to resume.
        var dialogScript = dialog.GetComponent<HpScreenCharagekiDialogBase>();

        if (dialogScript == null)
        {
        }
        else
        {
            mbrDialogs.Add(dialogScript);
        }
    }

    private void SetButtonEnable(bool bIsEnable)
    {
        // btnExpansionUI is not in this set, so the list can always be toggled.
        btnLog.enabled = bIsEnable;
        btnAuto.enabled = bIsEnable;
        btnSkip.enabled = bIsEnable;
        btnHideUI.enabled = bIsEnable;
    }

    private void CbOnExpansionAnimEnd()
    {
        // When no dialog is tracked, the VM resumes as soon as an expansion animation ends.
        // Destroyed dialogs are only pruned by the back key, so they still count here until then.
        if(mbrDialogs.Count == 0)
        {
            ResumeCharageki();
        }
    }
    #endregion スキップダイアログ系

    #region 遷移系
    /// アセットバンドルの読み込み後処理
    private void LoadAllAssets(AssetHandle pMainHandle)
    {
        // The scenario asset shares its bundle's file name without the extension, for example a
        // bundle path ending "drama01.bundle" gives "drama01".
        string _scenarioScriptName = Path.GetFileNameWithoutExtension(pMainHandle.AssetBundlePath);

        mbrMainScript = pMainHandle.Get<TextAsset>(_scenarioScriptName);
        mbrMainHandle = pMainHandle;

        // Each dependency is sorted by its loaded object's type; .acb entries are matched by path
        // alone, since their type check comes last.
        HpCharagekiDependencyHolder _depList = pMainHandle.Get<HpCharagekiDependencyHolder>(c_ASSET_DEPENDENCIES_NAME);
        List<string> _loadAudioPaths = new List<string>();
        foreach (var _info in _depList.GetDependencyAssetInfo())
        {
            // Strips only the extension, for example "chara/face/smile.png" becomes
            // "chara/face/smile", the key the VM uses to find the external data.
            string _path = Path.GetDirectoryName(_info.GetAssetPath()) + "/" + Path.GetFileNameWithoutExtension(_info.GetAssetPath());
            var _data = _info.GetAssetObject();
            Type _assetType = null;
            ExternalData _assetData = null;

            // A null object leaves the type null, so only the .acb path test below can match it.
            if (_data != null) { _assetType = _data.GetType(); }

            if (_assetType == typeof(Sprite))
            {
                _assetData = ExternalData.CreateTextureSprite(_path, _data as Sprite);
            }
            else if (_assetType == typeof(Font))
            {
                _assetData = ExternalData.CreateFont(_path, _data as Font);
            }
            else if (_assetType == typeof(GameObject))
            {
                _assetData = ExternalData.CreatePrefab(_path, _data as GameObject);
            }
            else if (_assetType == typeof(TextAsset))
            {
                // Text assets count only if they end in .csv (parsed into a csvPack) or .txt (kept
                // as raw bytes); any other text asset is left out.
                if (_info.GetAssetPath().EndsWith(".csv"))
                {
                    csvPack _csv = csvPack.Load((_data as TextAsset).bytes);
                    _assetData = ExternalData.CreateCSV(_path, _csv);
                }
                else if (_info.GetAssetPath().EndsWith(".txt"))
                {
                    // Binary entries keep their ".txt" suffix in the key, unlike the other types.
                    _assetData = ExternalData.CreateBinary(_path + ".txt", (_data as TextAsset).bytes);
                }
            }
            else if (_info.GetAssetPath().EndsWith(".acb"))// ADX2を使うならココ
            {
                // The audio key is the dependency path without extension under the charageki audio
                // root; .acb and .awb are added back below.
                string _fullPath = HpScreenCharageki.c_AUDIO_ASSET_PATH + _path;

                // Without voice, entries under the voice folder are skipped completely, so neither
                // their .acb nor their .awb is requested.
                if (!s_InputParam.hasVoice)
                {
                    if (_fullPath.StartsWith(HpScreenCharageki.c_VOICE_ASSET_PATH))
                    {
                        continue;
                    }
                }

                _loadAudioPaths.Add(_fullPath + ".acb");

                // The .awb is requested only when the asset exists, so an acb without one still
                // loads.
                if (HpAssetDownloadManager.IsAssetExists(_fullPath + ".awb"))
                {
                    _loadAudioPaths.Add(_fullPath + ".awb");
                }
            }

            if (_assetData != null)
            {
                mbrExternalData.Add(_assetData);
            }
        }

        // With audio to fetch, END is set only in the download callback; otherwise it is set at
        // once.
        if (_loadAudioPaths.Count > 0)
        {
            // The callback gets the downloaded paths; .acb and .awb files in the same folder share
            // one directory entry, so each folder is loaded once.
            HpAssetDownloadManager.ReqAssets(_loadAudioPaths.ToArray(), delegate (string[] pPaths)
            {
                List<string> _loadAcbDirPath = new List<string>();

                for (int _path = 0, _num = pPaths.Length; _path < _num; _path++)
                {
                    // ディレクトリパスを取得
                    var _dirPath = Path.GetDirectoryName(pPaths[_path]) + "/";

                    // ディレクトリパス被りは除く
                    if (!_loadAcbDirPath.Contains(_dirPath))
                    {
                        _loadAcbDirPath.Add(_dirPath);
                    }
                }

                // ディレクトリパス毎にロードする
                for (int _index = 0, _count = _loadAcbDirPath.Count; _index < _count; ++_index)
                {
                    // Loads every audio file in the directory at once, not only the requested
                    // ones.
                    mbrAudioData.LoadFromDirectory(_loadAcbDirPath[_index]);
                }

                // Loading is complete only once audio is in memory, so the bar jumps from 0.9 to 1
                // here.
                HpLoadingManager.SetProgress(1f);
                mbrLoadState = eLOADSTATE.END;
            });

            // 90% Limit. With this clamp the loading bar looks more clear.
            HpLoadingManager.SetProgress(0.9f);
        }
        else
        {
            HpLoadingManager.SetProgress(1f);
            mbrLoadState = eLOADSTATE.END;
        }
    }

    /// ローディング遷移
    private void OnLoading()
    {
        // Called each loading tick. The normal path is CHECK_IS_NEW, then
        // REQUEST_ASSET_INFORMATION, then DOWNLOAD_ASSETBUNDLE, DOWNLOAD_WAIT and END, with
        // API_WAIT between steps while a request is out.
        switch (mbrLoadState)
        {
            /* 始まり */
            case eLOADSTATE.CHECK_IS_NEW:
                // When checking is asked for, the user's dramas are fetched first, and a new drama
                // sends the flow to the next screen instead of playing.
                if (s_InputParam.checkIsNew)
                {
                    mbrLoadState = eLOADSTATE.API_WAIT;
                    HpAPIManager.ReqAPI<HpResponseUserDramas>(HpAPIDef.eAPITYPE.USER_DRAMAS, CbReceivedUserDrams);
                }
                else
                {
                    mbrLoadState = eLOADSTATE.REQUEST_ASSET_INFORMATION;
                }
                break;

            case eLOADSTATE.REQUEST_ASSET_INFORMATION:
                // Asset info passed in by the caller skips the DRAMA_STARTING request; otherwise
                // the response is stored into the input param.
                if (s_InputParam.assetsInfo == null)
                {
                    mbrLoadState = eLOADSTATE.API_WAIT;
                    HpRequestDramaStarting _req = new HpRequestDramaStarting();
                    _req.drama_id = s_InputParam.dramaId;
                    HpAPIManager.ReqAPI<HpResponseDramaStarting>(HpAPIDef.eAPITYPE.DRAMA_STARTING, CbReceivedDramaStarting, _req);
                }
                else
                {
                    mbrLoadState = eLOADSTATE.DOWNLOAD_ASSETBUNDLE;
                }
                break;

            case eLOADSTATE.API_WAIT:
                break;

            case eLOADSTATE.REQUEST_NEXT_SCREEN:
                // The screen request is repeated on every idle tick while the state stays here.
                if (HpUIManager.I.InternalIsIdle())
                {
                    HpUIManager.ReqScreen(s_InputParam.nextScreen, s_InputParam.endLoadingType);
                }
                break;

            case eLOADSTATE.DOWNLOAD_ASSETBUNDLE:
                // RequestAssetBundleByCharagekiType sets DOWNLOAD_WAIT, ERROR or TERMINATED on
                // every path, so this state runs once; the menu BGM is stopped as the download
                // begins.
                RequestAssetBundleByCharagekiType();
                HpUIAudioPlayer.StopBgm();
                break;

            case eLOADSTATE.DOWNLOAD_WAIT:
                break;

            case eLOADSTATE.END:
                if (HpUIManager.I.InternalIsIdle())
                {
                    HpLoadingManager.EndLoading();
                }
                break;

            // The error dialog waits until the UI manager is idle; its OK button runs
            // EndCharageki, and TERMINATED keeps the dialog from being shown twice.
            case eLOADSTATE.ERROR:
                if (HpUIManager.I.InternalIsIdle())
                {
                    HpLoadingManager.EndLoading();

                    string _title = HpLocalizeManager.GetMessage("common/error").message;
                    string _desc = HpLocalizeManager.GetMessage("charageki/error").message;
                    string _okBtnDesc = HpLocalizeManager.GetMessage("common/ok_button").message;
                    HpDialogMessageWindow.SetTexts(_title, _desc);
                    HpDialogMessageWindow.AddButton(true, _okBtnDesc, EndCharageki);
                    HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
                    mbrLoadState = eLOADSTATE.TERMINATED;
                }
                break;

            case eLOADSTATE.TERMINATED:
                break;
        }
    }

    /// 受信完了・受信結果登録 -> アセット情報要求へ
    private void CbReceivedUserDrams(HpResponseUserDramas pRes)
    {
        // A new drama skips playback by moving to REQUEST_NEXT_SCREEN; otherwise loading continues
        // with asset info.
        if (pRes.CheckIsNewDrama(s_InputParam.dramaId))
        {
            mbrLoadState = eLOADSTATE.REQUEST_NEXT_SCREEN;
        }
        else
        {
            mbrLoadState = eLOADSTATE.REQUEST_ASSET_INFORMATION;
        }
    }

    /// 受信完了・受信結果登録 -> Assetbundleダウンロードへ
    private void CbReceivedDramaStarting(HpResponseDramaStarting pRes)
    {
        // Stored into the static input so that IsAssetExists and the DRAMA_ID path read the same
        // response.
        s_InputParam.assetsInfo = pRes;
        mbrLoadState = eLOADSTATE.DOWNLOAD_ASSETBUNDLE;
    }

    /// アセットバンドルの取得遷移
    private void RequestAssetBundleByCharagekiType()
    {
        bool _isError = false;

        // With no asset info or an empty asset list, the screen ends without playing and without
        // EndCharageki, so no output parameter is set.
        if (!IsAssetExists())
        {
            mbrLoadState = eLOADSTATE.TERMINATED;
            ExitScreenCharageki();
            return;
        }

        // 取得先の切り替え
        if (s_InputParam.charagekiType == eCHARAGEKITYPE.SPECIFIC_CHARA)
        {
            // A negative character id is treated as an error; otherwise PRE_DRAMA gives the bundle
            // path.
            if (s_InputParam.characterId < 0)
            {
                _isError = true;
            }
            else
            {
                HpRequestDrama req = new HpRequestDrama();
                req.charaId = s_InputParam.characterId;

                HpAPIManager.ReqAPI<HpResponseDrama>(HpAPIDef.eAPITYPE.PRE_DRAMA, (resp) =>
                {
                    // Only the first asset path in the response is loaded, and LoadAllAssets
                    // receives the resulting handle.
                    string assetpath = resp.assets.First();
                    HpAssetBundleSystemWrapper.LoadAsync(assetpath, LoadAllAssets);
                }, req);
            }
        }
        // ドラマIDの時
        else if (s_InputParam.charagekiType == eCHARAGEKITYPE.DRAMA_ID)
        {
            // A drama id of zero is treated as an error; otherwise the first path from the stored
            // asset info is loaded.
            if (s_InputParam.dramaId == 0)
            {
                _isError = true;
            }
            else
            {
                string assetpath = s_InputParam.assetsInfo.assets.First();
                HpAssetBundleSystemWrapper.LoadAsync(assetpath, LoadAllAssets);
            }
        }

        if (!_isError)
        {
            mbrLoadState = eLOADSTATE.DOWNLOAD_WAIT;
        }
        else
        {
            mbrLoadState = eLOADSTATE.ERROR;
        }
    }

    /// <summary>
    /// True only when asset info exists and its asset list is neither null nor empty, as decided by
    /// HpDef.IsNullOrEmpty.
    /// </summary>
    private bool IsAssetExists()
    {
        if (s_InputParam.assetsInfo == null)
        {
            return false;
        }
        if (HpDef.IsNullOrEmpty(s_InputParam.assetsInfo.assets))
        {
            return false;
        }
        return true;
    }
    #endregion 遷移系

    /* Chargeki ---------------------------------- */
    private void StartCharageki()
    {
        // This callback runs right before the VM starts, so the UI is built and the external data,
        // selection default and fade image are in place first.
        Ixvevo.CharagekiManager.OnBeforeCharagekiStart(() =>
        {
            ProcessGUI();

            // 外部情報を登録
            for (int index = 0; index < mbrExternalData.Count; ++index)
            {
                Ixvevo.CharagekiManager.RegisterExternalData(mbrExternalData[index]);
            }

            // The selection variable starts at the default each run, so SetOutputParameter reads
            // no choice unless the script sets it.
            Ixvevo.CharagekiManager.VariableSetValue(c_SELECTION_VAR_KEY, c_SELECTION_VAR_DEFAULT_VALUE, true);
            Ixvevo.CharagekiManager.OverwriteFadeImage(imgFadeEffect);
        });

        // Audioの登録
        Ixvevo.CharagekiManager.AudioSetCallbackOnTap(CbCharagekiOnTapAudio);
        Ixvevo.CharagekiManager.AudioSetCallbackPlay(CbCharagekiOnPlayAudio);
        Ixvevo.CharagekiManager.AudioSetCallbackGetLength(CbGetAudioLength);
        Ixvevo.CharagekiManager.AudioSetCallbackStop(CbCharagekiOnStopAudio);

        // A normal end goes through EndCharageki; script errors open the error dialog instead.
        Ixvevo.CharagekiManager.OnCharagekiEnd(() => EndCharageki());
        Ixvevo.CharagekiManager.OnCharagekiError(ErrorCharageki);

        // start_actのシミュレート開始
        Ixvevo.CharagekiManager.StartCharagekiPrefab(
                mbrMainScript.bytes,
                paramCharagekiResourcePath,
                "start",
                0,
                HpScreenCharageki.paramAutoTap,
                paramAutoTapTime,
                paramDoubleTapTill,
                HpDef.isDebug
                );
    }

    /// <summary>
    /// Each dependency is unloaded with true before the main handle, then the handle is nulled so a
    /// second call does nothing to the bundles; the audio data is destroyed on every call.
    /// </summary>
    private void DestroyCharagekiAsset()
    {
        if (mbrMainHandle != null)
        {
            int _dependenciesCount = mbrMainHandle.Dependencies.Count;
            for (int _dependenciesIndex = 0; _dependenciesIndex < _dependenciesCount; _dependenciesIndex++)
            {
                mbrMainHandle.Dependencies[_dependenciesIndex].Unload(true);
            }

            mbrMainHandle.Unload(true);
            mbrMainHandle = null;
        }
        mbrAudioData.Destroy();
    }

    private void SetOutputParameter()
    {
        // A result is written only when break-time info exists and reports a break time; otherwise
        // isSelectionExist is cleared.
        if (s_InputParam.breaktimeInfo != null && s_InputParam.breaktimeInfo.GetIsBreaktimeExist())
        {
            s_OutputParam.isSelectionExist = true;

            Dictionary<string, VarClass> _list = CharagekiManager.VariableGetAll();

            if (_list.ContainsKey(c_SELECTION_VAR_KEY))
            {
                int _selected = (int)_list[c_SELECTION_VAR_KEY].varValue - 1; // varの設定の仕方がおかしい。例えば0にすると効かないので-1とする
                // Example: a stored 2 gives index 1, and the output takes options[1].num; a stored
                // 0 gives -1 and the default -1 gives -2, and both leave isChosen false. If the
                // variable is missing, isChosen and optionNum are left as they are.
                if (_selected != (c_SELECTION_VAR_DEFAULT_VALUE - 1) && _selected >= 0 && _selected < s_InputParam.breaktimeInfo.options.Count)
                {
                    s_OutputParam.isChosen = true;
                    s_OutputParam.optionNum = s_InputParam.breaktimeInfo.options[_selected].num;
                }
                else
                {
                    s_OutputParam.isChosen = false;
                }
            }
        }
        else
        {
            s_OutputParam.isSelectionExist = false;
        }
    }

    /// Charageki再生終了
    private void EndCharageki()
    {
        // The log hook is removed first, so errors during teardown no longer reach the VM; the
        // result is taken from the VM variables before the assets are unloaded.
        RestoreErrorHandler();
        SetOutputParameter();
		DestroyCharagekiAsset();
        mbrResourceInfos.Clear();
        mbrExternalData.Clear();
        ExitScreenCharageki();
    }

    /// シーン終了
    private void ExitScreenCharageki()
    {
        // An alternative end action replaces the DRAMA_ENDING request and runs only once, because
        // it is cleared after the call.
        if (s_InputParam.AlternativeEndAction != null)
        {
            s_InputParam.AlternativeEndAction();
            s_InputParam.AlternativeEndAction = null;
        }
        else
        {
            RequestEndDrama();
        }
    }

    private void RequestEndDrama()
    {
        // The dialog-type loading indicator is shown until the ending response arrives.
        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);

        HpRequestEndDrama _req = new HpRequestEndDrama();
        _req.drama_id = s_InputParam.dramaId;

        // チャラゲーをスキップされたなら/されてないならのフラグ
        _req.is_skipped = mbrIsCharagekiSkipped;
        mbrIsCharagekiSkipped = false; // 値戻しておく。これをやっておかないとスキップしてない判定になる場合がアリ

        // When the response arrives, the one-shot additional action runs first with the response,
        // then the next screen is requested and the indicator hidden.
        HpAPIManager.ReqAPI<HpResponseEndDrama>(HpAPIDef.eAPITYPE.DRAMA_ENDING, (HpResponseEndDrama pResp) => {
            if (s_InputParam.AdditionalEndAction != null)
            {
                s_InputParam.AdditionalEndAction(pResp);
                s_InputParam.AdditionalEndAction = null;
            }

            HpUIManager.ReqScreen(s_InputParam.nextScreen, s_InputParam.endLoadingType);
            HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
        }, _req);
    }

    /// エラー発生
    private void ErrorCharageki(string error)
    {
        // Each error opens another error dialog; the error text is not passed on.
        ReqDialog(c_ERORR_DIALOG_PREFAB_PATH);
    }

    //-----------エラーダイアログ対策。スクリプトエラーが発生したら強制的にチャラゲー終了する用
    private void HandleLog(string pLogString, string pStackTrace, LogType pLogType)
    {
        // Only error, exception and assert logs are passed on, and only while a manager and VM
        // state exist.
        if (pLogType == LogType.Error || pLogType == LogType.Exception || pLogType == LogType.Assert)
        {
            if (CharagekiManager.I != null && CharagekiManager.I.GetVMState() != null)
            {
                CharagekiManager.I.GetVMState().SetError(pLogString);
            }
        }
    }

    private void OverrideErrorHandler()
    {
        if (HpConsoleError.I != null)
        {
            HpConsoleError.I.enabled = false;
        }

        // Added once per Start; removed only on the EndCharageki path, so other exits leave the
        // handler attached.
        Application.logMessageReceived += HandleLog;
    }

    private void RestoreErrorHandler()
    {
        if (HpConsoleError.I != null)
        {
            HpConsoleError.I.enabled = true;
        }

        Application.logMessageReceived -= HandleLog;
    }

    /* AudioPlayer系 */

    /// Tap時に音声を特殊操作したい場合はこっち
    public void CbCharagekiOnTapAudio()
    {
    }
    
    /// ボイス再生処理
    public void CbCharagekiOnPlayAudio(Ixvevo.SoundArgs pSoundArgs)
    {
        // BGM goes through the queue, so a new track waits for the previous stop; other sound
        // types start at once.
        if (pSoundArgs.eSoundType == CommonDef.eSOUNDTYPE.BGM)
        {
            HpScreenCharagekiBGMRequest bgmRequest = new HpScreenCharagekiBGMRequest(pSoundArgs);
            mbrBGMRequetQueue.Enqueue(bgmRequest);
        }
        else
        {
            PlayCharagekiAudio(pSoundArgs);
        }
    }

    /// <summary>
    /// Gives the VM a cue length by the same lookup as PlayCharagekiAudio, and returns 0 whenever
    /// the acb or cue cannot be resolved.
    /// </summary>
    private long CbGetAudioLength( Ixvevo.SoundArgs pSoundArgs )
    { 
        string pPath = pSoundArgs.pSoundPath;
        bool bUseCsv = pSoundArgs.bUseCsv;

        if (bUseCsv )
        {
            // Only the first row for the code is read, and its acbFileName and voiceId cells pick
            // the cue.
            List<csvRow> _row = Ixvevo.csvFunc.GetRowFromCode(pPath);
            string _filePath = _row[0].GetCell("acbFileName").value;
            string _voiceID = _row[0].GetCell("voiceId").value;

            HpAudioAcb _data = null;

            // 読み込んだAcbから再生するための準備
            _data = mbrAudioData.GetAcbData(_filePath);

            if(_data != null)
            {
                CriAtomEx.CueInfo cueInfo = new CriAtomEx.CueInfo();
                _data.theAcb.GetCueInfo(_voiceID, out cueInfo);
                return cueInfo.length;
            }
        }
        else
        {
            bool notEffectSound = false;
            // Non-CSV paths must contain ".acb" and split into at least an acb part and a cue
            // part; anything else falls through to 0.
            if (pPath.Contains(".acb"))
            {
                string _div = HpDef.s_CHARAGEKI_AUDIOCODE_SEPARATOR;
                string[] _splits = pPath.Split(new[] { _div }, StringSplitOptions.RemoveEmptyEntries);

                if (_splits.Length >= 2)
                {
                    string _useAcb = _splits[0];
                    string _useCueName = _splits[1];

                    HpAudioAcb _data = null;

                    // 読み込んだAcbから再生するための準備
                    _data = mbrAudioData.GetAcbData(_useAcb);

                    if (_data != null)
                    {
                        CriAtomEx.CueInfo cueInfo = new CriAtomEx.CueInfo();
                        _data.theAcb.GetCueInfo(_useCueName, out cueInfo);
                        return cueInfo.length;
                    }
                }
                else
                {
                    notEffectSound = true;
                }
            }
            else
            {
                notEffectSound = true;
            }
        }

        return 0;
    }

    /// ボイス停止処理
    public void CbCharagekiOnStopAudio(CommonDef.eSOUNDTYPE eSoundType, float fFadeTime)
    {
        // A BGM stop is queued behind any pending play, so it cannot stop a track before that
        // track starts.
        if (eSoundType == CommonDef.eSOUNDTYPE.BGM)
        {
            HpScreenCharagekiBGMRequest bgmRequest = new HpScreenCharagekiBGMRequest(fFadeTime);
            mbrBGMRequetQueue.Enqueue(bgmRequest);
        }
        else
        {
            HpAudioManager.StopByCharagekiSoundType(eSoundType, fFadeTime);
        }
    }

    /// <summary>
    /// Resolves the path to a loaded acb and a cue name; if the acb is not loaded, nothing plays
    /// and nothing is reported.
    /// </summary>
    private void PlayCharagekiAudio(Ixvevo.SoundArgs pSoundArgs)
    {
        string pPath = pSoundArgs.pSoundPath;
        CommonDef.eSOUNDTYPE eSoundType = pSoundArgs.eSoundType;
        bool bIsLoop = pSoundArgs.bIsLoop;
        bool bUseCsv = pSoundArgs.bUseCsv;
        float fFadeTime = pSoundArgs.fFadeTime;

        // CSV mode looks up the voice code in the loaded CSV, as the comment below describes.
        if (bUseCsv)
        {
            // voice_charageki_*.csvの情報から、Cueを検索し、ID・Ciriを取得して再生する
            List<csvRow> _row = Ixvevo.csvFunc.GetRowFromCode(pPath);
            string _useAcb = _row[0].GetCell("acbFileName").value;
            string _useCueName = _row[0].GetCell("voiceId").value;

            HpAudioAcb _data = null;

            // 読み込んだAcbから再生するための準備
            _data = mbrAudioData.GetAcbData(_useAcb);

            if (_data != null)
            {
                HpAudioManager.PlayByCharagekiSoundType(eSoundType, _data, _useCueName, bIsLoop, fFadeTime);
            }
        }
        else
        {
            bool notEffectSound = false;

            // SoundManagerで用いられているadxパスか判定する
            if (pPath.Contains(".acb"))
            {
                // SEとvoiceには同じ名前がある場合が存在するため、
                // HpScreenCharagekiインスペクタ下部に記入してもらったデータから
                // SE・Voiceのどっちを再生したいのか、というデータをアセットから探し、判別する

                // 例：target:"cmn_se_anm_007|DIALOG_START"

                string _div = HpDef.s_CHARAGEKI_AUDIOCODE_SEPARATOR;
                // With the example above, the first part is the acb name and the second the cue;
                // parts past the second are ignored, and RemoveEmptyEntries means a path with an
                // empty cue gives one part and nothing plays.
                string[] _splits = pPath.Split(new[] { _div }, StringSplitOptions.RemoveEmptyEntries);

                if (_splits.Length >= 2)
                {
                    string _useAcb = _splits[0];
                    string _useCueName = _splits[1];

                    HpAudioAcb _data = null;

                    // 読み込んだAcbから再生するための準備
                    _data = mbrAudioData.GetAcbData(_useAcb);

                    if (_data != null)
                    {
                        HpAudioManager.PlayByCharagekiSoundType(eSoundType, _data, _useCueName, bIsLoop, fFadeTime);
                    }
                }
                else
                {
                    notEffectSound = true;
                }
            }
            else
            {
                notEffectSound = true;
            }
        }
    }
    #region 静的変数
    /// <summary>
    /// Static so that callers can set the input before the screen exists and read the result after
    /// it is destroyed; OnDestroy resets the input and Awake resets the output.
    /// </summary>
    static private HpCharagekiInputParam s_InputParam = new HpCharagekiInputParam();
    static private HpCharagekiOutputParam s_OutputParam = new HpCharagekiOutputParam();

    /// <summary>
    /// Replaces the whole input object, so any field left unset keeps the new object's default.
    /// </summary>
    public static void SetInputParam(HpCharagekiInputParam pInputParam)
    {
        s_InputParam = pInputParam;
    }

    /// <summary>
    /// Opens the voice-download confirmation only when asked for. If it does not open, pCloseDialog
    /// runs here at once; otherwise it goes to the dialog.
    /// </summary>
    public static void PrepareCharageki(HpCharagekiInputParam pInputParam, bool bIsConfirmDialog, System.Action pCloseDialog = null)
    {
        bool _isOpenVoiceConfirmDialog = false;

        // 2回に分かれているのは、ボイスのダウンロードがある場合のみ1回目で開く
        if (bIsConfirmDialog)
        {
            _isOpenVoiceConfirmDialog = HpDialogConfirmVoiceDownload.TryOpenDialog(pInputParam, pCloseDialog);
        }

        if (!_isOpenVoiceConfirmDialog && pCloseDialog != null)
        {
            pCloseDialog();
        }
    }

    /// <summary>
    /// Resource root passed to the VM at start.
    /// </summary>
    static private string paramCharagekiResourcePath = "PersistentCharageki/";

    /// <summary>
    /// Start-time auto tap settings passed to StartCharagekiPrefab; the UI toggle uses
    /// autoTapInterval instead.
    /// </summary>
    static public bool paramAutoTap = false;
    static public float paramAutoTapTime = 5.0f;
    static public float paramDoubleTapTill = 0.3f;  // このフレーム以内に2回目のタップでに第二コマンドを選択する

    /// <summary>
    /// Returns a copy and resets the shared output, so a second read after one play sees reset
    /// values.
    /// </summary>
    public static HpCharagekiOutputParam CloneAndResetOutputParam()
    {
        HpCharagekiOutputParam _clonedParam = s_OutputParam.Clone();

        s_OutputParam.Reset();

        return _clonedParam;
    }

    /// <summary>
    /// Sent as is_skipped in the ending request, then cleared there and in OnDestroy so a later
    /// play is not reported as skipped.
    /// </summary>
    static private bool mbrIsCharagekiSkipped = false;
    public static void SetCharagekiSkipFlag(bool bIsSkipped)
    {
        mbrIsCharagekiSkipped = bIsSkipped;
    }
    #endregion 静的変数
}
