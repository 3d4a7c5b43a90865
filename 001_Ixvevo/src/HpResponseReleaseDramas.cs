/*
 * Response listing the drama IDs just released and the item state afterward.
 */
using System;
using System.Collections.Generic;


// レスポンスクラス
[Serializable]
public class HpResponseReleaseDramas
{
    public List<int> releasedDramaIds = new List<int>();            // 解放されたドラマID
    public HpResponseItem user = new HpResponseItem();              // 解放後のアイテム情報
}
