using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Ixvevo;


[Serializable]
public class HpDialogCharagekiBackLogIcon
{
    public enum eICON_TYPE
    {
        IDOL,
        UNIT,
        OTHER,
    }
    public eICON_TYPE       iconType;
    public Sprite           iconSprite;
    /// <summary>
    /// Conversant ids from minConversantId to maxConversantId inclusive select this icon, which
    /// with the defaults is 1 to 100.
    /// </summary>
    public int              minConversantId = 1;
    public int              maxConversantId = 100;
}

//
// 演出ダイアログ　バックログ
//
public class HpDialogCharagekiBackLog : HpScreenCharagekiDialogBase
{
    //========================================================================
    // public variable
    //========================================================================
    public static HpDialogCharagekiBackLog  I = null;
    public HpScrollList                     logList;
    public HpButtonEX                       btnClose;
    public HpButtonEX                       btnBarrier;
    public List<HpDialogCharagekiBackLogIcon> iconList = new List<HpDialogCharagekiBackLogIcon>();

    //========================================================================
    // private variable
    //========================================================================
    private static Action<Ixvevo.SoundArgs>             mbrCbAudioPlay = null;
    private static Action<Ixvevo.CommonDef.eSOUNDTYPE, float> mbrCbAudioStop = null;
    private static Func<string, bool>               mbrCbIsLoadedAudio = null;  // 音声がロード済みかを確認する
    private bool                                    mbrCanvasOverridden = false;



    void Awake()
    {
        I = this;
    }

    void OnDestroy()
    {
        I = null;
    }


    void Start()
    {
        CreateList();
        btnClose.OnClickUp( CloseDialog );
        // Pausing the VM holds the script while the log is open, and CloseDialog sets Pause back
        // to false.
        CharagekiManager.I.GetVMState().Pause = true;
    }

    void Update()
    {
        // Runs once, on the first Update, pointing both buttons at the canvas of the SECOND base.
        if (!mbrCanvasOverridden)
        {
            mbrCanvasOverridden = true;
            Canvas canvas = HpDef.CharagekiGetCanvasObject(Ixvevo.CommonDef.eBASEID.SECOND).GetComponent<Canvas>();
            btnClose.OverrideCanvasBruteForce(canvas);
            btnBarrier.OverrideCanvasBruteForce(canvas);
        }
    }

    /// <summary>
    /// Sets the parameter.
    /// </summary>
    /// <param name="cbAudioPlay">Cb audio play.</param>
    public static void SetParameter(Action<Ixvevo.SoundArgs> cbAudioPlay, Action<Ixvevo.CommonDef.eSOUNDTYPE, float> cbAudioStop, Func<string, bool> cbIsLoaded = null)
    {
        mbrCbAudioPlay = cbAudioPlay;
        mbrCbAudioStop = cbAudioStop;
        mbrCbIsLoadedAudio = cbIsLoaded;
    }

    /// <summary>
    /// Plaies the audio.
    /// </summary>
    /// <param name="pSoundPath">P sound path.</param>
    public void PlayAudio(string pSoundPath)
    {
        if (mbrCbAudioPlay != null)
        {
            // Backlog playback always uses the voice channel, with no looping and with bUseCsv
            // set, and the sound path is the line's CSV path.
            Ixvevo.SoundArgs soundArgs = new Ixvevo.SoundArgs();
            soundArgs.pSoundPath = pSoundPath;
            soundArgs.eSoundType = Ixvevo.CommonDef.eSOUNDTYPE.VOICE;
            soundArgs.bIsLoop = false;
            soundArgs.bUseCsv = true;

            mbrCbAudioPlay(soundArgs);
        }
    }

    public void StopAudio()
    {
        if (mbrCbAudioStop != null)
        {
            // Stops voice playback with a fade time of 0.
            mbrCbAudioStop(Ixvevo.CommonDef.eSOUNDTYPE.VOICE, 0.0f );
        }
    }

    public bool IsLoadedAudio(string pPath)
    {
        if (mbrCbIsLoadedAudio != null)
        {
            return mbrCbIsLoadedAudio.Invoke(pPath);
        }
        // Without a callback every line counts as not loaded, which hides the play buttons.
        return false;
    }

    /// <summary>
    /// Closes the dialog.
    /// </summary>
    public override void CloseDialog()
    {
        StopAudio();
        CharagekiManager.I.GetVMState().Pause = false;
        UnityEngine.Object.Destroy(this.gameObject);
    }

    void CreateList()
    {
        List<Ixvevo.Backlog> speakerLogs = null;
        List<Ixvevo.Backlog> wordLogs = null;

        CreateBackLog( out speakerLogs, out wordLogs );
        // One scroll item per pair, with speakerLogs[i] and wordLogs[i] given to item i, so the
        // list must create exactly wordLogs.Count items.
        logList.itemNumPerGroup = wordLogs.Count;
        logList.Create(0);
        var items = logList.GetScrollItems();
        for( int i = 0; i < items.Count; i++ )
        {
            var log = items[i].GetComponent<HpDialogCharagekiBackLogItem>();
            log.SetParameter( speakerLogs[i], wordLogs[i] );
        }
    }

    //
    // Backlog作成
    //
    void CreateBackLog( out List<Ixvevo.Backlog> pSpeakerLogs, out List<Ixvevo.Backlog> pWordLogs)
    {
        // 現在までのバックログを取得
        var orgList = Ixvevo.CharagekiManager.GetBacklog();

        pSpeakerLogs = new List<Ixvevo.Backlog>();
        pWordLogs = new List<Ixvevo.Backlog>();

        // i counts entries consumed as lines, so j + i is the read position. Example: for [S1, W1,
        // X, S2, W2], where the S entries contain "@conversant", j=0 pairs S1 with W1, j=1 skips X
        // and j=2 pairs S2 with W2, giving two pairs.
        for( int i = 0, j = 0; j + i < orgList.Count; j++ )
        {
            var log = orgList[j + i];   // 参照であることに注意。
            Ixvevo.Backlog speakerLog = null;
            Ixvevo.Backlog wordLog = null;
            if (log.csvPath.Contains("@conversant"))
            {
                speakerLog = log;   // 参照渡し
                i++;
                // A speaker entry at the very end of the log has no following entry and is left
                // out here.
                if (j + i >= orgList.Count) break;
                wordLog = orgList [j + i];   // 参照渡し
                pSpeakerLogs.Add( speakerLog );
                pWordLogs.Add( wordLog );
            }
        }

    }
    

}
