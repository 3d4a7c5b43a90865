/*
 * Plays a voice drama inside a dialog. On load it requests the drama detail for s_DRAMA_ID and
 * shows the actors, description and top image, but the ACB audio is downloaded only when the
 * download button is pressed. Once downloaded, the audio plays at once, the slider's range becomes
 * the cue length in milliseconds, and Update moves the slider with playback unless the user is
 * holding it. OnPointerDown and OnPointerUp bracket a drag, and on release playback restarts from
 * the slider position. BGM is stopped while the voice plays and restarted on finish or close, and
 * auto-sleep is disabled only while playing.
 */
using UnityEngine;
using System.IO;
using System;
using UnityEngine.UI;
using BestHTTP;
using System.Collections.Generic;

public class HpDialogBackToTheSaiko : MonoBehaviour
{
    [SerializeField]
    public HpDialog thisDialog;

    [SerializeField]
    public Image topImage;

    [SerializeField]
    public HpButtonEX closeButton;

    [SerializeField]
    public Slider voiceSlider;

    [SerializeField]
    public GameObject sliderParent;

    [SerializeField]
    public Text V_PLAYBACK_TIME;

    [SerializeField]
    public HpButtonEX playButton;

    [SerializeField]
    public HpButtonEX downloadButton;

    [SerializeField]
    public Text V_ACTORS;

    [SerializeField]
    public Text V_DESCRIPTION;

    /// <summary>
    /// Set only when the downloaded ACB is loaded; Update does nothing while it is null, and
    /// CbCloseDialog unloads it if present.
    /// </summary>
    private HpAudioAcb mbrAcbData;

    private HpAudioSource mbrAudioSource;

    private CriAtomExPlayback mbrAudioPlayback;

    /// <summary>
    /// Cue length in milliseconds from GetCueInfo, shown as the total in the time text.
    /// </summary>
    private long mbrAudioCueLength;
    // UI更新処理を停止するために値を下限値と同じにすると、
    // 再生位置を移動できなくなってしまうので再生時間を保持
    private long mbrCachePlayTime;
    // UI更新を排他制御する
    private bool mbrIsControlSlider;

    // 詳細画面情報を取得する
    private HpResponseVoiceDramaDetail mbrVoiceDrama;

    /// <summary>
    /// Replaced in CbRecived by a new instance; OnDestroy destroys whichever one is current.
    /// </summary>
    private HpSpriteManagerHelper mbrSpriteManager = new HpSpriteManagerHelper();

    /// <summary>
    /// Static so SetInputParameter can set it before the dialog exists; OnDestroy resets it to 0.
    /// </summary>
    private static int s_DRAMA_ID = 0;

    /// <summary>
    /// Position minutes and seconds, then length minutes and seconds, e.g. 65000 ms of 190000 ms
    /// gives "01:05/03:10".
    /// </summary>
    const string c_TIME_FORMAT = "{0:00}:{1:00}/{2:00}:{3:00}";

    void Awake()
    {
        // The drama detail request runs as the loading step, and CbRecived stores the response
        // that Start reads.
        HpLoadingManager.SetLoadingProcessOnAwake(CbLoading);
    }

    private void OnDestroy()
    {
        s_DRAMA_ID = 0;

        if (mbrSpriteManager != null)
        {
            mbrSpriteManager.Destroy();
        }
    }

	void Start () 
	{
        ErrorCheck();

        // UIイベント登録
        playButton.OnClickUp(CbPlayButton);
        downloadButton.OnClickUp(CbDownloadButton);
        closeButton.OnClickUp(thisDialog.CloseDialog);
        thisDialog.SetOnPopDownEnter(CbCloseDialog);

        // 再生用ボタンにしたいので、再生の状態にしておく
        playButton.SwitchToggle(true);
        // 時間表示用のUIを隠しておく
        sliderParent.SetActive(false);
        // ダウンロード用のボタンを表示しておく
        downloadButton.gameObject.SetActive(true);
        // 演者の反映
        V_ACTORS.text = mbrVoiceDrama.actors;
        // mbrVoiceDrama is assigned only in CbRecived, so these lines need that response to have
        // arrived first.
        V_DESCRIPTION.text = mbrVoiceDrama.description;

        // UI（スライダー）の変化イベントを登録
        voiceSlider.onValueChanged.AddListener(delegate (float sValue) {
            // UIスライダー限定でUI更新
            if (mbrIsControlSlider)
            {
                // A value change refreshes the text here only while the slider is held; otherwise
                // Update sets the slider from playback and refreshes the text itself.
                UpdateSliderText();
            }
        });
    }

