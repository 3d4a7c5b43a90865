using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


/// <summary>
/// OrRhythmView_ShowRank
/// - ランクを表示する
/// </summary>
public class OrRhythmView_ShowRank : MonoBehaviour {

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

    /// <summary>
    /// ランクヘッダー画像
    /// </summary>
    public Image pRankHeader;

    /// <summary>
    /// ランク画像
    /// </summary>
    public List<Image> pRankImages;

    /// <summary>
    /// 現在のランク
    /// </summary>
    private OrDef.eRANK_TYPE m_eRank;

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

        // Forced so that the images match RANK_C even though the field already defaults to that
        // value.
        SetRankType( OrDef.eRANK_TYPE.RANK_C, true );
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update() {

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
    /// ランクを設定する
    /// </summary>
    /// <param name="eRankType">ランクの種類</param>
    public void SetRankType( OrDef.eRANK_TYPE eRankType, bool bForceChange = false ) {

        // Without bForceChange the images are only updated when the rank changes.
        if ( m_eRank != eRankType || bForceChange ) {

            // 更新
            m_eRank = eRankType;

            // 画像を更新する
            for ( int i = 0; i < pRankImages.Count; i++ ) {
                // Rank value N shows pRankImages[N-1]; every other image is hidden.
                pRankImages[i].gameObject.SetActive( ( ( int )m_eRank - 1 ) == i );
            }

            // ランクヘッダーの表示を切り替えておく
            pRankHeader.gameObject.SetActive( !( OrDef.eRANK_TYPE.RANK_C == m_eRank ) );
        }
    }
}
