using UnityEngine;

/// <summary>
/// 閲覧済みの新規カード演出のSetIdを保存するデータ.
/// </summary>
[System.Serializable]
public class HpNewCardEffectDataStore
{
    /// <summary>
    /// 閲覧済みSetId.
    /// </summary>
    [SerializeField]
    public int[] viewedSetId;
}
