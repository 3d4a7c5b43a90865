/*
 * Places notes on a Catmull-Rom curve through the pControlPoints objects, giving each segment an
 * equal share of lSampleLength. It needs at least four points, and the first and last only shape
 * the ends, so the curve runs from the second point to the second-to-last. GetPosition returns one
 * world-space point, while GetLine samples a span in local space with tangents and scales; both
 * use the private interpolation helpers.
 */
using UnityEngine;
using System.Collections.Generic;

/*************************************
Ｂ、Ｃモード用のパス情報
***************************************/
public class OrNotesTraceLine : MonoBehaviour {

  public List<GameObject> pControlPoints = null;          // 制御点

  public bool GetPosition(
    long lTargetSample,
    long lStartSample,
    long lSampleLength,
    out Vector3 vPos
  ) {

    if ((pControlPoints != null) && (4 <= pControlPoints.Count)) {
      lTargetSample = lTargetSample - lStartSample;

      if ((0 <= lTargetSample) && (lTargetSample <= lSampleLength)) {
        double dSegmentNum = pControlPoints.Count - 3;

        // With 6 points there are 3 segments. For lSampleLength 3000 and offset 1500 the segment
        // is (int)(3*1500/3000)=1, and the pass rate below is (1500-1000)/1000=0.5, halfway
        // between points 2 and 3. An offset equal to lSampleLength gives segment 3, which the next
        // check rejects, so the call returns false.
        int sSegmentID = (int)(dSegmentNum * lTargetSample / (double)lSampleLength);

        if ((0 <= sSegmentID) && (sSegmentID < (pControlPoints.Count - 3))) {
          Vector3 vPosA = pControlPoints[sSegmentID].transform.position;
          Vector3 vPosB = pControlPoints[sSegmentID + 1].transform.position;
          Vector3 vPosC = pControlPoints[sSegmentID + 2].transform.position;
          Vector3 vPosD = pControlPoints[sSegmentID + 3].transform.position;

          float fPassRate = (float)((lTargetSample - sSegmentID * lSampleLength / dSegmentNum) / (lSampleLength / dSegmentNum));
          vPos = _CatmullRom(vPosA, vPosB, vPosC, vPosD, fPassRate);

          return true;
        }
      }
    }

    vPos = Vector3.zero;
    return false;
  }

  public bool GetLine(
    long lLineBegin,
    long lLineEnd,
    long lStartSample,
    long lSampleLength,
    int sDivide,
    out List<Vector3>pPoints,
    out List<Vector3> pTangents,
    out List<float> pScales
  ) {
    pPoints = new List<Vector3>();
    pTangents = new List<Vector3>();
    pScales = new List<float>();

    if ((pControlPoints != null) && (4 <= pControlPoints.Count)) {
      lLineBegin = lLineBegin - lStartSample;
      lLineEnd = lLineEnd - lStartSample;

      if ((0 <= lLineBegin) && (lLineBegin < lSampleLength) && (lLineBegin < lLineEnd) && (lLineEnd <= lSampleLength)) {
        double dSegmentNum = pControlPoints.Count - 3;

        // Produces up to sDivide+1 samples evenly spaced from lLineBegin to lLineEnd; a sample
        // whose segment falls out of range is skipped instead of failing the call.
        for (int sID = 0; sID <= sDivide; sID++) {

          long lSampleNow = lLineBegin + (long)((sID * (lLineEnd - lLineBegin)) / (float)(sDivide));

          // 終端補正
          if (sDivide == sID) {
            lSampleNow--;
          }


          int sSegmentID = (int)(dSegmentNum * lSampleNow / (double)lSampleLength);

          if ((0 <= sSegmentID) && (sSegmentID < (pControlPoints.Count - 3))) {
            Vector3 vPosA = pControlPoints[sSegmentID].transform.localPosition;
            Vector3 vPosB = pControlPoints[sSegmentID + 1].transform.localPosition;
            Vector3 vPosC = pControlPoints[sSegmentID + 2].transform.localPosition;
            Vector3 vPosD = pControlPoints[sSegmentID + 3].transform.localPosition;

            float fPassRate = (float)((lSampleNow - sSegmentID * lSampleLength / dSegmentNum) / (lSampleLength / dSegmentNum));

            Vector3 vPosNow = _CatmullRom(vPosA, vPosB, vPosC, vPosD, fPassRate);
            Vector3 vPosG = _CatmullRomDash(vPosA, vPosB, vPosC, vPosD, fPassRate);	// 勾配計算

            pPoints.Add(vPosNow);
            pTangents.Add(vPosG.normalized);
            // Scale falls linearly toward 0 at the end of the path and is capped at 1: with
            // lSampleLength 3000 it is 1 for samples up to 1000 and 0.75 at 1500.
            float fScale = 1.5f * (lSampleLength - lSampleNow) / (float)lSampleLength;
            if (1.0f < fScale) { fScale = 1.0f; }
            pScales.Add(fScale);
          }
        }

        return true;
      }
    }

    return false;
  }


  // Catmull-Rom補間
  private Vector3 _CatmullRom(Vector3 vA, Vector3 vB, Vector3 vC, Vector3 vD, float fT) {
    Vector3 vV0 = (vC - vA) / 2.0f;
    Vector3 vV1 = (vD - vB) / 2.0f;

    float t2 = fT * fT;
    float t3 = t2 * fT;
   
    float x = _CatmullRom(vB.x, vC.x, vV0.x, vV1.x, fT, t2, t3);
    float y = _CatmullRom(vB.y, vC.y, vV0.y, vV1.y, fT, t2, t3);
    float z = _CatmullRom(vB.z, vC.z, vV0.z, vV1.z, fT, t2, t3);

    return new Vector3(x, y, z);
  }

  // Catmull-Rom補間(単体)
  private float _CatmullRom(float fX0, float fX1, float fV0, float fV1, float fT, float fT2, float fT3) {
    return (2 * fX0 - 2 * fX1 + fV0 + fV1) * fT3
      + (-3 * fX0 + 3 * fX1 - 2 * fV0 - fV1) * fT2
      + fV0 * fT + fX0;
  }

  // Catmull-Rom補間微分
  private Vector3 _CatmullRomDash(Vector3 vA, Vector3 vB, Vector3 vC, Vector3 vD, float fT) {
    Vector3 vV0 = (vC - vA) / 2.0f;
    Vector3 vV1 = (vD - vB) / 2.0f;

    float t2 = fT * fT;

    float x = _CatmullRomDash(vB.x, vC.x, vV0.x, vV1.x, fT, t2);
    float y = _CatmullRomDash(vB.y, vC.y, vV0.y, vV1.y, fT, t2);
    float z = _CatmullRomDash(vB.z, vC.z, vV0.z, vV1.z, fT, t2);

    return new Vector3(x, y, z);
  }

  // Catmull-Rom補間微分(単体)
  private float _CatmullRomDash(float fX0, float fX1, float fV0, float fV1, float fT, float fT2) {
    return 3 * (2 * fX0 - 2 * fX1 + fV0 + fV1) * fT2
      + 2 * (-3 * fX0 + 3 * fX1 - 2 * fV0 - fV1) * fT
      + fV0;
  }

}
