/*
 * Draws a horizontal gauge as one textured quad. The quad starts at the left edge of the
 * RectTransform rect read in Start and covers the fraction set by SetGaugeSize. The U range grows
 * with that fraction, so the texture is revealed rather than stretched, and SetStartU shifts it
 * for scrolling. Both setters mark the vertices dirty so the mesh is rebuilt.
 */
using UnityEngine;
using UnityEngine.UI;

public class OrUiGauge : Graphic
{
    //----------------
    // 公開パラメータ.
    //----------------

    public Texture2D pTex;



    //----------------
    // プライベート変数.
    //----------------

    float m_fStartU;

    Rect  m_pDefaultRect;   //  基準矩形.

    /// <summary>
    /// Starts at -1, so nothing is drawn until a positive size is set; a size of 0 also draws
    /// nothing.
    /// </summary>
    float m_fSize = -1.0f;  //  ゲージが表示される割合(0.0～1.0).
        


    //----------------
    // オーバーライド.
    //----------------

    /* テクスチャ.
     */
    public override Texture mainTexture
    {
        get { return pTex; }
    }



    /* メッシュ生成.
     */
    protected override void OnPopulateMesh( VertexHelper pVh )
    {
        Color pColor = color;

        pVh.Clear();

        if ( 0.0f < m_fSize )
        {
            // Indices refer to the AddVert order below (LD 0, LU 1, RD 2, RU 3); the two triangles
            // share the edge between vertices 1 and 2.
            pVh.AddTriangle( 0, 1, 2 );
            pVh.AddTriangle( 2, 1, 3 );


            UIVertex pLD = new UIVertex();
            UIVertex pLU = new UIVertex();
            UIVertex pRD = new UIVertex();
            UIVertex pRU = new UIVertex();



            Vector2 pMin = m_pDefaultRect.min;
            Vector2 pMax = m_pDefaultRect.max;
            float   fW  = m_pDefaultRect.width;
            float   fNoteDist = 0.0f;  // ノーツが出現する距離.

            pLD.position = new Vector3( (pMin.x),                    pMin.y, 0.0f );
            // pLU lies at the bottom-right and pRD at the top-left. Example: with min.x -100,
            // width 200 and size 0.25, the right edge sits at -50 and U runs from m_fStartU to
            // m_fStartU + 0.25.
            pLU.position = new Vector3( (pMin.x + fW*m_fSize),       pMin.y, 0.0f );
            pRD.position = new Vector3( (pMin.x                +fNoteDist), (pMax.y), 0.0f );
            pRU.position = new Vector3( (pMin.x + fW*m_fSize   +fNoteDist), (pMax.y), 0.0f );

            pLD.color = pLU.color = pRD.color = pRU.color = pColor;

            pLD.uv0 = new Vector2( m_fStartU + 0.0f       , 0.0f );
            pLU.uv0 = new Vector2( m_fStartU + 1.0f*m_fSize  , 0.0f );
            pRD.uv0 = new Vector2( m_fStartU + 0.0f       , 1.0f );
            pRU.uv0 = new Vector2( m_fStartU + 1.0f*m_fSize  , 1.0f );

            pVh.AddVert( pLD );
            pVh.AddVert( pLU );
            pVh.AddVert( pRD );
            pVh.AddVert( pRU );
        }
    }

    protected override void Start()
    {
        // 大きさを取得.

        m_pDefaultRect = GetComponent<RectTransform>().rect;
    }


    /* ゲージのサイズ設定.
     */
    public void SetGaugeSize( float fSize )
    {
        // サイズが異なっていたら状態を再描画してもらう.

        if ( m_fSize != fSize )
        {
            m_fSize = fSize;
            SetVerticesDirty();
        }
    }    
    
    /* 原点(オフセット)設定.
     */
    public void SetStartU( float fV )
    {
        m_fStartU = fV;

        // Wraps only once: 1.3 becomes 0.3, but 2.5 becomes 1.5. Negative values and exactly 1.0
        // are kept as they are.
        if ( 1.0f < m_fStartU )
        {
            m_fStartU -= 1.0f;
        }

        SetVerticesDirty();
    }    
}
