/*
 * Renders a long note as a UI mesh: a flat ribbon along pPoints plus a half-disc cap at each end.
 * Each point is widened sideways, perpendicular to its pTangents entry, by fLineWidth times its
 * pScales entry. OnPopulateMesh walks the points from last to first and emits one quad per pair of
 * neighbours, then adds the two caps from _MakeCap. UVs depend on the distance from vUvCenterPos,
 * offset by vUVstart, which Update advances over time while the rhythm view is not paused.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OrVisualizedLongNote : Graphic
{
    //----------------
    // 公開パラメータ.
    //----------------

    public Texture2D pTex;

    /// <summary>
    /// The three lists are read at the same indices. pPoints and pTangents must be the same length
    /// and pScales at least as long, otherwise an index goes out of range. Changing their contents
    /// does not by itself mark the mesh dirty.
    /// </summary>
    [HideInInspector]
    public List<Vector3> pPoints;
    [HideInInspector]
    public List<Vector3> pTangents;
    [HideInInspector]
    public List<float>   pScales;



    /// <summary>
    /// Number of triangles per end cap; each cap spans 180 degrees, so 8 gives 22.5-degree steps.
    /// </summary>
    public int sDivide = 8;

    /// <summary>
    /// Half the ribbon width at scale 1: each edge is offset by fLineWidth times the point's scale,
    /// so 35 gives a ribbon 70 wide.
    /// </summary>
    public float  fLineWidth = 35.0f;
    public float  fUvScale   = 1.0f;

    /// <summary>
    /// UV offset added per second while playing and not paused; the default moves both coordinates
    /// by 1 per second.
    /// </summary>
    public Vector2 vUvScroll = Vector2.one;

    public Vector3 vUvCenterPos = Vector3.zero;


    /// <summary>
    /// Accumulated UV offset added to every UV. Update advances it, but the change reaches the mesh
    /// only when OnPopulateMesh runs again.
    /// </summary>
    Vector2 vUVstart = Vector2.zero;



    //----------------
    // オーバーライド.
    //----------------

    // テクスチャ.
    public override Texture mainTexture
    {
        get { return pTex; }
    }



    //----------------
    // ユーティリティ関数.
    //----------------

    /* UV座標の計算( Para ).
     */
    Vector2 _UvMapPara( Vector3 pPos )
    {
        // Planar mapping: x and y are scaled by fUvScale, and z is ignored.
        Vector2 pUv = ( fUvScale * new Vector2( pPos.x, pPos.y )  +  vUVstart );

        return pUv;
    }

    
    /* UV座標の計算( Orbit ).
     */
    Vector2 _UvMapOrbit( Vector3 vPos )
    {
        // Radial mapping: U stays at vUVstart.x and V grows with distance from vUvCenterPos, so
        // the texture forms rings around that point. Example: center at zero, position (30,40,0)
        // and fUvScale 0.01 give V = 0.5 plus vUVstart.y.
        Vector3 vV = ( vPos - vUvCenterPos );   // 中心からポジションへの距離.
        
        float   fD = vV.magnitude;              // 距離.


        Vector2 pUv = ( new Vector2( 0.0f, fUvScale * fD )  +  vUVstart );

        return pUv;
    }


    /* UV座標の計算.
     */
    Vector2 _UvMap( Vector3 pPos )
    {
        // Every UV in this class comes from here, and it uses the radial mapping.
        return ( _UvMapOrbit( pPos ) );
    }



    /* 円形レーンの終端・始点の蓋を生成.
     */
    int _MakeCap( VertexHelper pVh, Vector3 vCenter, Quaternion pRot, int sIndex, float fScale )
    {
        Color pColor = color;



        Vector3 vOldPos = Vector3.zero;

        // Runs sDivide+1 times over angles 0 to π. The first pass only records the starting rim
        // point, and each later pass adds one unshared triangle of three new vertices: center,
        // previous rim point, current rim point. A cap therefore adds 3*sDivide vertices, and the
        // returned sIndex is advanced by that amount.
        for ( int i = 0; i <= sDivide; ++i )
        {
            float   fAngle = ((float)(i) * Mathf.PI/(float)(sDivide));
            Vector3 vPos   = ( fLineWidth*fScale * new Vector3( Mathf.Cos(fAngle), Mathf.Sin(fAngle), 0.0f ) );

            
            // Turns the local +Y half-disc toward the direction encoded in pRot, so the cap bulges
            // that way from vCenter.
            vPos = pRot * vPos; // 方向に合わせて回転.


            if ( 0 != i )
            {
                // Indices refer to the three vertices added below in this pass; VertexHelper keeps
                // indices and vertices separately, so the triangle can be added before them.
                pVh.AddTriangle( sIndex+0, sIndex+1, sIndex+2 );


                UIVertex pV0 = new UIVertex();
                UIVertex pV1 = new UIVertex();
                UIVertex pV2 = new UIVertex();
            
                // 三角形の頂点.
           
                pV0.position = ( vCenter             );
                pV1.position = ( vCenter + vOldPos   );
                pV2.position = ( vCenter + vPos      );


                // 経由色を指定.
                
                pV0.color = pV1.color = pV2.color = pColor;


                // UV座標を計算.

                pV0.uv0 = _UvMap( pV0.position );
                pV1.uv0 = _UvMap( pV1.position );
                pV2.uv0 = _UvMap( pV2.position );


                // 追加.

                pVh.AddVert( pV0 );
                pVh.AddVert( pV1 );
                pVh.AddVert( pV2 );

                sIndex += ( 3 );
            }

            vOldPos = vPos;
        }

        return sIndex;
    }



    //
    // 基本処理.
    //

    /* Update.
     */
    public void Update()
    {
        // ランタイム以外はスルー.

        if ( !Application.isPlaying )
        {
            return;
        }


        // テクスチャ位置スクロール.

        if ( !OrRhythmView.GetIsPause() )
        {
            // Scaled by deltaTime, so the scroll speed does not depend on frame rate, and the
            // paused check holds the pattern still during a pause.
            vUVstart += ( Time.deltaTime * vUvScroll );
        }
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
            // Writes the vector as anchoredPosition3D, which is relative to the anchors, not a
            // world-space transform position.
            pRectTrfm.anchoredPosition3D = vWorldPos;
        }
    }




    //----------------
    // メッシュ生成.
    //----------------

    protected override void OnPopulateMesh( VertexHelper pVh )
    {
        // With fewer than two points nothing is added, so the mesh is left empty.
        pVh.Clear();

        if ( 2 <= pPoints.Count )
        {
            Color pColor = color;

            pVh.Clear();


            // 頂点リング.

            int sIndex = 0;

            // = (pC-1)個分設置.

            for ( int i = 0; i < pPoints.Count-1; ++i )
            {
                // Indices cover this segment's four vertices added below in the order V00, V10,
                // V01, V11. These are the left edge at point0 and point1, then the right edge at
                // point0 and point1; the two triangles share the V10 to V01 diagonal.
                pVh.AddTriangle( sIndex+0, sIndex+1, sIndex+2 );
                pVh.AddTriangle( sIndex+2, sIndex+1, sIndex+3 );



                // 終点から始点に向かって生成されてるので逆順で参照.

                int sPointIndex0 = ( (pPoints.Count-1)-(i)   );
                // With 4 points the segments visited are (3,2), (2,1), then (1,0).
                int sPointIndex1 = ( (pPoints.Count-1)-(i+1) );


                // 位置.

                Vector3 vPoint0 = pPoints  [sPointIndex0];
                Vector3 vPoint1 = pPoints  [sPointIndex1];

                // 方向.

                Vector3 vTang0  = pTangents[sPointIndex0];
                Vector3 vTang1  = pTangents[sPointIndex1];



                // 方向に回転させる Quaternion を求める.

                Quaternion pRot0 = Quaternion.FromToRotation( new Vector3(0,1,0), vTang0 );
                // FromToRotation turns +Y onto the tangent, so the rotated ±X below are the
                // sideways directions; the tangent's length does not affect them.
                Quaternion pRot1 = Quaternion.FromToRotation( new Vector3(0,1,0), vTang1 );


                // 押し出しの向き(回転して方向への垂直).

                Vector3 vOffset0L = ( (pRot0) * new Vector3(-1, 0, 0) );
                Vector3 vOffset0R = ( (pRot0) * new Vector3( 1, 0, 0) );

                Vector3 vOffset1L = ( (pRot1) * new Vector3(-1, 0, 0) );
                Vector3 vOffset1R = ( (pRot1) * new Vector3( 1, 0, 0) );


                // スケール倍して座標を決定する.

                float fW0 = fLineWidth * pScales[sPointIndex0];
                // Example: fLineWidth 35 and scale 0.5 put each edge 17.5 units from its point.
                float fW1 = fLineWidth * pScales[sPointIndex1];


                Vector3 vPos00 = ( vOffset0L * fW0 + vPoint0 );
                Vector3 vPos01 = ( vOffset0R * fW0 + vPoint0 );
                Vector3 vPos10 = ( vOffset1L * fW1 + vPoint1 );
                Vector3 vPos11 = ( vOffset1R * fW1 + vPoint1 );


                // 矩形の頂点.

                UIVertex pV00 = new UIVertex();
                UIVertex pV10 = new UIVertex();
                UIVertex pV01 = new UIVertex();
                UIVertex pV11 = new UIVertex();
            
                pV00.position = vPos00;
                pV10.position = vPos10;
                pV01.position = vPos01;
                pV11.position = vPos11;


                // 経由色を指定.
                
                pV00.color = pV10.color = pV01.color = pV11.color = pColor;


                // UV座標を計算.

                pV00.uv0 = _UvMap( pV00.position );
                pV10.uv0 = _UvMap( pV10.position );
                pV01.uv0 = _UvMap( pV01.position );
                pV11.uv0 = _UvMap( pV11.position );


                // 追加.

                pVh.AddVert( pV00 );
                pVh.AddVert( pV10 );
                pVh.AddVert( pV01 );
                pVh.AddVert( pV11 );

                // Four vertices per segment, so after the loop sIndex equals 4 × (pPoints.Count −
                // 1), the next free index for the caps.
                sIndex += 4;
            }



            // 終端の蓋.

            int sLastIndex = (pTangents.Count-1);

            // The start cap maps -Y onto the first tangent, so its half-disc bulges opposite that
            // tangent, beyond pPoints[0]. The end cap uses +Y like the segments, so its rim ends
            // meet the ribbon edges at the last point and it bulges along the tangent.
            Quaternion pCurveRot0 = Quaternion.FromToRotation( new Vector3(0,-1,0), pTangents[0]           );
            Quaternion pCurveRot1 = Quaternion.FromToRotation( new Vector3(0, 1,0), pTangents[sLastIndex]  );


           // The first cap's returned index offsets the second cap, so their vertices do not
           // overlap.
           sIndex = _MakeCap( pVh, pPoints[0]          , pCurveRot0, sIndex, pScales[0]            );
            
                     _MakeCap( pVh, pPoints[sLastIndex] , pCurveRot1, sIndex, pScales[sLastIndex]   );
        }
    }
}
