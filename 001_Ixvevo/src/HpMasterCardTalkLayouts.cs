/*
 * Holds one talk layout pattern: the main speech bubble's alignment, face area and position, plus
 * the text type and text position for the main bubble and for two cut-in bubbles. Positions come
 * back as Vector2, with the Right value as x and the Top value as y. The two cut-in slots are
 * reached by index through short lists rebuilt on every call. Index 0 is cut-in word 1 and index 1
 * is cut-in word 2.
 */
using UnityEngine;
using System.Collections.Generic;

public class HpMasterCardTalkLayouts : HpMasterData
{
    public int layoutPattern;
    public int mainAlign;
    public string mainFaceArea = string.Empty;
    public int mainTop;
    public int mainRight;
    public int mainWordType;
    public int mainWordTop;
    public int mainWordRight;
    public int cutinWord1Type;
    public int cutinWord1Top;
    public int cutinWord1Right;
    public int cutinWord2Type;
    public int cutinWord2Top;
    public int cutinWord2Right;

    /// <summary>
    /// メイン吹き出しの文字の位置を取得
    /// </summary>
    /// <returns></returns>
    public Vector2 GetMainCutWordPosition()
    {
        // x comes from mainWordRight and y comes from mainWordTop.
        return new Vector2(this.mainWordRight, this.mainWordTop);
    }

    /// <summary>
    /// メイン吹き出しの文字のタイプを取得
    /// </summary>
    /// <returns></returns>
    public int GetMainCutWordType()
    {
        return this.mainWordType;
    }

    /// <summary>
    /// サブ吹き出しの文字の位置を取得
    /// </summary>
    /// <param name="sIndex"></param>
    /// <returns></returns>
    public Vector2 GetSubCutinWordPosition(int sIndex)
    {
        //リストで管理しておく
        List<Vector2> positionlist = GetCutinWordPositionList();
        // sIndex must be 0 or 1, because any other value makes the list indexer throw
        // ArgumentOutOfRangeException.
        return positionlist[sIndex];
    }

    /// <summary>
    /// サブ吹き出しの文字のタイプを取得
    /// </summary>
    /// <param name="sIndex"></param>
    /// <returns></returns>
    public int GetSubCutinWordType(int sIndex)
    {
        //リストで管理しておく
        List<int> typeList = GetCutinWordTypeList();
        // Follows the same index rule as the position getter: 0 returns cutinWord1Type and 1
        // returns cutinWord2Type.
        return typeList[sIndex];
    }

    /// <summary>
    /// A new list is built on every call. The order of its elements defines the index mapping that
    /// GetSubCutinWordPosition relies on.
    /// </summary>
    private List<Vector2> GetCutinWordPositionList()
    {
        //外から取ってこれるように、外に切り出しとく
        return new List<Vector2>()
        {
            new Vector2(this.cutinWord1Right, this.cutinWord1Top),
            new Vector2(this.cutinWord2Right, this.cutinWord2Top)
        };
    }

    /// <summary>
    /// Returns the type values in the same order as the position list, so one index selects
    /// matching position and type.
    /// </summary>
    private List<int> GetCutinWordTypeList()
    {
        //外から取ってこれるように、外に切り出しとく
        return new List<int>()
        {
            cutinWord1Type,
            cutinWord2Type
        };
    }

    public override string ToString()
    {

        string sMsg = "[HpMasterCardTalkLayouts]";
        sMsg = sMsg + "layoutPattern=" + layoutPattern.ToString() + ", ";
        sMsg = sMsg + "mainAlign=" + mainAlign.ToString() + ", ";
        sMsg = sMsg + "mainFaceArea=" + mainFaceArea.ToString() + ", ";
        sMsg = sMsg + "mainTop=" + mainTop.ToString() + ", ";
        sMsg = sMsg + "mainLeft=" + mainRight.ToString() + ", ";
        sMsg = sMsg + "mainWordType=" + mainWordType.ToString() + ", ";
        sMsg = sMsg + "mainWordTop=" + mainWordTop.ToString() + ", ";
        sMsg = sMsg + "mainWordLeft=" + mainWordRight.ToString() + ", ";
        sMsg = sMsg + "cutinWord1Type=" + cutinWord1Type.ToString() + ", ";
        sMsg = sMsg + "cutinWord1Top=" + cutinWord1Top.ToString() + ", ";
        sMsg = sMsg + "cutinWord1Left=" + cutinWord1Right.ToString() + ", ";
        sMsg = sMsg + "cutinWord2Type=" + cutinWord2Type.ToString() + ", ";
        sMsg = sMsg + "cutinWord2Top=" + cutinWord2Top.ToString() + ", ";
        sMsg = sMsg + "cutinWord2Left=" + cutinWord2Right.ToString() + ", ";
        return sMsg;
    }
}
