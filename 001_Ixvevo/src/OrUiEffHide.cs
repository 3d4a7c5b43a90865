/*
 * Turns its GameObject off as soon as the Animation found in Start, on the object itself or else
 * in its children, stops playing. If no Animation is found it never hides the object.
 */
using UnityEngine;

public class OrUiEffHide : MonoBehaviour
{
    //
    // Private変数.
    //

    private Animation pAnimation;   // エフェクトのアニメーション.



    //
    // 基本処理.
    //
    
    /* Start.
     */
    private void Start()
    {
        pAnimation = GetComponent<Animation>();

        if ( null == pAnimation )
        {
            pAnimation = GetComponentInChildren<Animation>();
        }
    }
    
    /* Update.
     */
    private void Update()
    {
        // アニメーション終了でオブジェクト非表示.

        if ( null != pAnimation && !pAnimation.isPlaying )
        {
            gameObject.SetActive( false );
        }
    }
}
