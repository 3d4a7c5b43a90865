/*
 * Turns Unity touch or mouse state into a per-frame list of OrTapInputData events. Each event is a
 * press (BEGIN), a hold with or without a dominant flick direction, or a release with or without
 * one. Per finger, one dictionary keeps the gesture's start position and start sample and another
 * keeps the last seen position; both persist across calls, so the methods are meant to run once
 * per frame with the current sample time. Update creates the start dictionary and then reads
 * touches, while InputByMouse uses that dictionary without creating it, so Update must have run
 * first. Input over the pause button, fetched lazily from OrRhythmView.I, produces no events.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Start of the current gesture for one finger: the point later movement is measured from, and the
/// sample time reported with later events of that gesture.
/// </summary>
public class OrTapBeginData
{
    public Vector3 vTapBeginPos;
    public long lTapBeginSample;
}

public class OrTapInput
{
    /// <summary>
    /// Minimum movement, in the screen-pixel units of Touch.position and Input.mousePosition, for a
    /// move to count as a flick or as a reversal leg. With the default of 1, almost any movement
    /// counts.
    /// </summary>
    public float fFlickThreshold = 1.0f;
    public GameObject pPauseButton;
    /// <summary>
    /// Maps finger id to gesture start. Update creates it; entries are replaced on each press and
    /// each detected reversal, and removed on release.
    /// </summary>
    private Dictionary<int, OrTapBeginData> m_pTapBeginDataDict;
    /// <summary>
    /// Maps finger id to the position seen at the end of that finger's last processed frame.
    /// Entries are added on first sight and never removed.
    /// </summary>
    private Dictionary<int, Vector3> m_pTapPosPrev = new Dictionary<int, Vector3>();

    public OrTapInput()
    {
    }

    /// <summary>
    /// Lazily creates the start dictionary, then returns this frame's touch events. lNowSampleTime
    /// becomes the start sample of any new press or reversal, and sLaneNum is passed to each
    /// event's ComputeLaneId.
    /// </summary>
    public List<OrTapInputData> Update(long lNowSampleTime, int sLaneNum)
    {
        if (m_pTapBeginDataDict == null)
        {
            m_pTapBeginDataDict = new Dictionary<int, OrTapBeginData>();
        }
        return InputByTouches(lNowSampleTime, sLaneNum);
    }

    public List<OrTapInputData> InputByTouches(long lNowSampleTime, int sLaneNum)
    {
        List<OrTapInputData> pInputPool = new List<OrTapInputData>();

        if (null == pPauseButton)
        {
            pPauseButton = OrRhythmView.I.pPauseButton;
        }

        // Each touch yields at most one event per frame, in the order Input.touches lists them.
        foreach (Touch tTouch in Input.touches)
        {
            Vector3 tNowMousePos = (Vector3)tTouch.position;

            // A finger seen for the first time gets its current position as its previous one, so
            // its first movement legs have zero length.
            if (!m_pTapPosPrev.ContainsKey(tTouch.fingerId))
            {
                m_pTapPosPrev[tTouch.fingerId] = tNowMousePos;
            }

            // A touch inside the pause button is skipped for this frame, and later touches are
            // still processed. Its previous position is not updated.
            if (null != pPauseButton)
            {
                Vector3 tPauseLocalPos;
                tPauseLocalPos = pPauseButton.transform.InverseTransformPoint(tNowMousePos);
                if (((RectTransform)pPauseButton.transform).rect.Contains(tPauseLocalPos))
                {
                    continue;
                }
            }

            // Reversal check for fingers already down: the back leg runs from the gesture start to
            // last frame's position, and the front leg from there to now. When both exceed the
            // threshold, both are more horizontal than vertical, and their x directions differ,
            // the start moves to last frame's position at the current sample. For example, with
            // threshold 1, start x 100, previous x 110 and current x 105, the legs are +10 and -5.
            // The start becomes 110, and this frame's flick vector is -5, read as a left flick
            // rather than a right one.
            if (tTouch.phase != TouchPhase.Began)
            {
                // フリックを計測
                Vector3 tBeginPos = m_pTapPosPrev[tTouch.fingerId];
                if (m_pTapBeginDataDict.ContainsKey(tTouch.fingerId))
                {
                    tBeginPos = m_pTapBeginDataDict[tTouch.fingerId].vTapBeginPos;
                }
                Vector3 tBack = m_pTapPosPrev[tTouch.fingerId] - tBeginPos;
                Vector3 tFront = tNowMousePos - m_pTapPosPrev[tTouch.fingerId];

                bool tIsFlick = false;
                if (
                    tBack.magnitude > fFlickThreshold &&
                    tFront.magnitude > fFlickThreshold &&
                    Mathf.Abs(tFront.x) > Mathf.Abs(tFront.y) &&
                    Mathf.Abs(tBack.x) > Mathf.Abs(tBack.y) &&
                    Mathf.Sign(tFront.x) != Mathf.Sign(tBack.x)
                )
                {
                    tIsFlick = true;
                }

                if (tIsFlick)
                {
                    // 初めからやり直し
                    m_pTapBeginDataDict.Remove(tTouch.fingerId);
                    OrTapBeginData tNewTapData = new OrTapBeginData();
                    tNewTapData.lTapBeginSample = lNowSampleTime;
                    tNewTapData.vTapBeginPos = m_pTapPosPrev[tTouch.fingerId];
                    m_pTapBeginDataDict.Add(tTouch.fingerId, tNewTapData);
                }
            }

            // A finger with no start entry, such as one whose press frame was skipped over the
            // pause button, is measured from the origin with start sample 0.
            Vector3 tTapPosBegin = Vector3.zero;
            long tTapSampleBegin = 0;
            if (m_pTapBeginDataDict.ContainsKey(tTouch.fingerId))
            {
                tTapPosBegin = m_pTapBeginDataDict[tTouch.fingerId].vTapBeginPos;
                tTapSampleBegin = m_pTapBeginDataDict[tTouch.fingerId].lTapBeginSample;
            }

            // A press reports its own position as both start and current point with a zero flick
            // vector. It also replaces any earlier start entry for this finger id.
            if (tTouch.phase == TouchPhase.Began)
            {
                // 押された
                OrTapInputData tNowTapData = new OrTapInputData();
                tNowTapData.eTapInputType = OrDef.eTAP_INPUT_TYPE.BEGIN;
                tNowTapData.lTapBeginSample = lNowSampleTime;
                tNowTapData.sFingerID = tTouch.fingerId;
                pInputPool.Add(tNowTapData);

                // キャッシュ更新
                m_pTapBeginDataDict.Remove(tTouch.fingerId);
                OrTapBeginData tNewTapData = new OrTapBeginData();
                tNewTapData.lTapBeginSample = lNowSampleTime;
                tNewTapData.vTapBeginPos = tNowMousePos;
                m_pTapBeginDataDict.Add(tTouch.fingerId, tNewTapData);

                tNowTapData.vTapPosBegin = tNowMousePos;
                tNowTapData.vTapPosNow = tNowMousePos;
                tNowTapData.vFlickVec = Vector3.zero;
                tNowTapData.ComputeLaneId(sLaneNum);
            }
            else if (tTouch.phase == TouchPhase.Stationary ||
                     tTouch.phase == TouchPhase.Moved)
            {
                // The move is measured from the gesture start, not from the last frame. Below the
                // threshold it is a plain hold; otherwise the larger axis picks the direction,
                // ties go to horizontal, and the flick vector keeps only that axis. For example, a
                // vector of (3, -8) is vertical and downward, giving HOLDING_FLICK_DOWN with flick
                // vector (0, -8, 0).
                Vector3 tFlickVec = tNowMousePos - tTapPosBegin;
                if (tFlickVec.magnitude < fFlickThreshold)
                {
                    // スライドされてない
                    OrTapInputData tNowTapData = new OrTapInputData();
                    tNowTapData.eTapInputType = OrDef.eTAP_INPUT_TYPE.HOLDING;
                    tNowTapData.lTapBeginSample = tTapSampleBegin;
                    tNowTapData.sFingerID = tTouch.fingerId;
                    pInputPool.Add(tNowTapData);

                    tNowTapData.vTapPosBegin = tTapPosBegin;
                    tNowTapData.vTapPosNow = tNowMousePos;
                    tNowTapData.vFlickVec = Vector3.zero;
                    tNowTapData.ComputeLaneId(sLaneNum);
                }
                else if (Mathf.Abs(tFlickVec.x) < Mathf.Abs(tFlickVec.y))
                {
                    // 縦方向
                    OrTapInputData tNowTapData = new OrTapInputData();
                    tNowTapData.eTapInputType = tFlickVec.y < 0.0f ? OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_DOWN : OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_UP;
                    tNowTapData.lTapBeginSample = tTapSampleBegin;
                    tNowTapData.sFingerID = tTouch.fingerId;
                    pInputPool.Add(tNowTapData);

                    tNowTapData.vTapPosBegin = tTapPosBegin;
                    tNowTapData.vTapPosNow = tNowMousePos;
                    tNowTapData.vFlickVec = new Vector3(0, tFlickVec.y, 0);
                    tNowTapData.ComputeLaneId(sLaneNum);
                }
                else
                {
                    // 横方向
                    OrTapInputData tNowTapData = new OrTapInputData();
                    tNowTapData.eTapInputType = tFlickVec.x < 0.0f ? OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_LEFT : OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_RIGHT;
                    tNowTapData.lTapBeginSample = tTapSampleBegin;
                    tNowTapData.sFingerID = tTouch.fingerId;
                    pInputPool.Add(tNowTapData);

                    tNowTapData.vTapPosBegin = tTapPosBegin;
                    tNowTapData.vTapPosNow = tNowMousePos;
                    tNowTapData.vFlickVec = new Vector3(tFlickVec.x, 0, 0);
                    tNowTapData.ComputeLaneId(sLaneNum);
                }
            }
            else if (tTouch.phase == TouchPhase.Canceled ||
                        tTouch.phase == TouchPhase.Ended)
            {
                //離された
                m_pTapBeginDataDict.Remove(tTouch.fingerId);

                // A release is classified with the same threshold and axis rules as a hold,
                // yielding END_NORMAL or an END_FLICK direction.
                Vector3 tFlickVec = tNowMousePos - tTapPosBegin;
                if (tFlickVec.magnitude < fFlickThreshold)
                {
                    // スライドされてない
                    OrTapInputData tNowTapData = new OrTapInputData();
                    tNowTapData.eTapInputType = OrDef.eTAP_INPUT_TYPE.END_NORMAL;
                    tNowTapData.lTapBeginSample = tTapSampleBegin;
                    tNowTapData.sFingerID = tTouch.fingerId;
                    pInputPool.Add(tNowTapData);

                    tNowTapData.vTapPosBegin = tTapPosBegin;
                    tNowTapData.vTapPosNow = tNowMousePos;
                    tNowTapData.vFlickVec = Vector3.zero;
                    tNowTapData.ComputeLaneId(sLaneNum);
                }
                else if (Mathf.Abs(tFlickVec.x) < Mathf.Abs(tFlickVec.y))
                {
                    // 縦方向
                    OrTapInputData tNowTapData = new OrTapInputData();
                    tNowTapData.eTapInputType = tFlickVec.y < 0.0f ? OrDef.eTAP_INPUT_TYPE.END_FLICK_DOWN : OrDef.eTAP_INPUT_TYPE.END_FLICK_UP;
                    tNowTapData.lTapBeginSample = tTapSampleBegin;
                    tNowTapData.sFingerID = tTouch.fingerId;
                    pInputPool.Add(tNowTapData);

                    tNowTapData.vTapPosBegin = tTapPosBegin;
                    tNowTapData.vTapPosNow = tNowMousePos;
                    tNowTapData.vFlickVec = new Vector3(0, tFlickVec.y, 0);
                    tNowTapData.ComputeLaneId(sLaneNum);
                }
                else
                {
                    // 横方向
                    OrTapInputData tNowTapData = new OrTapInputData();
                    tNowTapData.eTapInputType = tFlickVec.x < 0.0f ? OrDef.eTAP_INPUT_TYPE.END_FLICK_LEFT : OrDef.eTAP_INPUT_TYPE.END_FLICK_RIGHT ;
                    tNowTapData.lTapBeginSample = tTapSampleBegin;
                    tNowTapData.sFingerID = tTouch.fingerId;
                    pInputPool.Add(tNowTapData);

                    tNowTapData.vTapPosBegin = tTapPosBegin;
                    tNowTapData.vTapPosNow = tNowMousePos;
                    tNowTapData.vFlickVec = new Vector3(tFlickVec.x, 0, 0);
                    tNowTapData.ComputeLaneId(sLaneNum);
                }
            }

            // Stored last, so the next frame's reversal check compares against this frame's
            // position.
            m_pTapPosPrev[tTouch.fingerId] = tNowMousePos;
        }

        return pInputPool;
    }

    /// <summary>
    /// Applies the touch rules to the mouse. Buttons 0 to 2 act as finger ids and all share
    /// Input.mousePosition, so they use the same per-finger dictionaries and classification.
    /// Presses come from GetMouseButtonDown, holds from GetMouseButton and releases from
    /// GetMouseButtonUp, checked in that order, so a press frame yields only BEGIN.
    /// </summary>
    public List<OrTapInputData> InputByMouse(long lNowSampleTime, int sLaneNum)
    {
        List<OrTapInputData> pInputPool = new List<OrTapInputData>();

        // Unlike the touch path, this checks OrRhythmView.I for null before taking its pause
        // button, so it can run before that view exists.
        if (null == pPauseButton && OrRhythmView.I != null)
        {
            pPauseButton = OrRhythmView.I.pPauseButton;
        }
        for (int tFingerId = 0; tFingerId < 3; ++tFingerId)
        {
            Vector3 tNowMousePos = Input.mousePosition;

            if (!m_pTapPosPrev.ContainsKey(tFingerId))
            {
                m_pTapPosPrev[tFingerId] = tNowMousePos;
            }

            // When the pointer is over the pause button, the loop stops. No button produces an
            // event this frame, and previous positions stay unchanged for this and any higher
            // button index.
            if (null != pPauseButton)
            {
                Vector3 tPauseLocalPos;
                tPauseLocalPos = pPauseButton.transform.InverseTransformPoint(tNowMousePos);
                if (((RectTransform)pPauseButton.transform).rect.Contains(tPauseLocalPos))
                {
                    break;
                }
            }

            // The reversal check runs for every button not pressed this frame, including buttons
            // that are up, using the shared pointer position.
            if (!Input.GetMouseButtonDown(tFingerId))
            {
                // フリックを計測
                Vector3 tBeginPos = m_pTapPosPrev[tFingerId];
                if (m_pTapBeginDataDict.ContainsKey(tFingerId))
                {
                    tBeginPos = m_pTapBeginDataDict[tFingerId].vTapBeginPos;
                }
                Vector3 tBack = m_pTapPosPrev[tFingerId] - tBeginPos;
                Vector3 tFront = tNowMousePos - m_pTapPosPrev[tFingerId];
                bool tIsFlick = false;
                if (
                    tBack.magnitude > fFlickThreshold &&
                    tFront.magnitude > fFlickThreshold &&
                    Mathf.Abs(tFront.x) > Mathf.Abs(tFront.y) &&
                    Mathf.Abs(tBack.x) > Mathf.Abs(tBack.y) &&
                    Mathf.Sign(tFront.x) != Mathf.Sign(tBack.x)
                )
                {
                    tIsFlick = true;
                }

                if (tIsFlick)
                {
                    // 初めからやり直し
                    m_pTapBeginDataDict.Remove(tFingerId);
                    OrTapBeginData tNewTapData = new OrTapBeginData();
                    tNewTapData.lTapBeginSample = lNowSampleTime;
                    tNewTapData.vTapBeginPos = m_pTapPosPrev[tFingerId];
                    m_pTapBeginDataDict.Add(tFingerId, tNewTapData);
                }
            }

            Vector3 tTapPosBegin = Vector3.zero;
            long tTapSampleBegin = 0;
            if (m_pTapBeginDataDict.ContainsKey(tFingerId))
            {
                tTapPosBegin = m_pTapBeginDataDict[tFingerId].vTapBeginPos;
                tTapSampleBegin = m_pTapBeginDataDict[tFingerId].lTapBeginSample;
            }

            // A button that is neither pressed, held nor released adds no event but still has its
            // previous position updated at the end of the loop.
            if (Input.GetMouseButtonDown(tFingerId))
            {
                // 押された
                OrTapInputData tNowTapData = new OrTapInputData();
                tNowTapData.eTapInputType = OrDef.eTAP_INPUT_TYPE.BEGIN;
                tNowTapData.lTapBeginSample = lNowSampleTime;
                tNowTapData.sFingerID = tFingerId;
                pInputPool.Add(tNowTapData);

                // キャッシュ更新
                m_pTapBeginDataDict.Remove(tFingerId);
                OrTapBeginData tNewTapData = new OrTapBeginData();
                tNewTapData.lTapBeginSample = lNowSampleTime;
                tNewTapData.vTapBeginPos = tNowMousePos;
                m_pTapBeginDataDict.Add(tFingerId, tNewTapData);

                tNowTapData.vTapPosBegin = tNowMousePos;
                tNowTapData.vTapPosNow = tNowMousePos;
                tNowTapData.vFlickVec = Vector3.zero;

                tNowTapData.ComputeLaneId(sLaneNum);

            }
            else if (Input.GetMouseButton(tFingerId))
            {
                // Same hold classification as for touches, measured from the gesture start with
                // the pointer position re-read from Input.mousePosition.
                Vector3 tFlickVec = Input.mousePosition - tTapPosBegin;
                if (tFlickVec.magnitude < fFlickThreshold)
                {
                    // スライドされてない
                    OrTapInputData tNowTapData = new OrTapInputData();
                    tNowTapData.eTapInputType = OrDef.eTAP_INPUT_TYPE.HOLDING;
                    tNowTapData.lTapBeginSample = tTapSampleBegin;
                    tNowTapData.sFingerID = tFingerId;
                    pInputPool.Add(tNowTapData);

                    tNowTapData.vTapPosBegin = tTapPosBegin;
                    tNowTapData.vTapPosNow = Input.mousePosition;
                    tNowTapData.vFlickVec = Vector3.zero;
                    tNowTapData.ComputeLaneId(sLaneNum);
                }
                else if (Mathf.Abs(tFlickVec.x) < Mathf.Abs(tFlickVec.y))
                {
                    // 縦方向
                    OrTapInputData tNowTapData = new OrTapInputData();
                    tNowTapData.eTapInputType = tFlickVec.y < 0.0f ? OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_DOWN : OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_UP;
                    tNowTapData.lTapBeginSample = tTapSampleBegin;
                    tNowTapData.sFingerID = tFingerId;
                    pInputPool.Add(tNowTapData);

                    tNowTapData.vTapPosBegin = tTapPosBegin;
                    tNowTapData.vTapPosNow = Input.mousePosition;
                    tNowTapData.vFlickVec = new Vector3(0, tFlickVec.y, 0);
                    tNowTapData.ComputeLaneId(sLaneNum);
                }
                else
                {
                    // 横方向
                    OrTapInputData tNowTapData = new OrTapInputData();
                    tNowTapData.eTapInputType = tFlickVec.x < 0.0f ? OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_LEFT : OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_RIGHT;
                    tNowTapData.lTapBeginSample = tTapSampleBegin;
                    tNowTapData.sFingerID = tFingerId;
                    pInputPool.Add(tNowTapData);

                    tNowTapData.vTapPosBegin = tTapPosBegin;
                    tNowTapData.vTapPosNow = Input.mousePosition;
                    tNowTapData.vFlickVec = new Vector3(tFlickVec.x, 0, 0);
                    tNowTapData.ComputeLaneId(sLaneNum);
                }
            }
            else if (Input.GetMouseButtonUp(tFingerId))
            {
                //離された
                m_pTapBeginDataDict.Remove(tFingerId);

                Vector3 tFlickVec = Input.mousePosition - tTapPosBegin;
                if (tFlickVec.magnitude < fFlickThreshold)
                {
                    // スライドされてない
                    OrTapInputData tNowTapData = new OrTapInputData();
                    tNowTapData.eTapInputType = OrDef.eTAP_INPUT_TYPE.END_NORMAL;
                    tNowTapData.lTapBeginSample = tTapSampleBegin;
                    tNowTapData.sFingerID = tFingerId;
                    pInputPool.Add(tNowTapData);

                    tNowTapData.vTapPosBegin = tTapPosBegin;
                    tNowTapData.vTapPosNow = Input.mousePosition;
                    tNowTapData.vFlickVec = Vector3.zero;
                    tNowTapData.ComputeLaneId(sLaneNum);
                }
                else if (Mathf.Abs(tFlickVec.x) < Mathf.Abs(tFlickVec.y))
                {
                    // 縦方向
                    OrTapInputData tNowTapData = new OrTapInputData();
                    tNowTapData.eTapInputType = tFlickVec.y < 0.0f ? OrDef.eTAP_INPUT_TYPE.END_FLICK_DOWN : OrDef.eTAP_INPUT_TYPE.END_FLICK_UP;
                    tNowTapData.lTapBeginSample = tTapSampleBegin;
                    tNowTapData.sFingerID = tFingerId;
                    pInputPool.Add(tNowTapData);

                    tNowTapData.vTapPosBegin = tTapPosBegin;
                    tNowTapData.vTapPosNow = Input.mousePosition;
                    tNowTapData.vFlickVec = new Vector3(0, tFlickVec.y, 0);
                    tNowTapData.ComputeLaneId(sLaneNum);
                }
                else
                {
                    // 横方向
                    OrTapInputData tNowTapData = new OrTapInputData();
                    tNowTapData.eTapInputType = tFlickVec.x < 0.0f ? OrDef.eTAP_INPUT_TYPE.END_FLICK_LEFT : OrDef.eTAP_INPUT_TYPE.END_FLICK_RIGHT;
                    tNowTapData.lTapBeginSample = tTapSampleBegin;
                    tNowTapData.sFingerID = tFingerId;
                    pInputPool.Add(tNowTapData);

                    tNowTapData.vTapPosBegin = tTapPosBegin;
                    tNowTapData.vTapPosNow = Input.mousePosition;
                    tNowTapData.vFlickVec = new Vector3(tFlickVec.x, 0, 0);
                    tNowTapData.ComputeLaneId(sLaneNum);
                }
            }

            // Every button index shares the same pointer position, so after a full pass all three
            // previous positions are equal.
            m_pTapPosPrev[tFingerId] = tNowMousePos;
        }

        return pInputPool;
    }
}
