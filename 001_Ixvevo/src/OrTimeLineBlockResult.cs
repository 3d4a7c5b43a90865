using UnityEngine;

/// <summary>
/// OrTimeLineBlockResult
/// - タイムラインブロック / 結果クラス
/// </summary>
public class OrTimeLineBlockResult : OrTimeLineBlock {

    // ========================
    // ++ ロール ++
    // ========================

    // ========================
    // ++ パラメータ ++
    // ========================

    /// <summary>
    /// リザルト演出開始時間
    /// </summary>
    private const float c_fStartRank = 1.0f;

    /// <summary>
    /// ブロック長さ
    /// </summary>
    public float fBlockLength = 10.0f;

    // ========================
    // ++ プロパティ ++
    // ========================

    // ========================
    // ++ フィールド ++
    // ========================

    /// <summary>
    /// リザルト演出を開始したか
    /// </summary>
    public bool bStartRankTrgd;

    /// <summary>
    /// リザルト演出開始からの経過時間
    /// </summary>
    private float m_fPassedTime;

    // ========================
    // ++ メソッド ++
    // ========================

    // ========================
    // -- unity コールバック --
    // ========================

    // ========================
    // -- public --
    // ========================

    /// <summary>
    /// 処理
    /// </summary>
    public void Process() {

        // 時間加算
        m_fPassedTime += Time.deltaTime;
    }

    /// <summary>
    /// ランク演出開始
    /// </summary>
    public bool CheckStartRank() {

        // Uses frame time accumulated in Process rather than audio samples, so it only advances
        // while Process is called.
        return ( c_fStartRank < m_fPassedTime );
    }

    /// <summary>
    /// リザルトブロックが終了したフラグ
    /// </summary>
    public bool IsBlockEnd() {

        // The block ends after fBlockLength seconds of time added by Process, measured from Reset.
        return ( fBlockLength < m_fPassedTime );
    }


    /// <summary>
    /// リセット処理
    /// </summary>
    public override void Reset() {

        // 基底のリセット
        base.Reset();

        // Must run before the block is reused, or the time carries on from the last run.
        m_fPassedTime = 0.0f;
        bStartRankTrgd = false;
    }

    // ========================
    // -- private --
    // ========================
}
