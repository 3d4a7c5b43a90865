/*
 * Holds the state of one touch, namely its input type, the sample it began on, its finger id,
 * start and current positions and flick vector, and works out which lanes it covers. ComputeLaneId
 * reads only vTapPosBegin and vFlickVec, so both must be set before it is called, and it refills
 * the lane list that GetLaneId hands out. ReplayData pairs a sample position with an input type.
 */
using System.Collections.Generic;
using UnityEngine;

public class OrTapInputData
{
    // 入力の種類.
    public OrDef.eTAP_INPUT_TYPE eTapInputType;
    // 入力の最初のサンプル.
    public long lTapBeginSample;
    // 指ID.
    public int sFingerID;
    // タップ始点位置.
    public Vector3 vTapPosBegin;
    // 現在位置.
    public Vector3 vTapPosNow;
    // フリックベクトル.
    public Vector3 vFlickVec;
    // レーンID.
    private List<int> pLaneIds = new List<int>();

    /// <summary>
    /// Only the vectors are set here; the lane list starts empty, so IsLaneIdInvalid returns false
    /// until ComputeLaneId runs.
    /// </summary>
    public OrTapInputData()
    {
        vTapPosBegin = new Vector3();
        vTapPosNow = new Vector3();
        vFlickVec = new Vector3();
    }

    // レーンIDを取得.
    public List<int> GetLaneId()
    {
        // Returns the list object itself, so the next ComputeLaneId call clears and refills what
        // callers hold.
        return pLaneIds;
    }
    // レーンIDが無効な値か.
    public bool IsLaneIdInvalid()
    {
        // Only a single entry at or below -1, which ComputeLaneId writes for a tap outside the
        // valid range, counts as invalid; an empty list or several entries give false.
        if (this.pLaneIds.Count == 1)
        {
            return (this.pLaneIds[0] <= -1);
        }
        return false;
    }
    /// <summary>
    ///  レーンIDを計算.
    /// </summary>
    /// <param name="sLaneNum">レーンの本数.</param>
    public void ComputeLaneId(int sLaneNum)
    {
        Vector2 vScreenRes = OrDef.GetGameScreenRes();

        // タップ始点位置.
        Vector3 vTapPosDown = this.vTapPosBegin;

        // 判定有効領域内か.
        bool bInValidRange = true;

        // レーン左端・右端座標配列.
        List<Vector2> pLaneLeftAndRight = new List<Vector2>();

        // The tap range is a fraction of the screen width centred on the screen; when
        // OrRhythmView.I is null it falls back to 1, the full width.
        float fRange = OrRhythmView.I != null ? OrRhythmView.I.tapRange : 1f;
        float fValidRange = fRange * vScreenRes.x;
        float fInValidWidth = vScreenRes.x - fValidRange;
        float fValidWidthLeftMax = fInValidWidth * 0.5f;
        float fValidWidthRightMax = vScreenRes.x - fInValidWidth * 0.5f;

        // Only the x position decides lanes and y is ignored. Example: 1080 pixels wide, range 0.8
        // and 4 lanes give a 108 pixel dead margin on each side and lanes 216 wide: [108,324],
        // [324,540], [540,756], [756,972].
        if (vTapPosDown.x >= fValidWidthLeftMax && vTapPosDown.x <= fValidWidthRightMax)
        {
            bInValidRange = true;
            float fRangeDist = fValidRange / sLaneNum;
            // レーン左端・右端座標配列を作る.
            for (int i = 0; i < sLaneNum; i++)
            {
                float fLeft = fValidWidthLeftMax + (fRangeDist * i);
                float fRight = fLeft + (fRangeDist);
                pLaneLeftAndRight.Add(new Vector2(fLeft, fRight));
            }
        }
        else
        {
            bInValidRange = false;
        }


        // 前回のレーンIDを削除.
        pLaneIds.Clear();


        if (bInValidRange)
        {
            // 判定有効領域内なら、タップ位置からレーンIDを計算.
            int iLaneIndex = 0;
            for (int i = 0; i < pLaneLeftAndRight.Count; i++)
            {
                // Neighbouring lanes share an edge and the loop breaks on the first match, so a
                // tap exactly at 324 lands in lane 0.
                if (vTapPosDown.x >= pLaneLeftAndRight[i].x)
                {
                    if (vTapPosDown.x <= pLaneLeftAndRight[i].y)
                    {
                        // レーン番号はfor文インデックスに一致している.
                        iLaneIndex = i;
                        break;
                    }
                }
            }

            iLaneIndex = Mathf.Clamp(iLaneIndex, 0, sLaneNum - 1);
            if (this.vFlickVec.magnitude <= 0.0f)
            {
                // フリックしていないならレーンIDは一つ
                pLaneIds.Add(iLaneIndex);
            }
            else
            {
                // フリックしているならフリック先のレーンを調べる
                Vector3 vFlickEnd = vTapPosDown + this.vFlickVec;
                // The flick end is the start position plus vFlickVec, not vTapPosNow. Example with
                // the lanes above: a tap at 400 in lane 1 with a flick of +300 ends at 700 in lane
                // 2, giving lane ids [1, 2].
                int iLaneIndex_From = iLaneIndex;
                int iLaneIndex_To = (pLaneLeftAndRight.Count > 0 && vFlickEnd.x > pLaneLeftAndRight[pLaneLeftAndRight.Count - 1].y) ? sLaneNum - 1 : 0;
                for (int i = 0; i < pLaneLeftAndRight.Count; i++)
                {
                    if (vFlickEnd.x >= pLaneLeftAndRight[i].x)
                    {
                        if (vFlickEnd.x <= pLaneLeftAndRight[i].y)
                        {
                            // レーン番号はfor文インデックスに一致している.
                            iLaneIndex_To = i;
                            break;
                        }
                    }
                }
                // A flick ending past the last lane's right edge targets the last lane; one ending
                // to the left of every lane leaves the index at 0.
                iLaneIndex_To = Mathf.Clamp(iLaneIndex_To, 0, sLaneNum - 1);

                // レーンIDは始点と終点の間のレーンを追加
                if (iLaneIndex_From <= iLaneIndex_To)
                {
                    for (int i = iLaneIndex_From; i <= iLaneIndex_To; i++)
                    {
                        this.pLaneIds.Add(i);
                    }
                }
                else
                {
                    // A leftward flick is added from the lower index up, so a flick from lane 3 to
                    // lane 1 yields [1, 2, 3], the same list as the rightward flick.
                    for (int i = iLaneIndex_To; i <= iLaneIndex_From; i++)
                    {
                        this.pLaneIds.Add(i);
                    }
                }
            }
        }
        else
        {
            // 判定有効領域外なら、無効なレーンIDにする.
            pLaneIds.Add(-1);
        }

        // 一時使用領域破棄.
        pLaneLeftAndRight.Clear();
        pLaneLeftAndRight = null;
    }
}

public class ReplayData
{
    public long lSample;
    public OrDef.eTAP_INPUT_TYPE eTapInput;
}
