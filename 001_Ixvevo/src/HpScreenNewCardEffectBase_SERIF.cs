/*
 * Serialized scene key for the first-scout words lookup, which the inspector can override.
 */
using UnityEngine;

public partial class HpScreenNewCardEffectBase : MonoBehaviour
{
    [SerializeField] private string c_NEW_SCOUT_SERIF_KEY = "NewScout";
}
