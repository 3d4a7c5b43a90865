/*
 * Forwards a kizuna voice request to the rhythm view: VoiceCall takes a voice ID and passes it
 * unchanged to the static OrRhythmView.CallKizunaVoice, and this component keeps no state of its
 * own.
 */
using UnityEngine;

/// <summary>
/// As a MonoBehaviour it must sit on a GameObject, and its public VoiceCall with one int parameter
/// is the kind of method an animation event can target.
/// </summary>
public class OrKizunaVoiceCall : MonoBehaviour {

    // ========================
    // ++ ロール ++
    // ========================

    // ========================
    // ++ パラメータ ++
    // ========================

    // ========================
    // ++ プロパティ ++
    // ========================

    // ========================
    // ++ フィールド ++
    // ========================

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
    /// 絆ボイスを鳴らすことを、アニメーションで伝える関数
    /// 
    /// OrRhythmViewから呼ばれる
    /// 
    /// </summary>
    public void VoiceCall( int sId ) {

        // OrRhythmViewに対して委譲する
        OrRhythmView.CallKizunaVoice( sId );
    }

    // ========================
    // -- private --
    // ========================

}
