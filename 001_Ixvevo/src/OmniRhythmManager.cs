/*
 * Runs one rhythm-game session as a scene singleton. PreLoad converts millisecond judgement
 * windows into sample counts, writes and loads the audio and chart, and rewrites slide notes into
 * flick notes. StartGame then resets the model, prepares the music and can resume a serialized
 * session, so PreLoad must run first. Each Update advances pTheModel.lNowSample from frame time
 * and resyncs it with the CRI playback position about once a second. It then groups touches per
 * lane and sends each lane's current note to a judge routine chosen by its chain flag and type.
 * _ProcessScore turns the per-lane judgements into score, voltage, fever, combo, hold bonus,
 * counts and rank.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The judge routines compare judgement values by order: they assume LOST &lt; MISS &lt; GOOD &lt;
/// GREAT &lt; PERFECT. NONE, meaning no judgement yet, is always tested separately before any
/// ordered comparison. Per-lane data is indexed by lane ID everywhere: input lists, note lists,
/// note indices, target notes and flick budgets.
/// </summary>
public class OmniRhythmManager : MonoBehaviour
{
    //==============================定数定義==============================//

    private enum eMUSIC_STATE
    {
        /// <summary>
        /// Life cycle of the music clock. _Pause and _Init set STOP. _PrepareMusic sets PREPARE.
        /// _ProcessMusicState moves PREPARE to PLAY once the BGM playback reports Playing.
        /// </summary>
        STOP = 0,
        /// <summary>
        /// In PREPARE the cue has been prepared at a seek position but is held back. Voices, SE,
        /// the 2D objects and the 3D live stay paused until the transition to PLAY.
        /// </summary>
        PREPARE,
        /// <summary>
        /// Only in PLAY does _ProcessNowSample advance the song clock and _ProcessMusicState
        /// accumulate m_fUnityTime.
        /// </summary>
        PLAY,
    }


    //==============================インスペクタ表示==============================//

	public OrDef.eRHYTHM_MODE	eRhythmMode;                    //リズムゲームモード
	
	/// <summary>
	/// Upper clamp for pTheModel.sVoltageGauge, applied in _ProcessScore after the fever start and
	/// end checks. The lower clamp is 0. Unlike the deltas below, _PreLoad does not overwrite this
	/// value.
	/// </summary>
	public int sVoltageMax              = 120;                  //ボルテージゲージの最大値
	/// <summary>
	/// Fever is active while the gauge is at or above this value (see IsFever). It is also the
	/// divisor of the fever bonus, so it must stay positive. With 100 and a gauge of 110, each note
	/// score gains ceil(10 * score / 100).
	/// </summary>
	public int sVoltageFever            = 100;                  //フィーバーの閾値
    /// <summary>
    /// Each of these rates multiplies pTheModel.sBaseScore, and the result is rounded up with
    /// Mathf.CeilToInt. With a base of 150, GOOD gives ceil(75.0) = 75 and GREAT gives ceil(112.5)
    /// = 113.
    /// </summary>
    public float fRateNoteGood          = 0.5f;
    public float fRateNoteGreat         = 0.75f;
    public float fRateNotePerfect       = 1.0f;
    /// <summary>
    /// At rate 0 a LOST or MISS scores ceil(0) = 0. These judgements still change the voltage and
    /// break the combo.
    /// </summary>
    public float fRateNoteLost          = 0f;
    public float fRateNoteMiss          = 0f;
    /// <summary>
    /// Hold bonus, added when a long note's end is judged: ceil(rate * start score * held samples /
    /// sample rate). With rate 0.2, a start score of 100 and two seconds of valid hold, the bonus
    /// is ceil(0.2 * 100 * 2) = 40.
    /// </summary>
    public float fRateHoldingScore      = 0.2f;	                //ホールドノーツを保持している間加算するスコアの割合
    /// <summary>
    /// The combo bonus, equal to sBaseScore, is added each time the running chain count becomes a
    /// multiple of this value. It is used as a modulus, so it must be nonzero.
    /// </summary>
    public int sChainStride             = 10;	                //コンボ毎にボーナスを加算する
    /// <summary>
    /// _PreLoad overwrites these voltage deltas from OmniRhythmParam. The inspector values only
    /// last until PreLoad runs.
    /// </summary>
    public int sVoltageAddLost          = -3;	                //ロスト時のボルテージ変化量
    public int sVoltageAddMiss          = -2;	                //ミス時のボルテージ変化量
    public int sVoltageAddGood          = 0;	                //グッド時のボルテージ変化量
    public int sVoltageAddGreat         = 1;	                //グレート時のボルテージ変化量
    public int sVoltageAddPerfect       = 2;	                //パーフェクト時のボルテージ変化量
    /// <summary>
    /// _ProcessScore picks the AboveFever deltas for GOOD, MISS and LOST when fever was already
    /// active before this frame's deltas were applied. GREAT and PERFECT use the same delta in and
    /// out of fever.
    /// </summary>
    public int sVoltageAddLostAboveFever= -3;	                //フィーバー中のロスト時のボルテージ変化量
    public int sVoltageAddMissAboveFever= -2;	                //フィーバー中のミス時のボルテージ変化量
    public int sVoltageAddGoodAboveFever= 0;	                //フィーバー中のグッド時のボルテージ変化量
    /// <summary>
    /// When a frame's deltas bring the gauge from fever level to below sVoltageFever, the gauge is
    /// set to this value. Example: a gauge of 101 plus a miss of -2 gives 99, which is below 100,
    /// so the gauge becomes 90.
    /// </summary>
    public int sVoltageValueExitFever   = 90;                   //フィーバー終了時のボルテージゲージ値
    /// <summary>
    /// _ProcessScore compares the total with these thresholds in ascending order, each with a
    /// strict less-than. With the defaults, a score of 1999 is RANK_C, 2000 through 4999 is RANK_B,
    /// 9000 through 11999 is RANK_S and 12000 or more is RANK_SS. _PreLoad overwrites all four.
    /// </summary>
    public int sRankThreshold_C         = 2000;                 //ランクCの閾値
    public int sRankThreshold_B         = 5000;                 //ランクBの閾値
    public int sRankThreshold_A         = 9000;                 //ランクAの閾値
    public int sRankThreshold_S         = 12000;                //ランクSの閾値

    /// <summary>
    /// Shared game state: song position, notes, per-lane judgements, gauge and score. Other classes
    /// read it through the static instance I.
    /// </summary>
    public OmniRhythmModel pTheModel = new OmniRhythmModel();   //モデルへのハンドル
    /// <summary>
    /// Path relative to Application.persistentDataPath. SaveReplayData overwrites this file and
    /// LoadReplayData reads it.
    /// </summary>
    public string pReplayName = "100pro.replay";                //リプレイファイル名


    //==============================メンバ変数==============================//

    //HpAudio
    private HpAudioAcb m_pAcbData;

    //指定ミリ秒以内のタップ判定
    private long m_lMiss, m_lGood, m_lGreat, m_lPerfect;        //判定幅(samples)
	/// <summary>
	/// Multi-finger tolerance in samples. Fingers whose tap began less than this long ago count
	/// toward a note's required finger count. It also widens, together with m_lGreat, the window in
	/// which a long-note finger counts as holding.
	/// </summary>
	private long m_lMulTap;										//多重タップを許容する時間幅(samples)

    //リプレイ
    private int m_sReplayIndex;
    /// <summary>
    /// True while a recorded session plays back. In that mode live input is discarded and judging
    /// runs only on recorded frame positions.
    /// </summary>
    private bool m_bReplayMode;
    /// <summary>
    /// Each entry is the song sample position of one recorded frame, added in Update during normal
    /// play. m_sReplayIndex is the next entry that _CheckProcessJudge will consume.
    /// </summary>
    private List<ReplayData> m_pReplayData;
	/// <summary>
	/// Replay playback position. _PrepareReplay advances it from frame time scaled by m_fReplayRate
	/// and copies it into pTheModel.lNowSample.
	/// </summary>
	private long m_lReplayPosition;
    /// <summary>
    /// Set when _CheckProcessJudge runs past the last recorded entry. _PrepareMusic and
    /// SetReplayFlag(true) clear it. _IsGameOver reports it in replay mode.
    /// </summary>
    private bool m_bReplayEnd;

    //レーン別の入力情報
    private List<List<OrTapInputData>> m_pInputListPerLane = new List<List<OrTapInputData>>();

    //判定対象のノートインデックス
    public List<int> pNowNoteIndex = new List<int>();

    //今フレームでの判定対象ノート
    private List<OrNote> m_pTargetNotes = new List<OrNote>();

    //フリック判定用のレーン別タップキャッシュ
    private List<int> m_pTapCache4Flick = new List<int>();

    //判定サポート
    public OrDef.eNOTE_JUDGE_TYPE eJudgeSupportMin = OrDef.eNOTE_JUDGE_TYPE.GREAT;   //これ以下の判定はsJudgeSupportCountを消費して1ランク上げる
    /// <summary>
    /// Remaining judgement upgrades. Whenever a judgement below eJudgeSupportMin appears, one unit
    /// is spent to raise it to eJudgeSupportMin. While any units remain, long notes are also
    /// treated as held.
    /// </summary>
    public int sJudgeSupportCount = 0;                                              //精度補助を行う回数

    //通常プレイ時ノート情報
    public List<OrTapInputData> pNowInputRaw;		//現在の入力情報（整理前）
    /// <summary>
    /// Turns raw touches into per-frame OrTapInputData for the current song sample and lane count.
    /// _PreLoad sets its flick threshold.
    /// </summary>
    private OrTapInput m_pTapInput = new OrTapInput();

	//====================
	// ムービー撮影用モード
	// 再生位置は常に進む、入力は無視
	//====================
	public bool bMovieMode;

    /// <summary>
    /// Scales the replay clock. At 2.0 the replay position moves two seconds of samples per real
    /// second. _CheckProcessJudge still consumes at most one recorded entry per frame.
    /// </summary>
    private float m_fReplayRate = 1.0f;

    //楽曲名
    private string m_pMusicName = "music";

    //歌詞
    public bool bShowLyrics = false;

    //演出ON/OFFフラグ
    private bool m_bRhythmEffectFlag = true;                //リズムゲームで演出を入れるか
    /// <summary>
    /// Copied from OmniRhythmParam in _PreLoad and read by other classes through the static
    /// getters. Those getters return true when no instance exists.
    /// </summary>
    private bool m_bRhythmSeFlag     = true;                //リズムゲームでSEを鳴らすか
    private bool m_bRhythmVoiceFlag  = true;                //リズムゲームでボイスを鳴らすか

    //曲鳴動時間計算用
    private eMUSIC_STATE m_eMusicState = eMUSIC_STATE.STOP; //音楽の状態

    //早送り巻き戻し時の同期ずれ再修正機構
    public int sLatency = 0;                                //音声とノートとの同期の猶予時間[ミリ秒]
    /// <summary>
    /// Song position at the last CRI sync. _ProcessNowSample resyncs once the clock runs more than
    /// one second of samples past it. Setting it to -1 on the PREPARE to PLAY transition forces a
    /// resync on the first playing frame whenever the clock is already past the first second.
    /// </summary>
    private long m_lPrevSyncedSample = 0L;                  //前回CRIシーケンサとのサンプル同期を行った時点での経過時間[ソング内サンプル]

    //リズムゲーム終了時の遷移先情報
    private int m_sMusicId;                                 //曲ID
    /// <summary>
    /// Returned by GetSongTitle, which returns an empty string when no instance exists.
    /// </summary>
    private string m_pSongTitle = null;                          //曲名

    /// <summary>
    /// Seconds of play accumulated from scaled Time.deltaTime while in PLAY. When the 3D live is
    /// omitted, _PrepareMusic uses it as the seek position because no live timeline exists.
    /// </summary>
    private float m_fUnityTime = 0.0f;                      //３Ｄモデル非表示の時用に取られたUnityTime

    //開始時ポーズ周り
    private bool m_bIsStarted = false;                      //ゲームスタートフラグ
    
    //３Ｄライブを省略するか
    private bool m_bOmit3D;

    //ノートの見た目の設定値
    private OrDef.eNOTE_VISUAL_TYPE m_eNoteVisualType;

    //イヤホンの抜け検出用
    float m_fPrevHeadsetCheckTime;                          //ヘッドセットの抜け検出に使う時間[sec]
    /// <summary>
    /// The headset is polled every 0.5 s of real time. Any change of connection state, in either
    /// direction, pauses the game.
    /// </summary>
    bool m_bPrevHeadsetConnected;                           //ヘッドセットの抜け検出に使う状態保存用

    //初回 Force かけるためにポーズしておく。
    private bool m_bInitialForcePauseTrgd;
    /// <summary>
    /// Scaled seconds left before the single automatic pause and resume that follows the start of
    /// play.
    /// </summary>
    private float m_fInitialForcePauseWait = 0.5f;


    //==============================メソッド==============================//

    //インスタンス
    public static OmniRhythmManager I = null;
    /// <summary>
    /// Registers this component as the static instance. Every static wrapper below goes through I,
    /// so the most recently woken instance is the one driven.
    /// </summary>
    public void Awake()
    {
        I = this;
	}
	
    //リソース破棄
    public void OnDestroy()
    {
        Destroy();

        I = null;
    }


    //リソースの破棄
    public void Destroy()
    {
        // Unloading is skipped when the audio manager is already gone or no ACB was loaded. This
        // lets teardown order vary.
        if (null != HpAudioManager.I && null != m_pAcbData)
        {
            HpAudioManager.UnloadAudioData(m_pAcbData);
        }

        if (null != OrRhythmView.I)
        {
            OrRhythmView.I.Destroy();
        }

        // With the flag cleared, Update returns immediately until StartGame runs _Init again.
        m_bIsStarted = false;
    }

	
	// Use this for initialization
	public void Start ()
    {
        // A fresh sync point. _Init resets it again when a game actually starts.
        m_lPrevSyncedSample = 0L;

        //初期ヘッドセット状態の取得
        m_bPrevHeadsetConnected = DetectHeadset.Detect();
	}


    //バックに回したら止まる処理
    public void OnApplicationFocus(bool bHasFocus)
    {
        // The focus argument is not read, so losing or regaining focus both invoke the view's
        // pause callback. OrRhythmView.I must exist here.
        OrRhythmView.I.CbPause();
    }


    //ホームボタンでポーズ処理
    public void OnApplicationPause(bool bPauseStatus)
    {
        // As with focus, the pause flag is ignored and the view's pause callback runs in both
        // directions.
        OrRhythmView.I.CbPause();
    }
		
	
	//メイン
	public void Update ()
    {
        // Nothing runs before _Init has set the started flag or after Destroy has cleared it.
        if (false == m_bIsStarted)
        {
            return;
        }

        //アクセサリタイプに変更があったらポーズを入れる
        if (m_fPrevHeadsetCheckTime + 0.5f < Time.realtimeSinceStartup)
        {
            // Uses real time since startup, so the poll keeps running while Time.timeScale is 0
            // during 2D pauses.
            bool bConnected = DetectHeadset.Detect();

            if (bConnected != m_bPrevHeadsetConnected)
            {
                OrRhythmView.I.CbPause();
            }

            m_bPrevHeadsetConnected = bConnected;
            m_fPrevHeadsetCheckTime = Time.realtimeSinceStartup;
        }

        //リズムゲーム開始の 0.5 秒後に一度ポーズと再開を行う
        if (m_bInitialForcePauseTrgd == false)
        {
            // Time.deltaTime is scaled, so the countdown stops while Time.timeScale is 0. In 2D
            // mode it therefore only advances once the music is playing.
            m_fInitialForcePauseWait -= Time.deltaTime;

            if(m_fInitialForcePauseWait < 0.0f)
            {
                // _Pause syncs the clock from CRI and stops the BGM. _Resume(-1) then prepares it
                // again at the current live or Unity time, which realigns audio and visuals once
                // shortly after the start.
                _Pause();
                _Resume(-1f);
                m_bInitialForcePauseTrgd = true;
            }
        }

        // Order matters. The clock advances or resyncs first, then a PREPARE state may switch to
        // PLAY, and last the replay position, if active, overrides the clock.
        _ProcessNowSample();
        _ProcessMusicState();
        _PrepareReplay();

		//入力処理
        if (false == bMovieMode)
		{
            //通常プレイ時入力データ取得
            pNowInputRaw = m_pTapInput.Update(pTheModel.lNowSample, _GetLaneNum());
            // Inputs on lanes that must not be judged are dropped before
            // _ProcessInputDataForEachLane indexes per-lane lists by lane ID.
            _RemovesTapInputOutsideRange();

            //新規タップが画面上で生まれたらフリック判定用のキャッシュテーブルをリセットする
            if (OrDef.TapTypeContains(pNowInputRaw, OrDef.eTAP_INPUT_TYPE.BEGIN))
            {
                // Any new touch anywhere resets every lane's flick-chain budget to 1. This allows
                // one more flick-chain judgement per lane.
                _ResetTapCacheforFLICKCHAIN_All();
            }
        }
        else
        {
            // Movie mode gets a fresh empty list each frame, so nothing downstream sees touches.
            pNowInputRaw = new List<OrTapInputData>();
        }

        if(OrRhythmView.GetIsPause() == true)
        {
            // Input is discarded rather than skipped, so judge routines still run and time-outs
            // can still produce LOST while paused.
            pNowInputRaw.Clear();
        }

        //再開／再接続ダイアログが表示されている間はインプットを受け付けない
        if (HpPracticeLiveController.IsDialogOpen())
        {
            // Clearing happens after the flick-budget reset above, so a touch that lands while the
            // dialog is open can still reset the budgets.
            pNowInputRaw.Clear();
        }

        //リプレイ用データセーブ
        if (!m_bReplayMode && 0L < pTheModel.lNowSample)
        {
            // During normal play every frame with a positive song position is recorded. Only the
            // sample position is stored; eTapInput is left at its default.
            ReplayData pData = new ReplayData();
            pData.lSample = pTheModel.lNowSample;
            m_pReplayData.Add(pData);
        }

        //判定処理
        bool bDoJudge = _CheckProcessJudge();

		//Movie モードは判定無視
		if( bMovieMode == true )
		{
			// Movie mode turns judging off even when _CheckProcessJudge allowed it, so neither
			// _ProcessJudge nor _ProcessScore runs.
			bDoJudge = false;
		}

        // Target notes are cleared every frame, even when judging is skipped. GetTargetNote
        // therefore returns null for any lane that produced no judgement this frame.
        _ResetTargetNotes();
        if (bDoJudge)
        {
            //パフォーマンス中は判定しない
            if (false == I.pTheModel.bPerformanceMode)
            {
                // In performance mode judge routines are not called, but scoring still runs on the
                // per-lane judgements held in the model.
                _ProcessJudge();
            }

            // Scoring runs on every frame that passed _CheckProcessJudge: each normal frame, and
            // each replay frame that consumed a recorded entry.
            _ProcessScore();
        }
	}


    //現在のモードにおけるレーン数を取得
    private int _GetLaneNum()
    {
        // One list of notes per lane. A_MODE loads a single list, so it has one lane. B_MODE gets
        // as many lanes as the reader produces.
        int sRet = pTheModel.pNotes.Count;
        return sRet;
    }
    
    //各レーン対象のノートを未選択状態にする
    private void _ResetTargetNotes()
    {
        // Rebuilt as one null slot per lane, so judge routines can assign by lane ID without
        // growing the list.
        m_pTargetNotes.Clear();
        for(int i = 0; i < _GetLaneNum(); ++i)
        {
            m_pTargetNotes.Add(null);
        }
    }

    //判定範囲外の受付けしたタップを消す
    private void _RemovesTapInputOutsideRange()
    {
		// Matches are collected first and removed afterwards, so the list is not changed while it
		// is being indexed.
		List<OrTapInputData> pCuttingList = new List<OrTapInputData>();

        //判定すべきでないレーンでの入力を消す
        for (int i = 0; i < pNowInputRaw.Count; ++i)
        {
            if (pNowInputRaw[i].IsLaneIdInvalid())
            {
                pCuttingList.Add(pNowInputRaw[i]);
            }
        }

        //対象情報消去処理
        for (int i = 0; i < pCuttingList.Count; ++i)
        {
            // List.Remove deletes the first matching element. Each collected entry is therefore
            // removed once.
            pNowInputRaw.Remove(pCuttingList[i]);
        }

        pCuttingList.Clear();
		pCuttingList = null;
    }

    //シンプルにレーン別でタップを管理する。
    private void _ProcessInputDataForEachLane()
    {
        //掃除してから。
        for (int i = 0; i < m_pInputListPerLane.Count; ++i)
        {
            // The per-lane lists are created once in _PreLoad and reused. Clearing them first
            // keeps the previous frame's touches out of this frame's judging.
            m_pInputListPerLane[i].Clear();
        }
        
        //レーン単位でリストを保持する。
        for (int i = 0; i < pNowInputRaw.Count; ++i)
        {
            OrTapInputData pInputData = pNowInputRaw[i];
            // One input can report several lane IDs and is added to each of those lanes. Two lanes
            // can therefore react to the same finger.
            List<int> pLaneIdList = pNowInputRaw[i].GetLaneId();

            for (int j = 0; j < pLaneIdList.Count; ++j)
            {
                int sLaneId = pLaneIdList[j];
                // The lane ID indexes the lists created from the lane count in _PreLoad. An ID at
                // or above that count would make the indexer throw.
                m_pInputListPerLane[sLaneId].Add(pInputData);
            }
        }

    }
	
	
	//音楽の再生状態を管理
	private void _ProcessMusicState()
	{
        // Runs every frame after the clock update. Only PREPARE changes state here.
        switch (m_eMusicState)
        {
            //再生準備完了待ち
            case eMUSIC_STATE.PREPARE:
                // After PrepareBgm, the playback reports Playing while still held. Resume with
                // PreparedPlayback then starts it, and the paused voices, SE and 2D or 3D visuals
                // are released together with it.
                if (HpAudioManager.I.sourceBGM.GetPlayback().GetStatus() == CriAtomExPlayback.Status.Playing)
                {
                    //準備済みの再生を開始
                    HpAudioManager.I.sourceBGM.GetPlayback().Resume(CriAtomEx.ResumeMode.PreparedPlayback);

                    //ボーカルの再生を再開
                    HpAudioManager.PauseResumeVoice(false);
                    HpAudioManager.PauseResumeMultiVoice(false);

                    //SEの再生を開始
                    HpAudioManager.PauseResumeSe(false);


                    //フラグを未初期化に状態
                    m_lPrevSyncedSample = -1L;

                    //状態を再生中に遷移
                    m_eMusicState = eMUSIC_STATE.PLAY;

                    //Scene2D用Unityタイムスケールを変更
                    if (m_bOmit3D)
                    {
                        // Restoring the time scale restarts scaled time, which feeds m_fUnityTime,
                        // the initial pause countdown and 2D animation.
                        Time.timeScale = 1f;

                        //停止中に止めていた２Ｄオブジェクトを動かす
                        if (null != OmniLiveManager2D.I)
                        {
                            OmniLiveManager2D.Pause(false);
                        }
                    }
                    //Scene3D用のライヴタイムを変更
                    else
                    {
                        if (null != OmniLiveManager.I)
                        {
                            // In 3D mode Time.timeScale is left alone; only the live manager's own
                            // timeline is resumed.
                            OmniLiveManager.Pause(false);
                        }
                    }
                }
                break;

            //曲再生中
            case eMUSIC_STATE.PLAY:
                // Accumulates only while playing. Because deltaTime is scaled, this stays in step
                // with 2D time and is what _PrepareMusic seeks to when 3D is omitted.
                m_fUnityTime += Time.deltaTime;
                break;

            //曲非再生中
            case eMUSIC_STATE.STOP:
                break;
        }
	}

    //CRI時間を更新
    //Update間隔が一定ではないから、CRIシーケンサの情報に時刻を修正する
    private void _ForceSyncCriTime()
    {
        int playbackPosition = 0;

        // The played-sample count is written straight into the model's clock. The second value it
        // fills in is only used below as a positivity check.
        HpAudioManager.I.sourceBGM.GetPlayback().GetNumPlayedSamples(
            ref pTheModel.lNowSample,
            ref playbackPosition);

        // The latency in milliseconds is converted to samples and subtracted, so notes are judged
        // later to match what is heard. At a 48000 rate, 30 ms becomes 1440 samples.
        if (0 < playbackPosition)
        {
            //再生位置をレイテンシ分ずらす
            pTheModel.lNowSample -= (long)(sLatency * OrDef.s_sSampleRate / 1000f);

            //再生位置が負にならないように修正
            if (pTheModel.lNowSample < 0L)
            {
                // Near the song start the latency shift could go negative. Clamping to 0 keeps the
                // clock at or above 0, and _ProcessJudge only runs at positive positions.
                pTheModel.lNowSample = 0L;
            }
        }

        // Records the sync point that _ProcessNowSample measures its one-second drift limit from.
        m_lPrevSyncedSample = pTheModel.lNowSample;
    }


    //一時停止処理
    private void _Pause()
    {
        //デシリアライズ中でないとき
        if (false == pTheModel.bDeserializing)
        {
            // The clock is synced before the BGM stops, so the paused position is the audio
            // position. While deserializing, the clock instead comes from the live time or the
            // saved time and is not overwritten.
            _ForceSyncCriTime();
        }

        // Stops the BGM; _PrepareMusic prepares it again on resume instead of continuing it.
        HpAudioManager.StopBgm(0f, HpAnimPlayer.eEASETYPE.EASE_IN, 1f);

        //ボーカルの再生を停止
        HpAudioManager.PauseResumeVoice(true);
        HpAudioManager.PauseResumeMultiVoice(true);

        //SEの再生を停止
        HpAudioManager.PauseResumeSe(true);

        //状態を休止に設定
        m_eMusicState = eMUSIC_STATE.STOP;

        // In 2D mode a time scale of 0 freezes scaled time: m_fUnityTime, the initial pause
        // countdown and 2D animation all stop. In 3D mode only the live manager is paused.
        if (m_bOmit3D)
        {
            //Scene2D用Unityタイムスケールを変更
            Time.timeScale = 0f;

            //停止中は２Ｄオブジェクトも止める。
            if (null != OmniLiveManager2D.I)
            {
                OmniLiveManager2D.Pause(true);
            }
        }
        else
        {
            //Scene3D用のライヴタイムを変更
            if (null != OmniLiveManager.I)
            {
                OmniLiveManager.Pause(true);
            }
        }

        
    }


    //一時停止解除処理
    private void _Resume(float fTime)
    {
        // Resumes at the current live or Unity time, or at fTime when it is positive.
        _PrepareMusic(fTime);
        // Clearing the deserialize flag stops _ProcessNowSample from taking the clock from live
        // time, and makes later pauses sync from CRI again.
        pTheModel.bDeserializing = false;
    }
    private void _Resume_100ProPractice(float fTime)
    {
        // Only a positive time seeks. Zero or negative resumes like _Resume.
        if (0.0f < fTime)
        {
            // The model rewinds its notes to fTime and returns each lane's next note index. Stale
            // target notes from before the seek are then cleared.
            pNowNoteIndex = pTheModel.Reset_100ProPractice(fTime, true);
            _ResetTargetNotes();

            // The clock, the sync point and the 2D time all jump to the seek point. At a 48000
            // rate, fTime 30 puts the clock at 1,440,000 samples.
            pTheModel.lNowSample = m_lPrevSyncedSample = (long)(OrDef.s_sSampleRate * fTime);
            m_fUnityTime = fTime;
        }

        _PrepareMusic(fTime);
        pTheModel.bDeserializing = false;
    }
	
	//現在経過サンプル数を更新する
	private void _ProcessNowSample()
	{
        // While a saved session is being restored, the clock follows the 3D live time each frame
        // instead of CRI.
        if ( true == pTheModel.bDeserializing)
        {
            if (null != OmniLiveManager.I)
            {
                float fLiveTime = OmniLiveManager.GetLiveTime();
                pTheModel.lNowSample = m_lPrevSyncedSample = (long)(OrDef.s_sSampleRate * fLiveTime);
            }
        }

        //再開／再接続ダイアログが表示されている間は判定ラインを動かさない
        if (HpPracticeLiveController.IsDialogOpen())
        {
            // While the dialog is open the clock is frozen, which also holds the judgement line in
            // place.
            return;
        }

		//再生している場合、再生位置を更新
		if( HpAudioManager.I.sourceBGM.IsPlayingBGM() && m_eMusicState == eMUSIC_STATE.PLAY )
		{	
            //最後にCRIシーケンサと同期した時刻から1秒以上経過した場合
            //同期ずれ修正　Update間隔が一定ではないから
            if (m_lPrevSyncedSample + (1L * OrDef.s_sSampleRate) < pTheModel.lNowSample)
            {
                // The clock advances by frame time, for example 0.016 s at 48000 adds 768 samples.
                // Once it runs more than one second of samples past the last sync, it is replaced
                // by the CRI playback position, which corrects drift from uneven frame intervals.
                _ForceSyncCriTime();
            }
            else
            {
                //時間を進める
                pTheModel.lNowSample += (long)(OrDef.s_sSampleRate * Time.deltaTime);
            }
        }
    }
    
    //現在サンプルをリプレイから取得する
    private void _PrepareReplay()
	{
        if (m_bReplayMode)
        {
            // The replay clock is independent of audio. At rate 1.0 and deltaTime 0.02 it moves
            // 960 samples at a 48000 rate.
            m_lReplayPosition += (long)(m_fReplayRate * (Time.deltaTime * OrDef.s_sSampleRate));
		    pTheModel.lNowSample = m_lReplayPosition;
        }
    }

    //判定を行うかチェック
    private bool _CheckProcessJudge()
    {
        //リプレイ時
        if (m_bReplayMode)
        {
            //リプレイ中は入力無効にする
            pNowInputRaw.Clear();

            //現在サンプルと次判定サンプルが一致しているか検査
            if (m_pReplayData != null)
            {
                // Entries are consumed in order. When the index reaches the count, the replay is
                // over.
                if (m_sReplayIndex < m_pReplayData.Count)
                {
                    ReplayData pRData = m_pReplayData[m_sReplayIndex];
                    // Once the clock reaches the next recorded frame, it is snapped back to that
                    // exact position. Judging then sees the same sample value as during recording.
                    if (pRData.lSample <= pTheModel.lNowSample)
                    {
                        //記録したサンプル位置に合わせてから判定する
                        pTheModel.lNowSample = pRData.lSample;

                        m_sReplayIndex++;
                        // At most one recorded frame is consumed per game frame, even if the
                        // replay clock has passed several.
                        return true;
                    }
                }
                else
                {
                    // The flag stays set until _PrepareMusic or SetReplayFlag(true) clears it.
                    m_bReplayEnd = true;
                }
            }
        }
        else
        {
            // In normal play, judging is allowed on every frame.
            return true;
        }

        // A replay frame whose next entry is still in the future is not judged or scored.
        return false;
    }

    //判定処理
    private void _ProcessJudge()
    {
        //初期化
        for (int i = 0; i < pTheModel.pParams4Multi.Count; ++i)
        {
            // Each lane's judgement is cleared every judging frame, so judge routines only report
            // results produced in this frame. Judging then waits while the clock is not positive;
            // _Init starts it at -1.
            pTheModel.pParams4Multi[i].ResetNoteJudge();
        }


        //スタート前は処理飛ばす
        if (0L < pTheModel.lNowSample)
        {
            //入力情報のまとめ
            _ProcessInputDataForEachLane();

            // Lanes are judged independently, one note per lane per frame.
            for (int l = 0; l < pTheModel.pNotes.Count; ++l)
            {
                //タップが起こったら、タップが起こったサンプルを保持しておく。
                if (OrDef.TapTypeContains(m_pInputListPerLane[l], OrDef.eTAP_INPUT_TYPE.BEGIN))
                {
                    // A new tap marks the start of hold accumulation. _JudgeLongNote measures held
                    // samples from this point, clamped to the note's start.
                    pTheModel.SetPrevHoldSample(pTheModel.lNowSample, l);
                }

                //現在見るノートのリスト
                List<OrNote> pNoteList = pTheModel.pNotes[l];

                //現在見るノートのインデックス
                int sNoteIndex = pNowNoteIndex[l];

                //当該レーンにまだノートが残っているとき
                if (sNoteIndex < pNoteList.Count)
                {
                    // The lane's oldest unfinished note. Later notes in the lane wait until this
                    // one has an end judgement.
                    OrNote pN = pNoteList[sNoteIndex];

                    //まだ判定が完了していないとき
                    if (pN.eJudgeKeyOff == OrDef.eNOTE_JUDGE_TYPE.NONE)
                    {
                        // The chain flag is tested before the note type, so a long or short note
                        // marked as part of a flick chain or slide uses the chain rules instead.
                        if (pN.eFlickChain == OrDef.eFLICKCHAINFLAG.TRUE || pN.eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_TAIL_FLICK)
                        {
                            _JudgeFLICKCHAINSNote(pN, l, m_pInputListPerLane[l]);
                        }
                        else if (pN.eFlickChain == OrDef.eFLICKCHAINFLAG.ZIGZAG || pN.eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_TAIL_FLICK_REV)
                        {
                            _JudgeZIGZAGNotes(pN, l, m_pInputListPerLane[l]);
                        }
                        else if (pN.eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_NEXT_LEFT || pN.eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_NEXT_RIGHT)
                        {
                            _JudgeSLIDE_MIDDLENote(pN, l, m_pInputListPerLane[l]);
                        }
                        else if (pN.eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_LEFT_RIGHT || pN.eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_RIGHT_LEFT)
                        {
                            _JudgeSLIDE_ZIGZAGNotes(pN, l, m_pInputListPerLane[l]);
                        }
                        else if (pN.eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_TAIL)
                        {
                            _JudgeSLIDE_TAILNote(pN, l, m_pInputListPerLane[l]);
                        }
                        else if (pN.IsLongNote())
                        {
                            // Notes reaching the final else are single-direction flick notes by
                            // elimination.
                            _JudgeLongNote(pN, l, m_pInputListPerLane[l]);
                        }
                        else if (pN.IsNonFlickShortNote())
                        {
                            _JudgeNonFlickShortNote(pN, l, m_pInputListPerLane[l]);
                        }
                        else if (pN.IsLeftRightFlickShortNote())
                        {
                            _JudgeDoubleFlickLeftRightShortNote(pN, l, m_pInputListPerLane[l]);
                        }
                        else if (pN.IsDoubleUplickShortNote())
                        {
                            _JudgeDoubleFlickDoubleUpShortNote(pN, l, m_pInputListPerLane[l]);
                        }
                        else
                        {
                            _JudgeSingleFlickShortNote(pN, l, m_pInputListPerLane[l]);
                        }
                    }

                    //判定が終わったノートは解放
                    if (pN.eJudgeKeyOff != OrDef.eNOTE_JUDGE_TYPE.NONE)
                    {
                        // A note is released only when it has an end judgement, including LOST or
                        // MISS. Judging a long note's start alone keeps the index on that note.
                        sNoteIndex++;
                        pNowNoteIndex[l] = sNoteIndex;
                    }
                }
            }
        }
    }

    //ロングノーツ判定
    private void _JudgeLongNote(OrNote pN, int sLaneId, List<OrTapInputData> pNowInputList)
    {
        //始点判定
        if (pN.eJudgeKeyOn == OrDef.eNOTE_JUDGE_TYPE.NONE)
        {
            // Positive when the input comes before the note time, negative when it comes after.
            // _JudgeUtil reports LOST once the value drops below -m_lGood.
            long lDiff = pN.lKeyOn - pTheModel.lNowSample;
            // Stays -1 when no finger began this frame, and is stored as the trace-line finger
            // when a judgement is made.
            int sFingerID = -1;

            //このレーンで新規タップ中の指があるか取得
            bool bNewTapExist = OrDef.TapTypeContainsEx(pNowInputList, out sFingerID, OrDef.eTAP_INPUT_TYPE.BEGIN);

            int sValidTapBeginCount = 0;
            // Counts fingers in this lane whose tap began less than m_lMulTap samples ago. A chord
            // needing two fingers accepts the second one within that span.
            pNowInputList.ForEach((OrTapInputData e) =>
            {
                //タップ開始から多重タップ許容時間内か検査する
                long lPrevNoteAgeSample = pTheModel.lNowSample - e.lTapBeginSample;
                if (lPrevNoteAgeSample < m_lMulTap)
                {
                    sValidTapBeginCount++;
                }
            });

            //必要な指の数と有効な指の数がそろっていればタップ判定へ移行
            if (pN.GetNeedTapCount() <= sValidTapBeginCount)
            {
                // With enough fingers, the timing judgement is final for this frame.
                pTheModel.SetNowJudge(_JudgeUtil(lDiff, bNewTapExist), sLaneId);
            }
            else
            {
                OrDef.eNOTE_JUDGE_TYPE eTmp = _JudgeUtil(lDiff, bNewTapExist);

                // Passing the note without enough fingers is reported as LOST right away.
                if(eTmp == OrDef.eNOTE_JUDGE_TYPE.LOST)
                {
                    pTheModel.SetNowJudge(OrDef.eNOTE_JUDGE_TYPE.LOST, sLaneId);
                }

                //暫定で入れておく
                if (eTmp != OrDef.eNOTE_JUDGE_TYPE.NONE && pN.lJudgeKeyOnSample == 0L)
                {
                    // The first frame that yields any judgement records a provisional result and
                    // its sample. A value of 0 means no provisional result yet.
                    pN.lJudgeKeyOnSample = pTheModel.lNowSample;
                    pN.eJudgeKeyOnTmp = eTmp;
                }

                //暫定情報が入っているとき
                if (pN.lJudgeKeyOnSample != 0L)
                {
                    // The tolerance is measured from the provisional sample. Missing fingers can
                    // still arrive until m_lMulTap samples have passed.
                    long lDiffFromLostLimit = pTheModel.lNowSample - pN.lJudgeKeyOnSample;

                    //多重タップ許容時間を過ぎたとき
                    if (m_lMulTap < lDiffFromLostLimit)
                    {
                        //指がそろわなかったので good に詰める
                        if ((int)OrDef.eNOTE_JUDGE_TYPE.GOOD < (int)pN.eJudgeKeyOnTmp)
                        {
                            // When the fingers never became complete, anything better than GOOD is
                            // capped at GOOD. A provisional PERFECT therefore ends as GOOD, while
                            // a provisional MISS stays MISS.
                            pN.eJudgeKeyOnTmp = OrDef.eNOTE_JUDGE_TYPE.GOOD;
                        }

                        //現在の判定を記録
                        pTheModel.SetNowJudge(pN.eJudgeKeyOnTmp, sLaneId);
                    }
                }
            }

            //精度補助を行うとき
            if (0 < sJudgeSupportCount
             && OrDef.eNOTE_JUDGE_TYPE.NONE != pTheModel.GetNowJudge(sLaneId)
             && pTheModel.GetNowJudge(sLaneId) < eJudgeSupportMin)
            {
                //精度補助の回数を消費
                sJudgeSupportCount--;

                //判定補正
                pTheModel.SetNowJudge(eJudgeSupportMin, sLaneId);
            }

            //判定によって処理を分ける
            if (OrDef.eNOTE_JUDGE_TYPE.NONE != pTheModel.GetNowJudge(sLaneId))
            {
                //モデルへの反映はここから
                m_pTargetNotes[sLaneId] = pN;
                // A start judgement makes this note the lane's target for scoring. _ProcessScore
                // stores its start score while the end judgement is still NONE.
                m_pTargetNotes[sLaneId].eJudgeKeyOn = pTheModel.GetNowJudge(sLaneId);

                //始点がロストなら終点もロスト
                if (m_pTargetNotes[sLaneId].eJudgeKeyOn == OrDef.eNOTE_JUDGE_TYPE.LOST)
                {
                    // A LOST start ends the note immediately, so the lane index moves on this
                    // frame.
                    m_pTargetNotes[sLaneId].eJudgeKeyOff = OrDef.eNOTE_JUDGE_TYPE.LOST;
                    pTheModel.SetNowJudge(OrDef.eNOTE_JUDGE_TYPE.LOST, sLaneId);
                }

                //始点がミスなら終点もミス
                if (m_pTargetNotes[sLaneId].eJudgeKeyOn == OrDef.eNOTE_JUDGE_TYPE.MISS)
                {
                    // A MISS start also ends the note, so no hold score is collected.
                    m_pTargetNotes[sLaneId].eJudgeKeyOff = OrDef.eNOTE_JUDGE_TYPE.MISS;
                    pTheModel.SetNowJudge(OrDef.eNOTE_JUDGE_TYPE.MISS, sLaneId);
                }

                //ノートの種類
                pTheModel.SetNowNoteType(pN.eType, sLaneId);

                //トレースラインに使用する指のIDを登録しておく
                pN.sFirstFingerId = sFingerID;
            }

        }

        //終点判定
        else if (pN.eJudgeKeyOff == OrDef.eNOTE_JUDGE_TYPE.NONE)
        {
            // End phase. The timing is measured against the note's release time.
            long lDiff = pN.lKeyOff - pTheModel.lNowSample;

            //押し続けている有効な指の数
            int sValidHoldCount = 0;

            // Counts fingers in this lane that began no earlier than the start window and have not
            // ended. Zero such fingers is treated as a release.
            pNowInputList.ForEach((OrTapInputData e) =>
            {
                // Example: with lKeyOn 100000, m_lGreat 2400 and m_lMulTap 4800, fingers that
                // began after sample 92800 are counted.
                long lValidTime = pN.lKeyOn - m_lGreat - m_lMulTap;
                long lDiffLast = e.lTapBeginSample - lValidTime;

                //始点以降に押されて、まだ離されていない指を数える
                if (0L < lDiffLast && !OrDef.IsTapEnd(e.eTapInputType))
                {
                    sValidHoldCount++;
                }
            });

            // Within plus or minus m_lGood of the end, a flick long note accepts an ending or
            // still-held flick in its own direction. That flick zeroes the hold count, so it is
            // judged as a release.
            bool bFlickUpEnd = false;
            bool bFlickDownEnd = false;
            bool bFlickLeftEnd = false;
            bool bFlickRightEnd = false;

            //終点付近で、フリックしなければならないとき
            if ((-m_lGood < lDiff) && (lDiff < m_lGood))
			{
				//上フリックの終点検査
                if (pN.eType == OrDef.eNOTE_TYPE.LONG_FLICK_UP)
				{
                    //上フリック終了ジェスチャが来ていないか検査
                    if (OrDef.TapTypeContains(pNowInputList, OrDef.eTAP_INPUT_TYPE.END_FLICK_UP))
					{
						bFlickUpEnd = true;
					}

					//フリックしたまま押しているか検査
					if (OrDef.TapTypeContains(pNowInputList, OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_UP))
                    {
						// A flick the finger is still holding counts the same as one that has
						// ended.
						bFlickUpEnd = true;
					}
				}

				//下フリックの終点検査
				if(pN.eType == OrDef.eNOTE_TYPE.LONG_FLICK_DOWN)
				{
					//下フリック終了ジェスチャが来ていないか検査
                    if (OrDef.TapTypeContains(pNowInputList, OrDef.eTAP_INPUT_TYPE.END_FLICK_DOWN))
					{
						bFlickDownEnd = true;
					}

					//フリックしたまま押しているか検査
                    if (OrDef.TapTypeContains(pNowInputList, OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_DOWN))
                    {
						bFlickDownEnd = true;
					}
				}

				//左フリックの終点検査
                if (pN.eType == OrDef.eNOTE_TYPE.LONG_FLICK_LEFT)
				{
                    //左フリック終了ジェスチャが来ていないか検査
                    if (OrDef.TapTypeContains(pNowInputList, OrDef.eTAP_INPUT_TYPE.END_FLICK_LEFT))
                    {
						bFlickLeftEnd = true;
					}

					//フリックしたまま押しているか検査
                    if (OrDef.TapTypeContains(pNowInputList, OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_LEFT))
                    {
						bFlickLeftEnd = true;
					}
				}

				//右フリックの終点検査
                if (pN.eType == OrDef.eNOTE_TYPE.LONG_FLICK_RIGHT)
				{
                    //右フリック終了ジェスチャが来ていないか検査
                    if (OrDef.TapTypeContains(pNowInputList, OrDef.eTAP_INPUT_TYPE.END_FLICK_RIGHT))
                    {
						bFlickRightEnd = true;
					}

					//フリックしたまま押しているか検査
                    if (OrDef.TapTypeContains(pNowInputList, OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_RIGHT))
                    {
						bFlickRightEnd = true;
					}
				}

				//いずれかのフリック終点チェックが成功してたとき
				if(bFlickUpEnd || bFlickLeftEnd || bFlickDownEnd || bFlickRightEnd)
				{
					//押している指の数をクリア
					sValidHoldCount = 0;
				}
			}



            //判定を記録する
            pTheModel.SetNowJudge(_JudgeUtil(lDiff, (0 == sValidHoldCount)), sLaneId);

            //モデルへの反映はここから
            if (OrDef.eNOTE_JUDGE_TYPE.NONE != pTheModel.GetNowJudge(sLaneId))
            {
                //フリックできてない時は明示的に miss
                if (
                    ( pN.eType == OrDef.eNOTE_TYPE.LONG_FLICK_UP && false == bFlickUpEnd )
	             || ( pN.eType == OrDef.eNOTE_TYPE.LONG_FLICK_DOWN && false == bFlickDownEnd )
	             || ( pN.eType == OrDef.eNOTE_TYPE.LONG_FLICK_LEFT && false == bFlickLeftEnd )
	             || ( pN.eType == OrDef.eNOTE_TYPE.LONG_FLICK_RIGHT && false == bFlickRightEnd ) )
			    {
				    // For flick long notes, a release without the matching flick direction becomes
				    // MISS, whatever its timing.
				    pTheModel.SetNowJudge( OrDef.eNOTE_JUDGE_TYPE.MISS, sLaneId );	
			    }

                //終点の判定は始点の判定より良くしない
                if (pN.eJudgeKeyOn < pTheModel.GetNowJudge(sLaneId))
                {
                    // The end judgement is capped at the start judgement. A GREAT start and a
                    // PERFECT release give GREAT.
                    pTheModel.SetNowJudge(pN.eJudgeKeyOn, sLaneId);
                }

                m_pTargetNotes[sLaneId] = pN;
                // Setting the end judgement finishes the note, and _ProcessScore then adds its
                // hold bonus.
                m_pTargetNotes[sLaneId].eJudgeKeyOff = pTheModel.GetNowJudge(sLaneId);

                //ノートの種類
                pTheModel.SetNowNoteType(pN.eType, sLaneId);
                
                //終点判定が出たらロングノートを終了させる。
                pTheModel.SetFlagExitLongNote(true, sLaneId);
            }
        }

        //押し続けている指を数える
        int sValidHoldingCount = 0;

        // This second count includes fingers that already ended this frame. The release frame
        // therefore still accumulates hold time.
        pNowInputList.ForEach((OrTapInputData e) =>
        {
            long lValidTime = pN.lKeyOn - m_lGreat - m_lMulTap;
            long lDiffLast = e.lTapBeginSample - lValidTime;

            //始点以降に押された指のとき
            if ( ( 0L < lDiffLast) )
            {
                sValidHoldingCount++;
            }
        });

        //精度補助をする時、Tap されている扱いにする
        if (0 < sJudgeSupportCount)
        {
            // While judgement support units remain, the note counts as held by the required number
            // of fingers even with no touch.
            sValidHoldingCount = pN.GetNeedTapCount();
        }

        //有効な指が存在するとき
        if (0 < sValidHoldingCount)
        {
            //始点と終点の間にいるとき
            if (pN.lKeyOn <= pTheModel.lNowSample && pTheModel.lNowSample <= pN.lKeyOff)
            {
                //現在ホールド中の長押しノーツを持っておく。
                pTheModel.SetNowHoldingNote(pN, sLaneId);
            }
            
            //現在ホールド中のノートがあるとき
            if (null != pTheModel.GetNowHoldingNote(sLaneId))
            {
                //前回処理時からの差を求める。
                long lPrevSample = pTheModel.GetPrevHoldSample(sLaneId);
                long lNowSample = pTheModel.lNowSample;

                //前回タップ時刻が始点時刻よりも古い時、前回タップ時刻を始点時刻に詰める
                if (lPrevSample < pN.lKeyOn)
                {
                    // Accumulation is clamped to the note span. With prev 1000, lKeyOn 1500, now
                    // 2300 and lKeyOff 4000, 800 samples are added.
                    lPrevSample = pN.lKeyOn;
                }

                //現在サンプルが終点時刻を超えているとき
                //終点時刻を現在サンプルに詰める
                if (pN.lKeyOff < lNowSample)
                {
                    // Frames after the release time add nothing beyond lKeyOff.
                    lNowSample = pN.lKeyOff;
                }

                //処理をしたサンプル数を記録
                long lHoldSample = lNowSample - lPrevSample;

                //マイナスなら0で
                if (lHoldSample < 0L)
                {
                    // A previous sample later than the clamped current one would give a negative
                    // span, so it is treated as zero.
                    lHoldSample = 0L;
                }

                //処理をしたサンプル数を積む
                pN.lValidHoldCount += lHoldSample;
            }

            //現在サンプルを記録する
            pTheModel.SetPrevHoldSample(pTheModel.lNowSample, sLaneId);
        }

        //ホールド中に指が離れたとき
        else if ((pN.eJudgeKeyOn != OrDef.eNOTE_JUDGE_TYPE.NONE) &&
                 ((pN.lKeyOn <= pTheModel.lNowSample) && (pTheModel.lNowSample <= pN.lKeyOff) &&
                  (pN.eJudgeKeyOff == OrDef.eNOTE_JUDGE_TYPE.NONE)))
        {
            // Losing every finger between start and end, after the start was judged, makes the
            // note a MISS.
            pN.eJudgeKeyOff = OrDef.eNOTE_JUDGE_TYPE.MISS;
            pTheModel.SetNowJudge(OrDef.eNOTE_JUDGE_TYPE.MISS, sLaneId);

            //現在ホールド中の長押しノーツを取り消しておく。
            pTheModel.SetNowHoldingNote(null, sLaneId);
        }
    }


    //通常ノーツ(HOLD ON OFF 無し)判定
    private void _JudgeNonFlickShortNote(OrNote pN, int sLaneId, List<OrTapInputData> pNowInputList)
    {
        // Single-tap note. The same multi-finger tolerance as a long note's start applies.
        long lDiff = pN.lKeyOn - pTheModel.lNowSample;
        int sFingerID = -1;

        //このレーンで新規タップ中の指があるか取得
        bool bNewTapExist = OrDef.TapTypeContainsEx(pNowInputList, out sFingerID, OrDef.eTAP_INPUT_TYPE.BEGIN);

        int sValidTapBeginCount = 0;
        pNowInputList.ForEach((OrTapInputData e) =>
        {
            //タップ開始から多重タップ許容時間内か検査する
            long lPrevNoteAgeSample = pTheModel.lNowSample - e.lTapBeginSample;
            if (lPrevNoteAgeSample < m_lMulTap)
            {
                sValidTapBeginCount++;
            }
        });

        //必要な指の数と有効な指の数がそろっていればタップ判定へ移行
        if (pN.GetNeedTapCount() <= sValidTapBeginCount)
        {
            pTheModel.SetNowJudge(_JudgeUtil(lDiff, bNewTapExist), sLaneId);
        }
        else
        {
            OrDef.eNOTE_JUDGE_TYPE eTmp = _JudgeUtil(lDiff, bNewTapExist);

            if (eTmp == OrDef.eNOTE_JUDGE_TYPE.LOST)
            {
                pTheModel.SetNowJudge(OrDef.eNOTE_JUDGE_TYPE.LOST, sLaneId);
            }

            //暫定で入れておく
            if (eTmp != OrDef.eNOTE_JUDGE_TYPE.NONE && pN.lJudgeKeyOnSample == 0L)
            {
                pN.lJudgeKeyOnSample = pTheModel.lNowSample;
                pN.eJudgeKeyOnTmp = eTmp;
            }

            if (pN.lJudgeKeyOnSample != 0L)
            {

                long lDiffFromLostLimit = pTheModel.lNowSample - pN.lJudgeKeyOnSample;

                //多重タップ許容時間を過ぎたとき
                if (m_lMulTap < lDiffFromLostLimit)
                {
                    //指がそろわなかったので good に詰める
                    if ((int)OrDef.eNOTE_JUDGE_TYPE.GOOD < (int)pN.eJudgeKeyOnTmp)
                    {
                        pN.eJudgeKeyOnTmp = OrDef.eNOTE_JUDGE_TYPE.GOOD;
                    }

                    //現在の判定を記録
                    pTheModel.SetNowJudge(pN.eJudgeKeyOnTmp, sLaneId);
                }
            }
        }

        //判定によって処理を分ける
        if (OrDef.eNOTE_JUDGE_TYPE.NONE != pTheModel.GetNowJudge(sLaneId))
        {
            //モデルへの反映はここから
            m_pTargetNotes[sLaneId] = pN;
            // Tap notes are finished in one step: the result goes to eJudgeKeyOff while
            // eJudgeKeyOn is left as it was. Judgement support for these notes is applied later in
            // _ProcessScore.
            m_pTargetNotes[sLaneId].eJudgeKeyOff = pTheModel.GetNowJudge(sLaneId);

            //ノートの種類
            pTheModel.SetNowNoteType(pN.eType, sLaneId);

            //トレースラインに使用する指のIDを登録しておく
            pN.sFirstFingerId = sFingerID;
        }
    }


    //ダブルフリック（左右）ノート判定
    private void _JudgeDoubleFlickLeftRightShortNote(OrNote pN, int sLaneId, List<OrTapInputData> pNowInputList)
    {
        // Two-step note. A new tap judges the start against lKeyOn; two opposite horizontal flicks
        // judged against lKeyOff then complete it.
        long lDiff = pN.lKeyOn - pTheModel.lNowSample;

        //新規タップがあったか検査
        bool bNewTapExist = OrDef.TapTypeContains(pNowInputList, OrDef.eTAP_INPUT_TYPE.BEGIN);

        //始点の判定
        OrDef.eNOTE_JUDGE_TYPE eJudgeForStart = _JudgeUtil(lDiff, bNewTapExist);

        //始点判定が済んでないときだけ処理する
        if (pN.eJudgeKeyOn == OrDef.eNOTE_JUDGE_TYPE.NONE)
        {
            if (OrDef.eNOTE_JUDGE_TYPE.NONE != eJudgeForStart)
            {
                // The start judgement is set once and kept. Later frames only examine the flicks.
                pN.eJudgeKeyOn = eJudgeForStart;
            }
        }

        //終了判定
        long lDiffFlickEnd = pN.lKeyOff - pTheModel.lNowSample;

        bool bFlickLeftEnd = false;
        bool bFlickRightEnd = false;

        int sFingerID = -1;

        //左右フリックの終点検査
        pNowInputList.ForEach((OrTapInputData e) =>
        {
            // Flicks from the finger already used for the first flick are ignored, so the second
            // direction has to come from another finger.
            if (e.eTapInputType == OrDef.eTAP_INPUT_TYPE.END_FLICK_LEFT || e.eTapInputType == OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_LEFT)
            {
                if (e.sFingerID != pN.sFirstFingerId)
                {
                    bFlickLeftEnd = true;
                    sFingerID = e.sFingerID;
                }
            }

            if (e.eTapInputType == OrDef.eTAP_INPUT_TYPE.END_FLICK_RIGHT || e.eTapInputType == OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_RIGHT)
            {
                if (e.sFingerID != pN.sFirstFingerId)
                {
                    bFlickRightEnd = true;
                    sFingerID = e.sFingerID;
                }
            }
        });

        //いずれかのフリックがあったか
        bool bFlickEnd = bFlickLeftEnd || bFlickRightEnd;

        //判定
        OrDef.eNOTE_JUDGE_TYPE eJudgeForFlickEnd = _JudgeUtil(lDiffFlickEnd, bFlickEnd);

        //始点判定が済んでいないときは終点判定しない
        if (pN.eJudgeKeyOn == OrDef.eNOTE_JUDGE_TYPE.NONE)
        {
            eJudgeForFlickEnd = OrDef.eNOTE_JUDGE_TYPE.NONE;
        }


        //最終判定
        OrDef.eNOTE_JUDGE_TYPE eJudgeResult = OrDef.eNOTE_JUDGE_TYPE.NONE;

        //判定が成立したか
        bool bNeedJudge = false;

        //左右両方のフリックがあったとき
        if (bFlickLeftEnd && bFlickRightEnd)
        {
            //終点判定を判定結果とする
            eJudgeResult = eJudgeForFlickEnd;

            // Both directions in the same frame complete the note with the end timing judgement.
            bNeedJudge = true;
        }

        //最初のフリックの指がまだ無い場合
        else if (pN.sFirstFingerId < 0)
        {
            // The first flick is remembered only when it lands inside the timing windows. A flick
            // too early to judge, or after LOST, does not count as the first.
            if (OrDef.eNOTE_JUDGE_TYPE.NONE != eJudgeForFlickEnd
                && OrDef.eNOTE_JUDGE_TYPE.LOST != eJudgeForFlickEnd)
            {
                //指のIDと方向を記憶しておく
                if (bFlickLeftEnd)
                {
                    pN.sFirstFingerId = sFingerID;
                    pN.eFirstFlick = OrDef.eFirstFlick.LEFT;
                }
                else if (bFlickRightEnd)
                {
                    pN.sFirstFingerId = sFingerID;
                    pN.eFirstFlick = OrDef.eFirstFlick.RIGHT;
                }
                else if (eJudgeForFlickEnd == OrDef.eNOTE_JUDGE_TYPE.LOST)
                {
                    eJudgeResult = eJudgeForFlickEnd;
                }
            }
            else if (eJudgeForFlickEnd == OrDef.eNOTE_JUDGE_TYPE.LOST)
            {
                eJudgeResult = eJudgeForFlickEnd;
            }
        }

        //最初のフリックの指が既にあるとき、逆方向のフリックで成立
        else if (OrDef.eNOTE_JUDGE_TYPE.NONE != eJudgeForFlickEnd
        && OrDef.eNOTE_JUDGE_TYPE.LOST != eJudgeForFlickEnd)
        {
            // With a first flick recorded, only the opposite direction completes the note. A
            // repeat of the same direction is ignored.
            if (bFlickRightEnd && pN.eFirstFlick == OrDef.eFirstFlick.LEFT)
            {
                eJudgeResult = eJudgeForFlickEnd;
                bNeedJudge = true;
            }
            else if (bFlickLeftEnd && pN.eFirstFlick == OrDef.eFirstFlick.RIGHT)
            {
                eJudgeResult = eJudgeForFlickEnd;
                bNeedJudge = true;
            }
            else if (eJudgeForFlickEnd == OrDef.eNOTE_JUDGE_TYPE.LOST)
            {
                eJudgeResult = eJudgeForFlickEnd;
            }
        }
        else if (eJudgeForFlickEnd == OrDef.eNOTE_JUDGE_TYPE.LOST)
        {
            eJudgeResult = eJudgeForFlickEnd;
        }

        //最終判定が何かの結果を含んでいるとき
        if (OrDef.eNOTE_JUDGE_TYPE.NONE != eJudgeResult)
        {
            //ロスト以外は始点の判定を使う
            if (OrDef.eNOTE_JUDGE_TYPE.MISS <= eJudgeResult)
            {
                // A completed note scores with its start judgement, so the flicks only confirm it.
                // A LOST result is kept as LOST.
                pN.eJudgeKeyOff = pN.eJudgeKeyOn;
            }
            else
            {
                pN.eJudgeKeyOff = eJudgeResult;
            }

			//フリックが成立していないときはミス
			if( pN.eJudgeKeyOff != OrDef.eNOTE_JUDGE_TYPE.LOST
			&& bNeedJudge == false )
			{
				pN.eJudgeKeyOff = OrDef.eNOTE_JUDGE_TYPE.MISS;
			}

            pTheModel.SetNowJudge(pN.eJudgeKeyOff, sLaneId);

            //モデルへの反映はここから
            m_pTargetNotes[sLaneId] = pN;
            m_pTargetNotes[sLaneId].eJudgeKeyOff = pTheModel.GetNowJudge(sLaneId);

            //ノートの種類
            pTheModel.SetNowNoteType(pN.eType, sLaneId);
        }
    }


    //ダブルフリック（上上）ノート判定
    private void _JudgeDoubleFlickDoubleUpShortNote(OrNote pN, int sLaneId, List<OrTapInputData> pNowInputList)
    {
        // Two upward flicks from fingers other than the first recorded one complete this note.
        // They may come in one frame or across frames.
        long lDiff = pN.lKeyOn - pTheModel.lNowSample;

        //新規タップがあったか検査
        bool bNewTapExist = OrDef.TapTypeContains(pNowInputList, OrDef.eTAP_INPUT_TYPE.BEGIN);

        OrDef.eNOTE_JUDGE_TYPE eJudgeForStart = _JudgeUtil(lDiff, bNewTapExist);

        //始点判定が済んでないときだけ処理する
        if (pN.eJudgeKeyOn == OrDef.eNOTE_JUDGE_TYPE.NONE)
        {
            if (OrDef.eNOTE_JUDGE_TYPE.NONE != eJudgeForStart)
            {
                pN.eJudgeKeyOn = eJudgeForStart;
            }
        }

        //終了判定
        long lDiffFlickEnd = pN.lKeyOff - pTheModel.lNowSample;

        bool bTapEnd = false;
        int sFingerID = -1;

        //上フリックしている指を検査
        int sFlickUpCount = 0;
        pNowInputList.ForEach((OrTapInputData e) =>
        {
            if (e.eTapInputType == OrDef.eTAP_INPUT_TYPE.END_FLICK_UP || e.eTapInputType == OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_UP)
            {
                //最初のフリックで判定した指はスキップ
                if (e.sFingerID != pN.sFirstFingerId)
                {
                    bTapEnd = true;
                    sFingerID = e.sFingerID;
                    // Counts upward flicks by input entry. Two entries from different fingers in
                    // one frame satisfy the two-flick rule.
                    sFlickUpCount++;
                }
            }
        });

        //終点判定
        OrDef.eNOTE_JUDGE_TYPE eJudgeForFlickEnd = _JudgeUtil(lDiffFlickEnd, bTapEnd);

        //始点判定が済んでいないときは終点判定しない
        if (pN.eJudgeKeyOn == OrDef.eNOTE_JUDGE_TYPE.NONE)
        {
            eJudgeForFlickEnd = OrDef.eNOTE_JUDGE_TYPE.NONE;
        }

        //最終判定
        OrDef.eNOTE_JUDGE_TYPE eJudgeResult = OrDef.eNOTE_JUDGE_TYPE.NONE;

        //判定が成立したか
        bool bNeedJudge = false;

        //2本の指で上フリックしたとき
        if (2 <= sFlickUpCount)
        {
            //終点判定を判定結果とする
            eJudgeResult = eJudgeForFlickEnd;
            // Two flicks at once complete the note without needing a recorded first finger.
            bNeedJudge = true;
        }

        //最初のフリックの指がまだ無い場合
        else if (pN.sFirstFingerId < 0)
        {
            // Only an in-window flick is kept as the first finger. LOST ends the note.
            if (OrDef.eNOTE_JUDGE_TYPE.NONE != eJudgeForFlickEnd
                && OrDef.eNOTE_JUDGE_TYPE.LOST != eJudgeForFlickEnd)
            {
                //指のIDを記憶しておく
                pN.sFirstFingerId = sFingerID;
            }

            else if (OrDef.eNOTE_JUDGE_TYPE.LOST == eJudgeForFlickEnd)
            {
                eJudgeResult = eJudgeForFlickEnd;
            }
        }

        //最初のフリックの指が既にあるとき
        else if (OrDef.eNOTE_JUDGE_TYPE.NONE != eJudgeForFlickEnd
            && OrDef.eNOTE_JUDGE_TYPE.LOST != eJudgeForFlickEnd)
        {
            // Any in-window upward flick from another finger after the first completes the note.
            eJudgeResult = eJudgeForFlickEnd;
            bNeedJudge = true;
        }
        else if (OrDef.eNOTE_JUDGE_TYPE.LOST == eJudgeForFlickEnd)
        {
            eJudgeResult = eJudgeForFlickEnd;
        }

        //最終判定が何かの結果を含んでいるとき
        if (OrDef.eNOTE_JUDGE_TYPE.NONE != eJudgeResult)
        {
            //ロスト以外は始点の判定を使う
            if (OrDef.eNOTE_JUDGE_TYPE.MISS <= eJudgeResult)
            {
                pN.eJudgeKeyOff = pN.eJudgeKeyOn;
            }
            else
            {
                pN.eJudgeKeyOff = eJudgeResult;
            }

			//フリックが成立していないときはミス
			if( pN.eJudgeKeyOff != OrDef.eNOTE_JUDGE_TYPE.LOST
			&& bNeedJudge == false )
			{
				pN.eJudgeKeyOff = OrDef.eNOTE_JUDGE_TYPE.MISS;
			}

            pTheModel.SetNowJudge(pN.eJudgeKeyOff, sLaneId);

            //モデルへの反映はここから
            m_pTargetNotes[sLaneId] = pN;
            m_pTargetNotes[sLaneId].eJudgeKeyOff = pTheModel.GetNowJudge(sLaneId);

            //ノートの種類
            pTheModel.SetNowNoteType(pN.eType, sLaneId);
        }
    }

	
	

    //フリックのみノート判定
    private void _JudgeSingleFlickShortNote(OrNote pN, int sLaneId, List<OrTapInputData> pNowInputList)
    {
        // Single flick note. A new tap judges the start; a flick in the note's own direction,
        // judged against lKeyOff, completes it.
        long lDiff = pN.lKeyOn - pTheModel.lNowSample;

        //新規タップがあったか検査
        bool bNewTapExist = OrDef.TapTypeContains(pNowInputList, OrDef.eTAP_INPUT_TYPE.BEGIN);

        //始点の判定
        OrDef.eNOTE_JUDGE_TYPE eJudgeForStart = _JudgeUtil(lDiff, bNewTapExist);

        //始点判定が済んでないときだけ処理する
        if (pN.eJudgeKeyOn == OrDef.eNOTE_JUDGE_TYPE.NONE)
        {
            if (OrDef.eNOTE_JUDGE_TYPE.NONE != eJudgeForStart)
            {
                pN.eJudgeKeyOn = eJudgeForStart;
            }
        }

        //終了判定
        long lDiffFlickEnd = pN.lKeyOff - pTheModel.lNowSample;

        int sFingerID = -1;
        bool bFlickEnd = false;


        //ノートの方向のフリックがあるか検査
        switch (pN.eType)
        {
            case OrDef.eNOTE_TYPE.FLICK_UP:
                // Finds an ended or still-held flick in the note's direction. The finger that made
                // it becomes the trace-line finger.
                bFlickEnd = OrDef.TapTypeContainsEx_OR(pNowInputList, out sFingerID, OrDef.eTAP_INPUT_TYPE.END_FLICK_UP, OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_UP);
                break;

            case OrDef.eNOTE_TYPE.FLICK_DOWN:
                bFlickEnd = OrDef.TapTypeContainsEx_OR(pNowInputList, out sFingerID, OrDef.eTAP_INPUT_TYPE.END_FLICK_DOWN, OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_DOWN);
                break;

            case OrDef.eNOTE_TYPE.FLICK_LEFT:
                bFlickEnd = OrDef.TapTypeContainsEx_OR(pNowInputList, out sFingerID, OrDef.eTAP_INPUT_TYPE.END_FLICK_LEFT, OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_LEFT);
                break;

            case OrDef.eNOTE_TYPE.FLICK_RIGHT:
                bFlickEnd = OrDef.TapTypeContainsEx_OR(pNowInputList, out sFingerID, OrDef.eTAP_INPUT_TYPE.END_FLICK_RIGHT, OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_RIGHT);
                break;
        }

        //判定
        OrDef.eNOTE_JUDGE_TYPE eJudgeForFlickEnd = _JudgeUtil(lDiffFlickEnd, bFlickEnd || OrDef.TapTypeContains(pNowInputList, OrDef.eTAP_INPUT_TYPE.END_NORMAL));

        //始点判定が済んでいないときは終点判定しない
        if (pN.eJudgeKeyOn == OrDef.eNOTE_JUDGE_TYPE.NONE)
        {
            eJudgeForFlickEnd = OrDef.eNOTE_JUDGE_TYPE.NONE;
        }

        //最終判定
        OrDef.eNOTE_JUDGE_TYPE eJudgeResult = eJudgeForFlickEnd;

        //最終判定が何かの結果を含んでいるとき
        if (OrDef.eNOTE_JUDGE_TYPE.NONE != eJudgeResult)
        {
            //ロスト以外は始点の判定を使う
            if (OrDef.eNOTE_JUDGE_TYPE.MISS <= eJudgeResult)
            {
                // A hit scores with the start judgement. A plain release also produces an end
                // judgement because END_NORMAL is accepted for timing, but it is turned into MISS
                // below.
                pN.eJudgeKeyOff = pN.eJudgeKeyOn;
            }
            else
            {
                pN.eJudgeKeyOff = eJudgeResult;
            }

			//フリックしていないときはミス
			if( pN.eJudgeKeyOff != OrDef.eNOTE_JUDGE_TYPE.LOST
			&& false == bFlickEnd )
			{
				// Example: a release on time with no upward flick on a FLICK_UP note ends as MISS
				// rather than being left pending.
				pN.eJudgeKeyOff = OrDef.eNOTE_JUDGE_TYPE.MISS;
			}

            pTheModel.SetNowJudge(pN.eJudgeKeyOff, sLaneId);

            //モデルへの反映はここから
            m_pTargetNotes[sLaneId] = pN;
            m_pTargetNotes[sLaneId].eJudgeKeyOff = pTheModel.GetNowJudge(sLaneId);

            //ノートの種類
            pTheModel.SetNowNoteType(pN.eType, sLaneId);

            //トレースラインに使用する指のIDを登録しておく
            pN.sFirstFingerId = sFingerID;
        }
    }

    //フリック判定テーブルを初期化
    private void _ResetTapCacheforFLICKCHAIN_All()
    {
        // Gives every lane a budget of one flick-chain or slide-middle judgement. The budget is
        // refilled by any new touch.
        for (int i = 0; i < m_pTapCache4Flick.Count; ++i)
        {
            m_pTapCache4Flick[i] = 1;
        }
    }

    //フリック判定テーブルを初期化 自分は判定できていて他が失敗していたらこっち
    private void _ResetTapCacheforFLICKCHAIN_EX(int sNowLaneId, OrDef.eNOTE_JUDGE_TYPE eNowJudgeType)
    {
        // A LOST on this lane refills only this lane. Any real judgement refills every other lane,
        // so the next lane in the chain can be hit by the same swipe.
        if (eNowJudgeType == OrDef.eNOTE_JUDGE_TYPE.LOST)
        {
            m_pTapCache4Flick[sNowLaneId] = 1;
        }
        else if (OrDef.eNOTE_JUDGE_TYPE.NONE != eNowJudgeType)
        {
            for (int i = 0; i < m_pTapCache4Flick.Count; ++i)
            {
                if (i != sNowLaneId)
                {
                    m_pTapCache4Flick[i] = 1;
                }
            }
        }
    }

    //判定幅を広げる
    private long _ExpandRangeForJudge(long lDiffKey)
    {
        // Dividing the difference by 3 makes every window effectively three times wider. With a
        // perfect window of 1000 samples, a difference of 2700 becomes 900 and counts as PERFECT.
        // Integer division rounds toward zero.
        long lRet = lDiffKey / 3L;
        return lRet;
    }
	
	//値を全部 Perfect に直す
	private OrDef.eNOTE_JUDGE_TYPE _JudgeResultExtreme( OrDef.eNOTE_JUDGE_TYPE eJudgeOri )
	{
		OrDef.eNOTE_JUDGE_TYPE eJudgeResult = eJudgeOri;
		
		// Any judgement that is neither NONE nor LOST, MISS included, becomes PERFECT.
		if( OrDef.eNOTE_JUDGE_TYPE.NONE != eJudgeOri
		&& OrDef.eNOTE_JUDGE_TYPE.LOST != eJudgeOri )
		{
			eJudgeResult = OrDef.eNOTE_JUDGE_TYPE.PERFECT;
		}
		
		return eJudgeResult;
	}


    //連続フリックノート判定
    private void _JudgeFLICKCHAINSNote(OrNote pN, int sLaneId, List<OrTapInputData> pNowInputList)
    {
        // Flick-chain note. A swipe in the note's direction whose horizontal span crosses this
        // lane's screen position judges it. No tap on the lane is needed.
        int sFingerID = -1;


        //ロード失敗で起こる例外処理回避
        if (null != OrRhythmView.I)
        {
            // The view and canvas may be missing after a failed load. In that case this routine
            // judges nothing, not even time-outs.
            OrRhythmLane pLane = OrRhythmView.GetRhythmLane(sLaneId);

            Canvas pMainCanvas = OrRhythmView.GetCanvas();

            //ロード失敗で起こる例外処理回避
            if (null != pMainCanvas)
            {
                //方向によって有効なタップジェスチャを変える
                List<OrDef.eTAP_INPUT_TYPE> pTapTypeList = new List<OrDef.eTAP_INPUT_TYPE>();

                // Only FLICK_LEFT and FLICK_RIGHT add gesture types. For any other type the
                // filtered list stays empty and no swipe can judge the note.
                if (pN.eType == OrDef.eNOTE_TYPE.FLICK_LEFT)
                {
                    pTapTypeList.Add(OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_LEFT);
                    pTapTypeList.Add(OrDef.eTAP_INPUT_TYPE.END_FLICK_LEFT);
                }

                else if (pN.eType == OrDef.eNOTE_TYPE.FLICK_RIGHT)
                {
                    pTapTypeList.Add(OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_RIGHT);
                    pTapTypeList.Add(OrDef.eTAP_INPUT_TYPE.END_FLICK_RIGHT);
                }

                //対象入力情報だけ取り出し
                List<OrTapInputData> pTapList = new List<OrTapInputData>();
                // Keeps inputs whose gesture type matches one of the accepted types; each input is
                // added at most once.
                for (int i = 0; i < pNowInputList.Count; ++i)
                {
                    for (int j = 0; j < pTapTypeList.Count; ++j)
                    {
                        if (pNowInputList[i].eTapInputType == pTapTypeList[j])
                        {
                            pTapList.Add(pNowInputList[i]);
                            break;
                        }
                    }
                }

                //一時リストを開放
                pTapTypeList.Clear();
                pTapTypeList = null;


                bool fEffected = false;

                sFingerID = -1;

                //レーンのスクリーン座標
                Vector3 pLaneUIPos = OrDef.GetPos_Canvas2ScreenSpace(pLane.GetLaneUIPos(), pMainCanvas);

                // The first qualifying swipe wins and its finger is recorded.
                for (int i = 0; i < pTapList.Count; ++i)
                {
                    //フリックの軌跡がレーンを横切っているか検査
                    Vector3 pStartPos = pTapList[i].vTapPosBegin;
                    Vector3 pEndPos = pTapList[i].vTapPosNow;

                    //範囲のMAXとMINを計算しておく
                    float fFlickRangeMin = pStartPos.x;
                    float fFlickRangeMax = pEndPos.x;

                    //方向が逆だったらスワップ
                    if (pEndPos.x < pStartPos.x)
                    {
                        // Orders the two x values, so leftward and rightward swipes are tested the
                        // same way.
                        fFlickRangeMin = pEndPos.x;
                        fFlickRangeMax = pStartPos.x;
                    }

                    // Example: a swipe from x 300 to x 120 covers 120 to 300, so a lane at x 200
                    // counts as crossed.
                    if (fFlickRangeMin <= pLaneUIPos.x
                        && pLaneUIPos.x <= fFlickRangeMax)
                    {
                        if ((pTapList[i].eTapInputType == OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_LEFT)
                            || (pTapList[i].eTapInputType == OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_RIGHT)
                            || (pTapList[i].eTapInputType == OrDef.eTAP_INPUT_TYPE.END_FLICK_LEFT)
                            || (pTapList[i].eTapInputType == OrDef.eTAP_INPUT_TYPE.END_FLICK_RIGHT))
                        {
                            //指IDを残しておく
                            sFingerID = pTapList[i].sFingerID;
                            fEffected = true;
                            break;
                        }
                    }
                }
                //条件を満たすフリック入力情報のリストをクリア
                pTapList.Clear();
                pTapList = null;


                //判定
                if (fEffected && 0 < m_pTapCache4Flick[sLaneId])
                {
                    // Both start and end are judged at once with widened windows. No finger has to
                    // be on the note at its time; crossing the lane is enough.
                    long lDiffKeyOn = pN.lKeyOn - pTheModel.lNowSample;
                    long lDiffKeyOff = pN.lKeyOff - pTheModel.lNowSample;

                    lDiffKeyOn = _ExpandRangeForJudge(lDiffKeyOn);
                    lDiffKeyOff = _ExpandRangeForJudge(lDiffKeyOff);

                    pN.eJudgeKeyOn = _JudgeUtil(lDiffKeyOn, true);
                    pN.eJudgeKeyOff = _JudgeUtil(lDiffKeyOff, true);

                    // Each judgement uses up the lane's budget. Without a new touch or a reset
                    // from a zigzag note, a single swipe cannot judge this lane twice.
                    m_pTapCache4Flick[sLaneId]--;
                }


                //フリックが成立していないとき
                else
                {
                    //終点の時間切れを検査する
                    long lDiffKeyOff = pN.lKeyOff - pTheModel.lNowSample;

                    // Without a crossing swipe, any partial result from earlier frames is cleared.
                    // Only a time-out past lKeyOff by more than m_lGood ends the note, as LOST.
                    pN.eJudgeKeyOn = OrDef.eNOTE_JUDGE_TYPE.NONE;
                    pN.eJudgeKeyOff = OrDef.eNOTE_JUDGE_TYPE.NONE;

                    //時間切れ
                    if (_JudgeUtil(lDiffKeyOff, true) == OrDef.eNOTE_JUDGE_TYPE.LOST)
                    {
                        pN.eJudgeKeyOff = OrDef.eNOTE_JUDGE_TYPE.LOST;
                    }
                }



                //判定によって処理を分ける
                if (OrDef.eNOTE_JUDGE_TYPE.NONE != pN.eJudgeKeyOff)
                {
                    //モデルへの反映はここから
                    pTheModel.SetNowJudge(pN.eJudgeKeyOff, sLaneId);
                    // The end judgement is reported as the lane's judgement for scoring.
                    m_pTargetNotes[sLaneId] = pN;
                    m_pTargetNotes[sLaneId].eJudgeKeyOff = pTheModel.GetNowJudge(sLaneId);

                    //ノートの種類
                    pTheModel.SetNowNoteType(pN.eType, sLaneId);

                    //トレースラインに使用する指のIDを登録しておく
                    pN.sFirstFingerId = sFingerID;
                }
            }
        }

    }

    //往復フリック判定
    private void _JudgeZIGZAGNotes(OrNote pN, int sLaneId, List<OrTapInputData> pNowInputList)
    {
        // The start needs a swipe in the opposite direction or a new tap. A FLICK_LEFT zigzag
        // starts with a rightward hold.
        OrDef.eTAP_INPUT_TYPE eTapType = OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_LEFT;

        if (pN.eType == OrDef.eNOTE_TYPE.FLICK_LEFT)
        {
            eTapType = OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_RIGHT;
        }
        else if (pN.eType == OrDef.eNOTE_TYPE.FLICK_RIGHT)
        {
            eTapType =  OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_LEFT;
        }

        //始点の入力があるか検査
		int iFingerId = -1;
        // The finger found here is remembered only if the start produces a judgement.
        bool bExistTouchOnTheKey = OrDef.TapTypeContainsEx_OR(pNowInputList, out iFingerId, OrDef.eTAP_INPUT_TYPE.BEGIN, eTapType);

        //始点判定が済んでないときだけ処理する
        if(bExistTouchOnTheKey && pN.eJudgeKeyOn == OrDef.eNOTE_JUDGE_TYPE.NONE)
        {
            long lDiff = pN.lKeyOn - pTheModel.lNowSample;
			
			lDiff = _ExpandRangeForJudge( lDiff );

            // Start timing uses the widened windows.
            pN.eJudgeKeyOn = _JudgeUtil(lDiff, true);
			
			//始点判定が出たら指IDを記憶
			if( OrDef.eNOTE_JUDGE_TYPE.NONE != pN.eJudgeKeyOn )
			{
	            pN.sFirstFingerId = iFingerId;
			}
			
        }

        //始点判定が済んでいるとき
        if (OrDef.eNOTE_JUDGE_TYPE.NONE != pN.eJudgeKeyOn)
        {
            //有効なタップジェスチャを記録する
            List<OrDef.eTAP_INPUT_TYPE> pTapTypeList = new List<OrDef.eTAP_INPUT_TYPE>();

            // The end needs the note's own direction, held or ended, from the same finger that
            // made the start.
            if (pN.eType == OrDef.eNOTE_TYPE.FLICK_LEFT)
            {
                pTapTypeList.Add(OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_LEFT);
                pTapTypeList.Add(OrDef.eTAP_INPUT_TYPE.END_FLICK_LEFT);
            }
            else if (pN.eType == OrDef.eNOTE_TYPE.FLICK_RIGHT)
            {
                pTapTypeList.Add(OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_RIGHT);
                pTapTypeList.Add(OrDef.eTAP_INPUT_TYPE.END_FLICK_RIGHT);
            }

            //終点ジェスチャがあるか
            bool fCheckContainTouchEndOnTheKey = false;

            for (int i = 0; i < pTapTypeList.Count; ++i)
            {
                //始点と同じ指で終点ジェスチャが出来ているか
                int sTmp = -1;
                // Each gesture type is checked with the finger ID returned for it, and the match
                // must equal the start finger.
                if (OrDef.TapTypeContainsEx(pNowInputList, out sTmp, pTapTypeList[i])
                 && pN.sFirstFingerId == sTmp)
                {
                    fCheckContainTouchEndOnTheKey = true;
                    break;
                }
            }

            //終点判定
            if (fCheckContainTouchEndOnTheKey)
            {
                long lDiff = pN.lKeyOff - pTheModel.lNowSample;
				
				lDiff = _ExpandRangeForJudge( lDiff );

                // End timing also uses widened windows.
                pN.eJudgeKeyOff = _JudgeUtil(lDiff, true);
            }
        }

        //終点判定が済んでいないとき
        if (pN.eJudgeKeyOff == OrDef.eNOTE_JUDGE_TYPE.NONE)
        {
            long lDiff = pN.lKeyOff - pTheModel.lNowSample;

            //時間切れ
            if (_JudgeUtil(lDiff, true) == OrDef.eNOTE_JUDGE_TYPE.LOST)
            {
                // An end not reached in time is LOST even when the start was judged.
                pN.eJudgeKeyOff = OrDef.eNOTE_JUDGE_TYPE.LOST;
            }
        }

        //最終判定が何かの結果を含んでいるとき
        if (OrDef.eNOTE_JUDGE_TYPE.NONE != pN.eJudgeKeyOff)
        {
            //モデルへの反映はここから
            pTheModel.SetNowJudge(pN.eJudgeKeyOff, sLaneId);
            // Only the end judgement is scored for zigzag notes.
            m_pTargetNotes[sLaneId] = pN;
            m_pTargetNotes[sLaneId].eJudgeKeyOff = pTheModel.GetNowJudge(sLaneId);

            //ノートの種類
            pTheModel.SetNowNoteType(pN.eType, sLaneId);
        }

        //フリック判定テーブルを更新
        _ResetTapCacheforFLICKCHAIN_EX(sLaneId, pN.eJudgeKeyOff);
    }

    //スライドの中間ノート判定
    private void _JudgeSLIDE_MIDDLENote(OrNote pN, int sLaneId, List<OrTapInputData> pNowInputList)
    {
        // Slide middle note. A new tap anywhere in this lane, or a swipe in the slide's direction
        // that crosses the lane, judges it. Any judgement becomes PERFECT.
        int sFingerID = -1;

        //ロード失敗で起こる例外処理回避
        if( null != OrRhythmView.I )
        {
            OrRhythmLane pLane = OrRhythmView.GetRhythmLane(sLaneId);

            Canvas aCanvas = OrRhythmView.GetCanvas();

            //ロード失敗で起こる例外処理回避
            if (null != aCanvas)
            {
                //方向によって有効なタップジェスチャを変える
                List<OrDef.eTAP_INPUT_TYPE> pTapTypeList = new List<OrDef.eTAP_INPUT_TYPE>();


                if (pN.eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_NEXT_LEFT)
                {
                    pTapTypeList.Add(OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_LEFT);
                    pTapTypeList.Add(OrDef.eTAP_INPUT_TYPE.END_FLICK_LEFT);
                }
                else if (pN.eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_NEXT_RIGHT)
                {
                    pTapTypeList.Add(OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_RIGHT);
                    pTapTypeList.Add(OrDef.eTAP_INPUT_TYPE.END_FLICK_RIGHT);
                }

				//新規タップも有効
                pTapTypeList.Add(OrDef.eTAP_INPUT_TYPE.BEGIN);

                //対象入力情報だけ取り出し
                List<OrTapInputData> pTapList = new List<OrTapInputData>();
                // BEGIN is accepted alongside the directional flicks, so simply touching the lane
                // counts.
                for (int i = 0; i < pNowInputList.Count; ++i)
                {
                    for (int j = 0; j < pTapTypeList.Count; ++j)
                    {
                        if (pNowInputList[i].eTapInputType == pTapTypeList[j])
                        {
                            pTapList.Add(pNowInputList[i]);
                            break;
                        }
                    }
                }

                //一時リストを開放
                pTapTypeList.Clear();
                pTapTypeList = null;


                bool fEffected = false;

                sFingerID = -1;
                
                //レーンのスクリーン座標
                Vector3 pLaneUIPos = OrDef.GetPos_Canvas2ScreenSpace(pLane.GetLaneUIPos(), aCanvas);

                for (int i = 0; i < pTapList.Count; ++i)
                {
					bool bEffected_TPS = false;

					//新規タップはそのまま有効
					if (pTapList[i].eTapInputType == OrDef.eTAP_INPUT_TYPE.BEGIN)
					{
						// A new tap needs no crossing test because it already belongs to this
						// lane's input.
						bEffected_TPS = true;
					}
					else
					{
                        //フリックの軌跡がレーンを横切っているか検査
                        Vector3 pStartPos = pTapList[i].vTapPosBegin;
                        Vector3 pEndPos = pTapList[i].vTapPosNow;

                        //範囲のMAXとMINを計算しておく
                        float fFlickRangeMin = pStartPos.x;
                        float fFlickRangeMax = pEndPos.x;

                        //方向が逆だったらスワップ
                        if (pEndPos.x < pStartPos.x)
                        {
                            fFlickRangeMin = pEndPos.x;
                            fFlickRangeMax = pStartPos.x;
                        }

                        if (fFlickRangeMin <= pLaneUIPos.x
                            && pLaneUIPos.x <= fFlickRangeMax)
                        {
                            bEffected_TPS = true;
                        }
					}

                    if (bEffected_TPS)
                    {
                        //指IDを残しておく
                        sFingerID = pTapList[i].sFingerID;
                        fEffected = true;
                        break;
                    }
                }



                //条件を満たすフリック入力情報のリストをクリア
                pTapList.Clear();
                pTapList = null;
				
					
				
                //判定
                if (fEffected && 0 < m_pTapCache4Flick[sLaneId])
                {
                    long lDiffKeyOn = pN.lKeyOn - pTheModel.lNowSample;
                    long lDiffKeyOff = pN.lKeyOff - pTheModel.lNowSample;

                    lDiffKeyOn = _ExpandRangeForJudge(lDiffKeyOn);
                    lDiffKeyOff = _ExpandRangeForJudge(lDiffKeyOff);

                    pN.eJudgeKeyOn = _JudgeUtil(lDiffKeyOn, true);
                    pN.eJudgeKeyOff = _JudgeUtil(lDiffKeyOff, true);
					
					//判定が出たら常に Perfect
					pN.eJudgeKeyOn = _JudgeResultExtreme( pN.eJudgeKeyOn );
					// After timing with widened windows, any in-window result, MISS included,
					// becomes PERFECT. LOST and NONE are kept.
					pN.eJudgeKeyOff = _JudgeResultExtreme( pN.eJudgeKeyOff );

                    // Uses up the lane budget in the same way as flick-chain notes.
                    m_pTapCache4Flick[sLaneId]--;
                }


                //フリックが成立していないとき
                else
                {
                    //終点の時間切れを検査する
                    long lDiffKeyOff = pN.lKeyOff - pTheModel.lNowSample;

                    pN.eJudgeKeyOn = OrDef.eNOTE_JUDGE_TYPE.NONE;
                    pN.eJudgeKeyOff = OrDef.eNOTE_JUDGE_TYPE.NONE;

                    //時間切れ
                    if (_JudgeUtil(lDiffKeyOff, true) == OrDef.eNOTE_JUDGE_TYPE.LOST)
                    {
                        pN.eJudgeKeyOff = OrDef.eNOTE_JUDGE_TYPE.LOST;
                    }
                }



                //判定によって処理を分ける
                if (OrDef.eNOTE_JUDGE_TYPE.NONE != pN.eJudgeKeyOff)
                {
                    //モデルへの反映はここから
                    pTheModel.SetNowJudge(pN.eJudgeKeyOff, sLaneId);
                    m_pTargetNotes[sLaneId] = pN;
                    m_pTargetNotes[sLaneId].eJudgeKeyOff = pTheModel.GetNowJudge(sLaneId);

                    //ノートの種類
                    pTheModel.SetNowNoteType(pN.eType, sLaneId);

                    //トレースラインに使用する指のIDを登録しておく
                    pN.sFirstFingerId = sFingerID;
                }
            }
        }
    }
	
	
	
	//スライドの往復ノート判定
    private void _JudgeSLIDE_ZIGZAGNotes(OrNote pN, int sLaneId, List<OrTapInputData> pNowInputList)
    {
        // Back-and-forth slide. SLIDE_RIGHT_LEFT starts with a rightward hold and SLIDE_LEFT_RIGHT
        // with a leftward hold; a new tap also starts either.
        OrDef.eTAP_INPUT_TYPE eTapType = OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_LEFT;

        if (pN.eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_RIGHT_LEFT)
        {
            eTapType = OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_RIGHT;
        }
        else if (pN.eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_LEFT_RIGHT)
        {
            eTapType = OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_LEFT;
        }

        //始点の入力があるか検査
		int iFingerId = -1;
        // The finger of the first match becomes the start finger once a start judgement exists.
        bool bExistTouchOnTheKey = OrDef.TapTypeContainsEx_OR(pNowInputList, out iFingerId, eTapType, OrDef.eTAP_INPUT_TYPE.BEGIN);

        //始点判定が済んでないときだけ処理する
        if(bExistTouchOnTheKey && pN.eJudgeKeyOn == OrDef.eNOTE_JUDGE_TYPE.NONE)
        {
            long lDiff = pN.lKeyOn - pTheModel.lNowSample;
			
			lDiff = _ExpandRangeForJudge( lDiff );

            pN.eJudgeKeyOn = _JudgeUtil(lDiff, true);
			
			//始点判定が出たら指IDを記憶
			if( OrDef.eNOTE_JUDGE_TYPE.NONE != pN.eJudgeKeyOn )
			{
	            pN.sFirstFingerId = iFingerId;
			}
			
        }

        //始点判定が済んでいるとき
        if (OrDef.eNOTE_JUDGE_TYPE.NONE != pN.eJudgeKeyOn)
        {
            //有効なタップジェスチャを記録する
            List<OrDef.eTAP_INPUT_TYPE> pTapTypeList = new List<OrDef.eTAP_INPUT_TYPE>();

            // The end only needs the start finger to still be touching, held still or swiping
            // either way.
            pTapTypeList.Add(OrDef.eTAP_INPUT_TYPE.HOLDING);
            pTapTypeList.Add(OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_LEFT);
            pTapTypeList.Add(OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_RIGHT);

            //始点と同じ指で押し続けているか
            bool fCheckContainTouchEndOnTheKey = false;

            for (int i = 0; i < pTapTypeList.Count; ++i)
            {
                int sTmp = -1;

                if( OrDef.TapTypeContainsEx(pNowInputList, out sTmp, pTapTypeList[i])
                 && pN.sFirstFingerId == sTmp)
                {
                    fCheckContainTouchEndOnTheKey = true;
                    break;
                }
            }

            //終点判定
            if (fCheckContainTouchEndOnTheKey)
            {
                long lDiff = pN.lKeyOff - pTheModel.lNowSample;

                // End timing uses normal windows, but any in-window result is then raised to
                // PERFECT.
                pN.eJudgeKeyOff = _JudgeUtil(lDiff, true);

				//判定が出たら常に Perfect
				pN.eJudgeKeyOff = _JudgeResultExtreme( pN.eJudgeKeyOff );
            }
        }

        //終点判定が済んでいないとき
        if (pN.eJudgeKeyOff == OrDef.eNOTE_JUDGE_TYPE.NONE)
        {
            long lDiff = pN.lKeyOff - pTheModel.lNowSample;

            //時間切れ
            if (_JudgeUtil(lDiff, true) == OrDef.eNOTE_JUDGE_TYPE.LOST)
            {
                // A start finger that has lifted before the end leads to LOST once the end is past
                // by more than m_lGood.
                pN.eJudgeKeyOff = OrDef.eNOTE_JUDGE_TYPE.LOST;
            }
        }

        //最終判定が何かの結果を含んでいるとき
        if (OrDef.eNOTE_JUDGE_TYPE.NONE != pN.eJudgeKeyOff)
        {
            //モデルへの反映はここから
            pTheModel.SetNowJudge(pN.eJudgeKeyOff, sLaneId);
            m_pTargetNotes[sLaneId] = pN;
            m_pTargetNotes[sLaneId].eJudgeKeyOff = pTheModel.GetNowJudge(sLaneId);

            //ノートの種類
            pTheModel.SetNowNoteType(pN.eType, sLaneId);
        }

        //フリック判定テーブルを更新
        _ResetTapCacheforFLICKCHAIN_EX(sLaneId, pN.eJudgeKeyOff);
    }

    //スライドの終点ノート判定
    private void _JudgeSLIDE_TAILNote(OrNote pN, int sLaneId, List<OrTapInputData> pNowInputList)
    {
        // Slide tail. A release of any kind, timed against lKeyOn, judges both start and end with
        // the same value.
        long lDiff = pN.lKeyOn - pTheModel.lNowSample;
        int sFingerID = -1;

        //指を離したか
        bool bTapEnd = OrDef.TapTypeContainsEx_OR(pNowInputList, out sFingerID, OrDef.eTAP_INPUT_TYPE.END_NORMAL, OrDef.eTAP_INPUT_TYPE.END_FLICK_DOWN,
                                          OrDef.eTAP_INPUT_TYPE.END_FLICK_UP, OrDef.eTAP_INPUT_TYPE.END_FLICK_LEFT,
                                          OrDef.eTAP_INPUT_TYPE.END_FLICK_RIGHT);

        // Releasing too early to reach any window gives NONE, and the note stays pending.
        OrDef.eNOTE_JUDGE_TYPE pTmpJudgeType = _JudgeUtil(lDiff, bTapEnd);

        //判定が出た時
        if (OrDef.eNOTE_JUDGE_TYPE.NONE != pTmpJudgeType)
        {
            // The tail is finished in one step, with the same judgement for start and end.
            pN.eJudgeKeyOn = pTmpJudgeType;
            pN.eJudgeKeyOff = pTmpJudgeType;
        }

        //未達成の時
        else
        {
            pN.eJudgeKeyOn = OrDef.eNOTE_JUDGE_TYPE.NONE;
            pN.eJudgeKeyOff = OrDef.eNOTE_JUDGE_TYPE.NONE;

            //終点の時間切れを検査
            long lDiffKeyOff = pN.lKeyOff - pTheModel.lNowSample;

            //終点の時間切れの処理を行う
            if (_JudgeUtil(lDiffKeyOff, true) == OrDef.eNOTE_JUDGE_TYPE.LOST)
            {
                // Without a judged release, the note becomes LOST once lKeyOff is more than
                // m_lGood in the past.
                pN.eJudgeKeyOff = OrDef.eNOTE_JUDGE_TYPE.LOST;
            }
        }

        //最終判定が出ている時
        if (OrDef.eNOTE_JUDGE_TYPE.NONE != pN.eJudgeKeyOff)
        {
            pTheModel.SetNowJudge(pN.eJudgeKeyOff, sLaneId);
            m_pTargetNotes[sLaneId] = pN;
            m_pTargetNotes[sLaneId].eJudgeKeyOff = pTheModel.GetNowJudge(sLaneId);

            //ノートの種類
            pTheModel.SetNowNoteType(pN.eType, sLaneId);

            //トレースラインに使用する指のIDを登録しておく
            pN.sFirstFingerId = sFingerID;
        }
    }

    //判定基準
    private OrDef.eNOTE_JUDGE_TYPE _JudgeUtil(long lDiff, bool bTap)
    {
        // Shared timing rule. lDiff is the note time minus the current time, in samples. Example
        // windows: perfect 1600, great 2400, good 3200, miss 4800. A tap at 2000 gives GREAT, a
        // tap at 4000 gives MISS, a tap at 6000 gives NONE, and -3500 gives LOST with or without a
        // tap.
        long lDiffAbsolute = System.Math.Abs(lDiff);

        //判定ラインを通り過ぎた
        if (lDiff < -m_lGood)
        {
            // Late by more than the good window is LOST even without input. This is how every
            // routine detects time-outs.
            return OrDef.eNOTE_JUDGE_TYPE.LOST;
        }

        //タップ
        if (bTap == true)
        {
            // The windows are checked from narrowest to widest, so they are expected to increase
            // from perfect to great to good.
            if (lDiffAbsolute <= m_lPerfect)
            {
                return OrDef.eNOTE_JUDGE_TYPE.PERFECT;
            }

            if (lDiffAbsolute <= m_lGreat)
            {
                return OrDef.eNOTE_JUDGE_TYPE.GREAT;
            }

            if (lDiffAbsolute <= m_lGood)
            {
                return OrDef.eNOTE_JUDGE_TYPE.GOOD;
            }

            // Only early inputs can be MISS. A late input beyond the good window has already
            // returned LOST.
            if (lDiff <= m_lMiss)
            {
                return OrDef.eNOTE_JUDGE_TYPE.MISS;
            }
        }

        // No input, or an input too early for any window, leaves the note pending.
        return OrDef.eNOTE_JUDGE_TYPE.NONE;
    }

    //得点集計
    private void _ProcessScore()
    {
        // Fever is sampled before this frame's voltage changes. The AboveFever deltas and the
        // start and end checks both depend on it.
        bool bIsFever = IsFever();

        //精度補助
        for (int i = 0; i < pTheModel.pParams4Multi.Count; ++i)
        {
            // Support is spent once per lane judgement below the minimum. A long note whose start
            // was already raised in _JudgeLongNote is not raised again here.
            if (0 < sJudgeSupportCount
             && OrDef.eNOTE_JUDGE_TYPE.NONE != pTheModel.GetNowJudge(i)
             && pTheModel.GetNowJudge(i) < eJudgeSupportMin)
            {
                sJudgeSupportCount--;
                pTheModel.SetNowJudge(eJudgeSupportMin, i);

                if (m_pTargetNotes[i] != null)
                {
                    if (OrDef.eNOTE_JUDGE_TYPE.NONE != m_pTargetNotes[i].eJudgeKeyOff &&
                       m_pTargetNotes[i].eJudgeKeyOff < eJudgeSupportMin)
                    {
                        // The target note's stored end judgement is raised too, so the note and
                        // the score agree.
                        m_pTargetNotes[i].eJudgeKeyOff = eJudgeSupportMin;
                    }
                }
            }
        }

        // The fever trigger is true only on the frame where fever begins.
        pTheModel.bFeverTrgd = false;

        //初期化
        pTheModel.ResetNowNoteScore();

        //判定ごとの配点とボルテージ
        for (int i = 0; i < pTheModel.pParams4Multi.Count; ++i)
        {
            //配点
            switch (pTheModel.GetNowJudge(i))
            {
                //Perfect点
                case OrDef.eNOTE_JUDGE_TYPE.PERFECT:
                    // Example: base 200 and rate 1.0 give 200 for this lane. The voltage changes
                    // by the PERFECT delta.
                    pTheModel.SetNowNoteScore(Mathf.CeilToInt(pTheModel.sBaseScore * fRateNotePerfect), i);
                    pTheModel.sVoltageGauge += sVoltageAddPerfect;
                    break;

                //Great点
                case OrDef.eNOTE_JUDGE_TYPE.GREAT:
                    pTheModel.SetNowNoteScore(Mathf.CeilToInt(pTheModel.sBaseScore * fRateNoteGreat), i);
                    pTheModel.sVoltageGauge += sVoltageAddGreat;
                    break;

                //Good点
                case OrDef.eNOTE_JUDGE_TYPE.GOOD:
                    pTheModel.SetNowNoteScore(Mathf.CeilToInt(pTheModel.sBaseScore * fRateNoteGood), i);
                    // GOOD, MISS and LOST use the fever variants when fever was active before this
                    // frame.
                    pTheModel.sVoltageGauge += (bIsFever) ? sVoltageAddGoodAboveFever : sVoltageAddGood;
                    break;

                //Miss点
                case OrDef.eNOTE_JUDGE_TYPE.MISS:
                    pTheModel.SetNowNoteScore(Mathf.CeilToInt(pTheModel.sBaseScore * fRateNoteMiss), i);
                    pTheModel.sVoltageGauge += (bIsFever) ? sVoltageAddMissAboveFever : sVoltageAddMiss;
                    break;

                //ロスト点
                case OrDef.eNOTE_JUDGE_TYPE.LOST:
                    pTheModel.SetNowNoteScore(Mathf.CeilToInt(pTheModel.sBaseScore * fRateNoteLost), i);
                    pTheModel.sVoltageGauge += (bIsFever) ? sVoltageAddLostAboveFever : sVoltageAddLost;
                    break;
            }
        }


        //フィーバー開始判定
        if (!bIsFever && IsFever())
        {
            // Fever starts on this frame when the gauge was below the threshold and has now
            // reached it.
            pTheModel.bFeverTrgd = true;
        }

        //フィーバー終了判定
        if (bIsFever && !IsFever())
        {
            // Fever ends when the gauge falls below the threshold. It is then set to the exit
            // value before clamping.
            pTheModel.sVoltageGauge = sVoltageValueExitFever;
        }

        //最大値と最小値に収める
        if (sVoltageMax < pTheModel.sVoltageGauge)
        {
            // The clamp is applied after the fever checks, so a gauge above the maximum still
            // counts as fever on this frame.
            pTheModel.sVoltageGauge = sVoltageMax;
        }
        if (pTheModel.sVoltageGauge < 0)
        {
            pTheModel.sVoltageGauge = 0;
        }


        //フィーバー中ボーナス
        if (sVoltageFever <= pTheModel.sVoltageGauge)
        {
            for (int i = 0; i < pTheModel.pParams4Multi.Count; ++i)
            {
                int tmp = pTheModel.GetNowNoteScore(i);
                // Example: gauge 120, threshold 100 and a note score of 150 give ceil(20 * 150 /
                // 100) = 30 extra points for this lane.
                int sPointAddForFeverMode = Mathf.CeilToInt((float)((pTheModel.sVoltageGauge - sVoltageFever) * tmp) / (float)sVoltageFever);
                pTheModel.SetNowNoteScore(tmp + sPointAddForFeverMode, i);

                // The fever bonus is also summed separately for results display.
                pTheModel.sTotalFeverBonus += sPointAddForFeverMode;
            }
        }


        //コンボごとにボーナス付与
        pTheModel.sNowChainBonus = 0;

        bool bMissExist = false;
        for (int i = 0; i < pTheModel.pParams4Multi.Count; ++i)
        {
            OrDef.eNOTE_JUDGE_TYPE eJ = pTheModel.GetNowJudge(i);

            if (OrDef.eNOTE_JUDGE_TYPE.NONE != eJ)
            {
                if ((int)OrDef.eNOTE_JUDGE_TYPE.GOOD <= (int)eJ)
                {
                    // GOOD or better extends the chain, one count per lane with a hit.
                    pTheModel.sNowChainCount++;

                    if ((pTheModel.sNowChainCount % sChainStride) == 0)
                    {
                        //ボーナス付与
                        pTheModel.sNowChainBonus = (int)pTheModel.sBaseScore;
                        // Example: with a stride of 10, the tenth and twentieth hits each add
                        // sBaseScore to the total and to the chain bonus tally.
                        pTheModel.sTotalScore += pTheModel.sNowChainBonus;

                        pTheModel.sTotalChainBonus += pTheModel.sNowChainBonus;
                    }
                }
                else
                {
                    // Any MISS or LOST breaks the chain after this frame's hits have been counted.
                    bMissExist = true;
                }
            }
        }
        if (bMissExist)
        {
            // The maximum chain is updated before the chain is reset. _IsNotesEnd updates it once
            // more when the song's notes are over.
            if (pTheModel.sMaxChainCount < pTheModel.sNowChainCount)
            {
                pTheModel.sMaxChainCount = pTheModel.sNowChainCount;
            }
            // The next hit starts a new chain at 1.
            pTheModel.sNowChainCount = 0;
        }


        //長押しの得点
        for (int i = 0; i < pTheModel.pParams4Multi.Count; ++i)
        {
            if (null != m_pTargetNotes[i])
            {
                //終点判定前
                if (m_pTargetNotes[i].eJudgeKeyOff == OrDef.eNOTE_JUDGE_TYPE.NONE)
                {
                    //始点の配点を保存しておく
                    m_pTargetNotes[i].sScoreKeyOn = pTheModel.GetNowNoteScore(i);
                }
                else
                {
                    //長押し結果反映
                    m_pTargetNotes[i].sScoreKeyOff = pTheModel.GetNowNoteScore(i);
                    // On a long note's end, the hold bonus uses the start score stored when the
                    // start was judged and the samples accumulated while held. Short notes reach
                    // this branch as well.
                    pTheModel.sTotalScore += Mathf.CeilToInt(fRateHoldingScore * (m_pTargetNotes[i].sScoreKeyOn) * m_pTargetNotes[i].lValidHoldCount / OrDef.s_sSampleRate);
                }
            }
        }

        //最終的な各ノートの点数を加算
        for (int i = 0; i < pTheModel.pParams4Multi.Count; ++i)
        {
            // Adds the per-lane note scores, including any fever bonus, to the total.
            pTheModel.sTotalScore += pTheModel.GetNowNoteScore(i);
        }


        //リザルト反映
        for (int i = 0; i < pTheModel.pParams4Multi.Count; ++i)
        {
            OrDef.eNOTE_JUDGE_TYPE eJ = pTheModel.GetNowJudge(i);

            // Each lane judgement counts once toward the results tallies.
            if (eJ == OrDef.eNOTE_JUDGE_TYPE.PERFECT)
            {
                pTheModel.sPerfectCount++;
            }
            else if (eJ == OrDef.eNOTE_JUDGE_TYPE.GREAT)
            {
                pTheModel.sGreatCount++;
            }
            else if (eJ == OrDef.eNOTE_JUDGE_TYPE.GOOD)
            {
                pTheModel.sGoodCount++;
            }
            else if (eJ == OrDef.eNOTE_JUDGE_TYPE.MISS)
            {
                pTheModel.sMissCount++;
            }
            else if (eJ == OrDef.eNOTE_JUDGE_TYPE.LOST)
            {
                pTheModel.sLostCount++;
            }
        }


        //ランク付け
        if (pTheModel.sTotalScore < sRankThreshold_C)
        {
            // The rank is recomputed every scored frame from the running total, so it only rises
            // as the score grows.
            pTheModel.eRankType = OrDef.eRANK_TYPE.RANK_C;
        }
        else if (pTheModel.sTotalScore < sRankThreshold_B)
        {
            pTheModel.eRankType = OrDef.eRANK_TYPE.RANK_B;
        }
        else if (pTheModel.sTotalScore < sRankThreshold_A)
        {
            pTheModel.eRankType = OrDef.eRANK_TYPE.RANK_A;
        }
        else if (pTheModel.sTotalScore < sRankThreshold_S)
        {
            pTheModel.eRankType = OrDef.eRANK_TYPE.RANK_S;
        }
        else
        {
            pTheModel.eRankType = OrDef.eRANK_TYPE.RANK_SS;
        }

    }

    //Persistentに書き出す
    private void _WriteDataToPersistent(TextAsset pAsset, string pFileName)
    {
        // Creates the data folder under persistent storage. Creating a folder that already exists
        // is allowed. The file write then replaces any earlier file of the same name.
        string pPath = Application.persistentDataPath;

        //生成
        System.IO.Directory.CreateDirectory(pPath + "/" + OrDef.s_pCRI_DATA_PATH);

        //ファイル書き込み
        System.IO.File.WriteAllBytes(pPath + "/" + OrDef.s_pCRI_DATA_PATH + "/" + pFileName, pAsset.bytes);
    }

    //ゲーム終了
    private void _StopGame()
    {
        if (!m_bReplayMode)
        {
            // In normal play the BGM is stopped, and _IsGameOver then reports the end through
            // IsPlayEndBGM.
            HpAudioManager.StopBgm(0f, HpAnimPlayer.eEASETYPE.EASE_IN, 1.0f);
        }
        else
        {
            // In replay the index jumps to the end. The next judging check then sets the replay
            // end flag.
            m_sReplayIndex = m_pReplayData.Count;
        }
    }

    //ゲーム開始前外部データ等を取りに行く
    private void _PreLoad(OmniRhythmParam pParam)
    {
        // Windows are converted from milliseconds to samples. At a 48000 rate, 50 ms becomes 2400
        // samples. The windows are fixed here for the whole session.
        m_lMiss = (int)pParam.sJudgeMiss * OrDef.s_sSampleRate / 1000;
        m_lGood = (int)pParam.sJudgeGood * OrDef.s_sSampleRate / 1000;
        m_lGreat = (int)pParam.sJudgeGreat * OrDef.s_sSampleRate / 1000;
        m_lPerfect = (int)pParam.sJudgePerfect * OrDef.s_sSampleRate / 1000;
        m_lMulTap = (int)pParam.sJudgeMulTap * OrDef.s_sSampleRate / 1000;
        // The flick threshold decides when a touch movement counts as a flick gesture.
        m_pTapInput.fFlickThreshold = pParam.fFlickThreshold;

        //ボルテージ
        sVoltageAddLost = pParam.sVoltageAddLost;
        // All voltage deltas and the fever exit value come from the parameter object and replace
        // the inspector values.
        sVoltageAddMiss = pParam.sVoltageAddMiss;
        sVoltageAddGood = pParam.sVoltageAddGood;
        sVoltageAddGreat = pParam.sVoltageAddGreat;
        sVoltageAddPerfect = pParam.sVoltageAddPerfect;
        sVoltageAddLostAboveFever = pParam.sVoltageAddLostAboveFever;
        sVoltageAddMissAboveFever = pParam.sVoltageAddMissAboveFever;
        sVoltageAddGoodAboveFever = pParam.sVoltageAddGoodAboveFever;
        sVoltageValueExitFever = pParam.sVoltageValueExitFever;

        //ランク閾値
        sRankThreshold_C = pParam.sRankThreshold_C;
        sRankThreshold_B = pParam.sRankThreshold_B;
        sRankThreshold_A = pParam.sRankThreshold_A;
        sRankThreshold_S = pParam.sRankThreshold_S;

        //３Ｄライブを省略するか
        m_bOmit3D = pParam.bOmit3D;

        //ノートの見た目
        m_eNoteVisualType = pParam.eNoteVisualType;

        // The effect, SE and voice flags are read by other classes through the static getters.
        m_bRhythmEffectFlag = pParam.bRhythmUiEffect;
        m_bRhythmSeFlag = pParam.bRhythmSe;
        m_bRhythmVoiceFlag = pParam.bRhythmVoice;

        //曲ID保存
        m_sMusicId = pParam.sMusicId;
        // The music ID and song title are kept for the end-of-game transition and for
        // GetSongTitle.
        m_pSongTitle = pParam.pSongTitle;

        //リズムゲームモード
        eRhythmMode = pParam.eRhythmMode;

        //Streaming で読み込むための、データをPersistentに書き込む
        _WriteDataToPersistent(pParam.pAcbData, m_pMusicName + ".acb");
        // Each session writes its audio and chart under one fixed base name, replacing the
        // previous session's files.
        _WriteDataToPersistent(pParam.pAwbData, m_pMusicName + ".awb");
        _WriteDataToPersistent(pParam.pBntData, m_pMusicName + ".bnt");

        //不要になったアセットを解放
        pParam.pAcbData = null;
        // The parameter's references to the asset bytes are dropped before unused assets are
        // unloaded. This lets the engine free them once the files are written.
        pParam.pAwbData = null;
        pParam.pBntData = null;
        Resources.UnloadUnusedAssets();

        //各データをロード
        string pPathAcb = Application.persistentDataPath + "/" + OrDef.s_pCRI_DATA_PATH + "/" + m_pMusicName + ".acb";
        string pPathAwb = Application.persistentDataPath + "/" + OrDef.s_pCRI_DATA_PATH + "/" + m_pMusicName + ".awb";
        // The ACB and AWB are loaded from the files just written. m_pAcbData is unloaded later in
        // Destroy.
        _LoadMusic(pPathAcb, pPathAwb);

        // Starts with an empty lane list. A_MODE adds one lane to it, while B_MODE has the reader
        // replace it.
        pTheModel.pNotes = new List<List<OrNote>>();

        //初期化
        if (eRhythmMode == OrDef.eRHYTHM_MODE.A_MODE)
        {
            string pPathBnt = Application.persistentDataPath + "/" + OrDef.s_pCRI_DATA_PATH + "/" + m_pMusicName + ".bnt";
            // A_MODE reads a single note list, so the game has one lane.
            _LoadNotesData(pPathBnt);
        }
        else if (eRhythmMode == OrDef.eRHYTHM_MODE.B_MODE)
        {
            string pPathBnt = Application.persistentDataPath + "/" + OrDef.s_pCRI_DATA_PATH + "/" + m_pMusicName + ".bnt";
            // B_MODE lets the reader build every lane.
            _LoadNotesData_Multi(pPathBnt);
        }

        //レーン管理パラメータを初期化する
        pTheModel.InitParams4Multi();

        {
            //レーン別の入力リストを作る
            m_pInputListPerLane = new List<List<OrTapInputData>>();
            // Per-lane input lists are sized to the lane count and reused every frame.
            for (int i = 0; i < _GetLaneNum(); ++i)
            {
                List<OrTapInputData> pInputList = new List<OrTapInputData>();
                m_pInputListPerLane.Add(pInputList);
            }

            //フリック判定用テーブルを確保
            m_pTapCache4Flick = new List<int>();
            for (int i = 0; i < _GetLaneNum(); ++i)
            {
                // Budgets start at 0, so no flick-chain or slide-middle judgement is possible
                // until the first new touch refills them.
                m_pTapCache4Flick.Add(0);
            }


            //連続ノーツの関係を整理
            for (int i = 0; i < pTheModel.pNotes.Count; i++)
            {
                // Rewrites slide notes into the flick kinds the judge routines handle. A tail's
                // direction is read from the note before it, before that note is itself rewritten
                // in the same step.
                List<OrNote> pList = pTheModel.pNotes[i];

                for (int j = 0; j < pList.Count; ++j)
                {
                    //次のノート
                    OrNote pNext = pList[j].pNextNote_SLIDE;

                    //次ノートがスライド終点ならば
                    if (null != pNext)
                    {
                        // Only a following tail is rewritten here. Middle notes are converted
                        // further below.
                        if (pNext.IsSlideTail())
                        {
                            //スライドの向きから終点のフリック方向を決める
                            if (pList[j].eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_NEXT_LEFT)
                            {
                                // A reversed tail becomes a zigzag in the opposite direction.
                                // Otherwise the tail continues the slide as a chain flick in the
                                // same direction. After a leftward middle note, a plain tail
                                // becomes FLICK_LEFT with TRUE.
                                if (pNext.eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_TAIL_FLICK_REV)
                                {
                                    pNext.eType = OrDef.eNOTE_TYPE.FLICK_RIGHT;
                                    pNext.eFlickChain = OrDef.eFLICKCHAINFLAG.ZIGZAG;
                                }
                                else
                                {
                                    pNext.eType = OrDef.eNOTE_TYPE.FLICK_LEFT;
                                    pNext.eFlickChain = OrDef.eFLICKCHAINFLAG.TRUE;
                                }
                            }
                            else if (pList[j].eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_NEXT_RIGHT)
                            {
                                if (pNext.eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_TAIL_FLICK_REV)
                                {
                                    pNext.eType = OrDef.eNOTE_TYPE.FLICK_LEFT;
                                    pNext.eFlickChain = OrDef.eFLICKCHAINFLAG.ZIGZAG;
                                }
                                else
                                {
                                    pNext.eType = OrDef.eNOTE_TYPE.FLICK_RIGHT;
                                    pNext.eFlickChain = OrDef.eFLICKCHAINFLAG.TRUE;
                                }
                            }

                            //往復スライド
                            else if (pList[j].eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_LEFT_RIGHT)
                            {
                                // A left-right slide ends moving right, so a plain tail becomes
                                // FLICK_RIGHT and a reversed tail FLICK_LEFT zigzag. Right-left is
                                // the mirror.
                                if (pNext.eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_TAIL_FLICK_REV)
                                {
                                    pNext.eType = OrDef.eNOTE_TYPE.FLICK_LEFT;
                                    pNext.eFlickChain = OrDef.eFLICKCHAINFLAG.ZIGZAG;
                                }
                                else
                                {
                                    pNext.eType = OrDef.eNOTE_TYPE.FLICK_RIGHT;
                                    pNext.eFlickChain = OrDef.eFLICKCHAINFLAG.TRUE;
                                }
                            }
                            else if (pList[j].eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_RIGHT_LEFT)
                            {
                                if (pNext.eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_TAIL_FLICK_REV)
                                {
                                    pNext.eType = OrDef.eNOTE_TYPE.FLICK_RIGHT;
                                    pNext.eFlickChain = OrDef.eFLICKCHAINFLAG.ZIGZAG;
                                }
                                else
                                {
                                    pNext.eType = OrDef.eNOTE_TYPE.FLICK_LEFT;
                                    pNext.eFlickChain = OrDef.eFLICKCHAINFLAG.TRUE;
                                }
                            }

                            //スライドの始点なら、レーンの位置関係から向きを決める
                            if (pList[j].eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_HEAD)
                            {
                                // After a slide head, the direction comes from lane order: a tail
                                // in a higher lane is a rightward flick, and any other lane,
                                // including the same one, is leftward.
                                if (pNext.sLaneId > pList[j].sLaneId)
                                {
                                    if (pNext.eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_TAIL_FLICK_REV)
                                    {
                                        pNext.eType = OrDef.eNOTE_TYPE.FLICK_LEFT;
                                        pNext.eFlickChain = OrDef.eFLICKCHAINFLAG.ZIGZAG;
                                    }
                                    else
                                    {
                                        pNext.eType = OrDef.eNOTE_TYPE.FLICK_RIGHT;
                                        pNext.eFlickChain = OrDef.eFLICKCHAINFLAG.TRUE;
                                    }
                                }
                                else
                                {
                                    if (pNext.eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_TAIL_FLICK_REV)
                                    {
                                        pNext.eType = OrDef.eNOTE_TYPE.FLICK_RIGHT;
                                        pNext.eFlickChain = OrDef.eFLICKCHAINFLAG.ZIGZAG;
                                    }
                                    else
                                    {
                                        pNext.eType = OrDef.eNOTE_TYPE.FLICK_LEFT;
                                        pNext.eFlickChain = OrDef.eFLICKCHAINFLAG.TRUE;
                                    }
                                }
                            }
                        }
                    }



                    //スライドの始点は次のノートの方向に合わせる
                    if (pList[j].eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_HEAD)
                    {
                        if (null != pNext)
                        {
                            if (pNext.sLaneId > pList[j].sLaneId)
                            {
                                // The head flicks toward the next note's lane. With no next note
                                // its type is kept, and only its flag changes.
                                pList[j].eType = OrDef.eNOTE_TYPE.FLICK_RIGHT;
                            }
                            else
                            {
                                pList[j].eType = OrDef.eNOTE_TYPE.FLICK_LEFT;
                            }
                        }

                        // Heads become HEAD, which matches none of the chain branches in
                        // _ProcessJudge. They are judged by their type instead.
                        pList[j].eFlickChain = OrDef.eFLICKCHAINFLAG.HEAD;
                    }

                    //スライドの中間ノートをフリックノートに置き換える
                    if (pList[j].IsSlideNote(true) && !pList[j].IsSlideTail())
                    {
                        // Middle notes become flick-chain notes (TRUE) or zigzags (left-right
                        // becomes FLICK_RIGHT, right-left becomes FLICK_LEFT).
                        if (pList[j].eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_NEXT_LEFT)
                        {
                            pList[j].eType = OrDef.eNOTE_TYPE.FLICK_LEFT;
                            pList[j].eFlickChain = OrDef.eFLICKCHAINFLAG.TRUE;
                        }

                        else if (pList[j].eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_NEXT_RIGHT)
                        {
                            pList[j].eType = OrDef.eNOTE_TYPE.FLICK_RIGHT;
                            pList[j].eFlickChain = OrDef.eFLICKCHAINFLAG.TRUE;
                        }

                        else if (pList[j].eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_LEFT_RIGHT)
                        {
                            pList[j].eType = OrDef.eNOTE_TYPE.FLICK_RIGHT;
                            pList[j].eFlickChain = OrDef.eFLICKCHAINFLAG.ZIGZAG;
                        }

                        else if (pList[j].eFlickChain == OrDef.eFLICKCHAINFLAG.SLIDE_RIGHT_LEFT)
                        {
                            pList[j].eType = OrDef.eNOTE_TYPE.FLICK_LEFT;
                            pList[j].eFlickChain = OrDef.eFLICKCHAINFLAG.ZIGZAG;
                        }
                    }
                }


                //スライドのつながりをチェーンのつながりに移す
                for (int j = 0; j < pList.Count; ++j)
                {
                    if (pList[j].pNextNote_SLIDE != null)
                    {
                        // After conversion, each slide link becomes a chain link and the slide
                        // link is cleared.
                        pList[j].pNextNote_CHAIN = pList[j].pNextNote_SLIDE;
                        pList[j].pNextNote_SLIDE = null;
                    }
                }
            }
        }

        //タイムラインブロックの設定
        _ReadTimelineBlockParams(pParam);
    }

    //初期化
    private void _Init(OmniRhythmParam pParam)
    {
        // _Init relies on the lanes and notes loaded by _PreLoad. Lane-sized lists built here use
        // that count.
        bMovieMode = pParam.bMovieMode;
        bShowLyrics = pParam.bShowLyrics;

        //パラメータを設定
        pTheModel.sBaseScore = pParam.sBaseScore;
		// The latency is in milliseconds and is applied at each CRI sync.
		sLatency = pParam.sLatency;

        //Unity時間とCRI再生時間を同期をとるためのフラグを初期化
        m_lPrevSyncedSample = 0L;


        //判定用ノートのインデックスを初期化
        pNowNoteIndex = new List<int>();
        // Each lane starts judging at its first note.
        for (int i = 0; i < _GetLaneNum(); ++i)
        {
            pNowNoteIndex.Add(0);
        }

        //判定対象ノートを初期化
        _ResetTargetNotes();

        //歌詞
        pTheModel.pLyricsData = pParam.pLyrics;

        //スコアを初期化
        pTheModel.sInitialTotalScore = pParam.sInitialScore;
        pTheModel.sInitialVoltageGauge = (int)pParam.sInitialVoltage;
        // Initial score and voltage are set before the reset so the model can start from them.
        pTheModel.Reset(-1f, true);
        pTheModel.ResetScore();

        //再生位置を初期化
        pTheModel.lNowSample = -1L;

        //難易度を適用
        pTheModel.eDifficulty = pParam.eDifficulty;

        //ライブ区分を適用
        pTheModel.eLiveType = (OrDef.eLIVE_TYPE)((int)OrDef.eLIVE_TYPE.STANDARD + pParam.sLiveType);

        // The live type is an offset from STANDARD: 0 gives STANDARD, 1 the next value.
        pTheModel.pCardParamList = pParam.pCardParamList;


        //ビュー初期化
        if (null != OrRhythmView.I)
        {
            // The view takes its settings before Init and Reset, which may use them.
            OrRhythmView.I.fTraceLineLength = pParam.fTraceLineLength;
            OrRhythmView.I.cbOnExit = pParam.cbOnExit;
            OrRhythmView.I.pIntroObj = pParam.pIntroObj;
            OrRhythmView.I.fIntroStartTime = pParam.fIntroStartTime;
            OrRhythmView.I.fIntroEndTime = pParam.fIntroEndTime;

            OrRhythmView.I.Init();
            OrRhythmView.I.Reset(null);
        }

        //リプレイ初期化
        SetReplayFlag(false);
        // Replay is switched off and a fresh recording list started, so every new game records
        // from scratch.
        ResetReplayData();

        //Scene2Dでみるかを渡す
        OrRhythmView.SetBGOnOff(pParam.bOmit3D);

        //LIVE2D ON/OFF 設定
        OrRhythmView.SetLive2D(pParam.bLive2D);

        //３Ｄライブを省略するとき
        if (pParam.bOmit3D)
        {
            //Scene2Dでは３Ｄライブの情報が必要ないので削除
            if (null != OmniLiveManager.I)
            {
                Ol2DManager pGr = OmniLiveManager.I.GetComponentInChildren<Ol2DManager>();
                if (null != pGr)
                {
                    // When the 3D live is omitted, this Ol2DManager component under the live
                    // manager is removed.
                    Destroy(pGr);
                }
            }
        }

        // 2D time restarts at zero, so _PrepareMusic seeks to the song start in 2D mode.
        m_fUnityTime = 0f;


        //状態を再生停止に設定し、CRI音声情報と同期をとるまで待機をする
        m_eMusicState = eMUSIC_STATE.STOP;
        // Music is prepared but not yet playing. _ProcessMusicState starts it once the playback
        // reports Playing.
        _PrepareMusic();

        //スタートフラグオン
        m_bIsStarted = true;

        //シリアライズされているファイルがあったら最終再生位置から開始
        string path = OrDef.GetSerializePath();
        // A serialized session means the previous game was interrupted. Play resumes from its
        // saved time in a paused state.
        if (System.IO.File.Exists(path))
        {
            pTheModel.bDeserializing = true;

            // The flag makes _ProcessNowSample follow live time and stops _Pause from syncing with
            // CRI until a resume clears it.
            float time = pTheModel.Deserialize();

            pNowNoteIndex = pTheModel.Reset(time, false);
            _ResetTargetNotes();

            // Example: a saved time of 75.5 s at 48000 puts the clock at 3,624,000 samples.
            pTheModel.lNowSample = m_lPrevSyncedSample = (long)(OrDef.s_sSampleRate * time);
            m_fUnityTime = time;

            //Liveの時間を強制セットする
            if (null != OmniLiveManager.I)
            {
                // The 3D live timeline is moved to the same time, so visuals match the restored
                // position.
                OmniLiveManager.ForceSetLiveTime(time);
            }

            //ポーズ状態にしておく
            if (null != OrRhythmView.I)
            {
                // The game waits in the pause state; the player resumes it.
                OrRhythmView.I.CbPause();
            }
        }
    }


    //ノートを読み込み
    private void _LoadNotesData(string pPath)
    {
        OrNotesReader pReader = new OrNotesReader();
        List<OrNote> pData = null;
        // The chart's single note list becomes lane 0. The BPM is stored in the model.
        pReader.Read(pPath, out pData, out pTheModel.fBPM);
        pTheModel.pNotes.Add(pData);
    }

    //ノートを読み込み
    private void _LoadNotesData_Multi(string pPath)
    {
        OrNotesReader pReader = new OrNotesReader();
        // The reader fills the model's lane list and BPM directly.
        pReader.Read(pPath, out pTheModel.pNotes, out pTheModel.fBPM);
    }

    //タイムラインブロック情報を設定する
    private void _ReadTimelineBlockParams(OmniRhythmParam pParam)
    {
        //ブロックの開始時刻が指定されているとき
        if (pParam.fGroove1StartSec < float.MaxValue)
        {
            // float.MaxValue marks an unset start time. Any smaller value means the blocks are
            // configured.
            if (pParam.eRhythmMode == OrDef.eRHYTHM_MODE.A_MODE)
            {
                // Each groove block ends 0.1 s before its performance starts. With a performance
                // at 60 s, the first groove ends at 59.9 s.
                OrTimeLineBlockGroove pGroove1st = new OrTimeLineBlockGroove(pParam.fGroove1StartSec, pParam.fPerform1StartSec - 0.1f, 0);
                OrTimeLineBlockPerformance pPerform1st = new OrTimeLineBlockPerformance(pParam.fPerform1StartSec, 0);

                OrTimeLineBlockGroove pGroove2nd = new OrTimeLineBlockGroove(pParam.fGroove2StartSec, pParam.fPerform2StartSec - 0.1f, 1);
                OrTimeLineBlockPerformance pPerform2nd = new OrTimeLineBlockPerformance(pParam.fPerform2StartSec, 1);

                // The last groove runs to its configured end, and a result block follows.
                OrTimeLineBlockLastGroove pGroove3rd = new OrTimeLineBlockLastGroove(pParam.fGroove3StartSec, pParam.fGroove3EndSec);
                OrTimeLineBlockResult pResult = new OrTimeLineBlockResult();

                //先頭ブロック設定
                pGroove1st.bFirstBlock = true;
                
                    //ブロック登録
                    I.pTheModel.pBlockList.Clear();
                    
                    // The list is cleared before adding, so the blocks are replaced rather than
                    // appended.
                    I.pTheModel.pBlockList.Add(pGroove1st);
                    I.pTheModel.pBlockList.Add(pPerform1st);
                
                    I.pTheModel.pBlockList.Add(pGroove2nd);
                    I.pTheModel.pBlockList.Add(pPerform2nd);
                
                    I.pTheModel.pBlockList.Add(pGroove3rd);
                    I.pTheModel.pBlockList.Add(pResult);
            }
            else
            {
                // Other modes use one absolute groove from the first start to the final end, then
                // the result.
                OrTimeLineBlockGrooveAbsolute pGrooveAbsolute = new OrTimeLineBlockGrooveAbsolute(pParam.fGroove1StartSec, pParam.fGroove3EndSec, 0);
                OrTimeLineBlockResult pResult = new OrTimeLineBlockResult();

                //先頭ブロック設定
                pGrooveAbsolute.bFirstBlock = true;

                //ブロック登録
                I.pTheModel.pBlockList.Clear();

                I.pTheModel.pBlockList.Add(pGrooveAbsolute);
                I.pTheModel.pBlockList.Add(pResult);
            }

        }
        else
        {
            //指定が無いときの既定のブロック
            OrTimeLineBlockLastGroove pGroove3rd = new OrTimeLineBlockLastGroove(4f, 131f);
            // Without configured times, a single final groove from 4 s to 131 s is used.
            OrTimeLineBlockResult pResult = new OrTimeLineBlockResult();

            //先頭ブロック設定
            pGroove3rd.bFirstBlock = true;
			
			I.pTheModel.pBlockList.Clear();
			
			I.pTheModel.pBlockList.Add(pGroove3rd);
			I.pTheModel.pBlockList.Add(pResult);
        }

		//練習ライブ用タイムラインブロック
		if( pParam.bPracticeLive == true )
		{
			// Practice live replaces whatever was set above: one groove and performance, then a
			// final groove lasting 300 s from the second groove's start.
			OrTimeLineBlockGroove pGroove1st = new OrTimeLineBlockGroove( pParam.fGroove1StartSec, pParam.fPerform1StartSec - 0.1f, 0 );
			OrTimeLineBlockPerformance pPerform1st = new OrTimeLineBlockPerformance( pParam.fPerform1StartSec, 0 );

			// The final groove ends 300 s after its start, for example 40 s to 340 s.
			OrTimeLineBlockLastGroove pGroove3rd = new OrTimeLineBlockLastGroove( pParam.fGroove2StartSec, pParam.fGroove2StartSec + 300.0f );
			OrTimeLineBlockResult pResult = new OrTimeLineBlockResult();

			//先頭ブロック設定
			pGroove1st.bFirstBlock = true;

			//ブロック登録
			I.pTheModel.pBlockList.Clear();

			I.pTheModel.pBlockList.Add( pGroove1st );
			I.pTheModel.pBlockList.Add( pPerform1st );

			I.pTheModel.pBlockList.Add( pGroove3rd );
			I.pTheModel.pBlockList.Add( pResult );
		}

        //トリミング確認用のブロック
		if( pParam.bTrimCheck )
		{
			// The trim check is applied last and overrides both the normal and the practice
			// layouts: a final groove from 1 s to 90 s.
			OrTimeLineBlockLastGroove pGroove3rd = new OrTimeLineBlockLastGroove( 1.000f, 90f );
			OrTimeLineBlockResult pResult = new OrTimeLineBlockResult();

			//予告と開始のタイミング
			pGroove3rd.lTimingNotice = (long)(0.05f * OrDef.s_sSampleRate);
			// The notice and start timings are stored in samples: 0.05 s and 0.10 s converted with
			// the sample rate.
			pGroove3rd.lTimingStart = (long)(0.10f * OrDef.s_sSampleRate);

			//先頭ブロック設定
			pGroove3rd.bFirstBlock = true;

			//ブロック登録
			I.pTheModel.pBlockList.Clear();

			I.pTheModel.pBlockList.Add( pGroove3rd );
			I.pTheModel.pBlockList.Add( pResult );
		}


    }

    //サウンドデータを読み込み
    private void _LoadMusic(string pPathAcb, string pPathAwb)
    {
        // The loaded cue sheet is kept for playback, and Destroy unloads it.
        m_pAcbData = HpAudioManager.LoadAcbData(pPathAcb, pPathAwb);
    }

    //音楽再生準備
    private void _PrepareMusic(float fTime = -1f)
    {
        float fSec = 0.0f;

        // The seek position defaults to the current 2D time or the 3D live time.
        if (true == m_bOmit3D)
        {
            fSec = m_fUnityTime;
        }
        else
        {
            fSec = OmniLiveManager.GetLiveTime();
        }

        // Only a positive time overrides. Zero and negative values keep the current position.
        if (0f < fTime)
        {
            fSec = fTime;
        }

        // The first cue in the sheet is the song. The sheet must contain at least one cue.
        string cueName = m_pAcbData.cueNameList[0];

        // The seek is given in milliseconds. 42.5 s becomes 42500.
        HpAudioManager.PrepareBgm(m_pAcbData, cueName, (long)(fSec * 1000f));

        //Scene2D用Unityタイムスケールを変更
        if (m_bOmit3D)
        {
            // Visuals are frozen while the audio is prepared. _ProcessMusicState releases them
            // when playback starts.
            Time.timeScale = 0f;

            //準備中は２Ｄオブジェクトを止める。
            if (null != OmniLiveManager2D.I)
            {
                OmniLiveManager2D.Pause(true);
            }
        }

        //Scene3D用のライヴタイムを変更
        else
        {
            if (null != OmniLiveManager.I)
            {
                OmniLiveManager.Pause(true);
            }
        }

        // PREPARE holds the clock still until the audio really starts.
        m_eMusicState = eMUSIC_STATE.PREPARE;


        // Preparing music clears the replay end, so a replay can run again after a resume.
        m_bReplayEnd = false;
    }

    //ゲーム終了判定
    private bool _IsGameOver()
    {
        bool bRet = false;

        // In replay the game ends when the recorded frames run out. Otherwise it ends when the BGM
        // has finished playing.
        if (GetReplayFlag())
        {
            bRet = GetReplayEndFlag();
        }
        else if (m_bIsStarted)
        {
            bRet = HpAudioManager.I.sourceBGM.IsPlayEndBGM();
        }

        return bRet;
    }

	//全レーンのノートが終了したか
	private bool _IsNotesEnd()
	{
		// True only when the clock has passed the release time of every lane's last note.
		if( pTheModel != null
		 && pTheModel.pNotes != null )
		{
			List<OrNote> pNoteEndList = new List<OrNote>();
			
			for( int i=0 ; i < pTheModel.pNotes.Count ; ++i )
			{
				List<OrNote> pNoteListLane = pTheModel.pNotes[ i ];
				
				// Reads the last element of each lane, so each lane is expected to hold at least
				// one note.
				pNoteEndList.Add( pNoteListLane[ pNoteListLane.Count - 1 ] );
			}
			
			int sCount = 0;
			
			for( int i=0 ; i < pNoteEndList.Count ; ++i )
			{
				if( pNoteEndList[ i ].lKeyOff < pTheModel.lNowSample )
				{
					sCount++;
				}
			}
			
			pNoteEndList.Clear();
			
			// This is also where the final chain is folded into the maximum chain.
			if( sCount >= pTheModel.pNotes.Count )
			{
		        //ノートが終わったときに最大コンボ数を更新しておく
		        if (pTheModel.sMaxChainCount < pTheModel.sNowChainCount)
		        {
		            pTheModel.sMaxChainCount = pTheModel.sNowChainCount;
		        }
		
				return true;
			}
		}
		
		return false;
	}
	
	
	
	
	///////////////////////////////////////////////////////////////////////
	// Replay
	///////////////////////////////////////////////////////////////////////
	
	//リプレイ状態切り替え
	public void SetReplayFlag( bool bFlag )
	{
		// Turning replay on clears the end flag. Turning it off leaves the flag as it is.
		m_bReplayMode = bFlag;
		
		if( m_bReplayMode == true )
		{
			m_bReplayEnd = false;
		}
	}
	
	//リプレイ状態か取得
	public bool GetReplayFlag()
	{
		return m_bReplayMode;
	}
	
	//リプレイ速度を設定
	public void SetReplayRate( float fV )
	{
		m_fReplayRate = fV;
	}
	
	//リプレイ終了してる時
	public bool GetReplayEndFlag()
	{
		return m_bReplayEnd;
	}
	
	//ファイルに書き出す
	public void SaveReplayData()
	{
        // Opening with append false overwrites the file. Each line holds one sample position and
        // the tap type as an integer.
        System.IO.StreamWriter sw = new System.IO.StreamWriter(Application.persistentDataPath + "/" + pReplayName, false);
        m_pReplayData.ForEach((ReplayData e) =>
            {
                // Recorded entries keep the default tap type, since Update stores only the sample.
                sw.WriteLine(e.lSample + " " + (int)e.eTapInput);
            });

        sw.Flush();
        sw.Close();
	}
	
	//ファイルから読み込む
	public void LoadReplayData()
	{
        m_pReplayData = new List<ReplayData>();

        // Reads the file written by SaveReplayData. Each line must contain two space-separated
        // integers, or parsing throws.
        System.IO.StreamReader reader = new System.IO.StreamReader(Application.persistentDataPath + "/" + pReplayName);
        string line = string.Empty;
        while ((line = reader.ReadLine()) != null)
        {
            string[] str = line.Split(new char[] { ' ' });
            ReplayData pData = new ReplayData();

            // The first field is the sample position and the second is the tap type.
            pData.lSample = long.Parse(str[0]);
            pData.eTapInput = (OrDef.eTAP_INPUT_TYPE)int.Parse(str[1]);

            m_pReplayData.Add(pData);
        }

        reader.Close();
        // Playback restarts from the first entry.
        m_sReplayIndex = 0;
	}
	
	//リプレイデータ初期化
	public void ResetReplayData()
	{
		// A new empty list; Update appends to it during normal play.
		m_pReplayData = new List<ReplayData>();
	}

    //現在位置からのオフセットでリプレイデータを取得
    public ReplayData PeekReplayData( int sOffset )
    {
        // The offset is relative to the next unconsumed entry. 0 peeks the next recorded frame and
        // -1 the one just used.
        int sPeek = sOffset + m_sReplayIndex;

        if( 0 <= sPeek
         && sPeek < m_pReplayData.Count )
        {
            return m_pReplayData[ sPeek ];
        }

        // Out of range returns a new default entry instead of throwing.
        return new ReplayData();
    }








	
	
	//外部向け。インスタンスが存在する時だけ動く
	//ゲーム開始前下準備
	public static void PreLoad( OmniRhythmParam pParam )
	{
		// PreLoad does nothing when no instance is registered.
		if (null != I)
		{
			I._PreLoad(pParam);
		}
	}
	
	//ゲーム開始
	public static void StartGame(OmniRhythmParam pParam)
	{
		if (null != I)
		{
			I._Init(pParam);
		}
	}
	
	//ゲーム開始
	public static void StartGame(OmniRhythmParam pParam, float fStartTimeInSec)
	{
		// The start time is not used; the game starts like the one-argument overload.
		StartGame(pParam);
	}
	
	//ゲーム終了
	public static void StopGame()
	{
		// Stops the BGM in play, or ends the replay.
		if (null != I)
		{
			I._StopGame();
		}
	}

    //ゲーム終了判定
    public static bool IsGameEnd()
    {
        if (null != I)
        {
            return I._IsGameOver();
        }
		
		return false;
    }

	//全ノートの再生が終了したかを取得
	public static bool IsNotesEnd()
	{
		if( null != I )
		{
			return I._IsNotesEnd();
		}
		
		return false;
	}
	
	//Auto モードに変更
	public static void SetAutoPlay(bool bFlag)
	{
	}
	
	//ポーズ
	public static void Pause()
	{
		if (null != I)
		{
			I._Pause();
		}
	}
	//ポーズ解除
	public static void Resume(float fTime = -1f)
	{
		if (null != I)
		{
			I._Resume(fTime);
		}
	}

    //ポーズ解除
    public static void Resume_100ProPractice(float fTime = -1f)
    {
        if (null != I)
        {
            I._Resume_100ProPractice(fTime);
        }
    }

	//グッドの判定幅を取得
	public static long GetGoodRange()
	{
		if( null != I )
		{
			// The good window in samples, which also sets where notes become LOST.
			return I.m_lGood;
		}
		
		return 0L;
	}
	
	
	//ノートの見た目を取得
	public static OrDef.eNOTE_VISUAL_TYPE GetNoteVisualType()
	{
		if( null != I )
		{
			return I.m_eNoteVisualType;
		}
		
		// VISUAL_A is the fallback when no instance exists.
		return OrDef.eNOTE_VISUAL_TYPE.VISUAL_A;
	}

    //リズムゲームで演出を入れるかを取る
    public static bool GetRhythmEffectFlag()
    {
        if (null != I)
        {
            return I.m_bRhythmEffectFlag;
        }

        return true;
    }

    //リズムゲームでSEを鳴らすかを取る
    public static bool GetRhythmSeFlag()
    {
        if (null != I)
        {
            return I.m_bRhythmSeFlag;
        }

        return true;
    }

    //リズムゲームでボイスを鳴らすかを取る
    public static bool GetRhythmVoiceFlag()
    {
        if (null != I)
        {
            return I.m_bRhythmVoiceFlag;
        }

        return true;
    }
	
	//ターゲットのノートを取得
	public static OrNote GetTargetNote( int sLaneId )
	{
		if( null != I )
		{
			// Returns null for lanes that produced no judgement this frame, since the targets are
			// cleared every frame.
			return I.m_pTargetNotes[ sLaneId ];
		}
		
		return null;
	}
	
	//現在モードでのレーン本数を取得
	public static int GetLaneNum()
	{
		if( null != I )
		{
			return I._GetLaneNum();
		}
		
		return 0;
	}

    //フィーバー判定
    public static bool IsFever()
    {
        if (null != I)
        {
            // Fever uses the same at-or-above threshold test that _ProcessScore uses.
            return (I.sVoltageFever <= I.pTheModel.sVoltageGauge);
        }

        return false;
    }

    //曲名を取得
    public static string GetSongTitle()
    {
        if (null != I)
        {
            return I.m_pSongTitle;
        }

        // An empty string is returned when no instance exists.
        return string.Empty;
    }
	
	//ゲームが開始しているかを取得
	public static bool GetStartedFlag()
	{
		if( null != I )
		{
			return I.m_bIsStarted;
		}
		
		return false;
	}

    //ミス幅取得
    public static long GetJudgeRangeMiss()
    {
        if (null != I)
        {
            return I.m_lMiss;
        }

        return 0L;
    }

    //グッド幅取得
    public static long GetJudgeRangeGood()
    {
        if (null != I)
        {
            return I.m_lGood;
        }

        return 0L;
    }

    //グレート幅取得
    public static long GetJudgeRangeGreat()
    {
        if (null != I)
        {
            return I.m_lGreat;
        }

        return 0L;
    }

    //パーフェクト幅取得
    public static long GetJudgeRangePerfect()
    {
        if (null != I)
        {
            return I.m_lPerfect;
        }

        return 0L;
    }
	
	//多重タップを許容する時間幅を返す
	public static long GetJudgeRangeMultiTap()
	{
		if( null != I )
		{
			return I.m_lMulTap;
		}

		return 0L;
	}

    //リズムゲームモードを取得
    public static OrDef.eRHYTHM_MODE GetRhythmMode()
    {
        if (null != I)
        {
            return I.eRhythmMode;
        }

        return OrDef.eRHYTHM_MODE.A_MODE;
    }

	//現在フレームの入力情報を取得
    public static List<OrTapInputData> GetTapInputDataRaw_InCurrentFrame()
    {
        List<OrTapInputData> pRet = new List<OrTapInputData>();

        if (null != I)
        {
            // Returns the same list the manager fills each frame, not a copy. It is null until the
            // first Update assigns it.
            pRet = I.pNowInputRaw;
        }

        return pRet;
    }
}
