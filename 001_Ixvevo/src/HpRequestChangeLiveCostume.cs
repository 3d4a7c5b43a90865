using UnityEngine;

/// <summary>
/// The user is not sent; the target card alone identifies it.
/// </summary>
public class HpRequestChangeLiveCostume
{
    /// <summary>
    /// カードID 
    /// </summary>
    public ulong userCardId;
    /// <summary>
    /// ライブ用コスチュームID.
    /// </summary>
    public ulong liveCostumeId;
}
