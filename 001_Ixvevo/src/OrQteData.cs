using UnityEngine;

/// <summary>
/// OrQteData
/// - QTE 情報クラス
/// </summary>
public class OrQteData {

    // ========================
    // ++ パラメータ ++
    // ========================

    /// <summary>
    /// QTE から絆表示を抜けるまでの時間
    /// </summary>
    private const float c_fTimingKizunaLeft = 1.0f;

    /// <summary>
    /// QTE からフィードバック表示までの時間
    /// </summary>
    private const float c_fTimingQteFeedback = 3.0f;

    /// <summary>
    /// QTE からフィードバック終了までの時間
    /// </summary>
    private const float c_fTimingQteFeedbackOut = 4.5f;

    /// <summary>
    /// フィードバック追加時間
    /// </summary>
    private const float c_fTimingFeedbackAddForSP = 3.0f;

    // ========================
    // ++ フィールド ++
    // ========================

    /// <summary>
    /// 自体のindex
    /// </summary>
    public int sIndex;

    /// <summary>
    /// QTE時刻
    /// </summary>
    public long lTimingQte;

    /// <summary>
    /// 絆表示を抜ける時刻
    /// </summary>
    public long lTimingKizunaLeft;

    /// <summary>
    /// フィードバック表示時刻
    /// </summary>
    public long lTimingQteFeedback;

    /// <summary>
    /// フィードバック終了時刻
    /// </summary>
    public long lTimingQteFeedbackOut;

    /// <summary>
    /// 演出をトリガーしたか
    /// </summary>
    public bool bPerformanceTrgd;

    /// <summary>
    /// 絆表示を抜ける処理をトリガーしたか
    /// </summary>
    public bool bKizunaLeftTrgd;

    /// <summary>
    /// フィードバック表示をトリガーしたか
    /// </summary>
    public bool bQteFeedbackTrigd;

    /// <summary>
    /// フィードバック終了をトリガーしたか
    /// </summary>
    public bool bQteFeedbackOutTrigd;

    /// <summary>
    /// フィードバック追加時間（サンプル数）
    /// </summary>
    public long lQTEfeedbackAddTiming;

    // ========================
    // -- public --
    // ========================

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="sIndex_">index</param>
    /// <param name="fTimingQte">QTE時刻</param>
    public OrQteData( int sIndex_, float fTimingQte ) {

        // The timing fields are sample counts (seconds × OrDef.s_sSampleRate) measured on the same
        // clock as the model's current sample.
        sIndex = sIndex_;

        // Cutting to long drops any fraction of a sample, so a time can come up to one sample
        // early.
        lTimingQte = ( long )( fTimingQte * OrDef.s_sSampleRate );
        // The fixed offsets after the challenge time are 1.0 s, 3.0 s and 4.5 s, so the feedback
        // shows for 1.5 s.
        lTimingKizunaLeft = lTimingQte + ( long )( c_fTimingKizunaLeft * OrDef.s_sSampleRate );
        lTimingQteFeedback = lTimingQte + ( long )( c_fTimingQteFeedback * OrDef.s_sSampleRate );
        lTimingQteFeedbackOut = lTimingQte + ( long )( c_fTimingQteFeedbackOut * OrDef.s_sSampleRate );

        bPerformanceTrgd = false;
        bKizunaLeftTrgd = false;
        bQteFeedbackTrigd = false;
        bQteFeedbackOutTrigd = false;

        // A length in samples, not a time point, so it is not offset by lTimingQte.
        lQTEfeedbackAddTiming = ( long )( c_fTimingFeedbackAddForSP * OrDef.s_sSampleRate );
    }

    /// <summary>
    /// リセット処理
    /// </summary>
    public void Reset() {

        // Only the trigger flags are cleared; the times stay as computed in the constructor.
        bPerformanceTrgd = false;
        bKizunaLeftTrgd = false;
        bQteFeedbackTrigd = false;
        bQteFeedbackOutTrigd = false;
    }
}
