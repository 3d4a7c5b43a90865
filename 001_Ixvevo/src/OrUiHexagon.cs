/*
 * Draws a hexagon as a UI mesh from six corner vertices at fRadius from the local origin, starting
 * at angle 0 and stepping 60 degrees. The UVs lie on a circle inscribed in the texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class OrUiHexagon : Graphic
{
    //----------------
    // 公開パラメータ.
    //----------------

    public Texture2D pTex;
    public float     fRadius = 1.0f;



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
    protected override void OnPopulateMesh( VertexHelper pVh )
    {
        Color pColor = color;

        
        pVh.Clear();


        // 頂点リング.

        float fDivAngle = ( 2.0f * Mathf.PI/(float)(6) ); // 6角形など.

        for ( int i = 0; i < 6; ++i )
        {
            float fAngle = ( (float)i * fDivAngle );


            Vector3 pPosition = ( fRadius * new Vector3( Mathf.Cos(fAngle), Mathf.Sin(fAngle), 0.0f ) );

            Vector2 pUv = ( 0.5f * ( Vector2.one + new Vector2( Mathf.Cos(fAngle), Mathf.Sin(fAngle) ) ) ); 


            UIVertex pHexaVtx = new UIVertex();
            
            pHexaVtx.position = pPosition;
            pHexaVtx.uv0      = pUv;
            pHexaVtx.color    = pColor;
            
            pVh.AddVert( pHexaVtx );
        }


        // 三角形.

        pVh.AddTriangle( 0, 1, 2 );
        // There is no center vertex, so a fan from corner 0 needs four triangles, (0,1,2) through
        // (0,4,5), to cover all six corners.
        pVh.AddTriangle( 0, 2, 3 );
        pVh.AddTriangle( 0, 3, 4 );
        pVh.AddTriangle( 0, 4, 5 );
    }
}
