/*
 * Places notes on a Catmull-Rom spline through every object in pSplinePoints, repeating the first
 * and last points as end guides so the curve passes through both. CalculateSegmentMinMax, called
 * from Start, fills two tables of per-segment ranges on 0..1. One splits progress evenly among
 * segments and is used to pick the segment and its local rate. The other splits progress by
 * approximate arc length and is interpolated, then reshaped by _FixBetterNoteScale, into the note
 * scale. The tables must exist before GetPosition or GetLine runs and must be rebuilt whenever the
 * points move.
 */
using UnityEngine;
using System.Collections.Generic;


// 外部座標制御点スプライン(主に動的な操作用)
public class OrNotesTraceSpline : OrNotesTraceBase {
  /// <summary>
  /// Selects which table _GetSplinePointID searches; every call here uses the default BY_Y_HEIGHT.
  /// </summary>
  private enum eSEGMENT_MINMAX {
    BY_Y_HEIGHT = 0,
    BY_SEGMENT_LENGTH = 1,
  }

  /// <summary>
  /// Number of curve samples per segment when estimating its length, which gives 7 chords.
  /// </summary>
  private const int c_sSEGMENT_LENGTH_VERTNUM = 8;                       // どのぐらい細かくセグメントの長さを計算するか
  /// <summary>
  /// Samples per segment in GetLine; the last one is kept only in the final segment.
  /// </summary>
  private const int c_sVISUAL_LINE_PERSEGMENT = 5;                       // どのぐらい細かくラインを想定するか

  #region VARIABLES

  /// <summary> スプライン制御点 </summary>
  public List<GameObject> pSplinePoints = new List<GameObject>();

  /// <summary> セグメント一区間がどのぐらい占めるか </summary>
  private List<Vector2> m_pSegmentMinMaxByY = new List<Vector2>();

  /// <summary> セグメント一区間がどのぐらい占めるか(描画時に使用) </summary>
  private List<Vector2> m_pSegmentMinMaxByLength = new List<Vector2>();

  #endregion

  #region PUBLIC_VOID
  /// <summary> バッファ </summary>
  public void Start()
  {
    // Start runs before the first frame rather than at instantiation, so point edits made right
    // after cloning, as OrTraceLineManager does, are included in the tables.
    CalculateSegmentMinMax();
  }

