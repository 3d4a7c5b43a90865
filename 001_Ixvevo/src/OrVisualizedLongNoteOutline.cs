/*
 * Renders an outline of the long-note shape. Along pPoints it emits a thin band on each side,
 * lying between fLineWidth − fOutLineWidth and fLineWidth times the point's scale, and at each end
 * it adds a half-ring cap from _MakeCap. It walks the three parallel lists in reverse order and
 * builds the same rotations as OrVisualizedLongNote, so with matching inputs and widths the
 * outline follows that ribbon's edges. No UVs are set, so every vertex keeps uv (0,0).
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OrVisualizedLongNoteOutline : Graphic
{
    //----------------
    // 公開パラメータ.
    //----------------

    [HideInInspector]
    public List<Vector3> pPoints;
    /// <summary>
    /// pPoints and pTangents must be the same length and pScales at least as long; the segment loop
    /// and the end cap both index them together.
    /// </summary>
    [HideInInspector]
    public List<Vector3> pTangents;
    [HideInInspector]
    public List<float>   pScales;


    public int   sDivide       =  8;
    public float fLineWidth    = 35.0f;
    /// <summary>
    /// Band thickness: the inner edge sits at fLineWidth − fOutLineWidth, so 35 and 5 give a band
    /// from 30 to 35 units out on each side at scale 1.
    /// </summary>
    public float fOutLineWidth =  5.0f;



    //----------------
    // ユーティリティ関数.
    //----------------

    /* 円形レーンの終端・始点の蓋を生成.
     */
    int _MakeCap( VertexHelper pVh, Vector3 vCenter, Quaternion pRot, int sIndex, float fScale )
    {
        Color pColor = color;



        Vector3 vOldPosO = Vector3.zero;    // 外側頂点.
        Vector3 vOldPosI = Vector3.zero;    // 内側頂点.

        // The first pass only records the rim points. Each later pass adds a quad of four new
        // vertices between the inner and outer arcs, so a cap adds 4*sDivide vertices.
        for ( int i = 0; i <= sDivide; ++i )
        {
            float   fAngle  = ((float)(i) * Mathf.PI/(float)(sDivide));
            Vector3 vPosO   = ( fLineWidth*fScale                * new Vector3( Mathf.Cos(fAngle), Mathf.Sin(fAngle), 0.0f ) );
            Vector3 vPosI   = ( (fLineWidth-fOutLineWidth)*fScale* new Vector3( Mathf.Cos(fAngle), Mathf.Sin(fAngle), 0.0f ) );

            
            vPosO = pRot * vPosO; // 方向に合わせて回転.
            vPosI = pRot * vPosI; // 方向に合わせて回転.


            if ( 0 != i )
            {
                // 外側と内側に挟まれた四角形の頂点.

                UIVertex pV0 = new UIVertex();
                UIVertex pV1 = new UIVertex();
                UIVertex pV2 = new UIVertex();
                UIVertex pV3 = new UIVertex();
               
                // Order is inner previous, outer previous, outer current, inner current; the two
                // triangles below fan from the inner previous point.
                pV0.position = ( vCenter + vOldPosI   );
                pV1.position = ( vCenter + vOldPosO   );
                pV2.position = ( vCenter + vPosO      );
                pV3.position = ( vCenter + vPosI      );

                pV0.color = pV1.color = pV2.color = pV3.color = pColor;

                pVh.AddVert( pV0 );
                pVh.AddVert( pV1 );
                pVh.AddVert( pV2 );
                pVh.AddVert( pV3 );



                // 追加.

                pVh.AddTriangle( sIndex+0, sIndex+1, sIndex+2 );
                pVh.AddTriangle( sIndex+0, sIndex+2, sIndex+3 );


                // 次へ.

                sIndex += ( 4 );
            }

            vOldPosO = vPosO;
            vOldPosI = vPosI;
        }

        return sIndex;
    }



    //
    // 操作関数.
    //

    /* ワールド座標を設定.
     */
    public void SetWorldPos( Vector3 vWorldPos )
    {
        RectTransform pRectTrfm = GetComponent<RectTransform>();

        if ( pRectTrfm != null )
        {
            // Writes the vector as anchoredPosition3D, relative to the anchors.
            pRectTrfm.anchoredPosition3D = vWorldPos;
        }
    }




    //----------------
    // メッシュ生成.
    //----------------

    protected override void OnPopulateMesh( VertexHelper pVh )
    {
        pVh.Clear();

        // With fewer than two points the mesh stays empty after the Clear above.
        if ( 2 <= pPoints.Count )
        {
            Color pColor = color;

            pVh.Clear();


            // 頂点リング.

            int sIndex = 0;

            // = (pC-1)個分.

            for ( int i = 0; i < pPoints.Count-1; ++i )
            {
                // 終点から始点に向かって生成されてるので逆順で参照.

                int sPointIndex0 = ( (pPoints.Count-1)-i     );
                int sPointIndex1 = ( (pPoints.Count-1)-(i+1) );


                // 位置.

                Vector3 vPoint0 = pPoints  [sPointIndex0];
                Vector3 vPoint1 = pPoints  [sPointIndex1];


                // 方向.

                Vector3 vTang0  = pTangents[sPointIndex0];
                Vector3 vTang1  = pTangents[sPointIndex1];


                // 方向に回転させる Quaternion を求める.

                Quaternion pRot0 =  Quaternion.FromToRotation( new Vector3(0,1,0), vTang0 );
                Quaternion pRot1 =  Quaternion.FromToRotation( new Vector3(0,1,0), vTang1 );


                // 押し出しの向き(回転して方向への垂直).

                Vector3 vOffset0L = ( (pRot0) * new Vector3(-1, 0, 0) );
                Vector3 vOffset0R = ( (pRot0) * new Vector3( 1, 0, 0) );

                Vector3 vOffset1L = ( (pRot1) * new Vector3(-1, 0, 0) );
                Vector3 vOffset1R = ( (pRot1) * new Vector3( 1, 0, 0) );


                // スケール倍して座標を決定する.

                float fWOut0 =  ( fLineWidth              * pScales[sPointIndex0] );
                float fWOut1 =  ( fLineWidth              * pScales[sPointIndex1] );

                // Example: fLineWidth 35, fOutLineWidth 5 and scale 2 give an outer offset of 70
                // and an inner offset of 60 on each side.
                float fWIn0  =  ( (fLineWidth-fOutLineWidth)*pScales[sPointIndex0] );
                float fWIn1  =  ( (fLineWidth-fOutLineWidth)*pScales[sPointIndex1] );


                Vector3 vPoFL0 = ( vOffset0L * fWOut0 + vPoint0 );
                Vector3 vPiFL0 = ( vOffset0L * fWIn0  + vPoint0 );

                Vector3 vPoFL1 = ( vOffset1L * fWOut1 + vPoint1 );
                Vector3 vPiFL1 = ( vOffset1L * fWIn1  + vPoint1 );


                Vector3 vPoFR0 = ( vOffset0R * fWOut0 + vPoint0 );
                Vector3 vPiFR0 = ( vOffset0R * fWIn0  + vPoint0 );

                Vector3 vPoFR1 = ( vOffset1R * fWOut1 + vPoint1 );
                Vector3 vPiFR1 = ( vOffset1R * fWIn1  + vPoint1 );


                // 矩形の頂点.

                UIVertex pOL0 = new UIVertex();
                UIVertex pOL1 = new UIVertex();
                UIVertex pOR0 = new UIVertex();
                UIVertex pOR1 = new UIVertex();

                UIVertex pIL0 = new UIVertex();
                UIVertex pIL1 = new UIVertex();
                UIVertex pIR0 = new UIVertex();
                UIVertex pIR1 = new UIVertex();
            
                pOL0.position = vPoFL0;
                pOL1.position = vPoFL1;
                pOR0.position = vPoFR0;
                pOR1.position = vPoFR1;

                pIL0.position = vPiFL0;
                pIL1.position = vPiFL1;
                pIR0.position = vPiFR0;
                pIR1.position = vPiFR1;


                // 経由色を指定.
                
                pOL0.color = pOL1.color = pOR0.color = pOR1.color = 
                pIL0.color = pIL1.color = pIR0.color = pIR1.color = pColor;

                
                // 追加.

                pVh.AddVert( pOL0 ); pVh.AddVert( pOL1 ); pVh.AddVert( pIL0 ); pVh.AddVert( pIL1 );
                // Vertex order per segment: 0 OL0, 1 OL1, 2 IL0 and 3 IL1 form the left band, and
                // 4 IR0, 5 OR0, 6 IR1 and 7 OR1 form the right band. The triangle indices below
                // depend on this order.
                pVh.AddVert( pIR0 ); pVh.AddVert( pOR0 ); pVh.AddVert( pIR1 ); pVh.AddVert( pOR1 );


                // Each band is a quad of two triangles sharing its middle diagonal; no triangles
                // join the two inner edges, so the middle of the ribbon stays empty.
                pVh.AddTriangle( sIndex+0, sIndex+1, sIndex+2 );
                pVh.AddTriangle( sIndex+2, sIndex+1, sIndex+3 );

                pVh.AddTriangle( sIndex+4, sIndex+5, sIndex+6 );
                pVh.AddTriangle( sIndex+6, sIndex+5, sIndex+7 );


                // 次へ.

                sIndex += 8;
            }



            // 終端の蓋.

            int sLastIndex = (pTangents.Count-1);

            // The caps are oriented as in the filled note: the start cap bulges opposite the first
            // tangent and the end cap along the last, so the rings carry the side bands around
            // both ends.
            Quaternion pCurveRot0 = Quaternion.FromToRotation( new Vector3(0,-1,0), pTangents[0]           );
            Quaternion pCurveRot1 = Quaternion.FromToRotation( new Vector3(0, 1,0), pTangents[sLastIndex]  );


           // The first cap's returned index offsets the second; in total the mesh has 8 ×
           // (pPoints.Count − 1) + 8 × sDivide vertices.
           sIndex = _MakeCap( pVh, pPoints[0]          , pCurveRot0, sIndex, pScales[0]            );
            
                     _MakeCap( pVh, pPoints[sLastIndex] , pCurveRot1, sIndex, pScales[sLastIndex]   );
        }
    }
}
