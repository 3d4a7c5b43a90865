/*
 * Stores where a costume's talk cut-in is drawn and at what size for a given cutin pattern, and
 * returns these values as Unity vectors. left becomes x and top becomes y, and the single scale
 * value is applied to both axes.
 */
using UnityEngine;

/// <summary>
/// カードごとのカットイン表示に使用する位置を取ってくる
/// </summary>
public class HpMasterCardCostumeTalkCutins : HpMasterData
{
    public int costumeId;
    public int cutinPattern;
    public int top;
    public int left;
    public float scale = 1.0f;

    public Vector2 GetPosition()
    {
        return new Vector2(this.left, this.top);
    }

    public Vector2 GetScale()
    {
        return new Vector2(this.scale, this.scale);
    }

    public override string ToString()
    {

        string sMsg = "[HpMasterCardCostumeTalkCutins]";
        sMsg = sMsg + "costumeId=" + costumeId.ToString() + ", ";
        sMsg = sMsg + "cutinPattern=" + cutinPattern.ToString() + ", ";
        sMsg = sMsg + "top=" + top.ToString() + ", ";
        sMsg = sMsg + "left=" + left.ToString() + ", ";
        sMsg = sMsg + "scale=" + scale.ToString();

        return sMsg;
    }
}
