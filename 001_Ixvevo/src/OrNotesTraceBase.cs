/*
 * Defines the lane-path contract for notes: subclasses override these virtuals to turn a sample
 * position into a location, a scale or a sampled line. The defaults report nothing: false with a
 * zero vector and scale 1, false with three empty lists, and a zero end point.
 */
using UnityEngine;
using System.Collections.Generic;

/*************************************
ベースクラス
オブジェクト毎の動きは、これを継承したクラスに記載する
*************************************/
public class OrNotesTraceBase : MonoBehaviour {
  
  // <summary> キーレーンの位置を取得 </summary>
  public virtual bool GetPosition(long lTargetSample, long lStartSample, long lSampleLength, bool bInCanvasSpace, out Vector3 vPos, out float fScale, int sNoteStayTime)
  {
    vPos = Vector3.zero;
    fScale = 1f;
    return false;
  }

  public virtual bool GetLine(long lLineBegin, long lLineEnd, long lStartSample, long lSampleLength, bool bInCanvasSpace, bool bEnableTangent, out List<Vector3> pPoints, out List<Vector3> pTangents, out List<float> pScales)
  {
    pPoints = new List<Vector3>();
    pTangents = new List<Vector3>();
    pScales = new List<float>();

    return false;
  }


  public virtual Vector3 GetEndPointPos(bool bCanvasSpace)
  {
    return Vector3.zero;
  }
  
}