  // <summary> キーレーンの位置を取得 </summary>
  public override bool GetPosition(long lTargetSample, long lStartSample, long lSampleLength, bool bInCanvasSpace, out Vector3 vPos, out float fScale, int sNoteStayTime)
  {
    // Fewer than two points yields false; the window and clamping that follow match
    // OrNotesTraceLinear.
    if (pSplinePoints.Count >= 2)
    {
      ///------------------------------------
      // 判定ラインを被らせないように
      long lSampleOverLimit = OmniRhythmManager.GetGoodRange();
      long lSampleEnd = lSampleLength + sNoteStayTime * OrDef.s_sSampleRate / 1000;
      ///------------------------------------

      lTargetSample = lTargetSample - lStartSample;

      if ((-lSampleOverLimit <= lTargetSample) && (lTargetSample <= lSampleEnd)) {
        /// 計算用に0から
        if (lTargetSample < 0) { lTargetSample = 0; } /// 入力バッファの関係上一定までは正確に指定
        if (lTargetSample > lSampleLength) { lTargetSample = lSampleLength; } /// 始点と終点よりも出ることは多くあるため、キーレーンには正確に当てておく

        double dSampleRate = (double)lTargetSample / (double)lSampleLength;

        // 制御スプライン位置取得
        int sSplinePointID = _GetSplinePointID(dSampleRate);

        int[] sIDs = _GetSplineIdsForCatmullRom(sSplinePointID);				// 順番の取得
        Vector3 vPosA, vPosB, vPosC, vPosD;
        if (bInCanvasSpace)
        {
          vPosA = pSplinePoints[sIDs[0]].GetComponent<RectTransform>().anchoredPosition3D;
          vPosB = pSplinePoints[sIDs[1]].GetComponent<RectTransform>().anchoredPosition3D;
          vPosC = pSplinePoints[sIDs[2]].GetComponent<RectTransform>().anchoredPosition3D;
          vPosD = pSplinePoints[sIDs[3]].GetComponent<RectTransform>().anchoredPosition3D;
        }
        else {
          vPosA = pSplinePoints[sIDs[0]].transform.position;
          vPosB = pSplinePoints[sIDs[1]].transform.position;
          vPosC = pSplinePoints[sIDs[2]].transform.position;
          vPosD = pSplinePoints[sIDs[3]].transform.position;
        }
        sIDs = null;

        // With 3 points the even table is (0,0.5),(0.5,1); progress 0.75 selects segment 1 with a
        // local rate of (0.75-0.5)/0.5 = 0.5, midway between points 1 and 2.
        float fTotalLength = m_pSegmentMinMaxByY[sSplinePointID].y - m_pSegmentMinMaxByY[sSplinePointID].x;
        float fPassRate = ((float)dSampleRate - m_pSegmentMinMaxByY[sSplinePointID].x) / fTotalLength;

        vPos = _CatmullRom(vPosA, vPosB, vPosC, vPosD, fPassRate);

        // The scale is interpolated over this segment's values in the arc-length table, the
        // fraction of total length travelled, using the same local rate. _FixBetterNoteScale then
        // maps it so it shrinks from 1 toward 0 along the path.
        float fScaleA = m_pSegmentMinMaxByLength[sSplinePointID].x;
        float fScaleB, fScaleC, fScaleD;
        if ((sSplinePointID - 1) >= 0) { fScaleD = m_pSegmentMinMaxByLength[sSplinePointID - 1].y; }
        fScaleB = m_pSegmentMinMaxByLength[sSplinePointID].x;
        fScaleC = m_pSegmentMinMaxByLength[sSplinePointID].y;
        fScaleD = m_pSegmentMinMaxByLength[sSplinePointID].y;
        if ((sSplinePointID + 1) < m_pSegmentMinMaxByLength.Count) { fScaleD = m_pSegmentMinMaxByLength[sSplinePointID + 1].x; }
        fScale = _CatmullRomFloat(fScaleA, fScaleB, fScaleC, fScaleD, fPassRate);
        fScale = _FixBetterNoteScale(fScale, true);

        return true;
      }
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

    // Requires a non-empty span inside 0..lSampleLength after offsetting, then walks every segment
    // from the one holding the span start to the one holding its end.
    if ((0 <= lLineBegin) && (lLineBegin < lSampleLength) && (lLineBegin < lLineEnd) && (lLineEnd <= lSampleLength)) {
      double dSampleRateA = (double)lLineBegin / (double)lSampleLength;
      double dSampleRateB = (double)lLineEnd / (double)lSampleLength;

      // 制御スプライン位置取得
      int sSplinePointIDStart = _GetSplinePointID(dSampleRateA);
      int sSplinePointIDEnd = _GetSplinePointID(dSampleRateB);

      for (int sSplinePointID = sSplinePointIDStart; sSplinePointID <= sSplinePointIDEnd; sSplinePointID++) {
        int[] sIDs = _GetSplineIdsForCatmullRom(sSplinePointID);				// 順番の取得
        Vector3 vPosA, vPosB, vPosC, vPosD;
        if (bInCanvasSpace)
        {
          vPosA = pSplinePoints[sIDs[0]].GetComponent<RectTransform>().anchoredPosition3D;
          vPosB = pSplinePoints[sIDs[1]].GetComponent<RectTransform>().anchoredPosition3D;
          vPosC = pSplinePoints[sIDs[2]].GetComponent<RectTransform>().anchoredPosition3D;
          vPosD = pSplinePoints[sIDs[3]].GetComponent<RectTransform>().anchoredPosition3D;
        }
        else {
          vPosA = pSplinePoints[sIDs[0]].transform.position;
          vPosB = pSplinePoints[sIDs[1]].transform.position;
          vPosC = pSplinePoints[sIDs[2]].transform.position;
          vPosD = pSplinePoints[sIDs[3]].transform.position;
        }

        float fScaleA = m_pSegmentMinMaxByLength[sSplinePointID].x;
        float fScaleB, fScaleC, fScaleD;
        if ((sSplinePointID - 1) >= 0) { fScaleD = m_pSegmentMinMaxByLength[sSplinePointID - 1].y; }
        fScaleB = m_pSegmentMinMaxByLength[sSplinePointID].x;
        fScaleC = m_pSegmentMinMaxByLength[sSplinePointID].y;
        fScaleD = m_pSegmentMinMaxByLength[sSplinePointID].y;
        if ((sSplinePointID + 1) < m_pSegmentMinMaxByLength.Count) { fScaleD = m_pSegmentMinMaxByLength[sSplinePointID + 1].x; }

        float fTotalLength = m_pSegmentMinMaxByY[sSplinePointID].y - m_pSegmentMinMaxByY[sSplinePointID].x;
        // Local rates are clamped to 0..1, so inner segments are sampled whole and only the first
        // and last are trimmed to the span.
        float fPassRateStart = ((float)dSampleRateA - m_pSegmentMinMaxByY[sSplinePointID].x) / fTotalLength;
        fPassRateStart = Mathf.Clamp(fPassRateStart, 0.0f, 1.0f);               // 簡易補正
        float fPassRateEnd = ((float)dSampleRateB - m_pSegmentMinMaxByY[sSplinePointID].x) / fTotalLength;
        fPassRateEnd = Mathf.Clamp(fPassRateEnd, 0.0f, 1.0f);           // 簡易補正

        // どのぐらいに分割するか変更可能(描画負荷とすみわけるため)
        float fRateDifferance = (fPassRateEnd - fPassRateStart);
        float fRateDivide = fRateDifferance / c_sVISUAL_LINE_PERSEGMENT;

        for (int sID = 0; sID < c_sVISUAL_LINE_PERSEGMENT; sID++) {

          // 終了間際は繋げておく
          if ((sID >= c_sVISUAL_LINE_PERSEGMENT - 1) && (sSplinePointID < sSplinePointIDEnd)) {
            continue;
          }

          // In a single segment with local rates 0.2 to 0.6, samples fall at 0.2, 0.28, 0.36, 0.44
          // and, for the last, exactly 0.6.
          float fPassRateNow = (sID >= c_sVISUAL_LINE_PERSEGMENT - 1) ? fPassRateEnd : fPassRateStart + (sID * fRateDivide);
          Vector3 vPosNow = _CatmullRom(vPosA, vPosB, vPosC, vPosD, fPassRateNow);
          pPoints.Add(vPosNow);

          float fScaleNow = _CatmullRomFloat(fScaleA, fScaleB, fScaleC, fScaleD, fPassRateNow);
          fScaleNow = _FixBetterNoteScale(fScaleNow, true);
          pScales.Add(fScaleNow);
        }
      }

      // tangent
      for (int sID = 0; sID < pPoints.Count; sID++) {
        Vector3 vPosG;

        vPosG = new Vector3();
        if (bEnableTangent) {
          if (sID > 0) {
            vPosG = pPoints[sID] - pPoints[sID - 1];
          }
          else {
            vPosG = pPoints[1] - pPoints[0];
          }
        }
        else {
          vPosG = Vector3.up;
        }
        pTangents.Add(vPosG);
      }

      return true;
    }

    return false;
	}

  public override Vector3 GetEndPointPos(bool bCanvasSpace) {
    // Returns the last spline point, or zero when the list is empty.
    if (pSplinePoints.Count > 0) {
      GameObject pTarget = pSplinePoints[pSplinePoints.Count - 1];
      if (bCanvasSpace) {
        return pTarget.GetComponent<RectTransform>().anchoredPosition3D;
      }
      else {
        return pTarget.transform.position;
      }
    }
    return Vector3.zero;
  }

  #endregion

  #region PRIVATE_FUNCS

  /// <summary> Catmull-Rom補間 </summary>
  private Vector3 _CatmullRom(Vector3 vA, Vector3 vB, Vector3 vC, Vector3 vD, float fT)
  {
    // Hermite form with tangents (vC-vA)/2 and (vD-vB)/2, passing through vB at fT 0 and vC at fT
    // 1.
    Vector3 vV0 = (vC - vA) / 2.0f;
    Vector3 vV1 = (vD - vB) / 2.0f;

    float fTime2 = fT * fT;
    float fTime3 = fTime2 * fT;

    float x = _CatmullRom(vB.x, vC.x, vV0.x, vV1.x, fT, fTime2, fTime3);
    float y = _CatmullRom(vB.y, vC.y, vV0.y, vV1.y, fT, fTime2, fTime3);
    float z = _CatmullRom(vB.z, vC.z, vV0.z, vV1.z, fT, fTime2, fTime3);

    return new Vector3(x, y, z);
  }

  /// <summary> Catmull-Rom補間 </summary>
  private float _CatmullRomFloat(float fA, float fB, float fC, float fD, float fT)
  {
    // Applies the same curve to a single value; here it is used for scales.
    float fV0 = (fC - fA) / 2.0f;
    float fV1 = (fD - fB) / 2.0f;

    float t2 = fT * fT;
    float t3 = t2 * fT;

    float x = _CatmullRom(fB, fC, fV0, fV1, fT, t2, t3);

    return x;
  }

  /// <summary> Catmull-Rom補間(単体) </summary>
  private float _CatmullRom(float fX0, float fX1, float V0, float V1, float t, float t2, float t3)
  {

    return	(2 * fX0 - 2 * fX1 + V0 + V1) * t3
        + (-3 * fX0 + 3 * fX1 - 2 * V0 - V1) * t2
        + V0 * t + fX0;
  }

  /// <summary> 補間のイージング </summary>
  private float _InterpolateEase(float fTimeNow, float fTimeDuration, float fEase, HpAnimPlayer.eEASETYPE eType)
  {
    // A non-positive duration counts as finished and returns 1; the exponent is at least 1 and the
    // time is capped at the duration. EASE_IN gives (t/d)^e and anything else gives 1-(1-t/d)^e,
    // so t 0.5, d 1 and e 2 give 0.25 or 0.75.
    if(fTimeDuration <= 0.0f) {
      return 1.0f;
    }
    float fEaseAbs = Mathf.Max(1.0f, fEase);
    float fTime = Mathf.Min(fTimeNow, fTimeDuration);
    if (eType == HpAnimPlayer.eEASETYPE.EASE_IN) {
      return Mathf.Pow(fTime / (float)fTimeDuration, fEaseAbs);
    }
    else {
      return 1.0f - Mathf.Pow(1.0f - (fTime / (float)fTimeDuration), fEaseAbs);
    }
  }

  /// <summary> セグメントの長さを概算する </summary>
  private float _CalculateSegmentLength(int sSplineId, int sVertNum = 2) {

    // Approximates the arc length of segment sSplineId by summing sVertNum-1 chord lengths between
    // evenly spaced curve samples, always from world positions; fewer than 2 samples returns 0.
    if (sVertNum >= 2) {
      float fLen = 0.0f;      // 合計長

      int[] sIDs = _GetSplineIdsForCatmullRom(sSplineId);      // 順番の取得
      Vector3 vPosA, vPosB, vPosC, vPosD;
      vPosA = pSplinePoints[sIDs[0]].transform.position;
      vPosB = pSplinePoints[sIDs[1]].transform.position;
      vPosC = pSplinePoints[sIDs[2]].transform.position;
      vPosD = pSplinePoints[sIDs[3]].transform.position;

      float fStep = (1.0f / (sVertNum - 1));

      Vector3 vPosNow = _CatmullRom(vPosA, vPosB, vPosC, vPosD, 0.0f);

      for (int sCount = 1; sCount < sVertNum; sCount++) {
        float fRate = sCount * fStep;               // 現在の座標位置(算出割合)

        // 次の座標位置
        Vector3 vPosNext = _CatmullRom(vPosA, vPosB, vPosC, vPosD, fRate);

        // 次までの距離を加算
        fLen += (vPosNow - vPosNext).magnitude;

        // 現在位置を更新
        vPosNow = vPosNext;
      }
      sIDs = null;

      return fLen;
    }

    return 0.0f;
  }

  /// <summary> セグメント毎の範囲を求める </summary>
  public void CalculateSegmentMinMax() {
    // Rebuilds both tables from scratch. With 3 points and segment lengths 30 and 10, the
    // arc-length table becomes (0,0.75),(0.75,1) and the even table (0,0.5),(0.5,1).
    m_pSegmentMinMaxByY = new List<Vector2>();
    m_pSegmentMinMaxByLength = new List<Vector2>();

    float fTotalLength = 0.0f;

    // Segment[i] の長さを算出(不等間隔の後処理用に使いますよ)
    List<float> lSegmentLength = new List<float>();
    for (int sCount = 0; sCount < (pSplinePoints.Count - 1); sCount++) {
      float fLength = _CalculateSegmentLength(sCount, c_sSEGMENT_LENGTH_VERTNUM);
      lSegmentLength.Add(fLength);
      fTotalLength += fLength;
    }

    // 各セグメントに該当するXの長さを求める
    float fYPluseTotal = 0.0f;
    float fYPluseNext = 0.0f;
    for (int i = 0; i < lSegmentLength.Count; i++) {
      fYPluseNext += (lSegmentLength[i] / fTotalLength);
      Vector2 vLength = new Vector2(fYPluseTotal, fYPluseNext);
      m_pSegmentMinMaxByLength.Add(vLength);

      fYPluseTotal = fYPluseNext;
    }

		lSegmentLength.Clear();
		lSegmentLength = null;

		// 各セグメントに該当するXの範囲を求める
		float fRate = 1.0f / (float)(pSplinePoints.Count - 1);
    fYPluseTotal = 0.0f;
    fYPluseNext = 0.0f;
    for (int i = 0; i < (pSplinePoints.Count-1); i++) {
      fYPluseNext += fRate;
      Vector2 vLength = new Vector2(fYPluseTotal, fYPluseNext);
      m_pSegmentMinMaxByY.Add(vLength);

      fYPluseTotal = fYPluseNext;
    }

    // 最終要素は1に
    if(m_pSegmentMinMaxByY.Count > 0) {
      Vector2 vMinMax = m_pSegmentMinMaxByY[m_pSegmentMinMaxByY.Count - 1];
      vMinMax.y = 1.0f;
      m_pSegmentMinMaxByY[m_pSegmentMinMaxByY.Count - 1] = vMinMax;
    }
    if(m_pSegmentMinMaxByLength.Count > 0) {
      Vector2 vMinMax = m_pSegmentMinMaxByLength[m_pSegmentMinMaxByLength.Count - 1];
      vMinMax.y = 1.0f;
      m_pSegmentMinMaxByLength[m_pSegmentMinMaxByLength.Count - 1] = vMinMax;
    }
  }

  /// <summary> スプライン補間： 指定割合でセグメント位置を求める  </summary>
  private int _GetSplinePointID(double dRate, eSEGMENT_MINMAX eSegment = eSEGMENT_MINMAX.BY_Y_HEIGHT) {
		List<Vector2> pSegmentMinMax = null;
    if (eSegment == eSEGMENT_MINMAX.BY_Y_HEIGHT) {
			pSegmentMinMax = m_pSegmentMinMaxByY;
    }
    else if (eSegment == eSEGMENT_MINMAX.BY_SEGMENT_LENGTH) {
			pSegmentMinMax = m_pSegmentMinMaxByLength;
		}

		// Linear scan; neighbouring ranges share a bound, so a rate exactly on it returns the
		// earlier segment, and 0.5 gives segment 0 in the 3-point example. Rates outside every
		// range fall back to segment 0.
		for (int sSegmentID = 0; sSegmentID < pSegmentMinMax.Count; sSegmentID++) {
      if (dRate >= pSegmentMinMax[sSegmentID].x) {
        if (dRate <= pSegmentMinMax[sSegmentID].y) {
          return sSegmentID;
        }
      }
    }

    // 怪しい値が来たら一先ずは原点を返す
    return 0;
  }

  /// <summary>
  /// With bReverse true the result is 1 minus v squared, so 0 gives 1, 0.5 gives 0.75 and 1 gives
  /// 0. With bReverse false the input is ignored and the result is 1.
  /// </summary>
  private float _FixBetterNoteScale(float fOriginalScale, bool bReverse)
  {
    float fScale = 1.0f;
    if(bReverse) {
      fScale = 1.0f - fOriginalScale;
    }
    fScale = _InterpolateEase(fScale, 1.0f, 2.0f, HpAnimPlayer.eEASETYPE.EASE_OUT);
    return Mathf.Abs(fScale);
  }

  #endregion

  #region SUPPORT_FUNCS

  /// <summary> キャットムロムスプライン用にSplineポイントを取得 </summary>
  private int[] _GetSplineIdsForCatmullRom(int sIdToCheck)
  {
    // Returns the indices i-1, i, i+1, i+2 with the outer two clamped to the list, so with 5
    // points segment 0 gives {0,0,1,2} and segment 3 gives {2,3,4,4}; the curve runs between the
    // middle two.
    int[] sIDs = new int[4];
    int sPointIDForC = (sIdToCheck - 1) >= 0 ? (sIdToCheck - 1) : 0;
    int sPointIDForD = (sIdToCheck + 2) < pSplinePoints.Count ? (sIdToCheck + 2) : pSplinePoints.Count - 1;

    sIDs[0] = sPointIDForC;
    sIDs[1] = sIdToCheck;
    sIDs[2] = sIdToCheck + 1;
    sIDs[3] = sPointIDForD;

    return sIDs;
  }
  #endregion
}
