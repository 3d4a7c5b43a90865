/*
 * Pairs the animation players for the expanded and the stored UI, so callers pick one by UI state
 * and both share a single end callback.
 */
using UnityEngine;
using System;

/// <summary>
/// 演出UI用アニメーションプレイヤー
/// Rev1.0
/// </summary>
[Serializable()]
public class HpScreenCharagekiUIAnimPlayers
{
    //拡大ずみVer
    public HpAnimPlayer animExpansionUI;
    //格納ずみVer
    public HpAnimPlayer animStoringUI;


    /// <summary>
    /// UIが拡張かどうかでアニメーションを分岐する
    /// </summary>
    /// <param name="isUIExpansion">拡張状態かどうか</param>
    /// <returns></returns>
    public HpAnimPlayer GetUIAnimPlayer(bool isUIExpansion)
    {
        HpAnimPlayer retAnim = null;
        if (isUIExpansion)
        {
            retAnim = animExpansionUI;
        }
        else
        {
            retAnim = animStoringUI;
        }
        return retAnim;
    }

    /// <summary>
    /// アニメーション完了時に呼ばれる処理を設定
    /// </summary>
    /// <param name="callback"></param>
    public void SetOnEndAll(Action callback)
    {
        // The same callback goes to both players, so the end of either one calls it.
        animExpansionUI.SetOnEndAll(callback);
        animStoringUI.SetOnEndAll(callback);
    }
}
