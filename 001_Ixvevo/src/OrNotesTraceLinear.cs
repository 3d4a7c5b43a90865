/*
 * Places notes on a straight segment from pBeginPoint to pEndPoint, using progress through
 * lSampleLength as the interpolation rate. Positions come from anchoredPosition3D in canvas space
 * and from the transforms otherwise. GetPosition reads world positions, but GetLine reads local
 * ones. Scale is always 1, and GetEndPointPos reports pEndPoint.
 */
using UnityEngine;
using System.Collections.Generic;

/*************************************
線形補間で開始・終了位置を指定する
最も基本的な位置決め
***************************************/
public class OrNotesTraceLinear : OrNotesTraceBase {

  #region SerializeField

  // 始点
  public GameObject pBeginPoint = null;

  // 終点
  public GameObject pEndPoint = null;

  #endregion

  // <summary> キーレーンの位置を取得 </summary>
  public override bool GetPosition(long lTargetSample, long lStartSample, long lSampleLength, bool bInCanvasSpace, out Vector3 vPos, out float fScale, int sNoteStayTime)
  {

    ///------------------------------------
    // 判定ラインを被らせないように
    long lSampleOverLimit = OmniRhythmManager.GetGoodRange();
    // The window reaches past the path end by sNoteStayTime, converted to samples through the
    // sample rate and the division by 1000, and before the start by GetGoodRange samples.
    long lSampleEnd = lSampleLength + sNoteStayTime * OrDef.s_sSampleRate / 1000;
    ///------------------------------------

    lTargetSample = lTargetSample - lStartSample;

    // Offsets inside that window are clamped to 0..lSampleLength, so a note waits on the begin
    // point when early and stays on the end point when late. With a length of 1000, an offset of
    // -40 that lies within the good range draws at the begin point, and 1100 draws at the end
    // point.
    if ((-lSampleOverLimit <= lTargetSample) && (lTargetSample <= lSampleEnd)) {
      // 計算用に0から
      if (lTargetSample < 0) { lTargetSample = 0; } /// 入力バッファの関係上一定までは正確に指定
      if (lTargetSample > lSampleLength) { lTargetSample = lSampleLength; } /// 始点と終点よりも出ることは多くあるため、キーレーンには正確に当てておく

      Vector3 vPosA, vPosB;
      if (bInCanvasSpace) {
        vPosA = pBeginPoint.GetComponent<RectTransform>().anchoredPosition3D;
        vPosB = pEndPoint.GetComponent<RectTransform>().anchoredPosition3D;
      }
      else {
        vPosA = pBeginPoint.transform.position;
        vPosB = pEndPoint.transform.position;
      }
      float fRate = ((float)lTargetSample / (float)lSampleLength);
      vPos = _LinearInterpolation(vPosA, vPosB, fRate);
      fScale = 1.0f;

      return true;
    }

    vPos = Vector3.zero;
    fScale = 1f;
    return false;
  }

  // <summary> キーレーンの位置を取得 </summary>
  public override bool GetLine(long lLineBegin, long lLineEnd, long lStartSample, long lSampleLength, bool bInCanvasSpace, bool bEnableTangent,
                              out List<Vector3> pPoints, out List<Vector3> pTangents, out List<float> pScales) {
    pPoints = new List<Vector3>();
    pTangents = new List<Vector3>();
    pScales = new List<float>();

    lLineBegin = lLineBegin - lStartSample;
    lLineEnd = lLineEnd - lStartSample;

    // Accepts only a non-empty span that lies inside 0..lSampleLength after offsetting; anything
    // else returns false with empty lists.
    if ((0 <= lLineBegin) && (lLineBegin < lSampleLength) && (lLineBegin < lLineEnd) && (lLineEnd <= lSampleLength)) {
      Vector3 vPosA, vPosB;
      if (bInCanvasSpace) {
        vPosA = pBeginPoint.GetComponent<RectTransform>().anchoredPosition3D;
        vPosB = pEndPoint.GetComponent<RectTransform>().anchoredPosition3D;
      }
      else {
        vPosA = pBeginPoint.transform.localPosition;
        vPosB = pEndPoint.transform.localPosition;
      }

      float fRateA = ((float)lLineBegin / (float)lSampleLength);
      float fRateB = ((float)lLineEnd / (float)lSampleLength);

      Vector3 vPosNowA = _LinearInterpolation(vPosA, vPosB, fRateA);
      Vector3 vPosNowB = _LinearInterpolation(vPosA, vPosB, fRateB);

      pPoints.Add(vPosNowA);
      pPoints.Add(vPosNowB);

      // Both ends share one tangent, the span's normalized direction; when tangents are disabled
      // both are Vector3.up.
      if (bEnableTangent) {
        Vector3 vTangent = vPosNowB - vPosNowA;

        pTangents.Add(vTangent.normalized);
        pTangents.Add(vTangent.normalized);
      }
      else {
        pTangents.Add(Vector3.up);
        pTangents.Add(Vector3.up);
      }

      pScales.Add(1f);
      pScales.Add(1f);

      return true;
    }

    return false;
  }

  /// <summary>
  /// Returns zero when pEndPoint is unset.
  /// </summary>
  public override Vector3 GetEndPointPos(bool bCanvasSpace) {
    if (pEndPoint != null)
    {
      if (bCanvasSpace) {
        return pEndPoint.GetComponent<RectTransform>().anchoredPosition3D;
      }
      else {
        return pEndPoint.transform.position;
      }

    }

    return Vector3.zero;
  }

  #region PrivateFunc


  // 線形補間
  private Vector3 _LinearInterpolation(Vector3 vA, Vector3 vB, float fT) {
    return vA + (vB - vA) * fT;
  }

  #endregion
}
