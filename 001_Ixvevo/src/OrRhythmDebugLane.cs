/*
 * Holds inspector references for a lane debug display: the rhythm view, a lane-border source with
 * its parent, and rectangles for tap-invalid areas. ExecuteInEditMode makes the component run in
 * the editor as well as in play mode.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// イベント拾わなくなるのでただの表示
/// </summary>
[ExecuteInEditMode]
public class OrRhythmDebugLane : MonoBehaviour {

  public OrRhythmView theRhythmView;
  // =====================================================
  // For CW and CCW
  [Header("LaneBorder")]
  public RectTransform pSrc_LaneBorder;
  public Transform pRoot_LaneBorder;
  // For CW and CCW
	// =====================================================

	// =====================================================
	// 外部色制御中は見えないように
	[Header("TapInput Range")]
	public List<RectTransform> pImg_TapInvalidAreas = new List<RectTransform>();

  // ==================================================================
  public static OrRhythmDebugLane I = null;
  #region POOL_PAGE
  public static OrRhythmDebugLane Create(OrRhythmView pRhythmView) {
    return null;
  }
  public static void Destroy() {
    if (I != null) {
      GameObject.Destroy(I.gameObject);
    }
  }
  #endregion
}
