/*
 * Shows the shared common background while this object exists and hides it again when it is
 * destroyed; it does nothing if no HpCommonBgManager instance is registered.
 */
using Ixvevo;
using UnityEngine;

public class HpCommonBackground : MonoBehaviour
{
    void Awake()
    {
        if (HpCommonBgManager.I != null)
        {
            HpCommonBgManager.I.SetCommonBgActive(true);
        }
    }

    void OnDestroy()
    {
        if (HpCommonBgManager.I != null)
        {
            HpCommonBgManager.I.SetCommonBgActive(false);
        }
    }
}