    private void Update()
    {
        // Nothing here runs until the audio has been downloaded and loaded.
        if (mbrAcbData != null)
        {
            // サウンドの再生位置の取得
            if (!mbrIsControlSlider && mbrAudioPlayback.GetStatus() == CriAtomExPlayback.Status.Playing)
            {
                // プロパティ値を参照は処理が複雑なのであらかじめ取得
                mbrCachePlayTime = mbrAudioSource.GetPlayingTime();
                // The slider follows playback only while it is not held, and the cached time lets
                // OnPointerUp tell whether the slider was moved.
                voiceSlider.value = (float)mbrCachePlayTime;
            }

            // 再生が終了したらスライダーを最大値にしてBGMを再開する
            if (mbrAudioSource.IsPlayEndVoice() && !HpAudioManager.I.sourceBGM.IsPlayingBGM())
            {
                // On end of voice the slider jumps to its end, the profile BGM restarts and the UI
                // switches to stopped; the BGM check keeps this from repeating once BGM is playing
                // again.
                voiceSlider.value = voiceSlider.maxValue;
                HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.BGM, gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0007_PROFILE);
                UpdateUI(false);
            }
            
            // プログレスバーのテキストを設定
            UpdateSliderText();
        }
    }

    public static void SetInputParameter(int sDramaId)
    {
        s_DRAMA_ID = sDramaId;
    }

    private void ErrorCheck()
    {
    }

    private void UpdateSliderText()
    {
        // Both spans use the Minutes and Seconds components, so hours do not appear in the text.
        TimeSpan wCurMsec = TimeSpan.FromMilliseconds(mbrAudioCueLength);
        TimeSpan wMsec  = TimeSpan.FromMilliseconds(voiceSlider.value);
        V_PLAYBACK_TIME.text = string.Format(c_TIME_FORMAT, wMsec.Minutes, wMsec.Seconds, wCurMsec.Minutes, wCurMsec.Seconds );
    }

    //**********************************************
    // UIイベント
    //**********************************************
    private void CbPlayButton()
    {
        // 楽曲が再生中だったら
        if (mbrAudioPlayback.GetStatus() == CriAtomExPlayback.Status.Playing)
        {
            // UIの状態を確認する
            if (mbrAudioPlayback.IsPaused())
            {
                // 音声は一時停止状態
                // 再生再開処理を行う。
                mbrAudioSource.Resume();
                UpdateUI(true);
            }
            else
            {
                // 音声は再生中
                // 再生一時停止処理を行う。
                mbrAudioSource.Pause();
                UpdateUI(false);
            }
        }
        else if (mbrAudioPlayback.GetStatus() != CriAtomExPlayback.Status.Prep)
        {
            // 再生準備中でなければBGMを止めて最初から再生する
            HpUIAudioPlayer.StopBgm();

            // A status other than Playing or Prep, such as after the voice has ended, restarts the
            // first cue from 0. The source and playback are then fetched again so later status
            // checks refer to this play.
            HpAudioManager.PlayVoice(mbrAcbData, mbrAcbData.cueNameList[0], false, 0, 0f, HpAnimPlayer.eEASETYPE.EASE_OUT, 1.0f);
            mbrAudioSource = HpAudioManager.I.sourceVOICE;
            mbrAudioPlayback = mbrAudioSource.GetPlayback();
            
            UpdateUI(true);
        }
    }

    private void CbDownloadButton()
    {
        // ローディングを表示する
        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
        List<string> pUnitFileNames = new List<string>();
        // Only one file, the drama's file name plus ".acb", is requested, so r_assets[0] is its
        // hashed path appended to the base URL.
        pUnitFileNames.Add(mbrVoiceDrama.fileName+".acb");
        // ファイルパス生成
        List<string> r_assets = HpAssetDownloadManager.GenerateFilePathsWithHash<HpAssetMetaData>(pUnitFileNames);

        // アセットURL取得
        string baseURL = HpAssetDownloadManager.GetBaseURL<HpAssetMetaData>();
        // ダウンロードの開始
        HpAPIManager.Download(baseURL + r_assets[0], AssetDownloadCompleted);
    }

    // 再生中、停止中でUIの表示を変更する
    private void UpdateUI(bool bIsPlaying)
    {
        // 再生中であれば再生ボタンを
        // 停止時は停止ボタンを表示する
        playButton.SwitchToggle(bIsPlaying);

        if (bIsPlaying)
        {
            // Auto-sleep is disabled only while playing and restored on pause, end and close.
            HpDef.DisableAutoSleep();
        }
        else
        {
            HpDef.RestoreAutoSleepSetting();
        }
    }

    private void CbCloseDialog()
    {
        // 自身のACBファイルを解放してメモリへの負担を軽減する
        if (mbrAcbData != null)
        {
            HpAudioManager.UnloadAudioData(mbrAcbData);
        }

        // ボイスを停止する
        HpAudioManager.StopVoice();

        // BGMを元に戻す
        HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.BGM, gameObject.name,
            HpAcbManager.eBGM_CUE_ID.BGM0007_PROFILE);

        // スリープ防止状態を戻す
        HpDef.RestoreAutoSleepSetting();
    }

    // 初回読み込み
    private void CbLoading()
    {
        // 詳細画面用の情報を取得する
        HpRequestVoiceDrama pObj = new HpRequestVoiceDrama();
        // s_DRAMA_ID must be set through SetInputParameter before the dialog opens; after a
        // destroy it is back to 0.
        pObj.voiceDramaId = s_DRAMA_ID;

        HpAPIManager.ReqAPI<HpResponseVoiceDramaDetail>(HpAPIDef.eAPITYPE.VOICE_DRAMA_SHOW, CbRecived, pObj);
    }

    private void CbRecived(HpResponseVoiceDramaDetail pResponse)
    {
        // コールバックが発生したが、自分が破棄されていたら何もしない。
        if(this == null)
        {
            // A destroyed MonoBehaviour compares equal to null in Unity, so a response arriving
            // after the dialog closed is dropped.
            return;
        }

        // データを正常に取得できたので保持する
        mbrVoiceDrama = pResponse;

        // トップ画像を取得する
        mbrSpriteManager = new HpSpriteManagerHelper();

        List<string> spritePathList = new List<string>();
        spritePathList.Add(mbrVoiceDrama.topImagePath);

        mbrSpriteManager.RequestSprites(spritePathList, (List<Sprite> pSprites) =>
        {
            // 画像の反映
            if(topImage != null)
            {
                // Only the first sprite is used because exactly one path was requested; loading
                // ends only once the image has arrived.
                topImage.sprite = pSprites[0];
                topImage.SetNativeSize();
            }

            // ロード終了
            HpLoadingManager.EndLoading();

        }, gameObject.name);
    }

    public void OnPointerUp()
    {
        mbrIsControlSlider = false;

        // A release at the cached position leaves playback alone; otherwise the first cue is
        // replayed from the slider value in milliseconds.
        if (mbrCachePlayTime != voiceSlider.value)
        {
            // 一時停止中または再生が終了していたかを保持する
            bool isPlaying = mbrAudioPlayback.IsPaused() || mbrAudioPlayback.GetStatus() == CriAtomExPlayback.Status.Removed;

            // BGMを停止する
            HpUIAudioPlayer.StopBgm();
            // スライダーの位置から再生する
            HpAudioManager.PlayVoice(mbrAcbData, mbrAcbData.cueNameList[0], false, (long)voiceSlider.value, 0f, HpAnimPlayer.eEASETYPE.EASE_OUT, 1.0f);
            mbrAudioSource = HpAudioManager.I.sourceVOICE;

            // 一時停止中または再生終了していた場合は一時停止に遷移します
            if (isPlaying)
            {
                // The new playback is paused at the chosen position, e.g. releasing at 30000 while
                // paused leaves it paused at 30 seconds instead of resuming.
                mbrAudioSource.Pause();
            }
            mbrAudioPlayback = mbrAudioSource.GetPlayback();

            // キャッシュしていた再生位置の置き換え
            mbrCachePlayTime = (long)voiceSlider.value;
        }
    }

    public void OnPointerDown()
    {
        // While held, Update stops moving the slider from playback.
        mbrIsControlSlider = true;
    }

    /// <summary>
    /// ダウンロードコールバック
    /// ダウンロードしたacbファイルを読み込んで再生する
    /// </summary>
    /// <param name="pBytes"></param>
    private void AssetDownloadCompleted(byte[] pBytes)
    {
        // The loading overlay is hidden before the destroyed check, so it is cleared even when the
        // dialog is gone.
        HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);

        // 自分がいなかったら失敗
        if (this == null)
        {
            return;
        }

        // ダウンロードしたデータからACBを読み込む
        mbrAcbData = HpAudioManager.LoadAcbData(Path.GetFileNameWithoutExtension(mbrVoiceDrama.fileName), pBytes);

        // BGMを停止する
        HpUIAudioPlayer.StopBgm();

        // Playback starts immediately after download, from the beginning of the first cue.
        HpAudioManager.PlayVoice(mbrAcbData, mbrAcbData.cueNameList[0], false);

        // 初期化した再生デバイスを参照する
        mbrAudioSource = HpAudioManager.I.sourceVOICE;

        // 再生オブジェクトを取得
        mbrAudioPlayback = mbrAudioSource.GetPlayback();

        // 時間表示用のUIを表示する
        sliderParent.SetActive(true);
        // ダウンロード用のボタンを非表示
        downloadButton.gameObject.SetActive(false);

        // Cueの長さを取得する
        CriAtomEx.CueInfo pAcbInfo = new CriAtomEx.CueInfo();
        // The first cue's length, in milliseconds, becomes the slider maximum, so slider values
        // and playing times share that unit.
        mbrAcbData.theAcb.GetCueInfo(mbrAcbData.cueNameList[0], out pAcbInfo);

        // スライダーの最大値をセットする
        voiceSlider.maxValue = pAcbInfo.length;
        mbrAudioCueLength = pAcbInfo.length;

        // 再生時間表示の更新
        UpdateSliderText();

        // 再生中のUIに更新いたす
        UpdateUI(true);
    }

}
