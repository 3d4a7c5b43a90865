/*
 * Runs one hold-to-charge QTE against the song position. Reset fixes a time window with a slightly
 * random charge length. UpdateValues reads the frame's touches and the model's sample position to
 * start, stop, fill and burst the gauge. UpdateUI plays sounds and switches the icons, the number
 * and the result effects from that state. Call Reset before each QTE, and call UpdateValues before
 * UpdateUI in each frame. The gauge follows a piecewise-linear curve from pFuncParam, and the
 * result becomes fixed once the window ends, the hold stops or a burst occurs.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class OrQte : MonoBehaviour {

    // ========================
    // ++ ロール ++
    // ========================

    // ========================
    // ++ 内部enum ++
    // ========================

    /// <summary>
    /// QTEのアイコン種類
    /// </summary>
    public enum eQTE_ICON {

        /// <summary>
        /// APPEAR to BURST cast to 0..6 and index pQteIconList directly. MAX equals 7, the same
        /// offset _UpdateQteIcon adds to reach the second set of icons when the rhythm effect flag
        /// is off.
        /// </summary>
        NONE = -1,

        // アニメーションで表示されるもの
        APPEAR = 0,

        // 試行回数でアニメーションするもの
        LOOP1,
        LOOP2,
        LOOP3,
        LOOP4,

        // 結果で表示されるもの
        SUCCESS,
        BURST,

        // それ以外
        MAX,
    }

    // ========================
    // ++ パラメータ ++
    // ========================

    /// <summary>
    /// QTEの表示タイミング
    /// </summary>
    public float fAppearTimeRange = 0.27f;

    /// <summary>
    /// QTE終了タイミング（3つとも）
    /// </summary>
    public float fEndTimeRange = 0.30f;

    /// <summary>
    /// 基礎チャージ時間
    /// </summary>
    public float fTimeBase = 1.2f;

    /// <summary>
    /// チャージ時間追加値の範囲（0.2秒なら、+0.0~0.2秒の値を追加する）
    /// </summary>
    public float fTimeCoef = 0.2f;

    /// <summary>
    /// チャージ終了してから実際に処理が実行されるまでの待機時間
    /// </summary>
    public float fBurstWait = 0.2f;

    /// <summary>
    /// 溜め最大値
    /// </summary>
    public float fChargeMax = 100.0f;

    /// <summary>
    /// 最低保証値
    /// </summary>
    public int sBurstedValue = 70;

    /// <summary>
    /// QTEアニメーション2に移行する値
    /// </summary>
    public int sQteLoop2Limit = 30;

    /// <summary>
    /// QTEアニメーション3に移行する値
    /// </summary>
    public int sQteLoop3Limit = 60;

    /// <summary>
    /// 開始時刻
    /// </summary>
    private float m_fStartTime = 1.0f;

    /// <summary>
    /// 直前のアイコン種類
    /// </summary>
    private eQTE_ICON m_ePrevQteIcon = eQTE_ICON.NONE;

    /// <summary>
    /// 長押しを開始したタッチのfingerID
    /// </summary>
    private int m_sFingerID = -1;

    // ========================
    // ++ プロパティ ++
    // ========================

    // ========================
    // ++ フィールド ++
    // ========================

    /// <summary>
    /// QTE表示タイミングで力をためろ
    /// </summary>
    public GameObject pIndicateText;

    /// <summary>
    /// QTEアイコン(DOWN)
    /// </summary>
    public List<GameObject> pQteIconList;

    /// <summary>
    /// カウントアップ数値
    /// </summary>
    public Text pCoutupText;

    /// <summary>
    /// 数値表示完了時の光エフェクト
    /// </summary>
    public GameObject pNumberFlashEff;

    /// <summary>
    /// QteCounter成功時の演出GameObject
    /// </summary>
    public GameObject pQteCounterSuccess;

    /// <summary>
    /// QteCounterバーストの演出GameObject
    /// </summary>
    public GameObject pQteCounterBurst;

    /// <summary>
    /// 調整用パラメータ
    /// </summary>
    public List<Vector2> pFuncParam;

    /// <summary>
    /// 現在の全体時間
    /// </summary>
    private float m_fTotalTime;

    /// <summary>
    /// 終了時刻
    /// </summary>
    private float m_fEndTime;

    /// <summary>
    /// 実際のチャージ時間
    /// </summary>
    private float m_fChargeTime;

    /// <summary>
    /// 現在の値
    /// </summary>
    private float m_fValue;

    /// <summary>
    /// 長押しを開始した時間
    /// </summary>
    private float m_fHoldBeginTime;

    /// <summary>
    /// チャージを終了した時間
    /// </summary>
    private float m_fChargeEndTime;

    /// <summary>
    /// 表示中か
    /// </summary>
    private bool m_bShow;

    /// <summary>
    /// 長押しを停止したか
    /// </summary>
    private bool m_bHoldStopped;

    /// <summary>
    /// 押しっぱなしバースト（押しっぱなし | -> バシッ）成立フラグ
    /// </summary>
    private bool m_bBursted;

    /// <summary>
    /// カウンタ表示をトリガーしたか
    /// </summary>
    private bool m_bCounterShowTrgd;

    /// <summary>
    /// 結果表示をトリガーしたか
    /// </summary>
    private bool m_bResultTrgd;

    /// <summary>
    /// 現在ホールド中か
    /// </summary>
    private bool m_bHolding;

    /// <summary>
    /// ホールド中のループ音
    /// </summary>
    private HpAudioSource m_pHoldLoopSE;

    // ========================
    // ++ メソッド ++
    // ========================

    // ========================
    // -- unity コールバック --
    // ========================

    /// <summary>
    /// 初期化
    /// </summary>
    public void Awake() {
    }

    /// <summary>
    /// 破棄
    /// </summary>
    public void OnDestroy() {
    }

    /// <summary>
    /// 開始
    /// </summary>
    private void Start() {
        _ErrorCheck();
    }

    // ========================
    // -- public --
    // ========================

    /// <summary>
    /// リセット処理
    /// </summary>
    /// <param name="fStartTime_">開始時刻</param>
    public void Reset( float fStartTime_ ) {

        _Reset( fStartTime_ );
    }

    /// <summary>
    /// 値を更新する
    /// </summary>
    /// <param name="pNowInputList">現在の入力情報</param>
    public void UpdateValues( List<OrTapInputData> pNowInputList ) {

        // UpdateUI reads m_bShow, m_bHolding, m_fValue and the stop and burst flags that this
        // sets, so call this first in each frame.
        _UpdateValues( pNowInputList );
    }

    /// <summary>
    /// 表示内容を更新する
    /// </summary>
    public void UpdateUI() {

        // サウンド演出処理
        _CallSE();

        // 表示処理
        _UpdateUI();
    }

    // ========================
    // -- private --
    // ========================

    /// <summary>
    /// エラーチェック
    /// </summary>
    private void _ErrorCheck() {

        Vector2 vTmp = new Vector2( -1.0f, -1.0f );
        pFuncParam.ForEach( ( e ) => {
            vTmp = e;
        } );
    }

    /// <summary>
    /// リセット処理
    /// </summary>
    /// <param name="fStartTime_">開始時刻</param>
    private void _Reset( float fStartTime_ ) {

        m_fStartTime = fStartTime_;
        // Randomises the charge length per QTE, between 1.2 and 1.4 seconds with the defaults. The
        // held time is divided by it, so holding for exactly this long reads the pFuncParam curve
        // at 1.0.
        m_fChargeTime = fTimeBase + UnityEngine.Random.Range( 0.0f, fTimeCoef );
        // With a start of 5.0 and a charge time of 1.3, the window ends at 5.0 + 0.27 + 1.3 + 0.30
        // = 6.87 seconds.
        m_fEndTime = m_fStartTime + fAppearTimeRange + m_fChargeTime + fEndTimeRange; // 判定タイミング＋表示タイミング＋ゲージ開始ウェイト
        m_fTotalTime = 0.0f;
        m_fValue = 0.0f;
        // Zero means no hold has started. _UpdateValues only accepts a hold start while this is
        // zero or less, so one QTE takes one hold.
        m_fHoldBeginTime = 0.0f;
        m_fChargeEndTime = 0.0f;
        m_bHoldStopped = false;
        m_bBursted = false;
        m_bCounterShowTrgd = false;
        m_bResultTrgd = false;
        m_ePrevQteIcon = eQTE_ICON.NONE;
        // -1 keeps the release checks in _UpdateValues from matching an input until a hold start
        // stores a finger.
        m_sFingerID = -1;

        // Hides the prompt, every icon, the counter and both result effects; _UpdateUI shows them
        // again as the window is reached.
        pIndicateText.SetActive( false );
        pQteIconList.ForEach( ( e ) => { e.SetActive( false ); } );
        pCoutupText.gameObject.SetActive( false );
        pNumberFlashEff.SetActive( false );
        pQteCounterSuccess.SetActive( false );
        pQteCounterBurst.SetActive( false );
    }

    /// <summary>
    /// 10秒チャージ関数
    /// </summary>
    /// <param name="fT">0.0~1.0の間の値で時間をとる</param>
    /// <returns>0.0~1.0に補正された値</returns>
    private float _ChargeFunction01( float fT ) {

        // Interpolates linearly between consecutive pFuncParam points, which must be sorted by x.
        // For points (0,0), (0.5,0.3), (1,1) and fT 0.75, the result is 0.3 + 0.7 × 0.25 / 0.5 =
        // 0.65. pFuncParam needs at least one entry or this indexing throws.
        Vector2 vPrev = pFuncParam[0];
        for ( int i = 1; i < pFuncParam.Count; i++ ) {

            Vector2 vNow = pFuncParam[i];

            if ( vPrev.x <= fT && fT <= vNow.x ) {

                float y = vNow.y - vPrev.y;
                float x = vNow.x - vPrev.x;
                float ret = vPrev.y + y * ( fT - vPrev.x ) / x;

                return ret;
            }

            vPrev = vNow;
        }

        // Reached when fT lies before the first point's x or past the last one, so any hold longer
        // than the curve's span gives a full gauge.
        return 1.0f;
    }

    /// <summary>
    /// アイコン更新処理
    /// </summary>
    /// <param name="eNewQteIcon">新しい種類</param>
    private void _UpdateQteIcon( eQTE_ICON eNewQteIcon ) {

        // 変更されいないなら処理の必要なし
        if ( m_ePrevQteIcon == eNewQteIcon ) {
            // Returning here keeps an unchanged icon from being switched every frame.
            return;
        }

        // ここから下は必ず変更がある

        // 直前の表示を消しておく
        if ( m_ePrevQteIcon != eQTE_ICON.NONE ) {

            int sTarget = ( int )m_ePrevQteIcon;

            // エフェクトの有効フラグを取得
            bool bFlag = OmniRhythmManager.GetRhythmEffectFlag();
            if ( !bFlag ) {
                
                // 殲滅モードでは、7を加算する
                sTarget += 7;
            }
            // The index is 0..6 from the enum, or 7..13 when the effect flag is off, so
            // pQteIconList needs fourteen entries to serve both modes.
            pQteIconList[sTarget].SetActive( false );
        }

        // 変更がある場合、表示を更新しておく
        if ( eNewQteIcon != eQTE_ICON.NONE ) {

            int sTarget = ( int )eNewQteIcon;

            // エフェクトの有効フラグを取得
            bool bFlag = OmniRhythmManager.GetRhythmEffectFlag();
            if ( !bFlag ) {

                // 殲滅モードでは、7を加算する
                sTarget += 7;
            }
            pQteIconList[sTarget].SetActive( true );
        }

        // Stored as the enum value, not the list index; the offset is recomputed from the current
        // flag when this icon is hidden.
        m_ePrevQteIcon = eNewQteIcon;
    }

    /// <summary>
    /// 値を更新する
    /// </summary>
    /// <param name="pNowInputList">現在の入力情報</param>
    private void _UpdateValues( List<OrTapInputData> pNowInputList ) {

        // The model's lNowSample is the clock for the whole QTE. Every time here is that sample
        // count divided by OrDef.s_sSampleRate, in seconds.
        OmniRhythmModel pModel = OmniRhythmManager.I.pTheModel;


        // 入力取得 ============================

        bool bHoldBegin = false;
        bool bHoldEnd = false;
        m_bHolding = false;

        int sHoldBeginFingerID = 0;

        // Any touch that begins or is already holding counts as a hold start while no hold is
        // recorded. If several qualify, the last one in the list supplies the finger ID. Only that
        // stored finger is checked for holding and release.
        pNowInputList.ForEach( ( e ) => {
            // ホールド開始判定
            if ( e.eTapInputType == OrDef.eTAP_INPUT_TYPE.BEGIN || ( e.eTapInputType >= OrDef.eTAP_INPUT_TYPE.HOLDING && e.eTapInputType <= OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_RIGHT ) ) {
                if ( m_fHoldBeginTime <= 0.0f ) {
                    bHoldBegin = true;

                    sHoldBeginFingerID = e.sFingerID;
                }
            }
            // ホールド終了判定
            if ( e.sFingerID == m_sFingerID ) {
                if ( e.eTapInputType >= OrDef.eTAP_INPUT_TYPE.HOLDING && e.eTapInputType <= OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_RIGHT ) {
                    m_bHolding = true;
                }
                if ( e.eTapInputType >= OrDef.eTAP_INPUT_TYPE.END_FLICK_UP && e.eTapInputType <= OrDef.eTAP_INPUT_TYPE.END_FLICK_RIGHT ) {
                    bHoldEnd = true;
                }
            }
        } );
        // 入力が空なら強制ホールド終了！
        if ( pNowInputList.Count <= 0 ) {
            // An empty input list counts as a release, which stops a hold even when the tracked
            // finger sent no end event.
            bHoldEnd = true;
        }


        // 全体時間を取得
        m_fTotalTime = ( float )( pModel.lNowSample ) / ( float )( OrDef.s_sSampleRate );


        // 表示中か？
        m_bShow = m_fStartTime + fAppearTimeRange < m_fTotalTime && m_fTotalTime < m_fEndTime;


        // 押し始めを見ている場合
        if ( m_bShow && bHoldBegin ) {
            // Set only on the first qualifying frame inside the window, because bHoldBegin needs
            // m_fHoldBeginTime still at zero. A finger already down before the window starts the
            // hold as soon as the window opens.
            m_fHoldBeginTime = m_fTotalTime;

            m_sFingerID = sHoldBeginFingerID;
        }


        // ホールド終了
        if ( 0.0f < m_fHoldBeginTime && bHoldEnd ) {
            // Only Reset clears m_bHoldStopped, so a release ends charging for the rest of this
            // QTE. A release before any hold start is ignored.
            m_bHoldStopped = true;
        }


        // ちゃんと押し込んでるなら、同時にゲージが溜まる判定
        if ( m_bHolding && m_bShow && !m_bHoldStopped && 0.0f < m_fHoldBeginTime && !m_bBursted ) {
            // Seconds held since the hold start, normalised by m_fChargeTime. With 1.3 s of charge
            // time and 0.65 s held, the curve is read at 0.5 and the value is fChargeMax times its
            // y.
            float fT = m_fTotalTime - m_fHoldBeginTime;
            m_fValue = fChargeMax * _ChargeFunction01( fT / m_fChargeTime );
            // Clamping guards against curve points whose y lies outside 0..1.
            m_fValue = Mathf.Clamp( m_fValue, 0.0f, fChargeMax );

            // 達成状態！
            if ( fChargeMax <= m_fValue && m_fChargeEndTime <= 0.0f ) {
                // Records only the first frame that reaches fChargeMax, which starts the burst
                // wait.
                m_fChargeEndTime = m_fTotalTime;
            }

            // チャージ終了後、一定時間経過でバーストを成立させる
            if ( 0.0f < m_fChargeEndTime && m_fChargeEndTime + fBurstWait <= m_fTotalTime ) {
                // Holding on for fBurstWait after a full charge (0.2 s by default) bursts. Letting
                // go before then stops the hold with the value at fChargeMax, which counts as
                // success.
                m_bBursted = true;
            }
        }
    }

    /// <summary>
    /// サウンドを演出するための関数
    /// </summary>
    private void _CallSE() {

        // ホールド中のループSE演出の有無
        bool bHold = m_bHolding && m_bShow && !m_bHoldStopped && 0.0f < m_fHoldBeginTime && !m_bBursted;

        // Starts the loop sound once and keeps the handle, so later frames of the same hold do not
        // start another.
        if ( bHold ) {
            if ( null == m_pHoldLoopSE ) {
                m_pHoldLoopSE = OrRhythmView.PlaySE( "ui_live_charging_loop" );
            }
        }

        if ( !bHold ) {
            if ( null != m_pHoldLoopSE ) {
                // Stops, destroys and forgets the loop as soon as any hold condition fails,
                // including the window ending or a burst.
                HpAudioManager.StopSe( m_pHoldLoopSE, 0.0f, HpAnimPlayer.eEASETYPE.EASE_IN, 1.0f );
                Destroy( m_pHoldLoopSE.gameObject );
                m_pHoldLoopSE = null;
            }
        }

        // 100％の場合の演出、100％に到達せずに終了した場合の演出

        // 演出終了
        if ( m_fEndTime < m_fTotalTime || m_bHoldStopped || m_bBursted ) {

            // From the end on, the value is raised to at least 1 and rounded up every frame, so
            // 99.2 becomes 100 and counts as success, and 0 becomes 1.
            m_fValue = Mathf.Clamp( m_fValue, 1.0f, fChargeMax );
            m_fValue = Mathf.CeilToInt( m_fValue );

            // _UpdateUI sets m_bResultTrgd, and UpdateUI calls it after this method, so the result
            // sound plays on exactly the first ending frame.
            if ( !m_bResultTrgd ) {
                
                // 切り上げた数値を取る（res-71011対応）
                int sRet = ( int )( m_fValue );

                // バースト
                if ( m_bBursted ) {
                    // A burst replaces the value with sBurstedValue, 70 by default, which is below
                    // fChargeMax, so a burst plays the end sound rather than the 100% one.
                    m_fValue = ( float )sBurstedValue;

                    // 切り上げた数値を取る（res-71011対応）
                    sRet = ( int )( m_fValue );
                }

                // 成功か否か
                bool bSuccess = ( int )fChargeMax == sRet;

                // SE分岐
                string strSeName = bSuccess ? "ui_live_charge_100" : "ui_live_charge_end";

                // SE演出
                OrRhythmView.PlaySE( strSeName );
            }
        }
    }

    /// <summary>
    /// 表示内容を更新する
    /// </summary>
    private void _UpdateUI() {

        // 切り上げた数値を取る（res-71011対応）
        int sRet = ( int )( m_fValue );

        // 表示文字の登録
        pIndicateText.SetActive( m_bShow );
        // Before the end the value is truncated, so 45.8 shows 45; after the end, _CallSE has
        // already rounded it up.
        pCoutupText.text = sRet.ToString();

        // 表示内容初期化
        eQTE_ICON eNewQteIcon = eQTE_ICON.NONE;

        // アニメーションレンジ
        if ( m_fStartTime <= m_fTotalTime && m_fTotalTime < m_fStartTime + fAppearTimeRange ) {
            // The appear animation covers the first fAppearTimeRange seconds after the start.
            // Outside both ranges the icon becomes NONE and the current one is hidden.
            eNewQteIcon = eQTE_ICON.APPEAR;
        } else if ( m_fStartTime + fAppearTimeRange <= m_fTotalTime && m_fTotalTime <= m_fEndTime && !m_bHoldStopped && !m_bBursted ) {

            // カウンタ表示トリガー初回
            if ( !m_bCounterShowTrgd ) {

                // フラグ更新
                m_bCounterShowTrgd = true;

                // ここでオブジェクトを表示する
                pCoutupText.gameObject.SetActive( true );
            }

            // With the default limits, 0 gives LOOP1, 1 to 30 gives LOOP2, 31 to 60 gives LOOP3
            // and 61 or more gives LOOP4; a value of 45 shows LOOP3.
            if ( sRet <= 0 ) {
                eNewQteIcon = eQTE_ICON.LOOP1;
            } else if ( sRet <= sQteLoop2Limit ) {
                eNewQteIcon = eQTE_ICON.LOOP2;
            } else if ( sRet <= sQteLoop3Limit ) {
                eNewQteIcon = eQTE_ICON.LOOP3;
            } else {
                eNewQteIcon = eQTE_ICON.LOOP4;
            }
        }

        // 演出終了時のONE
        if ( m_fEndTime < m_fTotalTime || m_bHoldStopped || m_bBursted ) {

            // バースト
            if ( m_bBursted ) {
                // Repeated every frame after a burst, so the displayed value and the one GetValue
                // returns stay at sBurstedValue.
                m_fValue = ( float )sBurstedValue;
                sRet = ( int )( m_fValue );
            }

            // 成功か否か
            bool bSuccess = ( int )fChargeMax == sRet;

            // そして、表示内容を更新する
            if ( bSuccess ) {
                eNewQteIcon = eQTE_ICON.SUCCESS;
            } else {
                // BURST is the icon for every result short of success: a timeout and an early
                // release as well as a real burst.
                eNewQteIcon = eQTE_ICON.BURST;
            }

            if ( !m_bResultTrgd ) {

                // フラグ更新
                m_bResultTrgd = true;

                // Success and a burst both hide the number and show their own effect. A partial
                // charge keeps the number and plays its end animation and flash instead.
                if ( bSuccess ) {
                    // 数値を消しておく
                    pCoutupText.gameObject.SetActive( false );

                    pQteCounterSuccess.SetActive( true );
                } else if ( m_bBursted ) {
                    // 数値を消しておく
                    pCoutupText.gameObject.SetActive( false );

                    pQteCounterBurst.SetActive( true );
                } else {
                    // カウントアップ数値の演出アニメ開始
                    pCoutupText.GetComponent<Animation>().Play( "qte_countup_text_end" );

                    // カウントアップ数値の演出開始
                    pNumberFlashEff.SetActive( true );
                }
            }

            // The prompt stays hidden from the end on, even though the top of this method sets it
            // from m_bShow each frame.
            pIndicateText.SetActive( false );
        }

        // アイコン更新
        _UpdateQteIcon( eNewQteIcon );
    }

    /// <summary>
    /// 値を取得する関数
    /// </summary>
    public float GetValue() {

        // Clamps to 1..100 with fixed bounds that do not follow fChargeMax, so a value of 0 before
        // any charge returns 1.
        float ret = m_fValue;

        if ( ret < 1.0f ) {
            ret = 1.0f;
        }

        if ( 100.0f < ret ) {
            ret = 100.0f;
        }

        return ret;
    }

    /// <summary>
    /// 値が確定したかを取得する関数
    /// </summary>
    public bool IsValueFix() {

        // True from the first frame _UpdateUI shows a result until the next Reset.
        return m_bResultTrgd;
    }
}
