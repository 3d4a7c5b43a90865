/*
 * Holds the timeline of one performance block as sample positions and reports which phase a given
 * sample falls in. The constructor converts seconds relative to fTimingNotice into samples with
 * OrDef.s_sSampleRate. The first block (index 0) runs longer and carries two QTEs, and every later
 * block is shorter with one. CheckState compares the sample against those times in ascending
 * order. Reset clears the trigger flags here, in the base block and in each QTE, so the block can
 * be played again.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// OrTimeLineBlockPerformance
/// - タイムラインブロック / 演出クラス
/// - 対象となる QTE 情報も持つ
/// </summary>
public class OrTimeLineBlockPerformance : OrTimeLineBlock {

    // ========================
    // ++ ロール ++
    // ========================

    // ========================
    // ++ パラメータ ++
    // ========================

    /// <summary>
    /// カード選択ノーツ表示時刻（最初）
    /// </summary>
    private const float c_fTimingSelectCard = 0.8f;

    /// <summary>
    /// カード選択結果表示時刻（最初）
    /// </summary>
    private const float c_fTimingShowSelectedCard = 0.8f + 4.0f; // カード選択ノーツ表示時刻からの相対時刻で書き直しておく

    /// <summary>
    /// 演出停止タイミング（最初）
    /// </summary>
    private const float c_fTimingStopPerformanceFirst = 16.2f;

    /// <summary>
    /// ブロック終了（最初）
    /// </summary>
    private const float c_fTimingBlockTailFirst = 16.4f;

    /// <summary>
    /// 演出停止タイミング（二回目以降）
    /// </summary>
    private const float c_fTimingStopPerformanceSecond = 13.6f;

    /// <summary>
    /// ブロック終了（二回目以降）
    /// </summary>
    private const float c_fTimingBlockTailSecond = 13.8f;

    /// <summary>
    /// QTEを行う時刻
    /// </summary>
    private const float c_fTimingQTE_A = 5.0f;

    /// <summary>
    /// QTEを行う時刻
    /// </summary>
    private const float c_fTimingQTE_B = 10.6f;

    // ========================
    // ++ プロパティ ++
    // ========================

    // ========================
    // ++ フィールド ++
    // ========================

    /// <summary>
    /// 自体のindex
    /// </summary>
    public int sIndex;


    // カード選択 ============

    /// <summary>
    /// カード選択ノーツ表示時刻
    /// </summary>
    public long lTimingSelectCard;

    /// <summary>
    /// カード選択結果表示時刻
    /// </summary>
    public long lTimingShowSelectedCard;

    /// <summary>
    /// カード選択をトリガーしたか
    /// </summary>
    public bool bSelectCardTrigd;


    // QTE ==================

    /// <summary>
    /// 演出停止タイミング
    /// </summary>
    public long lTimingStopPerformance;

    /// <summary>
    /// 演出が停止したかどうか
    /// </summary>
    public bool bPerformanceStoped;

    /// <summary>
    /// QTE情報
    /// </summary>
    public List<OrQteData> pQTE;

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
    /// コンストラクタ
    /// </summary>
    /// <param name="fTimingNotice">時刻</param>
    public OrTimeLineBlockPerformance( float fTimingNotice, int sIndex_ ) {

        // Only index 0 selects the first-block timings; any other value, negative included, takes
        // the later-block branch.
        sIndex = sIndex_;

        // memo:
        // BeginのFirstを使う場合：0.8秒（カード選択ノーツ表示）、4.7+0.1秒（カード選択表示）
        // BeginのSecondを使う場合：0.8秒（カード選択ノーツ表示）、4.8秒（カード選択表示）
        // だそうだ。言うこと変わったので、変えていく（res-48164）

        if ( sIndex == 0 ) {

            // カード選択
            float fValue0 = fTimingNotice + c_fTimingSelectCard;
            // With a notice at 10.0 s, the first block selects cards at 10.8 s, shows the choice
            // at 14.8 s, stops at 26.2 s and ends at 26.4 s.
            float fValue1 = fTimingNotice + c_fTimingShowSelectedCard;
            float fValue2 = fTimingNotice + c_fTimingStopPerformanceFirst;
            float fValue3 = fTimingNotice + c_fTimingBlockTailFirst;

            // lTimingNotice and lTimingBlockTail are not declared here and come from
            // OrTimeLineBlock. Each time is truncated to whole samples by the cast to long.
            lTimingNotice = ( long )( fTimingNotice * OrDef.s_sSampleRate );
            lTimingSelectCard = ( long )( fValue0 * OrDef.s_sSampleRate );
            lTimingShowSelectedCard = ( long )( fValue1 * OrDef.s_sSampleRate );
            lTimingStopPerformance = ( long )( fValue2 * OrDef.s_sSampleRate );
            lTimingBlockTail = ( long )( fValue3 * OrDef.s_sSampleRate );

            // QTEを用意しておく
            OrQteData pQte0 = new OrQteData( 0, ( fTimingNotice + c_fTimingQTE_A ) );
            // In that example the QTEs sit at 15.0 s and 20.6 s. OrQteData puts the second QTE's
            // feedback end at 25.1 s, still before the stop at 26.2 s.
            OrQteData pQte1 = new OrQteData( 1, ( fTimingNotice + c_fTimingQTE_B ) );

            // リストに登録しておく
            pQTE = new List<OrQteData>();
            pQTE.Add( pQte0 );
            pQTE.Add( pQte1 );

        } else {

            // カード選択
            float fValue0 = fTimingNotice + c_fTimingSelectCard;
            float fValue1 = fTimingNotice + c_fTimingShowSelectedCard;
            // Later blocks share the card timings but stop at notice + 13.6 and end at notice +
            // 13.8. Their only QTE, at notice + 5.0, runs its feedback out by notice + 9.5.
            float fValue2 = fTimingNotice + c_fTimingStopPerformanceSecond;
            float fValue3 = fTimingNotice + c_fTimingBlockTailSecond;

            lTimingNotice = ( long )( fTimingNotice * OrDef.s_sSampleRate );
            lTimingSelectCard = ( long )( fValue0 * OrDef.s_sSampleRate );
            lTimingShowSelectedCard = ( long )( fValue1 * OrDef.s_sSampleRate );
            lTimingStopPerformance = ( long )( fValue2 * OrDef.s_sSampleRate );
            lTimingBlockTail = ( long )( fValue3 * OrDef.s_sSampleRate );

            // QTEを用意しておく
            OrQteData pQte0 = new OrQteData( 0, ( fTimingNotice + c_fTimingQTE_A ) );

            // リストに登録しておく
            pQTE = new List<OrQteData>();
            pQTE.Add( pQte0 );
        }
    }

    /// <summary>
    /// 現在の状態を返す関数
    /// </summary>
    /// <param name="nowSample">現在のサンプル値</param>
    /// <returns>ブロックの状態</returns>
    public override OrDef.eTIMELINE_BLOCK_STATE CheckState( long nowSample ) {

        // 待機
        if ( nowSample < lTimingNotice ) {
            // These checks rely on the times rising in this order: notice, card selection, card
            // result, first QTE, stop, tail. Both constructor branches keep that order.
            return OrDef.eTIMELINE_BLOCK_STATE.WAIT;
        }

        // ノーティス中
        if ( nowSample < lTimingSelectCard ) {
            return OrDef.eTIMELINE_BLOCK_STATE.NOTICE;
        }

        // カード選択中
        if ( nowSample < lTimingShowSelectedCard ) {
            return OrDef.eTIMELINE_BLOCK_STATE.SELECTING_CARD;
        }

        // カード選択結果表示中
        if ( nowSample < pQTE[0].lTimingQte ) {
            // The card result shows until the first QTE. IN_QTE then covers every QTE up to the
            // performance stop, from 15.0 s to 26.2 s for a first block noticed at 10.0 s.
            return OrDef.eTIMELINE_BLOCK_STATE.SHOW_SELECTED_CARD;
        }

        // QTE発生中
        if ( nowSample < lTimingStopPerformance ) {
            return OrDef.eTIMELINE_BLOCK_STATE.IN_QTE;
        }

        // 演出停止中
        if ( nowSample < lTimingBlockTail ) {
            return OrDef.eTIMELINE_BLOCK_STATE.STOP_PERFORMANCE;
        }

        // ブロック後
        return OrDef.eTIMELINE_BLOCK_STATE.END;
    }

    /// <summary>
    /// リセット処理
    /// </summary>
    public override void Reset() {

        // Clears the base block's state first, then this block's flags and those of every QTE.
        // Both constructor branches create pQTE, so the loop never sees null.
        base.Reset();

        bSelectCardTrigd = false;
        bPerformanceStoped = false;

        pQTE.ForEach( ( pQ ) => {
            pQ.Reset();
        } );
    }

    // ========================
    // -- private --
    // ========================
}
