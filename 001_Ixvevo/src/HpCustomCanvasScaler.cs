/*
 * Canvas scaler that, on screens wider than the default design aspect ratio, matches fully to
 * height; otherwise the configured match value is kept.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpCustomCanvasScaler : CanvasScaler
{
    protected override void Start()
    {
        base.Start();
        
        float lpTargetScreenAspect = HpResSyncUgui.c_SCREEN_RESOLUTION_DEFAULT.x / HpResSyncUgui.c_SCREEN_RESOLUTION_DEFAULT.y;
        float lpRealScreenAspect = (float)Screen.width / (float)Screen.height;
        if (lpRealScreenAspect > lpTargetScreenAspect)
        {
            this.matchWidthOrHeight = 1f;
        }
    }
}
