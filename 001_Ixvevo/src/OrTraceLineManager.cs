using UnityEngine;
using System.Collections.Generic;

public class OrTraceLineManager : MonoBehaviour {

  [Header("For B Mode")]
  public OrNotesTraceSpline traceSplineRight;

  private List<OrNotesTraceSpline> m_pCreatedSplines = new List<OrNotesTraceSpline>();

  // ==================================================================
  public static OrTraceLineManager I = null;
	#region  POOL_PAGE
  public void Awake() {
    I = this;
  }
  public void OnDestroy() {
    I = null;
  }
  #endregion
  // ==================================================================

  private OrNotesTraceSpline _CreateNRescaleSpline(float fLaneScale, Vector3 vLanePos, bool bReverse, string pSplineName = "trace") {
    OrNotesTraceSpline pInstance = Object.Instantiate(traceSplineRight);
    pInstance.name = pSplineName;
    // Parenting with worldPositionStays false keeps the template's local layout; the template
    // itself is hidden and the copy shown.
    pInstance.transform.SetParent(traceSplineRight.transform.parent, false);
    traceSplineRight.gameObject.SetActive(false);
    pInstance.gameObject.SetActive(true);

    List<GameObject> pPoints = pInstance.pSplinePoints;
    if (pPoints.Count > 0) {
      Vector3 vFirstPoint = pPoints[0].GetComponent<RectTransform>().anchoredPosition3D;
      float fCurvePos = 0.0f;

      float fHitLineX_Min = vFirstPoint.x;
      float fHitLineX_Max = vFirstPoint.x;
      for (int i = 1; i < pPoints.Count; i++) {
        Vector3 vPoint = pPoints[i].GetComponent<RectTransform>().anchoredPosition3D;

        if (fHitLineX_Min > vPoint.x) {
          fHitLineX_Min = vPoint.x;
        }
        if (fHitLineX_Max < vPoint.x) {
          fHitLineX_Max = vPoint.x;
        }
      }
      float fDifferance = (fHitLineX_Max - fHitLineX_Min);
      // Only x changes: points are scaled about x 0 so their x span equals fLaneScale, mirrored
      // when bReverse is set, then shifted by the lane x, and a flat span keeps a rate of 1. With
      // template x 0 to 200, target lane x 100 and source lane x -300, the scale is 400/200 = 2
      // and the points are mirrored, so x 0 maps to 100 and x 200 maps to -300.
      float fScaleRate = (fDifferance <= 0.0f) ? 1.0f : fLaneScale / fDifferance;
      for (int i = 0; i < pPoints.Count; i++) {
        Vector3 vPoint = pPoints[i].GetComponent<RectTransform>().anchoredPosition3D;
        float fRel = vPoint.x - fCurvePos;
        vPoint.x = fCurvePos + fScaleRate * fRel;
        if (bReverse) {
          vPoint.x *= -1.0f;
        }
        vPoint.x += vLanePos.x;
        pPoints[i].GetComponent<RectTransform>().anchoredPosition3D = vPoint;
      }
    }

    m_pCreatedSplines.Add(pInstance);

    return pInstance;
  }

  private OrNotesTraceSpline _GetTraceSpline(int sLaneIdTarget, int sLaneIdFrom, List<OrRhythmLane> pAllLanes) {

    Vector3 vPosBegin = pAllLanes[sLaneIdTarget].GetLaneUIPos();
    Vector3 vPosEnd = pAllLanes[sLaneIdFrom].GetLaneUIPos();
    float fDifferance = vPosEnd.x - vPosBegin.x;
    bool bReverse = fDifferance < 0.0f;
    // Names read like Trace_2 [4] for target lane 2 and source lane 3.
    string pSplineName = "Trace_" + sLaneIdTarget + " [" + (sLaneIdFrom + 1) + "]";
    OrNotesTraceSpline pSpline = _CreateNRescaleSpline(Mathf.Abs(fDifferance), vPosBegin, bReverse, pSplineName);
    return pSpline;
  }

  // 作成したもので削除候補になるものを削除
  private void _DestroySplines() {
    for (int sID = 0; sID < m_pCreatedSplines.Count; sID++) {
      if (m_pCreatedSplines[sID] != null) Destroy(m_pCreatedSplines[sID].gameObject);
    }
    m_pCreatedSplines.Clear();

  }

  #region PUBLIC_FUNCS

  public static OrNotesTraceSpline GetTraceSpline(int sLaneIdTarget, int sLaneIdFrom, List<OrRhythmLane> pAllLanes) {
    if(I != null) {
      return I._GetTraceSpline(sLaneIdTarget, sLaneIdFrom, pAllLanes);
    }

    return null;
  }

  public static void Destroy() {
    if (I != null) {
      I._DestroySplines();
    }
  }
  #endregion
}
