/*
 * Tracks released and newly shown drama IDs and answers per-ID membership queries; a null list
 * counts as empty for the first two checks.
 */
using System;
using System.Collections.Generic;

/// ==========================================
/// ResponseUserDramasクラス群
/// ==========================================
[Serializable]
public class HpResponseUserDramas
{
    public List<int> dramaIds = new List<int>();            // 解放されたドラマID(null回避）
    public List<int> newDramaIds = new List<int>();         // NEW演出中のドラマID（null回避）

    /// <summary>
    /// ドラマが解放済みか調べます
    /// </summary>
    public bool CheckIsReleased(int sDramaId)
    {
        //null回避
        if (dramaIds == null)
        {
            return false;
        }
        return dramaIds.Contains(sDramaId);
    }

    /// <summary>
    /// ドラマ表示中（今回解放した、かつ、未再生）か調べます。
    /// </summary>
    public bool CheckIsNewDrama(int sDramaId)
    {
        //null回避
        if (newDramaIds == null)
        {
            return false;
        }
        return newDramaIds.Contains(sDramaId);
    }

    /// <summary>
    ///  ドラマの新規解放判定（劇場UI再生用）
    ///  最経験でもなく、かつ、NEW演出中でないならば、trueを返します。
    /// </summary>
    public bool CheckIsNewProduceDrama(int sDramaId)
    {
        //先ほど解放したドラマ
        if (CheckIsNewDrama(sDramaId))
        {
            return true;
        }

        //解放したドラマ
        if (dramaIds == null)
        {
            // A null released list treats every ID as new.
            return true;
        }

        // Example: dramaIds [1,2] and newDramaIds [2] give true for ID 2 via the new list, false
        // for ID 1, and true for ID 3 because it was never released.
        return !dramaIds.Contains(sDramaId);
    }
}
