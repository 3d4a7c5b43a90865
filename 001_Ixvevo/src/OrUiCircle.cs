/*
 * Builds a filled regular polygon that approximates a circle as a UI mesh. It has one center
 * vertex at the local origin plus sDivide rim vertices at distance fRadius, joined as a triangle
 * fan. Each vertex's UV lies on a circle inscribed in the texture, so pTex shows as a round crop.
 */
using UnityEngine;
using UnityEngine.UI;

public class OrUiCircle : Graphic
{
    //----------------
    // 公開パラメータ.
    //----------------

    public Texture2D pTex;
    public float     fRadius = 1.0f;
    public int       sDivide =    6;



    //----------------
    // オーバーライド.
    //----------------

    // テクスチャ.
    public override Texture mainTexture
    {
        get { return pTex; }
    }


    /* メッシュ生成.
     */
    protected override void OnPopulateMesh( VertexHelper vh )
    {
        Color pColor = color;

        vh.Clear();


        // 中心.

        UIVertex pCenterVtx = new UIVertex();
        
        pCenterVtx.position = Vector3.zero;
        pCenterVtx.uv0      = new Vector2( 0.5f, 0.5f );
        pCenterVtx.color    = pColor;
        
        vh.AddVert( pCenterVtx );


        // 頂点リング.

        float fDivAngle = ( 2.0f * Mathf.PI/(float)(sDivide) ); // 6角形など.

        int sVtxIndex = 0;

        for ( int i = 0; i < sDivide; ++i )
        {
            float fAngle = ( (float)i * fDivAngle );


            Vector3 pPosition = ( fRadius * new Vector3( Mathf.Cos(fAngle), Mathf.Sin(fAngle), 0.0f ) );

            Vector2 pUv = ( 0.5f * ( Vector2.one + new Vector2( Mathf.Cos(fAngle), Mathf.Sin(fAngle) ) ) ); 


            UIVertex pCircleVtx = new UIVertex();
            
            pCircleVtx.position = pPosition;
            pCircleVtx.uv0      = pUv;
            pCircleVtx.color    = pColor;
            
            vh.AddVert( pCircleVtx );


            // 始点以外は三角形.

            if ( 0 != i )
            {
                // Rim vertex i has mesh index i+1 because index 0 is the center, so this joins the
                // previous rim vertex (index i) to the current one. With sDivide 6 this adds
                // (0,1,2) through (0,5,6), and the closing step adds (0,6,1).
                vh.AddTriangle( 0, sVtxIndex, (sVtxIndex + 1) );
            }

            // 終点の次は始点.
            
            if ( (sDivide - 1) == i )
            {
                vh.AddTriangle( 0, (sVtxIndex + 1), 1 );
            }

            ++sVtxIndex;
        }
    }
}
