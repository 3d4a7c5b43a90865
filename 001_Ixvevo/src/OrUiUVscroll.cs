/*
 * Scrolls an OrUiGauge's texture by adding fStepU to a running U origin every frame and passing
 * the result to SetStartU, which rebuilds the gauge mesh.
 */
using UnityEngine;
using UnityEngine.UI;

public class OrUiUVscroll : MonoBehaviour
{
    //----------------
    // 公開パラメータ.
    //----------------

    public OrUiGauge pGauge;    //  スクロールさせたいゲージ.

    public float     fStepU;    // 移動. 負の値は逆方向.



    //----------------
    // プライベート変数.
    //----------------

    float m_fStartU;    // 漸次更新する原点.



    //
    // 基本処理.
    //

    /* Awake.
     */
    public void Awake()
    {
    }
    
    /* OnDestroy.
     */
    public void OnDestroy()
    {
    }

    /* Start.
     */
    private void Start()
    {
        _ErrorCheck();

        m_fStartU = 0.0f;   // 元の原点.
    }


    /* Update.
     */
    private void Update()
    {
        // スクロール位置を更新.
        
        m_fStartU += fStepU;

        // The step is per frame, not per second: 0.01 at 60 frames per second moves 0.6 per
        // second. The running sum is not wrapped here, and the gauge subtracts 1 at most once, so
        // a sum of 2.3 is drawn with origin 1.3.
        pGauge.SetStartU( m_fStartU );
    }
    
    /* エラーチェック.
     */
    private void _ErrorCheck()
    {
    }
}
