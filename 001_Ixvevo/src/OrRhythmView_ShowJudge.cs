/*
 * Shows a single judgement image on each ShowJudge call and hides it after fDefaultShowTime
 * seconds. ShowJudge picks the image, arms the timer and restarts the pop animation, Update counts
 * the timer down, and HideJudge hides it at once.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// OrRhythmView_ShowJudge
/// - 判定を表示する
/// </summary>
public class OrRhythmView_ShowJudge : MonoBehaviour {

    // ========================
    // ++ ロール ++
    // ========================

    // ========================
    // ++ パラメータ ++
    // ========================

    /// <summary>
    /// 表示を開始してから、自動で非表示にするまでの時間
    /// </summary>
    public float fDefaultShowTime = 1.0f;

    // ========================
    // ++ プロパティ ++
    // ========================

    // ========================
    // ++ フィールド ++
    // ========================

    public List<Image> pJudgeImages;
    public GameObject pSelfGameObject;

    /// <summary>
    /// 表示限界時間
    /// </summary>
    private float m_fShowLimitTime;


    // ========================
    // ++ メソッド ++
    // ========================

    // ========================
    // -- unity コールバック --
    // ========================

    /// <summary>
    /// 開始
    /// </summary>
    private void Start() {

        _ErrorCheck();
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update() {

        // Counts down by frame time. Once the timer reaches zero it is clamped there and the
        // object is kept inactive until the next ShowJudge arms it again.
        m_fShowLimitTime -= Time.deltaTime;
        if ( m_fShowLimitTime <= 0.0f ) {
            pSelfGameObject.SetActive( false );
            m_fShowLimitTime = 0.0f;
        }
    }

    // ========================
    // -- private --
    // ========================

    /// <summary>
    /// エラーチェック
    /// </summary>
    private void _ErrorCheck() {

    }

    // ========================
    // -- public --
    // ========================

    /// <summary>
    /// 判定を表示する
    /// </summary>
    /// <param name="eType">判定の種類</param>
    public void ShowJudge( OrDef.eNOTE_JUDGE_TYPE eType ) {

        m_fShowLimitTime = fDefaultShowTime;
        pSelfGameObject.SetActive( true );

        for ( int i = 0; i < pJudgeImages.Count; i++ ) {

            // LOST has no image and turns every one off.
            if ( eType == OrDef.eNOTE_JUDGE_TYPE.LOST ) {
                pJudgeImages[i].gameObject.SetActive( false );
            } else {
                // Judge values start at 1 for the first image, so a value of 3 shows image index
                // 2; a value with no matching image shows none.
                pJudgeImages[i].gameObject.SetActive( ( ( int )eType - 1 ) == i );
            }
        }

        // Restarts judgePopAnim from normalised time 0, so back-to-back judgements replay the pop
        // from the beginning.
        GetComponent<Animator>().Play( "judgePopAnim", -1, 0.0f );
    }

    /// <summary>
    /// 判定を非表示にする
    /// </summary>
    public void HideJudge() {

        // Hides at once without waiting for the timer.
        GetComponent<Animator>().Stop();
        pSelfGameObject.SetActive( false );
    }
}
