/*
 * Holds one camera and whether it was enabled before being switched off.
 */
using UnityEngine;

public class HpOmniLiveReduceDrawCallProp
{
    public Camera cameraOther = null;
    public bool cameraEnablePrev = true;
}
